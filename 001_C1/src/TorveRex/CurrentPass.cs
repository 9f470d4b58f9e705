/*
 * Holds a pass count and file length fixed at construction, plus a settable pass-request flag.
 */
namespace C1.TorveRex
{
	internal class CurrentPass
	{
		internal CurrentPass(int count, long length)
		{
			FileLength = length;
			PassCount = count;
		}

		#region Public properties
		public int PassCount { get; private set; }
		public long FileLength { get; private set; }
		public bool PassRequest { get; set; }
		#endregion
	}
}
