#if GRAPECITY
// ReSharper disable once CheckNamespace
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    /// <summary>
    /// Specifies the quiet zone around the barcode.
    /// </summary>
    // ReSharper disable once CheckNamespace
    public class QuietZone
    {
        private double _left;
        private double _right;

        private double _top;

        private double _bottom;

        private INotify m_Notify;

        /// <summary>
        /// Gets or sets a value indicating the left of the barcode image.
        /// </summary>
        public double Left
        {
            get => _left;
            set
            {
                _left = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the right of the barcode image.
        /// </summary>
        public double Right
        {
            get => _right;
            set
            {
                _right = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the top of the barcode image.
        /// </summary>
        public double Top
        {
            get => _top;
            set
            {
                _top = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// 下の余白を設定または取得します。
        /// </summary>
        public double Bottom
        {
            get => _bottom;
            set
            {
                _bottom = value;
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
        /// Returns a string that defines this QuietZone.
        /// </summary>
        /// <returns>
        /// A string that defines this QuietZone.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3}", _bottom, _left, Right, _top);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QuietZone(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QuietZone()
        {
            Left = 0;
            Right = 0;
            Top = 0;
            Bottom = 0;
        }
    }
}
