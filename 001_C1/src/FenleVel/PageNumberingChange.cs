using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Contains information about page number change.
    /// </summary>
    [TypeConverterAttribute(typeof(PageNumberingChange.TypeConverter))]
    public class PageNumberingChange : IC1NativeSerializable
    {
        /// <summary>
        /// The mode decides how Value is applied in GetPageNo.
        /// </summary>
        private PageNumberingChangeModeEnum _mode;
        private int _value;
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        internal PageNumberingChange()
        {

        }
        /// <summary>
        /// Initializes instance PageNumberingChange class.
        /// </summary>
        /// <param name="mode">Change mode.</param>
        /// <param name="value">The parameter value.</param>
        public PageNumberingChange(PageNumberingChangeModeEnum mode, int value)
        {
            _mode = mode;
            _value = value;
        }

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            // The fields are written without property ids, so NS_Deserialize must read the mode
            // first and the value second.
            writer.WriteEnum((int)_mode);
            writer.WriteInt(_value);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            _mode = (PageNumberingChangeModeEnum)(int)reader.ReadEnum();
            _value = reader.ReadInt();
            // This consumes the end marker that follows the two fields.
            reader.ReadEnd();
        }

        /// <summary>
        /// Return page number based on current page number.
        /// </summary>
        /// <param name="curPageNo">Current page number.</param>
        /// <returns>PageNumberingChange instance.</returns>
        public int GetPageNo(int curPageNo)
        {
            // Set ignores the current number, so Set with 1 gives 1 on any page. Increment adds,
            // so current page 5 with Value 2 gives 7, and a negative Value counts down. Any other
            // mode leaves the number unchanged.
            switch (_mode)
            {
                case PageNumberingChangeModeEnum.Set:
                    return _value;
                case PageNumberingChangeModeEnum.Increment:
                    return curPageNo + _value;
            }
            return curPageNo;
        }
        /// <summary>
        /// Get string representation for PageNumberingChange object.
        /// </summary>
        /// <returns>String representation for PageNumberingChange object.</returns>
        public override string ToString()
        {
            // This produces text that Parse reads back, for example "Increment,2".
            return string.Format("{0},{1}", _mode, _value);
        }
        /// <summary>
        /// Return PageNumberingChange from string representation.
        /// </summary>
        /// <param name="s">String representation of PageNumberingChange.</param>
        /// <param name="throwException">Throw exceptions if parameter is incorrect.</param>
        /// <returns>PageNumberingChange instance.</returns>
        public static PageNumberingChange Parse(string s, bool throwException)
        {
            // s must not be null, because Split would throw outside the try below regardless of
            // throwException. Exactly one comma is required, so "Set" and "Set,1,2" both fail.
            string[] ss = s.Split(',');
            if (ss.Length != 2)
            {
                if (throwException)
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(PageNumberingChange).Name));
                return null;
            }
            try
            {
                // Enum.Parse is case-sensitive and also accepts a number in place of the mode
                // name. int.Parse uses the current culture and allows surrounding spaces, so "Set,
                // 3" is accepted.
                PageNumberingChangeModeEnum mode = (PageNumberingChangeModeEnum)Enum.Parse(typeof(PageNumberingChangeModeEnum),
                    ss[0]);
                int value = int.Parse(ss[1], null);
                return new PageNumberingChange(mode, value);
            }
            catch (Exception)
            {
                // Every parse failure surfaces as the same message and the original exception is
                // dropped. When throwException is false the result is null.
                if (throwException)
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(PageNumberingChange).Name));
            }
            return null;
        }
        /// <summary>
        /// Represent page number formatting mode.
        /// </summary>
        public PageNumberingChangeModeEnum Mode
        {
            get { return _mode; }
        }
        ///<summary>
        ///Specifies value of page number formatting.
        ///</summary>
        public int Value
        {
            get { return _value; }
        }

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #region ** TypeConverters
        /// <summary>
        /// Used to convert <see cref="PreviewTextItem.PageNumberingFormat"/> property from some data type to another data type.
        /// </summary>
        public class TypeConverter : TypeConverterBase
        {
            /// <summary>
            /// Returns the object corresponding to a specified string.
            /// </summary>
            /// <param name="context">ITypeDescriptorContext</param>
            /// <param name="str">String which is to convert.</param>
            /// <returns>The result object.</returns>
            protected override object ObjFromString(ITypeDescriptorContext context, string str)
            {
                // Passing true makes bad text in the property grid raise an error instead of
                // yielding null.
                return PageNumberingChange.Parse(str, true);
            }
            /// <summary>
            /// Returns the string, corresponding to a specified object.
            /// </summary>
            /// <param name="context">ITypeDescriptorContext</param>
            /// <param name="o">Object which is to convert.</param>
            /// <returns>String corresponding to the specified object.</returns>
            protected override string StringFromObj(ITypeDescriptorContext context, object o)
            {
                if (o != null)
                    return o.ToString();
                // A null value becomes an empty string.
                return String.Empty;
            }
        }
        #endregion
    }
}
