namespace C1.Win.SplitContainer
{
	/// <summary>
	/// The designer of a <see cref="C1SplitContainer"/> as the control sees it at design time.
	/// </summary>
	internal interface ISplitContainerDesigner
	{
		/// <summary>
		/// True once the designer has finished initializing the control.
		/// </summary>
		bool Initialized { get; }
	}
}
