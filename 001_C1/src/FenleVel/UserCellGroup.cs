#region Using directives

using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;

#endregion

namespace C1.FenleVel
{
	/// <summary>
	/// It defines cells to which the <see cref="Style"/> &amp; <see cref="CellStyle"/> will be applied.
	/// </summary>
	[C1ClassSerialization(true)]
	public class UserCellGroup : IStyleOwner, IDocumentLocation, IC1NativeSerializable, IScriptContext
	{
		// required for native serialization
		[C1ParentReference]
		private UserCellGroupCollection _owner;
		/// <summary>
		/// Each rectangle is in cell units: X and Width are columns, Y and Height are rows, so
		/// ContainsCell passes (col, row) to Rectangle.Contains.
		/// </summary>
		[XmlElement("Ranges")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Rectangle[] _ranges;
		[C1ReferenceDest]
		[XmlElement("Style")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _style;
		[C1ReferenceDest]
		[XmlElement("CellStyle")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private Style _cellStyle;

		// pid's for native serialization
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1; // the first valid pid
		/// <summary>
		/// These pids are written to the native stream and matched on read, so changing a value
		/// breaks reading documents already saved.
		/// </summary>
		private const int c_pidRanges = 1;
		private const int c_pidStyle = 2;
		private const int c_pidCellStyle = 3;

		internal UserCellGroup()
		{
		}

		/// <overload>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </overload>
		/// <summary>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </summary>
		/// <param name="range"><see cref="System.Drawing.Rectangle"/> describing
		/// location and size of area consisting of one or more cells
		/// to which the <see cref="Style"/> &amp; <see cref="CellStyle"/> will be applied.</param>
		public UserCellGroup(Rectangle range)
		{
			_ranges = new Rectangle[] { range };
		}

		/// <summary>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </summary>
		/// <param name="cell"><see cref="P:Point.X"/> and <see cref="P:Point.Y"/> define location of
		/// <see cref="Style"/> &amp; <see cref="CellStyle"/> cell.</param>
		public UserCellGroup(Point cell)
		{
			_ranges = new Rectangle[] { new Rectangle(cell.X, cell.Y, 1, 1) };
		}
		
		/// <summary>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </summary>
		/// <param name="ranges"><see cref="System.Drawing.Rectangle"/>'s describing
		/// location and size of areas consisting of one or more cells
		/// to which the <see cref="Style"/> &amp; <see cref="CellStyle"/> will be applied.</param>
		public UserCellGroup(params Rectangle[] ranges)
		{
			// The caller's array is copied, so changing it later does not move this group's
			// ranges.
			_ranges = (Rectangle[])ranges.Clone();
		}

		/// <summary>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </summary>
		/// <param name="cells"><see cref="P:Point.X"/> and <see cref="P:Point.Y"/> define location of
		/// <see cref="Style"/> &amp; <see cref="CellStyle"/> cells.</param>
		public UserCellGroup(params Point[] cells)
		{
			_ranges = new Rectangle[cells.Length];
			for ( int i = 0; i < cells.Length; i++ )
				_ranges[i] = new Rectangle(cells[i].X, cells[i].Y, 1, 1);
		}

		/// <summary>
		/// Initializes a new instance of the <b>UserCellGroup</b> class.
		/// </summary>
		/// <param name="areas">Array of <see cref="System.Drawing.Rectangle"/>s or <see cref="System.Drawing.Point"/>s
		/// describing location and size of areas consisting of one or more cells
		/// to which the <see cref="Style"/> &amp; <see cref="CellStyle"/> will be applied.</param>
		public UserCellGroup(params object[] areas)
		{
			_ranges = new Rectangle[areas.Length];
			for ( int i = 0; i < areas.Length; i++ )
			{
				// Elements that are neither Rectangle nor Point are skipped and leave an empty
				// rectangle at that index, which contains no cell.
				if ( areas[i] is Rectangle )
					_ranges[i] = (Rectangle)areas[i];
				else if ( areas[i] is Point )
				{
					Point cell = (Point)areas[i];
					_ranges[i] = new Rectangle(cell.X, cell.Y, 1, 1);
				}
			}
		}

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteRectangleArrayProp(c_pidRanges, _ranges);
			// An empty style is not written, so after reading it back it stays null and HasStyle
			// is false.
			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			writer.WriteStylePropIfNotEmpty(c_pidCellStyle, _cellStyle);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// The owner is taken from the serializer's parent object because the owner reference
			// itself is not written.
			_owner = (UserCellGroupCollection)reader.Serializer.ParentObject;
			while ( reader.ReadProp() )
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			// Unknown pids are ignored, so streams that carry extra properties can still be read.
			switch ( reader.PropId )
			{
				case c_pidRanges:
					_ranges = reader.ReadRectangleArray();
					break;
				case c_pidStyle:
					// The current style is passed in, so an existing instance can be filled rather
					// than replaced.
					_style = reader.ReadStyle(_style);
					break;
				case c_pidCellStyle:
					_cellStyle = reader.ReadStyle(_cellStyle);
					break;
			}
		}

#region ** properties

		[DoNotObfuscate, Obfuscation(Exclude = true)]
		protected bool ShouldSerializeStyle()
		{
			return _style != null && _style.ShouldSerialize();
		}

		[DoNotObfuscate, Obfuscation(Exclude = true)]
		protected bool ShouldSerializeCellStyle()
		{
			return _cellStyle != null && _cellStyle.ShouldSerialize();
		}
#endregion ** properties

		internal void GetFonts(TelviLor.UniqueFonts fonts)
		{
			if ( _style != null )
				fonts.AddStyle(_style);
			if ( _cellStyle != null )
				fonts.AddStyle(_cellStyle);
		}

		//---------------------------------------------------------

		internal UserCellGroupCollection OwnerInt
		{
			get
			{
				return _owner;
			}
			
			set
			{
				_owner = value;
			}
		}

		internal Rectangle[] RangesInt
		{
			get
			{
				return _ranges;
			}

			set
			{
				_ranges = value;
			}
		}

		internal bool HasStyle
		{
			get
			{
				return _style != null;
			}
		}

		internal bool HasCellStyle
		{
			get
			{
				return _cellStyle != null;
			}
		}

		//---------------------------------------------------------
		/// <summary>
		/// Assigns style and cell style from the specified <see cref="UserCellGroup"/> object.
		/// </summary>
		/// <param name="source">The <see cref="UserCellGroup"/> to assign this object from.</param>
		public void AssignFrom(UserCellGroup source)
		{
			// A null source style clears this one, so HasStyle matches the source after the copy;
			// reading Style on this side creates the style when it is needed.
			if ( source._style != null ) 
				this.Style.AssignNonInheritedFrom(source.Style);
			else
				_style = null;

			if ( source._cellStyle != null ) 
				this.CellStyle.AssignNonInheritedFrom(source.CellStyle);
			else
				_cellStyle = null;
		}

		/// <summary>
		/// Checks if this <see cref="UserCellGroup"/> contains specified cell coordinates.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		/// <returns>True if this <b>UserCellGroup</b> contains specified cell coordinates.</returns>
		public bool ContainsCell(int row, int col)
		{
			// A null range array throws here; every public constructor sets one, but the internal
			// constructor and RangesInt can leave it null.
			for ( int i = 0; i < _ranges.Length; i++ )
			{
				if ( _ranges[i].Contains(col, row) )
					return true;
			}
			return false;
		}

#region ** properties

		/// <summary>
		/// Gets the <see cref="UserCellGroupCollection"/> that contains this <see cref="UserCellGroup"/>.
		/// </summary>
		public UserCellGroupCollection Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Gets the <see cref="RenderTable"/> that contains this <see cref="UserCellGroup"/>.
		/// </summary>
		public RenderTable Table
		{
			get
			{
				if ( _owner != null )
					return _owner.Owner;
				return null;
			}
		}

		/// <summary>
		/// Gets the cell <see cref="Style"/> of this <see cref="UserCellGroup"/>.
		/// </summary>
		public Style Style
		{
			get
			{
				// Reading Style always creates a style, which makes HasStyle true; code that only
				// checks for a style should use HasStyle.
				if ( _style == null )
					_style = Style.CreateInlineStyle(this);
				return _style;
			}
		}

		/// <summary>
		/// Gets the cell <see cref="Style"/> of this <see cref="UserCellGroup"/>.
		/// </summary>
		public Style CellStyle
		{
			// The summary repeats the Style text, but this is the separate CellStyle, stored in
			// _cellStyle.
			get
			{
				if ( _cellStyle == null )
					_cellStyle = Style.CreateInlineStyle(this);
				return _cellStyle;
			}
		}

		/// <summary>
		/// Gets array of <see cref="System.Drawing.Rectangle"/>'s 
		/// describing <see cref="Style"/> &amp; <see cref="CellStyle"/> locations and cells.
		/// </summary>
		public Rectangle[] Ranges
		{
			get
			{
				return _ranges;
			}
		}
#endregion ** props

#region ** IStyleOwner
		/// <summary>
		/// All three lookups return null, so a group style never takes values from an owner or an
		/// ambient parent.
		/// </summary>
		object IStyleOwner.GetProp(int propKey, IScriptContext context)
		{
			// combining styles is not supported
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

		// this = cel group style (Style or CellStyle)
		bool IStyleOwner.HasStyle
		{
			get { return HasStyle; }
		}

		Style IStyleOwner.Style
		{
			get { return Style; }
		}

		IStyleOwner IStyleOwner.AmbientParent
		{
			// Ambient values are taken from the owning table, which is null while the group is not
			// in a table.
			get { return Table; }
		}

		Dictionary IStyleOwner.Dictionary
		{
			// This throws if the group has no table.
			get { return ((IStyleOwner)Table).Dictionary; }
		}

		EmbeddedFontCollection IStyleOwner.EmbeddedFonts
		{
			get { return ((IStyleOwner)Table).EmbeddedFonts; }
		}
#endregion

#region ** IC1NativeSerializable

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

#endregion ** IC1NativeSerializable

#region ** IDocumentLocation

		private C1Page GetDocumentLocationPage()
		{
			// The first range with laid-out bounds decides the page; ranges that are not laid out
			// are skipped.
			if ( _ranges == null || _ranges.Length == 0 )
				return null;
			for ( int i = 0; i < _ranges.Length; i++ )
			{
				RenderTableFragment content = null;
				RectangleD rectContent = RectangleD.Empty;
				if ( Table.GetCellRangeBounds(_ranges[i].Left, _ranges[i].Top, _ranges[i].Width, _ranges[i].Height, ref content, ref rectContent) )
					return content.Page;
			}
			return null;
		}

		internal C1DataBinding GetActiveDataBinding()
		{
			if ( _ranges == null || _ranges.Length == 0 )
				return Table.GetActiveDataBinding();
			// The data binding is looked up at the smallest left column and top row over all
			// ranges. For ranges at (3,5) and (1,7), left is 1 and top is 5.
			int left = _ranges[0].Left;
			int top = _ranges[0].Top;
			for ( int i = 1; i < _ranges.Length; i++ )
			{
				left = Math.Min(left, _ranges[i].Left);
				top = Math.Min(top, _ranges[i].Top);
			}
			// Column binding is checked before row binding, and the table's own binding is the
			// last fallback.
			C1DataBinding db = Table.ColGroups.GetDataBinding(left);
			if ( db != null )
				return db;
			db = Table.RowGroups.GetDataBinding(top);
			if ( db != null )
				return db;
			return Table.GetActiveDataBinding();
		}

		int IDocumentLocation.PageIndex
		{
			get
			{
				C1Page page = GetDocumentLocationPage();
				if ( page != null )
					return page.Index;
				return -1;
			}
		}

		int IDocumentLocation.PageNo
		{
			get
			{
				C1Page page = GetDocumentLocationPage();
				if ( page != null )
					return page.PageNo;
				return -1;
			}
		}

		RectangleD IDocumentLocation.Location
		{
			get
			{
				if ( _ranges == null || _ranges.Length == 0 )
					return RectangleD.Empty;
				for ( int i = 0; i < _ranges.Length; i++ )
				{
					RenderTableFragment content = null;
					RectangleD rectContent = RectangleD.Empty;
					if ( Table.GetCellRangeBounds(_ranges[i].Left, _ranges[i].Top, _ranges[i].Width, _ranges[i].Height, ref content, ref rectContent) )
					{
						// The bounds come back relative to the fragment's inner area; adding the
						// inner offset and then the fragment's position on the page gives page
						// coordinates.
						rectContent.Offset(content.InnerLeft, content.InnerTop);
						rectContent.Offset(content.BoundsOnPage.TopLeft);
						return rectContent;
					}
				}
				return RectangleD.Empty;
			}
		}

		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get
			{
				// LocationUnit and LocationDpi throw when the group has no table.
				return Table.Document.ResolvedUnit;
			}
		}

		float IDocumentLocation.LocationDpi
		{
			get
			{
				return Table.Document.CreationDpi;
			}
		}

#endregion IDocumentLocation ** Members

#region ** IScriptContext

		TelviLor IScriptContext.Document
		{
			get
			{
				return Table.Document;
			}
		}

		C1Page IScriptContext.Page
		{
			get
			{
				// A group has no page of its own as a script context, so this is always null.
				return null;
			}
		}

		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			return GetActiveDataBinding();
		}

		C1Hyperlink IScriptContext.Hyperlink
		{
			get
			{
				return null;
			}
		}

		C1LinkTarget IScriptContext.LinkTarget
		{
			get
			{
				return null;
			}
		}

#endregion IScriptContext Members

	}
}
