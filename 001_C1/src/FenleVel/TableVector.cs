/*
 * Describes one row or one column of a render table: its size, visibility flag, styles,
 * page-break, sizing and split behaviour, and its ordinal position in the owning collection. The
 * abstract TableVector holds the shared state and persistence. TableRow and TableCol add a stretch
 * setting and resolve cells, data bindings and page geometry along their own axis. Native
 * serialization writes each field under a numeric property id and reads it back through a virtual
 * per-property dispatcher; subclasses extend that dispatcher with their own ids and defer to the
 * base for the rest. The vector also acts as a style owner and script context by delegating to its
 * table, so the owner reference must be set before most of those members are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

using C1.FenleVel.DataBinding;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;

#pragma warning disable 1591 // 'member missing XML' warning

namespace C1.FenleVel
{
	#region [interface] public interfaces
	#endregion [interface] public interfaces

	#region [interface] internal interfaces
	#endregion [interface] internal interfaces

	#region [class] public classes

	#region TableVector
	[C1ClassSerialization(true)]
	public abstract class TableVector : IComparable, IStyleOwner, IDocumentLocation, 
		IC1NativeSerializable, IScriptContext
	{

		#region [field] internal members

		/// <summary>
		/// Auto by default; ShouldSerializeSize and NS_Serialize both treat Auto as the value that
		/// needs no storing.
		/// </summary>
		[XmlAttribute("Size")]
		private Unit _size = Unit.Auto;

		/// <summary>
		/// Back reference to the containing collection and the only route to Table; it is set by
		/// the owner-taking constructor or, on native load, from the serializer's parent object.
		/// </summary>
		[C1ParentReference]
		private TableVectorCollection _owner;

		/// <summary>
		/// Position within the owner; it serves as the row or column index into Table.Cells, as the
		/// group lookup key, and as the sort key in CompareTo.
		/// </summary>
		[XmlAttribute("Number")]
		private int _ordinal;

		/// <summary>
		/// Bit set built from the c_flg masks; the visible bit actually records hidden-ness,
		/// because Visible inverts it.
		/// </summary>
		private int _flags;

		/// <summary>
		/// Created lazily by the Style getter; null means no style, which HasStyle, GetFonts and
		/// ShouldSerializeStyle test without forcing creation.
		/// </summary>
		[XmlElement("Style")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _style;

		/// <summary>
		/// Created lazily like _style but held separately, so the two styles are stored, copied and
		/// serialized independently.
		/// </summary>
		[XmlElement("CellStyle")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _cellStyle;

		[XmlAttribute("PageBreakBehavior")]
		[DefaultValue(PageBreakBehaviorEnum.Default)]
		private PageBreakBehaviorEnum _pageBreakBehavior;

		[XmlAttribute("SizingMode")]
		[DefaultValue(TableSizingModeEnum.Default)]
		private TableSizingModeEnum _sizingMode;

		[XmlAttribute("SplitBehavior")]
		[DefaultValue(SplitBehaviorEnum.Never)]
		private SplitBehaviorEnum _splitBehavior;

		#endregion [field] internal members

		#region [field] internal constants

		/// <summary>
		/// Masks for _flags; c_flgMax is the next unused bit, and SerializeFlags reads
		/// c_flgCanSplit to derive SplitBehavior.
		/// </summary>
		internal const int c_flgCanSplit = 1 << 0;
		internal const int c_flgVisible = 1 << 1;
		internal const int c_flgMax = 1 << 2;

		/// <summary>
		/// Defaults passed to the native writer next to each current value and used by the XML
		/// DefaultValue attributes.
		/// </summary>
		internal const PageBreakBehaviorEnum c_DefPageBreakBehavior = PageBreakBehaviorEnum.Default;
		internal const TableSizingModeEnum c_DefSizingMode = TableSizingModeEnum.Default;
		internal const SplitBehaviorEnum c_DefSplitBehavior = SplitBehaviorEnum.Never;
		internal const int c_DefFlags = 0;
		#endregion [field] internal constants

		#region native persist classes

		/// <summary>
		/// Property ids for native serialization start at c_pidFirst; TableRow and TableCol start
		/// their own ids at 1001, so they never collide with ids 1 to 8 here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidOrdinal = 1;
		private const int c_pidFlags = 2;
		private const int c_pidSize = 3;
		private const int c_pidStyle = 4;
		private const int c_pidCellStyle = 5;
		private const int c_pidPageBreakBehavior = 6;
		private const int c_pidSizingMode = 7;
		private const int c_pidSplitBehavior = 8;

		internal TableVector()
		{ }

		internal TableVector(TableVectorCollection owner, int ordinal)
		{
			// This constructor is called only in response to user action (add row/col),
			// but not during the TelviLor initialization.
			this._owner = owner;
			this._ordinal = ordinal;
		}

		/// <summary>
		/// Writes each field under its id together with its default, with enums widened to long;
		/// overrides call this first and then append their own properties.
		/// </summary>
		internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			writer.WriteIntProp(c_pidOrdinal, _ordinal, 0);
			writer.WriteIntProp(c_pidFlags, _flags, c_DefFlags);
			writer.WriteStructProp(c_pidSize, _size, Unit.Auto);
			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			writer.WriteStylePropIfNotEmpty(c_pidCellStyle, _cellStyle);
			writer.WriteEnumProp(c_pidPageBreakBehavior, (long) _pageBreakBehavior, (long) c_DefPageBreakBehavior);
			writer.WriteEnumProp(c_pidSizingMode, (long) _sizingMode, (long) c_DefSizingMode);
			writer.WriteEnumProp(c_pidSplitBehavior, (long) _splitBehavior, (long) c_DefSplitBehavior);
		}

		/// <summary>
		/// The owner is taken from the serializer's parent before any property is read, so it is in
		/// place while properties are applied; properties are then dispatched one by one until
		/// ReadProp reports none left.
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			this._owner = (TableVectorCollection) reader.Serializer.ParentObject;
			while(reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		/// <summary>
		/// Virtual so that subclasses can intercept their own ids first; ids this switch does not
		/// know fall into the empty default case and are ignored. Each style read is given the
		/// current field value.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidOrdinal:
					this._ordinal = reader.ReadInt();
					break;
				case c_pidFlags:
					this._flags = reader.ReadInt();
					break;
				case c_pidSize:
					reader.ReadStruct<Unit>(ref this._size);
					break;
				case c_pidStyle:
					_style = reader.ReadStyle(_style);
					break;
				case c_pidCellStyle:
					this._cellStyle = reader.ReadStyle(_cellStyle);
					break;
				case c_pidPageBreakBehavior:
					_pageBreakBehavior = (PageBreakBehaviorEnum) reader.ReadEnum();
					break;
				case c_pidSizingMode:
					_sizingMode = (TableSizingModeEnum) reader.ReadEnum();
					break;
				case c_pidSplitBehavior:
					_splitBehavior = (SplitBehaviorEnum) reader.ReadEnum();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Found by name through the ShouldSerialize pattern, so these method names must keep
		/// matching their properties; Size is serialized only when it is not Auto.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		protected bool ShouldSerializeSize()
		{
			return ! _size.IsAuto;
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		protected bool ShouldSerializeStyle()
		{
			// A style is worth storing only if it exists and itself reports content; reading the
			// field avoids the lazy getter creating an empty one.
			return _style != null && _style.ShouldSerialize();
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		protected bool ShouldSerializeCellStyle()
		{
			return _cellStyle != null && _cellStyle.ShouldSerialize();
		}

		#endregion native persist classes

		#region xml persist classes

		/// <summary>
		/// XML form of _flags. Because c_DefFlags is 0, a value with the CanSplit bit set (e.g. 1)
		/// differs from the default and yields SplitIfNeeded, while a value without it (e.g. 0 or
		/// 2) leaves SplitBehavior unchanged; the flags are then stored as given.
		/// </summary>
		[XmlAttribute("Flags")]
		[DefaultValue(c_DefFlags)]
		private int SerializeFlags
		{
			get { return _flags; }
			set
			{
				if ((value & TableVector.c_flgCanSplit) !=
					(c_DefFlags & TableVector.c_flgCanSplit))
					if((value & TableVector.c_flgCanSplit) == 0) // i.e. unchecked
						_splitBehavior = SplitBehaviorEnum.Never;
					else
						_splitBehavior = SplitBehaviorEnum.SplitIfNeeded;
				_flags = value | c_DefFlags;
			}
		}

		#endregion xml persist classes

		#region [method] internals
		//-----------------------------------------------------------
		// Internals

		internal abstract TableCell GetCell(int rowColOrdinal);

		/// <summary>
		/// Thin wrappers over the Utils helpers on _flags; the mask should be one of the c_flg
		/// constants.
		/// </summary>
		internal bool GetFlag(int flagMask)
		{
			return Utils.GetFlag(_flags, flagMask);
		}

		internal void SetFlag(int flagMask, bool value)
		{
			Utils.SetFlag(ref _flags, flagMask, value);
		}

		/// <summary>
		/// Adds only styles that already exist and reads the fields directly, so collecting fonts
		/// never creates empty inline styles.
		/// </summary>
		internal void GetFonts(TelviLor.UniqueFonts fonts)
		{
			if(_style != null)
				fonts.AddStyle(_style);
			if(_cellStyle != null)
				fonts.AddStyle(_cellStyle);
		}

		internal abstract C1DataBinding GetActiveDataBinding();

		internal abstract StretchVectorEnum GetStretch();

		/// <summary>
		/// Writable internal counterparts of Owner and Ordinal; changing OrdinalInt changes which
		/// cells GetCell and the indexers return and which group data applies.
		/// </summary>
		internal TableVectorCollection OwnerInt
		{
			get { return _owner; }
			set { _owner = value; }
		}

		internal int OrdinalInt
		{
			get { return _ordinal; }
			set { _ordinal = value; }
		}

		internal bool HasStyle
		{
			get { return _style != null; }
		}

		internal bool HasCellStyle
		{
			get { return _cellStyle != null; }
		}

		#endregion [method] internals

		#region [method] public methods

		/// <summary>
		/// Copies layout settings and non-inherited style values but not owner or ordinal, so the
		/// target keeps its place. When the source has a style, the target's style is created on
		/// demand through the getter; when the source has none, the target's is dropped. Subclasses
		/// copy their stretch value after calling this.
		/// </summary>
		public virtual void AssignFrom(TableVector source)
		{
			this._flags = source._flags;
			this._pageBreakBehavior = source._pageBreakBehavior;
			this._size = source._size;
			this._sizingMode = source._sizingMode;
			this._splitBehavior = source._splitBehavior;

			if(source._style != null)
				this.Style.AssignNonInheritedFrom(source.Style);
			else
				_style = null;

			if(source._cellStyle != null)
				this.CellStyle.AssignNonInheritedFrom(source.CellStyle);
			else
				_cellStyle = null;
		}


		#endregion [method] public methods

		#region [method] public properties
		public TableVectorCollection Owner
		{
			get { return _owner; }
		}

		public RenderTable Table
		{
			// Dereferences the owner, so it throws NullReferenceException while the owner is
			// unset, e.g. after the parameterless constructor and before deserialization.
			get { return _owner.Owner; }
		}

		public int Ordinal
		{
			get { return _ordinal; }
		}

		[Obsolete("Use Ordinal instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Number
		{
			get { return _ordinal; }
		}


		public Unit Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public PageBreakBehaviorEnum PageBreakBehavior
		{
			get { return _pageBreakBehavior; }
			set { _pageBreakBehavior = value; }
		}
		public SplitBehaviorEnum SplitBehavior
		{
			get { return _splitBehavior; }
			set { _splitBehavior = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the row or column can be split
		/// over multiple pages.
		/// </summary>
		[Obsolete("Use SplitBehavior instead")]
		public bool CanSplit
		{
			// True for the three split modes that allow splitting; setting true always picks
			// SplitIfNeeded, so SplitIfLarge or SplitNewPage do not survive a read-then-write
			// round trip through this property.
			get
			{
				return _splitBehavior == SplitBehaviorEnum.SplitIfLarge ||
					   _splitBehavior == SplitBehaviorEnum.SplitIfNeeded ||
					   _splitBehavior == SplitBehaviorEnum.SplitNewPage;
			}
			set
			{
				_splitBehavior = value ? SplitBehaviorEnum.SplitIfNeeded : SplitBehaviorEnum.Never;
			}
		}

		/// <summary>
		/// Inverted flag: a set c_flgVisible bit means hidden, so the default flags of 0 leave
		/// every vector visible.
		/// </summary>
		public bool Visible
		{
			get { return ! GetFlag(c_flgVisible); }
			set { SetFlag(c_flgVisible, ! value); }
		}

		/// <summary>
		/// Gets a <see cref="Style"/> object that is using for the table row or column.
		/// </summary>
		public Style Style
		{
			// Lazily creates an inline style owned by this vector; merely reading Style flips
			// HasStyle to true, so code that only needs to test for a style should use HasStyle.
			get
			{
				if (_style == null)
					_style = Style.CreateInlineStyle(this);
				return _style;
			}
		}
		/// <summary>
		/// Gets a <see cref="Style"/> object that is using for the table rows or columns.
		/// </summary>
		public Style CellStyle
		{
			get
			{
				if (_cellStyle == null)
					_cellStyle = Style.CreateInlineStyle(this);
				return _cellStyle;
			}
		}

		public TableSizingModeEnum SizingMode
		{
			get { return _sizingMode; }
			set { _sizingMode = value; }
		}
		#endregion [method] public properties


		#region [method] IComparable members
		/// <summary>
		/// Orders by ordinal alone, even across different tables; e.g. ordinals 5 and 2 give 3. Any
		/// other argument is unboxed as an int ordinal, so a vector can be compared directly with a
		/// boxed number; arguments of other types throw.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			TableVector v = obj as TableVector;
			if(v != null)
				return this._ordinal - v._ordinal; // return index of vector even if vectors
												  // belongs to different tables

			return this._ordinal - (int) obj;
		}
		#endregion [method] IComparable members

		#region [method] IStyleOwner methods

		/// <summary>
		/// A vector holds no direct or non-ambient values of its own; ambient lookups go to the
		/// owner's Groups for this ordinal, and further inheritance continues at the table through
		/// AmbientParent.
		/// </summary>
		object IStyleOwner.GetProp(int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
		{
			return _owner.Groups.GetPropValueNoDefTable(_ordinal, propKey, context);
		}

		object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
		{
			return null;
		}
		bool IStyleOwner.HasStyle
		{
			get { return this.HasStyle; }
		}
		Style IStyleOwner.Style
		{
			get { return this.Style; }
		}
		IStyleOwner IStyleOwner.AmbientParent
		{
			get { return this.Table; }
		}

		/// <summary>
		/// The dictionary and embedded fonts are shared with the table rather than kept per vector.
		/// </summary>
		Dictionary IStyleOwner.Dictionary
		{
			get { return ((IStyleOwner) this.Table).Dictionary; }
		}
		EmbeddedFontCollection IStyleOwner.EmbeddedFonts
		{
			get { return ((IStyleOwner) this.Table).EmbeddedFonts; }
		}
		#endregion [method] IStyleOwner methods

		#region [method] IC1NativeSerializable methods

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion [method] IC1NativeSerializable methods

		#region [method] IDocumentLocation methods

		/// <summary>
		/// Each location member asks GetDocumentLocation for the fragment and bounds; -1 means the
		/// vector could not be located.
		/// </summary>
		int IDocumentLocation.PageIndex
		{
			get
			{
				RenderTableFragment rf = null; // fragment in cell of our interest
				RectangleD bounds = RectangleD.Empty; // bounds within the fragment
				if(!GetDocumentLocation(ref rf, ref bounds))
					return -1;
				return rf.Page.Index;
			}
		}

		int IDocumentLocation.PageNo
		{
			get
			{
				RenderTableFragment rf = null; // fragment in cell of our interest
				RectangleD bounds = RectangleD.Empty; // bounds within the fragment
				if(!GetDocumentLocation(ref rf, ref bounds))
					return -1;
				return rf.Page.PageNo;
			}
		}

		/// <summary>
		/// Worked example, assuming Offset adds: a row at top 50 in a fragment with InnerLeft 2,
		/// InnerTop 3 and BoundsOnPage top-left (100, 200) goes from (0, 50) to (2, 53) to (102,
		/// 253).
		/// </summary>
		RectangleD IDocumentLocation.Location
		{
			get
			{
				RenderTableFragment rf = null; // fragment in cell of our interest
				RectangleD bounds = RectangleD.Empty; // bounds within the fragment
				if(!GetDocumentLocation(ref rf, ref bounds))
					return RectangleD.Empty;
				// Let's translate our bounds from the (0,0) inside visior of the
				// rf to cell's (0,0)...
				bounds.Offset(rf.InnerLeft, rf.InnerTop);
				// ...then from cell's parent table visor's (0,0) to the table's (0,0)
				bounds.Offset(rf.BoundsOnPage.TopLeft);
				// ... and thus to (0,0) of the page fragment relates to
				return bounds;
			}
		}

		/// <summary>
		/// Units and DPI come from the table's document, so Location is expressed in document
		/// coordinates.
		/// </summary>
		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get { return this.Table.Document.ResolvedUnit; }
		}

		float IDocumentLocation.LocationDpi
		{
			get { return this.Table.Document.CreationDpi; }
		}

		/// <summary>
		/// Is overridden vector's simple way to return the row (or col) of the matching the row's 
		/// (or col's) ordinal
		/// </summary>
		/// <param name="rf"></param>
		/// <param name="bounds"></param>
		/// <returns>True iff success. Even if row (col) is invisible, the function returns
		/// its geometry and yields True</returns>
		internal abstract bool GetDocumentLocation(ref RenderTableFragment rf, ref RectangleD bounds);

		#endregion [method] IDocumentLocation methods

		#region [method] IScriptContext

		TelviLor IScriptContext.Document
		{
			get { return this.Table.Document; }
		}

		/// <summary>
		/// A vector supplies no page, hyperlink or link target to scripts; only the document and
		/// the data binding come through.
		/// </summary>
		C1Page IScriptContext.Page
		{
			get { return null; }
		}

		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			return this.GetActiveDataBinding();
		}

		C1.FenleVel.C1Hyperlink IScriptContext.Hyperlink
		{
			get { return null; }
		}

		C1.FenleVel.C1LinkTarget IScriptContext.LinkTarget
		{
			get { return null; }
		}

		#endregion [method] IScriptContext methods
	}
	#endregion TableVector


	#region TableRow
	/// <summary>
	/// Row specialization: adds a stretch setting under native id 1001, exposes Size as Height and
	/// indexes cells as [row ordinal, column].
	/// </summary>
	public class TableRow : TableVector, IScriptContext
	{
		#region [field] internal members

		[XmlAttribute("Stretch")]
		[DefaultValue(c_DefStretch)]
		private StretchRowEnum _stretch;

		#endregion [field] internal members

		#region [field] internal constants

		internal const StretchRowEnum c_DefStretch = StretchRowEnum.Default;
		#endregion [field] internal constants

		#region [method] internals


		internal TableRow()
		{ }
		internal TableRow(TableVectorCollection owner, int ordinal)
			: base(owner, ordinal)
		{ }



		#endregion [method] internals

		#region native persist classes

		/// <summary>
		/// Hides the base c_pidFirst; row ids start at 1001 to stay clear of the base ids.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidStretch = 1001;

		/// <summary>
		/// Base properties are written first and stretch last; on reading, stretch is checked first
		/// and every other id goes to the base switch.
		/// </summary>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			writer.WriteEnumProp(c_pidStretch, (long) _stretch, (long) c_DefStretch);
		}

		internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			if(reader.PropId == c_pidStretch)
				_stretch = (StretchRowEnum) reader.ReadEnum();
			else
				base.NS_DeserializeProp(reader);
		}

		#endregion native persist classes

		#region [method] internals
		//-----------------------------------------------------------------
		// Internals

		internal override TableCell GetCell(int rowColOrdinal)
		{
			// The row ordinal is the first index and the argument is the column.
			return Table.Cells[this.Ordinal, rowColOrdinal];
		}
		#endregion [method] internals


		#region [method] public methods

		/// <summary>
		/// Stretch is copied only from another row; a column source contributes just the shared
		/// settings.
		/// </summary>
		public override void AssignFrom(TableVector source)
		{
			base.AssignFrom(source);

			TableRow r = source as TableRow;
			if(r != null)
				_stretch = r._stretch;
		}

		#endregion [method] public methods


		#region [method] public properties

		public TableRowCollection Owner
		{
			get { return (TableRowCollection) base.Owner; }
		}

		public Unit Height
		{
			get { return this.Size; }
			set { this.Size = value; }
		}
		public StretchRowEnum Stretch
		{
			get { return _stretch; }
			set { _stretch = value; }
		}

		public TableCell this[int col]
		{
			get { return this.Owner.Owner.Cells[this.Ordinal, col]; }
		}

		/// <summary>
		/// A binding from the row groups for this ordinal wins; otherwise the table's own binding
		/// is used, which may also be null.
		/// </summary>
		internal override C1.FenleVel.DataBinding.C1DataBinding GetActiveDataBinding()
		{
			C1.FenleVel.DataBinding.C1DataBinding db = this.Table.RowGroups.GetDataBinding(this.Ordinal);
			if(db != null)
				return db;
			return this.Table.GetActiveDataBinding();
		}

		/// <summary>
		/// Asks the table for the span of this single row. On success the bounds start at x 0 and
		/// cover the fragment's full inner width, with top and height taken from the table.
		/// </summary>
		internal override bool GetDocumentLocation(ref RenderTableFragment rf, ref RectangleD bounds)
		{
			rf = null; // fragment in cell of our interest
			double top = 0, height = 0;

			if(!this.Table.GetRowRangePosition(Ordinal, 1, ref rf, ref top, ref height))
				return false;
			else
			{
				bounds = new RectangleD(0, top, rf.InnerWidth, height);
				return true;
			}
		}

		/// <summary>
		/// Cast by underlying value, so StretchRowEnum and StretchVectorEnum must share their
		/// numbering.
		/// </summary>
		internal override StretchVectorEnum GetStretch()
		{
			return (StretchVectorEnum) _stretch;
		}
		#endregion [method] public properties
	}
	#endregion TableRow

	#region TableCol
	/// <summary>
	/// Column counterpart of TableRow: the same stretch id 1001, Size exposed as Width, and cells
	/// indexed with the ordinal as the second index.
	/// </summary>
	public class TableCol : TableVector, IScriptContext
	{
		#region [field] internal members
		[XmlAttribute("Stretch")]
		[DefaultValue(c_DefStretch)]
		private StretchColumnEnum _stretch;

		#endregion [field] internal members

		#region [field] internal constants

		internal const StretchColumnEnum c_DefStretch = StretchColumnEnum.Default;
		internal const int c_flgMaxTableCol = 1 << 2;
		#endregion [field] internal constants

		#region [method] internal constructors

		internal TableCol()
		{ }

		internal TableCol(TableVectorCollection owner, int ordinal)
			: base(owner, ordinal)
		{ }


		#endregion [method] internal constructors

		#region native persist classes

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidStretch = 1001;

		/// <inheritdoc/>
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			writer.WriteEnumProp(c_pidStretch, (long) _stretch, (long) c_DefStretch);
		}

		/// <inheritdoc/>
		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			if(reader.PropId == c_pidStretch)
				_stretch = (StretchColumnEnum) reader.ReadEnum();
			else
				base.NS_DeserializeProp(reader);
		}

		#endregion native persist classes


		#region [method] internals
		//-----------------------------------------------------------------
		// Internals
		internal override TableCell GetCell(int rowColOrdinal)
		{
			// The argument is the row and this column's ordinal is the second index.
			return this.Table.Cells[rowColOrdinal, this.Ordinal];
		}
		#endregion [method] internals
		#region [method] public methods

		/// <summary>
		/// Stretch is copied only from another column; a row source contributes just the shared
		/// settings.
		/// </summary>
		public override void AssignFrom(TableVector source)
		{
			base.AssignFrom(source);

			TableCol c = source as TableCol;
			if(c != null)
				_stretch = c._stretch;
		}

		#endregion [method] public methods

		#region [method] public properties

		public TableColCollection Owner
		{
			get { return (TableColCollection) base.Owner; }
		}

		public Unit Width
		{
			get { return this.Size; }
			set { this.Size = value; }
		}
		public StretchColumnEnum Stretch
		{
			get { return _stretch; }
			set { _stretch = value; }
		}

		public TableCell this[int row]
		{
			get { return this.Owner.Owner.Cells[row, this.Ordinal]; }
		}

		/// <summary>
		/// Column groups are consulted first for this ordinal, falling back to the table's binding.
		/// </summary>
		internal override C1.FenleVel.DataBinding.C1DataBinding GetActiveDataBinding()
		{
			C1.FenleVel.DataBinding.C1DataBinding db = this.Table.ColGroups.GetDataBinding(this.Ordinal);
			if(db != null)
				return db;
			return this.Table.GetActiveDataBinding();
		}

		/// <summary>
		/// On success the bounds start at y 0 and span the fragment's full inner height, with left
		/// and width taken from the table.
		/// </summary>
		internal override bool GetDocumentLocation(ref RenderTableFragment rf, ref RectangleD bounds)
		{
			rf = null; // fragment in cell of our interest
			double left = 0, width = 0;
			if(!this.Table.GetColRangePosition(Ordinal, 1, ref rf, ref left, ref width))
				return false;
			else
			{
				bounds = new RectangleD(left, 0, width, rf.InnerHeight);
				return true;
			}
		}

		/// <summary>
		/// Cast by underlying value, so StretchColumnEnum and StretchVectorEnum must share their
		/// numbering.
		/// </summary>
		internal override StretchVectorEnum GetStretch()
		{
			return (StretchVectorEnum) _stretch;
		}
		#endregion [method] public properties

	}
	#endregion TableCol

	#endregion [class] public classes
}
