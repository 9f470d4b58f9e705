/*
 * Holds a PDF document's viewer settings and writes them out. Page layout and page mode are stored
 * as enums. The four boolean preferences are kept in _props only while they differ from the
 * defaults in s_props. WriteDictionary must run before WriteRootEntries: it writes the
 * ViewerPreferences object and records its id, which WriteRootEntries then references alongside
 * the PageLayout and PageMode entries. A document must be attached first, because both write
 * methods use it.
 */
using System;
using System.Collections.Generic;

namespace C1.TorveRex
{
    internal class PdfViewerPreferences
    {
        /// <summary>
        /// Target document; it stays null after the parameterless constructor until PdfDocument is
        /// set.
        /// </summary>
        private TorveRexDocumentBase _doc;
        private PageLayoutEnum _pageLayout;
        private PageModeEnum _pageMode;
        /// <summary>
        /// Holds only the preferences that differ from s_props; when it is empty, no
        /// ViewerPreferences object is written.
        /// </summary>
        Dictionary<string, string> _props = new Dictionary<string, string>();

        /// <summary>
        /// Default value of each known preference; its keys are the only names GetValue and
        /// SetValue accept, and the indexer throws KeyNotFoundException for any other name.
        /// </summary>
        static readonly Dictionary<string, string> s_props = new Dictionary<string, string>
        {
            { "HideToolbar", "false" },
            { "HideMenubar", "false" },
            { "FitWindow", "false" },
            { "CenterWindow", "false" },
        };

        /// <summary>
        /// Id of the ViewerPreferences object from the last WriteDictionary call, or -1 when none
        /// was written.
        /// </summary>
        int _objID = -1;

        internal PdfViewerPreferences()
        {
            // ViewerDefault writes no PageLayout entry, and Automatic picks outlines only when
            // bookmarks exist.
            _pageLayout = PageLayoutEnum.ViewerDefault;
            _pageMode = PageModeEnum.Automatic;
        }

        internal PdfViewerPreferences(TorveRexDocumentBase doc)
            : this()
        {
            PdfDocument = doc;
        }

        internal TorveRexDocumentBase PdfDocument
        {
            set
            {
                _doc = value;
            }
        }

        internal void WriteDictionary()
        {
            // Resetting the id keeps WriteRootEntries from referencing an object written by an
            // earlier call.
            if ( _props.Count == 0 )
            {
                _objID = -1;
                return;
            }
            // The id returned here is what WriteRootEntries later turns into a reference.
            _objID = _doc.BeginObj("ViewerPreferences");
            _doc.BeginDict();
            _doc.AddDictEntry("Type", "/ViewerPreferences");
            foreach (KeyValuePair<string, string> entry in _props)
            {
                _doc.AddDictEntry(entry.Key, entry.Value);
            }
            _doc.EndDict();
            _doc.EndObj();
        }

        /// <summary>
        /// Adds entries to whatever dictionary is currently open on _doc, so the caller must have
        /// begun it.
        /// </summary>
        internal void WriteRootEntries()
        {
            string s;
            switch ( PageLayout )
            {
                case PageLayoutEnum.ViewerDefault:
                    s = string.Empty;
                    break;
                case PageLayoutEnum.SinglePage:
                    s = "/SinglePage";
                    break;
                case PageLayoutEnum.OneColumn:
                    s = "/OneColumn";
                    break;
                case PageLayoutEnum.TwoColumnLeft:
                    s = "/TwoColumnLeft";
                    break;
                case PageLayoutEnum.TwoColumnRight:
                    s = "/TwoColumnRight";
                    break;
                case PageLayoutEnum.TwoPageLeft:
                    s = "/TwoPageLeft";
                    _doc.SetMinPdfVersion("1.5"); //PDF 1.5
                    break;
                case PageLayoutEnum.TwoPageRight:
                    s = "/TwoPageRight";
                    _doc.SetMinPdfVersion("1.5"); //PDF 1.5
                    break;
                default:
                    s = string.Empty;
                    break;
            }
            // ViewerDefault and unlisted layouts give an empty string, so no PageLayout entry is
            // written.
            if ( s.Length > 0 )
            {
                _doc.AddDictEntry("PageLayout", s);
            }
            // Passing false means FullScreen and UseAttachments are emitted here instead of
            // throwing.
            s = PageModeToString(PageMode, false);
            // /UseNone is left out. For example, Automatic with no valid bookmarks yields
            // "/UseNone" and writes nothing, while one valid bookmark yields "/UseOutlines", which
            // is written.
            if ( !string.IsNullOrEmpty(s) && s != "/UseNone" )
            {
                _doc.AddDictEntry("PageMode", s);
            }
            if ( _objID > -1 )
            {
                _doc.AddDictEntry("ViewerPreferences", _doc.FmtReference(_objID));
            }
        }

        /// <summary>
        /// An override in _props wins; otherwise the s_props default is returned.
        /// </summary>
        string GetValue(string name)
        {
            string s;
            if ( _props.TryGetValue(name, out s) )
            {
                return s;
            }
            return s_props[name];
        }

        /// <summary>
        /// Storing a value equal to the default removes the override and returns false. For
        /// example, "false" for FitWindow clears it, while "true" stores it and returns true. The
        /// comparison is ordinal.
        /// </summary>
        bool SetValue(string name, string value)
        {
            if ( s_props[name].Equals(value, StringComparison.Ordinal) )
            {
                _props.Remove(name);
                return false;
            }
            _props[name] = value;
            return true;
        }

        /// <summary>
        /// Only the literal strings "true" and "false" map to a bool; anything else, such as the
        /// empty string stored for null, gives null.
        /// </summary>
        bool? GetBool(string name)
        {
            switch ( GetValue(name) )
            {
                case "true":
                    return true;
                case "false":
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// null and false both read as false.
        /// </summary>
        bool GetBoolValue(string name)
        {
            bool? b = GetBool(name);
            return b.HasValue && b.Value;
        }

        /// <summary>
        /// null becomes an empty string, which matches no default and so stays in _props.
        /// </summary>
        bool SetBool(string name, bool? value)
        {
            string s;
            if ( value.HasValue )
            {
                s = value.Value ? "true" : "false";
            }
            else
            {
                s = string.Empty;
            }
            return SetValue(name, s);
        }

        /// <summary>
        /// Switches on the PageMode property. With nonFullScreen true, FullScreen and
        /// UseAttachments throw. UseOC raises the minimum PDF version, and so does UseAttachments.
        /// </summary>
        string PageModeToString(PageModeEnum pageMode, bool nonFullScreen)
        {
            switch ( PageMode )
            {
                case PageModeEnum.Automatic:
                    if ( _doc.Bookmarks._valid.Count > 0 )
                    {
                        return "/UseOutlines";
                    }
                    return "/UseNone";
                case PageModeEnum.UseNone:
                    return "/UseNone";
                case PageModeEnum.UseOutlines:
                    return "/UseOutlines";
                case PageModeEnum.UseThumbs:
                    return "/UseThumbs";
                case PageModeEnum.FullScreen:
                    if ( nonFullScreen )
                    {
                        throw new Exception("Cannot set FullScreen for NonFullScreenPageMode.");
                    }
                    return "/FullScreen";
                case PageModeEnum.UseOC:
                    _doc.SetMinPdfVersion("1.5"); //PDF 1.5
                    return "/UseOC";
                case PageModeEnum.UseAttachments:
                    if ( nonFullScreen )
                    {
                        throw new Exception("Cannot set UseAttachments for NonFullScreenPageMode.");
                    }
                    _doc.SetMinPdfVersion("1.6"); //PDF 1.6
                    return "/UseAttachments";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unrecognised strings fall back to UseNone, and so do FullScreen and UseAttachments when
        /// nonFullScreen is true. Automatic is never returned.
        /// </summary>
        PageModeEnum PageModeFromString(string value, bool nonFullScreen)
        {
            switch ( value )
            {
                case "/UseNone":
                    return PageModeEnum.UseNone;
                case "/UseOutlines":
                    return PageModeEnum.UseOutlines;
                case "/UseThumbs":
                    return PageModeEnum.UseThumbs;
                case "/FullScreen":
                    if ( !nonFullScreen )
                    {
                        return PageModeEnum.FullScreen;
                    }
                    break;
                case "/UseOC":
                    return PageModeEnum.UseOC;
                case "/UseAttachments":
                    if ( !nonFullScreen )
                    {
                        return PageModeEnum.UseAttachments;
                    }
                    break;
            }
            return PageModeEnum.UseNone;
        }

        public PageModeEnum PageMode
        {
            get { return _pageMode; }
            set { _pageMode = value; }
        }

        public PageLayoutEnum PageLayout
        {
            get { return _pageLayout; }
            set { _pageLayout = value; }
        }

        /// <summary>
        /// The key string must match the s_props key exactly; setting false removes the override
        /// and setting true stores "true".
        /// </summary>
        public bool HideToolBar
        {
            get { return GetBoolValue("HideToolbar"); }
            set { SetBool("HideToolbar", value); }
        }

        public bool HideMenuBar
        {
            get { return GetBoolValue("HideMenubar"); }
            set { SetBool("HideMenubar", value); }
        }

        public bool FitWindow
        {
            get { return GetBoolValue("FitWindow"); }
            set { SetBool("FitWindow", value); }
        }

        public bool CenterWindow
        {
            get { return GetBoolValue("CenterWindow"); }
            set { SetBool("CenterWindow", value); }
        }
    }
}
