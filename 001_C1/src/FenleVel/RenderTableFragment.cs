using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// The fragment of a <see cref="RenderTable"/>: a range of its visible rows and columns
	/// (<see cref="RowsOrdinals"/>, <see cref="ColsOrdinals"/>) with their sizes; the fragments of
	/// the objects of the cells are its children. Laying it out sizes the columns (fixed widths,
	/// the rest shared by the auto columns) and the rows (fixed heights, else the tallest cell);
	/// splitting it between pages cuts it between rows (or columns) and repeats the page header
	/// rows of the table on the next part.
	/// </summary>
	public class RenderTableFragment : RenderFragment
	{
		#region Fields

		private int[] _rowsOrdinals;
		private int[] _colsOrdinals;
		private double[] _rowsSizes;
		private double[] _colsSizes;

		private const int c_pidRowsOrdinals = RenderFragment.c_pidFirst + 100;
		private const int c_pidColsOrdinals = RenderFragment.c_pidFirst + 101;
		private const int c_pidRowsSizes = RenderFragment.c_pidFirst + 102;
		private const int c_pidColsSizes = RenderFragment.c_pidFirst + 103;

		#endregion

		#region Callbacks used by DrawTableFragment

		internal delegate void FillRectangleCallback(object cookie, Rectangle rc, Style style, IScriptContext context);
		internal delegate void DrawCellCallback(object cookie, RenderFragment rf, Rectangle drawRc, Rectangle clipRc, bool renderInputControls, bool renderChildren, bool writeMetafileComments);
		internal delegate void DrawLineCallback(object cookie, Point p1, Point p2, LineDef lineDef, float lineWidth);
		internal delegate void DrawRectangleCallback(object cookie, Rectangle rc, LineDef lineDef, float lineWidth);

		#endregion

		#region Constructors and serialization

		internal RenderTableFragment()
		{
		}

		internal RenderTableFragment(RenderTable table)
			: base(table)
		{
		}

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			writer.WriteIntArrayProp(c_pidRowsOrdinals, _rowsOrdinals);
			writer.WriteIntArrayProp(c_pidColsOrdinals, _colsOrdinals);
			writer.WriteDoubleArrayProp(c_pidRowsSizes, _rowsSizes);
			writer.WriteDoubleArrayProp(c_pidColsSizes, _colsSizes);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidRowsOrdinals:
					_rowsOrdinals = reader.ReadIntArray();
					break;
				case c_pidColsOrdinals:
					_colsOrdinals = reader.ReadIntArray();
					break;
				case c_pidRowsSizes:
					_rowsSizes = reader.ReadDoubleArray();
					break;
				case c_pidColsSizes:
					_colsSizes = reader.ReadDoubleArray();
					break;
				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}

		protected override RenderFragment CreateSame()
		{
			return new RenderTableFragment(RenderObject);
		}

		public override void AssignFrom(RenderFragment source)
		{
			base.AssignFrom(source);
			RenderTableFragment t = source as RenderTableFragment;
			if (t != null)
			{
				_rowsOrdinals = Copy(t._rowsOrdinals);
				_colsOrdinals = Copy(t._colsOrdinals);
				_rowsSizes = Copy(t._rowsSizes);
				_colsSizes = Copy(t._colsSizes);
			}
		}

		private static T[] Copy<T>(T[] a)
		{
			return a == null ? null : (T[])a.Clone();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the table of the fragment.
		/// </summary>
		public new RenderTable RenderObject
		{
			get { return (RenderTable)base.RenderObject; }
		}

		/// <summary>
		/// Gets the rows of the table.
		/// </summary>
		public TableRowCollection Rows
		{
			get { return RenderObject.Rows; }
		}

		/// <summary>
		/// Gets the columns of the table.
		/// </summary>
		public TableColCollection Cols
		{
			get { return RenderObject.Cols; }
		}

		/// <summary>
		/// Gets the row groups of the table.
		/// </summary>
		public TableVectorGroupCollection RowGroups
		{
			get { return RenderObject.RowGroups; }
		}

		/// <summary>
		/// Gets the column groups of the table.
		/// </summary>
		public TableVectorGroupCollection ColGroups
		{
			get { return RenderObject.ColGroups; }
		}

		/// <summary>
		/// Gets the user cell groups of the table.
		/// </summary>
		public UserCellGroupCollection UserCellGroups
		{
			get { return RenderObject.UserCellGroups; }
		}

		/// <summary>
		/// Gets the cells of the table.
		/// </summary>
		public TableCellCollection Cells
		{
			get { return RenderObject.Cells; }
		}

		/// <summary>
		/// Gets or sets the ordinals of the rows shown by this fragment, top to bottom.
		/// </summary>
		internal int[] RowsOrdinals
		{
			get { return _rowsOrdinals ?? (_rowsOrdinals = new int[0]); }
			set { _rowsOrdinals = value; }
		}

		/// <summary>
		/// Gets or sets the ordinals of the columns shown by this fragment, left to right.
		/// </summary>
		internal int[] ColsOrdinals
		{
			get { return _colsOrdinals ?? (_colsOrdinals = new int[0]); }
			set { _colsOrdinals = value; }
		}

		/// <summary>
		/// Gets the heights of the rows of <see cref="RowsOrdinals"/>.
		/// </summary>
		internal double[] RowsSizes
		{
			get { return _rowsSizes ?? (_rowsSizes = new double[RowsOrdinals.Length]); }
		}

		/// <summary>
		/// Gets the widths of the columns of <see cref="ColsOrdinals"/>.
		/// </summary>
		internal double[] ColsSizes
		{
			get { return _colsSizes ?? (_colsSizes = new double[ColsOrdinals.Length]); }
		}

		#endregion

		#region Positions

		/// <summary>
		/// Finds the indexes in <paramref name="numbers"/> of the smallest and largest numbers lying
		/// in [<paramref name="first"/>, <paramref name="last"/>]; both are -1 if none does.
		/// </summary>
		internal static void IndexesOfNumbersRange(int[] numbers, int first, int last, out int min, out int max)
		{
			min = -1;
			max = -1;
			if (numbers == null)
				return;
			for (int i = 0; i < numbers.Length; i++)
			{
				int n = numbers[i];
				if (n < first || n > last)
					continue;
				if (min == -1 || n < numbers[min])
					min = i;
				if (max == -1 || n > numbers[max])
					max = i;
			}
		}

		private static bool GetRangePosition(int[] ordinals, double[] sizes, int no, int count, ref double pos, ref double size)
		{
			int min, max;
			IndexesOfNumbersRange(ordinals, no, no + count - 1, out min, out max);
			if (min == -1)
				return false;
			double p = 0;
			for (int i = 0; i < min; i++)
				p += sizes[i];
			double s = 0;
			for (int i = min; i <= max; i++)
				s += sizes[i];
			pos = p;
			size = s;
			return true;
		}

		/// <summary>
		/// Gets the position (from the inner left) and width of a range of columns in this fragment.
		/// </summary>
		internal bool GetColRangePosition(int colNo, int colCount, ref double x, ref double size)
		{
			return GetRangePosition(ColsOrdinals, ColsSizes, colNo, colCount, ref x, ref size);
		}

		/// <summary>
		/// Gets the position (from the inner top) and height of a range of rows in this fragment.
		/// </summary>
		internal bool GetRowRangePosition(int rowNo, int rowCount, ref double y, ref double size)
		{
			return GetRangePosition(RowsOrdinals, RowsSizes, rowNo, rowCount, ref y, ref size);
		}

		/// <summary>
		/// Gets the bounds (inside the inner area) of a range of cells in this fragment.
		/// </summary>
		internal bool GetCellRangeBounds(int colNo, int rowNo, int colCount, int rowCount, ref RectangleD bounds)
		{
			double x = 0, w = 0, y = 0, h = 0;
			if (!GetColRangePosition(colNo, colCount, ref x, ref w) || !GetRowRangePosition(rowNo, rowCount, ref y, ref h))
				return false;
			bounds = new RectangleD(x, y, w, h);
			return true;
		}

		#endregion

		#region Layout

		/// <summary>
		/// Resolves a length of a row or column (absolute, or relative to the table).
		/// </summary>
		private double CalcVectorSize(Unit size)
		{
			if (size.IsAuto || size.IsEmpty)
				return -1;
			LengthAbs la = size.AsUnit as LengthAbs;
			if (la != null)
				return Document.GetLengthAbsValue(la, RenderObject.Style, this);
			PageAreaBase pa;
			double value;
			CalcLength(RefDim.Width, size.AsUnit, true, out pa, out value);
			return value;
		}

		private void ResolveColumns(double innerWidth)
		{
			int n = ColsOrdinals.Length;
			_colsSizes = new double[n];
			double fixedSum = 0;
			int autoCount = 0;
			for (int i = 0; i < n; i++)
			{
				TableCol col = Cols.FindCol(ColsOrdinals[i]);
				double w = col == null ? -1 : CalcVectorSize(col.Width);
				_colsSizes[i] = w;
				if (w < 0)
					autoCount++;
				else
					fixedSum += w;
			}
			if (autoCount > 0)
			{
				double w = Math.Max(0, innerWidth - fixedSum) / autoCount;
				for (int i = 0; i < n; i++)
				{
					if (_colsSizes[i] < 0)
						_colsSizes[i] = w;
				}
			}
			else if (n > 0 && Document.FC.G(innerWidth, fixedSum))
				StretchColumns(innerWidth - fixedSum);
		}

		/// <summary>
		/// Gives the width left over by fixed columns to the columns that stretch: all of them
		/// (<see cref="StretchTableEnum.AllVectors"/>) or the last one on the page
		/// (<see cref="StretchTableEnum.LastVectorOnPage"/>), as the table says unless a column
		/// says otherwise.
		/// </summary>
		private void StretchColumns(double extra)
		{
			int n = ColsOrdinals.Length;
			StretchTableEnum tableStretch = RenderObject.StretchColumns;
			bool[] stretch = new bool[n];
			int count = 0;
			for (int i = 0; i < n; i++)
			{
				TableCol col = Cols.FindCol(ColsOrdinals[i]);
				StretchVectorEnum s = col == null ? StretchVectorEnum.Default : col.GetStretch();
				bool last = i == n - 1;
				switch (s)
				{
					case StretchVectorEnum.Yes:
						stretch[i] = true;
						break;
					case StretchVectorEnum.IfLastOnPage:
						stretch[i] = last;
						break;
					case StretchVectorEnum.Default:
						stretch[i] = tableStretch == StretchTableEnum.AllVectors || (tableStretch == StretchTableEnum.LastVectorOnPage && last);
						break;
				}
				if (stretch[i])
					count++;
			}
			for (int i = 0; i < n && count > 0; i++)
			{
				if (stretch[i])
					_colsSizes[i] += extra / count;
			}
		}

		/// <summary>
		/// Lays the cells out: the columns are sized for the inner width, each cell gets the width of
		/// its columns and measures its height, the rows take the height of their tallest cells and
		/// the cells are stretched to their rows.
		/// </summary>
		private double ResolveCells(double innerWidth)
		{
			ResolveColumns(innerWidth);
			int rowCount = RowsOrdinals.Length;
			double[] rows = new double[rowCount];
			bool[] fixedRows = new bool[rowCount];
			for (int i = 0; i < rowCount; i++)
			{
				TableRow row = Rows.FindRow(RowsOrdinals[i]);
				double h = row == null ? -1 : CalcVectorSize(row.Height);
				fixedRows[i] = h >= 0;
				rows[i] = Math.Max(0, h);
			}

			List<RenderFragment> cells = new List<RenderFragment>();
			List<int[]> spans = new List<int[]>();
			if (HasChildren)
			{
				foreach (RenderFragment rf in Children)
				{
					TableCell tc = rf.RenderObject.TableCellInt;
					if (tc == null)
						continue;
					int c0, c1, r0, r1;
					IndexesOfNumbersRange(ColsOrdinals, tc.Col, tc.LastCol, out c0, out c1);
					IndexesOfNumbersRange(RowsOrdinals, tc.Row, tc.LastRow, out r0, out r1);
					if (c0 == -1 || r0 == -1)
						continue;
					double w = 0;
					for (int i = c0; i <= c1; i++)
						w += _colsSizes[i];
					FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
					if (!ri.HasDim(RefDim.Width))
						ri.SetDim(RefDim.Width, w);
					rf.ResolveChildrenLayout();
					cells.Add(rf);
					spans.Add(new int[] { c0, c1, r0, r1 });
				}
			}

			// Rows that are not fixed take the height of their tallest single-row cell, then a cell
			// spanning rows taller than them adds the rest to the last of its rows.
			for (int pass = 0; pass < 2; pass++)
			{
				for (int k = 0; k < cells.Count; k++)
				{
					int[] s = spans[k];
					bool single = s[2] == s[3];
					if (single != (pass == 0))
						continue;
					double h = cells[k].RenderObject.ResolvedInfo.Height;
					double have = 0;
					for (int i = s[2]; i <= s[3]; i++)
						have += rows[i];
					if (Document.FC.G(h, have) && !fixedRows[s[3]])
						rows[s[3]] += h - have;
				}
			}
			_rowsSizes = rows;

			for (int k = 0; k < cells.Count; k++)
			{
				int[] s = spans[k];
				double x = 0, y = 0, h = 0;
				for (int i = 0; i < s[0]; i++)
					x += _colsSizes[i];
				for (int i = 0; i < s[2]; i++)
					y += rows[i];
				for (int i = s[2]; i <= s[3]; i++)
					h += rows[i];
				FragmentResolvedInfo ri = cells[k].RenderObject.ResolvedInfo;
				ri.SetDim(RefDim.Height, h);
				ri.SetDim(RefDim.RelLeft, x);
				ri.SetDim(RefDim.RelTop, y);
			}

			double total = 0;
			foreach (double h in rows)
				total += h;
			return total;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveChildrenLayout(LengthBase width, LengthBase height)
		{
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			ResolveLength(RefDim.Width, width);
			double innerWidth = info.Width - info.LeftOffset - info.RightOffset;
			double contentHeight = ResolveCells(innerWidth);
			if (!info.HasDim(RefDim.Height))
			{
				if (height.IsAuto)
					info.SetDim(RefDim.Height, contentHeight + info.TopOffset + info.BottomOffset);
				else
					ResolveLength(RefDim.Height, height);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoWidth(double height, ref double width)
		{
			double w = 0;
			foreach (int ordinal in ColsOrdinals)
			{
				TableCol col = Cols.FindCol(ordinal);
				if (col != null)
					w += Math.Max(0, CalcVectorSize(col.Width));
			}
			width = w;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoHeight(double width, ref double height)
		{
			height = ResolveCells(width);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoSize(ref double width, ref double height)
		{
			GetContentAutoWidth(0, ref width);
			height = ResolveCells(width);
		}

		#endregion

		#region Splitting

		protected override SplitParams CreateSplitParams()
		{
			return new TableSplitParams();
		}

		/// <summary>
		/// Gets how many of the first rows of this fragment are page header rows of the table
		/// (rows of a row group whose <see cref="TableVectorGroup.PageHeader"/> is set).
		/// </summary>
		private int GetHeaderCount(bool vert)
		{
			int[] ordinals = vert ? RowsOrdinals : ColsOrdinals;
			TableVectorGroupCollection groups = vert ? RenderObject.RowGroups : RenderObject.ColGroups;
			int count = 0;
			foreach (TableVectorGroup g in groups)
			{
				if (!g.PageHeader || g.Position != (ordinals.Length > 0 ? ordinals[0] : -1))
					continue;
				while (count < ordinals.Length && ordinals[count] >= g.Position && ordinals[count] <= g.LastPosition)
					count++;
				break;
			}
			return count;
		}

		protected override SplitParams InitializeSplitParams(bool splitVert, SplitPos pos, SplitContext splitContext)
		{
			TableSplitParams p = (TableSplitParams)base.InitializeSplitParams(splitVert, pos, splitContext);
			int headerCount = GetHeaderCount(splitVert);
			double[] sizes = splitVert ? RowsSizes : ColsSizes;
			double header = 0;
			for (int i = 0; i < headerCount && i < sizes.Length; i++)
				header += sizes[i];
			// The header is repeated only when something follows it.
			if (headerCount > 0 && headerCount < sizes.Length)
				p.ReprintHeaderSize = header;
			return p;
		}

		private bool FindSplitPosContent(SplitParams p, bool vert)
		{
			double[] sizes = vert ? RowsSizes : ColsSizes;
			SplitBehaviorEnum behavior = vert ? RenderObject.RowsSplitBehavior : RenderObject.ColsSplitBehavior;
			int headerCount = p.ReprintHeaderSize > 0 ? GetHeaderCount(vert) : 0;
			double pos = 0;
			int i = 0;
			for (; i < sizes.Length; i++)
			{
				if (Document.FC.G(pos + sizes[i], p.ContentRealSplitPos))
					break;
				pos += sizes[i];
			}
			if (i >= sizes.Length)
				return true;
			// At least one row after the headers has to stay on this part; a row taller than the
			// whole part is cut when the rows may split.
			if (i <= headerCount)
			{
				if (behavior == SplitBehaviorEnum.Never && i < sizes.Length)
					return false;
				TableSplitParams tp0 = p as TableSplitParams;
				if (tp0 != null)
				{
					tp0.SplitVectorIndex = i;
					tp0.SplitPosWithinVector = p.ContentRealSplitPos - pos;
				}
				return true;
			}
			if (Document.FC.LEQ(pos, 0))
				return false;
			p.ContentRealSplitPos = pos;
			TableSplitParams tp = p as TableSplitParams;
			if (tp != null)
			{
				tp.SplitVectorIndex = i;
				tp.SplitPosWithinVector = 0;
			}
			return true;
		}

		protected override bool FindVertSplitPosContent(SplitParams p)
		{
			return FindSplitPosContent(p, true);
		}

		protected override bool FindHorzSplitPosContent(SplitParams p)
		{
			return FindSplitPosContent(p, false);
		}

		/// <summary>
		/// Gives the rows (columns) before the split to the new fragment and keeps the rest, with the
		/// page header rows repeated first.
		/// </summary>
		private void SplitVectors(RenderTableFragment newFragment, SplitParams p, bool vert)
		{
			int[] ordinals = vert ? RowsOrdinals : ColsOrdinals;
			double[] sizes = vert ? RowsSizes : ColsSizes;
			int headerCount = p.ReprintHeaderSize > 0 ? GetHeaderCount(vert) : 0;
			int split = 0;
			double pos = 0;
			while (split < sizes.Length && Document.FC.LEQ(pos + sizes[split], p.ContentRealSplitPos))
			{
				pos += sizes[split];
				split++;
			}
			int[] firstOrd = new int[split];
			double[] firstSizes = new double[split];
			Array.Copy(ordinals, firstOrd, split);
			Array.Copy(sizes, firstSizes, split);
			int restCount = ordinals.Length - split;
			int[] restOrd = new int[headerCount + restCount];
			double[] restSizes = new double[headerCount + restCount];
			Array.Copy(ordinals, 0, restOrd, 0, headerCount);
			Array.Copy(sizes, 0, restSizes, 0, headerCount);
			Array.Copy(ordinals, split, restOrd, headerCount, restCount);
			Array.Copy(sizes, split, restSizes, headerCount, restCount);

			newFragment._rowsOrdinals = vert ? firstOrd : Copy(RowsOrdinals);
			newFragment._rowsSizes = vert ? firstSizes : Copy(RowsSizes);
			newFragment._colsOrdinals = vert ? Copy(ColsOrdinals) : firstOrd;
			newFragment._colsSizes = vert ? Copy(ColsSizes) : firstSizes;
			if (vert)
			{
				_rowsOrdinals = restOrd;
				_rowsSizes = restSizes;
			}
			else
			{
				_colsOrdinals = restOrd;
				_colsSizes = restSizes;
			}
		}

		protected override void Split(RenderFragment newFragment, SplitParams p)
		{
			RenderTableFragment tf = (RenderTableFragment)newFragment;
			int headerCount = p.ReprintHeaderSize > 0 ? GetHeaderCount(p.SplitVert) : 0;
			SplitVectors(tf, p, p.SplitVert);
			base.Split(newFragment, p);

			// The cells of the header rows went to the first part; copies of them head this part.
			if (headerCount > 0 && tf.HasChildren)
			{
				int[] ordinals = p.SplitVert ? RowsOrdinals : ColsOrdinals;
				int first = ordinals[0], last = ordinals[headerCount - 1];
				foreach (RenderFragment rf in tf.Children)
				{
					TableCell tc = rf.RenderObject.TableCellInt;
					if (tc == null)
						continue;
					int start = p.SplitVert ? tc.Row : tc.Col;
					if (start < first || start > last)
						continue;
					RenderFragment copy = rf.Clone();
					copy.ParentInt = this;
					Children.Add(copy);
				}
			}
		}

		#endregion

		#region Drawing

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DrawChildren(Graphics graphics, DrawParams dp)
		{
			// The cells are drawn by InternalDraw, between the backgrounds and the grid lines.
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
		{
			DrawTableFragment(graphics.DpiX, graphics.DpiY, drawParams,
				delegate(object cookie, Rectangle rc, Style style, IScriptContext context)
				{
					FillRect(graphics, rc, style, context);
				},
				delegate(object cookie, RenderFragment rf, Rectangle drawRc, Rectangle clipRc, bool renderInputControls, bool renderChildren, bool writeMetafileComments)
				{
					rf.Draw(graphics, drawRc, clipRc, renderInputControls, renderChildren, writeMetafileComments);
				},
				delegate(object cookie, Point p1, Point p2, LineDef lineDef, float lineWidth)
				{
					lineDef.DrawLine(graphics, lineWidth, p1.X, p1.Y, p2.X, p2.Y);
				},
				delegate(object cookie, Rectangle rc, LineDef lineDef, float lineWidth)
				{
					lineDef.DrawRectangle(graphics, lineWidth, rc.X, rc.Y, rc.Width, rc.Height);
				},
				null);
		}

		/// <summary>
		/// Gets the column and row index ranges (in this fragment) of the cells shown: first
		/// column, last column, first row, last row.
		/// </summary>
		private List<int[]> GetCellSpans()
		{
			List<int[]> spans = new List<int[]>();
			if (!HasChildren)
				return spans;
			foreach (RenderFragment rf in Children)
			{
				TableCell tc = rf.RenderObject.TableCellInt;
				if (tc == null || (tc.SpanCols <= 1 && tc.SpanRows <= 1))
					continue;
				int c0, c1, r0, r1;
				IndexesOfNumbersRange(ColsOrdinals, tc.Col, tc.LastCol, out c0, out c1);
				IndexesOfNumbersRange(RowsOrdinals, tc.Row, tc.LastRow, out r0, out r1);
				if (c0 != -1 && r0 != -1)
					spans.Add(new int[] { c0, c1, r0, r1 });
			}
			return spans;
		}

		/// <summary>
		/// Draws the inner grid line before column (row) <paramref name="index"/>, leaving out the
		/// parts that cross a cell spanning that line.
		/// </summary>
		private static void DrawInnerLine(object cookie, DrawLineCallback drawLine, LineDef line, float width, List<int[]> spans,
			int index, bool vert, int pos, int[] cross)
		{
			int start = -1;
			for (int k = 0; k <= cross.Length - 1; k++)
			{
				bool covered = false;
				if (k < cross.Length - 1)
				{
					foreach (int[] s in spans)
					{
						int lo = vert ? s[0] : s[2], hi = vert ? s[1] : s[3];
						int clo = vert ? s[2] : s[0], chi = vert ? s[3] : s[1];
						if (lo < index && index <= hi && clo <= k && k <= chi)
						{
							covered = true;
							break;
						}
					}
				}
				bool end = covered || k == cross.Length - 1;
				if (!end && start == -1)
					start = k;
				if (end && start != -1)
				{
					if (vert)
						drawLine(cookie, new Point(pos, cross[start]), new Point(pos, cross[k]), line, width);
					else
						drawLine(cookie, new Point(cross[start], pos), new Point(cross[k], pos), line, width);
					start = -1;
				}
			}
		}

		private float GetLineWidthPx(LineDef line, float dpi)
		{
			LengthAbs la = line.Width.AsUnit as LengthAbs;
			if (la == null)
				return 1;
			return Math.Max(1, Document.FromRU(Document.GetLengthAbsValue(la, RenderObject.Style, this), dpi, false));
		}

		private static bool IsVisible(LineDef line)
		{
			return line != null && !line.IsEmpty();
		}

		/// <summary>
		/// Draws the table part of the fragment through callbacks (so that the output can be a
		/// graphics or another writer): the backgrounds of the rows and columns, the cells, the
		/// inner grid lines and the outer grid rectangle.
		/// </summary>
		internal void DrawTableFragment(float dpiX, float dpiY, DrawParams dp,
			FillRectangleCallback fillRectangle, DrawCellCallback drawCell, DrawLineCallback drawLine, DrawRectangleCallback drawRectangle,
			object cookie)
		{
			Rectangle inner = dp.InnerPx;
			int[] xs = new int[ColsOrdinals.Length + 1];
			int[] ys = new int[RowsOrdinals.Length + 1];
			double pos = 0;
			xs[0] = inner.Left;
			for (int i = 0; i < ColsSizes.Length; i++)
			{
				pos += ColsSizes[i];
				xs[i + 1] = inner.Left + Document.FromRU(pos, dpiX, false);
			}
			pos = 0;
			ys[0] = inner.Top;
			for (int i = 0; i < RowsSizes.Length; i++)
			{
				pos += RowsSizes[i];
				ys[i + 1] = inner.Top + Document.FromRU(pos, dpiY, false);
			}
			int right = xs[xs.Length - 1], bottom = ys[ys.Length - 1];

			// Backgrounds of the rows and columns that have a style.
			if (fillRectangle != null)
			{
				for (int i = 0; i < ColsOrdinals.Length; i++)
				{
					TableCol col = Cols.FindCol(ColsOrdinals[i]);
					if (col != null && col.HasStyle)
						fillRectangle(cookie, Rectangle.FromLTRB(xs[i], inner.Top, xs[i + 1], bottom), col.Style, col);
				}
				for (int i = 0; i < RowsOrdinals.Length; i++)
				{
					TableRow row = Rows.FindRow(RowsOrdinals[i]);
					if (row != null && row.HasStyle)
						fillRectangle(cookie, Rectangle.FromLTRB(inner.Left, ys[i], right, ys[i + 1]), row.Style, row);
				}
			}

			// Cells.
			if (drawCell != null && HasChildren && dp.RenderChildren && dp.ChildrenVisible)
			{
				foreach (RenderFragment rf in Children)
				{
					Rectangle r = Document.FromRU(rf.Bounds, dpiX, dpiY, false);
					r.Offset(inner.Left, inner.Top);
					if (r.IntersectsWith(dp.ChildrenClip) || !RenderObject.Clip)
						drawCell(cookie, rf, r, dp.ChildrenClip, dp.RenderInputControls, dp.RenderChildren, dp.WriteMetafileComments);
				}
			}

			// Grid lines.
			if (drawLine != null)
			{
				Style style = RenderObject.Style;
				List<int[]> spans = GetCellSpans();
				LineDef vert = style.GetGridLineVert(this);
				if (IsVisible(vert))
				{
					float w = GetLineWidthPx(vert, dpiX);
					for (int i = 1; i < xs.Length - 1; i++)
						DrawInnerLine(cookie, drawLine, vert, w, spans, i, true, xs[i], ys);
				}
				LineDef horz = style.GetGridLineHorz(this);
				if (IsVisible(horz))
				{
					float w = GetLineWidthPx(horz, dpiY);
					for (int i = 1; i < ys.Length - 1; i++)
						DrawInnerLine(cookie, drawLine, horz, w, spans, i, false, ys[i], xs);
				}
				LineDef left = style.GetGridLineLeft(this), top = style.GetGridLineTop(this),
					rightLine = style.GetGridLineRight(this), bottomLine = style.GetGridLineBottom(this);
				bool same = IsVisible(left) && left.Equals(top) && left.Equals(rightLine) && left.Equals(bottomLine);
				if (same && drawRectangle != null)
					drawRectangle(cookie, Rectangle.FromLTRB(inner.Left, inner.Top, right, bottom), left, GetLineWidthPx(left, dpiX));
				else
				{
					if (IsVisible(left))
						drawLine(cookie, new Point(inner.Left, inner.Top), new Point(inner.Left, bottom), left, GetLineWidthPx(left, dpiX));
					if (IsVisible(rightLine))
						drawLine(cookie, new Point(right, inner.Top), new Point(right, bottom), rightLine, GetLineWidthPx(rightLine, dpiX));
					if (IsVisible(top))
						drawLine(cookie, new Point(inner.Left, inner.Top), new Point(right, inner.Top), top, GetLineWidthPx(top, dpiY));
					if (IsVisible(bottomLine))
						drawLine(cookie, new Point(inner.Left, bottom), new Point(right, bottom), bottomLine, GetLineWidthPx(bottomLine, dpiY));
				}
			}
		}

		#endregion
	}
}
