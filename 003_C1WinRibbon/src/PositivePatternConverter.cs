/*
 * Provides the positive-number pattern texts for a numeric box, switching on its StandardFormat.
 * The base converter maps each text to its index.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Standard converter for positive numbers' patterns. 
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class PositivePatternConverter : NumericPatternConverter
	{
		#region Replacement of StandardPatterns.Positive

		private static string[] _emptyPatterns = new string[0];
		/// <summary>
		/// Array positions are the stored codes, so the order must stay fixed.
		/// </summary>
		private static string[] _currencyPatterns = new string[] { 
			"$n", "n$", "$ n", "n $"};
		private static string[] _percentPatterns = new string[] { 
			"n %", "n%", "%n", "% n"};

		#endregion

		internal override string[] GetPatterns(ITypeDescriptorContext context)
		{
			// A context whose Instance is not a RibbonNumericBox throws InvalidCastException here.
			RibbonNumericBox numericBox = (RibbonNumericBox)context.Instance;
			switch (numericBox.StandardFormat)
			{
				case RibbonNumberFormat.Currency:
					return _currencyPatterns;
				case RibbonNumberFormat.Percent:
					return _percentPatterns;
				// Number has no case here, so it gets the empty list and offers only "not set".
				default:
					return _emptyPatterns;
			}
		}
	}
}
