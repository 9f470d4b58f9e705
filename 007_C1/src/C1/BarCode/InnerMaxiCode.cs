/*
 * Turns the value into 144 six-bit MaxiCode codewords and draws them as a hexagonal symbol.
 * OnConvertCode builds the primary message: the structured carrier fields from EncodeCarrier in
 * modes 2 and 3, otherwise the mode and nine text codewords. It encodes the rest of the text
 * through EncodeText into the secondary message, adds Reed-Solomon check codewords and maps each
 * codeword bit to a module through ModuleBits, storing the result in m_Dark.
 * CalculateAutoModuleSize sets InnerModuleSize, which OnCalculateSize and OnRender use, and
 * OnRender reads m_Dark, so conversion must run before rendering.
 */
using System;
using System.Collections.Generic;
using C1.Win.Interop;
using ZXing.Common.ReedSolomon;

namespace C1.BarCode
{
	/// <summary>
	/// MaxiCode (ISO/IEC 16023) in modes 2-6: the text in code sets A-E, a primary message
	/// of 10 data and 10 error correction codewords and a secondary message whose odd and even
	/// codewords carry their own Reed-Solomon blocks over GF(64) (ZXing.Net). The 33 rows of
	/// hexagonal modules, odd rows offset by half a module, are drawn around the bullseye.
	/// </summary>
	internal class InnerMaxiCode : InnerBarCodeBase
	{
		/// <summary>
		/// Its numeric value is ORed into the low bits of the first primary codeword. Mode2 and
		/// Mode3 take the carrier path, and Mode5 gives the secondary message 68 data and 56 check
		/// codewords instead of 84 and 40.
		/// </summary>
		public MaxiCodeMode Mode = MaxiCodeMode.Mode4;

		/// <summary>Bit number of each module (row by row, 30 a row): codeword bit / 6, most significant first;
		/// -2 dark orientation or corner module, -1 and -3 light.</summary>
		private static readonly short[] ModuleBits = {
			121, 120, 127, 126, 133, 132, 139, 138, 145, 144, 151, 150, 157, 156, 163, 162, 169, 168, 175, 174, 181, 180, 187, 186, 193, 192, 199, 198, -2, -2,
			123, 122, 129, 128, 135, 134, 141, 140, 147, 146, 153, 152, 159, 158, 165, 164, 171, 170, 177, 176, 183, 182, 189, 188, 195, 194, 201, 200, 816, -3,
			125, 124, 131, 130, 137, 136, 143, 142, 149, 148, 155, 154, 161, 160, 167, 166, 173, 172, 179, 178, 185, 184, 191, 190, 197, 196, 203, 202, 818, 817,
			283, 282, 277, 276, 271, 270, 265, 264, 259, 258, 253, 252, 247, 246, 241, 240, 235, 234, 229, 228, 223, 222, 217, 216, 211, 210, 205, 204, 819, -3,
			285, 284, 279, 278, 273, 272, 267, 266, 261, 260, 255, 254, 249, 248, 243, 242, 237, 236, 231, 230, 225, 224, 219, 218, 213, 212, 207, 206, 821, 820,
			287, 286, 281, 280, 275, 274, 269, 268, 263, 262, 257, 256, 251, 250, 245, 244, 239, 238, 233, 232, 227, 226, 221, 220, 215, 214, 209, 208, 822, -3,
			289, 288, 295, 294, 301, 300, 307, 306, 313, 312, 319, 318, 325, 324, 331, 330, 337, 336, 343, 342, 349, 348, 355, 354, 361, 360, 367, 366, 824, 823,
			291, 290, 297, 296, 303, 302, 309, 308, 315, 314, 321, 320, 327, 326, 333, 332, 339, 338, 345, 344, 351, 350, 357, 356, 363, 362, 369, 368, 825, -3,
			293, 292, 299, 298, 305, 304, 311, 310, 317, 316, 323, 322, 329, 328, 335, 334, 341, 340, 347, 346, 353, 352, 359, 358, 365, 364, 371, 370, 827, 826,
			409, 408, 403, 402, 397, 396, 391, 390, 79, 78, -2, -2, 13, 12, 37, 36, 2, -1, 44, 43, 109, 108, 385, 384, 379, 378, 373, 372, 828, -3,
			411, 410, 405, 404, 399, 398, 393, 392, 81, 80, 40, -2, 15, 14, 39, 38, 3, -1, -1, 45, 111, 110, 387, 386, 381, 380, 375, 374, 830, 829,
			413, 412, 407, 406, 401, 400, 395, 394, 83, 82, 41, -3, -3, -3, -3, -3, 5, 4, 47, 46, 113, 112, 389, 388, 383, 382, 377, 376, 831, -3,
			415, 414, 421, 420, 427, 426, 103, 102, 55, 54, 16, -3, -3, -3, -3, -3, -3, -3, 20, 19, 85, 84, 433, 432, 439, 438, 445, 444, 833, 832,
			417, 416, 423, 422, 429, 428, 105, 104, 57, 56, -3, -3, -3, -3, -3, -3, -3, -3, 22, 21, 87, 86, 435, 434, 441, 440, 447, 446, 834, -3,
			419, 418, 425, 424, 431, 430, 107, 106, 59, 58, -3, -3, -3, -3, -3, -3, -3, -3, -3, 23, 89, 88, 437, 436, 443, 442, 449, 448, 836, 835,
			481, 480, 475, 474, 469, 468, 48, -2, 30, -3, -3, -3, -3, -3, -3, -3, -3, -3, -3, 0, 53, 52, 463, 462, 457, 456, 451, 450, 837, -3,
			483, 482, 477, 476, 471, 470, 49, -1, -2, -3, -3, -3, -3, -3, -3, -3, -3, -3, -3, -3, -2, -1, 465, 464, 459, 458, 453, 452, 839, 838,
			485, 484, 479, 478, 473, 472, 51, 50, 31, -3, -3, -3, -3, -3, -3, -3, -3, -3, -3, 1, -2, 42, 467, 466, 461, 460, 455, 454, 840, -3,
			487, 486, 493, 492, 499, 498, 97, 96, 61, 60, -3, -3, -3, -3, -3, -3, -3, -3, -3, 26, 91, 90, 505, 504, 511, 510, 517, 516, 842, 841,
			489, 488, 495, 494, 501, 500, 99, 98, 63, 62, -3, -3, -3, -3, -3, -3, -3, -3, 28, 27, 93, 92, 507, 506, 513, 512, 519, 518, 843, -3,
			491, 490, 497, 496, 503, 502, 101, 100, 65, 64, 17, -3, -3, -3, -3, -3, -3, -3, 18, 29, 95, 94, 509, 508, 515, 514, 521, 520, 845, 844,
			559, 558, 553, 552, 547, 546, 541, 540, 73, 72, 32, -3, -3, -3, -3, -3, -3, 10, 67, 66, 115, 114, 535, 534, 529, 528, 523, 522, 846, -3,
			561, 560, 555, 554, 549, 548, 543, 542, 75, 74, -2, -1, 7, 6, 35, 34, 11, -2, 69, 68, 117, 116, 537, 536, 531, 530, 525, 524, 848, 847,
			563, 562, 557, 556, 551, 550, 545, 544, 77, 76, -2, 33, 9, 8, 25, 24, -1, -2, 71, 70, 119, 118, 539, 538, 533, 532, 527, 526, 849, -3,
			565, 564, 571, 570, 577, 576, 583, 582, 589, 588, 595, 594, 601, 600, 607, 606, 613, 612, 619, 618, 625, 624, 631, 630, 637, 636, 643, 642, 851, 850,
			567, 566, 573, 572, 579, 578, 585, 584, 591, 590, 597, 596, 603, 602, 609, 608, 615, 614, 621, 620, 627, 626, 633, 632, 639, 638, 645, 644, 852, -3,
			569, 568, 575, 574, 581, 580, 587, 586, 593, 592, 599, 598, 605, 604, 611, 610, 617, 616, 623, 622, 629, 628, 635, 634, 641, 640, 647, 646, 854, 853,
			727, 726, 721, 720, 715, 714, 709, 708, 703, 702, 697, 696, 691, 690, 685, 684, 679, 678, 673, 672, 667, 666, 661, 660, 655, 654, 649, 648, 855, -3,
			729, 728, 723, 722, 717, 716, 711, 710, 705, 704, 699, 698, 693, 692, 687, 686, 681, 680, 675, 674, 669, 668, 663, 662, 657, 656, 651, 650, 857, 856,
			731, 730, 725, 724, 719, 718, 713, 712, 707, 706, 701, 700, 695, 694, 689, 688, 683, 682, 677, 676, 671, 670, 665, 664, 659, 658, 653, 652, 858, -3,
			733, 732, 739, 738, 745, 744, 751, 750, 757, 756, 763, 762, 769, 768, 775, 774, 781, 780, 787, 786, 793, 792, 799, 798, 805, 804, 811, 810, 860, 859,
			735, 734, 741, 740, 747, 746, 753, 752, 759, 758, 765, 764, 771, 770, 777, 776, 783, 782, 789, 788, 795, 794, 801, 800, 807, 806, 813, 812, 861, -3,
			737, 736, 743, 742, 749, 748, 755, 754, 761, 760, 767, 766, 773, 772, 779, 778, 785, 784, 791, 790, 797, 796, 803, 802, 809, 808, 815, 814, 863, 862,
		};
		/// <summary>Characters of code sets A-E by codeword value; -1 marks the shift, latch and other function values.</summary>
		private static readonly short[][] CodeSets = {
			new short[] { 13, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, -1, 28, 29, 30, -1, 32, -1, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, -1, -1, -1, -1, -1 },
			new short[] { 96, 97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120, 121, 122, -1, 28, 29, 30, -1, 123, -1, 125, 126, 127, 59, 60, 61, 62, 63, 91, 92, 93, 94, 95, 32, 44, 46, 47, 58, 64, 33, 124, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
			new short[] { 192, 193, 194, 195, 196, 197, 198, 199, 200, 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, 218, -1, 28, 29, 30, -1, 219, 220, 221, 222, 223, 170, 172, 177, 178, 179, 181, 185, 186, 188, 189, 190, 128, 129, 130, 131, 132, 133, 134, 135, 136, 137, -1, 32, -1, -1, -1, -1 },
			new short[] { 224, 225, 226, 227, 228, 229, 230, 231, 232, 233, 234, 235, 236, 237, 238, 239, 240, 241, 242, 243, 244, 245, 246, 247, 248, 249, 250, -1, 28, 29, 30, -1, 251, 252, 253, 254, 255, 161, 168, 171, 175, 176, 180, 183, 184, 187, 191, 138, 139, 140, 141, 142, 143, 144, 145, 146, 147, 148, -1, 32, -1, -1, -1, -1 },
			new short[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, -1, -1, -1, 27, -1, 28, 29, 30, 31, 159, 160, 162, 163, 164, 165, 166, 167, 169, 173, 174, 182, 149, 150, 151, 152, 153, 154, 155, 156, 157, 158, -1, 32, -1, -1, -1, -1 },
		};

		/// <summary>
		/// One flag per ModuleBits entry, 33 rows of 30 stored row by row; OnConvertCode fills it
		/// and OnRender reads it as m_Dark[y * 30 + x].
		/// </summary>
		private bool[] m_Dark;

		private static int IndexIn(int set, int ch)
		{
			// Returns the codeword value of ch in the set, or -1. A negative ch is rejected first
			// because -1 also marks function values in CodeSets and would otherwise match one of
			// them.
			return ch < 0 ? -1 : Array.IndexOf(CodeSets[set], (short)ch);
		}

		/// <summary>
		/// Codewords of the text: set A or B as current set (latched when the next character
		/// stays in the other one, shifted otherwise), sets C-E by shift.
		/// </summary>
		private List<int> EncodeText(byte[] text)
		{
			List<int> codewords = new List<int>();
			// Encoding starts in set A (0); the current set changes only on a latch, never on a
			// shift.
			int set = 0;
			for (int i = 0; i < text.Length; i++)
			{
				int ch = text[i];
				int index = IndexIn(set, ch);
				// The character is not in the current set, so the other of A and B is tried, then
				// C, D and E.
				if (index < 0)
				{
					int other = 1 - set;
					index = IndexIn(other, ch);
					if (index >= 0)
					{
						// A latch is used only when the next character also needs the other set; a
						// lone character gets a one-character shift. Example from set A with "aB":
						// 'a' is index 1 in set B and 'B' is in set A, so the output is 59, 1, 2
						// and the set stays A.
						bool latch = i + 1 < text.Length && IndexIn(set, text[i + 1]) < 0 && IndexIn(other, text[i + 1]) >= 0;
						codewords.Add(latch ? 63 : 59);
						if (latch)
							set = other;
					}
					else
					{
						// Shift codewords 60, 61 and 62 select sets C, D and E for one character,
						// and the current set is kept.
						for (int shifted = 2; shifted < 5 && index < 0; shifted++)
						{
							index = IndexIn(shifted, ch);
							if (index >= 0)
								codewords.Add(58 + shifted);
						}
						// A byte that is in none of the five sets cannot be encoded.
						if (index < 0)
							throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
					}
				}
				codewords.Add(index);
			}
			return codewords;
		}

		/// <summary>Primary message bit positions (1-based, six to a codeword) of the structured carrier message.</summary>
		private static readonly byte[] PostCode2Bits = { 33, 34, 35, 36, 25, 26, 27, 28, 29, 30, 19, 20, 21, 22, 23, 24, 13, 14, 15, 16, 17, 18, 7, 8, 9, 10, 11, 12, 1, 2 };
		/// <summary>
		/// The six bits that hold the digit count of a mode 2 postcode.
		/// </summary>
		private static readonly byte[] PostCode2LengthBits = { 39, 40, 41, 42, 31, 32 };
		private static readonly byte[] PostCode3Bits = { 39, 40, 41, 42, 31, 32, 33, 34, 35, 36, 25, 26, 27, 28, 29, 30, 19, 20, 21, 22, 23, 24, 13, 14, 15, 16, 17, 18, 7, 8, 9, 10, 11, 12, 1, 2 };
		private static readonly byte[] CountryBits = { 53, 54, 43, 44, 45, 46, 47, 48, 37, 38 };
		private static readonly byte[] ServiceClassBits = { 55, 56, 57, 58, 59, 60, 49, 50, 51, 52 };

		/// <summary>
		/// ORs the low count bits of value, most significant first, into the codewords at the
		/// 1-based positions starting at from. Position p goes to codeword (p - 1) / 6, bit 5 - (p
		/// - 1) % 6. Bits are never cleared, so the array must start zeroed. Example: value 5,
		/// count 3 and positions 7, 8, 9 add 32 and 8 to codeword 1.
		/// </summary>
		private static void SetBits(int[] codewords, byte[] positions, int from, int count, long value)
		{
			for (int i = 0; i < count; i++)
			{
				int position = positions[from + i] - 1;
				if ((value >> (count - 1 - i) & 1) != 0)
					codewords[position / 6] |= 1 << (5 - position % 6);
			}
		}

		/// <summary>
		/// Modes 2 and 3 carry "postal code GS country GS service class GS message" (optionally
		/// after the "[)>RS01GSyy" header, which stays in the message) with the first three fields
		/// packed into the primary message: a numeric postal code of up to nine digits (mode 2) or
		/// six code set A characters (mode 3).
		/// </summary>
		private byte[] EncodeCarrier(int[] primary)
		{
			string text = Value;
			string prefix = string.Empty;
			// The header is seven characters plus a two-digit year, so nine characters are needed
			// before it is cut off.
			if (text.StartsWith("[)>\u001e01\u001d") && text.Length >= 9)
			{
				// The header with its two-digit year.
				prefix = text.Substring(0, 9);
				text = text.Substring(9);
			}
			// The split yields at most four fields, so any further GS characters stay inside the
			// message part.
			string[] parts = text.Split(new[] { '\u001d' }, 4);
			int country, service;
			// Country and service class get ten bits each, enough for 1023; the check keeps both
			// at three digits.
			if (parts.Length < 4 || !int.TryParse(parts[1], out country) || !int.TryParse(parts[2], out service) || country > 999 || service > 999)
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			string postcode = parts[0];
			if (Mode == MaxiCodeMode.Mode2)
			{
				long number;
				// Nine digits fit the 30 postcode bits, since 999,999,999 is below 2^30 =
				// 1,073,741,824. The digit count goes into six separate bits, so a code such as
				// 00123 keeps its five digits.
				if (postcode.Length == 0 || postcode.Length > 9 || !long.TryParse(postcode, out number))
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				SetBits(primary, PostCode2Bits, 0, 30, number);
				SetBits(primary, PostCode2LengthBits, 0, 6, postcode.Length);
			}
			else
			{
				// A mode 3 postcode is padded with spaces or cut to exactly six characters. Each
				// must be a set A character with a value from 0 to 58 and takes six bits.
				postcode = postcode.PadRight(6).Substring(0, 6);
				for (int i = 0; i < 6; i++)
				{
					int index = IndexIn(0, postcode[i]);
					if (index < 0 || index > 58)
						throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
					SetBits(primary, PostCode3Bits, 6 * i, 6, index);
				}
			}
			SetBits(primary, CountryBits, 0, 10, country);
			SetBits(primary, ServiceClassBits, 0, 10, service);
			// Only the header and the fourth field go on to the secondary message, converted with
			// the control's Encoding.
			return StringToByteArray(prefix + parts[3], Encoding);
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			bool carrier = Mode == MaxiCodeMode.Mode2 || Mode == MaxiCodeMode.Mode3;
			bool enhanced = Mode == MaxiCodeMode.Mode5;
			// Both splits give 124 secondary codewords, so with the 20 primary ones every symbol
			// has 144.
			int secondaryData = enhanced ? 68 : 84;
			int secondaryEc = enhanced ? 56 : 40;
			int[] primary = new int[20];
			List<int> message = EncodeText(carrier ? EncodeCarrier(primary) : m_Symbol);
			// In carrier modes the primary message holds only structured data, so no text
			// codewords go there. Otherwise primary codewords 1-9 take the first nine text
			// codewords, and codeword 0 holds the mode.
			int primaryData = carrier ? 0 : 9;
			if (message.Count > primaryData + secondaryData)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			while (message.Count < primaryData + secondaryData)
			{
				// Unused capacity is filled with 33, which CodeSets marks as a function value in
				// sets A and B.
				message.Add(33);
			}
			if (!carrier)
			{
				message.CopyTo(0, primary, 1, 9);
			}
			// Exactly secondaryData codewords remain.
			message.RemoveRange(0, primaryData);
			primary[0] |= (int)Mode;

			ReedSolomonEncoder rs = new ReedSolomonEncoder(GenericGF.MAXICODE_FIELD_64);
			int[] codewords = new int[144];
			// Encodes in place: entries 10-19 become the check codewords of entries 0-9.
			rs.encode(primary, 10);
			Array.Copy(primary, codewords, 20);
			for (int i = 0; i < secondaryData; i++)
			{
				codewords[20 + i] = message[i];
			}
			// The secondary data is split into even (parity 0) and odd codewords, and each half
			// gets its own check codewords, written back interleaved at 20 + secondaryData + 2i +
			// parity. In mode 4 each block has 42 data and 20 check codewords, and the check
			// codewords fill positions 104-143.
			for (int parity = 0; parity < 2; parity++)
			{
				int[] block = new int[(secondaryData + secondaryEc) / 2];
				for (int i = 0; i < secondaryData / 2; i++)
					block[i] = message[2 * i + parity];
				rs.encode(block, secondaryEc / 2);
				for (int i = 0; i < secondaryEc / 2; i++)
					codewords[20 + secondaryData + 2 * i + parity] = block[secondaryData / 2 + i];
			}

			m_Dark = new bool[ModuleBits.Length];
			for (int i = 0; i < ModuleBits.Length; i++)
			{
				int bit = ModuleBits[i];
				// A non-negative entry reads bit bit % 6 of codeword bit / 6, counting from the
				// most significant of the six bits; the largest entry, 863, reads the last bit of
				// codeword 143. Negative entries are fixed: -2 is dark and the others are light.
				m_Dark[i] = bit >= 0 ? (codewords[bit / 6] >> (5 - bit % 6) & 1) != 0 : bit == -2;
			}
		}

		/// <summary>
		/// The vertical distance between the centres of adjacent hexagon rows, in module widths.
		/// </summary>
		private static readonly double RowPitch = Math.Sqrt(3) / 2;
		/// <summary>
		/// The distance from the centre of a hexagon one module wide to its vertex. The pointed
		/// tops and bottoms add one Radius above row 0 and one below row 32.
		/// </summary>
		private static readonly double Radius = 1 / Math.Sqrt(3);

		/// <summary>Module width in pixels: fits the clip size, at least one pixel.</summary>
		protected override void CalculateAutoModuleSize()
		{
			double module = 1;
			if (ClipSize.Width > 0)
			{
				// Unlike the grid symbols, the size is not rounded to whole pixels. Example: a 300
				// x 300 clip gives 300 / 30 = 10 by width and 300 / 28.87 ≈ 10.39 by height, so
				// the module is 10.
				module = ClipSize.Width / 30;
				if (ClipSize.Height > 0)
					module = Math.Min(module, ClipSize.Height / (32 * RowPitch + 2 * Radius));
				module = Math.Max(1, module);
			}
			InnerModuleSize = module;
		}

		protected override Size OnCalculateSize()
		{
			m_DataWidth = 30 * InnerModuleSize;
			// The height covers 32 row pitches between the first and last row centres plus one
			// vertex above and one below, about 28.87 module widths.
			return new Size(m_DataWidth, (32 * RowPitch + 2 * Radius) * InnerModuleSize);
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			double w = InnerModuleSize;
			double r = Radius * w;
			for (int y = 0; y < 33; y++)
			{
				for (int x = 0; x < 30; x++)
				{
					if (!m_Dark[y * 30 + x])
						continue;
					// Odd rows shift right by half a module, and the top vertex of row 0 sits at y
					// = 0.
					double cx = (x + 0.5 + 0.5 * (y & 1)) * w;
					double cy = r + y * RowPitch * w;
					// A hexagon with pointed top and bottom: vertices r above and below the
					// centre, flat sides half a module to the left and right.
					FillPolygon(dc, new[] {
						new Point(cx, cy - r), new Point(cx + w / 2, cy - r / 2), new Point(cx + w / 2, cy + r / 2),
						new Point(cx, cy + r), new Point(cx - w / 2, cy + r / 2), new Point(cx - w / 2, cy - r / 2) });
				}
			}
			// The bullseye: three dark rings around the centre of row 16.
			Point center = new Point(14.5 * w, r + 16 * RowPitch * w);
			// The ring sizes and the 0.8 value are in module widths, so the bullseye scales with
			// InnerModuleSize. It is centred on column 14 of even row 16, where the -3 entries in
			// ModuleBits leave the modules light.
			foreach (double ring in new[] { 1.4, 2.9, 4.4 })
			{
				DrawEllipse(dc, center, ring * w, ring * w, 0.8 * w);
			}
		}
	}
}
