using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Base class for PageArea, ResolvedPage and PageAreaBody.
    /// Contains virtual columns. If this class has concrete columns (PageAreaBody), then it overrides
    /// ColumnCount and this[index] to return these columns, otherwise methods of this class do nothing and return
    /// the area itself.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class PageArea : PageAreaBase
    {
        internal PageArea()
        {
        }

        /// <summary>
        /// Returns the number of columns, 0 if no concrete columns defined.
        /// </summary>
        public virtual int ColumnCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns a column with the given index or area itself if no concrete columns are defined.
        /// </summary>
        public virtual PageColumn this[int index]
        {
            get
            {
                throw new ArgumentException("index");
            }
        }
    }

    /// <summary>
    /// A child area of a ResolvedPage. Can be the parent of a concrete column (PageAreaBody).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ChildPageArea : PageArea
    {
        [C1ParentReference]
        private PageArea _parent;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        internal ChildPageArea()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ChildPageArea"/> class.
        /// </summary>
        /// <param name="parent">The owner of the this column.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ChildPageArea(PageArea parent)
        {
            _parent = parent;
        }

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
        }

        internal override void NS_Deserialize(C1ReaderBase reader)
        {
            _parent = (PageArea)reader.Serializer.ParentObject;
            base.NS_Deserialize(reader);
        }

        /// <summary>
        /// Returns the <see cref="ResolvedPage"/> that contains this column.
        /// </summary>
        public ResolvedPage ResolvedPage
        {
            get
            {
                if (_parent is ResolvedPage)
                {
                    return (ResolvedPage)_parent;
                }
                var parent = _parent as ChildPageArea;
                if (parent == null)
                {
                    return null;
                }
                return parent.ResolvedPage;
            }
        }

        /// <summary>
        /// Returns the <see cref="C1Page" /> on which this column is placed.
        /// </summary>
        public override C1Page Page
        {
            get
            {
                return ResolvedPage.Page;
            }
        }

        /// <summary>
        /// Returns the parent of this column.
        /// </summary>
        public PageArea Parent
        {
            get
            {
                return _parent;
            }
        }
    }

    /// <summary>
    /// ResolvedPage is a page where all relative sizes have been calculated using the
    /// standart algorithm. It consists of header, footer, body, and sets of columns.
    /// It does not consider page headers and footers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ResolvedPage : PageArea
    {
        [C1.FenleVel.Serialization.C1ParentReference]
        private C1Page _page;

        [C1.FenleVel.Serialization.C1ReferenceDest]
        [XmlElement("Header")]
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
        private ChildPageArea _header;

        [C1.FenleVel.Serialization.C1ReferenceDest]
        [XmlElement("Footer")]
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
        private ChildPageArea _footer;

        [C1.FenleVel.Serialization.C1ReferenceDest]
        [XmlElement("Body")]
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
        private PageAreaBody _body;

        [XmlAttribute("FullWidth")]
        private double _fullWidth;

        [XmlAttribute("FullHeight")]
        private double _fullHeight;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        private const int c_pidHeader = c_pidFirst;
        private const int c_pidFooter = c_pidFirst + 1;
        private const int c_pidBody = c_pidFirst + 2;
        private const int c_pidFullWidth = c_pidFirst + 3;
        private const int c_pidFullHeight = c_pidFirst + 4;

        internal ResolvedPage()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ResolvedPage"/> class for the specified <see cref="C1Page"/>.
        /// </summary>
        /// <param name="page">The <see cref="C1Page"/> that owns this <see cref="ResolvedPage"/>.</param>
        public ResolvedPage(C1Page page)
        {
            _page = page;
            _header = new ChildPageArea(this);
            _footer = new ChildPageArea(this);
            _body = new PageAreaBody(this);
        }

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteObjectPropIfNotNull(c_pidHeader, _header, true, false);
            writer.WriteObjectPropIfNotNull(c_pidFooter, _footer, true, false);
            writer.WriteObjectPropIfNotNull(c_pidBody, _body, true, false);
            writer.WriteDoubleProp(c_pidFullWidth, _fullWidth);
            writer.WriteDoubleProp(c_pidFullHeight, _fullHeight);
        }

        internal override void NS_Deserialize(C1ReaderBase reader)
        {
            _page = (C1Page)reader.Serializer.ParentObject;
            base.NS_Deserialize(reader);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidHeader:
                    _header = (ChildPageArea)reader.ReadObject(_header, null, typeof(ChildPageArea));
                    break;
                case c_pidFooter:
                    _footer = (ChildPageArea)reader.ReadObject(_footer, null, typeof(ChildPageArea));
                    break;
                case c_pidBody:
                    _body = (PageAreaBody)reader.ReadObject(_body, null, typeof(PageAreaBody));
                    break;
                case c_pidFullWidth:
                    _fullWidth = reader.ReadDouble();
                    break;
                case c_pidFullHeight:
                    _fullHeight = reader.ReadDouble();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        class ColumnInfo
        {
            public double Width;
            public double Spacing;

            public ColumnInfo()
            {
            }

            public ColumnInfo(double width, double spacing)
            {
                Width = width;
                Spacing = spacing;
            }
        }

        /// <summary>
        /// Splits the available width among the column definitions and fills columns with one
        /// width/spacing pair per surviving column. Returns the total width taken by the columns,
        /// counting the spacing after every column except the last. With no definitions, there is a
        /// single column of the full width and no spacing.
        /// </summary>
        double ResolveColumns(double availableWidth, PageColumnDefCollection columnsDef, List<ResolvedPage.ColumnInfo> columns)
        {
            double result;
            if (columnsDef == null || columnsDef.Count == 0)
            {
                columns.Add(new ColumnInfo(availableWidth, 0));
            }
            else
            {
                // Resolve columns in page body.
                var totalDefSpacing = 0.0;
                int pendingCount = 0;
                // Absolute widths and every spacing but the last are summed into totalDefSpacing.
                // Auto or relative widths are left pending, marked with double.MaxValue as a
                // sentinel.
                for (int i = 0; i < columnsDef.Count; i++)
                {
                    var colDef = columnsDef[i];
                    var col = new ColumnInfo();
                    columns.Add(col);
                    LengthAbs absSpacing = colDef.Spacing.AsUnit as LengthAbs;
                    // A spacing that is not absolute is replaced by the default spacing, and a
                    // warning is added.
                    if (absSpacing == null)
                    {
                        absSpacing = PageColumnDef.c_DefSpacing;
                        Document.AddWarning(GenerateErrorEnum.ResolvingDimension,
                            null, string.Format(Strings.PageArea.Errors.ColumnSpacingNotAbs, colDef.Spacing, PageColumnDef.c_DefSpacing));
                    }
                    col.Spacing = Document.GetLengthAbsValue(absSpacing, Document.Style, Page);
                    // The last column's spacing trails the body, so it takes no room and is left
                    // out of the sum.
                    if (i < columnsDef.Count - 1)
                    {
                        totalDefSpacing += col.Spacing;
                    }
                    var width = colDef.Width.AsUnit;
                    if (width.IsAbs)
                    {
                        col.Width = Document.GetLengthAbsValue((LengthAbs)width, Document.Style, Page);
                        totalDefSpacing += col.Width;
                    }
                    else
                    {
                        // Widths that are neither absolute nor auto are treated as auto after a
                        // warning is added.
                        if (!width.IsAuto)
                        {
                            Document.AddWarning(GenerateErrorEnum.ResolvingDimension, null, string.Format(Strings.PageArea.Errors.ColumnWidth, width));
                        }

                        col.Width = double.MaxValue;
                        pendingCount++;
                    }
                }

                // Each pass shares the room that is left equally among the pending columns. For
                // example, 500 available, 100 used and 2 pending gives each pending column 200. If
                // the fixed parts already exceed the width, each share is 0.
                while (pendingCount > 0)
                {
                    double boundsWidth;
                    if (Document.FC.G(totalDefSpacing, availableWidth))
                    {
                        boundsWidth = 0.0;
                    }
                    else
                    {
                        boundsWidth = (availableWidth - totalDefSpacing) / pendingCount;
                    }
                    // A zero-width column, or a pending column whose share is 0, is removed. Its
                    // spacing is given back and the scan restarts from the outer loop, because the
                    // shares must be worked out again. Otherwise each pending column receives the
                    // current share.
                    for (int i = 0; i < columns.Count; i++)
                    {
                        bool isWidthUndefined = Document.FC.EQ(columns[i].Width, double.MaxValue);
                        if (Document.FC.EQ(columns[i].Width, 0.0) || (isWidthUndefined && Document.FC.EQ(boundsWidth, 0.0)))
                        {
                            totalDefSpacing -= columns[i].Spacing;
                            if (isWidthUndefined)
                            {
                                pendingCount--;
                            }
                            columns.RemoveAt(i);
                            break;
                        }
                        else if (isWidthUndefined)
                        {
                            columns[i].Width = boundsWidth;
                            pendingCount--;
                        }
                    }
                }

                // If every column was dropped, the body falls back to one full-width column, so
                // the body is never left without columns.
                if (columns.Count <= 0)
                {
                    // Add empty column
                    columns.Add(new ColumnInfo(availableWidth, 0));
                }
            }

            // The last column's spacing is not counted, which matches the sum built above.
            result = columns[columns.Count - 1].Width;
            for (int i = 0; i < columns.Count - 1; i++)
            {
                result += columns[i].Width + columns[i].Spacing;
            }
            return result;
        }

        /// <summary>
        /// Lays out the title fragment at the given width and returns its height. Returns 0 and a
        /// null fragment when the title builds no content.
        /// </summary>
        double ResolveTitle(double availableWidth, DocumentTitle documentTitle, out RenderFragment titleFragment)
        {
            titleFragment = documentTitle.BuildFragmentOfContent();
            if (titleFragment == null)
            {
                return 0.0;
            }
            // The title must know its page before layout, because its content may refer to page
            // values.
            documentTitle.CurrentPage = this;
            FragmentResolvedInfo rorf = titleFragment.RenderObject.ResolvedInfo;
            rorf.SetDim(RefDim.Width, availableWidth);
            titleFragment.ResolveChildrenLayout();
            return rorf.GetDim(RefDim.Height);
        }

        internal override void InternalClearTemporaryInfo()
        {
            _header.ClearTemporaryInfo();
            _footer.ClearTemporaryInfo();
            _body.ClearTemporaryInfo();
        }

        /// <summary>
        /// Fixes the full page size, margins, header, footer, body and column bounds, and returns
        /// the resolved header and footer fragments. Columns are resolved before the header and
        /// footer, because the compatibility option may narrow their width to the total column
        /// width.
        /// </summary>
        internal void Resolve(out RenderFragment header, out RenderFragment footer)
        {
            // The printer paper size is given in portrait form, so it is swapped for landscape.
            // Explicit Width and Height are used as they stand.
            if (PageSettings.UsePrinterPaperSize)
            {
                _fullWidth = Document.PrinterPaperWidth;
                _fullHeight = Document.PrinterPaperHeight;
                if (PageSettings.Landscape)
                {
                    Utils.Swap(ref _fullWidth, ref _fullHeight);
                }
            }
            else
            {
                _fullWidth = Document.GetLengthAbsValue((LengthAbs)PageSettings.Width.AsUnit, Document.Style, Page);
                _fullHeight = Document.GetLengthAbsValue((LengthAbs)PageSettings.Height.AsUnit, Document.Style, Page);
            }
            // The margins must be absolute lengths, because the cast throws otherwise.
            double leftMargin = Document.GetLengthAbsValue((LengthAbs)PageSettings.LeftMargin.AsUnit, Document.Style, Page);
            double topMargin = Document.GetLengthAbsValue((LengthAbs)PageSettings.TopMargin.AsUnit, Document.Style, Page);
            double rightMargin = Document.GetLengthAbsValue((LengthAbs)PageSettings.RightMargin.AsUnit, Document.Style, Page);
            double bottomMargin = Document.GetLengthAbsValue((LengthAbs)PageSettings.BottomMargin.AsUnit, Document.Style, Page);
            
            double w = _fullWidth - leftMargin - rightMargin;
            List<ResolvedPage.ColumnInfo> columns = new List<ResolvedPage.ColumnInfo>();
            var totalColumnWidth = ResolveColumns(w, Page.Document.CurrentPageLayout.Columns, columns);
            if (Document.CompatibilityOptions.HeaderFooterWidthAsTotalColumnWidth)
            {
                w = totalColumnWidth;
            }

            // Set page area temporary bounds
            SetBounds(leftMargin, topMargin, w, _fullHeight - topMargin - bottomMargin);
            _header.SetBounds(leftMargin, topMargin, w, 0.0);
            _footer.SetBounds(leftMargin, 0.0, w, 0.0);
            _body.SetBounds(leftMargin, 0.0, w, 0.0);
            
            // Resolve and set document header and footer
            var headerHeight = ResolveTitle(w, Document.Header, out header);
            var footerHeight = ResolveTitle(w, Document.Footer, out footer);

            // Set resolved page area bounds
            SetBounds(leftMargin, topMargin, w, _fullHeight - topMargin - bottomMargin);
            _header.SetBounds(leftMargin, topMargin, w, headerHeight);
            _footer.SetBounds(leftMargin, _fullHeight - bottomMargin - footerHeight, w, footerHeight);
            _body.SetBounds(leftMargin, topMargin + headerHeight, w, _fullHeight - topMargin - bottomMargin - headerHeight - footerHeight);

            // Columns are laid out left to right from the left margin, each advanced by its width
            // plus its spacing, and all share the body's top and height.
            double nextColumnX = leftMargin;
            PageColumn[] columnArr = new PageColumn[columns.Count];
            for (int i = 0; i < columnArr.Length; i++)
            {
                columnArr[i] = new PageColumn(_body);
                columnArr[i].SetBounds(nextColumnX, _body.Bounds.Top, columns[i].Width, _body.Bounds.Height);
                nextColumnX += columns[i].Width + columns[i].Spacing;
            }
            _body.SetColumns(columnArr);
        }

        /// <summary>
        /// Gets the <see cref="C1Page"/> on which this <see cref="ResolvedPage"/> is based.
        /// </summary>
        public override C1Page Page
        {
            get
            {
                return _page;
            }
        }

        /// <summary>
        /// Gets the PageSettings for this <see cref="ResolvedPage"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings PageSettings
        {
            get
            {
                return Page.PageSettings;
            }
        }

        /// <summary>
        /// Gets header.
        /// </summary>
        public ChildPageArea Header
        {
            get
            {
                return _header;
            }
        }

        /// <summary>
        /// Gets footer.
        /// </summary>
        public ChildPageArea Footer
        {
            get
            {
                return _footer;
            }
        }

        /// <summary>
        /// Gets body.
        /// </summary>
        public PageAreaBody Body
        {
            get
            {
                return _body;
            }
        }

        /// <summary>
        /// Gets full width: from left margin through the right margin.
        /// It can differ from physical page width.
        /// </summary>
        public double FullWidth
        {
            get
            {
                return _fullWidth;
            }
        }

        /// <summary>
        /// Gets full height: from top margin through the bottom margin.
        /// It can differ from physical page height.
        /// </summary>
        public double FullHeight
        {
            get
            {
                return _fullHeight;
            }
        }
    }

    /// <summary>
    /// Represents a container for the columns placed in the middle part of the page between the
    /// header and the footer. This container always contains at least one column. If no columns
    /// are defined for the page, then the container contains the only column with the width equal
    /// to the container width.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PageAreaBody : ChildPageArea
    {
        [XmlElement("Columns")]
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
        [C1.FenleVel.Serialization.C1CollectionSerialization(false, true)]
        private PageColumn[] _columns;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = ChildPageArea.c_pidFirst + 1000;

        private const int c_pidColumns = c_pidFirst;

        internal PageAreaBody()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PageAreaBody"/> class.
        /// </summary>
        /// <param name="parent">The owner of the this <see cref="PageAreaBody"/>.</param>
        public PageAreaBody(PageArea parent)
            : base(parent)
        {
        }

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteObjectArrayProp(c_pidColumns, _columns, true, true);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            if (reader.PropId == c_pidColumns)
            {
                _columns = reader.ReadObjectArray<PageColumn>();
            }
            else
            {
                base.NS_DeserializeProp(reader);
            }
        }

        /// <summary>
        /// The array is stored without being copied. Callers must not change it afterwards.
        /// </summary>
        internal void SetColumns(PageColumn[] columns)
        {
            _columns = columns;
        }

        /// <summary>
        /// Returns the index of <see cref="PageColumn"/> in the collection.
        /// </summary>
        /// <param name="column">The <see cref="PageColumn"/> whose index to search for.</param>
        public int IndexOfColumn(PageColumn column)
        {
            // Compares by reference. Returns -1 when the column does not belong to this body.
            // Expects columns to have been set, because a null array throws.
            for (int i = 0; i < _columns.Length; i++)
            {
                if (_columns[i] == column)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                return _columns.Length;
            }
        }

        /// <summary>
        /// Returns the column with the given zero-based index.
        /// </summary>
        public override PageColumn this[int index]
        {
            get
            {
                return _columns[index];
            }
        }
    }

    /// <summary>
    /// Represents a column of text on a page.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PageColumn : ChildPageArea
    {
        internal PageColumn()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PageColumn"/> class with the specified parent.
        /// </summary>
        /// <param name="parent">The owner of the this column.</param>
        public PageColumn(PageArea parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets the index of this instance in the <see cref="Parent"/> columns collection.
        /// </summary>
        public int Index
        {
            get
            {
                return Parent.IndexOfColumn(this);
            }
        }

        /// <summary>
        /// Gets the <see cref="PageAreaBody"/> in which this column is placed, that is,
        /// the <see cref="PageColumn"/>'s <see cref="ChildPageArea.Parent"/>.
        /// </summary>
        public new PageAreaBody Parent
        {
            get
            {
                return (PageAreaBody)base.Parent;
            }
        }

        /// <summary>
        /// Returns true if the column is the last one in the <see cref="PageAreaBody"/>, otherwise returns false.
        /// </summary>
        public bool IsLast
        {
            get
            {
                // These navigation members rely on Parent being a PageAreaBody, because the cast
                // in Parent throws otherwise.
                return Parent[Parent.ColumnCount - 1] == this;
            }
        }

        /// <summary>
        /// Returns true if the column is the first one in the <see cref="PageAreaBody"/>, otherwise returns false.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                return Parent[0] == this;
            }
        }

        /// <summary>
        /// Gets the next column in the <see cref="PageAreaBody"/>.
        /// </summary>
        public PageColumn Next
        {
            get
            {
                int index = Index;
                // Next and Prev return null at the ends. A column that is not in the collection
                // (index -1) yields null from Prev but the first column from Next.
                if (index >= Parent.ColumnCount - 1)
                {
                    return null;
                }
                return Parent[index + 1];
            }
        }

        /// <summary>
        /// Gets the previous column in the <see cref="PageAreaBody"/>.
        /// </summary>
        public PageColumn Prev
        {
            get
            {
                int index = Index;
                if (index <= 0)
                {
                    return null;
                }
                return Parent[index - 1];
            }
        }
    }

    /// <summary>
    /// ResolvingStack, used to check for cyclic references when evaluating values of RelativeDim.
    /// </summary>
    internal class ResolvingStack
    {
        private ArrayList _items;

        private class Item
        {
            public RenderFragment Fragment;
            public RefDim Dim;

            public Item(RenderFragment fragment, RefDim dim)
            {
                Fragment = fragment;
                Dim = dim;
            }
        }

        /// <summary>
        /// Pushes and pops must stay paired around each dimension evaluation. HasDim then reports a
        /// cycle when the same fragment and dimension are already being resolved.
        /// </summary>
        public void PushDim(RenderFragment fragment, RefDim dim)
        {
            Items.Add(new Item(fragment, dim));
        }

        public void PopDim()
        {
            Items.RemoveAt(Items.Count - 1);
        }

        /// <summary>
        /// Does not create the list, so a lookup on a stack that was never used stays
        /// allocation-free.
        /// </summary>
        public bool HasDim(RenderFragment fragment, RefDim dim)
        {
            if (_items == null)
            {
                return false;
            }
            foreach (Item item in _items)
            {
                if (item.Fragment == fragment && item.Dim == dim)
                {
                    return true;
                }
            }
            return false;
        }

        internal ArrayList Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ArrayList();
                }
                return _items;
            }
        }
    }

    /// <summary>
    /// The UsageInfo class contains autogenerated document information such as
    /// date of generation and name of printer used.
    /// </summary>
    [C1ClassSerialization(true)]
    public class UsageInfo : IC1NativeSerializable
    {
        [XmlAttribute("GeneratedDateTime")]
        private DateTime _generatedDateTime;

        [XmlAttribute("PrintedDateTime")]
        private DateTime _printedDateTime;

        [XmlAttribute("LastPrinterName")]
        private string _lastPrinterName;

        [XmlAttribute("LastFileName")]
        private string _lastFileName;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        private const int c_pidGeneratedDateTime = c_pidFirst;
        private const int c_pidPrintedDateTime = c_pidFirst + 1;
        private const int c_pidLastPrinterName = c_pidFirst + 2;
        private const int c_pidLastFileName = c_pidFirst + 3;

        /// <summary>
        /// Initializes an instance of the <see cref="UsageInfo"/> class.
        /// </summary>
        public UsageInfo()
        {
        }

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteDateTimeProp(c_pidGeneratedDateTime, _generatedDateTime);
            writer.WriteDateTimeProp(c_pidPrintedDateTime, _printedDateTime);
            // Empty or null names are not written, so after reading they stay null and the getters
            // return an empty string.
            writer.WriteStringPropIfNotEmpty(c_pidLastPrinterName, _lastPrinterName);
            writer.WriteStringPropIfNotEmpty(c_pidLastFileName, _lastFileName);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }

        /// <summary>
        /// Unknown property ids are ignored, so data written with additional properties can still
        /// be read.
        /// </summary>
        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidGeneratedDateTime:
                    _generatedDateTime = reader.ReadDateTime();
                    break;
                case c_pidPrintedDateTime:
                    _printedDateTime = reader.ReadDateTime();
                    break;
                case c_pidLastPrinterName:
                    _lastPrinterName = reader.ReadString();
                    break;
                case c_pidLastFileName:
                    _lastFileName = reader.ReadString();
                    break;
            }
        }

        /// <summary>
        /// Copies the values of all elements of the <see cref="UsageInfo"/> from the given source.
        /// </summary>
        /// <param name="source">The <see cref="UsageInfo"/> to copy values from.</param>
        public void AssignFrom(UsageInfo source)
        {
            _generatedDateTime = source._generatedDateTime;
            _printedDateTime = source._printedDateTime;
            _lastPrinterName = source._lastPrinterName;
            _lastFileName = source._lastFileName;
        }

        /// <summary>
        /// Creates the clone of the <see cref="UsageInfo"/>.
        /// </summary>
        public UsageInfo Clone()
        {
            UsageInfo result = new UsageInfo();
            result.AssignFrom(this);
            return result;
        }

        /// <summary>
        /// Clears all property values that have been written to the <see cref="UsageInfo"/>.
        /// </summary>
        public void Clear()
        {
            _lastFileName = null;
            _lastPrinterName = null;
            // Clear resets both times to the current time, not to DateTime.MinValue.
            _printedDateTime = DateTime.Now;
            _generatedDateTime = DateTime.Now;
        }

        /// <summary>
        /// Gets or sets the date and time when the document was generated.
        /// </summary>
        public DateTime GeneratedDateTime
        {
            get
            {
                return _generatedDateTime;
            }
            set
            {
                _generatedDateTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the date and time when the document was printed.
        /// </summary>
        public DateTime PrintedDateTime
        {
            get
            {
                return _printedDateTime;
            }
            set
            {
                _printedDateTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the last printer used for printing the current document.
        /// </summary>
        public string LastPrinterName
        {
            get
            {
                if (_lastPrinterName != null)
                {
                    return _lastPrinterName;
                }
                return string.Empty;
            }
            set
            {
                _lastPrinterName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the last file used for printing the current document.
        /// </summary>
        public string LastFileName
        {
            get
            {
                if (_lastFileName != null)
                {
                    return _lastFileName;
                }
                return string.Empty;
            }
            set
            {
                _lastFileName = value;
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
    }
}
