namespace C1.FenleVel
{
	/// <summary>
	/// The version of the document engine, written into the Creator of new documents.
	/// </summary>
	internal static class PDEngineVersion
	{
		/// <summary>
		/// The engine version, the assembly version the engine is built with.
		/// </summary>
		public const string Version = TelviLor.c_AssemblyVersion;
	}
}
