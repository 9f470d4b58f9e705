using System.Drawing;

namespace C1.FenleVel
{
    /// <summary>
    /// Outline content class. 
    /// </summary>
    public class EmfOutlineHeader
    {
        #region Fields

        /// <summary>
        /// These values are stored as given, with no range checks on page index or level.
        /// </summary>
        private int _pageIdx;
        private int _level;
        private string _text = string.Empty;
        private RectangleF _rect = RectangleF.Empty;
        #endregion
        /// <summary>
        /// Create instance
        /// </summary>
        /// <param name="pageIdx"></param>
        /// <param name="level"></param>
        /// <param name="text"></param>
        /// <param name="rect"></param>
        public EmfOutlineHeader(int pageIdx, int level, string text, RectangleF rect)
        {
            _pageIdx = pageIdx;
            _level = level;
            _text = text;
            _rect = rect;
        }
        #region Public Properties

        /// <summary>
        /// PageIdx, index of page.
        /// </summary>
        public int PageIdx
        {
            get { return _pageIdx; }
            set { _pageIdx = value; }
        }
        /// <summary>
        /// Level of content.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// Title
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        /// <summary>
        /// The rectangle of content.
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                return this._rect;
            }
            set
            {
                this._rect = value;
            }
        }
        #endregion
    }
}
