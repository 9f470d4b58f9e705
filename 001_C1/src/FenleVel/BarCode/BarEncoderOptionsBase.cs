using System.Drawing.Drawing2D;

namespace C1.FenleVel.BarCode
{
	// Common options for barcodes based on bars
	internal class BarEncoderOptionsBase : EncoderOptionsBase
	{
		internal const float c_DefNarrowBarWidth = 3.125F;

		private float _narrowBarWidth = c_DefNarrowBarWidth;

		/// <summary>
		/// Gets width of a narrow bar
		/// </summary>
		public float NarrowBarWidth
		{
			get { return _narrowBarWidth; }
			set { _narrowBarWidth = value; }
		}

        /// <summary>
        /// Default value of NarrowBarWidth
        /// </summary>
        /// <returns></returns>
        protected virtual float GetDefNarrowBarWidth()
        {
            return c_DefNarrowBarWidth;
        }

        public BarEncoderOptionsBase()
        {
            // Runs the virtual default getter, so a derived options class can replace the field
            // initializer's default; the override runs before that subclass's constructor body.
            _narrowBarWidth = GetDefNarrowBarWidth();
        }
	}
}
