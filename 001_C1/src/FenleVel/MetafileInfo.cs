using System.Drawing;

namespace C1.FenleVel
{
	/// <summary>
	/// Who made a metafile: this library (it wrote its custom header, <see cref="C1MetafileInfo"/>)
	/// or an unknown source.
	/// </summary>
	public enum C1MetafileCreator
	{
		Unknown,
		TelviLor,
	}

	/// <summary>
	/// What <see cref="GraphicsUtils.GetMetafileInfo"/> finds out about a metafile: the resolution and
	/// size stored in it and those of the reference graphics it was recorded on.
	/// </summary>
	public struct MetafileInfo
	{
		/// <summary>Who made the metafile.</summary>
		public C1MetafileCreator Creator;
		/// <summary>True if the metafile was recorded on a printer graphics.</summary>
		public bool IsPrinter;
		/// <summary>The resolution stored in the metafile.</summary>
		public PointF MetafileDpi;
		/// <summary>The physical size stored in the metafile, in points.</summary>
		public SizeF MetafileSizePoints;
		/// <summary>The resolution of the graphics the metafile was recorded on.</summary>
		public PointF ReferenceGraphicsDpi;
		/// <summary>The size of the metafile on its reference graphics, in points.</summary>
		public SizeF ReferenceGraphicsSizePoints;
	}
}
