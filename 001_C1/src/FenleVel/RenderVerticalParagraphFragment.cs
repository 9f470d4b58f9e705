using C1.FenleVel.Util;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents an isolated portion of a <see cref="RenderParagraph"/> object.
    /// </summary>
    public class RenderVerticalParagraphFragment : RenderParagraphFragment
    {
        internal RenderVerticalParagraphFragment()
        {
        }

        internal RenderVerticalParagraphFragment(RenderObject ro)
            : base(ro)
        {
        }

        internal override void InternalBuildC1Text(C1TextBase c1Text, bool drawing)
        {
            // Set before the base call so paragraph layout runs in vertical mode.
            c1Text.VerticalText = true;
            base.InternalBuildC1Text(c1Text, drawing);
        }

        /// <summary>
        /// Gets the <see cref="T:C1.FenleVel.RenderParagraph"/> that is rendered with
        /// this <see cref="RenderParagraphFragment"/>.
        /// </summary>
        public RenderVerticalParagraph RenderObject
        {
            get
            {
                return (RenderVerticalParagraph)base.RenderObject;
            }
        }
    }
}
