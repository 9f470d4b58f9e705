namespace C1.FenleVel
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using S = C1.FenleVel.Localization.Strings;

    /// <summary>
    /// Graphics render fragment represents Graphics renderer.
    /// In fact, it doesn't need anything except what's already in RenderFragment class.
    /// It's here for loose coupling. After Pagination, it's not needed to
    /// keep raw data (a data, returned from visitor) in memory. So we want to store only 
    /// minimal needed data in memory, because it's a lot easer to abuse memory then create
    /// unnecessary class instances.
    /// </summary>
    public class RenderGraphicsFragment : RenderFragment
    {
        internal RenderGraphicsFragment()
        { }

        internal RenderGraphicsFragment(RenderObject ro) : base(ro)
        { }

        #region abstract

        /// <summary>
        /// Returns RenderGraphics member of the fragment
        /// </summary>
        public new RenderGraphics RenderObject
        {
            get { return (RenderGraphics) base.RenderObject; }
        }

        /// <summary>
        /// Creates a clone of the renderer used for page breaks calculation.
        /// </summary>
        /// <returns>Clone of the basic Renderer</returns>
        protected override RenderFragment CreateSame()
        {
            return new RenderGraphicsFragment(RenderObject);
        }

        /// <summary>
        /// Returns content width for AutoWidth.
        /// </summary>
        /// <param name="height">Can be used for hight calculation or ignored.</param>
        /// <param name="width">Result parameter, content AutoWidth.</param>
        protected internal override void GetContentAutoWidth(double height, ref double width)
        {
            // A graphics object with no metafile has zero auto size.
            if (RenderObject.Metafile == null)
            {
                width = 0;
                return;
            }

            // The image size is measured at the document's creation dpi, so it does not depend on
            // the output device.
            width = GraphicsUtils.GetImageSize(
                RenderObject.Metafile,
                Document.ResolvedUnit,
                Document.CreationDpi,
                Document.CreationDpi).Width;

            //Adding border width
            width += DrawInner.Left - DrawInner.Right;
        }

        /// <summary>
        /// Returns content height for AutoHeight.
        /// </summary>
        /// <param name="width">Can be used for width calculation or ignored.</param>
        /// <param name="height">Result parameter, content AutoHeight.</param>
        protected internal override void GetContentAutoHeight(double width, ref double height)
        {
            if (RenderObject.Metafile == null)
            {
                height = 0;
                return;
            }

            height = GraphicsUtils.GetImageSize(
                RenderObject.Metafile,
                Document.ResolvedUnit,
                Document.CreationDpi,
                Document.CreationDpi).Height;

            //Adding border width
            height += DrawInner.Top - DrawInner.Bottom;
        }

        /// <summary>
        /// Returns content size for AutoWidth and AutoHeight.
        /// </summary>
        /// <param name="width">Result parameter, content AutoWidth.</param>
        /// <param name="height">Result parameter, content AutoHeight.</param>
        protected internal override void GetContentAutoSize(ref double width, ref double height)
        {
            if (RenderObject.Metafile == null)
            {
                height = width = 0;
                return;
            }

            var size = GraphicsUtils.GetImageSize(
                RenderObject.Metafile,
                Document.ResolvedUnit,
                Document.CreationDpi,
                Document.CreationDpi);

            width = size.Width;
            height = size.Height;

            //Adding border width
            width += DrawInner.Left - DrawInner.Right;
            height += DrawInner.Top - DrawInner.Bottom;
        }

        /// <summary>
        /// This method is used when composing drawing of the fragment (choosing proper metafile).
        /// We want to force it to inherit border and background properties. 
        /// </summary>
        /// <param name="renderInputControls">Is this fragment a part of input control</param>
        /// <returns>Renderer drawing properites</returns>
        protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
        {
            // Hyperlinks are always started for this fragment, even when there is no content to
            // draw.
            var flags = DrawingFlagsEnum.BeginHyperlink;
            if (RenderObject.Metafile == null)
            {
                flags |= DrawingFlagsEnum.ContentIsEmpty;
            }

            return flags;
        }

        /// <summary>
        /// The main drawing function, draws fragment in specified graphics context.
        /// </summary>
        /// <param name="graphics">Graphics context.</param>
        /// <param name="drawParams">Drawing parameters.</param>
        protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
        {
            if (RenderObject.Metafile == null)
            {
                return;
            }
            // With an EmfOnly document, a flag is passed so that drawing follows plain EMF rules.
            ImageUtils.Draw(this, RenderObject.Metafile, graphics,
                drawParams.ContentClip, drawParams.DrawInnerPx,
                Document != null && Document.EmfType == EmfType.EmfOnly, RenderObject.UseClassicDrawMethod);
        }

        #endregion
    }
}
