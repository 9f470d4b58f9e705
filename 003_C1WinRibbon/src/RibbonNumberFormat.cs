using System;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Specifies one of the predifined format.
	/// </summary>
	public enum RibbonNumberFormat
	{
		/// <summary>
		/// X,XX
		/// </summary>
		Currency,
		/// <summary>
		/// XXX
		/// </summary>
		Decimal,
		/// <summary>
		/// X.XXE+xxx
		/// </summary>
		Scientific,
		/// <summary>
		/// XXX.XX
		/// </summary>
		FixedPoint,
		/// <summary>
		/// No special formatting.
		/// </summary>
		General,
		/// <summary>
		/// X,XXX.XX
		/// </summary>
		Number,
		/// <summary>
		/// XXX %
		/// </summary>
		Percent,
		/// <summary>
		/// XXX
		/// </summary>
		Hexadecimal,
		/// <summary>
		/// Specifies user-defined format.
		/// </summary>
		Custom,
	}
}
