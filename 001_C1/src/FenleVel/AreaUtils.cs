/*
 * Sizes an area fragment whose width or height may be auto from its children.
 * ResolveChildrenLayout records which dimensions are auto on the fragment's resolved info and sets
 * IsChildrenProcessing while it lays out the children. During that time CalcLength answers any
 * request for an auto dimension by raising AutoSizeRequested instead of computing the length. The
 * loop then treats that child as deferred: it keeps the child's size and rewinds the cursor. If
 * any child was deferred, every child is reset and laid out a second time once the area's width
 * and height have been set.
 */
using System.Collections;
using System;

namespace C1.FenleVel
{
    /// <summary>
    /// Provides utility code that acts as a container for the standard logic of handling areas.
    /// </summary>
    internal static class AreaUtils
    {
        /// <summary>
        /// The request is swallowed only while the area is laying out its children and the asked
        /// dimension is one being auto-sized: Width or ChildRight for auto width, Height or
        /// ChildBottom for auto height. For example, with auto width, a request for Height still
        /// goes to BaseCalcLength.
        /// </summary>
        public static void CalcLength(RenderFragment rf, RefDim dim)
        {
            IAreaFragment areaFragment = (IAreaFragment)rf;
            IAreaResolvedInfo resolvedInfo = (IAreaResolvedInfo)rf.RenderObject.ResolvedInfo;

            if (resolvedInfo.IsChildrenProcessing)
            {
                if (resolvedInfo.AutoWidthResolved && (dim == RefDim.Width || dim == RefDim.ChildRight) ||
                    resolvedInfo.AutoHeightResolved && (dim == RefDim.Height || dim == RefDim.ChildBottom))
                {
                    resolvedInfo.AutoSizeRequested = true;
                    return;
                }
            }
            areaFragment.BaseCalcLength(dim);
        }

        public static void ResolveChildrenLayout(RenderFragment rf, LengthBase width, LengthBase height)
        {
            FragmentResolvedInfo resolvedInfo = rf.RenderObject.ResolvedInfo;
            IAreaResolvedInfo areaResolvedInfo = (IAreaResolvedInfo)resolvedInfo;
            IAreaFragment areaFragment = (IAreaFragment)rf;

            // A dimension counts as auto only if its length is auto and the resolved info does not
            // already hold a value for it.
            areaResolvedInfo.AutoWidthResolved = width.IsAuto && !resolvedInfo.HasDim(RefDim.Width);
            areaResolvedInfo.AutoHeightResolved = height.IsAuto && !resolvedInfo.HasDim(RefDim.Height);
            // When neither dimension is auto, the base layout handles the area unchanged.
            if (!areaResolvedInfo.AutoWidthResolved && !areaResolvedInfo.AutoHeightResolved)
            {
                areaFragment.BaseResolveChildrenLayout(width, height);
                return;
            }

            // Special case - no children are present - resolve using dimensions only (by Paddings)
            if (!rf.HasChildren)
            {
                // With no children, an auto size is just the offsets. For example, left 5 and
                // right 5 give a width of 10.
                if (areaResolvedInfo.AutoWidthResolved)
                {
                    resolvedInfo.Width = resolvedInfo.LeftOffset + resolvedInfo.RightOffset;
                }
                else
                {
                    rf.ResolveLength(RefDim.Width, width);
                }
                if (areaResolvedInfo.AutoHeightResolved)
                {
                    resolvedInfo.Height = resolvedInfo.TopOffset + resolvedInfo.BottomOffset;
                }
                else
                {
                    rf.ResolveLength(RefDim.Height, height);
                }
                return;
            }

            double maxRelRight, maxRelBottom;
            ArrayList autoResolvedChildren = new ArrayList();

            // The flag must be cleared in the finally block. A flag left set would make later
            // requests for an auto size be swallowed by CalcLength.
            areaResolvedInfo.IsChildrenProcessing = true;
            // The first pass is a trial run. Auto dimensions start at 0, so children that depend
            // on them are deferred rather than measured.
            try
            {
                // Optimization: calculate approximately and resolve for real only if needed
                if (areaResolvedInfo.AutoWidthResolved)
                    resolvedInfo.Width = 0;
                else
                    rf.ResolveLength(RefDim.Width, width);
                if (areaResolvedInfo.AutoHeightResolved)
                    resolvedInfo.Height = 0;
                else
                    rf.ResolveLength(RefDim.Height, height);

                resolvedInfo.CurPoint.X = 0;
                resolvedInfo.CurPoint.Y = 0;
                resolvedInfo.MaxHeight = 0;
                maxRelRight = 0;
                maxRelBottom = 0;

                double maxWidth = 0;
                double maxHeight = 0;

                bool allAutoChildren = true;
                bool fireProgressEvent = rf.RenderObject.FireProgressEvent;

                for (int i = 0; i < rf.Children.Count; ++i)
                {
                    // Progress is reported for children 0, 100, 200 and so on.
                    if (fireProgressEvent && i % 100 == 0)
                    {
                        rf.Document.OnLongOperation(rf.Document.GeneratingComplete, false);
                    }

                    RenderFragment child = rf.Children[i];
                    FragmentResolvedInfo childInfo = child.RenderObject.ResolvedInfo;
                    // These values are saved so that a deferred child leaves no trace on the
                    // cursor or the row height.
                    double oldX = resolvedInfo.CurPoint.X;
                    double oldY = resolvedInfo.CurPoint.Y;
                    double oldMaxHeight = resolvedInfo.MaxHeight;

                    child.ResolveLayout();

                    // CalcLength sets this flag while child.ResolveLayout runs, when the child
                    // asks for an auto dimension of this area.
                    if (areaResolvedInfo.AutoSizeRequested)
                    {
                        areaResolvedInfo.AutoSizeRequested = false;
                        maxWidth = Math.Max(maxWidth, childInfo.Width);
                        maxHeight = Math.Max(maxHeight, childInfo.Height);

                        resolvedInfo.CurPoint.X = oldX;
                        resolvedInfo.CurPoint.Y = oldY;
                        resolvedInfo.MaxHeight = oldMaxHeight;

                        autoResolvedChildren.Add(child);
                        // Each deferred child so far is reset so that its dimensions are computed
                        // again later.
                        foreach (RenderFragment autoChild in autoResolvedChildren)
                        {
                            autoChild.RenderObject.ResetLayoutDimensions();
                        }
                        continue;
                    }
                    maxRelRight = Math.Max(maxRelRight, childInfo.RelRight);
                    maxRelBottom = Math.Max(maxRelBottom, childInfo.RelBottom);
                    allAutoChildren = false;
                }
                // If every child was deferred, no RelRight or RelBottom was collected, so the
                // largest child size is used instead. If that size is zero, the dimension can't be
                // resolved and a cyclic-reference warning is added.
                if (allAutoChildren)
                {
                    if (rf.FC.EQ(maxHeight, 0) || rf.FC.EQ(maxWidth, 0))
                    {
                        rf.Document.AddWarning(GenerateErrorEnum.CyclicReference, rf, Localization.Strings.RenderArea.Errors.CantResolveAutoDimension);
                    }
                    else
                    {
                        maxRelRight = maxWidth;
                        maxRelBottom = maxHeight;
                    }
                }
                // For example, maxRelRight 100 with offsets 5 and 5 gives a width of 110.
                if (areaResolvedInfo.AutoWidthResolved)
                    resolvedInfo.Width = maxRelRight + resolvedInfo.LeftOffset + resolvedInfo.RightOffset;
                if (areaResolvedInfo.AutoHeightResolved)
                    resolvedInfo.Height = maxRelBottom + resolvedInfo.TopOffset + resolvedInfo.BottomOffset;
            }
            finally
            {
                areaResolvedInfo.IsChildrenProcessing = false;
            }

            // The second pass uses the width and height set above. Every child is reset, not only
            // the deferred ones, because each child's position depends on the children laid out
            // before it.
            if (autoResolvedChildren.Count > 0)
            {
                foreach (RenderFragment child in rf.Children)
                {
                    child.RenderObject.ResetLayoutDimensions();
                }
                resolvedInfo.CurPoint.X = 0;
                resolvedInfo.CurPoint.Y = 0;
                resolvedInfo.MaxHeight = 0;
                maxRelRight = 0;
                maxRelBottom = 0;

                foreach (RenderFragment child in rf.Children)
                {
                    child.ResolveLayout();
                    maxRelRight = Math.Max(maxRelRight, child.RenderObject.ResolvedInfo.RelRight);
                    maxRelBottom = Math.Max(maxRelBottom, child.RenderObject.ResolvedInfo.RelBottom);
                }
                if (areaResolvedInfo.AutoWidthResolved)
                    resolvedInfo.Width = maxRelRight + resolvedInfo.LeftOffset + resolvedInfo.RightOffset;
                if (areaResolvedInfo.AutoHeightResolved)
                    resolvedInfo.Height = maxRelBottom + resolvedInfo.TopOffset + resolvedInfo.BottomOffset;
            }
        }
    }
}
