/*
 * Lists the negative-number pattern texts that a numeric box can use, picking the list by the
 * box's StandardFormat. The base converter stores each choice as an index into the returned array.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Standard converter for negative numbers' patterns. 
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class NegativePatternConverter : NumericPatternConverter
	{
		#region Replacement of StandardPatterns.Negative

		/// <summary>
		/// Shared by every format that has no list, so only the "not set" entry is offered.
		/// </summary>
		private static string[] _emptyPatterns = new string[0];
		/// <summary>
		/// The position of each text is the stored code, so reordering or inserting entries changes
		/// the meaning of saved values.
		/// </summary>
		private static string[] _currencyPatterns = new string[] { 
			"($n)", "-$n", "$-n", "$n-", "(n$)", "-n$", "n-$", "n$-", "-n $", "-$ n", "n $-", "$ n-", "$ -n", "n- $", "($ n)", "(n $)"};
		private static string[] _numberPatterns = new string[] { 
			"(n)", "-n", "- n", "n-", "n -" };
		private static string[] _percentPatterns = new string[] { 
			"-n %", "-n%", "-%n", "%-n", "%n-", "n-%", "n%-", "-% n", "n %-", "% n-", "% -n", "n- %"};

		#endregion

		internal override string[] GetPatterns(ITypeDescriptorContext context)
		{
			// context.Instance must be a RibbonNumericBox; any other instance throws
			// InvalidCastException here.
			RibbonNumericBox numericBox = (RibbonNumericBox)context.Instance;
			switch (numericBox.StandardFormat)
			{
				case RibbonNumberFormat.Currency:
					return _currencyPatterns;
				case RibbonNumberFormat.Number:
					return _numberPatterns;
				case RibbonNumberFormat.Percent:
					return _percentPatterns;
				default:
					return _emptyPatterns;
			}
		}
	}
}
