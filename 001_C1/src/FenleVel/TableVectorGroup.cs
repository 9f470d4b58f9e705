/*
 * Describes contiguous ranges of table rows or columns, called groups, and holds them in a
 * collection owned by a RenderTable. Each TableVectorGroup stores a start ordinal and a count,
 * along with split rules, header and footer roles, lazily created styles, data binding and span
 * data. It answers style, data-binding, script and document-location queries by going through its
 * owning collection to the table. The collection keeps a list of groups and a cache that maps each
 * vector ordinal to the groups covering it, smallest first, which style lookups read. Inserting or
 * deleting vectors, copying, and deserializing all shift or trim ranges as needed and then rebuild
 * that cache with BuildCache.
 */
using System;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Scripting;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Localization;
using C1.FenleVel.Util;
using System.Collections.Generic;
using System.Collections;

namespace C1.FenleVel
{
    /// <summary>
    /// A range of table vectors starting at ordinal Position and covering Count vectors, with its
    /// own split, header/footer, style and binding settings. The owning collection is needed for
    /// Table, for the header/footer uniqueness checks and for parent lookups.
    /// </summary>
    [C1ClassSerialization(true)]
    public class TableVectorGroup : IComparable, IStyleOwner, IDocumentLocation, IC1NativeSerializable, IDataBindingOwner, IScriptContext, ISplitBehaviorObject
    {
        #region fields and constatns

        /// <summary>
        /// Set by the constructor or, during native deserialization, from the serializer's parent
        /// object before any property is read.
        /// </summary>
        [C1ParentReference]
        TableVectorGroupCollection _owner;
        /// <summary>
        /// Ordinal of the first vector. Together with _count it gives the range
        /// Position..LastPosition, which the collection's Delete and Insert shift and trim.
        /// </summary>
        [XmlAttribute("StartNumber")]
        int _position;
        [XmlAttribute("Count")]
        int _count;
        /// <summary>
        /// Bitmask of the c_flg constants. It starts with only the can-split bit set.
        /// </summary>
        int _flags = TableVectorGroup.c_DefFlags;
        [XmlAttribute("MinVectorsBefore"), DefaultValue(0)]
        int _minVectorsBefore = 0;
        [XmlAttribute("MinVectorsAfter"), DefaultValue(0)]
        int _minVectorsAfter = 0;
        [XmlAttribute("SplitBehavior"), DefaultValue(c_DefSplitBehavior)]
        SplitBehaviorEnum _splitBehavior = c_DefSplitBehavior;
        /// <summary>
        /// Stays null until the Style getter first creates it, so HasStyle and ShouldSerializeStyle
        /// can tell a group with no style of its own without creating one.
        /// </summary>
        [XmlElement("Style"), C1ReferenceDest, C1TypeSerialization(C1TypeSerializationEnum.None)]
        Style _style;
        [XmlElement("CellStyle"), C1ReferenceDest, C1TypeSerialization(C1TypeSerializationEnum.None)]
        Style _cellStyle;

        /// <summary>
        /// Bits within _flags. The header and footer setters throw if another group in the same
        /// collection already has that bit, so each of those four roles belongs to at most one
        /// group.
        /// </summary>
        internal const int c_flgCanSplit = 0x1;
        internal const int c_flgPageHeader = 0x2;
        internal const int c_flgPageFooter = 0x4;
        internal const int c_flgColumnHeader = 0x8;
        internal const int c_flgColumnFooter = 0x10;

        internal const int c_DefFlags = c_flgCanSplit;
        internal const SplitBehaviorEnum c_DefSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
        #endregion

        #region ctor
        internal TableVectorGroup()
        {
        }

        internal TableVectorGroup(TableVectorGroupCollection owner, int startNumber, int count)
        {
            _owner = owner;
            _position = startNumber;
            _count = count;
        }
        #endregion

        #region NativeSerialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        /// <summary>
        /// Ids used by NS_Serialize and matched in NS_DeserializeProp. Saved data reads back only
        /// while each value keeps its id.
        /// </summary>
        const int c_pidPosition = c_pidFirst;
        const int c_pidCount = 2;
        const int c_pidFlags = 3;
        const int c_pidMinVectorsBefore = 4;
        const int c_pidMinVectorsAfter = 5;
        const int c_pidSplitBehavior = 6;
        const int c_pidStyle = 7;
        const int c_pidCellStyle = 8;
        const int c_pidDataBinding = 9;
        const int c_pidSpanVectors = 10;
        const int c_pidPageBreakBehavior = 11;

        const GroupPageBreakBehavior c_DefPageBreakBehavior = GroupPageBreakBehavior.None;

        [XmlAttribute("PageBreak"), DefaultValue(c_DefPageBreakBehavior)]
        GroupPageBreakBehavior _pageBreakBehavior = c_DefPageBreakBehavior;

        /// <summary>
        /// Writes each property under its id. Where a default is passed, it is the same default the
        /// field starts with; Count is written with no default. Styles are written only when not
        /// empty, and DataBinding only when it has been created.
        /// </summary>
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteIntProp(c_pidPosition, _position, 0);
            writer.WriteIntProp(c_pidCount, _count);
            writer.WriteIntProp(c_pidFlags, _flags, c_DefFlags);
            writer.WriteIntProp(c_pidMinVectorsBefore, _minVectorsBefore, 0);
            writer.WriteIntProp(c_pidMinVectorsAfter, _minVectorsAfter, 0);
            writer.WriteEnumProp(c_pidSplitBehavior, (long)_splitBehavior, (long)c_DefSplitBehavior);
            writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
            writer.WriteStylePropIfNotEmpty(c_pidCellStyle, _cellStyle);
            writer.WriteObjectPropIfNotNull(c_pidDataBinding, _dataBinding, true);
            writer.WriteIntArrayProp(c_pidSpanVectors, _spanVectors);
            writer.WriteEnumProp(c_pidPageBreakBehavior, (long)_pageBreakBehavior, (long)c_DefPageBreakBehavior);
        }

        /// <summary>
        /// Restores the owner link first, then reads properties one by one until the reader reports
        /// none left.
        /// </summary>
        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            _owner = (TableVectorGroupCollection)reader.Serializer.ParentObject;
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            // Ids that are not listed here leave the group unchanged. Styles and DataBinding are
            // handed the current field so the reader can fill in an existing instance.
            switch (reader.PropId)
            {
                case c_pidPosition:
                    _position = reader.ReadInt();
                    break;
                case c_pidCount:
                    _count = reader.ReadInt();
                    break;
                case c_pidFlags:
                    _flags = reader.ReadInt();
                    break;
                case c_pidMinVectorsBefore:
                    _minVectorsBefore = reader.ReadInt();
                    break;
                case c_pidMinVectorsAfter:
                    _minVectorsAfter = reader.ReadInt();
                    break;
                case c_pidSplitBehavior:
                    _splitBehavior = (SplitBehaviorEnum)reader.ReadEnum();
                    break;
                case c_pidStyle:
                    _style = reader.ReadStyle(_style);
                    break;
                case c_pidCellStyle:
                    _cellStyle = reader.ReadStyle(_cellStyle);
                    break;
                case c_pidDataBinding:
                    _dataBinding = (C1DataBinding)reader.ReadObject(_dataBinding, null, typeof(C1DataBinding));
                    break;
                case c_pidSpanVectors:
                    _spanVectors = reader.ReadIntArray();
                    break;
                case c_pidPageBreakBehavior:
                    _pageBreakBehavior = (GroupPageBreakBehavior)reader.ReadEnum();
                    break;
            }
        }


        [Obfuscation(Exclude = true), global::SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeStyle()
        {
            // Follows the ShouldSerialize naming convention. The style is emitted only when one
            // exists and it reports something to write.
            return _style != null && _style.ShouldSerialize();
        }

        [Obfuscation(Exclude = true), global::SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeCellStyle()
        {
            return _cellStyle != null && _cellStyle.ShouldSerialize();
        }


        #endregion

        #region XmlSerialization

        /// <summary>
        /// XML view of _flags. The setter turns the can-split bit into SplitBehavior and keeps the
        /// bit set in the stored flags.
        /// </summary>
        [XmlAttribute("Flags"), DefaultValue(TableVectorGroup.c_DefFlags)]
        int SerializeFlags
        {
            get
            {
                return _flags;
            }
            set
            {
                // Only the can-split bit is translated. For example, value 0x2 has that bit
                // cleared, so _splitBehavior becomes Never and _flags becomes 0x3.
                const int c_newFlags = c_flgCanSplit;
                if ((value & c_newFlags) != (c_DefFlags & c_newFlags))
                {
                    if ((value & c_newFlags) == 0)
                        _splitBehavior = SplitBehaviorEnum.Never;
                    else
                        _splitBehavior = SplitBehaviorEnum.SplitIfNeeded;
                }
                // The default bits are always ORed back in, so after a set _flags always contains
                // c_flgCanSplit regardless of the incoming value.
                _flags = value | c_DefFlags;
            }
        }

        #endregion

        /// <summary>
        /// Changes the count only. The collection's cache indexes groups by every covered ordinal,
        /// so a caller changing the range must rebuild it.
        /// </summary>
        internal void SetCount(int count)
        {
            _count = count;
        }

        /// <summary>
        /// Adds fonts only from styles that already exist, so collecting fonts never creates a
        /// style.
        /// </summary>
        internal void GetFonts(TelviLor.UniqueFonts fonts)
        {
            if (_style != null)
                fonts.AddStyle(_style);
            if (_cellStyle != null)
                fonts.AddStyle(_cellStyle);
        }

        #region properties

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
        /// <summary>
        /// Used by the collection's Delete and Insert to move and resize ranges in place.
        /// </summary>
        internal int StartNumberInt
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
        internal int CountInt
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
            }
        }

        /// <summary>
        /// Copies split, flag and style settings but not Position or Count, which the caller
        /// supplies through the constructor. Flags are copied without the uniqueness checks the
        /// header/footer setters make.
        /// </summary>
        public void AssignFrom(TableVectorGroup source)
        {
            _flags = source._flags;
            _minVectorsAfter = source._minVectorsAfter;
            _minVectorsBefore = source._minVectorsBefore;
            _splitBehavior = source._splitBehavior;
            // Reading Style creates this group's own style if needed, then copies the source's
            // non-inherited values into it. A source with no style clears ours instead.
            if (source._style != null)
                Style.AssignNonInheritedFrom(source.Style);
            else
                _style = null;
            if (source._cellStyle != null)
                CellStyle.AssignNonInheritedFrom(source.CellStyle);
            else
                _cellStyle = null;
        }

        /// <summary>
        /// Gets the <see cref="C1.FenleVel.TableVectorGroupCollection"/> containing this group.
        /// </summary>
        public TableVectorGroupCollection Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// Gets the <see cref="RenderTable"/> instance containing this list.
        /// </summary>
        public RenderTable Table
        {
            get
            {
                return _owner.Table;
            }
        }

        public int Position
        {
            get
            {
                return _position;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// Ordinal of the last covered vector. For example, Position 3 and Count 4 give 3 + 4 - 1 =
        /// 6; with Count 0 it is Position - 1.
        /// </summary>
        public int LastPosition
        {
            get
            {
                return _position + _count - 1;
            }
        }

        /// <summary>
        /// Determines if the group should be split between column fragments or page fragments 
        /// if there is no enough space for the group. 
        /// </summary>
        public SplitBehaviorEnum SplitBehavior
        {
            get
            {
                return _splitBehavior;
            }
            set
            {
                _splitBehavior = value;
            }
        }

        /// <summary>
        /// Maps onto SplitBehavior: true for the three split modes listed, false for any other
        /// value. Setting true gives SplitIfNeeded and setting false gives Never, so a round trip
        /// can change the original mode.
        /// </summary>
        [Obsolete("Use SplitBehavior instead")]
        public bool CanSplit
        {
            get
            {
                return
                    _splitBehavior is SplitBehaviorEnum.SplitIfLarge or
                    SplitBehaviorEnum.SplitIfNeeded or
                    SplitBehaviorEnum.SplitNewPage;
            }
            set
            {
                _splitBehavior = value ? SplitBehaviorEnum.SplitIfNeeded : SplitBehaviorEnum.Never;
            }
        }

        public bool PageHeader
        {
            get
            {
                return (_flags & c_flgPageHeader) != 0;
            }
            set
            {
                // Returning early when the value is unchanged keeps a group that already holds the
                // role from failing the check against itself.
                if (PageHeader == value)
                    return;
                // The owner is asked for any group already marked as page header, and setting a
                // second one throws.
                if (value && _owner.GetPageHeader() != null)
                    throw new Exception(Strings.TableVectorGroup.Errors.PageHeaderDefinedAlready);
                Utils.SetFlag(ref _flags, c_flgPageHeader, value);
            }
        }

        public bool PageFooter
        {
            get
            {
                return (_flags & c_flgPageFooter) != 0;
            }
            set
            {
                if (PageFooter == value)
                    return;
                if (value && _owner.GetPageFooter() != null)
                    throw new Exception(Strings.TableVectorGroup.Errors.PageFooterDefinedAlready);
                Utils.SetFlag(ref _flags, c_flgPageFooter, value);
            }
        }

        public bool ColumnHeader
        {
            get
            {
                return (_flags & c_flgColumnHeader) != 0;
            }
            set
            {
                if (ColumnHeader == value)
                    return;
                if (value && _owner.GetColumnHeader() != null)
                    throw new Exception(Strings.TableVectorGroup.Errors.ColumnHeaderDefinedAlready);
                Utils.SetFlag(ref _flags, c_flgColumnHeader, value);
            }
        }

        public bool ColumnFooter
        {
            get
            {
                return (_flags & c_flgColumnFooter) != 0;
            }
            set
            {
                if (ColumnFooter == value)
                    return;
                if (value && _owner.GetColumnFooter() != null)
                    throw new Exception(Strings.TableVectorGroup.Errors.ColumnFooterDefinedAlready);
                Utils.SetFlag(ref _flags, c_flgColumnFooter, value);
            }
        }


        /// <summary>
        /// Combines the page and column header bits into one enum value. The setter applies
        /// PageHeader first and then ColumnHeader, each with its own uniqueness check.
        /// </summary>
        public TableHeaderEnum Header
        {
            get
            {
                TableHeaderEnum flags = TableHeaderEnum.None;
                if (PageHeader)
                    flags |= TableHeaderEnum.Page;
                if (ColumnHeader)
                    flags |= TableHeaderEnum.Column;
                return flags;
            }
            set
            {
                PageHeader = (value & TableHeaderEnum.Page) != 0;
                ColumnHeader = (value & TableHeaderEnum.Column) != 0;
            }
        }


        /// <summary>
        /// Same scheme as Header, built from the page and column footer bits.
        /// </summary>
        public TableFooterEnum Footer
        {
            get
            {
                TableFooterEnum flags = TableFooterEnum.None;
                if (PageFooter)
                    flags |= TableFooterEnum.Page;
                if (ColumnFooter)
                    flags |= TableFooterEnum.Column;
                return flags;
            }
            set
            {
                PageFooter = (value & TableFooterEnum.Page) != 0;
                ColumnFooter = (value & TableFooterEnum.Column) != 0;
            }
        }

        /// <summary>
        /// Use this property to keep at least C vectors of the group on the page before splitting.
        /// </summary>
        public int MinVectorsBefore
        {
            get
            {
                return _minVectorsBefore;
            }
            set
            {
                _minVectorsBefore = value;
            }
        }

        /// <summary>
        /// Use this property to keep at least C vectors of the group on the page after splitting.
        /// </summary>
        public int MinVectorsAfter
        {
            get
            {
                return _minVectorsAfter;
            }
            set
            {
                _minVectorsAfter = value;
            }
        }

        /// <summary>
        /// Returns the style, applied by the document engine after default style of the table.
        /// Default value of TableVectorGroup style inherits all properties from Table style.
        /// Style applies to the border and spacing area around vectors.
        /// </summary>
        /// <remarks>
        /// See the <see cref="Style"/> class for more information on style properties.
        /// </remarks>
        public Style Style
        {
            // Created on first read as an inline style owned by this group, so merely reading it
            // makes HasStyle true and ShouldSerializeStyle depends on its contents.
            get
            {
                if (_style == null)
                    _style = Style.CreateInlineStyle(this);
                return _style;
            }
        }

        /// <summary>
        /// Gets style to apply to the cells of the group. 
        /// Default value of CellStyle inherits all properties from Table style. 
        /// </summary>
        /// <remarks>
        /// See the <see cref="Style"/> class for more information on style properties.
        /// </remarks> 
        public Style CellStyle
        {
            // Lazily created like Style. The collection reads it for cells only when HasCellStyle
            // is true.
            get
            {
                if (_cellStyle == null)
                    _cellStyle = Style.CreateInlineStyle(this);
                return _cellStyle;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use Position instead.")]
        public int StartNumber
        {
            get
            {
                return _position;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use LastPosition instead.")]
        public int LastNumber
        {
            get
            {
                return LastPosition;
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders groups by position ascending; at equal positions the longer group comes first. A
        /// Point with X as position and Y as count is also accepted, which is how FindGroup and the
        /// indexer search.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            Point group;

            TableVectorGroup g = obj as TableVectorGroup;
            if (g != null)
                group = new Point(g._position, g._count);
            else
                group = (Point)obj;

            // Example: this group (2,5) compared with Point(2,3) gives x = 0, so the result is 3 -
            // 5 = -2 and the longer group sorts first.
            int x = _position - group.X;
            if (x == 0)
                return group.Y - _count;
            return x;
        }

        #endregion

        #region IStyleOwner Members

        /// <summary>
        /// The group supplies no property values of its own to its style. Ambient values come from
        /// AmbientParent, which is the table.
        /// </summary>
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
            get { return Table; }
        }

        /// <summary>
        /// The dictionary and embedded fonts are shared with the table rather than kept per group.
        /// </summary>
        Dictionary IStyleOwner.Dictionary
        {
            get { return ((IStyleOwner)Table).Dictionary; }
        }

        EmbeddedFontCollection IStyleOwner.EmbeddedFonts
        {
            get { return ((IStyleOwner)Table).EmbeddedFonts; }
        }

        #endregion

        #region IC1NativeSerializable Members

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #endregion

        /// <summary>
        /// Finds the page of the first table fragment holding this group's range. Which table
        /// lookup is used depends on whether the owner is the table's column groups or row groups,
        /// and a group in neither, or with no placed range, gives null.
        /// </summary>
        C1Page GetDocumentLocationPaage()
        {
            if (Owner == Table.ColGroups)
            {
                RenderTableFragment f = null;
                double l = 0;
                double d = 0;
                // The table reports the fragment, offset and extent of the column range; only the
                // fragment is used here.
                if (!Table.GetColRangePosition(Position, Count, ref f, ref l, ref d))
                    return null;
                return f.Page;
            }
            else if (Owner == Table.RowGroups)
            {
                RenderTableFragment f = null;
                double p = 0;
                double d = 0;
                if (!Table.GetRowRangePosition(Position, Count, ref f, ref p, ref d))
                    return null;
                return f.Page;
            }
            return null;
        }

        /// <summary>
        /// Returns the parent group if exists in the groups collection.
        /// Null if no parent group exists.
        /// </summary>
        internal TableVectorGroup GetParent()
        {
            // Walks backwards from the entry just before this group and returns the nearest
            // earlier group whose range fully contains this one.
            int b = _owner.IndexOf(this) - 1;
            for (; b >= 0; b--)
            {
                // Containment is inclusive at both ends. For example, (2,5) covering 2..6 contains
                // (3,2) covering 3..4, and an identical range also counts.
                if (_owner[b].Position <= Position && _owner[b].LastPosition >= LastPosition)
                    break;
            }
            if (b < 0)
                return null;
            return _owner[b];
        }

        /// <summary>
        /// Enumerates all parents and finds the relevant data source.
        /// Returns null if no binding is defined for the group or a parent.
        /// </summary>
        internal C1DataBinding GetActiveDataBinding()
        {
            // Starts with this group itself and moves outward through parents, returning the first
            // binding whose mode includes the List flag.
            for (TableVectorGroup b = this; b != null; b = b.GetParent())
            {
                if ((b.DataBindingMode & DataBindingModeEnum.List) != 0)
                    return b.DataBinding;
            }
            return null;
        }

        internal GroupPageBreakBehavior PageBreakBehavior
        {
            get
            {
                return _pageBreakBehavior;
            }
            set
            {
                _pageBreakBehavior = value;
            }
        }


        [XmlElement("DataBinding"), C1ReferenceDest, C1TypeSerialization(C1TypeSerializationEnum.None)]
        C1DataBinding _dataBinding;

        /// <summary>
        /// Stored and serialized as given; nothing in this class reads or checks its contents.
        /// </summary>
        [
        XmlElement("SpanVectors"),
        C1TypeSerialization(C1TypeSerializationEnum.None),
        ]
        int[] _spanVectors;


        /// <summary>
        /// Reading this creates a binding object when none exists. DataBindingMode and
        /// DataBindingDefined read the field directly, so they do not create one.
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

        public int[] SpanVectors
        {
            get
            {
                return _spanVectors;
            }
            set
            {
                _spanVectors = value;
            }
        }

        public bool DataBindingDefined
        {
            get
            {
                return DataBindingMode != DataBindingModeEnum.None;
            }
        }

        /// <summary>
        /// An unbound group reports None because no binding object exists yet.
        /// </summary>
        public DataBindingModeEnum DataBindingMode
        {
            get
            {
                if (_dataBinding != null)
                    return _dataBinding.Mode;
                return DataBindingModeEnum.None;
            }
        }

        #region IDocumentLocation Members

        /// <summary>
        /// Returns -1 when the group has no page, for example before layout or when it belongs to
        /// neither row nor column groups.
        /// </summary>
        int IDocumentLocation.PageIndex
        {
            get
            {
                C1Page page = GetDocumentLocationPaage();
                if (page != null)
                    return page.Index;
                return -1;
            }
        }

        int IDocumentLocation.PageNo
        {
            get
            {
                C1Page page = GetDocumentLocationPaage();
                if (page != null)
                    return page.PageNo;
                return -1;
            }
        }

        /// <summary>
        /// Builds the rectangle in fragment-inner coordinates, spanning the full inner height for
        /// columns or the full inner width for rows. It then moves that rectangle to page
        /// coordinates.
        /// </summary>
        RectangleD IDocumentLocation.Location
        {
            get
            {
                RectangleD rect;
                RenderTableFragment f = null;
                if (Owner == Table.ColGroups)
                {
                    double x = 0;
                    double width = 0;
                    if (!Table.GetColRangePosition(Position, Count, ref f, ref x, ref width))
                        return RectangleD.Empty;
                    rect = new RectangleD(x, 0, width, f.InnerHeight);
                }
                else if (Owner == Table.RowGroups)
                {
                    double y = 0;
                    double height = 0;
                    if (!Table.GetRowRangePosition(Position, Count, ref f, ref y, ref height))
                        return RectangleD.Empty;
                    rect = new RectangleD(0, y, f.InnerWidth, height);
                }
                else
                    return RectangleD.Empty;
                // Adds the fragment's inner offset and then the fragment's top-left on the page.
                // Both are needed, because the table range position is relative to the fragment's
                // inner area.
                rect.Offset(f.InnerLeft, f.InnerTop);
                rect.Offset(f.BoundsOnPage.TopLeft);
                return rect;
            }
        }

        UnitTypeEnum IDocumentLocation.LocationUnit
        {
            get
            {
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

        #endregion

        #region IDataBindingOwner Members

        TelviLor IDataBindingOwner.GetDocument()
        {
            return Table.Document;
        }

        /// <summary>
        /// Unlike GetActiveDataBinding, this skips the group itself and accepts any non-None mode.
        /// If no parent group is bound, the table's own parent lookup decides.
        /// </summary>
        C1DataBinding IDataBindingOwner.GetParentDataBinding(C1DataBinding child)
        {
            for (TableVectorGroup g = GetParent(); g != null; g = g.GetParent())
            {
                if (g.DataBindingMode != DataBindingModeEnum.None)
                    return g.DataBinding;
            }
            return ((IDataBindingOwner)Owner.Table).GetParentDataBinding(child);
        }

        IDocumentLocation IDataBindingOwner.GetDocumentLocation()
        {
            return this;
        }

        #endregion

        #region IScriptContext Members

        TelviLor IScriptContext.Document
        {
            get { return Table.Document; }
        }

        /// <summary>
        /// A group has no single page as a script context, so Page, Hyperlink and LinkTarget are
        /// all null.
        /// </summary>
        C1Page IScriptContext.Page
        {
            get { return null; }
        }

        C1DataBinding IScriptContext.GetActiveDataBinding()
        {
            return GetActiveDataBinding();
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

        RenderObject ISplitBehaviorObject.RenderObject
        {
            get { return Table; }
        }

        /// <summary>
        /// Narrows the fragment's page bounds to this group's rows or columns. It uses the
        /// fragment's ordinal arrays to find which of its slots the range occupies.
        /// </summary>
        RectangleD ISplitBehaviorObject.GetPageBounds(RenderFragment rf)
        {
            RenderTableFragment f = rf as RenderTableFragment;
            RenderTable t = f.RenderObject;
            RectangleD rc = rf.BoundsOnPage;
            if (Owner == t.RowGroups)
            {
                int min, max;
                // Gives the first and last fragment slot indexes whose ordinals fall within
                // Position..LastPosition.
                RenderTableFragment.IndexesOfNumbersRange(f.RowsOrdinals, this.Position, this.LastPosition, out min, out max);
                rc.Height = 0;
                // Offset by the sizes of the slots before the range, then sum the sizes within it.
                // For example, sizes [10,20,30,40] with min 1 and max 2 give Y += 10 and Height =
                // 50.
                for (int i = 0; i < min; i++)
                    rc.Y += f.RowsSizes[i];
                for (int i = min; i <= max; i++)
                    rc.Height += f.RowsSizes[i];
            }
            else
            {
                int min, max;
                RenderTableFragment.IndexesOfNumbersRange(f.ColsOrdinals, this.Position, this.LastPosition, out min, out max);
                rc.Width = 0;
                for (int i = 0; i < min; i++)
                    rc.X += f.ColsSizes[i];
                for (int i = min; i <= max; i++)
                    rc.Width += f.ColsSizes[i];
            }
            return rc;
        }
    }

    #region TableVectorGroupCollection


    /// <summary>
    /// List of groups for one dimension of a table. It also keeps a per-ordinal cache that the
    /// style lookups use to find, for any vector, the groups covering it.
    /// </summary>
    [C1ClassSerialization(true)]
    public class TableVectorGroupCollection : FastList, IC1SerializableObject
    {
        internal TableVectorGroupCollection()
        {
        }
        internal TableVectorGroupCollection(TableVectorCollection vectors)
        {
            _vectors = vectors;
        }

        /// <summary>
        /// The vectors collection whose owner is the RenderTable this collection serves.
        /// </summary>
        TableVectorCollection _vectors;
        /// <summary>
        /// Maps a vector ordinal to the groups covering it. It is rebuilt after Delete, Insert,
        /// AssignFrom and deserialization, and extended by the position indexer.
        /// </summary>
        Cache _cache = new Cache();

        /// <summary>
        /// Adds groups from the last list index to the first. Because Cache.AddGroup inserts after
        /// equal counts, groups of equal size end up ordered with higher list indexes first.
        /// </summary>
        internal void BuildCache()
        {
            _cache.Clear();
            for (int i = InnerList.Count - 1; i >= 0; i--)
                _cache.AddGroup(this[i]);
        }

        /// <summary>
        /// Removes ordinals position..position+count-1 from every group range, trimming, shifting
        /// or dropping groups as they overlap the removed block.
        /// </summary>
        internal void Delete(int position, int count)
        {
            int end = position + count;
            int groupsIndex = 0;
            while (groupsIndex < InnerList.Count)
            {
                TableVectorGroup g = (TableVectorGroup)this[groupsIndex];
                // The group starts before the block. If it ends inside the block, it keeps only
                // the part before it; if it extends past, it shrinks by count. For example, group
                // (1,5) with Delete(3,2) becomes (1,3).
                if (g.Position < position)
                {
                    if (g.LastPosition >= position)
                    {
                        if (g.LastPosition < end)
                            g.CountInt = (position - g.Position);
                        else
                            g.CountInt -= count;
                    }
                }
                else
                {
                    // The group starts inside the block. If it extends past end, the survivors
                    // slide down to position; for example, (4,3) covering 4..6 with Delete(3,2)
                    // becomes (3,2).
                    if (g.Position < end)
                    {
                        if (g.LastPosition >= end)
                        {
                            g.CountInt = g.LastPosition - end + 1;
                            g.StartNumberInt = position;
                        }
                        else
                        {
                            // The group lies wholly inside the block, so it is removed. The index
                            // is not advanced, because the next group has moved into this slot.
                            InnerList.RemoveAt(groupsIndex);
                            continue;
                        }
                    }
                    else
                        g.StartNumberInt -= count;
                }
                groupsIndex++;
            }
            BuildCache();
        }

        /// <summary>
        /// Opens count new ordinals at position. Groups starting before it and reaching it grow;
        /// groups starting at or after it move. For example, with Insert(3,2), (2,3) becomes (2,5)
        /// and (3,1) becomes (5,1), while groups ending before 3 stay put.
        /// </summary>
        internal void Insert(int position, int count)
        {
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.LastPosition >= position)
                {
                    if (g.Position < position)
                        g.CountInt += count;
                    else
                        g.StartNumberInt += count;
                }
            }
            BuildCache();
        }

        /// <summary>
        /// Checks the styles of groups covering the vector from the smallest group upward and
        /// returns the first non-null value, so the innermost styled group wins. It returns null
        /// when no group covers the position.
        /// </summary>
        internal object GetPropValueNoDefTable(int position, int propKey, IScriptContext context)
        {
            List<TableVectorGroup> groups = _cache.GetGroups(position);
            if (groups == null)
                return null;
            foreach (TableVectorGroup g in groups)
            {
                // HasStyle keeps groups without their own style from getting one created just by
                // this lookup.
                if (g.HasStyle)
                {
                    object o = g.Style.GetPropValueNoDefTable(propKey, context);
                    if (o != null)
                        return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Same cache walk as GetPropValueNoDefTable, but it reads each group's CellStyle.
        /// </summary>
        internal object GetPropValueNoDefTableFromCellStyle(int position, int propKey, IScriptContext context)
        {
            List<TableVectorGroup> groups = _cache.GetGroups(position);
            if (groups == null)
                return null;
            foreach (TableVectorGroup g in groups)
            {
                if (g.HasCellStyle)
                {
                    object o = g.CellStyle.GetPropValueNoDefTable(propKey, context);
                    if (o != null)
                        return o;
                }
            }
            return null;
        }

        internal int Count
        {
            get
            {
                return InnerList.Count;
            }
        }

        internal TableVectorGroup this[int index]
        {
            get
            {
                return (TableVectorGroup)InnerList[index];
            }
        }

        /// <summary>
        /// Clears the collection and copies each group's range and settings. SpanVectors,
        /// PageBreakBehavior and DataBinding are not copied by the group's AssignFrom, and the
        /// cache is rebuilt afterwards.
        /// </summary>
        public void AssignFrom(TableVectorGroupCollection source)
        {
            Clear();
            foreach (TableVectorGroup sourceGroup in source)
            {
                TableVectorGroup newGroup = new TableVectorGroup(this, sourceGroup.Position, sourceGroup.Count);
                newGroup.AssignFrom(sourceGroup);
                InnerList.Add(newGroup);
            }
            BuildCache();
        }

        /// <summary>
        /// Returns the group that has the PageHeader property set or null.
        /// </summary>
        public TableVectorGroup GetPageHeader()
        {
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.PageHeader)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// Returns the group that has the PageFooter property set or null.
        /// </summary>
        public TableVectorGroup GetPageFooter()
        {
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.PageFooter)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// Returns the group that has the ColumnHeader property set or null.
        /// </summary>
        public TableVectorGroup GetColumnHeader()
        {
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.ColumnHeader)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// Returns the group that has the ColumnFooter property set or null.
        /// </summary>
        public TableVectorGroup GetColumnFooter()
        {
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.ColumnFooter)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// One past the highest LastPosition of any group. For example, groups ending at 4 and 9
        /// give 10; an empty collection gives 0.
        /// </summary>
        public int GetBound()
        {
            int docMax = -1;
            foreach (TableVectorGroup g in InnerList)
                docMax = Math.Max(docMax, g.LastPosition);
            docMax++;
            return docMax;
        }

        /// <summary>
        /// Returns the group that has the specified StartNumber and Count properties or null 
        /// if no group with the specified number and count found.
        /// </summary>
        public TableVectorGroup FindGroup(int position, int count)
        {
            // Searches with a Point so CompareTo can match position and count exactly.
            Point p = new Point(position, count);
            int index;
            if (FindObjectIndex(p, out index))
                return (TableVectorGroup)InnerList[index];
            return null;
        }

        /// <summary>
        /// Returns all groups that have the specified position inside their vectors range or null 
        /// if no group found.
        /// </summary>
        public ArrayList FindGroupsAtPos(int position)
        {
            // An empty collection gives null. Otherwise a list is returned, which may have no
            // items when no group covers the position.
            if (InnerList.Count == 0)
                return null;
            ArrayList list = new ArrayList();
            foreach (TableVectorGroup g in InnerList)
            {
                if (g.Position <= position && g.LastPosition >= position)
                    list.Add(g);
            }
            return list;
        }

        /// <summary>
        /// Gets RenderTable instance containing this collection.
        /// </summary>
        public RenderTable Table
        {
            get
            {
                return _vectors.Owner;
            }
        }

        /// <summary>
        /// Used to create a new group or to modify position of an existing group.
        /// </summary>
        /// <value>
        /// If a group with the specified number and count does not exist in the collection 
        /// a new empty group will be added. Numbers are ordinal. 
        /// </value>
        public TableVectorGroup this[int position, int count]
        {
            get
            {
                // Ranges must cover at least one vector.
                if (count <= 0)
                    throw new ArgumentException();
                int index;
                if (FindObjectIndex(new Point(position, count), out index))
                    return this[index];
                TableVectorGroup tg = new TableVectorGroup(this, position, count);
                // On a miss the index from FindObjectIndex is used as the insertion slot. The new
                // group is also added to the cache at once, so no full rebuild is needed.
                InnerList.Insert(index, tg);
                _cache.AddGroup(tg);
                return tg;
            }
        }

        #region IC1SerializableObject Members

        void IC1SerializableObject.SetParent(object parent)
        {
        }

        /// <summary>
        /// Rebuilds the cache because deserialization fills the list without going through the
        /// indexer.
        /// </summary>
        void IC1SerializableObject.AfterDeserialization(SerializerBase serializer)
        {
            BuildCache();
        }

        string IC1SerializableObject.Text
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        #endregion



        internal DataBinding.C1DataBinding GetParentGroupDataBinding(int position, C1DataBinding dataBinding)
        {
            // Walks from the end of the list for a bound group that covers the position, shares
            // the given binding's data source and defines grouping.
            for (int i = InnerList.Count - 1; i >= 0; i--)
            {
                TableVectorGroup g = this[i];
                if (g.Position <= position && g.LastPosition >= position && g.DataBindingMode != DataBindingModeEnum.None &&
                    g.DataBinding.DataSource == dataBinding.DataSource && g.DataBinding.Grouping.Defined)
                    return g.DataBinding;
            }
            return null;
        }

        /// <summary>
        /// Returns the binding of the group with the highest list index that covers the position
        /// and has any binding mode.
        /// </summary>
        internal DataBinding.C1DataBinding GetDataBinding(int position)
        {
            for (int i = InnerList.Count - 1; i >= 0; i--)
            {
                TableVectorGroup g = this[i];
                if (g.Position <= position && g.LastPosition >= position && g.DataBindingMode != DataBindingModeEnum.None)
                    return g.DataBinding;
            }
            return null;
        }

        /// <summary>
        /// Adds the group through the list's own Add. Unlike the position indexer, this does not
        /// touch the cache, so style lookups see the group only after BuildCache runs.
        /// </summary>
        internal TableVectorGroup AddGroup(int ordinal, int count)
        {
            TableVectorGroup g = new TableVectorGroup(this, ordinal, count);
            Add(g);
            return g;
        }

        public bool DataBindingDefined
        {
            get
            {
                return DataBindingMode != DataBindingModeEnum.None;
            }
        }

        /// <summary>
        /// List when at least one group is bound in List mode; groups in Internal mode alone leave
        /// the collection at None.
        /// </summary>
        public DataBindingModeEnum DataBindingMode
        {
            get
            {
                bool hasList = false;
                foreach (TableVectorGroup g in this)
                {
                    switch (g.DataBindingMode)
                    {
                        case DataBindingModeEnum.List:
                            hasList = true;
                            break;
                        case DataBindingModeEnum.Internal:
                            break;
                    }
                }
                if (!hasList)
                    return DataBindingModeEnum.None;
                return DataBindingModeEnum.List;
            }
        }

        /// <summary>
        /// Dictionary from vector ordinal to the groups covering that ordinal. Each list is sorted
        /// by Count ascending so the narrowest group comes first.
        /// </summary>
        private class Cache : Dictionary<int, List<TableVectorGroup>>
        {
            public List<TableVectorGroup> GetGroups(int vector)
            {
                List<TableVectorGroup> l;
                TryGetValue(vector, out l);
                return l;
            }

            /// <summary>
            /// Creates and stores an empty list the first time an ordinal is seen.
            /// </summary>
            public List<TableVectorGroup> GetOrAddGroups(int vector)
            {
                List<TableVectorGroup> l;
                if (TryGetValue(vector, out l))
                    return l;
                l = new List<TableVectorGroup>();
                this.Add(vector, l);
                return l;
            }

            /// <summary>
            /// Adds the group under every ordinal from Position to LastPosition. For example, (3,2)
            /// goes into the lists for 3 and 4.
            /// </summary>
            public void AddGroup(TableVectorGroup group)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    List<TableVectorGroup> list = GetOrAddGroups(group.Position + i);
                    int index = 0;

                    // Skips past every entry with a count less than or equal to this group's, so
                    // equal counts keep their insertion order and smaller groups always stay
                    // ahead.
                    for (; index < list.Count && list[index].Count <= group.Count; index++)
                        ;

                    list.Insert(index, group);
                }
            }

        }
    }

    #endregion
}
