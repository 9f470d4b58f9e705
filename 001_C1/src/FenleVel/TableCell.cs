using System;
using System.Drawing;
using System.ComponentModel;

using C1.FenleVel.Serialization;
using C1.FenleVel.Scripting;

#if SILVERLIGHT
using System.Windows;
using System.Windows.Media;
#else
#endif

#if SILVERLIGHT
using C1.Silverlight;
using SysImg = System.Windows.Media.ImageSource;
#else
using SysImg = System.Drawing.Image;
#endif

namespace C1.FenleVel
{
	[C1ClassSerialization(true)]
	///<summary>
	/// Represents a cell in the table that can contain other objects, sometimes called 
	/// a compound document.
	///</summary>
	///<remarks>
	/// <para>Until you place an object in the cell, it is considered empty, and 
	/// does not generate any output.</para>
	/// <para>Once an object has been placed in a cell, the properties of the containing 
	/// cell (such as <see cref="SpanRows"/> and <see cref="SpanCols"/>) continue to 
	/// apply, but the object retains its own properties, such as alignment and style.</para>
	/// </remarks>
	public class TableCell : 
		IComparable, IStyleOwner, IDocumentLocation, C1.FenleVel.NativeSerialization.IC1NativeSerializable, C1.FenleVel.Scripting.IScriptContext
	{
		internal const CellSplitBehaviorEnum c_DefSplitBehavior = CellSplitBehaviorEnum.Split;
		internal const ThreeStateEnum c_DefRepeatGridLines = ThreeStateEnum.Undefined;

		[C1ParentReference]
		TableCellCollection _owner;
		[System.Xml.Serialization.XmlAttribute("RowNo")]
		int _row;
		[System.Xml.Serialization.XmlAttribute("ColNo")]
		int _col;

		[C1Reference()]
		[System.Xml.Serialization.XmlAttribute("RenderObject")]
		RenderObject _renderObject;
		[C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
		[System.Xml.Serialization.XmlElement("Style")]
		[C1ReferenceDest]
		Style _style;
		[System.Xml.Serialization.XmlElement("CellStyle")]
		[C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
		[C1ReferenceDest]
		Style _cellStyle;
		object _tag;
		[System.Xml.Serialization.XmlAttribute("SpanRows")]
		[DefaultValue(1)]
		private int _spanRows = 1;
		[System.Xml.Serialization.XmlAttribute("SpanCols")]
		[DefaultValue(1)]
		private int _spanCols = 1;

		[System.Xml.Serialization.XmlAttribute("VertSplitBehavior")]
		[DefaultValue(CellSplitBehaviorEnum.Split)]
		CellSplitBehaviorEnum _vertSplitBehavior;
		[System.Xml.Serialization.XmlAttribute("HorzSplitBehavior")]
		[DefaultValue(CellSplitBehaviorEnum.Split)]
		CellSplitBehaviorEnum _horzSplitBehavior;

		[System.Xml.Serialization.XmlAttribute("RepeatGridLinesVert")]
		[DefaultValue(ThreeStateEnum.Undefined)]
		ThreeStateEnum _repeatGridLinesVert;
		[System.Xml.Serialization.XmlAttribute("RepeatGridLinesHorz")]
		[DefaultValue(ThreeStateEnum.Undefined)]
		ThreeStateEnum _repeatGridLinesHorz;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		const int c_pidRow = 1;
		const int c_pidCol = 2;
		const int c_pidSpanRows = 3;
		const int c_pidSpanCols = 4;
		const int c_pidRenderObject = 5;
		const int c_pidStyle = 6;
		const int c_pidCellStyle = 7;
		const int c_pidVertSplitBehavior = 8;
		const int c_pidHorzSplitBehavior = 9;
		const int c_pidRepeatGridLinesVert = 10;
		const int c_pidRepeatGridLinesHorz = 11;

		internal TableCell()
		{
		}

		internal TableCell(TableCellCollection owner, int row, int col)
		{
			_owner = owner;
			_row = row;
			_col = col;

			// update max boundaries
			if (_col > _owner.MaxCol)
				_owner.MaxCol = _col;
			if (_row > _owner.MaxRow)
				_owner.MaxRow = _row;
		}

		internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			writer.WriteIntProp(c_pidRow, _row, 0);
			writer.WriteIntProp(c_pidCol, _col, 0);
			writer.WriteIntProp(c_pidSpanRows, _spanRows, 1);
			writer.WriteIntProp(c_pidSpanCols, _spanCols, 1);

			writer.WriteRefProp(c_pidRenderObject, _renderObject);

			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			writer.WriteStylePropIfNotEmpty(c_pidCellStyle, _cellStyle);

			writer.WriteEnumProp(c_pidVertSplitBehavior, (int)_vertSplitBehavior, (int)CellSplitBehaviorEnum.Split);
			writer.WriteEnumProp(c_pidHorzSplitBehavior, (int)_horzSplitBehavior, (int)CellSplitBehaviorEnum.Split);

			writer.WriteEnumProp(c_pidRepeatGridLinesVert, (int)_repeatGridLinesVert, (int)ThreeStateEnum.Undefined);
			writer.WriteEnumProp(c_pidRepeatGridLinesHorz, (int)_repeatGridLinesHorz, (int)ThreeStateEnum.Undefined);
		}

		internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			_owner = (TableCellCollection)reader.Serializer.ParentObject;
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidRow:
					_row = reader.ReadInt();
					break;
				case c_pidCol:
					_col = reader.ReadInt();
					break;
				case c_pidSpanRows:
					_spanRows = reader.ReadInt();
					break;
				case c_pidSpanCols:
					_spanCols = reader.ReadInt();
					break;

				case c_pidRenderObject:
					reader.ReadRef(delegate(object v)
					{
						_renderObject = (RenderObject)v;
						// the object knows its cell (the RenderObject setter does this when a cell
						// is filled in code); the table layout finds the cells of its fragments so
						if (_renderObject != null)
							_renderObject.TableCellInt = this;
					});
					break;

				case c_pidStyle:
					_style = reader.ReadStyle(_style);
					break;
				case c_pidCellStyle:
					_cellStyle = reader.ReadStyle(_cellStyle);
					break;

				case c_pidVertSplitBehavior:
					_vertSplitBehavior = (CellSplitBehaviorEnum)reader.ReadEnum();
					break;
				case c_pidHorzSplitBehavior:
					_horzSplitBehavior = (CellSplitBehaviorEnum)reader.ReadEnum();
					break;
				case c_pidRepeatGridLinesVert:
					_repeatGridLinesVert = (ThreeStateEnum)reader.ReadEnum();
					break;
				case c_pidRepeatGridLinesHorz:
					_repeatGridLinesHorz = (ThreeStateEnum)reader.ReadEnum();
					break;
			}
		}

		[System.Xml.Serialization.XmlAttribute("SplitVertBehavior")]
		CellSplitBehaviorEnum SerializeSplitVertBehavior
		{
			get { return _vertSplitBehavior; }
			set { _vertSplitBehavior = value; }
		}

		[System.Xml.Serialization.XmlAttribute("SplitHorzBehavior")]
		CellSplitBehaviorEnum SerializeSplitHorzBehavior
		{
			get { return _horzSplitBehavior; }
			set { _horzSplitBehavior = value; }
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeSplitVertBehavior()
		{
			return false;
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeSplitHorzBehavior()
		{
			return false;
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeStyle()
		{
			return _style != null && _style.ShouldSerialize();
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeCellStyle()
		{
			return _cellStyle != null && _cellStyle.ShouldSerialize();
		}

		internal void GetFonts(TelviLor.UniqueFonts fonts)
		{
			if (_style != null)
				fonts.AddStyle(_style);
			if (_cellStyle != null)
				fonts.AddStyle(_cellStyle);
		}

		internal void AssignFrom(TableCell source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink)
		{
			_spanCols = source._spanCols;
			_spanRows = source._spanRows;

			_vertSplitBehavior = source._vertSplitBehavior;
			_horzSplitBehavior = source._horzSplitBehavior;
			_repeatGridLinesVert = source._repeatGridLinesVert;
			_repeatGridLinesHorz = source._repeatGridLinesHorz;

			if (source._style != null)
				this.Style.AssignNonInheritedFrom(source.Style);
			else
				_style = null;

			if (source._cellStyle != null)
				this.CellStyle.AssignNonInheritedFrom(source.CellStyle);
			else
				_cellStyle = null;


			if (assignChildren)
			{
				if (source._renderObject == null)
					this.RenderObject = null;
				else
					this.RenderObject = source.RenderObject.Clone
						(assignDataBinding, assignChildren, assignAnchors, assignHyperlink);
			}
		}

		internal bool HasStyle
		{
			get { return _style != null; }
		}

		internal bool HasCellStyle
		{
			get { return _cellStyle != null; }
		}

		internal int ColInt
		{
			get { return _col; }
			set { _col = value; }
		}

		internal int RowInt
		{
			get { return _row; }
			set { _row = value; }
		}

		internal int SpanColsInt
		{
			get { return _spanCols; }
			set { _spanCols = value; }
		}

		internal int SpanRowsInt
		{
			get { return _spanRows; }
			set { _spanRows = value; }
		}

		///<summary>
		/// Copies all properties (not Row and Col)
		/// from the source <b>TableCell</b>.
		///</summary>
		public void AssignFrom(TableCell source)
		{
			AssignFrom(source, true, true, true, true);
		}

		///<summary>
		/// Determines whether at least one cell of the <see cref="TableCell"/> is visible.
		///</summary>
		///<returns>true if at least one cell is visible </returns>
		public bool IsVisible()
		{
			bool colVisible = false;
			for (int i = Col; i <= LastCol; i++)
			{
				if (Table.Cols.GetVectorVisible(i))
				{
					colVisible = true;
					break;
				}
			}
			if (!colVisible)
				return false;
			for (int i = Row; i <= LastRow; i++)
			{
				if (Table.Rows.GetVectorVisible(i))
					return true;
			}
			return false;
		}

		///<summary>
		/// Gets or sets a custom object to associate with this <see cref="TableCell"/>.
		///</summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		///<summary>
		/// Gets collection that owns this <b>TableCell</b>.
		///</summary>
		public TableCellCollection Owner
		{
			get { return _owner; }
		}

		///<summary>
		/// Gets the <see cref="RenderTable"/> that owns this <b>TableCell</b>.
		///</summary>
		public RenderTable Table
		{
			get { return _owner.Owner; }
		}

		///<summary>
		/// Gets the index of the row of the cell.
		///</summary>
		public int Row
		{
			get { return _row; }
		}

		///<summary>
		/// Gets the index of the column of the cell.
		///</summary>
		public int Col
		{
			get { return _col; }
		}

		///<summary>
		/// Gets the index of the row of the cell.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Row instead.")]
		public int RowNo
		{
			get { return _row; }
		}

		///<summary>
		/// Gets the index of the column of the cell.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Col instead.")]
		public int ColNo
		{
			get { return _col; }
		}

		///<summary>
		/// Gets or sets the number of columns spanned by the cell.
		///</summary>
		/// <remarks>This value must be an integer greater than or equal to 1.
		/// The default value is 1 column.</remarks>
		public int SpanCols
		{
			get { return _spanCols; }
			set
			{
				if (value <= 0)
					throw new Exception(string.Format(C1.FenleVel.Localization.Strings.TableCell.Errors.SpanCols, value));
				_spanCols = value;

				// update max boundaries
				if (LastCol > _owner.MaxCol)
					_owner.MaxCol = LastCol;
			}
		}

		///<summary>
		/// Gets or sets the number of rows spanned by the cell.
		///</summary>
		/// <remarks>This value must be an integer greater than or equal to 1.
		/// The default value is 1 row.</remarks>
		public int SpanRows
		{
			get { return _spanRows; }
			set
			{
				if (value <= 0)
					throw new Exception(string.Format(C1.FenleVel.Localization.Strings.TableCell.Errors.SpanRows, value));
				_spanRows = value;

				// update max boundaries
				if (LastRow > _owner.MaxRow)
					_owner.MaxRow = LastRow;
			}
		}

		/// <summary>
		/// Gets the index of the last column.
		/// </summary>
		public int LastCol
		{
			get { return _col + _spanCols - 1; }
		}

		/// <summary>
		/// Gets the index of the last row.
		/// </summary>
		public int LastRow
		{
			get { return _row + _spanRows - 1; }
		}

		///<summary>
		/// Gets or sets the object that defines how this cell should be rendered.
		///</summary>
		public RenderObject RenderObject
		{
			get { return _renderObject; }
			set
			{
				if (ReferenceEquals(value, _renderObject))
					return;

				if (_renderObject != null)
				{
					_renderObject.TableCellInt = null;
					Table.Children.Remove(_renderObject);
				}
				_renderObject = value;

				if (_renderObject != null)
				{
					Table.Children.Add(_renderObject);
					_renderObject.TableCellInt = this;
				}
			}
		}

		/// <summary>
		/// Gets or sets the text to display in the cell.
		/// </summary>
		/// <remarks>This property is a shortcut to assign the text directly to the 
		/// <see cref="RenderObject"/> property.</remarks>
		public string Text
		{
			get
			{
				RenderText render = _renderObject as RenderText;
				if (render == null)
					return string.Empty;
				return render.Text;
			}
			set
			{
				RenderText render = _renderObject as RenderText;
				if (render == null)
				{
					render = new RenderText(Table.Document);
					if (_renderObject != null)
						render.AssignFrom(_renderObject);
					render.Text = value;
					this.RenderObject = render;
				}
				else
					render.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the image to display in the cell.
		/// </summary>
		/// <remarks>This property is a shortcut to assign the image directly to the 
		/// <see cref="RenderObject"/> property.</remarks>
		public SysImg Image
		{
			get
			{
				RenderImage render = _renderObject as RenderImage;
				if (render == null)
					return null;
				return render.Image;
			}
			set
			{
				RenderImage render = _renderObject as RenderImage;
				if (render == null)
				{
					render = new RenderImage(Table.Document);
					if (_renderObject != null)
						render.AssignFrom(_renderObject);
					render.Image = value;
					this.RenderObject = render;
				}
				else
					render.Image = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="RenderArea"/> object that can contain child objects.
		/// </summary>
		/// <remarks>This property is a shortcut to create a compound document.
		/// If a <see cref="RenderArea"/> object exists, it is returned unchanged.
		/// Otherwise, this property creates a new <see cref="RenderArea"/> object 
		/// and returns it.</remarks>
		public RenderArea Area
		{
			get
			{
				RenderArea render = _renderObject as RenderArea;
				if (render != null)
					return render;
				render = new RenderArea(Table.Document);
				if (_renderObject != null)
					render.AssignFrom(_renderObject);
				this.RenderObject = render;
				return render;
			}
		}

		///<summary>
		/// Gets the <see cref="Style"/> object that represents 
		/// the line and text formatting options for the content in the cell.
		///</summary>
		///<remarks>
		/// The style is an inline style. You can also apply styles at the table level,
		/// or for an object that is placed in the cell.
		/// Styles defined by the grid are applied after inline styles.
		///</remarks>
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
		/// Gets the <see cref="Style"/> object for appearance properties of a cell.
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


		/// <summary>
		/// Gets the bounding rectangle for the cell in the table, in cells.
		/// </summary>
		public Rectangle Bounds
		{
			get { return new Rectangle(_col, _row, _spanCols, _spanRows); }
		}

		///<summary>
		/// Gets or sets whether the cell should split horizontally.
		///</summary>
		/// <remarks>
		/// This property lets you control how the table output should be split across pages when 
		/// the size of the table exceeds the space available on the page.
		/// </remarks>
		///<seealso cref="CellSplitBehaviorEnum"/>
		///<seealso cref="VertSplitBehavior"/>
		public CellSplitBehaviorEnum HorzSplitBehavior
		{
			get { return _horzSplitBehavior; }
			set { _horzSplitBehavior = value; }
		}

		///<summary>
		/// Gets or sets whether the cell should split vertically.
		///</summary>
		/// <remarks>
		/// This property lets you control how the table output should be split across pages when 
		/// the size of the table exceeds the space available on the page.
		/// </remarks>
		///<seealso cref="CellSplitBehaviorEnum"/>
		///<seealso cref="HorzSplitBehavior"/>
		public CellSplitBehaviorEnum VertSplitBehavior
		{
			get { return _vertSplitBehavior; }
			set { _vertSplitBehavior = value; }
		}

		///<summary>
		/// Gets or sets whether the vertical grid lines should be repeated on each page.
		///</summary>
		public ThreeStateEnum RepeatGridLinesVert
		{
			get { return _repeatGridLinesVert; }
			set { _repeatGridLinesVert = value; }
		}

		///<summary>
		/// Gets or sets whether the horizontal grid lines should be repeated on each page.
		///</summary>
		public ThreeStateEnum RepeatGridLinesHorz
		{
			get { return _repeatGridLinesHorz; }
			set { _repeatGridLinesHorz = value; }
		}


		//IComparable Members
		int IComparable.CompareTo(Object obj)
		{
			Point p;
			TableCell cell = obj as TableCell;
			if (cell != null)
			{
				p = new Point((int)cell._col, (int)cell._row);
			}
			else
				p = (Point)obj;

			int d = this._row - p.Y;
			if (d == 0)
				return this._col - p.X;
			return d;
		}

		object IStyleOwner.GetProp(int propKey, IScriptContext context)
		{
			return null;
		}

		object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
		{
			object res = Table.UserCellGroups.GetPropValueNoDefTable(_row, _col, propKey, context);
			if (res != null)
				return res;

			TableCol col = Table.Cols.FindCol(_col);
			if (col != null && col.HasStyle)
			{
				res = col.Style.GetPropValueNoDefTable(propKey, context);
				if (res != null)
					return res;
			}

			res = Table.ColGroups.GetPropValueNoDefTable(_col, propKey, context);
			if (res != null)
				return res;

			TableRow row = Table.Rows.FindRow(_row);
			if (row != null && row.HasStyle)
			{
				res = row.Style.GetPropValueNoDefTable(propKey, context);
				if (res != null)
					return res;
			}

			return Table.RowGroups.GetPropValueNoDefTable(_row, propKey, context);
		}

		object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
		{
			return null;
		}

		bool IStyleOwner.HasStyle
		{
			get { return HasStyle; }
		}

		Style IStyleOwner.Style
		{
			get { return this.Style; }
		}

		IStyleOwner IStyleOwner.AmbientParent
		{
			get { return Table; }
		}

		Dictionary IStyleOwner.Dictionary
		{
			get { return ((IStyleOwner)Table).Dictionary; }
		}

		EmbeddedFontCollection IStyleOwner.EmbeddedFonts
		{
			get { return ((IStyleOwner)Table).EmbeddedFonts; }
		}

		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		internal bool GetRepeatGridLinesVert()
		{
			if (RepeatGridLinesVert == ThreeStateEnum.Undefined)
				return Owner.Owner.RepeatGridLinesVert;
			return RepeatGridLinesVert == ThreeStateEnum.True;
		}

		internal bool GetRepeatGridLinesHorz()
		{
			if (RepeatGridLinesHorz == ThreeStateEnum.Undefined)
				return Owner.Owner.RepeatGridLinesHorz;
			return RepeatGridLinesHorz == ThreeStateEnum.True;
		}

		internal C1.FenleVel.DataBinding.C1DataBinding GetColDataBinding()
		{
			return Table.ColGroups.GetDataBinding(Col);
		}

		internal C1.FenleVel.DataBinding.C1DataBinding GetRowDataBinding()
		{
			return Table.RowGroups.GetDataBinding(Row);
		}

		#region IDocumentLocation
		int IDocumentLocation.PageIndex
		{
			get
			{
				RenderTableFragment fragment = null;
				RectangleD bounds = RectangleD.Empty;
				if (!Table.GetCellRangeBounds(Col, Row, SpanCols, SpanRows, ref fragment, ref bounds))
					return -1;
				return fragment.Page.Index;
			}
		}

		int IDocumentLocation.PageNo
		{
			get
			{
				RenderTableFragment fragment = null;
				RectangleD bounds = RectangleD.Empty;
				if (!Table.GetCellRangeBounds(Col, Row, SpanCols, SpanRows, ref fragment, ref bounds))
					return -1;
				return fragment.Page.PageNo;
			}
		}

		RectangleD IDocumentLocation.Location
		{
			get
			{
				RenderTableFragment fragment = null;
				RectangleD bounds = RectangleD.Empty;
				if (!Table.GetCellRangeBounds(Col, Row, SpanCols, SpanRows, ref fragment, ref bounds))
					return RectangleD.Empty;

				bounds.Offset(fragment.InnerLeft, fragment.InnerTop);
				bounds.Offset(fragment.BoundsOnPage.TopLeft);
				return bounds;
			}
		}

		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get { return Table.Document.ResolvedUnit; }
		}

		float IDocumentLocation.LocationDpi
		{
			get { return Table.Document.CreationDpi; }
		}
		#endregion

		#region IScriptContext
		TelviLor IScriptContext.Document
		{
			get { return Table.Document; }
		}

		C1Page IScriptContext.Page
		{
			get { return null; }
		}

		C1.FenleVel.DataBinding.C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			C1.FenleVel.DataBinding.C1DataBinding res;
			res = GetColDataBinding();
			if (res != null)
				return res;
			res = GetRowDataBinding();
			if (res != null)
				return res;
			return Table.GetActiveDataBinding();
		}

		C1Hyperlink IScriptContext.Hyperlink
		{
			get { return null; }
		}

		C1LinkTarget IScriptContext.LinkTarget
		{
			get { return null; }
		}
		#endregion
	}


	///<summary>
	/// Represents the collection of <see cref="TableCell"/> objects.
	///</summary>
	[C1ClassSerialization(true)]
	public class TableCellCollection : Util.FastList, C1.FenleVel.Serialization.IC1SerializableObject
	{
		int _maxCol = 0;
		int _maxRow = 0;
		RenderTable _owner;

		internal TableCellCollection()
		{
		}

		internal TableCellCollection(RenderTable owner)
		{
			_owner = owner;
		}

		internal void AssignFrom(TableCellCollection source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink)
		{
			Clear();
			foreach (TableCell src in source)
			{
				TableCell cell = new TableCell(this, src.Row, src.Col);
				cell.AssignFrom(src, assignDataBinding, assignChildren, assignAnchors, assignHyperlink);
				InnerList.Add(cell);
			}
			_maxCol = source._maxCol;
			_maxRow = source._maxRow;
		}

		internal void RecalcMaxColRow()
		{
			_maxRow = _maxCol = 0;
			foreach (TableCell cell in InnerList)
			{
				_maxCol = Math.Max(_maxCol, cell.LastCol);
				_maxRow = Math.Max(_maxRow, cell.LastRow);
			}
		}

		internal void Delete(int col, int colCount, int row, int rowCount)
		{
			int i = 0;
			_maxCol = _maxRow = 0;
			while (i < Count)
			{
				TableCell c = this[i];
				Rectangle bounds = c.Bounds;
				if (Utils.CutPartOfRect(ref bounds, col, colCount, row, rowCount))
				{
					c.ColInt = bounds.Left;
					c.RowInt = bounds.Top;
					c.SpanColsInt = bounds.Width;
					c.SpanRowsInt = bounds.Height;
					_maxCol = Math.Max(_maxCol, c.LastCol);
					_maxRow = Math.Max(_maxRow, c.LastRow);
					i++;
				}
				else
				{
					c.RenderObject = null;
					InnerList.RemoveAt(i);
				}
			}
		}

		internal void Insert(int col, int colCount, int row, int rowCount)
		{
			foreach (TableCell cl in InnerList)
			{
				if (cl.LastCol >= col)
				{
					if (cl.Col < col)
						cl.SpanColsInt += colCount;
					else
						cl.ColInt += colCount;
					_maxCol = Math.Max(_maxCol, cl.LastCol);
				}
				if (cl.LastRow >= row)
				{
					if (cl.Row < row)
						cl.SpanRowsInt += rowCount;
					else
						cl.RowInt += rowCount;
					_maxRow = Math.Max(_maxRow, cl.LastRow);
				}
			}
		}

		internal System.Collections.Generic.List<TableCell> BuildVisibleCellsList(out bool[,] flags)
		{
			System.Collections.Generic.List<TableCell> list = new System.Collections.Generic.List<TableCell>();
			flags = null;
			if (Count == 0)
				return list;
			flags = new bool[_maxRow + 1, _maxCol + 1];

			TableCell c = this[0];
			list.Add(c);
			_maxCol = c.LastCol;
			_maxRow = c.LastRow;
			for (int i = c.Row; i <= c.LastRow; i++)
				for (int j = c.Col; j <= c.LastCol; j++)
					flags[i, j] = true;

			for (int n = 1; n < Count; n++)
			{
				c = this[n];
				bool covered = false;
				for (int i = c.Row; i <= c.LastRow && !covered; i++)
					for (int j = c.Col; j <= c.LastCol; j++)
						if (flags[i, j])
						{
							covered = true;
							break;
						}
				if (covered)
					continue;
				list.Add(c);
				_maxCol = Math.Max(_maxCol, c.LastCol);
				_maxRow = Math.Max(_maxRow, c.LastRow);

				for (int i = c.Row; i <= c.LastRow; i++)
					for (int j = c.Col; j <= c.LastCol; j++)
						flags[i, j] = true;
			}
			return list;
		}

		internal int Count
		{
			get { return InnerList.Count; }
		}

		internal TableCell this[int index]
		{
			get { return (TableCell)InnerList[index]; }
		}

		///<summary>
		/// Gets or sets maximum Col value.
		///</summary>
		internal int MaxCol
		{
			get { return _maxCol; }
			set { _maxCol = value; }
		}

		///<summary>
		/// Gets or sets maximum Row value.
		///</summary>
		internal int MaxRow
		{
			get { return _maxRow; }
			set { _maxRow = value; }
		}


		public TableCell FindCell(int row, int col)
		{
			int idx = IndexOf(new Point((int)col, (int)row));
			if (idx == -1)
				return null;
			return this[idx];
		}

		/// <summary>
		/// Gets the Size(width = MaxCol, height = MaxRow) where MaxCol and MaxRow determine right and bottom 
		/// boundaries of area covered by table not taking into account empty cells.
		/// </summary>
		public Size GetRightBottomBounds()
		{
			bool[,] flags;
			BuildVisibleCellsList(out flags);
			return new Size(_maxCol + 1, _maxRow + 1);
		}

		/// <summary>
		/// Copies all cells from the source <b>TableCellCollection</b>.
		/// Current <b>TableCellCollection</b> is cleared before copying.
		/// </summary>
		public void AssignFrom(TableCellCollection source)
		{
			AssignFrom(source, true, true, true, true);
		}

		/// <summary>
		/// Gets the <see cref="RenderTable"/> that created this <see cref="TableCellCollection"/>.
		/// </summary>
		public RenderTable Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets (or creates, if none exists) a <see cref="TableCell"/> at specified position.
		/// </summary>
		/// <param name="row">Row index of the cell.</param>
		/// <param name="col">Column index of the cell.</param>
		public TableCell this[int row, int col]
		{
			get
			{
				int idx;
				if (!FindObjectIndex(new Point(col, row), out idx))
				{
					TableCell result = new TableCell(this, row, col);
					InnerList.Insert(idx, result);
					return result;
				}
				return this[idx];

			}
		}

		#region IC1SerializableObject Members
		void C1.FenleVel.Serialization.IC1SerializableObject.SetParent(object parent)
		{
		}

		void C1.FenleVel.Serialization.IC1SerializableObject.AfterDeserialization(SerializerBase serializer)
		{
			RecalcMaxColRow();
		}

		string C1.FenleVel.Serialization.IC1SerializableObject.Text
		{
			get { return null; }
			set { }
		}
		#endregion
	}
}
