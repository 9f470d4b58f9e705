using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents creation of entry into index/glossary. This actual entry in the
	/// resulting index/glossary may differ from entry as it's been added, because all
	/// entries with same caption are joined in the single entry with all occurrences
	/// of the all joined entries.
	/// </summary>
	[C1ClassSerialization(true)]
	public class IndexEntry : IOwnedCollectionItem, ICollectionOwner, IStyleOwner, ICloneable, IC1NativeSerializable
	{
		[C1ParentReference]
		private IndexEntryCollection _owner;

		[XmlAttribute("Caption")]
		private string _caption;
		[XmlElement("Targets")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private List<IndexEntryOccurrence> _occurrences;
		[XmlElement("Children")]
		[C1CollectionSerialization(false, true)]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private IndexEntryCollection _children;
		[XmlElement("SeeAlso")]
		[C1CollectionSerialization(true, false)]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private List<IndexEntry> _seeAlso;
		[XmlElement("Style")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _style;
		[XmlElement("SeeAlsoStyle")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _seeAlsoStyle;

		#region Native serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		/// <summary>
		/// These ids are written into the stream and matched by NS_DeserializeProp, so existing
		/// values must not be renumbered or reused. Ids the switch does not know are skipped.
		/// </summary>
		private const int c_pidCaption = 1;
		private const int c_pidOccurrences = 2;
		private const int c_pidChildren = 3;
		private const int c_pidSeeAlso = 4;
		private const int c_pidStyle = 5;
		private const int c_pidSeeAlsoStyle = 6;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// Empty values are omitted. After loading, the fields stay null, so the Has*
			// properties report false and the lazy getters create empty instances on demand.
			writer.WriteStringPropIfNotEmpty(c_pidCaption, _caption);
			writer.WriteListPropIfNotEmpty(c_pidOccurrences, _occurrences, ListSerializer.Instance, false);
			writer.WriteListPropIfNotEmpty(c_pidChildren, _children, OwnedCollectionBaseSerializer.Instance, false);
			writer.WriteListPropIfNotEmpty(c_pidSeeAlso, _seeAlso, ListRefsSerializer.Instance, false);
			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			writer.WriteStylePropIfNotEmpty(c_pidSeeAlsoStyle, _seeAlsoStyle);
		}

		/// <summary>
		/// The owner is taken from the serializer's current parent before any property is read, so
		/// Level, RenderIndex and Document work for the loaded entry.
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// set parent reference
			_owner = (IndexEntryCollection)reader.Serializer.ParentObject;

			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidCaption:
					_caption = reader.ReadString();
					break;
				case c_pidOccurrences:
					_occurrences = (List<IndexEntryOccurrence>)reader.ReadObject(_occurrences, ListSerializer.Instance, typeof(List<IndexEntryOccurrence>));
					break;
				case c_pidChildren:
					_children = (IndexEntryCollection)reader.ReadObject(_children, OwnedCollectionBaseSerializer.Instance, typeof(IndexEntryCollection));
					break;
				case c_pidSeeAlso:
					// See-also items are written as references by ListRefsSerializer, so on load
					// they resolve to entries stored elsewhere rather than to new copies.
					_seeAlso = (List<IndexEntry>)reader.ReadObject(_seeAlso, ListRefsSerializer.Instance, typeof(List<IndexEntry>));
					break;
				case c_pidStyle:
					_style = reader.ReadStyle(_style);
					break;
				case c_pidSeeAlsoStyle:
					_seeAlsoStyle = reader.ReadStyle(_seeAlsoStyle);
					break;
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexEntry"/> class.
		/// </summary>
		/// <remarks>This constructor is reserved for deserialization for serialization engine.Do not use.
		/// For normal scenarios use <see cref="IndexEntry(string)"/>.</remarks>
		public IndexEntry()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexEntry"/> class for the specified <paramref name="caption"/>.
		/// </summary>
		/// <param name="caption">The caption for the new <b>IndexEntry</b> instalce.</param>
		public IndexEntry(string caption)
		{
			this._caption = caption;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexEntry"/> class for the specified <paramref name="caption"/>
		/// and specified occurrences.
		/// </summary>
		/// <param name="caption">The caption for the new <b>IndexEntry</b> instalce.</param>
		/// <param name="occurrences">Specifies occurrences of the index entry.</param>
		public IndexEntry(string caption, params IndexEntryOccurrence[] occurrences)
		{
			_caption = caption;
			// With a null or empty array, no list is allocated and HasOccurrences stays false.
			if (occurrences != null && occurrences.Length > 0)
			{
				_occurrences = new List<IndexEntryOccurrence>();
				_occurrences.AddRange(occurrences);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexEntry"/> class for the specified <paramref name="caption"/>
		/// and specified targets.
		/// </summary>
		/// <param name="caption">The caption for the new <b>IndexEntry</b> instalce.</param>
		/// <param name="targets">Specifies occurrences of the index entry.</param>
		public IndexEntry(string caption, params C1LinkTarget[] targets)
		{
			_caption = caption;
			// With a null or empty array, no list is allocated. Each target is wrapped in its own
			// occurrence.
			if (targets != null && targets.Length > 0)
			{
				_occurrences = new List<IndexEntryOccurrence>();
				foreach (C1LinkTarget target in targets)
					_occurrences.Add(new IndexEntryOccurrence(target));
			}
		}

		/// <summary>
		/// Walks up the owner chain to find the RenderIndex and the nesting depth. An entry
		/// directly in a RenderIndex collection gets level 0, a child of that entry gets 1, a
		/// grandchild 2. Level -1 with a null index means the entry is detached or sits under
		/// something other than a RenderIndex or IndexEntry.
		/// </summary>
		internal void GetInfo(out RenderIndex renderIndex, out int level)
		{
			level = 0;
			renderIndex = null;
			IndexEntryCollection coll = _owner;
			for (; ; )
			{
				// A collection with no owner ends the chain without reaching a RenderIndex, so the
				// entry counts as detached.
				if (coll == null || coll.Owner == null)
				{
					level = -1;
					renderIndex = null;
					return;
				}

				renderIndex = coll.Owner as RenderIndex;
				if (renderIndex != null)
					break;

				IndexEntry entry = coll.Owner as IndexEntry;
				if (entry == null)
				{
					level = -1;
					renderIndex = null;
					break;
				}

				// Each IndexEntry passed on the way up adds one nesting level.
				coll = entry._owner;
				level++;
			}
		}

		public IndexEntry Clone()
		{
			IndexEntry res = new IndexEntry();
			res.AssignFrom(this);
			return res;
		}

		/// <summary>
		/// Makes a deep copy. Children and occurrences are cloned, not shared with the source;
		/// see-also items refer to the same entries as the source's list. A null part in the
		/// source resets the matching field to null, so the
		/// Has* results of both entries agree.
		/// </summary>
		public void AssignFrom(IndexEntry source)
		{
			_caption = source._caption;
			// The Style getter creates the style if needed, and only non-inherited values are
			// copied. A null source style drops this entry's own style.
			if (source._style != null)
				this.Style.AssignNonInheritedFrom(source.Style);
			else
				this._style = null;
			if (source._seeAlsoStyle != null)
				this.SeeAlsoStyle.AssignNonInheritedFrom(source.SeeAlsoStyle);
			else
				this._seeAlsoStyle = null;
			if (source._children != null)
			{
				this.Children.Clear();
				foreach (IndexEntry entry in source.Children)
					this.Children.Add(entry.Clone());
			}
			else
				this._children = null;
			if (source._seeAlso != null)
			{
				this.SeeAlso.Clear();
				foreach (IndexEntry entry in source.SeeAlso)
					this.SeeAlso.Add(entry);
			}
			else
				this._seeAlso = null;
			if (source._occurrences != null)
			{
				this.Occurrences.Clear();
				foreach (IndexEntryOccurrence occr in source.Occurrences)
					this.Occurrences.Add(occr.Clone());
			}
			else
				this._occurrences = null;
		}

		#region Public object model

		/// <summary>
		/// Gets or sets the caption for the <b>IndexEntry</b>.
		/// </summary>
		public string Caption
		{
			get
			{
				// A null caption reads as an empty string and is never returned as null.
				return _caption != null ? _caption : string.Empty;
			}
			set
			{
				_caption = value;
			}
		}

		/// <summary>
		/// Gets the occurrences of this index entry.
		/// </summary>
		public List<IndexEntryOccurrence> Occurrences
		{
			// The list is created on first access, so reading this property makes the entry
			// non-empty for serialization checks that test the field. Use HasOccurrences to test
			// without allocating.
			get
			{
				if (_occurrences == null)
					_occurrences = new List<IndexEntryOccurrence>();
				return _occurrences;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry has occurrences.
		/// </summary>
		public bool HasOccurrences
		{
			get
			{
				return _occurrences != null && _occurrences.Count > 0;
			}
		}

		/// <summary>
		/// Gets the child entries index.
		/// </summary>
		public IndexEntryCollection Children
		{
			get 
			{
				// The collection is created with this entry as owner, which lets GetInfo climb
				// from children back up to this entry.
				if (_children == null)
					_children = new IndexEntryCollection(this);
				return _children;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry has child entries index.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return _children != null && _children.Count > 0;
			}
		}

		/// <summary>
		/// Gets a collection of entries index to be suggested as "see also".
		/// </summary>
		public List<IndexEntry> SeeAlso
		{
			get
			{
				if (_seeAlso == null)
					_seeAlso = new List<IndexEntry>();
				return _seeAlso;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry has "see also" collection.
		/// </summary>
		public bool HasSeeAlso
		{
			get
			{
				return _seeAlso != null && _seeAlso.Count > 0;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="Style"/> object of the current index entry.
		/// </summary>
		/// <remarks>The Style object is used for rendering index entries of the current level
		/// in a rendered index.</remarks>
		public Style Style
		{
			get
			{
				// The inline style is created lazily and owned by this entry. Test HasStyle
				// through IStyleOwner to avoid creating it.
				if (_style == null)
					_style = Style.CreateInlineStyle(this);
				return _style;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="Style"/> object to be used for rendering "see also" items.
		/// </summary>
		public Style SeeAlsoStyle
		{
			get
			{
				if (_seeAlsoStyle == null)
					_seeAlsoStyle = Style.CreateInlineStyle(this);
				return _seeAlsoStyle;
			}
		}

		/// <summary>
		/// Returns the level of index entry. First-level index entries have level 0.
		/// </summary>
		public int Level
		{
			get
			{
				int level;
				RenderIndex renderIndex;
				GetInfo(out renderIndex, out level);
				return level;
			}
		}

		/// <summary>
		/// Returns the <see cref="RenderIndex"/> component to which the index entry belongs.
		/// </summary>
		/// <remarks>The index entry belongs to a <see cref="RenderIndex"/> component when
		/// it is one of the <see cref="RenderIndex.EntryGroups"/> for the component or one of its child entries
		/// (the direct parent of the entry may be another index entry).</remarks>
		public RenderIndex RenderIndex
		{
			get
			{
				int level;
				RenderIndex renderIndex;
				GetInfo(out renderIndex, out level);
				return renderIndex;
			}
		}

		/// <summary>
		/// Returns the <see cref="TelviLor"/> to which the index entry belongs.
		/// </summary>
		/// <remarks>Use this property instead of <see cref="RenderIndex"/><b>.Document</b> if you do not
		/// need access to the <see cref="RenderIndex"/> component.</remarks>
		public TelviLor Document
		{
			get 
			{
				// Null when the entry is not under a RenderIndex.
				RenderIndex renderIndex = RenderIndex;
				return renderIndex != null ? renderIndex.Document : null;
			}
		}

		#endregion

		#region IOwnedCollectionItem, ICollectionOwner, IStyleOwner implementations

		object IOwnedCollectionItem.Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = (IndexEntryCollection)value;
			}
		}

		void ICollectionOwner.OnClear(object sender)
		{
		}

		void ICollectionOwner.OnClearComplete(object sender)
		{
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

		object IStyleOwner.GetProp(int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
		{
			return null;
		}

		IStyleOwner IStyleOwner.AmbientParent
		{
			get { return null; }
		}

		bool IStyleOwner.HasStyle
		{
			// Checks the field rather than the Style property so the check does not create a
			// style.
			get { return _style != null; }
		}

		Style IStyleOwner.Style
		{
			get { return Style; }
		}

		/// <summary>
		/// Returns null while the entry is not attached to a document.
		/// </summary>
		Dictionary IStyleOwner.Dictionary
		{
			get
			{
				TelviLor document = Document;
				return document != null ? document.Dictionary : null;
			}
		}

		EmbeddedFontCollection IStyleOwner.EmbeddedFonts
		{
			get
			{
				TelviLor document = Document;
				return document != null ? document.EmbeddedFonts : null;
			}
		}
		#endregion

		#region ICloneable implementation
		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion

		#region Native serialization

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion

		#region ICalculatedValues

		/// <summary>
		/// Recurses through child entries. See-also entries are not visited here.
		/// </summary>
		internal void ClearCalculatedValues(bool clearDataBindingDependent)
		{
			if (_style != null)
				_style.ClearCalculatedValues(clearDataBindingDependent);
			if (_seeAlsoStyle != null)
				_seeAlsoStyle.ClearCalculatedValues(clearDataBindingDependent);
			if (this.HasChildren)
				foreach (IndexEntry child in Children)
					child.ClearCalculatedValues(clearDataBindingDependent);
		}

		#endregion

		#region Style-related stuff for Indices

		/// <summary>
		/// Copies resolved style values into a structurally matching tree. Nothing is done unless
		/// this entry belongs to a RenderIndex.
		/// </summary>
		internal void ResolveStyleProperties(IndexEntry dest)
		{
			RenderIndex renderIndex = RenderIndex;
			if (renderIndex != null)
			{
				if (_style != null)
					renderIndex.ResolveStyleProperties(_style, dest.Style);
				if (_seeAlsoStyle != null)
					renderIndex.ResolveStyleProperties(_seeAlsoStyle, dest.SeeAlsoStyle);
				// Children are paired by position, and only when both entries have the same
				// non-zero number of children. Otherwise the subtrees are left alone.
				if (HasChildren && dest.HasChildren && Children.Count == dest.Children.Count)
				{
					for (int i = 0; i < Children.Count; i++)
						Children[i].ResolveStyleProperties(dest.Children[i]);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Represent a collection of <see cref="IndexEntry"/> objects. 
	/// This class is read-only on the public level.
	/// </summary>
	public class IndexEntryCollection : OwnedCollection
	{
		/// <summary>
		/// Initializes a new instance of the IndexEntryCollection class.
		/// </summary>
		internal IndexEntryCollection()
			: base ()
		{
		}

		internal IndexEntryCollection(ICollectionOwner owner)
			: base (owner)
		{
		}

		#region Overrides

		/// <override/>
		protected override void OnSetComplete(int index, object oldValue,
			object newValue)
		{
			// Runs after the base handling, so a replaced entry gets its style initialized the
			// same way as an inserted one.
			base.OnSetComplete(index, oldValue, newValue);
			RenderIndex.InitIndexEntryStyle((IndexEntry)newValue);
		}

		/// <override/>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// Every Add and Insert ends here, so each new entry's style is set up by RenderIndex.
			RenderIndex.InitIndexEntryStyle((IndexEntry)value);
		}

		/// <override/>
		protected internal override Type GetItemType()
		{
			return typeof(IndexEntry);
		}

		#endregion

		#region Public API

		/// <summary>
		/// Adds an <see cref="IndexEntry"/> to the end of the collection.
		/// </summary>
		/// <param name="item">An <b>IndexEntry</b> object to add to the collection.</param>
		/// <returns>The position in the collection where the <b>IndexEntry</b> was added.</returns>
		public int Add(IndexEntry item)
		{
			return AddInt(item);
		}

		/// <summary>
		/// Removes the specified <see cref="IndexEntry"/> from the collection.
		/// </summary>
		/// <param name="item">An <b>IndexEntry</b> object to remove from the collection.</param>
		public void Remove(IndexEntry item)
		{
			RemoveInt(item);
		}

		/// <summary>
		/// Inserts an <see cref="IndexEntry"/> in the specified position.
		/// </summary>
		/// <param name="index">The index of an inserted entry.</param>
		/// <param name="item">An <b>IndexEntry</b> object to add to the collection.</param>
		public void Insert(int index, IndexEntry item)
		{
			InsertInt(index, item);
		}

		/// <summary>
		/// Gets the specified <see cref="IndexEntry"/> object.
		/// </summary>
		public IndexEntry this[int index]
		{
			get { return (IndexEntry)GetByIndex(index); }
			set { SetByIndex(index, value); }
		}

		#endregion
	}

	/// <summary>
	/// Represents collection of styles for entries of an index of given level.
	/// </summary>
	public class IndexEntryStyles : OwnedCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IndexEntryStyles"/> class.
		/// </summary>
		internal IndexEntryStyles() 
			: base()
		{
		}

		internal IndexEntryStyles(ICollectionOwner owner)
			: base(owner)
		{
		}

		internal new Style GetByIndex(int index)
		{
			return (Style)base.GetByIndex(index);
		}

		/// <summary>
		/// Returns reference to <see cref="RenderIndex"/> object to which
		/// the collection belongs.
		/// </summary>
		public RenderIndex Owner
		{
			get { return (RenderIndex)base.Owner; }
		}

		/// <summary>
		/// Gets a <see cref="Style"/> object corresponding to specified index.
		/// An index of the style corresponds to level of entries in index.
		/// </summary>
		/// <param name="index">Level of entried in index.</param>
		/// <returns><see cref="Style"/> object.</returns>
		public Style this[int index]
		{
			get
			{
				// Grows the collection on demand so any level has a style. For example, with Count
				// 1, reading index 3 adds three styles, at 1, 2 and 3. Each new style inherits
				// ambient values from the owning RenderIndex's style.
				while (index >= Count)
				{
					Style style = Style.CreateInlineStyle(Owner);
					style.AmbientParent = Owner.Style;
					AddInt(style);
				}
				return (Style)InnerList[index];
			}
		}
	}
}
