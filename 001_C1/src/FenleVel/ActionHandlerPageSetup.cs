namespace C1.FenleVel
{
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="FenleVelPane.PageSetup"/>.
	/// </summary>
    public class ActionHandlerPageSetup : ActionHandlerBase
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerPageSetup"/> class.
		/// </summary>
		public ActionHandlerPageSetup()
		{
		}
	}
}
