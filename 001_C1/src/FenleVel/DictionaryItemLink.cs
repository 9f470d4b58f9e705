using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using System.ComponentModel;

namespace C1.FenleVel
{
    /// <summary>
    /// A link holds either its own data object or the name of an item in the owner's dictionary,
    /// never both. Every setter below keeps these two exclusive.
    /// </summary>
    [C1ClassSerialization(true), EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class DictionaryItemLink : IC1NativeSerializable
    {
        /// <summary>Initializes a new instance of the <see cref="DictionaryItemLink"/> class.</summary>
        internal DictionaryItemLink() { }
        /// <summary>Initializes a new instance of the <see cref="DictionaryItemLink"/> class.</summary>
        /// <param name="owner">Owner.</param>
        public DictionaryItemLink(IDictionaryItemLinkOwner owner)
        {
            // The owner supplies the dictionary that ItemName is looked up in, and through it the
            // document.
            _owner = owner;
        }

        [C1ParentReference]
        private IDictionaryItemLinkOwner _owner;
        [System.Xml.Serialization.XmlAttribute("Name")]
        private string _itemName;
        private object _data;

        [EditorBrowsable(EditorBrowsableState.Never), System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false), SmartAssembly.Attributes.DoNotObfuscate]
        internal const int c_pidFirst = 1;
        private const int c_pidItemName = 1;

        internal virtual bool ShouldSerialize()
        {
            // Serialize the link if it carries either a name or direct data. A link with neither
            // is skipped.
            return !string.IsNullOrEmpty(_itemName) || _data != null;
        }
        internal virtual void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            // Only the name is written here. Derived classes write their own data property.
            writer.WriteStringPropIfNotEmpty(c_pidItemName, _itemName);
        }
        internal virtual void NS_Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            // The owner is not stored in the stream. It is restored from the parent object the
            // reader is currently filling, before any properties are read.
            _owner = reader.Serializer.ParentObject as IDictionaryItemLinkOwner;
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }
        internal virtual void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            // Unknown ids are ignored, so streams holding properties this class does not know
            // still load.
            switch(reader.PropId)
            {
                case c_pidItemName:
                    _itemName = reader.ReadString();
                    break;
            }
        }

        /// <summary>
        /// Resolves the data by ItemName when no direct data is held. Returns null when the name is
        /// not found.
        /// </summary>
        protected abstract object GetItemData();

        /// <summary>Gets or sets underlying object associated with <see cref="DictionaryItemLink"/>.</summary>
        protected object DataInt { get { return _data; } set { _data = value; } }

        /// <summary>Assigns properties from another <see cref="DictionaryItemLink"/>.</summary>
        /// <param name="source">Source object.</param>
        public virtual void AssignFrom(DictionaryItemLink source)
        {
            // Mirrors the exclusivity rule. If the source holds direct data, the name is dropped;
            // otherwise the source's name is copied and the data stays null.
            _data = source._data;
            if(_data != null)
                _itemName = null;
            else
                _itemName = source._itemName;
        }

        /// <summary>Gets or sets owner.</summary>
        public IDictionaryItemLinkOwner Owner { get { return _owner; } internal set { _owner = value; } }
        /// <summary>Gets document.</summary>
        public TelviLor Document { get { return (_owner == null || _owner.Dictionary == null) ? null : _owner.Dictionary.Document; } }
        /// <summary>Gets or sets object associated with <see cref="DictionaryItemLink"/>.</summary>
        public object Data
        {
            // Direct data takes precedence. Otherwise the item is looked up in the dictionary on
            // every read.
            get { return _data != null ? _data : GetItemData(); }
            // Assigning data, even null, detaches the link from any dictionary item.
            set { _data = value; _itemName = null; }
        }
        /// <summary>Gets or sets name of the item associated with <see cref="DictionaryItemLink"/> in the document dictionary.</summary>
        public string ItemName
        {
            get { return _itemName; }
            // Assigning a name drops any direct data, so later reads go through the dictionary.
            set { _itemName = value; _data = null; }
        }
        /// <summary>Indicates existence of data associated wit <see cref="DictionaryItemLink"/>.</summary>
        public bool HasData { get { return this.Data != null; } }

        #region IC1NativeSerializable implementation
        void IC1NativeSerializable.Serialize(NativeSerialization.C1WriterBase writer)
        {
            NS_Serialize(writer);
        }
        void IC1NativeSerializable.Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
        #endregion IC1NativeSerializable implementation
    }
}
