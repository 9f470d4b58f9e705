namespace C1.FenleVel
{
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="FenleVelPane.PageView"/> of <see cref="PageViewModeEnum.Continuous"/>
	/// with <see cref="PageWidth.PageWidthOptions.AutoFromDocument"/> option.
	/// </summary>
    public class ActionHandlerReflow : ActionHandlerBase
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerReflow"/> class.
		/// </summary>
		public ActionHandlerReflow()
		{
		}
	}
}
