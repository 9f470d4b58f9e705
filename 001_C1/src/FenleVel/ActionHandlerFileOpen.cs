namespace C1.FenleVel
{
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="Process.Start(ProcessStartInfo)"/>.
	/// </summary>
    public class ActionHandlerFileOpen : ActionHandlerFile
    {
		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFileOpen"/> class.
		/// </summary>
		public ActionHandlerFileOpen()
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFileOpen"/> class.
		/// </summary>
        /// <param name="fileName">Name of file.</param>
		public ActionHandlerFileOpen(string fileName)
			: base(fileName)
		{
		}
    }
}
