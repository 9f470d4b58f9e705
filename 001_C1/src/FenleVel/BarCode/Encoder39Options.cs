namespace C1.FenleVel.BarCode
{
	// Options for Encoder39 barcode type
	internal class Encoder39Options : BarWideEncoderOptionsBase
	{
		internal const bool c_DefCalcCheckSum = false;

		/// <summary>
		/// Starts false, the same as c_DefCalcCheckSum.
		/// </summary>
		private bool _calcCheckSum;

		/// <summary>
		/// Sets a value indicating whether the checksum should be calculated and displayed
		/// </summary>
		public bool CalcCheckSum
		{
			get { return _calcCheckSum; }
			set { _calcCheckSum = value; }
		}
	}

}
