using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Represents a found text fragment in the preview of a document.
    /// </summary>
    public class C1TextFragment
    {
        /// <summary>
        /// Page index of the text fragment.
        /// </summary>
        public int PageIdx;

        /// <summary>
        /// Text fragment start position within the page.
        /// </summary>
        public int StartPos;

        /// <summary>
        /// Length of the text.
        /// </summary>
        public int Length;

        /// <summary>
        /// Text prefix.
        /// </summary>
        public string Prefix;

        /// <summary>
        /// Text body.
        /// </summary>
        public string Text;

        /// <summary>
        /// Text suffix.
        /// </summary>
        public string Suffix;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1TextFragment"/> class.
        /// </summary>
        /// <param name="pageIdx">Page index of the text fragment.</param>
        /// <param name="startPos">Text fragment start position within the page.</param>
        /// <param name="length">Length of the text.</param>
        public C1TextFragment(int pageIdx, int startPos, int length)
        {
            this.PageIdx = pageIdx;
            this.StartPos = startPos;
            this.Length = length;
            // Prefix, text and suffix start empty rather than null, so callers can concatenate or
            // measure them before they are filled in.
            this.Prefix = this.Text = this.Suffix = string.Empty;
        }
    }
}
