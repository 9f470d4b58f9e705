namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Specifies the mode of calculation for <see cref="C1DataBinding.AggregateMode"/>
	/// </summary>
	public enum AggregateCalculateModeEnum
	{
		/// <summary>Simple mode of calculation. Between page generation statistics
		/// of underlying <see cref="C1DataBinding"/> objects are resetted.</summary>
		Simple,
		/// <summary>Aggregate statistic values on recursive datasets are calculated based on
		/// the entire dataset and not statistic on the parent dataset.</summary>
		Recursive
	}
}
