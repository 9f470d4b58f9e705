namespace C1.FenleVel
{
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="FenleVelPane.RestorePreviewInfo()"/>.
	/// </summary>
	public class ActionHandlerHistoryPrev : ActionHandlerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionHandlerHistoryPrev"/> class.
		/// </summary>
		public ActionHandlerHistoryPrev()
		{
		}
	}
}
