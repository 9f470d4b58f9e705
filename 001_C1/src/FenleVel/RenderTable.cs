using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;

using C1.FenleVel.DataBinding;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents a table in <see cref="TelviLor"/>.
    /// </summary>
    public class RenderTable : RenderObject
    {
        //------------------------------------------------------

        #region internal constants

        internal const int c_flgVertPageHeaderOnFirstPage   = 0x0010;
        internal const int c_flgHorzPageHeaderOnFirstPage   = 0x0020;
        internal const int c_flgVertPageFooterOnLastPage    = 0x0040;
        internal const int c_flgHorzPageFooterOnLastPage    = 0x0080;
        internal const int c_flgRepeatGridLinesVert         = 0x0100;
        internal const int c_flgRepeatGridLinesHorz         = 0x0200;
        internal const int c_flgRowsCanSplit                = 0x0400;
        internal const int c_flgColsCanSplit                = 0x0800;
        internal const int c_flgMaxRenderTable              = 0x1000;

        internal const StretchTableEnum c_DefStretchColumns = StretchTableEnum.None;
        internal const StretchTableEnum c_DefStretchRows    = StretchTableEnum.None;

        internal const TableSizingModeEnum c_DefRowSizingMode    = TableSizingModeEnum.Default;
        internal const TableSizingModeEnum c_DefColumnSizingMode = TableSizingModeEnum.Default;

        internal const SplitBehaviorEnum c_DefRowsSplitBehavior = SplitBehaviorEnum.Never;
        internal const SplitBehaviorEnum c_DefColsSplitBehavior = SplitBehaviorEnum.Never;

        #endregion internal constants

        //--------------------------------------------------------
        #region Properties

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        private const int c_pidCellStyle  = 1001;
        private const int c_pidRows         = 1002;
        private const int c_pidCols         = 1003;
        private const int c_pidCells        = 1004;
        private const int c_pidRowGroups    = 1005;
        private const int c_pidColGroups    = 1006;
        private const int c_pidUserCellGroups = 1007;
        private const int c_pidStretchColumns = 1008;
        private const int c_pidStretchRows    = 1009;
        private const int c_pidRowSizingMode  = 1010;
        private const int c_pidColumnSizingMode = 1011;
        private const int c_pidSuppressReresolvingHorz = 1012;
        private const int c_pidRowsSplitBehavior = 1013;
        private const int c_pidColsSplitBehavior = 1014;

        #endregion Properties

        //------------------------------------------------------
        #region Members

        [C1ReferenceDest, C1TypeSerialization(C1TypeSerializationEnum.None), XmlElement("CellStyle")]
        private Style _cellStyle;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("Rows"), C1CollectionSerialization(false, true)]
        private TableRowCollection _rows;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("Cols"), C1CollectionSerialization(false, true)]
        private TableColCollection _cols;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("Cells"), C1CollectionSerialization(false, true)]
        private TableCellCollection _cells;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("RowGroups"), C1CollectionSerialization(false, true)]
        private TableVectorGroupCollection _rowGroups;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("ColGroups"), C1CollectionSerialization(false, true)]
        private TableVectorGroupCollection _colGroups;

        [C1TypeSerialization(C1TypeSerializationEnum.Content), XmlElement("UserGroups"), C1CollectionSerialization(false, true)]
        private UserCellGroupCollection _userCellGroups;

        [XmlAttribute("Stretch"), DefaultValue(StretchTableEnum.None)]
        private StretchTableEnum _stretchColumns;

        [XmlAttribute("StretchRows"), DefaultValue(StretchTableEnum.None)]
        private StretchTableEnum _stretchRows;

        [XmlAttribute("RowSizingMode"), DefaultValue(TableSizingModeEnum.Default)]
        private TableSizingModeEnum _rowSizingMode;

        [XmlAttribute("ColumnSizingMode"), DefaultValue(TableSizingModeEnum.Default)]
        private TableSizingModeEnum _columnSizingMode;

        [XmlAttribute("SuppressReresolvingHorz"), DefaultValue(false)]
        private bool _suppressReresolvingHorz;

        [XmlAttribute("RowsSplitBehavior"), DefaultValue(SplitBehaviorEnum.Never)]
        private SplitBehaviorEnum _rowsSplitBehavior;

        [XmlAttribute("ColsSplitBehavior"), DefaultValue(SplitBehaviorEnum.Never)]
        private SplitBehaviorEnum _colsSplitBehavior;

        #endregion Members

        //------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTable"/> class.
        /// </summary>
        public RenderTable() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTable"/> class.
        /// </summary>
        /// <param name="rowCount">Number of rows in the table.</param>
        /// <param name="colCount">Number of columns in the table.</param>
        public RenderTable(int rowCount, int colCount) : this(null, rowCount, colCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTable"/> class.
        /// </summary>
        /// <param name="document">Document witch does not control the RenderObject.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderTable(TelviLor document) : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTable"/> class.
        /// </summary>
        /// <param name="document">Document that controls the RenderTable object.</param>
        /// <param name="rowCount">Number of rows in the table.</param>
        /// <param name="colCount">Number of columns in the table.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderTable(TelviLor document, int rowCount, int colCount) : this(document)
        {
            // Setting Count gives the table its size at once.
            Rows.Count = rowCount;
            Cols.Count = colCount;
        }

        #endregion Constructor

        //------------------------------------------------------
        #region --- Serialize ---

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            // properties
            writer.WriteStylePropIfNotEmpty(c_pidCellStyle, _cellStyle);
            writer.WriteListPropIfNotEmpty(c_pidCells, _cells, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteListPropIfNotEmpty(c_pidRows, _rows, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteListPropIfNotEmpty(c_pidCols, _cols, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteListPropIfNotEmpty(c_pidRowGroups, _rowGroups, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteListPropIfNotEmpty(c_pidColGroups, _colGroups, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteListPropIfNotEmpty(c_pidUserCellGroups, _userCellGroups, NativeSerialization.ListSerializer.Instance, false);
            writer.WriteEnumProp(c_pidStretchColumns, (long)_stretchColumns, (long)c_DefStretchColumns);
            writer.WriteEnumProp(c_pidStretchRows, (long)_stretchRows, (long)c_DefStretchRows);
            writer.WriteEnumProp(c_pidRowSizingMode, (long)_rowSizingMode, (long)c_DefRowSizingMode);
            writer.WriteEnumProp(c_pidColumnSizingMode, (long)_columnSizingMode, (long)c_DefColumnSizingMode);
            writer.WriteBoolProp(c_pidSuppressReresolvingHorz, _suppressReresolvingHorz, false);
            writer.WriteEnumProp(c_pidRowsSplitBehavior, (long)_rowsSplitBehavior, (long)c_DefRowsSplitBehavior);
            writer.WriteEnumProp(c_pidColsSplitBehavior, (long)_colsSplitBehavior, (long)c_DefColsSplitBehavior);
        }

        internal override void NS_Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            base.NS_Deserialize(reader);

            // fix
            if (_rowGroups != null)
                _rowGroups.BuildCache();
            if (_colGroups != null)
                _colGroups.BuildCache();
            // Cells are rebuilt from the stream without updating their cached bounds, so the
            // maximum row and column are recomputed after loading.
            _cells.RecalcMaxColRow();
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidCellStyle :
                    _cellStyle = reader.ReadStyle(_cellStyle);
                    break;
                case c_pidRows:
                    reader.ReadObject(_rows, NativeSerialization.ListSerializer.Instance, typeof(TableRowCollection));
                    break;
                case c_pidCols:
                    reader.ReadObject(_cols, NativeSerialization.ListSerializer.Instance, typeof(TableColCollection));
                    break;
                case c_pidCells:
                    reader.ReadObject(_cells, NativeSerialization.ListSerializer.Instance, typeof(TableCellCollection));
                    break;
                case c_pidRowGroups:
                    reader.ReadObject(_rowGroups, NativeSerialization.ListSerializer.Instance, typeof(TableVectorGroupCollection));
                    break;
                case c_pidColGroups:
                    reader.ReadObject(_colGroups, NativeSerialization.ListSerializer.Instance, typeof(TableVectorGroupCollection));
                    break;
                case c_pidUserCellGroups:
                    reader.ReadObject(_userCellGroups, NativeSerialization.ListSerializer.Instance, typeof(UserCellGroupCollection));
                    break;
                case c_pidStretchColumns:
                    _stretchColumns = (StretchTableEnum)(int)reader.ReadEnum();
                    break;
                case c_pidStretchRows:
                    _stretchRows = (StretchTableEnum)(int)reader.ReadEnum();
                    break;
                case c_pidRowSizingMode:
                    _rowSizingMode = (TableSizingModeEnum)(int)reader.ReadEnum();
                    break;
                case c_pidColumnSizingMode:
                    _columnSizingMode = (TableSizingModeEnum)(int)reader.ReadEnum();
                    break;
                case c_pidSuppressReresolvingHorz:
                    _suppressReresolvingHorz = reader.ReadBool();
                    break;
                case c_pidRowsSplitBehavior:
                    _rowsSplitBehavior = (SplitBehaviorEnum)(int)reader.ReadEnum();
                    break;
                case c_pidColsSplitBehavior:
                    _colsSplitBehavior = (SplitBehaviorEnum)(int)reader.ReadEnum();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeCellStyle()
        {
            return _cellStyle != null && _cellStyle.ShouldSerialize();
        }

        [
        EditorBrowsable(EditorBrowsableState.Never),
        XmlAttribute("ColCount"), DefaultValue(-1)]
        protected int SerializeColCount
        {
            get
            {
                return _cols.CountInt;
            }
            set
            {
                _cols.CountInt = value;
            }
        }

        [
        EditorBrowsable(EditorBrowsableState.Never),
        XmlAttribute("RowCount"), DefaultValue(-1)]
        protected int SerializeRowCount
        {
            get
            {
                return _rows.CountInt;
            }
            set
            {
                _rows.CountInt = value;
            }
        }

        internal override void SetSerializeFlags(int value)
        {
            base.SetSerializeFlags(value);
            int defValue = GetDefaultFlags();
            // Older flag bits for row and column splitting are turned into split behaviors only
            // when they differ from the default. Otherwise the loaded or default behavior is kept.
            if ((value & c_flgRowsCanSplit) != (defValue & c_flgRowsCanSplit))
            {
                if ((value & c_flgRowsCanSplit) == 0)
                    _rowsSplitBehavior = SplitBehaviorEnum.Never;
                else _rowsSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
            }
            if ((value & c_flgColsCanSplit) != (defValue & c_flgColsCanSplit))
            {
                if ((value & c_flgColsCanSplit) == 0)
                    _colsSplitBehavior = SplitBehaviorEnum.Never;
                else _colsSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
            }
        }

        #endregion Serialize

        //------------------------------------------------------
        #region --- Overrides ---

        /// <summary>
        /// Creates clone of the render object (for internal use).
        /// </summary>
        protected override RenderObject CreateSame()
        {
            return new RenderTable(this.Document);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override internal void OnChildRemove(RenderObject child)
        {
            base.OnChildRemove(child);
            // Unlinks the cell so that it holds no reference to a removed child.
            if (child.TableCellInt != null)
                child.TableCellInt.RenderObject = null;
        }

        /// <inheritDoc/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InitRenderObject()
        {
            base.InitRenderObject();

            _rowsSplitBehavior = c_DefRowsSplitBehavior;
            _colsSplitBehavior = c_DefColsSplitBehavior;
            _stretchColumns = c_DefStretchColumns;
            _stretchRows = c_DefStretchRows;

            _rows = new TableRowCollection(this);
            _cols = new TableColCollection(this);
            _cells = new TableCellCollection(this);
            _rowGroups = new TableVectorGroupCollection(_rows);
            _colGroups = new TableVectorGroupCollection(_cols);
            _userCellGroups = new UserCellGroupCollection(this);
        }

        /// <summary>
        /// Provides for serialization the default table unit width.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Unit GetDefaultWidth()
        {
            return new Unit(LengthRef.Predefined.ParentWidth);
        }

        /// <summary>
        /// Provides for serialization the default table flags.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override int GetDefaultFlags()
        {
            // Bit 1 is set in the table's default flags on top of the base defaults, so that bit
            // is written only when it is cleared.
            return base.GetDefaultFlags() | 1;
        }

        /// <summary>
        /// Provides for serialization the default table split behavior.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
        {
            return SplitBehaviorEnum.SplitIfNeeded;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override object GetAmbientPropValueForChild(RenderObject roChild, int propKey, C1.FenleVel.Scripting.IScriptContext context)
        {
            TableCell cell = roChild.TableCellInt;
            if (cell == null)
                return base.GetAmbientPropValueForChild(roChild, propKey, context);

            // 1. cell
            object val;
            if (cell.HasStyle)
            {
                val = cell.Style.GetPropValueNoDefTable(propKey, context);
                if (val != null)
                    return val;
            }

            // 4. UserGroups
            val = _userCellGroups.GetPropValueNoDefTable(cell.Row, cell.Col, propKey, context);
            if (val != null)
                return val;

            // 7. cols
            TableCol col = _cols.FindCol(cell.Col);
            if (col != null && col.HasStyle)
            {
                val = col.Style.GetPropValueNoDefTable(propKey, context);
                if (val != null)
                    return val;
            }

            // 9. ColGroups
            val = _colGroups.GetPropValueNoDefTable(cell.Col, propKey, context);
            if (val != null)
                return val;

            // 10. rows
            TableRow row = _rows.FindRow(cell.Row);
            if (row != null && row.HasStyle)
            {
                val = row.Style.GetPropValueNoDefTable(propKey, context);
                if (val != null)
                    return val;
            }

            // 12. RowsGroups
            val = _rowGroups.GetPropValueNoDefTable(cell.Row, propKey, context);
            if (val != null)
                return val;

            // ----- Calling base class for InheritProperties
            return base.GetAmbientPropValueForChild(roChild, propKey, context);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override object GetNonAmbientPropValueForChild(RenderObject roChild, int propKey, C1.FenleVel.Scripting.IScriptContext context)
        {
            TableCell cell = roChild.TableCellInt;
            if (cell == null)
                return base.GetNonAmbientPropValueForChild(roChild, propKey, context);

            // 1. cell
            object val = cell.CellStyle.GetPropValueNoDefTable(propKey, context);
            if (val != null)
                return val;

            // 4. UserGroups
            val = _userCellGroups.GetPropValueNoDefTableFromCellStyle(cell.Row, cell.Col, propKey, context);
            if (val != null)
                return val;

            // 7. cols
            TableCol col = _cols.FindCol(cell.Col);
            if (col != null)
            {
                val = col.CellStyle.GetPropValueNoDefTable(propKey, context);
                if (val != null)
                    return val;
            }

            // 9. ColGroups
            val = _colGroups.GetPropValueNoDefTableFromCellStyle(cell.Col, propKey, context);
            if (val != null)
                return val;

            // 10. rows
            TableRow row = _rows.FindRow(cell.Row);
            if (row != null)
            {
                val = row.CellStyle.GetPropValueNoDefTable(propKey, context);
                if (val != null)
                    return val;
            }

            // 12. RowsGroups
            val = _rowGroups.GetPropValueNoDefTableFromCellStyle(cell.Row, propKey, context);
            if (val != null)
                return val;

            // 13. CellStyle of current "Table" object
            val = CellStyle.GetPropValueNoDefTable(propKey, context);
            if (val != null)
                return val;

            // ----- Calling base class for InheritProperties
            return base.GetNonAmbientPropValueForChild(roChild, propKey, context);
        }

        /// <inheritdoc/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool GetAssignChildren()
        {
            // Children are copied through their cells in Cells.AssignFrom, not by the base child
            // copy.
            return false;
        }

        #endregion Overrides

        //------------------------------------------------------
        #region Internal methods and properties

        internal RenderObject GetCellRenderObject(int row, int col)
        {
            TableCell cell = this.Cells.FindCell(row, col);
            if (cell != null)
                return cell.RenderObject;
            return null;
        }

        /// <summary>
        /// Returns the first style found; the table style is the fallback. With overlapping groups,
        /// the first one found wins.
        /// </summary>
        internal Style GetCellStyle(int row, int col)
        {
            // 1. Cell
            TableCell cell = _cells.FindCell(row, col);
            if (cell != null)
                return cell.Style;

            // 2. UserGroups
            ArrayList groups = _userCellGroups.FindGroupsAtPos(row, col);
            if (groups != null)
                return ((UserCellGroup)groups[0]).Style;

            // 3. Col
            TableCol tcol = _cols.FindCol(col);
            if (tcol != null)
                return tcol.Style;

            // 4. ColGroup
            groups = _colGroups.FindGroupsAtPos(col);
            if (groups != null)
                return ((TableVectorGroup)groups[0]).Style;

            // 5. Row
            TableRow trow = _rows.FindRow(row);
            if (trow != null)
                return trow.Style;

            // 6. RowGroup
            groups = _rowGroups.FindGroupsAtPos(row);
            if (groups != null)
                return ((TableVectorGroup)groups[0]).Style;

            // 7. CellStyle of "Table"
            return this.Style;
        }

        internal override void GetFonts(TelviLor.UniqueFonts fonts)
        {
            base.GetFonts(fonts);

            if (_cellStyle != null)
                fonts.AddStyle(_cellStyle);

            foreach (TableCell cell in _cells)
                cell.GetFonts(fonts);
            foreach (TableVector vector in _rows)
                vector.GetFonts(fonts);
            foreach (TableVector vector in _cols)
                vector.GetFonts(fonts);
            foreach (TableVectorGroup group in _rowGroups)
                group.GetFonts(fonts);
            foreach (TableVectorGroup group in _colGroups)
                group.GetFonts(fonts);
            foreach (UserCellGroup group in _userCellGroups)
                group.GetFonts(fonts);
        }

        #endregion Internal methods and properties

        //------------------------------------------------------
        #region --- Public implementation ---

        /// <summary>
        /// Copies value of the public properties from another render table. 
        /// </summary>
        /// <param name="source">The instance of <see cref="RenderTable"/> object to copy from.</param>
        /// <param name="assignDataBinding">True if property <see link="C1.FenleVel.RenderObject.DataBinding"/> with the dependent properties should be copied from the source.</param>
        /// <param name="assignChildren">True if nested child objects should be copied from the source.</param>
        /// <param name="assignAnchors">True if properties <see link="C1.FenleVel.RenderObject.NamedAnchor"/> and <see link="C1.FenleVel.RenderObject.Bookmark"/> with the dependent properties should be copied from the source.</param>
        /// <param name="assignHyperlink">True if property <see link="C1.FenleVel.RenderObject.Hyperlink"/> should be copied from the source.</param>
        /// <param name="assignElements">True if rows, columns, cells and groups of the table should be copied from the source.</param>
        /// <param name="assignName">True if names of the objects should be copied from the source.</param>
        /// <param name="assignStyle">True if style of the source object should be copied to the current instance.</param>
        /// <remarks>
        /// Use this methood instead of RenderObject.AssignFrom(source).
        /// It sets values for public properties of the current <see cref="RenderTable"/> object (this) directly from the
        /// public properties of the source RenderObject that can be assigned from the source object.
        /// This method includes handling specifics properties of the current RenderObject and does not copy properties that have ObsoleteAttribute.
        /// </remarks>
        public virtual void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignElements, bool assignName, bool assignStyle)
        {
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

            RenderTable table = source as RenderTable;
            if (table != null)
            {
                _stretchColumns = table._stretchColumns;
                _stretchRows = table._stretchRows;
                _rowSizingMode = table._rowSizingMode;
                _columnSizingMode = table._columnSizingMode;
                _rowsSplitBehavior = table._rowsSplitBehavior;
                _colsSplitBehavior = table._colsSplitBehavior;
                // A source with no cell style also clears this table's cell style instead of
                // keeping the old one.
                if (table._cellStyle != null)
                    CellStyle.AssignNonInheritedFrom(table.CellStyle);
                else
                    _cellStyle = null;

                if (assignElements)
                {
                    Rows.AssignFrom(table.Rows);
                    Cols.AssignFrom(table.Cols);
                    Cells.AssignFrom(table.Cells, assignDataBinding, assignChildren, assignAnchors, assignHyperlink);
                    RowGroups.AssignFrom(table.RowGroups);
                    ColGroups.AssignFrom(table.ColGroups);
                    UserCellGroups.AssignFrom(table.UserCellGroups);
                }
            }
        }

        /// <summary>
        /// Copies value of the public properties from another render table. 
        /// </summary>
        /// <param name="source">The instance of <see cref="RenderTable"/> object to copy from.</param>
        /// <param name="assignDataBinding">True if property <see link="C1.FenleVel.RenderObject.DataBinding"/> with the dependent properties should be copied from the source.</param>
        /// <param name="assignChildren">True if nested child objects should be copied from the source.</param>
        /// <param name="assignAnchors">True if properties <see link="C1.FenleVel.RenderObject.NamedAnchor"/> and <see link="C1.FenleVel.RenderObject.Bookmark"/> with the dependent properties should be copied from the source.</param>
        /// <param name="assignHyperlink">True if property <see link="C1.FenleVel.RenderObject.Hyperlink"/> should be copied from the source.</param>
        /// <param name="assignName">True if names of the objects should be copied from the source.</param>
        /// <param name="assignStyle">True if style of the source object should be copied to the current instance.</param>
        /// <remarks>
        /// Use this methood instead of RenderObject.AssignFrom(source).
        /// It sets values for public properties of the current <see cref="RenderTable"/> object (this) directly from the
        /// public properties of the source RenderObject that can be assigned from the source object.
        /// This method includes handling specifics properties of the current RenderObject and does not copy properties that have ObsoleteAttribute.
        /// </remarks>
        public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
        {
            AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, true, assignName, assignStyle);
        }

        #endregion Public implementation

        //------------------------------------------------------
        #region Public properties

        /// <summary>
        /// Gets or sets a value determining if attached <see cref="RenderText"/> should reresolve its
        /// horizontal layout when table will be stretched.  
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SuppressReresolvingHorz
        {
            get { return _suppressReresolvingHorz; }
            set { _suppressReresolvingHorz = value; }
        }

        /// <summary>
        /// Specifies the behavior of the <see cref="RenderTable"/>, when it has different heights in different fragments
        /// because of the cells with <see cref="RenderText.ContentCanExpand"/> set to True.
        /// </summary>
        public TableSizingModeEnum RowSizingMode
        {
            get { return _rowSizingMode; }
            set { _rowSizingMode = value; }
        }

        /// <summary>
        /// Specifies the behavior of the <see cref="RenderTable"/>, when it has different widths in different fragments
        /// because of the cells with <see cref="RenderText.ContentCanExpand"/> set to True.
        /// </summary>
        public TableSizingModeEnum ColumnSizingMode
        {
            get { return _columnSizingMode; }
            set { _columnSizingMode = value; }
        }

        /// <summary>
        /// Returns collection of the rows in the table.
        /// </summary>
        public TableRowCollection Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// Returns collection of the columns in the table.
        /// </summary>
        public TableColCollection Cols
        {
            get { return _cols; }
        }

        /// <summary>
        /// Returns collection of the row groups in the table.
        /// </summary>
        public TableVectorGroupCollection RowGroups
        {
            get { return _rowGroups; }
        }

        /// <summary>
        /// Returns collection of the column groups in the table.
        /// </summary>
        public TableVectorGroupCollection ColGroups
        {
            get { return _colGroups; }
        }

        /// <summary>
        /// Gets collection of cells for the table.
        /// </summary>
        public TableCellCollection Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Gets collection of user-cell-groups for the table.
        /// </summary>
        public UserCellGroupCollection UserCellGroups
        {
            get { return _userCellGroups; }
        }

        /// <summary>
        /// Sets the stretch property for the table. This property is used when current table will be rendered to the next fragment.
        /// It means that width of the columns can be stretched.
        /// </summary>
        /// <remarks>
        /// This property is kept only for backward compatibility.
        /// We'd recommend using the new property <see cref="RenderTable.StretchColumns"/> instead.
        /// </remarks>
        [Obsolete("Use StretchColumns instead.")]
        public StretchTableEnum Stretch
        {
            get { return _stretchColumns; }
            set { _stretchColumns = value; }
        }

        /// <summary>
        /// Gets or sets the stretch property for the columns in the table. It means that width of the columns can be stretched if possible.
        /// </summary>
        /// <remarks>
        /// If the table's width is smaller than the space available (e.g. C1TextField width),
        /// the columns width will be stretched depending on this property.
        /// </remarks>
        public StretchTableEnum StretchColumns
        {
            get { return _stretchColumns; }
            set { _stretchColumns = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the stretch property for the rows in the table. It means that height of the rows can be stretched if possible.
        /// </summary>
        /// <remarks>
        /// This table's property works in tandem with <see cref="C1.FenleVel.RenderTable.RowsSplitBehavior"/> property.
        /// <para>
        /// Keep in mind that the integral cell's <see cref="C1.FenleVel.Style.VerticalSizeRule"/> value can prevent the rows to be stretched.
        /// </para>
        /// </remarks>
        public StretchTableEnum StretchRows
        {
            get { return _stretchRows; }
            set { _stretchRows = value; }
        }

        /// <summary>
        /// Gets the style for render cells.
        /// </summary>
        public Style CellStyle
        {
            get
            {
                if (_cellStyle == null)
                {
                    // Created on first access, so tables that never touch cell styles serialize
                    // nothing for it.
                    _cellStyle = Style.CreateInlineStyle(this);
                }
                return _cellStyle;
            }
        }

        /// <summary>
        /// Specifies whether render should print page header on pages with vertically splitted content.
        /// </summary>
		/// <remarks>
		/// <para>
		/// Using this property, you can prevent columns' headers (if any) from repeating on splitted pages.
		/// </para>
		/// <para>
		/// Keep in mind that RenderTables are always splittable vertically (see <see cref="C1.FenleVel.RenderTable.RowsSplitBehavior"/> property for additional info).
		/// </para>
		/// </remarks>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageFooterOnLastPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageFooterOnLastPage"/>
        public bool VertPageHeaderOnFirstPage
        {
            // The flag holds the opposite value, so a cleared bit, the default, means headers are
            // printed.
            get { return !GetFlag(c_flgVertPageHeaderOnFirstPage); }
            set { SetFlag(c_flgVertPageHeaderOnFirstPage, !value); }
        }

        /// <summary>
        /// Specifies whether render should print page header on pages with horizontally splitted content.
        /// </summary>
		/// <remarks>
		/// <para>
		/// Using this property, you can prevent rows' headers (if any) from repeating on splitted pages.
		/// </para>
		/// <para>
		/// Keep in mind that RenderTables are splittable (left-to-right) only if their <see cref="RenderObject.Width"/> exceeds the width of a page (minus margin widths) and <see cref="C1.FenleVel.RenderTable.ColsSplitBehavior"/> property is not set to <see cref="SplitBehaviorEnum.Never"/>.
		/// </para>
		/// </remarks>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageFooterOnLastPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageFooterOnLastPage"/>
        public bool HorzPageHeaderOnFirstPage
        {
            get { return !GetFlag(c_flgHorzPageHeaderOnFirstPage); }
            set { SetFlag(c_flgHorzPageHeaderOnFirstPage, !value); }
        }

        /// <summary>
        /// Specifies whether render should print page footer on pages with vertically splitted content.
        /// </summary>
		/// <remarks>
		/// <para>
		/// Using this property, you can prevent columns' footers (if any) from repeating on splitted pages.
		/// </para>
		/// <para>
		/// Keep in mind that RenderTables are always splittable vertically (see <see cref="C1.FenleVel.RenderTable.RowsSplitBehavior"/> property for additional info).
		/// </para>
		/// </remarks>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageFooterOnLastPage"/>
        public bool VertPageFooterOnLastPage
        {
            get { return !GetFlag(c_flgVertPageFooterOnLastPage); }
            set { SetFlag(c_flgVertPageFooterOnLastPage, !value); }
        }

        /// <summary>
        /// Specifies whether render should print page footer on pages with horizontally splitted content.
        /// </summary>
		/// <remarks>
		/// <para>
		/// Using this property, you can prevent rows' headers (if any) from repeating on splitted pages.
		/// </para>
		/// <para>
		/// Keep in mind that RenderTables are splittable (left-to-right) only if their <see cref="RenderObject.Width"/> exceeds the width of a page (minus margin widths) and <see cref="C1.FenleVel.RenderTable.ColsSplitBehavior"/> property is not set to <see cref="SplitBehaviorEnum.Never"/>.
		/// </para>
		/// </remarks>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.HorzPageHeaderOnFirstPage"/>
		/// <seealso cref="C1.FenleVel.RenderTable.VertPageFooterOnLastPage"/>
        public bool HorzPageFooterOnLastPage
        {
            get { return !GetFlag(c_flgHorzPageFooterOnLastPage); }
            set { SetFlag(c_flgHorzPageFooterOnLastPage, !value); }
        }

        /// <summary>
        /// Specifies whether render should reprint vertical grid lines on print.
        /// </summary>
		/// <remarks>
		/// All vertical grid lines depend on <see cref="C1.FenleVel.TableCell.RepeatGridLinesVert"/> setting for particular cells and <see cref="C1.FenleVel.Style.BorderLeft"/> and <see cref="C1.FenleVel.Style.BorderRight"/> settings for individual cells and <see cref="C1.FenleVel.Style.StyleBorderStyle"/> structure.
		/// </remarks>
		public bool RepeatGridLinesVert
        {
            get { return GetFlag(c_flgRepeatGridLinesVert); }
            set { SetFlag(c_flgRepeatGridLinesVert, value); }
        }

        /// <summary>
        /// Specifies whether render should reprint horizontal grid lines on print.
        /// </summary>
		/// <remarks>
		/// All horizontal grid lines depend on <see cref="C1.FenleVel.TableCell.RepeatGridLinesHorz"/> setting for particular cells and <see cref="C1.FenleVel.Style.BorderTop"/> and <see cref="C1.FenleVel.Style.BorderBottom"/> settings for individual cells and <see cref="C1.FenleVel.Style.StyleBorderStyle"/> structure.
		/// </remarks>
		public bool RepeatGridLinesHorz
        {
            get { return GetFlag(c_flgRepeatGridLinesHorz); }
            set { SetFlag(c_flgRepeatGridLinesHorz, value); }
        }

        /// <summary>
        /// Specifies the behavior of the <see cref="RenderTable"/> in terms of splitting 
        /// the rows when it is too large to fit on one page (e.g. the table has too many rows) horizontally. 
        /// </summary>
        /// <remarks>
        /// <para>
        /// This property works in tandem with <see cref="C1.FenleVel.RenderTable.StretchRows"/> and <see cref="RenderObject.PageBreak"/> properties.
        /// </para>
        /// <para>
        /// Please pay attention that in case this property is enabled for the table and the <see cref="C1.FenleVel.RenderTable.RowSizingMode"/> is not <see cref="TableSizingModeEnum.AutoSize"/>, 
        /// the heights set in <see cref="C1.FenleVel.TableCell.Height"/> in first fragment of the table may spread to the next fragments.
        /// </para>
        /// </remarks>
        public SplitBehaviorEnum RowsSplitBehavior
        {
            get => _rowsSplitBehavior;
            set => _rowsSplitBehavior = value;
        }

        /// <summary>
        /// Use <see cref="RowsSplitBehavior"/> instead.
        /// </summary>
        [Obsolete("Use RowsSplitBehavior instead.")]
        public bool RowsCanSplit
        {
            // Any split mode other than Never counts as true. Setting true always chooses
            // SplitIfNeeded.
            get => _rowsSplitBehavior == SplitBehaviorEnum.SplitIfLarge 
                || _rowsSplitBehavior == SplitBehaviorEnum.SplitIfNeeded 
                || _rowsSplitBehavior == SplitBehaviorEnum.SplitNewPage;
            set => _rowsSplitBehavior = value ? SplitBehaviorEnum.SplitIfNeeded : SplitBehaviorEnum.Never;
        }

        /// <summary>
        /// Specifies the behavior of the <see cref="RenderTable"/> in terms of splitting 
        /// the columns when it is too large to fit on one page (e.g. the table has too many columns vertically).
        /// </summary>
        public SplitBehaviorEnum ColsSplitBehavior
        {
            get => _colsSplitBehavior;
            set => _colsSplitBehavior = value;
        }

        /// <summary>
        /// Use <see cref="ColsSplitBehavior"/> instead.
        /// </summary>
        [Obsolete("Use ColsSplitBehavior instead.")]
        public bool ColsCanSplit
        {
            get => _colsSplitBehavior == SplitBehaviorEnum.SplitIfLarge
                || _colsSplitBehavior == SplitBehaviorEnum.SplitIfNeeded
                || _colsSplitBehavior == SplitBehaviorEnum.SplitNewPage;
            set => _colsSplitBehavior = value ? SplitBehaviorEnum.SplitIfNeeded : SplitBehaviorEnum.Never;
        }

        #endregion Public properties

        //------------------------------------------------------
        #region --- Internal implementation ---

        internal override bool ChildrenContainsAggregate(Aggregate aggregate)
        {
            if (base.ChildrenContainsAggregate(aggregate))
                return true;
            foreach (TableVectorGroup group in this.RowGroups)
            {
                if (group.DataBindingDefined && group.DataBinding == aggregate.DataBinding)
                    return true;
            }
            foreach (TableVectorGroup group in this.ColGroups)
            {
                if (group.DataBindingDefined && group.DataBinding == aggregate.DataBinding)
                    return true;
            }
            return false;
        }

        internal override RenderFragment InternalBuildFragment()
        {
            RenderTableFragment renderFragment = new RenderTableFragment(this);

            bool[,] processedGroups;
            List<TableCell> renderObjects = Cells.BuildVisibleCellsList(out processedGroups);

            Size userMaxSize = UserCellGroups.GetRightBottomBounds();

            // The grid extent is the largest of the declared counts, the highest vector ordinal,
            // the last cell, the group bounds and the user group bounds, so no element falls
            // outside the fragment.
            int maxCol = Math.Max(userMaxSize.Width, Math.Max(ColGroups.GetBound(), Math.Max(Cells.MaxCol + 1, Math.Max(Cols.CountInt, Cols.GetMaxVectorOrdinal()))));
            int maxRow = Math.Max(userMaxSize.Height, Math.Max(RowGroups.GetBound(), Math.Max(Cells.MaxRow + 1, Math.Max(Rows.CountInt, Rows.GetMaxVectorOrdinal()))));

            List<int> hiddenRows = Rows.GetNotVisibleOrdinals();
            List<int> rows = new List<int>(maxRow);
            for (int i = 0; i < maxRow; i++)
            {
                // Contains is linear, so this loop runs in rows times hidden rows time.
                if (!hiddenRows.Contains(i))
                    rows.Add(i);
            }
            renderFragment.RowsOrdinals = rows.ToArray();

            List<int> hiddenCols = Cols.GetNotVisibleOrdinals();

            // The list is reused for column ordinals despite its name.
            rows = new List<int>(maxCol);
            for (int i = 0; i < maxCol; i++)
            {
                if (!hiddenCols.Contains(i))
                    rows.Add(i);
            }
            renderFragment.ColsOrdinals = rows.ToArray();

            if (HasChildren)
            {
                List<int> repeatGridLinesCols = new List<int>();
                List<int> repeatGridLinesRows = new List<int>();
                foreach (TableCell tc in renderObjects)
                {
                    AnalyseVectorsForRepeatedGridLines(RepeatGridLinesHorz,
                                                       tc.RepeatGridLinesHorz, tc.Col, tc.LastCol, repeatGridLinesCols);

                    AnalyseVectorsForRepeatedGridLines(RepeatGridLinesVert,
                                                       tc.RepeatGridLinesVert, tc.Row, tc.LastRow, repeatGridLinesRows);

                    // render object may be null in case table is splittable vertically/horizontally and some cell will be not displayed on the first page
                    if (tc.RenderObject != null)
                    {
                        if (hiddenCols.Count > 0)
                        {
                            int i = tc.Col;
                            for (; i <= tc.LastCol; i++)
                            {
                                if (!hiddenCols.Contains(i))
                                    break;
                            }
                            if (i > tc.LastCol)
                                continue;
                        }

                        if (hiddenRows.Count > 0)
                        {
                            int i = tc.Row;
                            for (; i <= tc.LastRow; i++)
                            {
                                if (!hiddenRows.Contains(i))
                                    break;
                            }
                            if (i > tc.LastRow)
                                continue;
                        }
                        BuildMainFragmenForChild(renderFragment, tc.RenderObject);
                    }
                }

                if (processedGroups != null)
                {
                    if (RepeatGridLinesHorz)
                    {
                        // The processed-groups grid is used only when its size matches the visible
                        // ordinals. Otherwise indexes could point to the wrong vector, so nothing
                        // repeats.
                        if (processedGroups.GetLength(0) != renderFragment.RowsOrdinals.Length)
                        {
                            repeatGridLinesCols.Clear();
                        }
                        else
                        {
                            // Keeps a column only when every row in the grid has processed it. The
                            // index moves on only when nothing was removed.
                            for (int i = 0; i < repeatGridLinesCols.Count; )
                            {
                                int j = 0;
                                for (; j < processedGroups.GetLength(0); j++)
                                {
                                    if (!processedGroups[j, repeatGridLinesCols[i]])
                                        break; //c'est un groupe non-traité
                                }
                                if (j < processedGroups.GetLength(0))
                                    repeatGridLinesCols.RemoveAt(i);
                                else i++;
                            }
                        }
                        if (repeatGridLinesCols.Count > 0)
                        {
                            foreach (TableCell tc in renderObjects)
                            {
                                if (tc.RepeatGridLinesHorz == ThreeStateEnum.True)
                                {
                                    // The upper bound is exclusive, so the cell's last column
                                    // stays in the list.
                                    for (int i = tc.Col; i < tc.LastCol; i++)
                                        repeatGridLinesCols.Remove(i);
                                }
                                if (repeatGridLinesCols.Count <= 0)
                                    break;
                            }
                        }
                    }

                    if (RepeatGridLinesVert)
                    {
                        if (processedGroups.GetLength(1) != renderFragment.ColsOrdinals.Length)
                        {
                            repeatGridLinesRows.Clear();
                        }
                        else
                        {
                            for (int i = 0; i < repeatGridLinesRows.Count; )
                            {
                                int j = 0;
                                for (; j < processedGroups.GetLength(1); j++)
                                {
                                    if (!processedGroups[repeatGridLinesRows[i], j])
                                        break;
                                }
                                if (j < processedGroups.GetLength(1))
                                    repeatGridLinesRows.RemoveAt(i);
                                else i++;
                            }
                        }
                        if (repeatGridLinesRows.Count > 0)
                        {
                            foreach (TableCell tc in renderObjects)
                            {
                                if (tc.RepeatGridLinesVert == ThreeStateEnum.True)
                                {
                                    for (int i = tc.Row; i < tc.LastRow; i++)
                                        repeatGridLinesRows.Remove(i);
                                }
                                if (repeatGridLinesRows.Count <= 0)
                                    break;
                            }
                        }
                    }
                }

                // Empty lists are stored as null, meaning no repeated lines.
                ResolvedInfo.RepeatGridLinesCols = repeatGridLinesCols.Count == 0 ? null : repeatGridLinesCols;
                ResolvedInfo.RepeatGridLinesRows = repeatGridLinesRows.Count == 0 ? null : repeatGridLinesRows;
            }
            return renderFragment;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override RenderObject CreateDataBindingCopy(OutlineNode parentOutline)
        {
            // Tables with no group or child binding of their own use the base copy logic.
            // Otherwise the resolver builds a whole new table.
            if ((DataBindingMode & DataBindingModeEnum.Internal) == 0)
                return base.CreateDataBindingCopy(parentOutline);

            DataBindingResolver resolver = new DataBindingResolver(this);
            resolver.Resolve(parentOutline);

            if (HasChildren)
            {
                foreach (RenderObject obj in Children)
                {
                    if (obj.Copies != null)
                    {
                        // Each child copied n times adds n-1 steps of progress, because one was
                        // already counted.
                        Document.ProgressMax += obj.Copies.Count - 1;
                    }
                }
            }
            return resolver.Result;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ResolveChildrenDataBinding(RenderObject copiesParent, OutlineNode parentOutline)
        {
            // Children are resolved by the resolver itself in internal mode, so they are skipped
            // here to avoid binding them twice.
            if ((DataBindingMode & DataBindingModeEnum.Internal) == 0)
                base.ResolveChildrenDataBinding(copiesParent, parentOutline);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override C1.FenleVel.DataBinding.C1DataBinding GetDataBindingForChild(RenderObject child)
        {
            if (child.TableCellInt == null)
                return base.GetDataBindingForChild(child);

            // A column group binding comes before a row group binding for the same cell.
            C1DataBinding dataBinding = this.ColGroups.GetDataBinding(child.TableCellInt.Col);
            if (dataBinding != null)
                return dataBinding;

            dataBinding = this.RowGroups.GetDataBinding(child.TableCellInt.Row);
            if (dataBinding != null)
                return dataBinding;

            return base.GetDataBindingForChild(child);
        }

        /// <inheritdoc/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InternalResetLayoutDimensions(RefDim dimensions)
        {
            base.InternalResetLayoutDimensions(dimensions);
            //forces recalc of the table
            TableResolvedInfo resolvedInfo = ResolvedInfo;
            // Resets every resolved table layout, so the next layout measures columns, rows,
            // headers and grid lines again.
            resolvedInfo.GridLinesResolved = false;
            resolvedInfo.ColsResolved = false;
            resolvedInfo.RowsResolved = false;
            resolvedInfo.VertHeadersResolved = false;
            resolvedInfo.HorzHeadersResolved = false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override int GetApproximateCountOfFragmentsToProcess()
        {
            int rowsOrdinalsCount = 0;
            int mainRowsOrdinalsCount, approximateRowsOrdinalsCount;

            for (int i = 0; i < Fragments.Count; i++)
            {
                rowsOrdinalsCount += ((RenderTableFragment)Fragments[i]).RowsOrdinals.Length;
            }

            mainRowsOrdinalsCount = ((RenderTableFragment)MainFragmentInt).RowsOrdinals.Length;

            // Returns early before the division, so a zero total never divides.
            if (rowsOrdinalsCount == 0)
                return 1;
            
            // The average number of rows per existing fragment estimates how many more fragments
            // are needed. For example, a main fragment of 100 rows with an average of 30 gives
            // ceil(100/30) = 4.
            rowsOrdinalsCount = rowsOrdinalsCount / Fragments.Count; // it's much better than Max, but not ideal too  
            approximateRowsOrdinalsCount = mainRowsOrdinalsCount / rowsOrdinalsCount;
            if (mainRowsOrdinalsCount % rowsOrdinalsCount != 0)
                approximateRowsOrdinalsCount++;
            return approximateRowsOrdinalsCount;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private void AnalyseVectorsForRepeatedGridLines(bool tableRepeatGridLines, ThreeStateEnum cellRepeatGridLines, int cellStart, int cellEnd, List<int> vectors)
        {
            // When the table repeats lines, cells set to False are collected as exceptions. When
            // it doesn't, cells set to True are collected. Inherited cells add nothing either way.
            if (tableRepeatGridLines)
            {
                if (cellRepeatGridLines == ThreeStateEnum.False)
                {
                    for (int i = cellStart; i <= cellEnd; i++)
                    {
                        if (!vectors.Contains(i))
                            vectors.Add(i);
                    }
                }
            }
            else
            {
                if (cellRepeatGridLines == ThreeStateEnum.True)
                {
                    for (int i = cellStart; i <= cellEnd; i++)
                    {
                        if (!vectors.Contains(i))
                            vectors.Add(i);
                    }
                }
            }
        }

        internal override FragmentResolvedInfo CreateResolvedInfo()
        {
            return new TableResolvedInfo(this);
        }

        internal bool GetColRangePosition(int colNo, int colCount, ref RenderTableFragment rf, ref double x, ref double size)
        {
            if (!HasFragments)
                return false;

            // Returns the first fragment that contains the range; later fragments are not checked.
            foreach (RenderTableFragment renderTable in Fragments)
            {
                if (renderTable.GetColRangePosition(colNo, colCount, ref x, ref size))
                {
                    rf = renderTable;
                    return true;
                }
            }
            return false;
        }

        internal bool GetRowRangePosition(int rowNo, int rowCount, ref RenderTableFragment rf, ref double y, ref double size)
        {
            if (!HasFragments)
                return false;


            foreach (RenderTableFragment renderTable in Fragments)
            {
                if (renderTable.GetRowRangePosition(rowNo, rowCount, ref y, ref size))
                {
                    rf = renderTable;
                    return true;
                }
            }
            return false;

        }

        internal bool GetCellRangeBounds(int colNo, int rowNo, int colCount, int rowCount, ref RenderTableFragment rf, ref RectangleD bounds)
        {
            if (!HasFragments)
                return false;

			foreach (RenderTableFragment renderTable in Fragments)
            {
                if (renderTable.GetCellRangeBounds(colNo, rowNo, colCount, rowCount, ref bounds))
                {
                    rf = renderTable;
                    return true;
                }
            }
            return false;
        }

        internal new TableResolvedInfo ResolvedInfo
        {
            get
            {
                return (TableResolvedInfo)base.ResolvedInfo;
            }
        }

        public override DataBindingModeEnum DataBindingMode
        {
            get
            {
                DataBindingModeEnum mode = DataBindingModeEnum.None;
                // Any bound row or column group, or any child with its own internal binding, puts
                // the table in internal mode, so its rows and columns are rebuilt from data.
                if (ColGroups.DataBindingMode != DataBindingModeEnum.None ||
                    RowGroups.DataBindingMode != DataBindingModeEnum.None)
                {
                    mode = DataBindingModeEnum.Internal;
                }
                else if (HasChildren)
                {
                    foreach (RenderObject child in Children)
                    {
                        if ((child.DataBindingMode & DataBindingModeEnum.Internal) != 0)
                        {
                            mode = DataBindingModeEnum.Internal;
                            break;
                        }
                    }
                }
                return mode | base.DataBindingMode;
            }
        }
        #endregion Internal implementation

        //---------------------------------------------------------
        #region DataBindingResolver Class

        private class DataBindingResolver
        {
            public RenderTable Original;
            public RenderTable Result;
            public VectorList Rows;
            public VectorList Cols;
            public int CurrentRow;
            public int CurrentCol;
            public int MaxCurrentCol;
            public int MaxCellsCol;
            public int MaxCellsRow;
            public List<int> ProcessedCols;
            public Dictionary<UserCellGroup, UserCellGroup> UserCellGroups;

            public DataBindingResolver(RenderTable original)
            {
                Original = original;
                Rows = new VectorList(null);
                Cols = new VectorList(null);
                ProcessedCols = new List<int>();
                UserCellGroups = new Dictionary<UserCellGroup, UserCellGroup>();
            }

            private void WriteRowVectors(VectorList rows, OutlineNode parentOutline)
            {
                foreach (Vector row in rows)
                {
                    if (row.Group == null)
                        WriteRow(row, parentOutline);
                    else
                        GenerateRowGroup(row, parentOutline);
                }
            }

            private void WriteColVectors(Vector row, VectorList cols, OutlineNode parentOutline)
            {
                foreach (Vector col in cols)
                {
                    if (col.Group == null)
                        WriteCol(row, col, parentOutline);
                    else
                        GenerateColGroup(row, col, parentOutline);
                }
            }

            private void ResetLinkedAggregates(C1DataBinding dataBinding, List<RenderObject> renderObjects)
            {
                foreach (C1.FenleVel.DataBinding.Aggregate aggregate in dataBinding.Document.DataSchema.Aggregates)
                {
                    switch (aggregate.Running)
                    {
                        case RunningEnum.Group:
                            // Group-running aggregates are reset when they belong to this binding
                            // or to one nested under it.
                            if (aggregate.DataBinding == dataBinding || dataBinding.IsParentFor(aggregate.DataBinding))
                                aggregate.ResetValue();
                            break;
                        case RunningEnum.Page:
                            // Page-running aggregates are reset once for each object that uses
                            // them; the reset is repeated, with the same result.
                            foreach (RenderObject obj in renderObjects)
                            {
                                if (obj.ChildrenContainsAggregate(aggregate))
                                    aggregate.ResetValue();
                            }
                            break;
                    }
                }
            }

            private void GenerateColGroup(Vector row, Vector col, OutlineNode parentOutline)
            {
                if ((col.Group.DataBindingMode & DataBindingModeEnum.List) != 0)
                {
                    // something like: <C:TableColumnGroup DataBinding="Columns">
                    C1.FenleVel.DataBinding.IDataHandler handler = col.Group.DataBinding.DataHandler;
                    try
                    {
                        List<RenderObject> renderObjects = new List<RenderObject>();
                        // Collects the render objects in the group's row by column block.
                        // Page-running aggregates are reset only when one of these objects uses
                        // them.
                        for (int i = 0; i < row.Count; i++)
                        {
                            for (int j = 0; j < col.Count; j++)
                            {
                                TableCell tc = Original.Cells.FindCell(row.Position + i, col.Position + j);
                                if (tc != null && tc.RenderObject != null)
                                    renderObjects.Add(tc.RenderObject);
                            }
                        }

                        handler.BeginDataEnumeration();
                        bool first = true;
                        // Each data record writes one copy of the group's columns. CurrentCol
                        // moves on each time, so copies sit side by side.
                        while (handler.MoveNext())
                        {
                            // Running aggregates are reset between records but not before the
                            // first one, so totals from before the group carry into its first
                            // copy.
                            if (!first)
                                ResetLinkedAggregates(col.Group.DataBinding, renderObjects);

                            OutlineNode outline = col.Group.DataBinding.GenerateOutline(parentOutline);
                            int saveCol = CurrentCol;
                            WriteColVectors(row, col.Children, (outline == null) ? parentOutline : outline);

                            if (outline != null)
                                outline.LinkTarget = new C1.FenleVel.C1LinkTargetDocumentLocation(Result.Cols[saveCol]);
                            // Passing true skips creating a second column group at the same
                            // position and count; column groups are written once per row vector,
                            // so they would otherwise duplicate.
                            ResolveGroupStyleProps(col.Group, Result.ColGroups, saveCol, CurrentCol - saveCol, true);

                            //resolving SpanVectors
                            if (col.Group.SpanVectors != null)
                            {
                                for (int i = 0; i < col.Group.SpanVectors.Length; i++)
                                {
                                    // Each span cell in the first column of this copy is stretched
                                    // to cover all the columns the copy produced. For example, if
                                    // a copy wrote columns 4..6, the span is 3.
                                    TableCell tc = Result.Cells.FindCell(col.Group.SpanVectors[i], saveCol);
                                    if (tc != null)
                                        tc.SpanCols = CurrentCol - saveCol;
                                }
                            }
                            first = false;
                        }
                    }
                    finally
                    {
                        handler.EndDataEnumeration();
                    }
                }
                else
                {
                    // Groups without list binding are written once, but still get a result group
                    // over their output range so that group styles apply.
                    int saveCol = CurrentCol;
                    WriteColVectors(row, col.Children, parentOutline);

                    ResolveGroupStyleProps(col.Group, Result.ColGroups, saveCol, CurrentCol - saveCol, true);
                }
            }

            private void GenerateRowGroup(Vector row, OutlineNode parentOutline)
            {
                if ((row.Group.DataBindingMode & DataBindingModeEnum.List) != 0)
                {
                    // something like: <C:TableRowGroup DataBinding="Row">
                    C1.FenleVel.DataBinding.IDataHandler handler = row.Group.DataBinding.DataHandler;
                    try
                    {
                        List<RenderObject> renderObjects = new List<RenderObject>();
                        // Checks every original column for cells in the group's rows, because a
                        // row group spans the full table width.
                        int totalCountCols = Original.Cols.Count;
                        for (int i = 0; i < row.Count; i++)
                        {
                            for (int j = 0; j < totalCountCols; j++)
                            {
                                TableCell tc = Original.Cells.FindCell(row.Position + i, j);
                                if (tc != null && tc.RenderObject != null)
                                    renderObjects.Add(tc.RenderObject);
                            }
                        }
						
						handler.BeginDataEnumeration();
                        bool first = true;
                        while (handler.MoveNext())
                        {
                            if (!first)
                                ResetLinkedAggregates(row.Group.DataBinding, renderObjects);

                            OutlineNode outline = row.Group.DataBinding.GenerateOutline(parentOutline);
                            int saveRow = CurrentRow;
                            WriteRowVectors(row.Children, (outline == null) ? parentOutline : outline);
                            if (outline != null)
                                outline.LinkTarget = new C1.FenleVel.C1LinkTargetDocumentLocation(Result.Rows[saveRow]);
                            // Page breaks are set only when this record produced rows. An empty
                            // group body leaves row flags alone.
                            if (saveRow != CurrentRow)
                            {
                                // modify RenderTables - add "page break"
                                switch (row.Group.PageBreakBehavior)
                                {
                                    case GroupPageBreakBehavior.Between:
                                        // Between puts a break before every copy except the first,
                                        // so no page comes out empty before the group starts.
                                        if (!first)
                                            Result.Rows[saveRow].PageBreakBehavior = PageBreakBehaviorEnum.MustBreak;
                                        break;
                                    case GroupPageBreakBehavior.Start:
                                        Result.Rows[saveRow].PageBreakBehavior = PageBreakBehaviorEnum.MustBreak;
                                        break;
                                    case GroupPageBreakBehavior.End:
                                        // Marks the row after this copy. That row may not exist
                                        // yet, and indexing it with the Rows indexer can create
                                        // it.
                                        Result.Rows[CurrentRow].PageBreakBehavior = PageBreakBehaviorEnum.MustBreak;
                                        break;
                                    case GroupPageBreakBehavior.StartAndEnd:
                                        // StartAndEnd breaks before the first copy and after each
                                        // copy. Copies after the first rely on the previous copy's
                                        // end break, so they get no second start break.
                                        if (first)
                                            Result.Rows[saveRow].PageBreakBehavior = PageBreakBehaviorEnum.MustBreak;
                                        Result.Rows[CurrentRow].PageBreakBehavior = PageBreakBehaviorEnum.MustBreak;
                                        break;
                                }
                            }
                            // Row groups are not checked for an existing group, because every
                            // record adds new rows, so each (saveRow, count) pair is new.
                            ResolveGroupStyleProps(row.Group, Result.RowGroups, saveRow, CurrentRow - saveRow, false);

                            //resolving SpanVectors
                            if (row.Group.SpanVectors != null)
                            {
                                for (int i = 0; i < row.Group.SpanVectors.Length; i++)
                                {
                                    // Stretches the span cell in the first row of this copy down
                                    // over all the rows the copy wrote.
                                    TableCell tc = Result.Cells.FindCell(saveRow, row.Group.SpanVectors[i]);
                                    if (tc != null)
                                        tc.SpanRows = CurrentRow - saveRow;
                                }
                            }
                            first = false;
                        }
                    }
                    finally
                    {
                        handler.EndDataEnumeration();
                    }
                }
                else
                {
                    int saveRow = CurrentRow;
                    WriteRowVectors(row.Children, parentOutline);
                    ResolveGroupStyleProps(row.Group, Result.RowGroups, saveRow, CurrentRow - saveRow, false);
                }
            }

            private void WriteCells(int row, int col, int rowCount, int colCount, OutlineNode parentOutline)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        TableCell source = Original.Cells.FindCell(row + i, col + j);
                        if (source != null)
                        {
                            // Tracks the furthest cell written. Resolve uses this to decide
                            // whether the row and column counts must be extended explicitly.
                            MaxCellsCol = Math.Max(MaxCellsCol, j + CurrentCol);
                            MaxCellsRow = Math.Max(MaxCellsRow, i + CurrentRow);

                            // Destination coordinates come from the write cursor, not the source
                            // position. Repeated copies of a source cell therefore land at shifted
                            // places.
                            TableCell dest = Result.Cells[i + CurrentRow, j + CurrentCol];
                            // Copies the cell without its render object; the object is attached
                            // further down as a data-bound copy.
                            dest.AssignFrom(source, false, false, false, true);

                            // Expressions in the source styles are evaluated against the current
                            // data record, and the results are written into the copy's styles.
                            if (source.HasStyle && source.Style.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(source, source.Style, dest.Style);
                            if (source.HasCellStyle && source.CellStyle.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(source, source.CellStyle, dest.CellStyle);

                            if (source.RenderObject != null)
                            {
                                // A list binding inside a single cell cannot repeat within that
                                // cell, so a warning is added. The cell is still copied.
                                if ((source.RenderObject.DataBindingMode & DataBindingModeEnum.List) != 0)
                                    Original.Document.AddWarning(GenerateErrorEnum.DataBinding, source.RenderObject, C1.FenleVel.Localization.Strings.RenderObject.Errors.DataBindingInCell);
                                
                                source.RenderObject.AddDataBindingCopy(null, dest, parentOutline);
                            }
                        }
                    }
                }

            }
            private void WriteUserCellGroups(int row, int col, int rowCount, int colCount)
            {
                // Rectangle takes x as the column and y as the row, so width is the column count
                // and height is the row count.
                Rectangle range = new Rectangle(col, row, colCount, rowCount);
                foreach (UserCellGroup group in Original.UserCellGroups)
                {
                    for (int k = 0; k < group.Ranges.Length; k++)
                    {
                        if (group.Ranges[k].IntersectsWith(range))
                        {
                            // A copy of the written block is clipped to the group's part, then
                            // moved to the current write cursor; the block itself stays as it is
                            // for the later ranges and groups.
                            Rectangle outRange = Rectangle.Intersect(range, group.Ranges[k]);
                            outRange.Offset(CurrentCol - col, CurrentRow - row);

                            UserCellGroup outGroup = new UserCellGroup(outRange);
                            outGroup.AssignFrom(group);
                            Result.UserCellGroups.Add(outGroup);
                            
                            if (group.HasStyle && group.Style.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(group, group.Style, outGroup.Style);
                            if (group.HasCellStyle && group.CellStyle.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(group, group.CellStyle, outGroup.CellStyle);
                        }
                    }
                }
            }
            private void ResolveGroupStyleProps(TableVectorGroup sourceGroup, TableVectorGroupCollection destGroups, int pos, int count, bool checkExistingGroup)
            {
                if (sourceGroup == null)
                    return;

                if (checkExistingGroup && destGroups.FindGroup(pos, count) != null)
                    return;

                TableVectorGroup destGroup = destGroups[pos, count];
                destGroup.AssignFrom(sourceGroup);
                if (sourceGroup.HasStyle && sourceGroup.Style.HasExprs)
                    C1.FenleVel.Style.ResolveStyleProperties(sourceGroup, sourceGroup.Style, destGroup.Style);
                if (sourceGroup.HasCellStyle && sourceGroup.CellStyle.HasExprs)
                    C1.FenleVel.Style.ResolveStyleProperties(sourceGroup, sourceGroup.CellStyle, destGroup.CellStyle);
            }

            private void WriteCol(Vector row, Vector col, OutlineNode parentOutline)
            {
                WriteCells(row.Position, col.Position, row.Count, col.Count, parentOutline);
                WriteUserCellGroups(row.Position, col.Position, row.Count, col.Count);

                for (int i = 0; i < col.Count; i++)
                {
                    // ProcessedCols makes each output column take the source column's settings
                    // only once, even though every row vector writes all columns again.
                    if (!ProcessedCols.Contains(CurrentCol + i))
                    {
                        ProcessedCols.Add(CurrentCol + i);

                        TableCol sourceCol = Original.Cols.FindCol(col.Position + i);
                        if (sourceCol != null)
                        {
                            Result.Cols[CurrentCol + i].AssignFrom(sourceCol);
                            if (sourceCol.HasStyle && sourceCol.Style.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(sourceCol, sourceCol.Style, Result.Cols[CurrentCol + i].Style);
                            if (sourceCol.HasCellStyle && sourceCol.CellStyle.HasExprs)
                                C1.FenleVel.Style.ResolveStyleProperties(sourceCol, sourceCol.CellStyle, Result.Cols[CurrentCol + i].CellStyle);
                        }
                    }
                }
                // MaxCurrentCol keeps the widest row, because column groups can repeat a different
                // number of times in each row.
                CurrentCol += col.Count;
                MaxCurrentCol = Math.Max(MaxCurrentCol, CurrentCol);
            }

            private void WriteRow(Vector row, OutlineNode parentOutline)
            {
                // Every row vector starts writing columns at column 0 again.
                CurrentCol = 0;
                WriteColVectors(row, Cols, parentOutline);
                for (int i = 0; i < row.Count; i++)
                {
                    TableRow sourceRow = Original.Rows.FindRow(row.Position + i);
                    if (sourceRow != null)
                    {
                        Result.Rows[CurrentRow + i].AssignFrom(sourceRow);
                        if (sourceRow.HasStyle && sourceRow.Style.HasExprs)
                            C1.FenleVel.Style.ResolveStyleProperties(sourceRow, sourceRow.Style, Result.Rows[CurrentRow + i].Style);
                        if (sourceRow.HasCellStyle && sourceRow.CellStyle.HasExprs)
                            C1.FenleVel.Style.ResolveStyleProperties(sourceRow, sourceRow.CellStyle, Result.Rows[CurrentRow + i].CellStyle);
                    }
                }
                // Moves on only by the rows of this vector. Row groups move on further through
                // repeated calls to WriteRowVectors.
                CurrentRow += row.Count;
            }

            public void Resolve(OutlineNode parentOutline)
            {
                int maxRow = Original.Rows.Count;
                int maxCol = Original.Cols.Count;
                // Splits rows 0..Count-1 into a tree of plain runs and group runs, so
                // WriteRowVectors can replay plain rows once and repeat group rows once per data
                // record.
                Rows.Prepare(0, maxRow - 1, Original.RowGroups, null);
                Cols.Prepare(0, maxCol - 1, Original.ColGroups, null);
                Result = new RenderTable(Original.Document);
                // Copies the table's own settings and style but not rows, columns, cells, groups,
                // bindings, children, anchors or names, because the loop below rebuilds every
                // element at its new position; hyperlinks and style are the only extras kept.
                Result.AssignFrom(Original, false, false, false, true, false, false, true);
                WriteRowVectors(Rows, parentOutline);
                // Cells create their own rows and columns on write, so the counts are forced only
                // when trailing empty vectors reach past the last written cell. For example, with
                // the last cell in column 2 and MaxCurrentCol at 5, Cols.Count becomes 5 so
                // columns 3 and 4 still exist.
                if (MaxCurrentCol > MaxCellsCol + 1)
                    Result.Cols.Count = MaxCurrentCol;
                if (CurrentRow > MaxCellsRow + 1)
                    Result.Rows.Count = CurrentRow;
            }

            public class Vector
            {
                public int Position;
                public int Count;
                public TableVectorGroup Group;
                public VectorList Children;
                public VectorList Owner;
                public List<RenderObject> RenderObjects;

                public Vector()
                {
                    Children = new VectorList(this);
                    RenderObjects = new List<RenderObject>();
                }

                public Vector Parent
                {
                    get
                    {
                        if (Owner != null)
                            return Owner.Owner;
                        return null;
                    }
                }
            }

            public class VectorList : List<Vector>
            {
                public Vector Owner;

                public VectorList(Vector owner)
                {
                    Owner = owner;
                }

                private Vector AddVector(int position, int count, TableVectorGroup group)
                {
                    Vector v = new Vector();
                    v.Position = position;
                    v.Count = count;
                    v.Owner = this;
                    v.Group = group;
                    Add(v);
                    return v;
                }

                /// <summary>
                /// Dobavljaet ljuboj gruppe soderzascie etu pozicaju
                /// </summary>
                public void Prepare(int startPosition, int endPosition, TableVectorGroupCollection groups, TableVectorGroup parentGroup)
                {
                    int lastPosition = startPosition;
                    for (int i = 0; i < groups.Count; i++)
                    {
                        TableVectorGroup group = groups[i];
                        if (group.Position >= startPosition && group.LastPosition <= endPosition && group.GetParent() == parentGroup)
                        {
                            if (group.Position > lastPosition)
                                AddVector(lastPosition, group.Position - lastPosition, null);

                            // Recurses into the group's own range so that nested groups become
                            // children of this vector, not siblings.
                            AddVector(group.Position, group.Count, group).Children.Prepare(group.Position, group.LastPosition, groups, group);
                            // The next gap starts just after this group. For example, a group at
                            // 3..5 moves lastPosition to 6.
                            lastPosition = group.LastPosition + 1;
                        }
                    }
                    // Covers the trailing positions after the last group. Nothing is added when a
                    // group ends exactly at endPosition.
                    if (lastPosition <= endPosition)
                        AddVector(lastPosition, endPosition - lastPosition + 1, null);
                }
            }

        }

        #endregion DataBindingResolver Class
    }

}
