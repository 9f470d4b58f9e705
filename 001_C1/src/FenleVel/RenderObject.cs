using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;

using C1.FenleVel.DataBinding;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// The base class of every object of the document tree (text, paragraphs, tables, images, areas,
	/// shapes, barcodes, input controls...). A render object holds what is to be shown and how
	/// (position, size, style, splitting, hyperlink, anchors, data binding); generating the document
	/// builds its fragments (<see cref="RenderFragment"/>), the parts of it placed on pages.
	/// </summary>
	[C1ClassSerialization(true)]
	public abstract class RenderObject : IStyleOwner, IDocumentTreeNode, ICollectionOwner, IOwnedCollectionItem,
		IDocumentLocation, IScriptContext, IResolvedInfoOwner, IDataBindingOwner, ISplitBehaviorObject, IC1NativeSerializable
	{
		#region Flags

		/// <summary>
		/// Objects whose content may be split between pages vertically (text, paragraphs, tables,
		/// areas) or horizontally (areas) set these bits in their default flags. Bits from 0x10 up
		/// are used by the derived classes.
		/// </summary>
		internal const int c_flgCanSplitVert = 0x0001;
		internal const int c_flgCanSplitHorz = 0x0002;

		#endregion

		#region Fields

		// not the parent reference of the XML serializer (a type has one, _owner); the document
		// is given to the objects when they are added to it or loaded with it
		private TelviLor _document;

		[C1ParentReference]
		private object _owner;

		[XmlAttribute("Name")]
		private string _name;

		[XmlAttribute("Id")]
		[DefaultValue(0)]
		private int _id;

		[XmlAttribute("X")]
		private Unit _x;
		[XmlAttribute("Y")]
		private Unit _y;
		[XmlAttribute("Width")]
		private Unit _width;
		[XmlAttribute("Height")]
		private Unit _height;

		[XmlAttribute("Flags")]
		private int _flags;

		[XmlAttribute("SplitVertBehavior")]
		private SplitBehaviorEnum _splitVertBehavior;
		[XmlAttribute("SplitHorzBehavior")]
		private SplitBehaviorEnum _splitHorzBehavior;
		[XmlAttribute("BordersSplitVertMode")]
		private BordersSplitMode _bordersSplitVertMode;
		[XmlAttribute("BordersSplitHorzMode")]
		private BordersSplitMode _bordersSplitHorzMode;

		[XmlAttribute("Stacking")]
		private StackingRulesEnum _stacking = StackingRulesEnum.BlockTopToBottom;
		[XmlAttribute("ZOrder")]
		[DefaultValue(0)]
		private int _zOrder;
		[XmlAttribute("Visibility")]
		private VisibilityEnum _visibility = VisibilityEnum.Visible;
		[XmlAttribute("Clip")]
		private bool _clip;
		[C1Reference]
		[XmlAttribute("KeepTogether")]
		private RenderObject _keepTogether;

		[XmlElement("LayoutChangeBefore")]
		private LayoutChangeBase _layoutChangeBefore;
		[XmlElement("LayoutChangeAfter")]
		private LayoutChangeBase _layoutChangeAfter;
		[XmlElement("PageNumberingChange")]
		private PageNumberingChange _pageNumberingChange;

		[XmlElement("Style")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _style;

		[XmlElement("Hyperlink")]
		private C1Hyperlink _hyperlink;

		// Both are created on first use, so the serializer creates them too (no content to fill).
		[XmlElement("Anchors")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private C1AnchorCollection _anchors;

		[XmlElement("DataBinding"), C1ReferenceDest, C1TypeSerialization(C1TypeSerializationEnum.None)]
		private C1DataBinding _dataBinding;

		[C1CollectionSerialization(false, true)]
		[XmlElement("Children")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private RenderObjectCollection _children;

		[XmlElement("UserData")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		private object _userData;

		[XmlAttribute("FragmentResolvedScript")]
		private string _fragmentResolvedScript;

		// Written to XML by the classes that have calculated values (CVText...), with the flags
		// below, as ParagraphObject does.
		private CalculatedValuesHashtable _calculatedValues;

		[XmlAttribute("DataBindingDependedFlags")]
		private decimal DataBindingDependedFlags
		{
			get { return HasCalculatedValues ? CalculatedValues.GetDataDependentFlags() : 0; }
			set { CalculatedValues.SetDataDependentFlags(value); }
		}

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		private bool ShouldSerializeDataBindingDependedFlags()
		{
			return DataBindingDependedFlags != 0;
		}

		// Copies of this object made by data binding, and the template of a copy.
		[C1Reference]
		[XmlAttribute("Original")]
		private RenderObject _original;
		[XmlElement("Copies")]
		[C1CollectionSerialization(false, true)]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private RenderObjectList _copies;

		// The table cell holding the object (set by TableCell.RenderObject).
		[C1Reference]
		[XmlAttribute("TableCell")]
		private TableCell _tableCell;

		// Generation: the fragments of the object and its layout.
		private RenderFragmentCollection _fragments;
		private RenderFragment _mainFragment;
		private FragmentResolvedInfo _resolvedInfo;
		// The object is being resolved (guards against resolving it twice at once).
		private bool _resolving;
		// The data binding of the object was resolved (its copies are made).
		private bool _dataBindingResolved;
		// Progress is reported while the children are laid out (set on big generated objects).
		private bool _fireProgressEvent;

		#endregion

		#region Native serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		private const int c_pidName = 1;
		private const int c_pidId = 2;
		private const int c_pidX = 3;
		private const int c_pidY = 4;
		private const int c_pidWidth = 5;
		private const int c_pidHeight = 6;
		private const int c_pidFlags = 7;
		private const int c_pidSplitVertBehavior = 8;
		private const int c_pidSplitHorzBehavior = 9;
		private const int c_pidStacking = 10;
		private const int c_pidZOrder = 11;
		private const int c_pidVisibility = 12;
		private const int c_pidClip = 13;
		private const int c_pidLayoutChangeBefore = 14;
		private const int c_pidLayoutChangeAfter = 15;
		private const int c_pidStyle = 16;
		private const int c_pidHyperlink = 17;
		private const int c_pidAnchors = 18;
		private const int c_pidDataBinding = 19;
		private const int c_pidChildren = 20;
		private const int c_pidUserData = 21;
		private const int c_pidFragmentResolvedScript = 22;
		private const int c_pidCalculatedValues = 23;
		private const int c_pidOriginal = 24;
		private const int c_pidKeepTogether = 25;
		private const int c_pidPageNumberingChange = 26;
		private const int c_pidBordersSplitVertMode = 27;
		private const int c_pidBordersSplitHorzMode = 28;
		private const int c_pidCopies = 29;
		private const int c_pidTableCell = 30;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteStringPropIfNotEmpty(c_pidName, _name);
			writer.WriteIntProp(c_pidId, _id, 0);
			writer.WriteStructProp(c_pidX, _x, Unit.Auto);
			writer.WriteStructProp(c_pidY, _y, Unit.Auto);
			writer.WriteStructProp(c_pidWidth, _width);
			writer.WriteStructProp(c_pidHeight, _height);
			writer.WriteIntProp(c_pidFlags, _flags);
			writer.WriteIntProp(c_pidSplitVertBehavior, (int)_splitVertBehavior);
			writer.WriteIntProp(c_pidSplitHorzBehavior, (int)_splitHorzBehavior);
			writer.WriteIntProp(c_pidStacking, (int)_stacking);
			writer.WriteIntProp(c_pidZOrder, _zOrder, 0);
			writer.WriteIntProp(c_pidVisibility, (int)_visibility);
			writer.WriteBoolProp(c_pidClip, _clip);
			writer.WriteRefProp(c_pidKeepTogether, _keepTogether);
			writer.WriteIntProp(c_pidBordersSplitVertMode, (int)_bordersSplitVertMode);
			writer.WriteIntProp(c_pidBordersSplitHorzMode, (int)_bordersSplitHorzMode);
			// The layout changes are of several types, so their type is written.
			writer.WriteObjectPropIfNotNull(c_pidLayoutChangeBefore, _layoutChangeBefore, false, true);
			writer.WriteObjectPropIfNotNull(c_pidLayoutChangeAfter, _layoutChangeAfter, false, true);
			writer.WriteObjectPropIfNotNull(c_pidPageNumberingChange, _pageNumberingChange, false, true);
			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			writer.WriteObjectPropIfNotNull(c_pidHyperlink, _hyperlink, false, false);
			writer.WriteListPropIfNotEmpty(c_pidAnchors, _anchors, ListSerializer.Instance, false);
			if (_dataBinding != null && _dataBinding.Defined)
				writer.WriteObjectProp(c_pidDataBinding, _dataBinding, true, false);
			if (ShouldSerializeChildren())
				writer.WriteListPropIfNotEmpty(c_pidChildren, _children, OwnedCollectionBaseSerializer.Instance, false);
			writer.WriteObjectPropIfNotNull(c_pidUserData, _userData, false, false);
			writer.WriteStringPropIfNotEmpty(c_pidFragmentResolvedScript, _fragmentResolvedScript);
			writer.WriteObjectPropIfNotNull(c_pidCalculatedValues, _calculatedValues, false, false);
			writer.WriteRefProp(c_pidOriginal, _original);
			writer.WriteRefProp(c_pidTableCell, _tableCell);
			// The fragments are not written here: the document writes them page by page
			// (DocumentFragmentsSerializer), and reading them back adds each one to the fragments
			// of its object; written here too, they came back twice, as two objects. The copies
			// made by data binding are written here, as fragments refer to them.
			writer.WriteListPropIfNotEmpty(c_pidCopies, _copies, ListSerializer.Instance, false);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// The owner is known before the properties are read, so code reached while reading can
			// walk up to the parent and the document.
			_owner = reader.Serializer.ParentObject;
			if (_owner is RenderObjectCollection && ((RenderObjectCollection)_owner).Owner is RenderObject)
				_document = ((RenderObject)((RenderObjectCollection)_owner).Owner).Document;
			else if (_owner is RenderObjectCollection && ((RenderObjectCollection)_owner).Owner is DocumentBody)
				_document = ((DocumentBody)((RenderObjectCollection)_owner).Owner).Document;
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidName:
					_name = reader.ReadString();
					break;
				case c_pidId:
					_id = reader.ReadInt();
					break;
				case c_pidX:
					reader.ReadStruct<Unit>(ref _x);
					break;
				case c_pidY:
					reader.ReadStruct<Unit>(ref _y);
					break;
				case c_pidWidth:
					reader.ReadStruct<Unit>(ref _width);
					break;
				case c_pidHeight:
					reader.ReadStruct<Unit>(ref _height);
					break;
				case c_pidFlags:
					SetSerializeFlags(reader.ReadInt());
					break;
				case c_pidSplitVertBehavior:
					_splitVertBehavior = (SplitBehaviorEnum)reader.ReadInt();
					break;
				case c_pidSplitHorzBehavior:
					_splitHorzBehavior = (SplitBehaviorEnum)reader.ReadInt();
					break;
				case c_pidStacking:
					_stacking = (StackingRulesEnum)reader.ReadInt();
					break;
				case c_pidZOrder:
					_zOrder = reader.ReadInt();
					break;
				case c_pidVisibility:
					_visibility = (VisibilityEnum)reader.ReadInt();
					break;
				case c_pidClip:
					_clip = reader.ReadBool();
					break;
				case c_pidKeepTogether:
					reader.ReadRef(v => _keepTogether = (RenderObject)v);
					break;
				case c_pidBordersSplitVertMode:
					_bordersSplitVertMode = (BordersSplitMode)reader.ReadInt();
					break;
				case c_pidBordersSplitHorzMode:
					_bordersSplitHorzMode = (BordersSplitMode)reader.ReadInt();
					break;
				case c_pidLayoutChangeBefore:
					_layoutChangeBefore = (LayoutChangeBase)reader.ReadObject(null, null, typeof(LayoutChangeBase));
					break;
				case c_pidLayoutChangeAfter:
					_layoutChangeAfter = (LayoutChangeBase)reader.ReadObject(null, null, typeof(LayoutChangeBase));
					break;
				case c_pidPageNumberingChange:
					_pageNumberingChange = (PageNumberingChange)reader.ReadObject(null, null, typeof(PageNumberingChange));
					break;
				case c_pidStyle:
					_style = reader.ReadStyle(_style);
					break;
				case c_pidHyperlink:
					_hyperlink = (C1Hyperlink)reader.ReadObject(_hyperlink, null, typeof(C1Hyperlink));
					break;
				case c_pidAnchors:
					_anchors = (C1AnchorCollection)reader.ReadObject(Anchors, ListSerializer.Instance, typeof(C1AnchorCollection));
					break;
				case c_pidDataBinding:
					_dataBinding = (C1DataBinding)reader.ReadObject(DataBinding, null, typeof(C1DataBinding));
					break;
				case c_pidChildren:
					_children = (RenderObjectCollection)reader.ReadObject(Children, OwnedCollectionBaseSerializer.Instance, typeof(RenderObjectCollection));
					break;
				case c_pidUserData:
					_userData = reader.ReadObject(null, null, null);
					break;
				case c_pidFragmentResolvedScript:
					_fragmentResolvedScript = reader.ReadString();
					break;
				case c_pidCalculatedValues:
					_calculatedValues = (CalculatedValuesHashtable)reader.ReadObject(_calculatedValues, null, typeof(CalculatedValuesHashtable));
					break;
				case c_pidOriginal:
					reader.ReadRef(v => _original = (RenderObject)v);
					break;
				case c_pidTableCell:
					reader.ReadRef(v => _tableCell = (TableCell)v);
					break;
				case c_pidCopies:
					_copies = (RenderObjectList)reader.ReadObject(new RenderObjectList(), ListSerializer.Instance, typeof(RenderObjectList));
					break;
			}
		}

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		/// <summary>
		/// Sets the flags read from a serialized document; derived classes map old flag bits to the
		/// properties that replaced them.
		/// </summary>
		internal virtual void SetSerializeFlags(int value)
		{
			_flags = value;
		}

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeChildren()
		{
			return HasChildren;
		}

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeStyle()
		{
			return _style != null && _style.ShouldSerialize();
		}

		#endregion

		#region Constructors and initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderObject"/> class.
		/// </summary>
		/// <param name="document">The document the object is created for, or null.</param>
		protected RenderObject(TelviLor document)
		{
			_document = document;
			InitRenderObject();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderObject"/> class.
		/// </summary>
		protected RenderObject()
			: this(null)
		{
		}

		/// <summary>
		/// Sets the properties of the object to their defaults (the Get* methods below, overridden by
		/// the derived classes).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InitRenderObject()
		{
			_flags = GetDefaultFlags();
			_x = Unit.Auto;
			_y = Unit.Auto;
			_width = GetDefaultWidth();
			_height = GetDefaultHeight();
			_splitVertBehavior = GetDefaultSplitVertBehavior();
			_splitHorzBehavior = GetDefaultSplitHorzBehavior();
			_clip = GetDefaultClip();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual int GetDefaultFlags()
		{
			return 0;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual Unit GetDefaultWidth()
		{
			// Objects size themselves by their content unless a derived class (text, areas,
			// tables) takes the width of its parent.
			return Unit.Auto;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual Unit GetDefaultHeight()
		{
			return Unit.Auto;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual SplitBehaviorEnum GetDefaultSplitVertBehavior()
		{
			return SplitBehaviorEnum.Never;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual SplitBehaviorEnum GetDefaultSplitHorzBehavior()
		{
			return SplitBehaviorEnum.Never;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool GetDefaultClip()
		{
			return true;
		}

		#endregion

		#region Flags

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool GetFlag(int flagMask)
		{
			return (_flags & flagMask) != 0;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void SetFlag(int flagMask, bool value)
		{
			if (value)
				_flags |= flagMask;
			else
				_flags &= ~flagMask;
		}

		#endregion

		#region Copying

		/// <summary>
		/// Creates an empty object of the same type, owned by the same document.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract RenderObject CreateSame();

		/// <summary>
		/// Returns whether <see cref="AssignFrom(RenderObject, bool, bool, bool, bool, bool, bool)"/>
		/// copies the children (a table copies them through its cells instead).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool GetAssignChildren()
		{
			return true;
		}

		/// <summary>
		/// Assigns the contents of a given render object to this render object.
		/// </summary>
		/// <param name="source">The object being assigned.</param>
		/// <param name="assignDataBinding">Whether to assign the <see cref="DataBinding"/>.</param>
		/// <param name="assignChildren">Whether to assign the <see cref="Children"/>.</param>
		/// <param name="assignAnchors">Whether to assign the <see cref="Anchors"/>.</param>
		/// <param name="assignHyperlink">Whether to assign the <see cref="Hyperlink"/>.</param>
		/// <param name="assignName">Whether to assign the <see cref="Name"/>.</param>
		/// <param name="assignStyle">Whether to assign the <see cref="Style"/>.</param>
		public virtual void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName,
			bool assignStyle)
		{
			if (assignName)
			{
				CheckName(source._name);
				_name = source._name;
			}
			_id = source._id;
			_x = source._x;
			_y = source._y;
			_width = source._width;
			_height = source._height;
			_flags = source._flags;
			_splitVertBehavior = source._splitVertBehavior;
			_splitHorzBehavior = source._splitHorzBehavior;
			_bordersSplitVertMode = source._bordersSplitVertMode;
			_bordersSplitHorzMode = source._bordersSplitHorzMode;
			_stacking = source._stacking;
			_zOrder = source._zOrder;
			_visibility = source._visibility;
			_clip = source._clip;
			_keepTogether = source._keepTogether;
			_layoutChangeBefore = source._layoutChangeBefore == null ? null : (LayoutChangeBase)((ICloneable)source._layoutChangeBefore).Clone();
			_layoutChangeAfter = source._layoutChangeAfter == null ? null : (LayoutChangeBase)((ICloneable)source._layoutChangeAfter).Clone();
			_pageNumberingChange = source._pageNumberingChange;
			_userData = source._userData;
			_fragmentResolvedScript = source._fragmentResolvedScript;

			if (assignStyle)
			{
				if (source._style != null)
					Style.AssignNonInheritedFrom(source._style);
				else
					_style = null;
			}

			if (assignHyperlink)
				_hyperlink = source._hyperlink == null ? null : source._hyperlink.Clone();

			if (assignAnchors)
			{
				_anchors = null;
				if (source.HasAnchors)
				{
					foreach (C1Anchor a in source._anchors)
						Anchors.Add(new C1Anchor(a.Name, a.Description, a.UserData));
				}
			}

			if (assignDataBinding)
			{
				if (source._dataBinding != null)
					DataBinding.AssignFrom(source._dataBinding);
				else
					_dataBinding = null;
			}

			if (assignChildren && source.GetAssignChildren())
			{
				if (HasChildren)
					_children.Clear();
				if (source.HasChildren)
				{
					foreach (RenderObject ro in source._children)
						Children.Add(ro.Clone(assignDataBinding, true, assignAnchors, assignHyperlink));
				}
			}
		}

		/// <summary>
		/// Assigns all the contents of a given render object to this render object.
		/// </summary>
		/// <param name="source">The object being assigned.</param>
		public void AssignFrom(RenderObject source)
		{
			AssignFrom(source, true, true, true, true, true, true);
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		public RenderObject Clone(bool cloneDataBinding, bool cloneChildren, bool cloneAnchors, bool cloneHyperlink)
		{
			RenderObject result = CreateSame();
			result.AssignFrom(this, cloneDataBinding, cloneChildren, cloneAnchors, cloneHyperlink, true, true);
			return result;
		}

		/// <summary>
		/// Creates a copy of this object with its children, anchors, hyperlink and data binding.
		/// </summary>
		public RenderObject Clone()
		{
			return Clone(true, true, true, true);
		}

		#endregion

		#region Tree

		/// <summary>
		/// Gets the document containing this object.
		/// </summary>
		[Browsable(false)]
		public TelviLor Document
		{
			get
			{
				if (_document != null)
					return _document;
				RenderObject parent = Parent;
				if (parent != null)
					return parent.Document;
				// A top-level object belongs to the document of its part (body, header...).
				RenderObjectCollection collection = _owner as RenderObjectCollection;
				object part = collection != null ? collection.Owner : _owner;
				if (part is DocumentBody)
					return ((DocumentBody)part).Document;
				if (part is DocumentPart)
					return ((DocumentPart)part).Document;
				return _original != null && _original != this ? _original.Document : null;
			}
		}

		/// <summary>
		/// Sets the document of this object and of its children and copies.
		/// </summary>
		internal void SetDocument(TelviLor document)
		{
			_document = document;
			if (_layoutChangeBefore != null)
				_layoutChangeBefore.SetDocument(document);
			if (_layoutChangeAfter != null)
				_layoutChangeAfter.SetDocument(document);
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.SetDocument(document);
			}
		}

		/// <summary>
		/// Gets the list the object belongs to: the children of a render object or a document part.
		/// </summary>
		internal IRenderObjectContainer OwnerInt
		{
			get
			{
				IRenderObjectContainer owner = _owner as IRenderObjectContainer;
				// A data binding copy standing beside its template has the owner of the template
				// (read back from a document, it is owned by the list of copies).
				if (owner == null && _original != null && _original != this)
					return _original.OwnerInt;
				return owner;
			}
			set { _owner = value; }
		}

		/// <summary>
		/// Gets the parent of this object, or null for a top-level object.
		/// </summary>
		[Browsable(false)]
		public RenderObject Parent
		{
			get
			{
				IRenderObjectContainer owner = OwnerInt;
				return owner == null ? null : owner.RenderObject;
			}
		}

		/// <summary>
		/// Gets the top-level object containing this object.
		/// </summary>
		[Browsable(false)]
		public RenderObject TopParent
		{
			get
			{
				RenderObject ro = this;
				while (ro.Parent != null)
					ro = ro.Parent;
				return ro;
			}
		}

		/// <summary>
		/// Gets the document part (body, page header, footer...) containing this object.
		/// </summary>
		internal IDocumentPart DocumentPart
		{
			get
			{
				RenderObject ro = Original ?? this;
				IRenderObjectContainer owner = ro.TopParent.OwnerInt;
				if (owner != null && owner.DocumentPart != null)
					return owner.DocumentPart;
				return ro.Document == null ? null : ro.Document.Body;
			}
		}

		/// <summary>
		/// Gets the index of the object in its owner, or -1.
		/// </summary>
		[Browsable(false)]
		public int IndexInOwner
		{
			get
			{
				IRenderObjectContainer owner = OwnerInt;
				return owner == null ? -1 : owner.IndexOfRenderObject(this);
			}
		}

		/// <summary>
		/// Gets the collection of child objects.
		/// </summary>
		[Browsable(false)]
		public RenderObjectCollection Children
		{
			get
			{
				if (_children == null)
					_children = new RenderObjectCollection(this);
				return _children;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object has children.
		/// </summary>
		[Browsable(false)]
		public bool HasChildren
		{
			get { return _children != null && _children.Count > 0; }
		}

		/// <summary>
		/// Counts this object's children and all their descendants (copies count for their
		/// templates).
		/// </summary>
		internal int GetNestedObjectCount()
		{
			return HasChildren ? _children.GetNestedObjectCount() : 0;
		}

		/// <summary>
		/// Counts the objects owned by this object (its descendants).
		/// </summary>
		internal int GetOwnedObjectCount()
		{
			int count = 0;
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					count += 1 + ro.GetOwnedObjectCount();
			}
			return count;
		}

		/// <summary>
		/// Called when the object is added to the children of a parent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnParentAdd(RenderObject parent)
		{
			if (_document == null && parent.Document != null)
				SetDocument(parent.Document);
		}

		/// <summary>
		/// Called when the object is removed from the children of its parent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnParentRemove(RenderObject parent)
		{
		}

		/// <summary>
		/// Called when a child was added to the children of this object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnChildAdd(RenderObject child)
		{
			child.OnParentAdd(this);
		}

		/// <summary>
		/// Called when a child was removed from the children of this object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnChildRemove(RenderObject child)
		{
			child.OnParentRemove(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the name of the object; it is unique among the children of one parent.
		/// </summary>
		[DefaultValue(null)]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;
				CheckName(value);
				_name = value;
			}
		}

		private void CheckName(string newName)
		{
			IRenderObjectContainer owner = OwnerInt;
			if (owner != null && _name != newName)
				owner.CheckRenderObjectName(this, newName);
		}

		/// <summary>
		/// Gets or sets the id of the object, by which length references can name it.
		/// </summary>
		[DefaultValue(0)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Gets or sets the X coordinate of the object (auto: placed by the stacking rules).
		/// </summary>
		public Unit X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Gets or sets the Y coordinate of the object (auto: placed by the stacking rules).
		/// </summary>
		public Unit Y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Gets or sets the width of the object.
		/// </summary>
		public Unit Width
		{
			get { return _width; }
			set { SetWidth(value); }
		}

		/// <summary>
		/// Sets the width of the object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetWidth(Unit value)
		{
			_width = value;
		}

		/// <summary>
		/// Gets or sets the height of the object.
		/// </summary>
		public Unit Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Gets the width used in layout: the <see cref="Width"/> of the object.
		/// </summary>
		internal Unit ActualWidth
		{
			get { return _width; }
		}

		/// <summary>
		/// Gets the height used in layout: the <see cref="Height"/> of the object.
		/// </summary>
		internal Unit ActualHeight
		{
			get { return _height; }
		}

		/// <summary>
		/// Gets or sets how the object is split between pages vertically.
		/// </summary>
		public SplitBehaviorEnum SplitVertBehavior
		{
			get { return _splitVertBehavior; }
			set { SetSplitVertBehavior(value); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetSplitVertBehavior(SplitBehaviorEnum value)
		{
			_splitVertBehavior = value;
		}

		/// <summary>
		/// Gets or sets how the object is split between pages horizontally.
		/// </summary>
		public SplitBehaviorEnum SplitHorzBehavior
		{
			get { return _splitHorzBehavior; }
			set { SetSplitHorzBehavior(value); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetSplitHorzBehavior(SplitBehaviorEnum value)
		{
			_splitHorzBehavior = value;
		}

		/// <summary>
		/// Gets or sets how the borders are drawn where the object is split vertically.
		/// </summary>
		public BordersSplitMode BordersSplitVertMode
		{
			get { return _bordersSplitVertMode; }
			set { _bordersSplitVertMode = value; }
		}

		/// <summary>
		/// Gets or sets how the borders are drawn where the object is split horizontally.
		/// </summary>
		public BordersSplitMode BordersSplitHorzMode
		{
			get { return _bordersSplitHorzMode; }
			set { _bordersSplitHorzMode = value; }
		}

		/// <summary>
		/// Gets or sets how the children of the object are placed.
		/// </summary>
		public StackingRulesEnum Stacking
		{
			get { return _stacking; }
			set { _stacking = value; }
		}

		/// <summary>
		/// Gets or sets the z-order of the object among its siblings.
		/// </summary>
		[DefaultValue(0)]
		public int ZOrder
		{
			get { return _zOrder; }
			set { _zOrder = value; }
		}

		/// <summary>
		/// Gets or sets the visibility of the object.
		/// </summary>
		public VisibilityEnum Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}

		/// <summary>
		/// Gets or sets whether the content of the object is clipped to its bounds.
		/// </summary>
		public bool Clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		/// <summary>
		/// Gets or sets a sibling object kept on one page with this one (no page break falls
		/// between them).
		/// </summary>
		[DefaultValue(null)]
		public RenderObject KeepTogether
		{
			get { return _keepTogether; }
			set { _keepTogether = value; }
		}

		/// <summary>
		/// Gets or sets the layout change done before the object (new page, new column...).
		/// </summary>
		public LayoutChangeBase LayoutChangeBefore
		{
			get { return _layoutChangeBefore; }
			set { _layoutChangeBefore = value; }
		}

		/// <summary>
		/// Gets or sets the layout change done after the object.
		/// </summary>
		public LayoutChangeBase LayoutChangeAfter
		{
			get { return _layoutChangeAfter; }
			set { _layoutChangeAfter = value; }
		}

		/// <summary>
		/// Gets or sets the break before the object (a shortcut for <see cref="LayoutChangeBefore"/>).
		/// </summary>
		public BreakEnum BreakBefore
		{
			get { return LayoutChangeToBreak(_layoutChangeBefore); }
			set { _layoutChangeBefore = BreakToLayoutChange(value); }
		}

		/// <summary>
		/// Gets or sets the break after the object (a shortcut for <see cref="LayoutChangeAfter"/>).
		/// </summary>
		public BreakEnum BreakAfter
		{
			get { return LayoutChangeToBreak(_layoutChangeAfter); }
			set { _layoutChangeAfter = BreakToLayoutChange(value); }
		}

		private static BreakEnum LayoutChangeToBreak(LayoutChangeBase layoutChange)
		{
			if (layoutChange is LayoutChangeNewPage)
				return BreakEnum.Page;
			if (layoutChange is LayoutChangeNewColumn)
				return BreakEnum.Column;
			return BreakEnum.None;
		}

		private static LayoutChangeBase BreakToLayoutChange(BreakEnum value)
		{
			switch (value)
			{
				case BreakEnum.Page:
					return new LayoutChangeNewPage();
				case BreakEnum.Column:
					return new LayoutChangeNewColumn();
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets or sets the change of page numbering done on the first page of the object.
		/// </summary>
		public PageNumberingChange PageNumberingChange
		{
			get { return _pageNumberingChange; }
			set { _pageNumberingChange = value; }
		}

		/// <summary>
		/// Gets or sets the hyperlink of the object.
		/// </summary>
		public C1Hyperlink Hyperlink
		{
			get { return _hyperlink; }
			set { _hyperlink = value; }
		}

		/// <summary>
		/// Gets the anchors of the object.
		/// </summary>
		public C1AnchorCollection Anchors
		{
			get
			{
				if (_anchors == null)
					_anchors = new C1AnchorCollection();
				return _anchors;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object has anchors.
		/// </summary>
		[Browsable(false)]
		public bool HasAnchors
		{
			get { return _anchors != null && _anchors.Count > 0; }
		}

		internal C1AnchorCollection GetAnchors()
		{
			return _anchors;
		}

		/// <summary>
		/// Gets the style of the object.
		/// </summary>
		public Style Style
		{
			get
			{
				if (_style == null)
					_style = Style.CreateInlineStyle(this);
				return _style;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the style of the object was created.
		/// </summary>
		[Browsable(false)]
		public bool HasStyle
		{
			get { return _style != null; }
		}

		/// <summary>
		/// Gets or sets arbitrary data associated with the object.
		/// </summary>
		[DefaultValue(null)]
		public object UserData
		{
			get { return _userData; }
			set { _userData = value; }
		}

		/// <summary>
		/// Gets or sets the script run when a fragment of the object has been resolved.
		/// </summary>
		[DefaultValue(null)]
		public string FragmentResolvedScript
		{
			get { return _fragmentResolvedScript; }
			set { _fragmentResolvedScript = value; }
		}

		#endregion

		#region Table cell

		/// <summary>
		/// Gets or sets the table cell containing the object (set by <see cref="C1.FenleVel.TableCell.RenderObject"/>).
		/// </summary>
		internal TableCell TableCellInt
		{
			get { return _tableCell; }
			set { _tableCell = value; }
		}

		/// <summary>
		/// Gets the table cell containing the object, or null.
		/// </summary>
		[Browsable(false)]
		public TableCell TableCell
		{
			get { return _tableCell; }
		}

		/// <summary>
		/// Gets the ordinal of the table row containing the object, or -1.
		/// </summary>
		[Browsable(false)]
		public int TableRow
		{
			get { return _tableCell == null ? -1 : _tableCell.Row; }
		}

		/// <summary>
		/// Gets the ordinal of the table column containing the object, or -1.
		/// </summary>
		[Browsable(false)]
		public int TableCol
		{
			get { return _tableCell == null ? -1 : _tableCell.Col; }
		}

		#endregion

		#region Hyperlinks and anchors

		/// <summary>
		/// Gets the link target of the hyperlink of the object, resolving the script values in it.
		/// </summary>
		internal C1LinkTarget GetLinkTarget(IScriptContext context)
		{
			C1LinkTarget result = (C1LinkTarget)GetCalculatedValue(c_flgCVLinkTarget);
			if (result == null)
				result = Hyperlink == null ? null : Hyperlink.LinkTarget;
			if (result == null)
				return null;

			bool dependent;
			C1LinkTarget lt;
			if (result.ResolveCalculatedValues(Document, context, out lt, out dependent))
				return lt;
			return result;
		}

		/// <summary>
		/// Gets the name of an anchor of the object (an anchor name may be a script).
		/// </summary>
		internal string GetAnchorName(C1Anchor anchor)
		{
			return GetAnchorName(anchor, this);
		}

		internal string GetAnchorName(C1Anchor anchor, IScriptContext context)
		{
			string name = anchor.Name;
			TelviLor doc = Document;
			if (doc == null || string.IsNullOrEmpty(name))
				return name;
			int index = _anchors == null ? -1 : _anchors.IndexOf(anchor);
			CalculatedAnchor calculated = (CalculatedAnchor)GetCalculatedValue(c_flgCVAnchors);
			if (calculated != null && calculated[index] != null)
				return calculated[index];

			string result;
			DependenciesEnum dependencies;
			bool isScript;
			doc.ScriptEngine.Format(name, Original ?? this, false, out result, out dependencies, out isScript);
			if (!isScript)
				return name;
			// A name calculated from data is kept with the object, so each data copy keeps its own
			// name after the data moved on.
			if (index != -1 && (dependencies & DependenciesEnum.DependsOnData) != 0)
			{
				if (calculated == null)
				{
					calculated = new CalculatedAnchor(_anchors.Count);
					CalculatedValues.SetPropValue(c_flgCVAnchors, calculated, true);
				}
				calculated[index] = result;
			}
			return result;
		}

		/// <summary>
		/// The anchor names of an object calculated from its data (the names of its anchors whose
		/// names are scripts), kept among its calculated values.
		/// </summary>
		internal class CalculatedAnchor : IC1NativeSerializable
		{
			private const int c_pidNames = 1;
			private string[] _names;

			internal CalculatedAnchor()
			{
			}

			internal CalculatedAnchor(int count)
			{
				_names = new string[count];
			}

			/// <summary>
			/// Gets or sets the calculated name of the anchor at an index (null if none).
			/// </summary>
			internal string this[int index]
			{
				get { return _names != null && index >= 0 && index < _names.Length ? _names[index] : null; }
				set
				{
					if (_names == null || index >= _names.Length)
						Array.Resize(ref _names, index + 1);
					_names[index] = value;
				}
			}

			void IC1NativeSerializable.Serialize(C1WriterBase writer)
			{
				writer.WriteStringArrayProp(c_pidNames, _names);
			}

			void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
			{
				while (reader.ReadProp())
				{
					if (reader.PropId == c_pidNames)
						_names = reader.ReadStringArray();
				}
			}
		}

		#endregion

		#region Calculated values

		/// <summary>
		/// Index of the calculated link target of the hyperlink; the derived classes use indexes
		/// from 0 up for their own values.
		/// </summary>
		internal const int c_flgCVLinkTarget = 21;
		/// <summary>Index of the anchor names calculated from data (<see cref="CalculatedAnchor"/>).</summary>
		internal const int c_flgCVAnchors = 22;

		/// <summary>
		/// Gets the values calculated (by scripts) for this object during generation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal CalculatedValuesHashtable CalculatedValues
		{
			get
			{
				if (_calculatedValues == null)
					_calculatedValues = new CalculatedValuesHashtable();
				return _calculatedValues;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool HasCalculatedValues
		{
			get { return _calculatedValues != null && _calculatedValues.Count > 0; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool GetCalculatedValue(int propKey, out object value)
		{
			int idx;
			if (HasCalculatedValues && (idx = CalculatedValues.GetPropIndex(propKey)) != -1)
			{
				value = CalculatedValues.Values[idx];
				return true;
			}
			value = null;
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal object GetCalculatedValue(int propKey)
		{
			object value;
			GetCalculatedValue(propKey, out value);
			return value;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal void SetCalculatedValue(int propKey, object value)
		{
			CalculatedValues.SetPropValue(propKey, value);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool HasCalculatedValue(int propKey)
		{
			return HasCalculatedValues && CalculatedValues.GetPropIndex(propKey) != -1;
		}

		/// <summary>
		/// Clears the values calculated for this object and its children; those depending on data
		/// only when <paramref name="clearDataBindingDependent"/> is true.
		/// </summary>
		internal void ClearCalculatedValues(bool clearDataBindingDependent)
		{
			InternalClearCalculatedValues(clearDataBindingDependent);
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.ClearCalculatedValues(clearDataBindingDependent);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalClearCalculatedValues(bool clearDataBindingDependent)
		{
			if (_style != null)
				_style.ClearCalculatedValues(clearDataBindingDependent);
			if (clearDataBindingDependent)
				_calculatedValues = null;
			else if (HasCalculatedValues)
				_calculatedValues.ClearDataIndependentValues();
		}

		/// <summary>
		/// Calculates the script values of the object (text, link target...).
		/// </summary>
		internal void ResolveCalculatedValues()
		{
			InternalResolveCalculatedValues();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalResolveCalculatedValues()
		{
			if (Hyperlink != null && Hyperlink.LinkTarget != null && !HasCalculatedValue(c_flgCVLinkTarget))
			{
				C1LinkTarget val;
				bool dependent;
				if (Hyperlink.LinkTarget.ResolveCalculatedValues(Document, Original ?? this, out val, out dependent))
					CalculatedValues.SetPropValue(c_flgCVLinkTarget, val, dependent);
			}
		}

		/// <summary>
		/// Resolves the expressions of the style of the object into the style of <paramref name="dest"/>.
		/// </summary>
		internal void ResolveStyles()
		{
			InternalResolveStyles();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalResolveStyles()
		{
		}

		/// <summary>
		/// Evaluates the expressions of <paramref name="source"/> for this object into
		/// <paramref name="dest"/>.
		/// </summary>
		internal void ResolveStyleProperties(Style source, Style dest)
		{
			Style.ResolveStyleProperties(this, source, dest);
		}

		/// <summary>
		/// Returns whether an aggregate is used by the children of this object (in their texts or
		/// data bindings).
		/// </summary>
		internal virtual bool ChildrenContainsAggregate(C1.FenleVel.DataBinding.Aggregate aggregate)
		{
			if (_dataBinding != null && _dataBinding == aggregate.DataBinding)
				return true;
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
				{
					if (ro.ChildrenContainsAggregate(aggregate))
						return true;
				}
			}
			return false;
		}

		#endregion

		#region Data binding

		/// <summary>
		/// Gets the data binding of the object; an object bound to a list is repeated for each
		/// record of the list.
		/// </summary>
		public C1DataBinding DataBinding
		{
			get
			{
				if (_dataBinding == null)
					_dataBinding = new C1DataBinding(this);
				return _dataBinding;
			}
		}

		/// <summary>
		/// Gets how the object is data bound.
		/// </summary>
		[Browsable(false)]
		public virtual DataBindingModeEnum DataBindingMode
		{
			get { return _dataBinding == null ? DataBindingModeEnum.None : _dataBinding.Mode; }
		}

		/// <summary>
		/// Gets the copies made of the object by data binding, or null if it was not bound.
		/// </summary>
		[Browsable(false)]
		public RenderObjectList Copies
		{
			get { return _copies; }
		}

		/// <summary>
		/// Gets the object this one is a data binding copy of, or null.
		/// </summary>
		[Browsable(false)]
		public RenderObject Original
		{
			get { return _original; }
		}

		/// <summary>
		/// Gets the data binding of the closest bound parent, used as the parent of the data
		/// binding of a child.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual C1DataBinding GetDataBindingForChild(RenderObject child)
		{
			RenderObject ro = Original ?? this;
			if (ro._dataBinding != null && ro._dataBinding.Defined)
				return ro._dataBinding;
			RenderObject parent = ro.Parent;
			return parent == null ? null : parent.GetDataBindingForChild(ro);
		}

		/// <summary>
		/// Resolves the data binding of the object: an object bound to a list gets one copy for each
		/// record (see <see cref="Copies"/>) and the first copy is returned; else the children are
		/// resolved and the object itself is returned.
		/// </summary>
		internal RenderObject ResolveDataBinding(RenderObject copiesParent, OutlineNode parentOutline)
		{
			if (DataBindingMode == DataBindingModeEnum.None)
			{
				if (!_dataBindingResolved)
				{
					_dataBindingResolved = true;
					if (HasChildren)
					{
						foreach (RenderObject ro in new List<RenderObject>(ToList(_children)))
							ro.ResolveDataBinding(null, parentOutline);
					}
				}
				return this;
			}

			if (_copies == null)
			{
				_copies = new RenderObjectList();
				AddDataBindingCopy(copiesParent, null, parentOutline);
				_dataBindingResolved = true;
			}
			return _copies.Count > 0 ? _copies[0] : this;
		}

		/// <summary>
		/// Adds the copies of this object made for the current data: one for each record when the
		/// object is bound to a list, else one. A copy goes into <paramref name="cell"/> if given,
		/// else into the children of <paramref name="copiesParent"/> if given, else beside this
		/// object (<see cref="Copies"/>).
		/// </summary>
		internal void AddDataBindingCopy(RenderObject copiesParent, TableCell cell, OutlineNode parentOutline)
		{
			if ((DataBindingMode & DataBindingModeEnum.List) != 0)
			{
				IDataHandler handler = DataBinding.DataHandler;
				handler.BeginDataEnumeration();
				try
				{
					while (handler.MoveNext())
					{
						if (Document.Cancel)
							break;
						DataBinding.ResetGroupAggregates();
						OutlineNode outline = DataBinding.GenerateOutline(parentOutline);
						AddCopy(CreateDataBindingCopy(outline ?? parentOutline), copiesParent, cell);
					}
				}
				finally
				{
					handler.EndDataEnumeration();
				}
			}
			else
				AddCopy(CreateDataBindingCopy(parentOutline), copiesParent, cell);
		}

		private static IEnumerable<RenderObject> ToList(RenderObjectCollection collection)
		{
			foreach (RenderObject ro in collection)
				yield return ro;
		}

		private void AddCopy(RenderObject copy, RenderObject copiesParent, TableCell cell)
		{
			copy._original = this;
			if (cell != null)
				cell.RenderObject = copy;
			else if (copiesParent != null)
				copiesParent.Children.Add(copy);
			else
			{
				// A copy stands beside its template: it has the same owner without being in it.
				copy._owner = _owner;
				copy._tableCell = _tableCell;
				if (_copies == null)
					_copies = new RenderObjectList();
				_copies.Add(copy);
			}
		}

		/// <summary>
		/// Creates a copy of this object for the current data record: the properties are copied,
		/// style expressions and scripts are calculated and the children are copied (resolving their
		/// own data binding).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual RenderObject CreateDataBindingCopy(OutlineNode parentOutline)
		{
			RenderObject copy = CreateSame();
			copy.AssignFrom(this, false, false, true, true, false, true);
			copy._original = this;
			if (_style != null && _style.HasExprs)
				Style.ResolveStyleProperties(this, _style, copy.Style);
			copy.ResolveCalculatedValues();
			ResolveChildrenDataBinding(copy, parentOutline);
			return copy;
		}

		/// <summary>
		/// Adds the copies of the children of this object to <paramref name="copiesParent"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void ResolveChildrenDataBinding(RenderObject copiesParent, OutlineNode parentOutline)
		{
			if (!HasChildren)
				return;
			foreach (RenderObject ro in new List<RenderObject>(ToList(_children)))
			{
				// The object of a table cell goes into the same cell of the copied table.
				if (ro._tableCell != null)
				{
					RenderTable table = copiesParent as RenderTable;
					if (table != null)
						ro.AddDataBindingCopy(null, table.Cells[ro._tableCell.Row, ro._tableCell.Col], parentOutline);
					continue;
				}
				ro.AddDataBindingCopy(copiesParent, null, parentOutline);
			}
		}

		/// <summary>
		/// Gets the data binding scripts of the object see: its own (of its template for a copy), else
		/// that of the closest bound parent.
		/// </summary>
		internal C1DataBinding GetActiveDataBinding()
		{
			RenderObject ro = Original ?? this;
			if (ro._dataBinding != null && ro._dataBinding.Defined)
				return ro._dataBinding;
			RenderObject parent = ro.Parent;
			return parent == null ? null : parent.GetDataBindingForChild(ro);
		}

		TelviLor IDataBindingOwner.GetDocument()
		{
			return Document;
		}

		C1DataBinding IDataBindingOwner.GetParentDataBinding(C1DataBinding child)
		{
			RenderObject parent = (Original ?? this).Parent;
			return parent == null ? null : parent.GetDataBindingForChild(this);
		}

		IDocumentLocation IDataBindingOwner.GetDocumentLocation()
		{
			return FirstFragment;
		}

		#endregion

		#region Fragments

		/// <summary>
		/// Gets the fragments of the object made by generating the document.
		/// </summary>
		[Browsable(false)]
		public RenderFragmentCollection Fragments
		{
			get
			{
				if (_fragments == null)
					_fragments = new RenderFragmentCollection(this);
				return _fragments;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object has fragments.
		/// </summary>
		[Browsable(false)]
		public bool HasFragments
		{
			get { return _fragments != null && _fragments.Count > 0; }
		}

		/// <summary>
		/// Gets the first fragment of the object, or null.
		/// </summary>
		[Browsable(false)]
		public RenderFragment FirstFragment
		{
			get { return HasFragments ? _fragments[0] : null; }
		}

		/// <summary>
		/// Gets the last fragment of the object, or null.
		/// </summary>
		[Browsable(false)]
		public RenderFragment LastFragment
		{
			get { return HasFragments ? _fragments[_fragments.Count - 1] : null; }
		}

		internal int IndexOfFragment(RenderFragment rf)
		{
			return _fragments == null ? -1 : _fragments.IndexOf(rf);
		}

		/// <summary>
		/// Gets the fragment the object is laid out by before it is split between pages (built on
		/// first use).
		/// </summary>
		internal RenderFragment MainFragment
		{
			get
			{
				if (_mainFragment == null)
				{
					// The script values and style expressions of the object are calculated before
					// its fragment is built, so the fragment lays out what will be shown.
					ResolveCalculatedValues();
					ResolveStyles();
					_mainFragment = InternalBuildFragment();
				}
				return _mainFragment;
			}
		}

		internal RenderFragment MainFragmentInt
		{
			get { return _mainFragment; }
			set { _mainFragment = value; }
		}

		/// <summary>
		/// Builds the main fragment of the object (with the fragments of its children).
		/// </summary>
		internal abstract RenderFragment InternalBuildFragment();

		/// <summary>
		/// Adds the main fragments of the children of this object (of their data binding copies for
		/// bound children) to <paramref name="mainFragment"/>.
		/// </summary>
		internal void BuildMainFragmentProcessChildren(RenderFragment mainFragment)
		{
			_mainFragment = mainFragment;
			if (!HasChildren)
				return;
			foreach (RenderObject ro in _children)
			{
				if (ro._tableCell != null)
					continue;
				BuildMainFragmenForChild(mainFragment, ro);
			}
		}

		/// <summary>
		/// Adds the main fragment of a child (of each of its copies) to a fragment of this object.
		/// </summary>
		internal void BuildMainFragmenForChild(RenderFragment mainFragment, RenderObject child)
		{
			RenderObject ro = child.ResolveDataBinding(null, null);
			IEnumerable<RenderObject> objects = child._copies != null ? (IEnumerable<RenderObject>)child._copies : new RenderObject[] { ro };
			foreach (RenderObject c in objects)
			{
				if (c.Visibility == VisibilityEnum.Collapse)
					continue;
				RenderFragment rf = c.MainFragment;
				rf.ParentInt = mainFragment;
				mainFragment.Children.Add(rf);
			}
		}

		/// <summary>
		/// Gets the approximate number of fragments the object will have (for the progress).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual int GetApproximateCountOfFragmentsToProcess()
		{
			return Math.Max(1, HasFragments ? _fragments.Count : 1);
		}

		#endregion

		#region Layout

		/// <summary>
		/// Gets the layout of the object being resolved (created on first use).
		/// </summary>
		internal FragmentResolvedInfo ResolvedInfo
		{
			[DebuggerStepThrough]
			get
			{
				if (_resolvedInfo == null)
					_resolvedInfo = CreateResolvedInfo();
				return _resolvedInfo;
			}
		}

		internal FragmentResolvedInfo ResolvedInfoInt
		{
			get { return _resolvedInfo; }
			set { _resolvedInfo = value; }
		}

		internal virtual FragmentResolvedInfo CreateResolvedInfo()
		{
			return new FragmentResolvedInfo(this);
		}

		/// <summary>
		/// Forgets the resolved dimensions of the object and of its children so they are resolved
		/// again.
		/// </summary>
		internal void ResetLayoutDimensions()
		{
			ResetLayoutDimensions(RefDim.Left | RefDim.Top | RefDim.Right | RefDim.Bottom | RefDim.RelLeft | RefDim.RelTop |
				RefDim.Width | RefDim.Height | RefDim.AutoWidth | RefDim.AutoHeight);
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
				{
					if (ro._copies != null)
					{
						foreach (RenderObject c in ro._copies)
							c.ResetLayoutDimensions();
					}
					else
						ro.ResetLayoutDimensions();
				}
			}
		}

		internal void ResetLayoutDimensions(RefDim dimensions)
		{
			InternalResetLayoutDimensions(dimensions);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalResetLayoutDimensions(RefDim dimensions)
		{
			if (_resolvedInfo != null)
				_resolvedInfo.ResetDim(dimensions);
		}

		/// <summary>
		/// Makes the object ready to be resolved again: new layout info and a new main fragment.
		/// </summary>
		internal void PrepareForReresolving()
		{
			_resolvedInfo = null;
			_mainFragment = null;
			if (_fragments != null)
				_fragments.Clear();
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
				{
					if (ro._copies != null)
					{
						foreach (RenderObject c in ro._copies)
							c.PrepareForReresolving();
					}
					else
						ro.PrepareForReresolving();
				}
			}
		}

		/// <summary>
		/// Resolves a top-level object: its data binding, then its main fragment (of each copy for a
		/// bound object), which places the fragments on the pages of its document part.
		/// </summary>
		internal void Resolve()
		{
			if (_resolving)
				return;
			_resolving = true;
			try
			{
				RenderObject ro = ResolveDataBinding(null, null);
				if (_copies != null)
				{
					foreach (RenderObject c in _copies.ToArray())
					{
						TelviLor doc = Document;
						if (doc != null && (doc.Cancel || doc.GeneratingStopped))
							return;
						c.ResolveOne();
					}
				}
				else
					ro.ResolveOne();
			}
			finally
			{
				_resolving = false;
			}
		}

		private void ResolveOne()
		{
			if (_visibility == VisibilityEnum.Collapse)
				return;
			MainFragment.Resolve();
		}

		/// <summary>
		/// Called when every fragment of the object has been placed.
		/// </summary>
		internal void ResolvingFinished()
		{
			InternalResolvingFinished();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalResolvingFinished()
		{
		}

		/// <summary>
		/// Forgets what generation left in the object: fragments, layout, copies and, when asked,
		/// the calculated values.
		/// </summary>
		internal void ClearGeneratedInfo(bool clearDataBinding, bool clearCalculatedValues)
		{
			if (_fragments != null)
			{
				// Detaching removes each fragment (and its children's) from the fragments of
				// their objects, so the list is walked from its end.
				for (int i = _fragments.Count - 1; i >= 0; i--)
				{
					if (i < _fragments.Count)
						_fragments[i].DetachFromRenderObject();
				}
				_fragments.Clear();
			}
			_mainFragment = null;
			_resolvedInfo = null;
			if (clearDataBinding)
			{
				_copies = null;
				_dataBindingResolved = false;
				if (_dataBinding != null)
					_dataBinding.ClearTemporaryInfo();
			}
			if (clearCalculatedValues)
				InternalClearCalculatedValues(clearDataBinding);
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.ClearGeneratedInfo(clearDataBinding, clearCalculatedValues);
			}
		}

		/// <summary>
		/// Removes the fragments of the object and of its children, so it can be laid out again.
		/// </summary>
		internal void ClearFragments()
		{
			if (_fragments != null)
				_fragments.Clear();
			_mainFragment = null;
			_resolvedInfo = null;
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.ClearFragments();
			}
		}

		/// <summary>
		/// Gets or sets whether progress is reported while the children of the object are laid out.
		/// </summary>
		internal bool FireProgressEvent
		{
			get { return _fireProgressEvent; }
			set { _fireProgressEvent = value; }
		}

		/// <summary>
		/// Makes the object a layer of the page (watermark, overlay): it covers the whole page.
		/// </summary>
		private void InitAsLayer()
		{
			_x = Unit.Auto;
			_y = Unit.Auto;
			_width = new Unit(LengthRef.Predefined.ParentWidth);
			_height = new Unit(LengthRef.Predefined.ParentHeight);
		}

		internal void InitAsWaterMark()
		{
			InitAsLayer();
		}

		internal void InitAsOverlay()
		{
			InitAsLayer();
		}

		/// <summary>
		/// Forgets the state kept while the object was resolved.
		/// </summary>
		internal void ClearTemporaryInfo()
		{
			_resolvedInfo = null;
			_mainFragment = null;
			if (_fragments != null)
			{
				foreach (RenderFragment rf in _fragments)
					rf.ClearTemporaryInfo();
			}
			if (_copies != null)
			{
				foreach (RenderObject c in _copies)
					c.ClearTemporaryInfo();
			}
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.ClearTemporaryInfo();
			}
		}

		/// <summary>
		/// Adds the fonts used by the object and its children to <paramref name="fonts"/>.
		/// </summary>
		internal virtual void GetFonts(TelviLor.UniqueFonts fonts)
		{
			if (_style != null)
				fonts.AddStyle(_style);
			if (_layoutChangeBefore != null)
				_layoutChangeBefore.GetFonts(fonts);
			if (_layoutChangeAfter != null)
				_layoutChangeAfter.GetFonts(fonts);
			if (HasChildren)
			{
				foreach (RenderObject ro in _children)
					ro.GetFonts(fonts);
			}
		}

		#endregion


		#region Shadow

		/// <summary>
		/// The shadow of an object in device pixels: its offset, its size relative to the object and
		/// its color (with the transparency as alpha).
		/// </summary>
		protected internal struct ShadowParams
		{
			public int Dx;
			public int Dy;
			public double SizeKoef;
			public Color Color;
		}

		/// <summary>
		/// Resolves the shadow properties of the style of the object for a graphics.
		/// </summary>
		internal ShadowParams GetShadowParams(Graphics g, IScriptContext context)
		{
			ShadowParams sp = new ShadowParams();
			Style style = Style;
			float transparency = (float)style.GetPropValue(Style.c_propShadowTransparency, context);
			float size = (float)style.GetPropValue(Style.c_propShadowSize, context);
			LengthAbs distance = (LengthAbs)style.GetPropValue(Style.c_propShadowDistance, context);
			float angle = (float)style.GetPropValue(Style.c_propShadowAngle, context);
			Color color = (Color)style.GetPropValue(Style.c_propShadowColor, context);

			double d = Document.GetLengthAbsValue(distance, style, context);
			double rad = angle * Math.PI / 180;
			sp.Dx = Document.FromRU(d * Math.Cos(rad), g.DpiX, false);
			sp.Dy = Document.FromRU(d * Math.Sin(rad), g.DpiY, false);
			sp.SizeKoef = size / 100.0;
			int alpha = Math.Max(0, Math.Min(255, Utils.Round((100 - transparency) * 255 / 100.0)));
			sp.Color = Color.FromArgb(alpha * color.A / 255, color);
			return sp;
		}

		#endregion

		#region Styles

		/// <summary>
		/// Gets the value of an ambient style property a child inherits from this object (a table
		/// gives its cells the values of their rows, columns and groups).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual object GetAmbientPropValueForChild(RenderObject roChild, int propKey, IScriptContext context)
		{
			return null;
		}

		/// <summary>
		/// Gets the value of a non-ambient style property a child inherits from this object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual object GetNonAmbientPropValueForChild(RenderObject roChild, int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetProp(int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
		{
			RenderObject parent = Parent;
			return parent == null ? null : parent.GetAmbientPropValueForChild(this, propKey, context);
		}

		object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
		{
			RenderObject parent = Parent;
			return parent == null ? null : parent.GetNonAmbientPropValueForChild(this, propKey, context);
		}

		IStyleOwner IStyleOwner.AmbientParent
		{
			get
			{
				RenderObject parent = Parent;
				if (parent != null)
					return parent;
				return Document;
			}
		}

		bool IStyleOwner.HasStyle
		{
			get { return _style != null; }
		}

		Style IStyleOwner.Style
		{
			get { return Style; }
		}

		EmbeddedFontCollection IStyleOwner.EmbeddedFonts
		{
			get
			{
				TelviLor doc = Document;
				return doc == null ? null : ((IStyleOwner)doc).EmbeddedFonts;
			}
		}

		Dictionary IStyleOwner.Dictionary
		{
			get
			{
				TelviLor doc = Document;
				return doc == null ? null : doc.Dictionary;
			}
		}

		#endregion

		#region ICollectionOwner (children)

		void ICollectionOwner.OnClear(object sender)
		{
			if (sender == _children)
			{
				foreach (RenderObject ro in _children)
					OnChildRemove(ro);
			}
		}

		void ICollectionOwner.OnClearComplete(object sender)
		{
		}

		void ICollectionOwner.OnInsert(object sender, int index, object item)
		{
			// A child added to an object of a document belongs to that document.
			TelviLor document = Document;
			if (sender == _children && document != null)
				((RenderObject)item).SetDocument(document);
		}

		void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
		{
			if (sender == _children)
				OnChildAdd((RenderObject)item);
		}

		void ICollectionOwner.OnRemove(object sender, int index, object item)
		{
		}

		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
		{
			if (sender == _children)
				OnChildRemove((RenderObject)item);
		}

		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
		{
		}

		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
			if (sender == _children)
			{
				OnChildRemove((RenderObject)oldValue);
				OnChildAdd((RenderObject)newValue);
			}
		}

		#endregion

		#region IOwnedCollectionItem

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		#endregion

		#region IDocumentTreeNode

		IDocumentTreeNode IDocumentTreeNode.Parent
		{
			get
			{
				RenderFragment rf = MainFragment;
				return rf == null ? null : ((IDocumentTreeNode)rf).Parent;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.Next
		{
			get
			{
				RenderFragment rf = MainFragment;
				return rf == null ? null : ((IDocumentTreeNode)rf).Next;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.Prev
		{
			get
			{
				RenderFragment rf = MainFragment;
				return rf == null ? null : ((IDocumentTreeNode)rf).Prev;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.GetChildById(int childId)
		{
			return ((IDocumentTreeNode)MainFragment).GetChildById(childId);
		}

		IDocumentTreeNode IDocumentTreeNode.GetChildByName(string childName)
		{
			return ((IDocumentTreeNode)MainFragment).GetChildByName(childName);
		}

		#endregion

		#region IScriptContext

		C1Page IScriptContext.Page
		{
			get
			{
				RenderFragment rf = FirstFragment;
				return rf == null ? null : rf.Page;
			}
		}

		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			return GetActiveDataBinding();
		}

		C1Hyperlink IScriptContext.Hyperlink
		{
			get { return Hyperlink; }
		}

		C1LinkTarget IScriptContext.LinkTarget
		{
			get { return GetLinkTarget(this); }
		}

		#endregion

		#region IDocumentLocation

		int IDocumentLocation.PageIndex
		{
			get
			{
				RenderFragment rf = GetLocationFragment();
				return rf == null || rf.Page == null ? -1 : rf.Page.Index;
			}
		}

		int IDocumentLocation.PageNo
		{
			get
			{
				RenderFragment rf = GetLocationFragment();
				return rf == null || rf.Page == null ? -1 : rf.Page.PageNo;
			}
		}

		RectangleD IDocumentLocation.Location
		{
			get
			{
				RenderFragment rf = GetLocationFragment();
				return rf == null ? RectangleD.Empty : rf.BoundsOnPage;
			}
		}

		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get { return Document.ResolvedUnit; }
		}

		float IDocumentLocation.LocationDpi
		{
			get { return Document.CreationDpi; }
		}

		/// <summary>
		/// Gets the fragment that locates the object in the document: its first fragment, or that of
		/// its first data binding copy.
		/// </summary>
		private RenderFragment GetLocationFragment()
		{
			RenderFragment rf = FirstFragment;
			if (rf == null && _copies != null && _copies.Count > 0)
				rf = _copies[0].FirstFragment;
			return rf;
		}

		#endregion

		#region ISplitBehaviorObject

		RenderObject ISplitBehaviorObject.RenderObject
		{
			get { return this; }
		}

		RectangleD ISplitBehaviorObject.GetPageBounds(RenderFragment rf)
		{
			return rf.BoundsOnPage;
		}

		#endregion

		/// <summary>
		/// Returns a string describing the object (its type and name).
		/// </summary>
		public override string ToString()
		{
			if (string.IsNullOrEmpty(_name))
				return GetType().Name;
			return string.Format("{0} \"{1}\"", GetType().Name, _name);
		}
	}
}
