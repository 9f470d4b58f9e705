using C1.FenleVel.Util;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents an isolated portion of a <see cref="RenderText"/> object.
    /// </summary>
    public class RenderVerticalTextFragment : RenderTextFragment
    {
        internal RenderVerticalTextFragment()
        {
        }

        internal RenderVerticalTextFragment(RenderObject ro)
            : base(ro)
        {
        }

        internal override void InternalBuildC1Text(C1TextBase c1Text, bool drawing)
        {
            // Must be set before the base builds the text so layout is vertical from the start.
            c1Text.VerticalText = true;
            base.InternalBuildC1Text(c1Text, drawing);
        }

        /// <summary>
        /// Gets the <see cref="T:C1.FenleVel.RenderText"/> that is rendered with
        /// this <see cref="RenderTextFragment"/>.
        /// </summary>
        public RenderVerticalText RenderObject
        {
            get
            {
                return (RenderVerticalText)base.RenderObject;
            }
        }
    }
}
