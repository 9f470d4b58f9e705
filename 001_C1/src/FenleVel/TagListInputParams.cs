/*
 * Describes a list input for a tag: a ListBox or a ComboBox, the number of rows shown at once, and
 * a collection of named items that each carry a value. CreateControl fills the chosen control with
 * the items, and TagValueToControl selects the first item whose value equals the tag's value.
 * CheckValue demands a selection, and ControlValueToTag stores the selected item's value rather
 * than the item itself. The collection is created on first use and owned by this object, whose
 * ICollectionOwner callbacks do nothing.
 */
#region Using

using C1.FenleVel;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion Using

namespace C1.FenleVel
{
    public class TagListInputParams : TagInputParams, ICollectionOwner
    {
        /// <summary>
        /// By default the list is a drop-down combo box showing up to eight rows.
        /// </summary>
        internal const TagListInputParamsTypeEnum c_DefType = TagListInputParamsTypeEnum.ComboBox;
        internal const int c_DefVisibleItemCount = 8;

        [XmlAttribute("Type")]
        [DefaultValue(c_DefType)]
        private TagListInputParamsTypeEnum _type = c_DefType;
        [XmlAttribute("VisibleItemCount")]
        [DefaultValue(c_DefVisibleItemCount)]
        private int _visibleItemCount = c_DefVisibleItemCount;
        [XmlElement("Items")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private TagListInputParamsItemCollection _items;

        #region Native Serialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidType = c_pidFirst + 0;
        private const int c_pidVisibleItemCount = c_pidFirst + 1;
        private const int c_pidItems = c_pidFirst + 2;

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteEnumProp(c_pidType, (int)_type, (int)c_DefType);
            writer.WriteIntProp(c_pidVisibleItemCount, _visibleItemCount, c_DefVisibleItemCount);
            writer.WriteListPropIfNotEmpty(c_pidItems, _items, NativeSerialization.OwnedCollectionBaseItemsNoReferencedSerializer.Instance, false);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidType:
                    _type = (TagListInputParamsTypeEnum)reader.ReadEnum();
                    break;

                case c_pidVisibleItemCount:
                    _visibleItemCount = reader.ReadInt();
                    break;

                case c_pidItems:
                    // The current collection, which may be null, is handed to the reader, and the
                    // object the reader returns replaces the field.
                    _items = (TagListInputParamsItemCollection)reader.ReadObject(_items, NativeSerialization.OwnedCollectionBaseItemsNoReferencedSerializer.Instance, typeof(TagListInputParamsItemCollection));
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion Native Serialization

        public TagListInputParams() { }

        /// <summary>
        /// A null items array leaves the collection unset, while an empty array creates an empty
        /// one. Items are added in array order.
        /// </summary>
        public TagListInputParams(TagListInputParamsTypeEnum type, params TagListInputParamsItem[] items) : this()
        {
            _type = type;
            if (items != null)
            {
                _items = new TagListInputParamsItemCollection(this);
                foreach (TagListInputParamsItem item in items)
                {
                    _items.Add(item);
                }
            }
        }

        public override void AssignFrom(TagInputParams source)
        {
            base.AssignFrom(source);
            TagListInputParams src = source as TagListInputParams;
            if (src != null)
            {
                _type = src._type;
                _visibleItemCount = src._visibleItemCount;
                // A source with no collection sets this one back to null rather than emptying it.
                if (src._items == null)
                {
                    _items = null;
                }
                else
                {
                    // Reading Items creates this collection when it is missing. Its old items are
                    // removed first, and each source item is then added through its Clone()
                    // result.
                    Items.Clear();
                    foreach (TagListInputParamsItem item in src._items)
                    {
                        Items.Add((TagListInputParamsItem)item.Clone());
                    }
                }
            }
        }

        public TagListInputParamsTypeEnum Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool HasItems
        {
            // True only when the collection exists and holds at least one item. Checking this
            // property does not create the collection, which reading Items would do.
            get { return _items != null && _items.Count > 0; }
        }

        public TagListInputParamsItemCollection Items
        {
            get
            {
                // The collection is created on the first read, so this getter never returns null.
                // Code that must not create a collection uses the private field instead of this
                // property.
                if (_items == null)
                {
                    _items = new TagListInputParamsItemCollection(this);
                }
                return _items;
            }
        }

        #region ICollectionOwner

        /// <summary>
        /// All the owner callbacks are empty, so changes to the collection need no reaction from
        /// this object.
        /// </summary>
        void ICollectionOwner.OnClear(object sender)
        {
            // NOP
        }

        void ICollectionOwner.OnClearComplete(object sender)
        {
            // NOP
        }

        void ICollectionOwner.OnInsert(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemove(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
        {
        }

        void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
        {
        }

        #endregion ICollectionOwner

        public override Control CreateControl(Tag tag, int maxWidth)
        {
            switch (_type)
            {
                case TagListInputParamsTypeEnum.ListBox:
                    ListBox lb = new ListBox();
                    // The list is sized to the row count. For example, an ItemHeight of 13 and the
                    // default count of 8 give a height of 104.
                    lb.Height = lb.ItemHeight * _visibleItemCount;
                    lb.Width = maxWidth;
                    if (HasItems)
                    {
                        foreach (TagListInputParamsItem item in _items)
                        {
                            // The item objects themselves are added, so the control shows their
                            // ToString and SelectedItem returns the item.
                            lb.Items.Add(item);
                        }
                    }
                    return lb;

                case TagListInputParamsTypeEnum.ComboBox:
                    ComboBox cb = new ComboBox();
                    cb.DropDownHeight = cb.ItemHeight * _visibleItemCount;
                    // DropDownList allows no typed text, so the selection is always one of the
                    // items or nothing.
                    cb.DropDownStyle = ComboBoxStyle.DropDownList;
                    cb.Width = maxWidth;
                    if (HasItems)
                    {
                        foreach (TagListInputParamsItem item in _items)
                        {
                            cb.Items.Add(item);
                        }
                    }
                    return cb;
            }
            // A Type value not handled above produces no control.
            return null;
        }
        public override bool CheckValue(Control control, Tag tag, ref string errorMessage)
        {
            // Only a selected TagListInputParamsItem counts. Any other control type, or no
            // selection, fails with a message that names the tag's label.
            TagListInputParamsItem item = null;
            if (control is ListBox)
            {
                item = ((ListBox)control).SelectedItem as TagListInputParamsItem;
            }
            else if (control is ComboBox)
            {
                item = ((ComboBox)control).SelectedItem as TagListInputParamsItem;
            }
            else
            {
                item = null;
            }

            if (item == null)
            {
                errorMessage = string.Format(Strings.TagListInputParams.ValueNotSelected, tag.LabelText);
                return false;
            }

            return true;
        }

        public override void ControlValueToTag(Control control, Tag tag)
        {
            TagListInputParamsItem item = null;
            if (control is ComboBox)
            {
                item = ((ComboBox)control).SelectedItem as TagListInputParamsItem;
            }
            else if (control is ListBox)
            {
                item = ((ListBox)control).SelectedItem as TagListInputParamsItem;
            }
            if (item == null)
            {
                // With nothing selected the tag's value becomes null; otherwise the item's Value,
                // not the item, is stored.
                tag.Value = null;
            }
            else
            {
                tag.Value = item.Value;
            }
        }

        public override void TagValueToControl(Control control, Tag tag)
        {
            // sel stays -1 when nothing matches or there are no items, and -1 clears the control's
            // selection.
            int sel = -1;
            if (HasItems)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    // Two nulls match; otherwise Equals decides. For example, a tag value of int 2
                    // selects the first item whose value is int 2, but a long 2 would not match
                    // it.
                    if (tag.Value == null && Items[i].Value == null ||
                        tag.Value != null && Items[i].Value != null && tag.Value.Equals(Items[i].Value))
                    {
                        sel = i;
                        break;
                    }
                }
            }
            if (control is ComboBox)
            {
                ((ComboBox)control).SelectedIndex = sel;
            }
            else if (control is ListBox)
            {
                ((ListBox)control).SelectedIndex = sel;
            }
        }
    }

    /// <summary>
    /// One choice in the list, made of a name inherited from NamedCollectionItem and a value object
    /// of any type.
    /// </summary>
    [C1ClassSerialization(true)]
    public class TagListInputParamsItem : NamedCollectionItem
    {
        [XmlElement("Value")]
        [C1TypeSerialization(C1TypeSerializationEnum.Default)]
        [C1CheckSerializable]
        [C1IgnoreDeserializeError]
        private object _value;

        #region Native Serialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidValue = c_pidFirst + 0;

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // A null value is not written, so after reading the field keeps its null default.
            writer.WriteObjectPropIfNotNull(c_pidValue, _value, false, false);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidValue:
                    // The value is read with no existing object, no serializer and no expected
                    // type.
                    _value = reader.ReadObject(null, null, null);
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion Native Serialization

        internal TagListInputParamsItem() { }

        public TagListInputParamsItem(string name, object value)
        {
            Name = name;
            _value = value;
        }

        /// <summary>
        /// Only the value is copied, and only from another TagListInputParamsItem; other sources
        /// change nothing.
        /// </summary>
        public override void AssignFrom(NamedCollectionItem source)
        {
            TagListInputParamsItem src = source as TagListInputParamsItem;
            if (src != null)
            {
                _value = src._value;
            }
        }

        public override string ToString()
        {
            // Returns Name when it is set; otherwise the value's text, or an empty string for a
            // null value. For example, an unnamed item with value 5 shows "5".
            if (string.IsNullOrEmpty(Name))
            {
                return _value == null ? string.Empty : _value.ToString();
            }
            return Name;
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// A typed wrapper over NamedCollection for list items. Add and Remove go through the base's
    /// AddInt and RemoveInt, and the indexers cast the stored objects back to
    /// TagListInputParamsItem.
    /// </summary>
    public class TagListInputParamsItemCollection : NamedCollection
    {
        internal TagListInputParamsItemCollection() : base() { }

        public TagListInputParamsItemCollection(ICollectionOwner owner) : base(owner) { }

        public int Add(TagListInputParamsItem item)
        {
            return AddInt(item);
        }

        public void Remove(TagListInputParamsItem item)
        {
            RemoveInt(item);
        }

        public TagListInputParamsItem this[int index]
        {
            get { return (TagListInputParamsItem)this.InnerList[index]; }
            set { this.InnerList[index] = value; }
        }

        public TagListInputParamsItem this[string tagName]
        {
            get
            {
                // Looks the name up with IndexOfName and returns null when the index is -1.
                int index = this.IndexOfName(tagName);
                if (index != -1)
                {
                    return this[index];
                }
                return null;
            }
        }
    }
}
