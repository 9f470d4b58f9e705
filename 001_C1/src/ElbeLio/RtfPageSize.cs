/*
 * Holds named page dimensions as static SizeF values for RTF output, width first and height
 * second, in points at 72 per inch. The class has no instance members, so callers read the fields
 * directly. For example, Letter is 8.5 × 72 = 612 wide and 11 × 72 = 792 high.
 */
using System.Drawing;
using System.Drawing.Imaging;
using C1.ElbeLio.Objects;
using System.Drawing.Drawing2D;
using GrapeCity.Common.Resources;
using GrapeCity.Common;

namespace C1.ElbeLio
{
	/// <summary>
	/// Specifies the page size for .rtf file. Default value is RtfPageSize.Letter
	/// </summary>
	internal class RtfPageSize
	{
		// note pt:7.5 x 10 in
		public static readonly SizeF Note = new SizeF(540, 720);
	   
		// legal pt: 8.5 x 14 in
		public static readonly SizeF Legal = new SizeF(612, 1008);
	   
		// letter pt: 8.5 x 11 in
		public static readonly SizeF Letter = new SizeF(612, 792);
	    
		/// <summary>
		/// In the A series, each size's longer side equals the next larger size's shorter side. For
		/// example, A2's height 1684 is A1's width, and A3's height 1190.55 is A2's width.
		/// Fractional values such as 595.35 keep this chain exact.
		/// </summary>
		public static readonly SizeF A0 = new SizeF(2380, 3368);
		public static readonly SizeF A1 = new SizeF(1684, 2380);
		public static readonly SizeF A2 = new SizeF(1190.55f, 1684);
		public static readonly SizeF A3 = new SizeF(842, 1190.55f);
		public static readonly SizeF A4 = new SizeF(595.35f, 842);
		public static readonly SizeF A5 = new SizeF(421, 595.35f);
		public static readonly SizeF A6 = new SizeF(297, 421);
		public static readonly SizeF A7 = new SizeF(210, 297);
		public static readonly SizeF A8 = new SizeF(148, 210);
		public static readonly SizeF A9 = new SizeF(105, 148);
		public static readonly SizeF A10 = new SizeF(74, 105);
		 
		/// <summary>
		/// The B series follows the same chain as the A series. For example, B1's height 2836 is
		/// B0's width, and B5's height 709 is B4's width.
		/// </summary>
		public static readonly SizeF B0 = new SizeF(2836, 4008);
		public static readonly SizeF B1 = new SizeF(2004, 2836);
		public static readonly SizeF B2 = new SizeF(1418, 2004);
		public static readonly SizeF B3 = new SizeF(1002, 1418);
		public static readonly SizeF B4 = new SizeF(709, 1002);
		public static readonly SizeF B5 = new SizeF(501, 709);

		/// <summary>
		/// In the Arch sizes, each width equals the previous entry's height. For example, ArchA is
		/// 9 × 12 in (648 × 864 pt) and ArchB starts at 864.
		/// </summary>
		public static readonly SizeF ArchA = new SizeF(648, 864);
		public static readonly SizeF ArchB = new SizeF(864, 1296);
		public static readonly SizeF ArchC = new SizeF(1296, 1728);
		public static readonly SizeF ArchD = new SizeF(1728, 2592);
		public static readonly SizeF ArchE = new SizeF(2592, 3456);
		public static readonly SizeF FLSA = new SizeF(612, 936);
		public static readonly SizeF FLSE = new SizeF(612, 936);

		// halfletter size: 5 1/2 x 8 1/2 in
		public static readonly SizeF HalfLetter = new SizeF(396, 612);

		// Ledger size: 11 x 17 in
		public static readonly SizeF Ledger = new SizeF(1224, 792);
	}
}
