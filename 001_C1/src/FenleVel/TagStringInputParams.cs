/*
 * Describes a text input for a tag: a TextBox limited to MaxLength characters. The limit is saved,
 * loaded and copied like the settings of the other input parameter classes. Every text passes
 * CheckValue, and ControlValueToTag stores the text according to the tag's declared type.
 */
#region Using

using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion Using

namespace C1.FenleVel
{
    public class TagStringInputParams : TagInputParams
    {
        internal const int c_DefMaxLength = 32767;
        [XmlAttribute("MaxLength")]
        [DefaultValue(c_DefMaxLength)]
        private int _maxLength = c_DefMaxLength;

        #region Native Serialization

        /// <summary>
        /// Hides the base constant. MaxLength's id is counted from it, and other ids are passed to
        /// the base.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidMaxLength = c_pidFirst + 0;

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteIntProp(c_pidMaxLength, _maxLength, c_DefMaxLength);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidMaxLength:
                    _maxLength = reader.ReadInt();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion Native Serialization

        public TagStringInputParams() { }

        /// <summary>
        /// The limit is stored as given, and CreateControl applies it to TextBox.MaxLength.
        /// </summary>
        public TagStringInputParams(int maxLength) : this()
        {
            _maxLength = maxLength;
        }

        public override void AssignFrom(TagInputParams source)
        {
            base.AssignFrom(source);
            TagStringInputParams src = source as TagStringInputParams;
            if (src != null)
            {
                _maxLength = src._maxLength;
            }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }

        public override Control CreateControl(Tag tag, int maxWidth)
        {
            // it's hardly feasible to support item list for strings, so just create empty control
            TextBox tb = new TextBox();
            tb.MaxLength = _maxLength;
            tb.Width = maxWidth;
            return tb;
        }

        public override bool CheckValue(Control control, Tag tag, ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// An untyped tag or a string tag gets the whole text. A char tag gets the first character,
        /// or '\0' for empty text, so "abc" becomes 'a'. A tag of any other type is left unchanged.
        /// </summary>
        public override void ControlValueToTag(Control control, Tag tag)
        {
            string val = ((TextBox)control).Text;
            if (tag.Type == null)
            {
                tag.Value = val;
            }
            else if (tag.Type == typeof(char))
            {
                tag.Value = val.Length > 0 ? val[0] : '\0';
            }
            else if (tag.Type == typeof(string))
            {
                tag.Value = val;
            }
        }

        /// <summary>
        /// A null value shows as empty text; anything else shows its ToString, so a char 'x' shows
        /// "x".
        /// </summary>
        public override void TagValueToControl(Control control, Tag tag)
        {
            ((TextBox)control).Text = tag.Value == null ? string.Empty : tag.Value.ToString();
        }
    }
}
