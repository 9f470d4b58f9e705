#region

using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

#endregion

namespace C1.Win.FenleVel {
    /// <summary>
    /// Represents a user action performed on a <see cref="C1PrintPreviewControl"/> or <see cref="FenleVelPane"/>
    /// control.
    /// </summary>
    public class FenleVelAction {
        #region ** fields

        /// <summary>
        /// Prefix that Tag adds and ActionFromTag requires; the two must stay in step or tags stop
        /// round-tripping.
        /// </summary>
        private const string c_tagPrefix = "FenleVelActionEnum.";

        /// <summary>
        /// Built once in the static constructor and only read afterwards; actions missing here get
        /// Info.Empty.
        /// </summary>
        private static Hashtable s_previewActionInfos;
        private readonly FenleVelActionEnum _action;
        private readonly Image _image;
        private string _text = string.Empty;
        private string _tooltip = string.Empty;

        private FenleVelActionFlags _flags;

        #endregion

        #region ** object model

        /// <summary>
        /// Each action maps to its tooltip and flags. Text is always empty here. The page and
        /// search labels and the search text box have no tooltip, and several entries share a flags
        /// value (GoPage, SearchText).
        /// </summary>
        static FenleVelAction() {
            s_previewActionInfos = new Hashtable();
            s_previewActionInfos.Add(FenleVelActionEnum.FileOpen, new Info("", Strings.PreviewAction.ToolTipFileOpen, FenleVelActionFlags.FileOpen));
            s_previewActionInfos.Add(FenleVelActionEnum.FileSave, new Info("", Strings.PreviewAction.ToolTipFileSave, FenleVelActionFlags.FileSave));
            s_previewActionInfos.Add(FenleVelActionEnum.PageSetup, new Info("", Strings.PreviewAction.ToolTipPageSetup, FenleVelActionFlags.PageSetup));
            s_previewActionInfos.Add(FenleVelActionEnum.Print, new Info("", Strings.PreviewAction.ToolTipPrint, FenleVelActionFlags.Print));
            s_previewActionInfos.Add(FenleVelActionEnum.Reflow, new Info("", Strings.PreviewAction.ToolTipReflow, FenleVelActionFlags.Reflow));
            s_previewActionInfos.Add(FenleVelActionEnum.PageSingle, new Info("", Strings.PreviewAction.ToolTipViewSinglePage, FenleVelActionFlags.PageSingle));
            s_previewActionInfos.Add(FenleVelActionEnum.PageContinuous, new Info("", Strings.PreviewAction.ToolTipViewContinuous, FenleVelActionFlags.PageContinuous));
            s_previewActionInfos.Add(FenleVelActionEnum.PageFacing, new Info("", Strings.PreviewAction.ToolTipViewFacing, FenleVelActionFlags.PageFacing));
            s_previewActionInfos.Add(FenleVelActionEnum.PageFacingContinuous, new Info("", Strings.PreviewAction.ToolTipViewFacingContinuous, FenleVelActionFlags.PageFacingContinuous));
            s_previewActionInfos.Add(FenleVelActionEnum.GoFirst, new Info("", Strings.PreviewAction.ToolTipGoToFirstPage, FenleVelActionFlags.GoFirst));
            s_previewActionInfos.Add(FenleVelActionEnum.GoPrev, new Info("", Strings.PreviewAction.ToolTipGoToPrevPage, FenleVelActionFlags.GoPrev));
            s_previewActionInfos.Add(FenleVelActionEnum.GoNext, new Info("", Strings.PreviewAction.ToolTipGoToNextPage, FenleVelActionFlags.GoNext));
            s_previewActionInfos.Add(FenleVelActionEnum.GoLast, new Info("", Strings.PreviewAction.ToolTipGotoLastPage, FenleVelActionFlags.GoLast));
            s_previewActionInfos.Add(FenleVelActionEnum.HistoryNext, new Info("", Strings.PreviewAction.ToolTipHistoryNext, FenleVelActionFlags.HistoryNext));
            s_previewActionInfos.Add(FenleVelActionEnum.HistoryPrev, new Info("", Strings.PreviewAction.ToolTipHistoryPrev, FenleVelActionFlags.HistoryPrev));
            s_previewActionInfos.Add(FenleVelActionEnum.GoPageLabel, new Info("", "", FenleVelActionFlags.GoPage));
            s_previewActionInfos.Add(FenleVelActionEnum.GoPageNumber, new Info("", Strings.PreviewAction.ToolTipPageNo, FenleVelActionFlags.GoPage));
            s_previewActionInfos.Add(FenleVelActionEnum.GoPageCount, new Info("", Strings.PreviewAction.ToolTipPageCount, FenleVelActionFlags.GoPage));
            s_previewActionInfos.Add(FenleVelActionEnum.ZoomIn, new Info("", Strings.PreviewAction.ToolTipZoomIn, FenleVelActionFlags.ZoomIn));
            s_previewActionInfos.Add(FenleVelActionEnum.ZoomOut, new Info("", Strings.PreviewAction.ToolTipZoomOut, FenleVelActionFlags.ZoomOut));
            s_previewActionInfos.Add(FenleVelActionEnum.ZoomFactor, new Info("", Strings.PreviewAction.ToolTipZoomFactor, FenleVelActionFlags.ZoomFactor));
            s_previewActionInfos.Add(FenleVelActionEnum.ZoomInTool, new Info("", Strings.PreviewAction.ToolTipToolZoomIn, FenleVelActionFlags.ZoomInTool));
            s_previewActionInfos.Add(FenleVelActionEnum.ZoomOutTool, new Info("", Strings.PreviewAction.ToolTipToolZoomOut, FenleVelActionFlags.ZoomOutTool));
            s_previewActionInfos.Add(FenleVelActionEnum.HandTool, new Info("", Strings.PreviewAction.ToolTipToolHand, FenleVelActionFlags.HandTool));
            s_previewActionInfos.Add(FenleVelActionEnum.SelectTextTool, new Info("", Strings.PreviewAction.ToolTipToolTextSelect, FenleVelActionFlags.SelectTextTool));
            s_previewActionInfos.Add(FenleVelActionEnum.Find, new Info("", Strings.PreviewAction.ToolTipFind, FenleVelActionFlags.Find));
            s_previewActionInfos.Add(FenleVelActionEnum.SearchLabel, new Info("", "", FenleVelActionFlags.SearchText));
            s_previewActionInfos.Add(FenleVelActionEnum.SearchText, new Info("", "", FenleVelActionFlags.SearchText));
            s_previewActionInfos.Add(FenleVelActionEnum.SearchNext, new Info("", Strings.PreviewAction.ToolTipSearchNext, FenleVelActionFlags.SearchNext));
            s_previewActionInfos.Add(FenleVelActionEnum.SearchPrevious, new Info("", Strings.PreviewAction.ToolTipSearchPrevious, FenleVelActionFlags.SearchPrevious));
            s_previewActionInfos.Add(FenleVelActionEnum.MatchCase, new Info("", Strings.PreviewAction.ToolTipMatchCase, FenleVelActionFlags.MatchCase));
            s_previewActionInfos.Add(FenleVelActionEnum.MatchWholeWord, new Info("", Strings.PreviewAction.ToolTipMatchWholeWord, FenleVelActionFlags.MatchWholeWord));
            s_previewActionInfos.Add(FenleVelActionEnum.CloseSearch, new Info("", Strings.PreviewAction.ToolTipCloseSearch, FenleVelActionFlags.CloseSearch));
        }

        private FenleVelAction() {
        }

        /// <summary>
        /// Copies the table entry so later changes to the shared table do not reach this instance.
        /// </summary>
        private FenleVelAction(FenleVelActionEnum action, Info info, Image image) {
            _action = action;
            _image = image;
            _text = info.Text;
            _tooltip = info.ToolTip;
            _flags = info.Flags;
        }

        /// <summary>
        /// Retrieves the <see cref="FenleVelActionEnum"/> value represented by a <see cref="ToolBarButton"/> tag string.
        /// </summary>
        /// <param name="tag">A string retrieved from a <see cref="ToolBarButton.Tag"/> property</param>
        /// <returns>The <see cref="FenleVelActionEnum"/> value corresponding to tag.</returns>
        public static FenleVelActionEnum ActionFromTag(string tag) {
            // Null, a foreign prefix or an unknown name all give None instead of throwing.
            if (tag == null) return FenleVelActionEnum.None;

            if (!tag.StartsWith(c_tagPrefix)) return FenleVelActionEnum.None;

            // E.g. "FenleVelActionEnum.ZoomIn" becomes "ZoomIn" before parsing.
            tag = tag.Substring(c_tagPrefix.Length);

            try {
                // Enum.Parse also accepts numeric strings and comma-separated names, so "5" or
                // "GoFirst, GoNext" can parse to values that are not single actions.
                return (FenleVelActionEnum)Enum.Parse(typeof(FenleVelActionEnum), tag);
            } catch {
                return FenleVelActionEnum.None;
            }
        }

        /// <summary>
        /// Retrieves the image for the given <see cref="FenleVelActionEnum"/> Enum value.
        /// </summary>
        /// <param name="imageSet">One representation of a <see cref="FenleVelActionEnum"/> Enum value.</param>
        /// <param name="action">a <see cref="FenleVelActionEnum"/> Enum value.</param>
        /// <returns>image for the given <see cref="FenleVelActionEnum"/> Enum value.</returns>
        public static Image GetImage(ImageSetEnum imageSet, FenleVelActionEnum action) {
            // Images are embedded in the assembly that defines FenleVelPane, not in the caller's.
            Assembly a = Assembly.GetAssembly(typeof(FenleVelPane));
            if (a == null) throw new InvalidOperationException();

            // E.g. Flat and ZoomIn give "C1.Win.FenleVel.Resources.ImageSets.Flat.ZoomIn.png";
            // enum names form the path, so renaming an enum member changes the resource it needs.
            var resPath = string.Format("C1.Win.FenleVel.Resources.ImageSets.{0}.{1}.png",
                Enum.GetName(typeof(ImageSetEnum), imageSet),
                Enum.GetName(typeof(FenleVelActionEnum), action));

            var istr = a.GetManifestResourceStream(resPath);

            // A missing resource gives null instead of an exception; Image.FromStream keeps using
            // the stream, so it is not closed here.
            return (istr == null) ? null : Image.FromStream(istr);
        }

        /// <summary>
        /// Creates a new preview action instance from the given <see cref="FenleVelActionEnum"/> Enum value.
        /// </summary>
        /// <param name="action"><see cref="FenleVelActionEnum"/> instance</param>
        /// <returns>new preview action instance.</returns>
        public static FenleVelAction FromAction(FenleVelActionEnum action) {
            // Unknown actions, including None, still produce an instance with empty text, tooltip
            // and no flags.
            var info = s_previewActionInfos.Contains(action) ? (Info)s_previewActionInfos[action] : Info.Empty;
            // Always uses the Flat image set; the image may be null.
            return new FenleVelAction(action, info, GetImage(ImageSetEnum.Flat, action));
        }

        /// <summary>
        /// Creates a new preview action instance from the given string.
        /// </summary>
        /// <param name="tag">String that determines the preview action instance.</param>
        /// <returns>new preview action instance.</returns>
        public static FenleVelAction FromTag(string tag) {
            return FromAction(ActionFromTag(tag));
        }

        /// <summary>
        /// Find the preview action flags by the specified action.
        /// </summary>
        /// <param name="action">The preview action.</param>
        /// <returns>The preview action flags.</returns>
        public static FenleVelActionFlags ActionFlags(FenleVelActionEnum action) {
            // Same empty fallback as FromAction, so unlisted actions report None.
            Info info;
            if (!s_previewActionInfos.Contains(action)) {
                info = Info.Empty;
            } else
                info = (Info)s_previewActionInfos[action];

            return info.Flags;
        }

        /// <summary>
        /// Gets the value representing the preview action.
        /// </summary>
        public FenleVelActionEnum Action {
            get { return _action; }
        }

        /// <summary>
        /// Gets a representation of the preview action as a string value which can be
        /// reapplied to a <see cref="ToolBarButton.Tag"/> property by calling <see cref="FromTag(string)"/>
        /// </summary>
        public string Tag {
            get {
                // Inverse of ActionFromTag as long as the enum name parses back to the same value.
                return c_tagPrefix + Action.ToString();
            }
        }

        /// <summary>
        /// Gets the image representing the preview action.
        /// </summary>
        public Image Image {
            get { return _image; }
        }

        /// <summary>
        /// Gets the text representing the preview action.
        /// </summary>
        public string Text {
            get { return _text; }
        }

        /// <summary>
        /// Gets the tooltip text representing the preview action.
        /// </summary>
        public string ToolTip {
            get { return _tooltip; }
        }

        /// <summary>
        /// Gets the enum flags representing the preview action.
        /// </summary>
        public FenleVelActionFlags Flags {
            get { return _flags; }
        }

        /// <summary>
        /// A value type, so copies taken from the table are separate from the stored entry.
        /// </summary>
        private struct Info {
            public string Text;
            public string ToolTip;
            public FenleVelActionFlags Flags;

            public Info(string text, string tooltip, FenleVelActionFlags flags) {
                Text = text;
                ToolTip = tooltip;
                Flags = flags;
            }

            /// <summary>
            /// A mutable static field; the code here only reads it.
            /// </summary>
            public static Info Empty = new Info(string.Empty, string.Empty, FenleVelActionFlags.None);
        }
        #endregion
    }
}
