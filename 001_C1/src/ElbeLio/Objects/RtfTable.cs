/*
 * Models an RTF table as a collection of rows of cells and moves it between RtfReader and
 * RtfWriter form. After the rows are read, AfterRead rebuilds a uniform grid. It collects the
 * distinct cell right edges, pads short rows, turns cells that span several edges into horizontal
 * merges, and attaches vertical-merge continuations to the visible cell above them. A table inside
 * a cell is read by NestedRead and written by NestedWrite; the nesttableprops and nonesttables
 * groups that NestedWrite emits are what NestedRead stops on or skips. BeforeWrite registers a
 * named style with the document once, and XML I/O and text reading do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;

namespace C1.ElbeLio.Objects
{
  #region RtfTable

  internal class RtfTable : RtfDiagonalObject, IDocumentContent
  {
    #region Private class variable declarations

    private RtfRowCollection _rows;
    private RtfTableStyle _style;
    private ContentAlignment _align;
    private bool _cellsFitPage;
    private bool _contentMerge;
    /// <summary>
    /// Set to -1 by Init. Nothing in this class reads it.
    /// </summary>
    private int _lastHeaderRow;
    /// <summary>
    /// Set by the public constructor and by AfterRead, which also counts right edges. An
    /// internal-constructed table keeps 0 until AfterRead runs.
    /// </summary>
    private int _columnCount;
    private float _indent;

    private float _width;
    private List<float> _widths;
    #endregion

    #region Constructor
    /// <summary>
    /// Init runs before _rows is created, which is harmless because Init does not touch _rows.
    /// _rows must be assigned before the loop, since each new row is given the collection through
    /// the Rows getter.
    /// </summary>
    public RtfTable(int rows, int cols)
    {
      
      Init();
      _rows = new RtfRowCollection(this);
      for (int i = 0; i < rows; i++)
      {
        _rows.Add(new RtfRow(Rows, cols));
      }
      _columnCount = cols;
    }
    /// <summary>
    /// Owned form used while reading. The column count stays 0 here and is derived later by
    /// AfterRead.
    /// </summary>
    internal RtfTable(RtfObject owner): base(owner)
    {
      _rows = new RtfRowCollection(this);
      Init();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Resets only the width list, the fit-page flag and the header-row marker. Reset calls it
    /// again, but style, alignment, column count and indent are left as they are.
    /// </summary>
    private void Init()
    {
      _widths = new List<float>();
      _cellsFitPage = false;
      _lastHeaderRow = -1;
    }

    public bool IsCellsFitPage
    {
      get { return _cellsFitPage; }
      set { _cellsFitPage = value; }
    }
    public bool IsContentMerge
    {
      get { return _contentMerge; }
      set { _contentMerge = value; }
    }
    public int LastHeaderRow
    {
      get { return _lastHeaderRow; }
      set { _lastHeaderRow = value; }
    }
    public int ColumnCount
    {
      get { return _columnCount; }
      internal set { _columnCount = value; }
    }
    public RtfRowCollection Rows
    {
      get { return _rows; }
    }
    /// <summary>
    /// Returns null rather than throwing when row or col is at or past the end of the rows or of
    /// that row's cells. A short row therefore yields null for its missing columns.
    /// </summary>
    public RtfCell this[int row, int col]
    {
      get
      {
        return (row < _rows.Count && col < _rows[row].Cells.Count) ? _rows[row].Cells[col] : null;
      }
    }

    public RtfTableStyle Style
    {
      get { return _style; }
      set { _style = value; }
    }
    public ContentAlignment Alignment
    {
      get { return _align; }
      set { _align = value; }
    }


    internal float Width { get { return _width; } set { _width = value; } }
    internal List<float> Widths { get { return _widths; } }
    internal float Indent { get { return _indent; } set { _indent = value; } }

    /// <summary>
    /// One plus the RtfTable owners that GetCountOwners reports.
    /// </summary>
    internal int NestedLevel
    {
      get
      {
        return 1 + GetCountOwners(typeof(RtfTable));
      }
    }
    #endregion

    #region Reading Override methods

    /// <summary>
    /// Row parsing must finish before AfterRead, which needs every row's cells to build the column
    /// grid.
    /// </summary>
    internal override void Read(RtfReader reader)
    {
      _rows.Read(reader);
      AfterRead();
    }
    #endregion

    internal override void Write(RtfWriter writer)
    {
      writer.WriteStartGroup();
      // A table without a CellOwner writes its rows directly. A table inside a cell uses the
      // nested form instead.
      if (CellOwner == null)
        _rows.Write(writer);
      else
        NestedWrite(writer);
      writer.WriteEndGroup();
    }

    #region XML I/O

    internal override void Read(XmlReader reader)
    {
    }

    internal override void Write(XmlWriter writer)
    {
    }
    #endregion

    #region Text read/write
    internal override void Read(TextReader reader)
    {
    }

    internal override void Write(TextWriter writer)
    {
      _rows.Write(writer);
    }
    #endregion

    public override bool IsEmpty
    {
      get { return _rows == null || _rows.Count == 0; }
    }

    #region IRtfContent Members

    internal override void Reset()
    {
      base.Reset();
      _rows.Clear();
      Init();
    }
    #endregion

    /// <summary>
    /// Adds the style to the document only if it has a name and is not already present, so writing
    /// the same table twice registers it once. The style is prepared before it is added, and rows
    /// are prepared before the base class.
    /// </summary>
    internal override void BeforeWrite(ElbeLioDocument document)
    {
      if (_style != null && !string.IsNullOrEmpty(_style.Name) && !document.Inner.Styles.Contains(_style))
      {
        _style.BeforeWrite(document);
        document.Inner.Styles.Add(_style);
      }
      _rows.BeforeWrite(document);
      base.BeforeWrite(document);
    }

    /// <summary>
    /// Example: right edges 100, 200 and 300 with tolerance 0.25 give three grid columns. A row
    /// whose single cell ends at 300 gets two blank cells inserted after it and is merged across
    /// three columns.
    /// </summary>
    internal void AfterRead()
    {
      List<float> rights = new List<float>();
      float tolerance = 0.25f;
      int count = _rows.Count;
      int maxColumns = 0;

      // Determine initial column count and right boundaries
      for (int i = 0; i < count; i++)
      {
        int colCount = _rows[i].Cells.Count;
        maxColumns = Math.Max(maxColumns, colCount);

        for (int j = 0; j < colCount; j++)
        {
          RtfCell cell = _rows[i].Cells[j];
          if (cell.ReadMerge != RtfMergeCellType.HorizontalFirst)
          {
            bool exists = false;
            // Edges within 0.25 of one already collected count as the same column boundary. Cells
            // marked HorizontalFirst contribute no edge.
            foreach (float right in rights)
            {
              if (Math.Abs(right - cell.RightInternal) < tolerance)
              {
                exists = true;
                break;
              }
            }
            if (!exists)
              rights.Add(cell.RightInternal);
          }
        }
      }
      // After sorting, index i of rights is the right edge of grid column i. The column count is
      // the larger of the widest row and the number of distinct edges.
      rights.Sort();
      // Set grid column count
      _columnCount = maxColumns = Math.Max(maxColumns, rights.Count);

      //if some cells boundaries are absent.
      while (rights.Count < maxColumns)
        rights.Add(rights[rights.Count - 1]);

      // Slightly correct rights & widths of cells; normalize merged cells ( removes "VMerge internalExtra" cells) writing calculated right
      for (int rowIndex = 0; rowIndex < count; rowIndex++)
      {
        RtfRow curRow = _rows[rowIndex];

        // Add missing trailing cells, after the last column the row's last cell reaches (a
        // spanning cell reaches more than one)
        int last = curRow.Cells.Count > 0 ? rights.FindIndex(r => Math.Abs(r - curRow.Cells[curRow.Cells.Count - 1].RightInternal) < tolerance) : -1;
        // Example: rights 100, 200 and 300 and a two-cell row ending at 200 give last = 1. The
        // loop starts at max(2, 2) = 2 and appends one cell with right 300 and width 300 - 200 =
        // 100.
        for (int i = Math.Max(_rows[rowIndex].Cells.Count, last + 1); i < maxColumns; i++)
        {
          RtfCell newCell = new RtfCell(curRow.Cells);
          newCell.RightInternal = rights[i];
          newCell.WidthInternal = newCell.RightInternal - rights[i - 1];
          curRow.Cells.Add(newCell);
        }

        for (int columnIndex = 0; columnIndex < maxColumns; columnIndex++)
        {
          RtfCell curCell = curRow.Cells[columnIndex];
          RtfMergeCellType merge = curCell.ReadMerge;

          if (curCell.IsVisible)
          {
            // Spanned cells: continues if right matches. We insert "spaned" cells that are not fit inside spanning cell width
            int colIndex = columnIndex;
            // Walks forward from this column to the first grid edge that matches the cell's right.
            // Each blank cell inserted after it fills a covered column.
            for (; colIndex < rights.Count
              && Math.Abs(rights[colIndex] - curCell.RightInternal) >= tolerance; colIndex++)
              ElbeLioDocument.RtfTest(colIndex < maxColumns);

            for (int i = columnIndex; i < colIndex; i++)
              curRow.Cells.Insert(columnIndex + 1, new RtfCell(curRow.Cells));

            int merged = colIndex - columnIndex + 1;
            curCell.SetMerged(1, merged);

            if (merged > 1)
            {
              float sumSpace = curRow.LeftCellSpacing + curRow.RightCellSpacing;

              // Splits the spanning width evenly after removing the inner spacing. Example: width
              // 300, left and right spacing 10 each, merged 3 gives (300 - 20 * 2) / 3 = 86.67 for
              // each of the three cells.
              float width = (curCell.WidthInternal - sumSpace * (merged - 1)) / merged;
              for (int i = 0; i < merged; i++)
                curRow.Cells[columnIndex + i].WidthInternal = width;
            }
          }
          // vertical previous. Link to last not removed cell, i.e. removes cells, that have master.
          if (merge == RtfMergeCellType.VerticalPrevious)
          {
            // Climbs to the nearest visible cell above in this column. Example: rowIndex 3 with a
            // hidden cell in row 2 and a visible one in row 1 gives deep 2, so row 1's cell spans
            // 3 rows. Rows are processed top-down, so the lowest continuation sets the final span.
            int deep = 1;
            for (; !_rows[rowIndex - deep].Cells[columnIndex].IsVisible; deep++)
              ElbeLioDocument.RtfTest(deep < rowIndex);

            RtfCell master = _rows[rowIndex - deep].Cells[columnIndex];
            ElbeLioDocument.RtfTest(curCell.MergedColumns == master.MergedColumns);
            master.SetMerged(deep + 1, master.MergedColumns);
          }
        }

        // The largest number of other cells in the row whose width is within tolerance of some one
        // cell's width.
        int maxSimilarColIndex = 0;

        // First, we count max number of columns that have similar widths in the row
        for (int colIndex = 0; colIndex < maxColumns; colIndex++)
        {
          float colWidth = curRow.Cells[colIndex].WidthInternal;

          int similarWidth = 0;
          for (int colIndex2 = 0; colIndex2 < maxColumns; colIndex2++)
          {
            if (colIndex2 != colIndex && (Math.Abs(colWidth - curRow.Cells[colIndex2].WidthInternal) < tolerance))
              similarWidth++;
          }

          maxSimilarColIndex = Math.Max(similarWidth, maxSimilarColIndex);
        }

        for (int colIndex = 0; colIndex < maxColumns; colIndex++)
        {
          RtfCell curCell = curRow.Cells[colIndex];
          float colWidth = curCell.WidthInternal;

          int similarWidth = 0; int fixedWidth = 0;
          for (int colIndex2 = 0; colIndex2 < maxColumns; colIndex2++)
          {
            if (colIndex2 != colIndex)
            {
              if (curRow.Cells[colIndex2].IsFixedWidth)
                fixedWidth++;
              else if ((Math.Abs(colWidth - curRow.Cells[colIndex2].WidthInternal) < tolerance))
                similarWidth++;
            }
          }

          // Only widths that differ from the row's most common width get an explicit Width.
          // Example: widths 100, 100, 100 and 50 with none fixed give maxSimilar 2. The three 100s
          // have similar 2, which fails both 0 and less than 2, so they stay unset; the 50 has
          // similar 0 and receives Width 50. No width is set when every other cell is fixed.
          if (similarWidth <= maxColumns / 2 && fixedWidth != maxColumns - 1)
          {
            // Only unique and or equal to maximum similar columns are set width
            if (similarWidth == 0 || similarWidth < maxSimilarColIndex)
              curCell.Width = colWidth;
          }
        }
      }
    }


    /// <summary>
    /// Reads nested rows until a token shows the nested table has ended. It returns early whenever
    /// the reader runs out.
    /// </summary>
    internal void NestedRead(RtfReader reader)
    {
      int depth = reader.Depth;
      do
      {
        RtfRow row = new RtfRow(_rows);

        bool reading = true;
        for (int maxDepth = int.MaxValue; reading; )
        {
          // Skips nestrow markers, groups and spaces, and anything at or below the depth of an
          // open nonesttables group.
          if (reader.Name == "nestrow" || reader.Depth >= maxDepth || reader.IsGroupOrSpace)
          {
            if (!reader.Read(false))
              return;
            continue;
          }

          // NestedWrite puts a plain-paragraph copy inside nonesttables. Recording its depth makes
          // the loop skip that content until a shallower token appears.
          if (reader.Name == "nonesttables")
          {
            maxDepth = reader.Depth;
            if (!reader.Read(false))
              return;
            continue;
          }

          int position = reader.Position;
          maxDepth = int.MaxValue;

          RtfCell cell = new RtfCell(row.Cells);
          cell.ReadContent(reader);

          if (reader.ElementType == RtfElementType.NameAttribure)
          {
            switch (reader.Name)
            {
              case "row":
              case "trowd":
                reading = false;
                continue;
              case "nesttableprops":
#pragma warning disable
                // Consumes the run of nesttableprops and trowd names that opens the row
                // properties. Repeat then leaves the first other token for row.Read.
                do
                {
                  reader.Read(false);
                } while (reader.Name == "nesttableprops" || reader.Name == "trowd");
#pragma warning restore
                reader.Repeat();
                reading = false;
                break;
              case "nestcell":
                row.Cells.Add(cell);
                reader.Read(false);
                break;
              case "cell":
                // An outer-level cell terminator means this nested table is over. The reader is
                // moved back to where this cell's content began, so the enclosing cell can read
                // it.
                reader.SetPosition(position); // set to the finish for cells (i.e. in the beginning of right backward cell)
                return;
              default:
                // Having risen above the starting depth means the enclosing group closed, which
                // ends the nested table.
                if (reader.Depth < depth)
                  return;
                break;
            }
          }
        }

        int complete = row.CompleteCells;

        row.Read(reader);
        // A row is kept only if at least one of its cells was completed by a nestcell.
        if (complete > 0) // do not add non nested rows
          _rows.Add(row);

        if (!reader.Read(false))
          return;
      }
      while (reader.IsSpace || reader.IsClosedGroup || (reader.Name == "trowd" || reader.Name == "nestrow"));

      reader.Repeat();
    }

    private void NestedWrite(RtfWriter writer)
    {
      for (int r = 0; r < _rows.Count; r++)
      {
        RtfRow row = _rows[r];
        // Steps by the merged column count, taken from the master cell when this cell is hidden
        // and never less than 1. Example: a visible cell merged across 3 columns moves c from 0 to
        // 3, skipping the two covered cells.
        for (int c = 0; c < row.Cells.Count; )
        {
          RtfCell cell = row.Cells[c];
          cell.WriteContent(writer);
          if (!cell.IsVisible)
            cell = cell.MergedCell;
          c += Math.Max(cell.MergedColumns, 1);
        }
        // Row properties go in a nesttableprops group after the cell contents, followed by a
        // nonesttables paragraph group. NestedRead expects this order.
        writer.WriteStartSpecificGroup();
        writer.WriteName("nesttableprops");
        row.Write(writer);
        writer.WriteEndGroup();

        writer.WriteStartGroup();
        writer.WriteName("nonesttables");
        writer.WriteName("par");
        writer.WriteEndGroup();
      }

      RtfInnerContent parInner = Owner as RtfInnerContent;
      // Only when this table is the last item in its owner does it reopen the cell paragraph with
      // pard and intbl. itap is added only at depths above 1.
      if (parInner != null && parInner.GetNext(this) == null)
      {
        writer.WriteName("pard");
        writer.WriteName("intbl");
        int level = Owner.GetCountOwners(typeof(RtfCell));
        if (level > 1)
          writer.WriteNumber("itap", level);
        writer.WriteSpace();
      }
    }
  }
 #endregion
}
