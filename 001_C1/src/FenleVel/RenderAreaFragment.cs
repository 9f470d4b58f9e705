namespace C1.FenleVel
{
    using System.ComponentModel;

    using S = C1.FenleVel.Localization.Strings;
    using L = C1.FenleVel.Localization;

    /// <summary>
    /// Area render fragment represents Area renderer.
    /// It can break a single area into several pages.
    /// </summary>
    public class RenderAreaFragment : RenderFragment, IAreaFragment
    {
        internal RenderAreaFragment()
        { }

        internal RenderAreaFragment(RenderObject ro) : base(ro)
        { }

        #region abstracts

        /// <summary>
        /// Returns RenerArea member of the fragment
        /// </summary>
        public new RenderArea RenderObject
        {
            // The cast throws if this fragment was created for an object that is not a RenderArea.
            get { return (RenderArea) base.RenderObject; }
        }

        /// <summary>
        /// Creates a clone of the renderer used for page breaks calculation.
        /// </summary>
        /// <returns>Clone of the basic Renderer</returns>
        protected override RenderFragment CreateSame()
        {
            return new RenderAreaFragment(RenderObject);
        }

        /// <summary>
        /// This method is used when composing drawing of the fragment (choosing proper metafile).
        /// We want to force it to not inherit child controls properties. 
        /// </summary>
        /// <param name="renderInputControls">Is this fragment a part of input control</param>
        /// <returns>Renderer drawing properites</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
        {
            // Only children draw content; the area itself paints no content of its own.
            return base.GetDrawingFlags(renderInputControls) | DrawingFlagsEnum.ContentIsEmpty;
        }

        /// <summary>
        /// Calculates children sizes
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override void CalcLength(RefDim dim)
        {
            AreaUtils.CalcLength(this, dim);
        }

        /// <summary>
        /// Resolves size of children from parent sizes.
        /// </summary>
        /// <param name="width">Width LengthBase object of the parent.</param>
        /// <param name="height">Height LengthBase object of the parent.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ResolveChildrenLayout(LengthBase width, LengthBase height)
        {
            AreaUtils.ResolveChildrenLayout(this, width, height);
        }

        /// <summary>
        /// Split is a key function for page break calculation. This one is for Area.
        /// If row was split, we need to add a header to split area fragment.
        /// </summary>
        /// <param name="newFragment">New layout tree to the first page</param>
        /// <param name="p">Clip fragment, contains out params for finding split positions.
        /// Really split x and y are saved in IRenderer's out resolved info.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Split(RenderFragment newFragment, SplitParams p)
        {
            base.Split(newFragment, p);
            // A nonzero ReprintHeaderSize, set by the Find*SplitPosContent methods, means the
            // header must be repeated on the continuation.
            if (!FC.EQ(p.ReprintHeaderSize, 0))
            {                
                if (p.SplitVert) //at this moment we can be sure that we are on 2 or 3 split step
                {
                    if (RenderObject.HeaderVert != null && newFragment.HasChildren)
                    {
                        RenderFragment headerFragment = newFragment.Children.FindByObject(RenderObject.HeaderVert);
                        if (headerFragment != null)
                        {
                            RenderFragment newHdr = headerFragment.Clone();
                            // The header copy is placed at the top (Y = 0) of the continued
                            // fragment and is inserted first, so later children are laid out after
                            // it.
                            newHdr.Bounds = new RectangleD(newHdr.Bounds.X, 0, newHdr.Bounds.Width, newHdr.Bounds.Height);
                            newHdr.ParentInt = this;
                            Children.Insert(0, newHdr);
                        }
                    }
                }
                else //at this moment we can be sure that we are on 3-4 split step 
                {   
                    if (RenderObject.HeaderHorz != null && newFragment.HasChildren)
                    {
                        RenderFragment headerFragment = newFragment.Children.FindByObject(RenderObject.HeaderHorz);
                        if (headerFragment != null)
                        {
                            RenderFragment newHdr = headerFragment.Clone();
                            // For a horizontal split, the repeated header is placed at the left
                            // edge (X = 0).
                            newHdr.Bounds = new RectangleD(0, newHdr.Bounds.Y, newHdr.Bounds.Width, newHdr.Bounds.Height);
                            newHdr.ParentInt = this;
                            Children.Insert(0, newHdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a split position for vertical split. 
        /// Algorithm selects correct split position in the area to make each page of splitted area to have header. 
        /// </summary>
        /// <param name="p">Clip fragment, contains in params p.Bottom - position to split
        /// and res params that we calculate in this function
        /// </param>
        /// <returns>True if succeeded</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool FindVertSplitPosContent(SplitParams p)
        {
            bool res = base.FindVertSplitPosContent(p);
            if (res && RenderObject.HeaderVert != null && HasChildren)
            {
                RenderFragment headerFragment = Children.FindByObject(RenderObject.HeaderVert);
                if (headerFragment != null)
                {
                    // The header is repeated only if it fits entirely before the split and at
                    // least one other child starts before the split, so the first page carries
                    // more than the header alone.
                    if (FC.LEQ(headerFragment.Bounds.Bottom, p.ContentRealSplitPos))
                    {
                        foreach (RenderFragment f in Children)
                        {
                            if (f != headerFragment)
                            {
                                if (FC.L(f.Bounds.Top, p.ContentRealSplitPos))
                                {
                                    p.ReprintHeaderSize = headerFragment.Bounds.Height;
                                    return true;
                                }
                            }
                        }
                        // A header at the very top that would be left alone on the page cannot be
                        // moved earlier, so the split fails.
                        if (FC.LEQ(headerFragment.Bounds.Top, 0))
                        {
                            return false;
                        }
                        else
                        {
                            // Otherwise the split moves up to just above the header, so the header
                            // starts the next page and does not need to be reprinted.
                            p.ContentRealSplitPos = headerFragment.Bounds.Top;
                            p.ReprintHeaderSize = 0;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Finds a split position for horizontal split. 
        /// Algorithm selects correct split position in the area to make each page of splitted area to have header. 
        /// </summary>
        /// <param name="p">Clip fragment, contains in params p.Right - position to split
        /// and res params that we calculate in this function</param>
        /// <returns>True if succeeded</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool FindHorzSplitPosContent(SplitParams p)
        {
            bool res = base.FindHorzSplitPosContent(p);
            if (res && RenderObject.HeaderHorz != null && HasChildren)
            {
                RenderFragment headerFragment = Children.FindByObject(RenderObject.HeaderHorz);
                if (headerFragment != null)
                {
                    // The same rule as the vertical split, applied along the horizontal axis using
                    // Left and Right.
                    if (FC.LEQ(headerFragment.Bounds.Right, p.ContentRealSplitPos))
                    {
                        foreach (RenderFragment f in Children)
                        {
                            if (f != headerFragment)
                            {
                                if (FC.L(f.Bounds.Left, p.ContentRealSplitPos))
                                {
                                    p.ReprintHeaderSize = headerFragment.Bounds.Width;
                                    return true;
                                }
                            }
                        }
                        if (FC.LEQ(headerFragment.Bounds.Left, 0))
                        {
                            return false;
                        }
                        else
                        {
                            p.ContentRealSplitPos = headerFragment.Bounds.Left;
                            p.ReprintHeaderSize = 0;
                        }
                    }
                }
            }
            return res;
        }
        #endregion

        #region IAreaFragment

        void IAreaFragment.BaseCalcLength(RefDim dim)
        {
            base.CalcLength(dim);
        }

        void IAreaFragment.BaseResolveChildrenLayout(LengthBase width, LengthBase height)
        {
            base.ResolveChildrenLayout(width, height);
        }
        
        #endregion
    }
        
    /// <summary>
    /// Area renderer specific flags.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AreaResolvedInfo : FragmentResolvedInfo, IAreaResolvedInfo
    {
        /// <summary>
        /// Creates new instance of the object.
        /// </summary>
        /// <param name="owner">Parent property store owner</param>
        public AreaResolvedInfo(IResolvedInfoOwner owner) : base(owner) {}

        #region public

        /// <summary>
        /// If true we set layouts of children
        /// </summary>
        public bool IsChildrenProcessing
        {
            get { return GetFlag(c_flgChildrenProcessing); }
            set { SetFlag(c_flgChildrenProcessing, value); }
        }

        /// <summary>
        /// True when we need to calculate children bounds 
        /// (because only this way we can calc parent sizes, that we need to set correct children sizes)
        /// Use only for not fixed size Areas
        /// </summary>
        public bool AutoSizeRequested
        {
            get { return GetFlag(c_flgAutoSizeRequested); }
            set { SetFlag(c_flgAutoSizeRequested, value); }
        }

        /// <summary>
        /// True when height is calculated
        /// </summary>
        public bool AutoHeightResolved
        {
            get { return GetFlag(c_flgAutoHeightResolved); }
            set { SetFlag(c_flgAutoHeightResolved, value); }
        }

        /// <summary>
        /// True when width is calculated
        /// </summary>
        public bool AutoWidthResolved
        {
            get { return GetFlag(c_flgAutoWidthResolved); }
            set { SetFlag(c_flgAutoWidthResolved, value); }
        }

        #endregion
        #region private

        // advanced flags (bits in the set)
        internal const long c_flgChildrenProcessing = 1073741824;
        /// <summary>
        /// These flags sit above bit 30, apparently so they do not overlap the base class's flags;
        /// c_flgAreaMax marks the next free bit.
        /// </summary>
        internal const long c_flgAutoSizeRequested = 2147483648;
        internal const long c_flgAutoHeightResolved = 4294967296;
        internal const long c_flgAutoWidthResolved = 8589934592;
        internal const long c_flgAreaMax = 17179869184;

        #endregion
    }
}
