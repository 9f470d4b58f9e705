/*
 * Holds ten distinct object instances that serve only as identity markers, so they can be told
 * apart by reference comparison.
 */
using System.Windows.Forms;
using SmartAssembly.Attributes;

namespace C1.Win.FenleVel
{
	public static class ContextMenuTags
	{
		/// <summary>
		/// Each field gets its own new object, so no two tags are ever equal, and each keeps its
		/// identity for the life of the process.
		/// </summary>
		public static readonly object SelectTool = new object();
		public static readonly object HandTool = new object();
		public static readonly object ZoomTool = new object();
		public static readonly object Copy = new object();
		public static readonly object SelectAll = new object();
		public static readonly object DeselectAll = new object();
		public static readonly object Find = new object();
		public static readonly object Print = new object();
		public static readonly object ZoomIn = new object();
		public static readonly object ZoomOut = new object();
	}
}
