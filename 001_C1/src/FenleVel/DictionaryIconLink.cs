/*
 * Links an item to an icon that is either held directly or looked up by ItemName in the owner's
 * dictionary, and saves that icon in the native, C1D XML and OpenXml formats. Native serialization
 * writes the base item name and then the held icon under its own id. The XML and OpenXml
 * properties wrap the same stored field and are written only when it is set.
 */
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using System.ComponentModel;

namespace C1.FenleVel
{
    /// <summary>Represents underlying object of <see cref="DictionaryIcon"/>.</summary>
    [C1ClassSerialization(true), EditorBrowsable(EditorBrowsableState.Never)]
    public class DictionaryIconLink : DictionaryItemLink
    {
        /// <summary>Initializes a new instance of the <see cref="DictionaryIconLink"/> class.</summary>
        internal DictionaryIconLink() { }
        /// <summary>Initializes a new instance of the <see cref="DictionaryIconLink"/> class.</summary>
        /// <param name="owner">Owner.</param>
        public DictionaryIconLink(IDictionaryItemLinkOwner owner) : base(owner) { }

        [EditorBrowsable(EditorBrowsableState.Never), System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false), SmartAssembly.Attributes.DoNotObfuscate]
        internal new const int c_pidFirst = 1001;
        /// <summary>
        /// Shares the value 1001 with c_pidFirst, which lies above the base class's item-name id of
        /// 1, so the two ids never collide.
        /// </summary>
        private const int c_pidData = 1001;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Skipped when no icon is held, so a link that only names a dictionary item writes
            // just that name.
            writer.WriteObjectPropIfNotNull(c_pidData, DataInt, false, true);
        }
        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch(reader.PropId)
            {
                case c_pidData:
                    // Sets the field directly rather than through Data, so an item name read
                    // earlier in the stream is kept.
                    DataInt = reader.ReadObject();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeIcon()
        {
            // False when the icon would come only from the dictionary by name, so no embedded copy
            // is written.
            return DataInt != null;
        }
        [System.Xml.Serialization.XmlElement("Icon"), C1C1dOnlySerializable, C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private C1DIconData _icon { get { return new C1DIconData((System.Drawing.Icon)DataInt); } set { DataInt = value.Icon; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeOpenXmlIcon()
        {
            return DataInt != null;
        }
        [System.Xml.Serialization.XmlElement("OpenXmlIcon"), C1OpenXmlOnlySerializable, C1OpenXmlSerialization(true, "/icons"), C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private System.Drawing.Icon _openXmlIcon { get { return (System.Drawing.Icon)DataInt; } set { DataInt = value; } }

        protected override object GetItemData()
        {
            if (Owner == null)
                return null;
            // A missing entry, or one that is not a DictionaryIcon, gives null.
            DictionaryIcon icon = Owner.Dictionary[ItemName] as DictionaryIcon;
            return icon != null ? icon.Icon : null;
        }

        /// <summary>Gets or sets an <see cref="System.Drawing.Icon"/>.</summary>
        public System.Drawing.Icon Icon
        {
            // Returns the held icon, or the dictionary's icon when none is held; setting clears
            // ItemName.
            get { return (System.Drawing.Icon)Data; }
            set { Data = value; }
        }
    }
}
