/*
 * Tracks each font a document uses: the name and bold/italic style that were asked for, the file,
 * family name and core bold/italic style resolved for it through a font subset, and the character
 * code ranges it must cover. A DocumentFont is filled by its constructor, by native property-id
 * serialization or by XML attributes, and in both persistence paths a read of Bold or Italic also
 * resets the matching core flag, so core flags must be read afterwards to keep a differing value.
 * DocumentFontCollection holds the fonts and finds them by name or family name, and each font
 * links back to its collection through the owner field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using C1.FenleVel;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.Util;

namespace C1.FenleVel
{
    [C1ClassSerialization(true)]
    public class DocumentFont : IOwnedCollectionItem, IC1NativeSerializable
    {
        #region Internal & Private stuff
        /// <summary>
        /// Set through IOwnedCollectionItem.Owner or, during native reading, from the serializer's
        /// parent object; AssignFrom leaves it unchanged.
        /// </summary>
        [C1ParentReference]
        private DocumentFontCollection _owner;

        [XmlAttribute("FontName")]
        string _fontName;
        [XmlAttribute("FontFileName")]
        string _fontFileName;
        [XmlAttribute("FontFamilyName")]
        string _fontFamilyName;

        /// <summary>
        /// The requested style; in XML these are persisted through the SerializeBold and
        /// SerializeItalic wrappers, whose setters also overwrite the core flags.
        /// </summary>
        bool _bold; // default: false
        bool _italic; // default: false

        [XmlAttribute("CoreFontBold")]
        bool _coreFontBold; // default: false
        [XmlAttribute("CoreFontItalic")]
        bool _coreFontItalic; // default: false

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        /// <summary>
        /// Property ids in the native stream, on which NS_DeserializeProp dispatches, so each must
        /// stay unique and unchanged; c_pidGlyphs is only read, never written.
        /// </summary>
        const int c_pidFontFileName = 1;
        const int c_pidFontName = 2;
        const int c_pidFontFamilyName = 3;
        const int c_pidGlyphs = 4;
        const int c_pidBold = 5;
        const int c_pidItalic = 6;
        const int c_pidCodeRanges = 7;
        const int c_pidCoreFontBold = 8;
        const int c_pidCoreFontItalic = 9;


        /// <summary>
        /// Created inline and only cleared or refilled, never replaced, so the code-range accessors
        /// need no null check.
        /// </summary>
        [XmlElement("CodeRanges")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        private CodeRanges _codeRanges = new CodeRanges();
        #endregion

        #region DocumentFont creation

        internal DocumentFont() { }
        /// <summary>
        /// With a null or invalid subset nothing is resolved: the file name is empty, the core
        /// style equals the requested style, and the family name is the requested name (null
        /// subset) or the subset's FontName (invalid subset). Otherwise file name, family name and
        /// core style all come from the subset. For example, asking for bold with a null subset
        /// gives CoreFontBold true and FontFamilyName equal to FontName.
        /// </summary>
        internal DocumentFont(string originalUserSpecifiedFontName, bool originalUserSpecifiedFontBold, bool originalUserSpecifiedFontItalic, C1.Util.FontSubSet fss)
        {
            _fontName = originalUserSpecifiedFontName;
            _bold = originalUserSpecifiedFontBold;
            _italic = originalUserSpecifiedFontItalic;

            if ((null == fss) || fss.IsInvalid)
            {
                _fontFileName = String.Empty;
                _fontFamilyName = (null == fss) ? _fontName : fss.FontName;
                _coreFontBold = _bold;
                _coreFontItalic = _italic;
            }
            else
            {
                _fontFileName = fss.FontFileName;
                _fontFamilyName = fss.FontFamilyName;
                _coreFontBold = fss.CoreFontBold;
                _coreFontItalic = fss.CoreFontItalic;
            }
        }
        #endregion

        #region native serialization

        /// <summary>
        /// Core flags are written after Bold and Italic because reading Bold or Italic copies into
        /// the core flag, and only a later core-flag property can override that.
        /// </summary>
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteStringPropIfNotEmpty(c_pidFontFileName, _fontFileName);
            writer.WriteStringPropIfNotEmpty(c_pidFontName, _fontName);
            writer.WriteStringPropIfNotEmpty(c_pidFontFamilyName, _fontFamilyName);

            writer.WriteBoolProp(c_pidBold, _bold, false);
            writer.WriteBoolProp(c_pidItalic, _italic, false);
            writer.WriteListPropIfNotEmpty(c_pidCodeRanges, _codeRanges, ListItemsNoReferencedSerializer.Instance, false);

            writer.WriteBoolProp(c_pidCoreFontBold, _coreFontBold, false);
            writer.WriteBoolProp(c_pidCoreFontItalic, _coreFontItalic, false);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // A null parent leaves the font without an owner; a parent of another type makes the
            // cast throw InvalidCastException.
            _owner = (DocumentFontCollection)reader.Serializer.ParentObject;
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }
        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidFontFileName:
                    _fontFileName = reader.ReadString();
                    break;
                case c_pidFontName:
                    _fontName = reader.ReadString();
                    break;
                case c_pidFontFamilyName:
                    _fontFamilyName = reader.ReadString();
                    break;
                case c_pidGlyphs:
                    // read deprecated property for backward compatibility:
                    char[] glyphs = reader.ReadCharArray();
                    // An empty glyph array leaves the existing code ranges untouched; a non-empty
                    // one replaces them.
                    if (glyphs.Length > 0)
                    {
                        // replace codes, not just add:
                        _codeRanges.Clear();
                        _codeRanges.Add(glyphs);
                    }
                    break;
                case c_pidBold:
                    _bold = reader.ReadBool();
                    // Keeps the core flag equal to the requested one when no core-flag property
                    // follows; for example, Bold true followed by CoreFontBold false ends with
                    // Bold true and CoreFontBold false.
                    _coreFontBold = _bold;
                    break;
                case c_pidItalic:
                    _italic = reader.ReadBool();
                    _coreFontItalic = _italic;
                    break;
                case c_pidCodeRanges:
                    // Reads into the existing instance, so a reference obtained earlier from
                    // CodeRanges stays valid.
                    reader.ReadObject(_codeRanges, ListItemsNoReferencedSerializer.Instance);
                    break;
                case c_pidCoreFontBold:
                    _coreFontBold = reader.ReadBool();
                    break;
                case c_pidCoreFontItalic:
                    _coreFontItalic = reader.ReadBool();
                    break;
            }
        }
        #endregion

        #region serializable wrappers for xml serialization
        /// <summary>
        /// Like the native reader, the setter ties the core flag to the requested one, so a
        /// differing core style survives only if the CoreFontBold attribute is applied after this
        /// setter.
        /// </summary>
        [XmlAttribute("Bold")]
        private bool SerializeBold
        {
            get
            {
                return _bold;
            }
            set
            {
                _bold = value;
                _coreFontBold = _bold;
            }
        }

        [XmlAttribute("Italic")]
        private bool SerializeItalic
        {
            get
            {
                return _italic;
            }
            set
            {
                _italic = value;
                _coreFontItalic = _italic;
            }
        }

        [SmartAssembly.Attributes.DoNotObfuscate]
        [System.Reflection.Obfuscation(Exclude = true)]
        private bool ShouldSerializeGlyphs()
        {
            return false;
        }

        /// <summary>
        /// The getter returns null, so no value is produced on write; the setter replaces all code
        /// ranges with the given characters, and a null or empty string only clears them.
        /// </summary>
        [XmlAttribute("Glyphs")]
        private string GlyphsSerialize
        {
            get { return null; }
            set
            {
                _codeRanges.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    _codeRanges.Add(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Null or empty input is ignored; otherwise the characters are added to the existing
        /// ranges rather than replacing them.
        /// </summary>
        internal void AddGlyphs(String glyphs)
        {
            if (string.IsNullOrEmpty(glyphs))
            {
                return;
            }
            _codeRanges.Add(glyphs);
        }

        #region Public

        /// <summary>
        /// Copies every field except the owner, so the target stays in its own collection, and code
        /// ranges go into the target's own instance. A null source throws NullReferenceException.
        /// </summary>
        public void AssignFrom(DocumentFont source)
        {
            _fontName = source._fontName;
            _fontFileName = source._fontFileName;
            _fontFamilyName = source._fontFamilyName;

            _codeRanges.AssignFrom(source._codeRanges);

            _bold = source._bold;
            _italic = source._italic;

            _coreFontBold = source._coreFontBold;
            _coreFontItalic = source._coreFontItalic;
        }

        public DocumentFontCollection Owner
        {
            get { return _owner; }
        }

        [Obsolete("Use HasCodeRanges instead.")]
        public bool HasGlyphs { get { return _codeRanges.Count > 0; } }

        [Obsolete("Use CodeRanges instead.")]
        public char[] Glyphs { get { return _codeRanges.GetGlyphs(); } }
        public bool HasCodeRanges { get { return _codeRanges.Count > 0; } }
        public CodeRanges CodeRanges { get { return _codeRanges; } }

        /// <summary>
        /// A null field reads as empty, as after the parameterless constructor, so FindByName with
        /// a null name never matches.
        /// </summary>
        public string FontName
        {
            get
            {
                if (_fontName != null)
                {
                    return _fontName;
                }
                return string.Empty;
            }
        }
        public string FontFileName
        {
            get
            {
                if (_fontFileName != null)
                {
                    return _fontFileName;
                }
                return string.Empty;
            }
        }
        public string FontFamilyName
        {
            get
            {
                if (_fontFamilyName != null)
                {
                    return _fontFamilyName;
                }
                return string.Empty;
            }
        }

        public bool Bold { get { return _bold; } }
        public bool Italic { get { return _italic; } }

        public bool CoreFontBold { get { return _coreFontBold; } }
        public bool CoreFontItalic { get { return _coreFontItalic; } }
        /// <summary>
        /// Built from the requested flags, not the core ones; Bold true and Italic false gives
        /// FontStyle.Bold.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                FontStyle result = FontStyle.Regular;
                if (_bold)
                {
                    result |= FontStyle.Bold;
                }
                if (_italic)
                {
                    result |= FontStyle.Italic;
                }
                return result;
            }
        }

        #endregion

        #region IOwnedCollectionItem members

        object IOwnedCollectionItem.Owner { get { return _owner; } set { _owner = (DocumentFontCollection)value; } }

        #endregion //IOwnedCollectionItem members

        #region IC1NativeSerializable members
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }
        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
        #endregion

    }

    public class DocumentFontCollection : OwnedCollection
    {
        #region internal API

        internal DocumentFontCollection(ICollectionOwner owner) : base(owner)
        {
        }

        internal int Add(DocumentFont documentFont)
        {
            return AddInt(documentFont);
        }

        internal void Remove(DocumentFont documentFont)
        {
            RemoveInt(documentFont);
        }

        #endregion

        #region public API

        /// <summary>
        /// Linear scan returning the first font with an exactly equal, case-sensitive name and the
        /// same requested bold and italic, or null; later duplicates are never returned.
        /// </summary>
        public DocumentFont FindByName(string fontName, bool bold, bool italic)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if ((this[i].FontName == fontName) && (this[i].Bold == bold) && (this[i].Italic == italic))
                {
                    return this[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Same first-match scan, but on the resolved family name.
        /// </summary>
        public DocumentFont FindByFamilyName(string fontFamilyName, bool bold, bool italic)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if ((this[i].FontFamilyName == fontFamilyName) && (this[i].Bold == bold) && (this[i].Italic == italic))
                {
                    return this[i];
                }
            }
            return null;
        }
         
        /// <summary>
        /// Hides the base indexer to return DocumentFont; an item of another type in InnerList
        /// makes the cast throw.
        /// </summary>
        public new DocumentFont this[int index]
        {
            get { return (DocumentFont)InnerList[index]; }
        }
        #endregion
    }

}
