/*
 * Lays out a document's top-level render objects onto pages and tracks where the next
 * auto-positioned object goes. Three points (_curDocPoint, _curInlineStartPoint and
 * _curMaxBottomPoint) are the shared state. StartDoc or Generate set them; objects being resolved
 * ask GetChildAutoPos for a place, hand their fragments back to AcceptFragment, and
 * AfterFragmentProcessing then advances the points by the document's Stacking. AcceptFragment
 * passes each fragment to ProcessFragment, which puts it whole with PutFragment or cuts it across
 * pages or columns in SplitFragment; a false result means the object must be resolved again. The
 * Render*, NewPage, NewColumn and NewLine methods add or move content one step at a time, and the
 * children list is written and read through the native serializer.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;
using System.Drawing;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Root of the document tree: IDocumentTreeNode gives it no parent or siblings, and lookups by
    /// id or name go into _children. Through IDocumentPart it serves as the page part that the body
    /// objects are placed in.
    /// </summary>
    [C1ClassSerialization(true)]
    public class DocumentBody : ICollectionOwner, IC1NativeSerializable, IDocumentPart, IDocumentTreeNode
    {
        #region Private members
        /// <summary>
        /// Back reference to the owning document. It is set by the internal constructor, or from
        /// the reader's parent object on deserialization. Children receive it when inserted or
        /// read.
        /// </summary>
        [C1ParentReference]
        private TelviLor _document;

        /// <summary>
        /// Stays null until Children is first read or a list is deserialized. HasChildren therefore
        /// treats null and empty alike, and code that must not create the list checks HasChildren
        /// first.
        /// </summary>
        [XmlElement("Children")]
        [C1CollectionSerialization(false, true)]
        [C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.None)]
        private RenderObjectCollection _children;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        /// <summary>
        /// Property id under which the children list is written and recognised again on read.
        /// </summary>
        private const int c_pidChildren = 1;

        /// <summary>
        /// Position (column plus X and Y) where the next auto-positioned fragment is tried. Null
        /// before StartDoc or Generate and after ClearTemporaryInfo, so the placement methods need
        /// one of those to have run.
        /// </summary>
        private DocPoint _curDocPoint;
        /// <summary>
        /// Start of the current inline line. In InlineLeftToRight stacking each placed fragment
        /// returns to this Y and column, and it is re-synced whenever a new area, line, page or
        /// column begins.
        /// </summary>
        private DocPoint _curInlineStartPoint;
        /// <summary>
        /// Lowest point reached by any auto-positioned fragment since the last line or area start.
        /// It stays null until the first such fragment; NewLine and StartNewArea use it to open the
        /// next line below everything placed so far.
        /// </summary>
        private DocPoint _curMaxBottomPoint;
        /// <summary>
        /// Stacking value that was in effect when the previous auto fragment was placed. A
        /// difference from the current Stacking makes AfterFragmentProcessing restart below
        /// _curMaxBottomPoint.
        /// </summary>
        private StackingRulesEnum _priorStackingRules;
        /// <summary>
        /// Held only for the IDocumentPart.ResolvingStack property; ClearTemporaryInfo drops it.
        /// </summary>
        private ResolvingStack _resolvingStack;
        #endregion

        #region Temp variables
        /// <summary>
        /// Non-null only between RenderInlineBegin and RenderInlineEnd. RenderInline dereferences
        /// it without a check, so it expects RenderInlineBegin first; AddAnchor uses it to decide
        /// where an anchor goes.
        /// </summary>
        private InlineInfo _currentInlineInfo;
        /// <summary>
        /// Graphics being collected since RenderBlockGraphicsBegin; RenderBlockGraphicsEnd places
        /// it as a block object and clears the field.
        /// </summary>
        private RenderGraphics _currentBlockRenderGraphics;
        /// <summary>
        /// Graphics with a fixed X and Y, collected since RenderDirectGraphicsBegin and placed by
        /// RenderDirectGraphicsEnd.
        /// </summary>
        private RenderGraphics _currentDirectRenderGraphics;
        /// <summary>
        /// Anchor added outside an inline paragraph. It is attached to the next object given to
        /// RenderBlock or RenderDirect; a second AddAnchor before that replaces it.
        /// </summary>
        private C1Anchor _waitingAnchor;
        #endregion

        #region Private methods
        /// <summary>
        /// Leaves _document null; NS_Deserialize fills it in from the reader.
        /// </summary>
        private DocumentBody() { }
        #endregion

        #region Constructors
        internal DocumentBody(TelviLor document)
        {
            _document = document;
        }
        #endregion

        #region Serialization
        #region IC1NativeSerializable implementation
        /// <summary>
        /// Only the children list is written; the document reference is not stored because
        /// NS_Deserialize takes it back from the serializer's parent object.
        /// </summary>
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteListPropIfNotEmpty(c_pidChildren, _children, OwnedCollectionBaseSerializer.Instance, false);
        }

        /// <summary>
        /// The document must be taken before any property is read, since NS_DeserializeProp hands
        /// it to every child it reads. Properties are then read one at a time until ReadProp
        /// returns false.
        /// </summary>
        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            _document = (TelviLor)reader.Serializer.ParentObject;
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            // Ids other than c_pidChildren are ignored, so unknown properties are skipped without
            // error.
            if (reader.PropId == c_pidChildren)
            {
                _children = (RenderObjectCollection)reader.ReadObject(_children, OwnedCollectionBaseSerializer.Instance, typeof(RenderObjectCollection));
                // read objects are not inserted through the collection, so they get the document
                // here, as OnInsert gives it to added ones
                if (_children != null)
                    foreach (RenderObject ro in _children)
                        ro.SetDocument(_document);
            }
        }
        #endregion
        #endregion

        #region Clear data storage
        /// <summary>
        /// Detaches the collection from this owner before dropping it. Afterwards HasChildren is
        /// false and the next Children read creates a new empty list.
        /// </summary>
        internal void Clear()
        {
            if (_children != null)
            {
                _children.Owner = null;
                _children = null;
            }
        }
        #endregion

        #region Public properties
        public TelviLor Document { get { return _document; } }

        /// <summary>
        /// Read through the document each time, so it can change between fragments;
        /// AfterFragmentProcessing compares it with _priorStackingRules to notice such a change.
        /// </summary>
        public StackingRulesEnum Stacking { get { return _document.Stacking; } }

        public bool HasChildren { get { return (_children != null && _children.Count > 0); } }

        /// <summary>
        /// Reading this property creates the list, so HasChildren is used where an empty body must
        /// stay without one.
        /// </summary>
        public RenderObjectCollection Children
        {
            get
            {
                if (_children == null)
                    _children = new RenderObjectCollection(this);
                return _children;
            }
        }
        #endregion

        #region ICollectionOwner implementation
        /// <summary>
        /// Of the collection callbacks only OnInsert does anything; clearing, removing and
        /// replacing items need no bookkeeping here.
        /// </summary>
        void ICollectionOwner.OnClear(object sender) { }

        void ICollectionOwner.OnClearComplete(object sender) { }

        void ICollectionOwner.OnInsert(object sender, int index, object item)
        {
            // Only items inserted into this body's own children list get the document; any other
            // sender is ignored.
            if (sender == _children)
                ((RenderObject)item).SetDocument(_document);
        }

        void ICollectionOwner.OnInsertComplete(object sender, int index, object item) { }

        void ICollectionOwner.OnRemove(object sender, int index, object item) { }

        void ICollectionOwner.OnRemoveComplete(object sender, int index, object item) { }

        void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue) { }

        void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue) { }
        #endregion

        #region IC1NativeSerializable implementation
        /// <summary>
        /// Explicit interface members only forward to the internal virtual NS_ methods, which
        /// derived classes can override.
        /// </summary>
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
        /// Moves curPoint and curInlineStartPoint to the next page area. Creates a new page if needed.
        /// </summary>
        private void InternalStartNewArea(RenderFragment rf, bool recursive, out bool newAreaStarted, out bool curPageAreaWidthChanged)
        {
            // StartNewArea's first out value means it only opened a new inline line in the same
            // column, not a new area. The fragment may still not fit there, so placement is
            // checked again; that second check can move on to a real new area. Example: in
            // InlineLeftToRight with X past the column's left edge, the first call drops to the
            // next line, and the re-check starts a new column if the fragment is still too tall.
            bool findOptimumPlace;
            StartNewArea(out findOptimumPlace, out newAreaStarted, out curPageAreaWidthChanged);
            if (findOptimumPlace)
                InternalFindOptimumPlace(rf, true, out newAreaStarted, out curPageAreaWidthChanged);
        }

        /// <summary>
        /// Finds optimum place for a fragment.
        /// </summary>
        private void InternalFindOptimumPlace(RenderFragment rf, bool recursive, out bool newAreaStarted, out bool curPageAreaWidthChanged)
        {
            newAreaStarted = false;
            curPageAreaWidthChanged = false;

            // Fit is measured against the space left at the current point. pageEmpty and
            // columnEmpty only test whether X is at the column's left edge and Y at its top. A
            // fragment already at that edge is never moved for that axis, so an oversized fragment
            // at the start of an area stays put instead of moving on forever.
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            bool availableHorz = Document.FC.LEQ(ri.Width, _curDocPoint.AvailWidth);
            bool availableVert = Document.FC.LEQ(ri.Height, _curDocPoint.AvailHeight);
            bool pageEmpty = Document.FC.LEQ(_curDocPoint.X, _curDocPoint.Column.Bounds.Left);
            bool columnEmpty = Document.FC.LEQ(_curDocPoint.Y, _curDocPoint.Column.Bounds.Top);
            // Horizontal splitting is only honoured when the area has a single column.
            bool splitHorz = (rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfLarge || 
                rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfNeeded || 
                rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitNewPage) && 
                (_curDocPoint.Column.Parent.ColumnCount == 1);
            bool splitVert = rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfLarge || 
                rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfNeeded || 
                rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitNewPage;

            // A fragment that can split both ways is never moved here; the split code places it.
            // If it can split on one axis, only a misfit on the other axis moves it. Example: a
            // fragment split vertically that is too tall but fits in width stays where it is and
            // is cut later; one that is too wide and not at the column's left moves on. A fragment
            // that cannot split moves when it misfits on either axis.
            if (!(splitHorz && splitVert))
            {
                if (splitVert)
                {
                    if (!availableHorz && !pageEmpty)
                        InternalStartNewArea(rf, recursive, out newAreaStarted, out curPageAreaWidthChanged);
                }
                else if (splitHorz)
                {
                    if (!availableVert && !columnEmpty)
                        InternalStartNewArea(rf, recursive, out newAreaStarted, out curPageAreaWidthChanged);
                }
                else if ((!availableVert && !columnEmpty) || (!availableHorz && !pageEmpty))
                    InternalStartNewArea(rf, recursive, out newAreaStarted, out curPageAreaWidthChanged);
            }
        }

        /// <summary>
        /// Puts fragment with child fragments to output. Return false if calculation has to be made again (reresolve).
        /// </summary>
        private bool PutFragment(RenderFragment rf, PageAreaBase pageArea, double leftOnPage, double topOnPage, double widthOnPage, double heightOnPage)
        {
            // Checked before anything is registered, so at this level a false return leaves the
            // fragment unplaced and the caller re-resolves.
            if (rf.IsReresolvingNeeded(pageArea, leftOnPage, topOnPage, widthOnPage, heightOnPage))
                return false;

            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;

            // Every fragment is registered with its object and page area. Only a top-level
            // fragment (no parent) gets absolute bounds and joins the page's fragment list;
            // children keep the bounds relative to their parent.
            rf.RenderObject.Fragments.Add(rf);
            rf.PageArea = pageArea;
            if (rf.Parent == null)
            {
                rf.Bounds = new RectangleD(leftOnPage, topOnPage, widthOnPage, heightOnPage);
                rf.PageArea.Page.Fragments.Add(rf);
            }
            // The resolved info takes the absolute page coordinates, even for child fragments
            // whose Bounds stay relative.
            ri.SetLeftTop(pageArea, leftOnPage, topOnPage);
            ri.SetRightBottom(pageArea, leftOnPage + widthOnPage, topOnPage + heightOnPage);

            // The object's page numbering change is applied once, by its first fragment, at the
            // index of the page that fragment lands on.
            if (rf.RenderObject.PageNumberingChange != null && rf.RenderObject.FirstFragment == rf)
                Document.ChangePageNumbering(rf.PageArea.Page.Index, rf.RenderObject.PageNumberingChange);

            if (rf.HasChildren)
            {
                // A child's absolute position is the parent's absolute corner plus the parent's
                // inner offset plus the child's relative bounds. Example: parent at (100, 50),
                // InnerLeft 5, child Bounds.Left 10 gives a child left of 115.
                double innerLeft = rf.InnerLeft;
                double innerTop = rf.InnerTop;
                foreach (RenderFragment child in rf.Children)
                {
                    // Stops at the first child that asks for re-resolving and passes the false
                    // result up without finishing the parent.
                    if (!PutFragment(child, pageArea, leftOnPage + child.Bounds.Left + innerLeft, topOnPage + child.Bounds.Top + innerTop, child.Bounds.Width, child.Bounds.Height))
                        return false;
                }
            }

            // The fragment is finished and the document notified only after all its children were
            // placed.
            rf.ResolvingFinished();
            _document.OnPutFragment(rf);
            return true;
        }

        /// <summary>
        /// Reresolves current fragment.
        /// </summary>
        /// <param name="p">SplitParams.</param>
        /// <param name="layoutChanged">Is layout changed or only page area.</param>
        /// <param name="rf">RenderFragment.</param>
        /// <param name="oldPageArea">PageAreaBase.</param>
        /// <param name="sm">SplitContext.</param>
        /// <param name="ri">FragmentResolvedInfo.</param>
        private void ReresolveFragmentOnSplit(SplitParams p, bool layoutChanged, RenderFragment rf, PageAreaBase oldPageArea,
            SplitContext sm, ref FragmentResolvedInfo ri, ref SplitPos pos)
        {
            // Remembers the coordinate along the split axis that must survive the move. For a
            // vertical split the left offset is carried over by the shift between the areas;
            // example: ri.Left 72, old area left 36, new area left 54 gives pos0 90. For a
            // horizontal split the top is kept.
            double pos0;
            if (p.SplitVert)
                pos0 = ri.Left + sm.CurPageArea.Bounds.Left - oldPageArea.Bounds.Left;
            else // SplitHorz
                pos0 = ri.Top;

            // While the layout is resolved again, the current point is pointed at the new area's
            // top-left corner so the layout sees that area's size. Afterwards the saved copy is
            // assigned back, leaving the document's position unchanged.
            DocPoint dp = new DocPoint(_curDocPoint);
            _curDocPoint.Column = (PageColumn)sm.CurPageArea;
            _curDocPoint.X = sm.CurPageArea.Bounds.Left;
            _curDocPoint.Y = sm.CurPageArea.Bounds.Top;
            // Only the first re-resolve during one split stores the saved info.
            // RestoreAfterReresolving at the end of SplitFragment therefore returns the object to
            // its state from before the split began.
            if (sm.SaveResolvedInfo == null)
                sm.SaveResolvedInfo = rf.PrepareForReresolving(p, layoutChanged);
            else
                rf.PrepareForReresolving(p, layoutChanged);
            rf.ResolveLayout();
            _curDocPoint.AssignFrom(dp);
            ri = rf.RenderObject.ResolvedInfo;

            // The re-laid-out fragment is placed at the top of the new area (vertical) or at its
            // left edge (horizontal), at the kept coordinate.
            if (p.SplitVert)
                ri.SetLeftTop(sm.CurPageArea, pos0, sm.CurPageArea.Bounds.Top);
            else // SplitHorz
                ri.SetLeftTop(sm.CurPageArea, sm.CurPageArea.Bounds.Left, pos0);

            rf.PrepareLayout(0f, 0f);

            // The split context is rebuilt from the new resolved info: cursor, the split list for
            // the axis, and a limit of the whole area's height or width. Split progress is then
            // reset, so the next position is searched from the start of the re-laid-out fragment.
            sm.CurLeft = ri.Left;
            sm.CurTop = ri.Top;
            double maxPos;
            if (p.SplitVert)
            {
                sm.Splits = ri.VertSplits;
                maxPos = sm.CurPageArea.Bounds.Height;
            }
            else // SplitHorz
            {
                sm.Splits = ri.HorzSplits;
                maxPos = sm.CurPageArea.Bounds.Width;
            }
            sm.ResetSplit();
            sm.GetSplitPos(ref pos, maxPos, Document.FC);
        }

        /// <summary>
        /// Finds split position.
        /// </summary>
        private bool FindSplitPos(bool splitVert, RenderFragment rf, SplitPos pos, SplitContext sm, out SplitParams splitParams)
        {
            // Asks the fragment for a split at pos. A normal position that gives no split ends the
            // search with false. A hard break gives false only when the space left from the cursor
            // to the area's bottom or right already holds the whole fragment. Otherwise the next
            // split position is requested within that space and the fragment is asked again.
            for (; ; )
            {
                if (rf.FindSplitPos(splitVert, pos, sm, out splitParams))
                    return true;
                if (!pos.HardBreak)
                    break;
                double spaceLeft;
                if (splitVert)
                {
                    spaceLeft = sm.CurPageArea.Bounds.Bottom - sm.CurTop;
                    if (Document.FC.GEQ(spaceLeft, rf.Bounds.Height))
                        break;
                }
                else // SplitHorz:
                {
                    spaceLeft = sm.CurPageArea.Bounds.Right - sm.CurLeft;
                    if (Document.FC.GEQ(spaceLeft, rf.Bounds.Width))
                        break;
                }
                sm.GetSplitPos(ref pos, spaceLeft, Document.FC);
            }

            return false;
        }

        /// <summary>
        /// Starts a new page.
        /// </summary>
        /// <param name="splitVert">Split Vert or Horz.</param>
        /// <param name="rf">Fragment.</param>
        /// <param name="curPageArea">Current PageArea.</param>
        /// <param name="split">Current Split</param>
        /// <returns></returns>
        private PageAreaBase StartNewAreaSplit(bool splitVert, RenderFragment rf, PageAreaBase curPageArea, Split split)
        {
            // The split's own page actions win. Without a split, the next column is used when the
            // current area is a column that is not the last one. Otherwise a new page is always
            // started, below for a vertical split and to the right for a horizontal one.
            PageActions pa;
            if (split != null)
                pa = split.PageActions;
            else if (curPageArea is PageColumn && !((PageColumn)curPageArea).IsLast)
                pa = PageActions.NewColumn;
            else if (splitVert)
                pa = PageActions.NewVertPageAlways;
            else // SplitHorz
                pa = PageActions.NewHorzPageAlways;

            PageAreaBase pageArea;
            DoPageActions(pa, curPageArea, out pageArea);
            // Null tells the caller that generation stopped while pages were being added.
            if (Document.GeneratingStopped)
                return null;
            // A column is returned as it is. For any other area the body of the page holding the
            // new area is returned, so splitting goes on over the whole body.
            if (curPageArea is PageColumn)
                return pageArea;

            return pageArea.Page.ResolvedPage.Body;
        }

        /// <summary>
        /// Starts a new page on split.
        /// </summary>
        private void StartNewAreaSplit(bool splitVert, RenderFragment rf, SplitParams p, SplitContext sm, ref FragmentResolvedInfo ri, ref SplitPos pos)
        {
            // The new area is kept in the split context; GeneratingStopped is checked right away
            // because the area is then null.
            PageAreaBase oldPageArea = sm.CurPageArea;
            sm.CurPageArea = StartNewAreaSplit(splitVert, rf, sm.CurPageArea, sm.CurSplit);
            if (Document.GeneratingStopped)
                return;

            // Layout changes when the cross-axis size differs: width for a vertical split, height
            // for a horizontal one. Example: moving from a 500-wide column to a 400-wide one
            // during a vertical split forces the fragment to be re-resolved.
            bool layoutChanged = splitVert && !Document.FC.EQ(sm.CurPageArea.Bounds.Width, oldPageArea.Bounds.Width) ||
                !splitVert && !Document.FC.EQ(sm.CurPageArea.Bounds.Height, oldPageArea.Bounds.Height);
            bool needReresolving = (p != null && p.NeedReresolving) || layoutChanged;
            if (needReresolving)
                ReresolveFragmentOnSplit(p, layoutChanged, rf, oldPageArea, sm, ref ri, ref pos);
            else if (splitVert)
            {
                sm.CurLeft += sm.CurPageArea.Bounds.Left - oldPageArea.Bounds.Left;
                sm.CurTop = sm.CurPageArea.Bounds.Top;
                sm.GetSplitPos(ref pos, sm.CurPageArea.Bounds.Height, Document.FC);
            }
            else
            {
                sm.CurLeft = sm.CurPageArea.Bounds.Left;
                sm.GetSplitPos(ref pos, sm.CurPageArea.Bounds.Width, Document.FC);
            }
            // A freshly started area always counts as empty. A column is reported as started only
            // for a vertical split into a column that is not the last one.
            sm.IsPageAreaEmpty = true;
            if (splitVert)
            {
                sm.ColumnStarted = sm.CurPageArea is PageColumn && !((PageColumn)sm.CurPageArea).IsLast;
            }
            else
            {
                sm.ColumnStarted = false;
            }
        }

        /// <summary>
        /// Updates Owners in splits of the fragment after cloning.
        /// </summary>
        private void UpdateSplitsOwner(SplitCollection splits, RenderFragment newTopParentFragment)
        {
            // A null split list is a no-op.
            if (splits == null)
                return;

            // Each split is re-pointed at the fragment in the given tree that has the same render
            // object: first the top fragment itself, then a direct child found by object. A split
            // whose owner is found in neither place keeps its old owner.
            foreach (Split split in splits)
            {
                if (split.Owner.RenderObject == newTopParentFragment.RenderObject)
                {
                    split.Owner = newTopParentFragment;
                    continue;
                }
                if (newTopParentFragment.HasChildren)
                {
                    RenderFragment frag = newTopParentFragment.Children.FindByObject(split.Owner.RenderObject);
                    if (frag != null)
                    {
                        split.Owner = frag;
                        continue;
                    }
                }
            }
        }
                
        /// <summary>
        /// Vert and Horz cut along one axis. VertHorz cuts vertically and sends each vertical piece
        /// back into SplitFragment as InternalHorz, which cuts horizontally on a cloned split list.
        /// </summary>
        private enum SplitModeEnum
        {
            Vert,
            Horz,
            VertHorz,
            InternalHorz
        }

        /// <summary>
        /// Finds optimum place for the main fragment, puts it to output and splits (if possible and required).
        /// </summary>
        /// <param name="rf">Main RenderFragment.</param>
        /// <param name="splitMode">Split mode for the main fragment. Value is recursively changed if there are child fragments that should be split, or its parent fragments should be split.</param>
        /// <param name="startPageArea">Page area where the fragment starts.</param>
        private bool SplitFragment(RenderFragment rf, SplitModeEnum splitMode, PageAreaBase startPageArea, double startLeft, double startTop)
        {
            // Sets up the split context, then loops: find a split position, put the leading part
            // and start a new area, until the rest fits. Returns false when a put asks for
            // re-resolving, and true when done or when generation stopped.
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;

            SplitContext sm = new SplitContext();
            double maxPos = 0f;
            bool splitVert = false;
            switch (splitMode)
            {
                case SplitModeEnum.Horz:
                case SplitModeEnum.InternalHorz:
                    splitVert = false;
                    // maxPos is the room from the start point to the area's right or bottom edge.
                    // The area counts as empty when that room is at least the full width or height
                    // of the fragment's starting area. Example: area top 36, height 700 (bottom
                    // 736), startTop 36 gives maxPos 700, so the area is empty.
                    maxPos = startPageArea.Bounds.Right - startLeft;
                    if (splitMode == SplitModeEnum.Horz)
                        sm.Splits = ri.HorzSplits; // Value here must be before splitNotNeeded calculation
                    else // InternalHorz
                    {
                        // Clone HorzSplits to make possible to avoid updating
                        // Owner info of each page fragments but of the main fragment.
                        if (ri.HorzSplits != null)
                        {
                            // The clone lets the owners be re-pointed at this piece alone.
                            sm.Splits = ri.HorzSplits.Clone();
                            UpdateSplitsOwner(sm.Splits, rf);
                        }
                        else
                            sm.Splits = null;
                    }
                    sm.CurPageArea = startPageArea;
                    sm.CurLeft = startLeft;
                    sm.CurTop = startTop;
                    sm.IsPageAreaEmpty = Document.FC.GEQ(maxPos, ri.LeftTopPageArea.Bounds.Width);
                    sm.ColumnStarted = false;
                    sm.SaveResolvedInfo = null;
                    break;
                case SplitModeEnum.Vert:
                case SplitModeEnum.VertHorz:
                    splitVert = true;
                    maxPos = startPageArea.Bounds.Bottom - startTop;
                    sm.Splits = ri.VertSplits; // Value here must be before splitNotNeeded calculation
                    sm.CurPageArea = startPageArea;
                    sm.CurLeft = startLeft;
                    sm.CurTop = startTop;
                    sm.IsPageAreaEmpty = Document.FC.GEQ(maxPos, ri.LeftTopPageArea.Bounds.Height);
                    sm.ColumnStarted = sm.CurPageArea is PageColumn && !((PageColumn)sm.CurPageArea).IsLast;
                    sm.SaveResolvedInfo = null;
                    break;
            }

            SplitPos pos = new SplitPos();
            // The first split position is limited to the room available at the start point.
            sm.GetSplitPos(ref pos, maxPos, Document.FC);
            SplitParams p;
            for (; ; )
            {
                // Context state and position are saved before each attempt so the SplitIfLarge
                // branch can roll back to them.
                SplitContext.State state = sm.GetState();
                SplitPos savePos = pos;
                bool findSplitPos = FindSplitPos(splitVert, rf, pos, sm, out p);

                // Graph: IF (new page on splits) || !(all splits IfLarge)
                if (sm.ContainsSplitNewPage() || !sm.ContainsSplitIfLarge())
                {
                    if (findSplitPos)
                    {
                        // Split cuts off the leading part, which goes at the current cursor; in
                        // VertHorz mode it is cut horizontally in its turn. rf keeps the
                        // remainder, which moves on to a new area.
                        RenderFragment rfPart = rf.Split(p);
                        if (splitMode == SplitModeEnum.VertHorz)
                        {
                            if (!SplitFragment(rfPart, SplitModeEnum.InternalHorz, sm.CurPageArea, sm.CurLeft, sm.CurTop))
                                return false;
                            if (Document.GeneratingStopped)
                                return true;
                        }
                        else if (!PutFragment(rfPart, sm.CurPageArea, sm.CurLeft, sm.CurTop, rfPart.Bounds.Width, rfPart.Bounds.Height))
                            return false;
                        StartNewAreaSplit(splitVert, rf, p, sm, ref ri, ref pos);
                        if (Document.GeneratingStopped)
                            return true;
                    }
                    else // Page has no content
                    {
                        // Pagebreak (only one, not more than one).
                        if (sm.ContainsSplitNewPage())
                        {
                            // A required page break with no split found moves on once, and only
                            // when something is already in the area, so breaks never pile up empty
                            // areas.
                            if (!sm.IsPageAreaEmpty)
                            {
                                StartNewAreaSplit(splitVert, rf, p, sm, ref ri, ref pos);
                                if (Document.GeneratingStopped)
                                    return true;
                            }
                        }
                        // No pagebreak, so render whole fragment.
                        else
                        {
                            // In an empty area with no split found there is nothing better to try.
                            // The whole fragment is put there, even if it overflows, the saved
                            // info is restored, and the method ends.
                            if (sm.IsPageAreaEmpty)
                            {
                                if (splitMode == SplitModeEnum.VertHorz)
                                {
                                    if (!SplitFragment(rf, SplitModeEnum.InternalHorz, sm.CurPageArea, sm.CurLeft, sm.CurTop))
                                        return false;
                                    if (Document.GeneratingStopped)
                                        return true;
                                }
                                else if (!PutFragment(rf, sm.CurPageArea, sm.CurLeft, sm.CurTop, rf.Bounds.Width, rf.Bounds.Height))
                                    return false;
                                if (sm.SaveResolvedInfo != null)
                                    rf.RestoreAfterReresolving(sm.SaveResolvedInfo);
                                return true;
                            }
                            else
                            {
                                StartNewAreaSplit(splitVert, rf, p, sm, ref ri, ref pos);
                                if (Document.GeneratingStopped)
                                    return true;
                            }
                        }
                        // The new-page flag is cleared so a given page break is applied only once.
                        if (sm.ContainsSplitNewPage())
                            sm.ResetSplitNewPage();
                    }
                }
                else
                {
                    RenderFragment rfFirst = null;
                    RenderFragment rfSecond = null;
                    // Every split here is SplitIfLarge. rfFirst is an unsplit copy kept for a
                    // rollback, and rfSecond is the leading part cut off at the found position;
                    // both stay null when no split was found.
                    if (findSplitPos)
                    {
                        rfFirst = rf.Clone();
                        rfSecond = rf.Split(p);
                    }
                    StartNewAreaSplit(splitVert, rf, p, sm, ref ri, ref pos);
                    if (Document.GeneratingStopped)
                        return true;
                    // If the remainder's IfLarge splits fit in the new area, the split is kept.
                    // The leading part goes at the position saved in state, in the area where this
                    // attempt began, and the loop continues with the remainder.
                    if (splitVert && sm.IsAllSplitIfLargeFitVert(rf, sm.CurPageArea, sm.CurTop, Document.FC) || 
                        !splitVert && sm.IsAllSplitIfLargeFitHorz(rf, sm.CurPageArea, sm.CurLeft, Document.FC))
                    {
                        sm.ResetSplitIfLarge();
                        if (rfSecond != null)
                        {
                            if (splitMode == SplitModeEnum.VertHorz)
                            {
                                if (!SplitFragment(rfSecond, SplitModeEnum.InternalHorz, state.CurPageArea, state.CurLeft, state.CurTop))
                                    return false;
                                if (Document.GeneratingStopped)
                                    return true;
                            }
                            else if (!PutFragment(rfSecond, state.CurPageArea, state.CurLeft, state.CurTop, rfSecond.Bounds.Width, rfSecond.Bounds.Height))
                                return false;
                        }
                    }
                    else
                    {
                        // Otherwise the context and position go back to the saved ones. The
                        // unsplit copy becomes the working fragment and the object's main
                        // fragment, with its split owners re-pointed, and the attempt is repeated.
                        sm.ResetSplitIfLarge();
                        sm.SetState(state);
                        pos = savePos;
                        if (rfFirst != null)
                        {
                            UpdateSplitsOwner(sm.Splits, rfFirst);
                            rf.RenderObject.MainFragmentInt = rfFirst;
                            rf = rfFirst;
                        }
                        continue;
                    }
                }
                // The loop ends once no hard break is pending and the remainder's height or width
                // fits within the current position limit. That remainder is then put at the cursor
                // below.
                if (!pos.HardBreak &&
                    ((splitVert && Document.FC.LEQ(rf.Bounds.Height, pos.Pos)) || (!splitVert && Document.FC.LEQ(rf.Bounds.Width, pos.Pos))))
                    break;
            }

            if (splitMode == SplitModeEnum.VertHorz)
            {
                if (!SplitFragment(rf, SplitModeEnum.InternalHorz, sm.CurPageArea, sm.CurLeft, sm.CurTop))
                    return false;
                if (Document.GeneratingStopped)
                    return true;
            }
            else if (!PutFragment(rf, sm.CurPageArea, sm.CurLeft, sm.CurTop, rf.Bounds.Width, rf.Bounds.Height))
                return false;

            // Undoes any re-resolving done for new areas, so the object's resolved info is as it
            // was before splitting.
            if (sm.SaveResolvedInfo != null)
                rf.RestoreAfterReresolving(sm.SaveResolvedInfo);
            return true;
        }

        #region Protected methods
        /// <summary>
        /// Moves curPoint and curInlineStartPoint to the next page area.
        /// </summary>
        /// <remarks>
        /// The ancestor class for TelviLor should call this method before generating content (when StackingRules is InlineLeftToRight) or
        /// when mouse is moved to a new line, but not for all objects from the same line.
        /// The ancestor class must call NewPage method after calling this method to start new page very explicitly.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void StartNewArea(out bool inlineLineStarted, out bool newAreaStarted, out bool curPageAreaWidthChanged)
        {
            // All three outputs start false and are set only on the paths below.
            inlineLineStarted = false;
            newAreaStarted = false;
            curPageAreaWidthChanged = false;

            if (Stacking == StackingRulesEnum.InlineLeftToRight)
            {
                // With inline stacking and something already on the line (X past the column's left
                // edge), only a new line is opened: left edge, below the lowest placed point, in
                // that point's column. This path reads _curMaxBottomPoint and expects it to be
                // set.
                if (!Document.FC.LEQ(_curDocPoint.X, _curDocPoint.Column.Bounds.Left))
                {
                    inlineLineStarted = true;
                    newAreaStarted = false;
                    curPageAreaWidthChanged = false;

                    _curDocPoint.Column = _curMaxBottomPoint.Column;
                    _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                    _curDocPoint.Y = _curMaxBottomPoint.Y;
                    _curInlineStartPoint.AssignFrom(_curDocPoint);
                    return;
                }
            }

            newAreaStarted = true;

            PageAreaBase oldPageArea = _curDocPoint.Column;
            // In the last column a new page is added, to the right for BlockLeftToRight and below
            // for the other two stackings; otherwise the next column of the same page is used.
            // Either way the point goes to the new column's top-left corner.
            if (_curDocPoint.Column.IsLast)
            {
                switch (Stacking)
                {
                    case StackingRulesEnum.BlockLeftToRight:
                        C1Page pg1 = _document.AddPage(_curDocPoint.Page.X + 1, _curDocPoint.Page.Y);
                        // When generation stops here the method returns with newAreaStarted
                        // already true and the current point unchanged.
                        if (Document.GeneratingStopped)
                            return;
                        _curDocPoint.Column = pg1.ResolvedPage.Body[0];
                        break;
                    case StackingRulesEnum.BlockTopToBottom:
                    case StackingRulesEnum.InlineLeftToRight:
                        C1Page pg = _document.AddPage(_curDocPoint.Page.X, _curDocPoint.Page.Y + 1);
                        if (Document.GeneratingStopped)
                            return;
                        _curDocPoint.Column = pg.ResolvedPage.Body[0];
                        break;
                }

                _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                _curDocPoint.Y = _curDocPoint.Column.Bounds.Top;
            }
            else
            {
                _curDocPoint.Column = _curDocPoint.Column.Next;
                _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                _curDocPoint.Y = _curDocPoint.Column.Bounds.Top;
            }

            // Reports whether the new column's width differs from the old one, so callers can lay
            // the fragment out again.
            curPageAreaWidthChanged = !Document.FC.EQ(oldPageArea.Bounds.Width, _curDocPoint.Column.Bounds.Width);

            _curInlineStartPoint.AssignFrom(_curDocPoint);
        }

        /// <summary>
        /// Moves to the new page column.
        /// </summary>
        internal void DoPageActions(PageActions pageActions, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            // With a null curPageArea the actions work on the document's current position, and the
            // result starts as the current column; a null action list returns that area unchanged.
            // Otherwise each action receives the area produced by the previous one.
            pageArea = curPageArea == null ? CurDocPoint.Column : curPageArea;
            if (pageActions == null)
                return;

            PageAreaBase curPageAreaTemp = curPageArea;
            foreach (PageActionBase pageAction in pageActions)
            {
                pageAction.Execute(this, curPageAreaTemp, out pageArea);
                if (Document.GeneratingStopped)
                {
                    // A stop inside any action ends the list and gives a null area.
                    pageArea = null;
                    return;
                }
                curPageAreaTemp = curPageArea == null ? null : pageArea;
            }
        }

        /// <summary>
        /// Prepares position of the next element.
        /// </summary>
        internal void AfterFragmentProcessing(RenderFragment rf)
        {
            // Only auto-positioned objects move the current point; objects with fixed coordinates
            // just run their after-actions.
            RenderFragment lastFragment = rf.RenderObject.LastFragment;
            RenderFragment firstFragment = rf.RenderObject.FirstFragment;

            // after the auto positioned elements
            if (rf.RenderObject.ResolvedInfo.IsAutoPos)
            {
                PageColumn firstPageArea = (PageColumn)firstFragment.PageArea;
                PageColumn lastPageArea = (PageColumn)lastFragment.PageArea;

                // Calculate curMaxBottomPoint.
                if (_curMaxBottomPoint == null ||
                    lastPageArea.Page.Y > _curMaxBottomPoint.Page.Y ||
                    (lastPageArea.Page.Y == _curMaxBottomPoint.Page.Y && lastPageArea.Index > _curMaxBottomPoint.Column.Index) ||
                    (lastPageArea.Page.Y == _curMaxBottomPoint.Page.Y && lastPageArea.Index == _curMaxBottomPoint.Column.Index && Document.FC.G(lastFragment.Bounds.Bottom, _curMaxBottomPoint.Y)))
                {
                    if (_curMaxBottomPoint == null)
                        _curMaxBottomPoint = new DocPoint();
                    _curMaxBottomPoint.Column = lastPageArea;
                    _curMaxBottomPoint.Y = lastFragment.Bounds.Bottom;
                }

                // Calculate curDocPoint;
                switch (Stacking)
                {
                    case StackingRulesEnum.InlineLeftToRight:
                        _curDocPoint.Column = _curInlineStartPoint.Column;
                        _curDocPoint.Y = _curInlineStartPoint.Y;
                        _curDocPoint.X = lastFragment.Bounds.Right;
                        break;
                    case StackingRulesEnum.BlockLeftToRight:
                        if (lastPageArea.Page.X != firstPageArea.Page.X)
                        {
                            C1Page pg = _document.FindPageByXY(lastPageArea.Page.X, firstPageArea.Page.Y);
                            _curDocPoint.Column = pg.ResolvedPage.Body[0];
                            _curDocPoint.X = lastFragment.Bounds.Right;
                            _curDocPoint.Y = firstFragment.Bounds.Top;
                        }
                        else
                        {
                            _curDocPoint.Column = firstPageArea;
                            _curDocPoint.X = firstFragment.Bounds.Right;
                            _curDocPoint.Y = firstFragment.Bounds.Top;
                        }
                        break;
                    case StackingRulesEnum.BlockTopToBottom:
                        if (lastPageArea.Page.X != firstPageArea.Page.X)
                        {
                            C1Page pg = _document.FindPageByXY(0, lastPageArea.Page.Y);
                            _curDocPoint.Column = pg.ResolvedPage.Body[0];
                            _curDocPoint.Y = lastFragment.Bounds.Bottom;
                            _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                        }
                        else
                        {
                            _curDocPoint.Column = lastPageArea;
                            _curDocPoint.Y = lastFragment.Bounds.Bottom;
                            _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                        }
                        break;
                }
                // A change of Stacking since the previous fragment restarts below the lowest
                // placed point at the column's left edge, in page column 0 of that row when the
                // current page is not in column 0.
                if (_priorStackingRules != Stacking)
                {
                    if (_curDocPoint.Page.X > 0)
                    {
                        C1Page pg = _document.FindPageByXY(0, _curMaxBottomPoint.Page.Y);
                        _curDocPoint.Column = pg.ResolvedPage.Body[0];
                        _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                        _curDocPoint.Y = _curMaxBottomPoint.Y;
                    }
                    else
                    {
                        _curDocPoint.Column = _curMaxBottomPoint.Column;
                        _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                        _curDocPoint.Y = _curMaxBottomPoint.Y;
                    }
                    _priorStackingRules = Stacking;
                }
                bool activateAfter = true;
                // With SuppressEmptyLastPage, after-actions such as page breaks run only if
                // something follows. That is a list-bound original whose data has started and is
                // not on its last record, or a later sibling of the object that is not collapsed.
                if (Document.PageLayouts.SuppressEmptyLastPage)
                {
                    activateAfter = false;
                    if (rf.RenderObject.Original != null && rf.RenderObject.Original.DataBindingMode == DataBindingModeEnum.List)
                    {
                        IDataHandler dh = rf.RenderObject.Original.DataBinding.DataHandler;
                        if (dh != null && dh.DataEnumerationStarted)
                            activateAfter = !dh.IsOnLastRecord();
                    }
                    if (!activateAfter)
                    {
                        // Siblings are searched on the original object when there is one, since
                        // the rendered object may be a copy.
                        RenderObject ro = rf.RenderObject.Original == null ? rf.RenderObject : rf.RenderObject.Original;
                        for (int i = ro.IndexInOwner + 1; i < ro.OwnerInt.RenderObjectCount; i++)
                        {
                            if (ro.OwnerInt[i].Visibility != VisibilityEnum.Collapse)
                            {
                                activateAfter = true;
                                break;
                            }
                        }
                    }
                }
                if (activateAfter)
                {
                    PageAreaBase pageArea;
                    // Null as the area makes the actions move the document's current position.
                    DoPageActions(rf.RenderObject.ResolvedInfo.PageActionsAfter, null, out pageArea);
                }
            }
            else
            {
                PageAreaBase pageArea;
                // For a fixed-position object the after-actions start from the area of its last
                // fragment.
                DoPageActions(rf.RenderObject.ResolvedInfo.PageActionsAfter, lastFragment.PageArea, out pageArea);
            }
            // The object is marked finished in every case, after its after-actions.
            rf.RenderObject.ResolvingFinished();
        }

        /// <summary>
        /// Puts main fragment without splitting(split is already being performed).
        /// </summary>
        internal bool PutMainFragment(RenderFragment rf)
        {
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            // Puts the fragment at its resolved area, left, top, width and height as they stand,
            // without any splitting.
            return PutFragment(rf, ri.LeftTopPageArea, ri.Left, ri.Top, ri.Width, ri.Height);
        }

        /// <summary>
        /// Renders RenderFragment.
        /// </summary>
        internal bool ProcessFragment(RenderFragment rf)
        {
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            // Layout is prepared before the fit tests read width and height.
            rf.PrepareLayout(0f, 0f);

            // symmetrical logic for both axes
            bool availableHorz = Document.FC.LEQ(ri.Width, ri.AvailWidth);
            bool availableVert = Document.FC.LEQ(ri.Height, ri.AvailHeight);
            bool splitHorz = (rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfLarge || 
                rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfNeeded || 
                rf.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitNewPage) &&
                ri.LeftTopPageArea.Page.ResolvedPage.Body.ColumnCount == 1;
            // if current fragment must be split then RenderObject.SplitXXX returns null
            if (splitHorz)
                availableHorz = availableHorz && ri.HorzSplits == null;

            bool splitVert = rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfLarge || 
                rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfNeeded || 
                rf.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitNewPage;
            // if current fragment must be split then RenderObject.SplitXXX returns null
            if (splitVert)
                availableVert = availableVert && ri.VertSplits == null;

            // The routing: a split mode is chosen only for an axis that both overflows and allows
            // splitting, and anything else is put whole, even when it overflows. Example: a
            // fragment taller than the area that fits in width and has SplitVert set goes to
            // SplitMainFragmentVert. When both axes overflow but only the vertical one allows
            // splitting, the width overflow is left as it is.
            if (!availableHorz && !availableVert)
            {
                if (splitHorz && splitVert)
                    return SplitMainFragmentVertHorz(rf);
                if (splitHorz)
                    return SplitMainFragmentHorz(rf);
                if (splitVert)
                    return SplitMainFragmentVert(rf);
                return PutMainFragment(rf);
            }

            if (!availableHorz)
            {
                if (splitHorz)
                    return SplitMainFragmentHorz(rf);
                return PutMainFragment(rf);
            }

            if (!availableVert)
            {
                if (splitVert)
                    return SplitMainFragmentVert(rf);
                return PutMainFragment(rf);
            }

            return PutMainFragment(rf);
        }

        /// <summary>
        /// Renders Fragment and its All Children.
        /// The Fragment splits as require.
        /// </summary>
        /// <remarks>
        /// First it splits vertical (for example by header, body and footer).
        /// Then for every vertical part it splits horizontal (for example by columns).
        /// The method splits by horizontal only if this is not inside a vertical split.
        /// This is because if we have already split the fragment on page by vertical, then
        /// next we will split it not fitting on page by vertical or horizontal (like we do for all regular fragments).
        /// </remarks>
        internal bool SplitMainFragmentVertHorz(RenderFragment rf)
        {
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            // The three SplitMainFragment wrappers all start from the fragment's resolved area and
            // left/top corner and differ only in the split mode.
            return SplitFragment(rf, SplitModeEnum.VertHorz, ri.LeftTopPageArea, ri.Left, ri.Top);
        }

        /// <summary>
        /// Renders Fragment and its All Children.
        /// The Fragment splits horizontal ($CORE_SPLIT_HORZ) as require.
        /// </summary>
        /// <remarks>
        /// It splits the fragment by columns. When fragment is connot be fitted in 1 column,
        /// It split to parts. Each fragment part is filled in own column.
        /// </remarks>
        internal bool SplitMainFragmentHorz(RenderFragment rf)
        {
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            return SplitFragment(rf, SplitModeEnum.Horz, ri.LeftTopPageArea, ri.Left, ri.Top);
        }

        /// <summary>
        /// Renders Fragment and its All Children.
        /// The Fragment splits vertical ($CORE_SPLIT_VERT) as require.
        /// </summary>
        /// <remarks>
        /// It split the fragment by pages. When fragment is connot be fitted on 1 page,
        /// It split to parts. Each fragment part is filled in own page.
        /// </remarks>
        internal bool SplitMainFragmentVert(RenderFragment rf)
        {
            FragmentResolvedInfo ri = rf.RenderObject.ResolvedInfo;
            return SplitFragment(rf, SplitModeEnum.Vert, ri.LeftTopPageArea, ri.Left, ri.Top);
        }

        internal void ClearTemporaryInfo()
        {
            // All position state is dropped, so StartDoc or Generate must run again before
            // anything is placed. Children clear their own data recursively.
            _resolvingStack = null;
            _curDocPoint = null;
            _curInlineStartPoint = null;
            _curMaxBottomPoint = null;
            if (HasChildren)
            {
                foreach (RenderObject ro in Children)
                    ro.ClearTemporaryInfo();
            }
        }

        internal void AcceptFragment(RenderFragment rf)
        {
            // A false result means the object's layout is stale. The object is prepared again and
            // resolved from its main fragment, and the after-processing is skipped for this
            // attempt.
            bool reresolveNeeded = !ProcessFragment(rf);
            if (Document.GeneratingStopped)
                return;
            if (reresolveNeeded)
            {
                RenderObject ro = rf.RenderObject;
                ro.PrepareForReresolving();
                ro.MainFragment.Resolve();
            }
            else
                AfterFragmentProcessing(rf);
        }

        internal void Generate(C1Page startingPage)
        {
            // An empty body adds nothing and leaves the position fields as they were.
            if (!HasChildren)
                return;

            // Generation starts at the top-left corner of the first body column of the given page.
            PageColumn column = startingPage.ResolvedPage.Body[0];
            Generate(new DocPoint(column, column.Bounds.Left, column.Bounds.Top), _children);
        }

        internal void Generate(DocPoint startingPosition, IEnumerable objects)
        {
            // All position state is reset from the starting point before any object is resolved.
            _curDocPoint = new DocPoint(startingPosition);
            _curInlineStartPoint = new DocPoint(_curDocPoint);
            _curMaxBottomPoint = null;
            _priorStackingRules = Stacking;

            // Objects are resolved in sequence. Cancel and GeneratingStopped are checked before
            // each one, so a stop takes effect between objects, not inside one.
            foreach (RenderObject ro in objects)
            {
                if (Document.Cancel)
                    return;
                if (Document.GeneratingStopped)
                    return;
                ro.Resolve();
            }
        }

        internal void StartDoc(C1Page startingPage)
        {
            PageArea pageArea = startingPage.ResolvedPage.Body;
            // Same position reset as Generate, without resolving anything; later Render* calls
            // place objects from here.
            _curDocPoint = new DocPoint(pageArea[0], pageArea[0].Bounds.Left, pageArea[0].Bounds.Top);
            _curInlineStartPoint = new DocPoint(_curDocPoint);
            _curMaxBottomPoint = null;
            _priorStackingRules = Stacking;
        }

        internal void EndDoc()
        {
            // The pending anchor is dropped, then any open inline paragraph is closed and pending
            // block and direct graphics are placed, in that order.
            _waitingAnchor = null;
            RenderInlineEnd();
            RenderBlockGraphicsEnd();
            RenderDirectGraphicsEnd();
        }

        /// <summary>
        /// Renders Block.
        /// </summary>
        internal bool RenderBlock(RenderObject ro)
        {
            // A block object must have both X and Y set to auto, and no object may be placed
            // twice; both cases throw.
            if (!ro.X.IsAuto || !ro.Y.IsAuto)
                throw new Exception(Strings.DocumentBody.Errors.RenderBlock);
            if (ro.HasFragments)
                throw new Exception(Strings.DocumentBody.Errors.RenderObjectAlreadyResolved);
            if (_waitingAnchor != null)
            {
                ro.Anchors.Add(_waitingAnchor);
                _waitingAnchor = null;
            }
            // The object joins the children only if not already there. The return value is true
            // when resolving added no document warnings; example: 3 warnings before and 4 after
            // gives false.
            if (Children.IndexOf(ro) == -1)
                Children.Add(ro);
            int warningsCount = _document.Warnings.Count;
            ro.Resolve();
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Renders Direct.
        /// </summary>
        internal bool RenderDirect(RenderObject ro)
        {
            // The opposite rule from RenderBlock: both X and Y must be fixed.
            if (ro.X.IsAuto || ro.Y.IsAuto)
                throw new Exception(Strings.DocumentBody.Errors.RenderDirect);
            if (ro.HasFragments)
                throw new Exception(Strings.DocumentBody.Errors.RenderObjectAlreadyResolved);
            if (_waitingAnchor != null)
            {
                ro.Anchors.Add(_waitingAnchor);
                _waitingAnchor = null;
            }
            // The object is added when its owner is another collection or when it is missing from
            // this list.
            if (ro.OwnerInt != Children || Children.IndexOf(ro) == -1)
                Children.Add(ro);
            int warningsCount = _document.Warnings.Count;
            ro.Resolve();
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Starts inline element rendering.
        /// </summary>
        internal bool RenderInlineBegin(RenderParagraph ro)
        {
            // Saves a copy of the position state from before the paragraph is placed. Each
            // RenderInline can then rewind to it and place the whole paragraph again with its new
            // content.
            _currentInlineInfo = new InlineInfo();
            if (_curDocPoint != null)
                _currentInlineInfo.SaveCurDocPoint = new DocPoint(_curDocPoint);
            if (_curInlineStartPoint != null)
                _currentInlineInfo.SaveCurInlineStartPoint = new DocPoint(_curInlineStartPoint);
            if (_curMaxBottomPoint != null)
                _currentInlineInfo.SaveCurMaxBottomPoint = new DocPoint(_curMaxBottomPoint);
            _currentInlineInfo.SavePriorStackingRules = _priorStackingRules;
            _currentInlineInfo.CurrentParagraph = ro;

            int warningsCount = _document.Warnings.Count;
            // The paragraph is placed at once as a block with whatever content it has now.
            RenderBlock(_currentInlineInfo.CurrentParagraph);
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Renders inline element.
        /// </summary>
        internal bool RenderInline(ParagraphObject po)
        {
            // Removes the paragraph's earlier fragments from their pages and clears them, so it
            // can be placed anew.
            if (_currentInlineInfo.CurrentParagraph.HasFragments)
            {
                foreach (RenderFragment rf in _currentInlineInfo.CurrentParagraph.Fragments)
                    rf.PageArea.Page.Fragments.Remove(rf);
                _currentInlineInfo.CurrentParagraph.ClearFragments();
                _currentInlineInfo.CurrentParagraph.ClearTemporaryInfo();
            }

            // Each point is restored only when a copy was saved; _curMaxBottomPoint is restored
            // into its existing object, not replaced.
            if (_currentInlineInfo.SaveCurDocPoint != null)
                _curDocPoint.AssignFrom(_currentInlineInfo.SaveCurDocPoint);
            if (_currentInlineInfo.SaveCurInlineStartPoint != null)
                _curInlineStartPoint.AssignFrom(_currentInlineInfo.SaveCurInlineStartPoint);
            if (_currentInlineInfo.SaveCurMaxBottomPoint != null)
                _curMaxBottomPoint.AssignFrom(_currentInlineInfo.SaveCurMaxBottomPoint);
            _priorStackingRules = _currentInlineInfo.SavePriorStackingRules;

            // The new item is appended and the whole paragraph is resolved again from the saved
            // position, so it grows with each call.
            _currentInlineInfo.CurrentParagraph.Content.Add(po);
            int warningsCount = _document.Warnings.Count;
            _currentInlineInfo.CurrentParagraph.Resolve();
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Ends inline element rendering.
        /// </summary>
        internal void RenderInlineEnd()
        {
            // The paragraph stays as last placed; only the link to it is dropped, so later anchors
            // wait for the next block.
            _currentInlineInfo = null;
        }

        /// <summary>
        /// Begins block rendering ellipse graphics.
        /// </summary>
        internal bool RenderBlockGraphicsBegin()
        {
            // The new graphics object is only collected here; it is placed when
            // RenderBlockGraphicsEnd runs.
            _currentBlockRenderGraphics = new RenderGraphics(_document);
            return true;
        }

        /// <summary>
        /// Ends block rendering ellipse graphics.
        /// </summary>
        internal bool RenderBlockGraphicsEnd()
        {
            // With nothing pending the call is a no-op that reports success, which lets EndDoc,
            // NewPage, NewColumn and NewLine call it unconditionally.
            if (_currentBlockRenderGraphics == null)
                return true;
            int warningsCount = _document.Warnings.Count;
            RenderBlock(_currentBlockRenderGraphics);
            _currentBlockRenderGraphics = null;
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Begins direct rendering ellipse graphics.
        /// </summary>
        internal void RenderDirectGraphicsBegin(Unit x, Unit y)
        {
            // X and Y are set at once so RenderDirect's fixed-position check passes when the
            // graphics are placed.
            _currentDirectRenderGraphics = new RenderGraphics(_document);
            _currentDirectRenderGraphics.X = x;
            _currentDirectRenderGraphics.Y = y;
        }

        /// <summary>
        /// Ends direct rendering ellipse graphics.
        /// </summary>
        internal bool RenderDirectGraphicsEnd()
        {
            if (_currentDirectRenderGraphics == null)
                return true;
            int warningsCount = _document.Warnings.Count;
            RenderDirect(_currentDirectRenderGraphics);
            _currentDirectRenderGraphics = null;
            return (warningsCount == _document.Warnings.Count);
        }

        /// <summary>
        /// Creates an anchor for a RenderObject.
        /// </summary>
        internal void AddAnchor(string name, string description, object userData)
        {
            // Inside an inline paragraph the anchor is text-based, at the paragraph's current text
            // length, so it marks where the next inline content will begin. Otherwise it waits for
            // the next block or direct object.
            if (_currentInlineInfo != null)
                _currentInlineInfo.CurrentParagraph.Anchors.Add(new C1AnchorText(name, description, userData, _currentInlineInfo.CurrentParagraph.TextLength));
            else
                _waitingAnchor = new C1Anchor(name, description, userData);
        }

        /// <summary>
        /// Gets rectangle location for a child object that is going to be resolved.
        /// </summary>
        internal void GetChildAutoPos(RenderFragment rf, ref PageAreaBase pageArea, ref double x, ref double y, out bool newAreaStarted, out bool curPageAreaWidthChanged)
        {
            // The fragment is first moved on if it does not fit; the current point then becomes
            // its position.
            InternalFindOptimumPlace(rf, false, out newAreaStarted, out curPageAreaWidthChanged);
            pageArea = _curDocPoint.Column;
            x = _curDocPoint.X;
            y = _curDocPoint.Y;
            // Flow alignment is applied across the stacking direction: vertically within the
            // column height for BlockLeftToRight, horizontally within the column width for
            // BlockTopToBottom, and not at all for inline stacking.
            switch (Stacking)
            {
                case StackingRulesEnum.InlineLeftToRight:
                    break;
                case StackingRulesEnum.BlockLeftToRight:
                    rf.DoFlowAlignment(ref y, rf.RenderObject.ResolvedInfo.Height, _curDocPoint.Column.Bounds.Height);
                    break;
                case StackingRulesEnum.BlockTopToBottom:
                    rf.DoFlowAlignment(ref x, rf.RenderObject.ResolvedInfo.Width, _curDocPoint.Column.Bounds.Width);
                    break;
            }
        }

        internal void ReresolvePage(C1Page page, bool updateCurDocPoint)
        {
            // The page is resolved again with the settings of the freshly rebuilt current page
            // layout.
            Document.RebuildCurrentPageLayout();
            page.PrepareForReresolving(Document.CurrentPageLayout.PageSettings);
            page.Resolve();
            // Only on request, the position moves to the top-left of the page's first body column
            // and the line state is reset.
            if (updateCurDocPoint)
            {
                _curDocPoint.Column = page.ResolvedPage.Body[0];
                _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                _curDocPoint.Y = _curDocPoint.Column.Bounds.Top;
                _curInlineStartPoint.AssignFrom(_curDocPoint);
                _curMaxBottomPoint = null;
            }
        }

        /// <summary>
        /// Jumps to the next page from the specified page.
        /// </summary>
        internal void NewPage(PageDirectionEnum direction, C1Page curPage, out C1Page page)
        {
            // A null curPage means the move is for the document's current position. Pending inline
            // and graphics content is flushed first, and the current point moves onto the new page
            // afterwards.
            if (curPage == null)
            {
                RenderInlineEnd();
                RenderBlockGraphicsEnd();
                RenderDirectGraphicsEnd();
            }

            page = curPage == null ? _curDocPoint.Page : curPage;

            // The page is added below (Y + 1) or to the right (X + 1) of the base page, as
            // LayoutChangeNewPage decides for the direction and stacking.
            if (LayoutChangeNewPage.IsVerticalPage(direction, Stacking))
                page = _document.AddPage(page.X, page.Y + 1);
            else // horizontal page
                page = _document.AddPage(page.X + 1, page.Y);

            // When generation stops, the new page is returned but the current position is not
            // moved.
            if (Document.GeneratingStopped)
                return;

            if (curPage == null)
            {
                _curDocPoint.Column = page.ResolvedPage.Body[0];
                _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                _curDocPoint.Y = _curDocPoint.Column.Bounds.Top;
                _curInlineStartPoint.AssignFrom(_curDocPoint);
                _curMaxBottomPoint = null;
            }
        }

        /// <summary>
        /// Jumps to the next column from the specified column.
        /// </summary>
        internal void NewColumn(PageColumn curColumn, out PageColumn column)
        {
            // A null curColumn works on the current position and flushes pending content, like
            // NewPage.
            if (curColumn == null)
            {
                RenderInlineEnd();
                RenderBlockGraphicsEnd();
                RenderDirectGraphicsEnd();
            }

            column = curColumn == null ? _curDocPoint.Column : curColumn;
            // After the last column a new page is added through NewPage with an explicit page, so
            // NewPage leaves the position alone and this method moves it.
            if (column.IsLast)
            {
                C1Page page;
                NewPage(PageDirectionEnum.Default, column.Page, out page);
                if (Document.GeneratingStopped)
                    return;
                column = page.ResolvedPage.Body[0];
            }
            else
                column = column.Next;

            if (curColumn == null)
            {
                _curDocPoint.Column = column;
                _curDocPoint.X = column.Bounds.Left;
                _curDocPoint.Y = column.Bounds.Top;
                _curInlineStartPoint.AssignFrom(_curDocPoint);
                _curMaxBottomPoint = null;
            }
        }

        /// <summary>
        /// Jumps to the next empty line. The dimensions of the line are determined automatically.
        /// </summary>
        internal void NewLine()
        {
            // Pending inline and graphics content is flushed before the line changes, so it is
            // placed on the old line.
            RenderInlineEnd();
            RenderBlockGraphicsEnd();
            RenderDirectGraphicsEnd();

            // Moves below _curMaxBottomPoint when something has been placed since the last line
            // start; otherwise the current point is kept. It is cleared for the new line.
            if (_curMaxBottomPoint != null)
            {
                _curDocPoint.Column = _curMaxBottomPoint.Column;
                _curDocPoint.X = _curDocPoint.Column.Bounds.Left;
                _curDocPoint.Y = _curMaxBottomPoint.Y;
            }
            _curInlineStartPoint.AssignFrom(_curDocPoint);
            _curMaxBottomPoint = null;
        }
        #endregion

        #region Internal properties
        internal RenderGraphics CurrentBlockRenderGraphics { get { return _currentBlockRenderGraphics; } }

        /// <summary>
        /// Null when no block graphics are being collected; CurrentDirectGraphics behaves the same
        /// for direct graphics.
        /// </summary>
        internal Graphics CurrentBlockGraphics
        {
            get
            {
                if (_currentBlockRenderGraphics != null)
                    return _currentBlockRenderGraphics.Graphics;
                return null;
            }
        }

        internal RenderGraphics CurrentDirectRenderGraphics { get { return _currentDirectRenderGraphics; } }

        internal Graphics CurrentDirectGraphics
        {
            get
            {
                if (_currentDirectRenderGraphics != null)
                    return _currentDirectRenderGraphics.Graphics;
                return null;
            }
        }

        internal InlineInfo CurrentInlineInfo { get { return _currentInlineInfo; } }

        internal RenderParagraph CurrentInlineParagraph
        {
            get
            {
                if (_currentInlineInfo != null)
                    return _currentInlineInfo.CurrentParagraph;
                return null;
            }
        }

        internal DocPoint CurDocPoint { get { return _curDocPoint; } }

        /// <summary>
        /// CurrentPage and CurrentColumn read _curDocPoint without a check, so they need StartDoc
        /// or Generate to have run.
        /// </summary>
        ResolvedPage IDocumentPart.CurrentPage { get { return _curDocPoint.Column.Page.ResolvedPage; } }

        PageAreaBase IDocumentPart.CurrentColumn { get { return _curDocPoint.Column; } }

        ResolvingStack IDocumentPart.ResolvingStack { get { return _resolvingStack; } set { _resolvingStack = value; } }
        #endregion

        #region IDocumentPart interface implementation
        void IDocumentPart.GetChildAutoPos(RenderFragment rf, ref PageAreaBase pageArea, ref double x, ref double y, out bool newAreaStarted, out bool curPageAreaWidthChanged)
        {
            GetChildAutoPos(rf, ref pageArea, ref x, ref y, out newAreaStarted, out curPageAreaWidthChanged);
        }

        void IDocumentPart.AcceptFragment(RenderFragment rf)
        {
            AcceptFragment(rf);
        }

        void IDocumentPart.DoPageActions(PageActions pageActions, PageAreaBase curPageArea, out PageAreaBase pageArea, out bool curPageAreaSizeChanged)
        {
            // The size-change flag compares the resulting area with the current point's column as
            // it was before the actions, even when another area was passed in. Example: moving
            // from a 500 × 700 column to a 400 × 700 one reports a change.
            SizeD oldSize = CurDocPoint.Column.Bounds.Size;
            DoPageActions(pageActions, curPageArea, out pageArea);
            if (Document.GeneratingStopped)
            {
                curPageAreaSizeChanged = false;
                return;
            }
            curPageAreaSizeChanged = !Document.FC.EQ(oldSize.Width, pageArea.Bounds.Width) || !Document.FC.EQ(oldSize.Height, pageArea.Bounds.Height);
        }

        PageArea IDocumentPart.GetPagePart(ResolvedPage resolvedPage)
        {
            return resolvedPage.Body;
        }

        ResolvedPage IDocumentPart.GetPageByPageNo(int pageNo)
        {
            // An existing page with that number is returned. Otherwise pages are added in new rows
            // at X 0, below the lowest row, until one has the wanted number.
            C1Page pg = Document.FindPageByPageNo(pageNo);
            if (pg != null)
                return pg.ResolvedPage;

            int y = Document.Pages.MaxPageY + 1;
            for (; ; )
            {
                pg = Document.AddPage(0, y);
                if (Document.GeneratingStopped)
                    return null;
                if (pg.PageNo == pageNo)
                    return pg.ResolvedPage;
                ++y;
            }
        }

        ResolvedPage IDocumentPart.GetPageByPageIndex(int pageIndex)
        {
            // An index within the page list is returned directly. Otherwise pages are added in new
            // rows at X 0 until the list is long enough, and the page just added is returned.
            if (pageIndex < Document.Pages.Count)
                return Document.Pages[pageIndex].ResolvedPage;

            int y = Document.Pages.MaxPageY + 1;
            for (; ; )
            {
                C1Page pg = Document.AddPage(0, y);
                if (Document.GeneratingStopped)
                    return null;
                if (pageIndex < Document.Pages.Count)
                    return pg.ResolvedPage;
                ++y;
            }
        }
        #endregion

        #region IDocumentTreeNode implementation
        /// <summary>
        /// The body is the tree root: it has no parent and no siblings.
        /// </summary>
        IDocumentTreeNode IDocumentTreeNode.Parent { get { return null; } }

        IDocumentTreeNode IDocumentTreeNode.Next { get { return null; } }

        IDocumentTreeNode IDocumentTreeNode.Prev { get { return null; } }

        /// <summary>
        /// An unknown id, or a body without children, gives null. A found object has its data
        /// binding resolved first. If it produced copies, the first copy stands for it, and an
        /// empty copy list gives null. The main fragment is returned.
        /// </summary>
        IDocumentTreeNode IDocumentTreeNode.GetChildById(int childId)
        {
            if (HasChildren)
            {
                RenderObject ro = _children.FindById(childId);
                if (ro == null)
                    return null;
                ro.ResolveDataBinding(null, null);
                if (ro.Copies != null)
                {
                    if (ro.Copies.Count <= 0)
                        ro = null;
                    else
                        ro = ro.Copies[0];
                }
                if (ro != null)
                    return ro.MainFragment;
                return null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as by id, but by name through the children indexer.
        /// </summary>
        IDocumentTreeNode IDocumentTreeNode.GetChildByName(string childName)
        {
            if (HasChildren)
            {
                RenderObject ro = _children[childName];
                if (ro == null)
                    return null;
                ro.ResolveDataBinding(null, null);
                if (ro.Copies != null)
                {
                    if (ro.Copies.Count <= 0)
                        ro = null;
                    else
                        ro = ro.Copies[0];
                }
                if (ro != null)
                    return ro.MainFragment;
                return null;
            }
            return null;
        }
        #endregion

        #region InlineInfo class
        /// <summary>
        /// Snapshot of the position state taken by RenderInlineBegin, together with the paragraph
        /// that RenderInline keeps re-placing from that state.
        /// </summary>
        internal class InlineInfo
        {
            public DocPoint SaveCurDocPoint;
            public DocPoint SaveCurInlineStartPoint;
            public DocPoint SaveCurMaxBottomPoint;
            public StackingRulesEnum SavePriorStackingRules;
            public RenderParagraph CurrentParagraph;
        }
        #endregion
    }
}
