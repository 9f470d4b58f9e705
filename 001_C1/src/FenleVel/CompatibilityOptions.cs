namespace C1.FenleVel
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Xml.Serialization;
    using C1.FenleVel.Localization;
	using NativeSerialization;

    /// <summary>
    /// Serves to control API compatibility between C1 products, especially with C1Report.
    /// </summary>
    public class CompatibilityOptions : IC1NativeSerializable
    {
        /// <summary>
        /// Each c_flg constant is a distinct bit inside _flags, so a new option needs an unused
        /// power of two; reusing a bit would make two properties share one stored value.
        /// </summary>
        internal const int c_flgWhiteRtfBackground = 0x0001;
        internal const int c_flgHeaderFooterWidthAsTotalColumnWidth = 0x0002;
        internal const int c_flgTopLevelPositionRelativeToPageMargins = 0x0004;
        internal const int c_flgDetailsAsOneRowGroup = 0x0008;
        internal const int c_flgKeepImages = 0x0010;
        internal const int c_flgStretchBarCodesAsImages = 0x0020;
        internal const int c_flgUseGdiLinesInPdfExport = 0x0040;

        /// <summary>
        /// Only KeepImages is on by default, so the default mask is 0x0010; it must agree with the
        /// c_Def boolean constants below, which feed the DefaultValue attributes.
        /// </summary>
        internal const int c_DefFlags = c_flgKeepImages;
        internal const BordersModeEnum c_DefBordersMode = BordersModeEnum.Default;

        /// <summary>
        /// These booleans exist for the DefaultValue attributes only; the stored default comes from
        /// c_DefFlags, and changing one without the other makes designers and saved documents
        /// disagree.
        /// </summary>
        internal const bool c_DefWhiteRtfBackground = false;
        internal const bool c_DefHeaderFooterWidthAsTotalColumnWidth = false;
        internal const bool c_DefTopLevelPositionRelativeToPageMargins = false;
        internal const bool c_DefDetailsAsOneRowGroup = false;
        internal const bool c_DefKeepImages = true;
        internal const bool c_DefStretchBarCodesAsImages = false;
        internal const bool c_DefUseGdiLinesInPdfExport = false;

        private BordersModeEnum _bordersMode;

        #region Native Serialization

        //------------------------------------------------------------------------------
        // native serialization support
        //------------------------------------------------------------------------------

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        /// <summary>
        /// Property ids are written into saved documents, so existing ids must never be renumbered
        /// or reused, or older files would load into the wrong fields.
        /// </summary>
        const int c_pidFlags = 1;
        const int c_pidBordersMode = 2;


        /// <summary>
        /// Reports true when anything differs from the defaults, letting the owner skip writing
        /// this object entirely when nothing changed.
        /// </summary>
        internal virtual bool ShouldSerialize()
        {
            if (_flags != c_DefFlags)
                return true;

            if (_bordersMode != c_DefBordersMode)
                return true;

            return false;
        }
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            // The default is passed along with the value, presumably so the writer can omit
            // unchanged properties; reading relies on fields already holding defaults for anything
            // absent.
            writer.WriteIntProp(c_pidFlags, _flags, c_DefFlags);
            writer.WriteEnumProp(c_pidBordersMode, (long)_bordersMode, (long)c_DefBordersMode);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // Reads properties until the reader reports no more, so the ids can appear in any
            // order and missing ones keep their current values.
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidFlags:
                    _flags = reader.ReadInt();
                    break;

                case c_pidBordersMode:
                    // The stored integer is cast without range checking, so an unknown value from
                    // a newer file becomes an undefined BordersModeEnum member.
                    _bordersMode = (BordersModeEnum)reader.ReadEnum();
                    break;
                // Unknown ids are ignored so files written with extra properties still load.
                default:
                    break;
            }
        }

        /// <summary>
        /// Assigns the options and their parameters from another object of the same type.
        /// </summary>
        /// <param name="source">An object the data are assigned from.</param>
        public void AssignFrom(CompatibilityOptions source)
        {
            // Copies the whole bit mask, so every flag property is transferred at once along with
            // the borders mode.
            _flags = source._flags;
            _bordersMode = source._bordersMode;
        }

        /// <summary>
        /// Resets all properties to defaults.
        /// </summary>
        public void Reset()
        {
            _flags = c_DefFlags;
            _bordersMode = c_DefBordersMode;
        }

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #endregion

        #region Ctor and flags

        /// <summary>
        /// Initialized here because this class has no constructor calling Reset; _bordersMode
        /// relies on BordersModeEnum.Default being its zero value.
        /// </summary>
        private int _flags = c_DefFlags;

        /// <summary>
        /// Indicates whether RTF objects fill the background with white, or use the specified background color.
        /// </summary>
        [DefaultValue(c_DefWhiteRtfBackground)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.WhiteRtfBackground", "Indicates whether RTF objects fill the background with white, or use the specified background color.")]
        public bool WhiteRtfBackground
        {
            get { return Utils.GetFlag(_flags, c_flgWhiteRtfBackground); }
            set { Utils.SetFlag(ref _flags, c_flgWhiteRtfBackground, value); }
        }

        /// <summary>
        /// Indicates whether the widths of page headers and footers should be equal to the sum of the widths of all page columns.
        /// Set this to true to improve compatibility with C1Report.
        /// </summary>
        [DefaultValue(c_DefHeaderFooterWidthAsTotalColumnWidth)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.HeaderFooterWidthAsTotalColumnWidth", "Indicates whether the widths of page headers and footers should be equal to the sum of the widths of all page columns. Set this to true to improve compatibility with C1Report.")]
        public bool HeaderFooterWidthAsTotalColumnWidth
        {
            get { return Utils.GetFlag(_flags, c_flgHeaderFooterWidthAsTotalColumnWidth); }
            set { Utils.SetFlag(ref _flags, c_flgHeaderFooterWidthAsTotalColumnWidth, value); }
        }

        /// <summary>
        /// Indicates whether absolute coordinates of top-level objects in the document are relative
        /// to page margins or to physical page bounds.
        /// </summary>
        [DefaultValue(c_DefTopLevelPositionRelativeToPageMargins)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.TopLevelPositionRelativeToPageMargins", "Indicates whether absolute coordinates of top-level objects in the document are relative to page margins or to physical page bounds.")]
        public bool TopLevelPositionRelativeToPageMargins
        {
            get { return Utils.GetFlag(_flags, c_flgTopLevelPositionRelativeToPageMargins); }
            set { Utils.SetFlag(ref _flags, c_flgTopLevelPositionRelativeToPageMargins, value); }
        }

        /// <summary>
        /// Specifies how borders affect the layout of objects in a document.
        /// </summary>
        [DefaultValue(c_DefBordersMode)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.BordersMode", "Specifies how borders affect the layout of objects in a document.")]
        public BordersModeEnum BordersMode
        {
            get { return _bordersMode;  }
            set { _bordersMode = value;  }
        }

        /// <summary>
        /// Indicates whether to store images in dictionary as Image objects.
        /// Set this to false to minimize memory usage.
        /// </summary>
        [DefaultValue(c_DefKeepImages)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.KeepImages", "Indicates whether to store images in dictionary as Image objects. Set this to false to minimize memory usage.")]
        public bool KeepImages
        {
            get { return Utils.GetFlag(_flags, c_flgKeepImages); }
            set { Utils.SetFlag(ref _flags, c_flgKeepImages, value); }
        }

        /// <summary>
        /// Indicates whether to stretch barcodes as images.
        /// </summary>
        [DefaultValue(c_DefStretchBarCodesAsImages)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.StretchBarCodesAsImages", "Indicates whether to stretch barcodes as images.")]
        public bool StretchBarCodesAsImages
        {
            get { return Utils.GetFlag(_flags, c_flgStretchBarCodesAsImages); }
            set { Utils.SetFlag(ref _flags, c_flgStretchBarCodesAsImages, value); }
        }

        /// <summary>
        /// Indicates whether GDI functions should be used to draw lines when rendering for output to PDF.
        /// </summary>
        [DefaultValue(c_DefUseGdiLinesInPdfExport)]
        [XmlAttribute]
        [C1Description("CompatibilityOptions.UseGdiLinesInPdfExport", "Indicates whether GDI functions should be used to draw lines when rendering for output to PDF.")]
        public bool UseGdiLinesInPdfExport
        {
            get { return Utils.GetFlag(_flags, c_flgUseGdiLinesInPdfExport); }
            set { Utils.SetFlag(ref _flags, c_flgUseGdiLinesInPdfExport, value); }
        }

        #endregion
    }
	
}
