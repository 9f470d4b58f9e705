namespace C1.FenleVel
{
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="FenleVelPane.RestoreNextPreviewInfo()"/>.
	/// </summary>
	public class ActionHandlerHistoryNext : ActionHandlerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionHandlerHistoryNext"/> class.
		/// </summary>
		public ActionHandlerHistoryNext()
		{
		}
	}
}
