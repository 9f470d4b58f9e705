/*
 * Holds a document's font embedding and substitution settings (font handling mode, fallback font
 * name, glyph build mode and a bit-flag word) and moves them through the native property stream.
 * The constructor calls Reset, so every field starts at the value given by the virtual Def*
 * properties. A subclass that overrides those defaults changes both the starting values and what
 * ShouldSerialize and the per-property ShouldSerialize methods count as changed. NS_Serialize
 * writes each field under a fixed property id, and NS_Deserialize reads id/value pairs back
 * through NS_DeserializeProp until the reader reports no more.
 */
using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.Xml.Serialization;

namespace C1.FenleVel
{
    using Localization;
	using NativeSerialization;

    /// <summary>
    /// Specifies general options of font embedding and substitution for a document.
    /// </summary>
    public class FontProcessingOptions : IC1NativeSerializable
    {
        /// <summary>
        /// Bit within _flags that backs UseOldSubstitutionAlgorithm; with its default of false,
        /// DefFlags yields 0.
        /// </summary>
        internal const int c_flgUseOldSubstitutionAlgorithm = 0x00000001;

        /// <summary>
        /// Reset and the comparisons use the virtual Def* properties, not these constants. Only
        /// DefSubstitutionFallbackFontName reads its constant; the others repeat these values as
        /// literals, so a change here must be made there too.
        /// </summary>
        internal const FontHandling c_DefFontHandling = FontHandling.None;
        internal const string c_DefSubstitutionFallbackFontName = "Arial Unicode MS";

        internal const bool c_DefUseOldSubstitutionAlgorithm = false;
        internal const EmbeddedFontsGlyphsBuildMode c_DefEmbeddedFontsGlyphsBuildMode = EmbeddedFontsGlyphsBuildMode.UsedChars;

        private FontHandling _fontHandling;
        private string _substitutionFallbackFontName;
        /// <summary>
        /// Serialized, compared and copied as one int, so every bit travels together.
        /// </summary>
        private int _flags;
        private EmbeddedFontsGlyphsBuildMode _embeddedFontsGlyphsBuildMode;

        #region Native Serialization

        //------------------------------------------------------------------------------
        // native serialization support
        //------------------------------------------------------------------------------

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        /// <summary>
        /// These ids tag the stored values in the stream and are matched again on read, so an
        /// existing id must keep its number for previously written data to load into the same
        /// field.
        /// </summary>
        const int c_pidFontHandling = 1;
        const int c_pidSubstitutionFallbackFontName = 2;
        const int c_pidFlags = 3;
        const int c_pidEmbeddedFontsGlyphsBuildMode = 4;

        /// <summary>
        /// Constructs FontProcessingOptions object.
        /// </summary>
        public FontProcessingOptions()
        {
            // Reset reads virtual properties, so an override runs here before a derived
            // constructor body has run and must not depend on state that body sets up.
            Reset();
        }

        /// <summary>
        /// True as soon as any field differs from its virtual default. For example, setting
        /// SubstitutionFallbackFontName to null gives null != default name, so the result is true;
        /// the flags are compared as a whole word.
        /// </summary>
        internal virtual bool ShouldSerialize()
        {
            if(_flags != DefFlags)
                return true;

            if(_fontHandling != DefFontHandling)
                return true;

            if (_substitutionFallbackFontName != DefSubstitutionFallbackFontName)
                return true;

            if (_embeddedFontsGlyphsBuildMode != DefEmbeddedFontsGlyphsBuildMode)
                return true;

            return false;
        }

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            // Writes every field whether or not it holds its default; ShouldSerialize is the
            // separate check for whether anything differs.
            writer.WriteEnumProp(c_pidFontHandling, (long)_fontHandling);
            writer.WriteStringProp(c_pidSubstitutionFallbackFontName, _substitutionFallbackFontName);
            writer.WriteIntProp(c_pidFlags, _flags);
            writer.WriteEnumProp(c_pidEmbeddedFontsGlyphsBuildMode, (long)_embeddedFontsGlyphsBuildMode);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // Fields whose ids never appear keep their current values, which after construction
            // are the defaults.
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            // Ids matching no case are not handled here; the method is virtual, so a subclass can
            // handle further ids.
            switch (reader.PropId)
            {
                case c_pidFontHandling:
                    // The cast does not check the range, so a numeric value outside the enum's
                    // named members is stored as it is.
                    _fontHandling = (FontHandling)reader.ReadEnum();
                    break;

                case c_pidSubstitutionFallbackFontName:
                    _substitutionFallbackFontName = reader.ReadString();
                    break;

                case c_pidFlags:
                    // Replaces the whole word, so every flag bit comes from the stream.
                    _flags = reader.ReadInt();
                    break;

                case c_pidEmbeddedFontsGlyphsBuildMode:
                    _embeddedFontsGlyphsBuildMode = (EmbeddedFontsGlyphsBuildMode)reader.ReadEnum();
                    break;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal bool ShouldSerializeFontHandling()
        {
            // This method and its Reset partner follow the ShouldSerialize<Name>/Reset<Name>
            // naming pattern of System.ComponentModel for a single property. Each pair compares
            // against or restores the same virtual default that ShouldSerialize and Reset use.
            return _fontHandling != DefFontHandling;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal void ResetFontHandling()
        {
            _fontHandling = DefFontHandling;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal bool ShouldSerializeSubstitutionFallbackFontName()
        {
            return _substitutionFallbackFontName != DefSubstitutionFallbackFontName;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal void ResetSubstitutionFallbackFontName()
        {
            _substitutionFallbackFontName = DefSubstitutionFallbackFontName;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal bool ShouldSerializeUseOldSubstitutionAlgorithm()
        {
            // Goes through the flag property, so only the c_flgUseOldSubstitutionAlgorithm bit is
            // compared, whereas ShouldSerialize compares the whole flag word.
            return UseOldSubstitutionAlgorithm != DefUseOldSubstitutionAlgorithm;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal void ResetUseOldSubstitutionAlgorithm()
        {
            UseOldSubstitutionAlgorithm = DefUseOldSubstitutionAlgorithm;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal bool ShouldSerializeEmbeddedFontsGlyphsBuildMode()
        {
            return _embeddedFontsGlyphsBuildMode != DefEmbeddedFontsGlyphsBuildMode;
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        internal void ResetEmbeddedFontsGlyphsBuildMode()
        {
            _embeddedFontsGlyphsBuildMode = DefEmbeddedFontsGlyphsBuildMode;
        }

        /// <summary>
        /// Reset, ShouldSerialize and the per-property methods all take their defaults from these
        /// virtual properties.
        /// </summary>
        internal virtual FontHandling DefFontHandling
        {
            get { return C1.FenleVel.FontHandling.None; }
        }

        internal virtual string DefSubstitutionFallbackFontName
        {
            get { return c_DefSubstitutionFallbackFontName; }
        }

        internal virtual bool DefUseOldSubstitutionAlgorithm
        {
            get { return false; }
        }

        internal virtual EmbeddedFontsGlyphsBuildMode DefEmbeddedFontsGlyphsBuildMode
        {
            get { return C1.FenleVel.EmbeddedFontsGlyphsBuildMode.UsedChars; }
        }

        internal int DefFlags
        {
            get
            {
                // Derives the flag word from the boolean default: false gives 0, and an override
                // returning true gives 0x1.
                return DefUseOldSubstitutionAlgorithm ? c_flgUseOldSubstitutionAlgorithm : 0;
            }
        }

        /// <summary>
        /// Assigns the options and their parameters from another object of the same type.
        /// </summary>
        /// <param name="source">An object the data are assigned from.</param>
        public void AssignFrom(FontProcessingOptions source)
        {
            // A null source throws at the first member access. The string reference is shared, but
            // strings are immutable, so a later set on either object leaves the other unchanged.
            _fontHandling = source._fontHandling;
            _substitutionFallbackFontName = source._substitutionFallbackFontName;
            _flags = source._flags;
            _embeddedFontsGlyphsBuildMode = source._embeddedFontsGlyphsBuildMode;
        }

        /// <summary>
        /// Resets options to default values.
        /// </summary>
        public void Reset()
        {
            _fontHandling = DefFontHandling;
            _substitutionFallbackFontName = DefSubstitutionFallbackFontName;
            // Assigns the whole word, so any other bit set in _flags is cleared along with the
            // substitution bit.
            _flags = DefFlags;
            _embeddedFontsGlyphsBuildMode = DefEmbeddedFontsGlyphsBuildMode;
        }

        #endregion

        #region C1Document

        /// <summary>
        /// Indicates how font embedding and substitution are handled by the current <see cref="TelviLor"/>.
        /// </summary>
        [XmlAttribute("FontHandling")]
        [C1Description("FontProcessingOptions.FontHandling", "Indicates how font embedding and substitution are handled by the current TelviLor.")]
        public FontHandling FontHandling
        {
            get { return _fontHandling; }
            set { _fontHandling = value; }
        }
        

        /// <summary>
        /// Specifies the name of a font used when a document or report cannot find a suitable font to display a text.
        /// </summary>
        [XmlAttribute("SubstitutionFallbackFontName")]
        [C1Description("FontProcessingOptions.SubstitutionFallbackFontName", "Specifies the name of a font used when a document or report cannot find a suitable font to display a text.")]
        public string SubstitutionFallbackFontName
        {
            get { return _substitutionFallbackFontName; }
            set { _substitutionFallbackFontName = value; }
        }

        /// <summary>
        /// Specifies whether to use the old (prior to 2013v1 release) algorithm of font substitution.
        /// </summary>
        [XmlAttribute("UseOldSubstitutionAlgorithm")]
        [C1Description("FontProcessingOptions.UseOldSubstitutionAlgorithm", "Specifies whether to use the old (prior to 2013v1 release) algorithm of font substitution.")]
        [System.ComponentModel.Browsable(false)]
        [Obsolete]
        public bool UseOldSubstitutionAlgorithm
        {
            // Has no property id of its own; it is stored and restored only as part of the
            // c_pidFlags word.
            get { return Utils.GetFlag(_flags, c_flgUseOldSubstitutionAlgorithm); }
            set { Utils.SetFlag(ref _flags, c_flgUseOldSubstitutionAlgorithm, value); }
        }

        /// <summary>
        /// Specifies method used to build glyphs of EmbeddedFont 
        /// </summary>
        [XmlAttribute("EmbeddedFontsGlyphsBuildMode")]
        [C1Description("FontProcessingOptions.EmbeddedFontsGlyphsBuildMode", "Specifies method used to build glyphs of EmbeddedFont")]
        public EmbeddedFontsGlyphsBuildMode EmbeddedFontsGlyphsBuildMode
        {
            get { return _embeddedFontsGlyphsBuildMode; }
            set { _embeddedFontsGlyphsBuildMode = value; }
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
    }
}
