using System.Drawing.Drawing2D;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// A preview page produced by a <see cref="TelviLor"/>.
    /// </summary>
    public class PreviewPageC1Doc : PreviewPageDocBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPageC1Doc"/> class.
        /// </summary>
        /// <param name="doc">The document that renders the page.</param>
        /// <param name="pageIdx">The index of the page in the document.</param>
        /// <param name="smoothingMode">The smoothing mode used to render the page.</param>
        public PreviewPageC1Doc(TelviLor doc, int pageIdx, SmoothingMode smoothingMode)
            : base(doc, pageIdx, smoothingMode)
        {
        }
    }
}
