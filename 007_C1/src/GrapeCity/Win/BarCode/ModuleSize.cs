#if GRAPECITY
// ReSharper disable once CheckNamespace
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    /// <summary>
    /// Specifies a size characteristics of the barcode.
    /// </summary>
    // ReSharper disable once CheckNamespace
    public class ModuleSize
    {
        private INotify m_Notify;
        private int _barWide = 2;
        private int _barNarrow = 1;
        /// <summary>
        /// Creates new instance of ModuleSize
        /// </summary>
        public ModuleSize()
        {
        }

        /// <summary>
        /// Creates new instance of ModuleSize
        /// </summary>
        public ModuleSize(int barNarrow, int barWide)
        {
            _barWide = barWide;
            _barNarrow = barNarrow;
        }

        /// <summary>
        /// Gets or sets a value indicating the barcode wide.
        /// </summary>
        public int BarWide
        {
            get => _barWide;
            set
            {
                _barWide = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the barcode narrow.
        /// </summary>
        public int BarNarrow
        {
            get => _barNarrow;
            set
            {
                _barNarrow = value;
                NotifyChangeValue();
            }
        }

        internal void SetNotify(INotify notify)
        {
            m_Notify = notify;
        }

        /// <summary>
        /// NotifyChangeValueを呼び出す。
        /// </summary>
        protected void NotifyChangeValue()
        {
            if (m_Notify != null) m_Notify.ChangeValue(this);
        }

        /// <summary>
        /// Returns a string that defines this ModuleSize.
        /// </summary>
        /// <returns>
        /// A string that defines this ModuleSize.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Narrow={0};Wide={1}", _barNarrow, _barWide);
        }
    }
}
