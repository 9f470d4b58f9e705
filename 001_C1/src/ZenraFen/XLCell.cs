using System;
using System.Text;
using System.Drawing;

namespace C1.ZenraFen
{
	internal class XLCell : ICloneable
	{
		#region ** fields
		internal object _value;
		internal XLStyle _style;
		internal string _link;
		internal BiffFormula _formula;
		#endregion

		#region ** ctor
		internal XLCell()
		{

		}
		#endregion

		#region ** ICloneable
		object ICloneable.Clone()
		{
			return this.Clone();
		}
		public XLCell Clone()
		{
			return Clone(null);
		}
		internal XLCell Clone(XLSheet sheet)
		{
			XLCell o = (XLCell)this.MemberwiseClone();
			if (this._value is ICloneable)
			{
				o._value = ((ICloneable)this._value).Clone();
			}
			if (this._style != null)
			{
				o.Style = this._style.Clone(sheet != null ? sheet.Book : null);
			}
			return o;
		}
		#endregion

		#region ** properties

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}
		internal XLStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}
		public string Hyperlink
		{
			get { return _link; }
			set
			{
				_link = value;
				if (_value == null)
					_value = value;
			}
		}
		public string Formula
		{
			get;
			set;
		}
		#endregion

		// set value and style together with proper handling of quote prefix
		public void SetValue(object value, XLStyle style)
		{
			if (style != null && value != null && value.ToString().StartsWith("'"))
			{
				value = value.ToString().Substring(1);
				style.QuotePrefix = true;
			}
			this.Value = value;
			this.Style = style;
		}
		public string Text
		{
			get
			{
				// return empty string for empty values
				if (this._value is string || this._value is StringBuilder)
				{
					if (this._value == null)
					{
						return string.Empty;
					}
					return this._value.ToString();
				}
				if (this._value is Exception)
				{
					return ((Exception)this._value).Message;
				}
				if (this._value == null)
				{
					return string.Empty;
				}
				if (this._value is DateTime)
				{
					return ((DateTime)this._value).ToShortDateString();
				}
				if (this._value is int
					|| this._value is long
					|| this._value is short
					|| this._value is sbyte
					|| this._value is uint
					|| this._value is ulong
					|| this._value is ushort
					|| this._value is byte
					|| this._value is bool
					|| this._value is float
					|| this._value is decimal
					|| this._value is double)
				{
					return Convert.ToDouble(this._value).ToString();
				}
				return string.Empty;
			}
		}

		#region internal static methods

		// read cells from BIFF stream
		internal static void Read(XLSheet sheet, BiffReader br)
		{
			switch (br.Code)
			{
				case BiffCode.FORMULA:
				case BiffCode.NUMBER:
				case BiffCode.LABEL:
				case BiffCode.LABELSST:
				case BiffCode.BLANK:
				case BiffCode.BOOLERR:
				case BiffCode.RK:
					ReadSingleCell(sheet, br);
					break;
				case BiffCode.MULRK:
				case BiffCode.MULBLANK:
					ReadMultiCell(sheet, br);
					break;
				default:
					return;
			}
		}

		// write cell to BIFF stream
		internal static int WriteRecord(XLSheet sheet, BiffWriter bw, int rowIndex, int colIndex)
		{
			// unify dimensions for empty cells
			int count = GetMulBlankCount(sheet, rowIndex, colIndex);
			// A run of two or more cells with no value, formula or hyperlink is packed into one
			// MULBLANK record; the caller advances by the returned count.
			if (count > 1)
			{
				bw.Open(BiffCode.MULBLANK);
				bw.Write((Int16)rowIndex);
				bw.Write((Int16)colIndex);
				for (int i = 0; i < count; i++)
				{
					XLCell c = sheet.GetCell(rowIndex, colIndex + i);
					int xf = c != null ? sheet.Book.GetStyleIndex(c.Style) : 0;
					// A zero style index means the cell has no style of its own, so the row style
					// and then the column style are tried in that order.
					if (xf == 0)
					{
						xf = sheet.Book.GetStyleIndex(sheet.Rows[rowIndex].Style);
					}
					if (xf == 0)
					{
						xf = sheet.Book.GetStyleIndex(sheet.Columns[colIndex + i].Style);
					}
					bw.Write((UInt16)xf);
				}
				bw.Write((Int16)(colIndex + count - 1));
				bw.Close();
				return count;
			}
			// unify RK dimensions
			int countRK = GetMulRKCount(sheet, rowIndex, colIndex);
			// Two or more adjacent whole-number cells without hyperlinks share one MULRK record,
			// with one style index and one RK per cell.
			if (countRK > 1)
			{
				bw.Open(BiffCode.MULRK);
				bw.Write((Int16)rowIndex);
				bw.Write((Int16)colIndex);
				for (int i = 0; i < countRK; i++)
				{
					XLCell c = sheet.GetCell(rowIndex, colIndex + i);
					int xf = c != null ? sheet.Book.GetStyleIndex(c.Style) : 0;
					if (xf == 0)
					{
						xf = sheet.Book.GetStyleIndex(sheet.Rows[rowIndex].Style);
					}
					if (xf == 0)
					{
						xf = sheet.Book.GetStyleIndex(sheet.Columns[colIndex + i].Style);
					}
					bw.Write((UInt16)xf);
					// Only runs that passed IsValidRK reach here, so the integer shifted left by
					// two with bit 0x2 set round-trips exactly; for example 5 becomes (5 << 2) | 2
					// = 22.
					int rk = (((int)Convert.ToDouble(c._value)) << 2) | 0x2;
					bw.Write(rk);
				}
				bw.Write((Int16)(colIndex + countRK - 1));
				bw.Close();
				return countRK;
			}
			WriteSingleCell(sheet, bw, rowIndex, colIndex);
			return 1;
		}
		private static int GetMulBlankCount(XLSheet sheet, int rowIndex, int colIndex)
		{
			int i = colIndex;
			for (i = colIndex; i < sheet.Columns.Count; i++)
			{
				XLCell c = sheet.GetCell(rowIndex, i);
				if (c != null)
				{
					if ((c._formula != null) || (c._value != null) || (c.Hyperlink != null))
					{
						break;
					}
				}
			}
			// Returns zero when the starting cell already holds content, so WriteRecord falls
			// through to the single-cell path.
			return i - colIndex;
		}
		static int GetMulRKCount(XLSheet sheet, int rowIndex, int colIndex)
		{
			int i = colIndex;
			for (i = colIndex; i < sheet.Columns.Count; i++)
			{
				XLCell c = sheet.GetCell(rowIndex, i);
				if (c == null || !c.IsRKValue || c.Hyperlink != null)
				{
					break;
				}
			}
			return i - colIndex;
		}
		// cell is a valid RK
		private bool IsRKValue
		{
			get
			{
				// formulas are not rk values
				if (this._formula != null)
				{
					return false;
				}
				// check data type
				if (!(this._value is byte || this._value is sbyte
					|| this._value is short || this._value is ushort
					|| this._value is int || this._value is uint
					|| this._value is long || this._value is ulong
					|| this._value is float || this._value is double || this._value is decimal))
				{
					return false;
				}
				// check values that don't fit into rk
				double number = Convert.ToDouble(this._value);
				return IsValidRK(number);
			}
		}
		/// <summary>
		/// Checks whether a double value can be stored as an integer RK value
		/// </summary>
		/// <param name="number">Double to check</param>
		/// <returns>True if number is a valid integer RK</returns>
		private static bool IsValidRK(double number)
		{
			// An integer RK keeps 30 significant bits: shift the truncated value left two places
			// and set the integer flag 0x2. The value counts as valid only when shifting back
			// gives the same number, so 3.5 fails (3 != 3.5) and values beyond about plus or minus
			// 2^29 fail because the shift loses high bits.
			int rk = (((int)number) << 2) | 0x2;
			return number == (rk >> 2);
		}

		private static void WriteSingleCell(XLSheet sheet, BiffWriter bw, int rowIndex, int colIndex)
		{
			XLRow r = sheet.Rows[rowIndex];
			if (r._cells == null || colIndex >= r._cells.Count) return;

			XLCell c = r._cells[colIndex];
			if (c == null) return;

			// always write hyperlinks, even if cell is empty
			if (c.Hyperlink != null && c.Hyperlink.Length > 0)
			{
				// calculate hyperlink dimensions
				int colCount = 1;
				for (int i = colIndex + 1; i < sheet.Columns.Count; i++)
				{
					// The link range is grown to the right, then downward row by row over the same
					// columns. Matched neighbours have their link cleared so that later cells do
					// not write the same link again.
					if (!c.Hyperlink.Equals(sheet[rowIndex, i].Hyperlink))
						break;
					sheet[rowIndex, i].Hyperlink = null; // !!!
					colCount++;
				}
				int hlCount = 1;
				for (int i = rowIndex + 1; i < sheet.Rows.Count; i++)
				{
					int samev = 0;
					for (int j = colIndex; j < colIndex + colCount; j++)
					{
						if (c.Hyperlink.Equals(sheet[i, j].Hyperlink))
						{
							samev++;
						}
					}
					// A row stops the range unless every column in the span carries the same link.
					// Cells in that partial row keep their link and are written on their own.
					if (samev != colCount)
					{
						break;
					}
					for (int j = colIndex; j < colIndex + colCount; j++)
					{
						sheet[i, j].Hyperlink = null; // !!!
					}
					hlCount++;
				}
				// store hyperlink
				XLHyperlink hl = new XLHyperlink(rowIndex, colIndex,
					hlCount, colCount, c.Hyperlink);
				bw.Open(BiffCode.HLINK);
				hl.Save(bw);
				bw.Close();
			}

			// write cell value
			var x = c._value;
			// Empty, image and shape values produce no cell record unless a style or formula has
			// to be kept.
			if (x == null || x == DBNull.Value || x.Equals(String.Empty) || x is System.Drawing.Image || x is XLShape)
			{
				// special case: to format empty cells preserve direct formatting or formula
				if (c.Style == null && c._formula == null)
					return;
			}
			int xf = sheet.Book.GetStyleIndex(c.Style);
			// use row if possible
			if (xf == 0)
			{
				xf = sheet.Book.GetStyleIndex(sheet.Rows[rowIndex].Style);
			}
			// use column if still empty
			if (xf == 0)
			{
				xf = sheet.Book.GetStyleIndex(sheet.Columns[colIndex].Style);
			}
			// write formula
			if (c._formula != null && c._formula.Data != null)
			{
				if (c._formula.Sheet == null) c._formula.Sheet = sheet;
				byte[] dataFormula = c._formula.Data;
				if (dataFormula != null)
				{
					bw.Open(BiffCode.FORMULA);
					bw.Write((UInt16)rowIndex);
					bw.Write((UInt16)colIndex);
					bw.Write((UInt16)xf);
					// Each cached-result branch writes 8 bytes. For non-numeric results the last
					// two bytes are 0xFFFF, which the reader uses to tell them apart from a plain
					// double.
					if (x is string)
					{
						bw.Write((byte)0x0);	// cached = string
						bw.Write((byte)0x0);	// ignored
						bw.Write((Int32)0x0);	// ignored
						bw.Write((UInt16)0xFFFF);
					}
					else if (x is bool)
					{
						bw.Write((byte)0x1);	// cached = boolean
						bw.Write((byte)0x0);	// ignored
						bw.Write((byte)(((bool)x) ? 0x1 : 0x0));
						bw.Write((Int16)0x0);	// ignored
						bw.Write((byte)0x0);
						bw.Write((UInt16)0xFFFF);
					}
					else if (x is Exception)
					{
						x = GetErrorCode((Exception)x);
						bw.Write((byte)0x2);	// cached = error
						bw.Write((byte)0x0);	// ignored
						bw.Write((byte)x);
						bw.Write((Int16)0x0);	// ignored
						bw.Write((byte)0x0);
						bw.Write((UInt16)0xFFFF);
					}
					else if (x == null)
					{
						bw.Write((byte)0x3);	// cached = empty
						bw.Write((byte)0x0);	// ignored
						bw.Write((Int32)0x0);	// ignored
						bw.Write((UInt16)0xFFFF);
					}
					else if (x is DateTime)
					{
						bw.Write(ToExcelDate((DateTime)x));
					}
					else
					{
						bw.Write(Convert.ToDouble(x));
					}
					// RecalcAlways flags
					FormulaFlags flags = c._formula.Options;
					if (sheet.Book != null && sheet.Book.CalculationMode != CalculationMode.Manual)
					{
						flags = flags | FormulaFlags.RecalcAlways;
					}
					// Only the low byte of the flags goes into the record. RecalcAlways is added
					// unless the book is in manual calculation mode.
					UInt16 options = (UInt16) ((int)flags & 0xFF);
					bw.Write(options);	// grbit
					bw.Write(0x0);		// unknown
					bw.Write(dataFormula);
					bw.Close();
					byte[] sharedData = c._formula.SharedData;
					if (sharedData != null)
					{
						bw.Open(c._formula.IsArray ? BiffCode.ARRAY : BiffCode.SHRFMLA);
						bw.Write(sharedData);
						bw.Close();
					}
					// A string result is carried in a STRINGRESULT record placed after the formula
					// and any shared or array record, which is where ReadSingleCell looks for it.
					if (x is string)
					{
						bw.Open(BiffCode.STRINGRESULT);
						bw.Write((string)x);
						bw.Close();
					}
					return;
				}
			}


			if (x == null || x == DBNull.Value || x.Equals(String.Empty) || x is System.Drawing.Image || x is XLShape)
			{
				// special case: write empty cells separately
				bw.Open(BiffCode.BLANK);
				bw.Write((UInt16)rowIndex);
				bw.Write((UInt16)colIndex);
				bw.Write((UInt16)xf);
				bw.Close();
				return;
			}
			if (x is string)
			{
				// write as labelsst if the string is in the shared string table
				int idx = sheet.Book._sst.IndexOf((string)x);
				if (idx > -1)
				{
					bw.Open(BiffCode.LABELSST);
					bw.Write((UInt16)rowIndex);
					bw.Write((UInt16)colIndex);
					bw.Write((UInt16)xf);
					bw.Write((Int32)idx);
					bw.Close();
				}
				else
				{
					bw.Open(BiffCode.LABEL);
					bw.Write((UInt16)rowIndex);
					bw.Write((UInt16)colIndex);
					bw.Write((UInt16)xf);
					bw.Write((string)x);
					bw.Close();

				}
				return;

			}
			if (x is byte || x is sbyte || x is short || x is ushort || x is int || x is uint || x is long || x is ulong || x is float || x is double || x is decimal)
			{
				// A float is routed through decimal so the written double keeps its short decimal
				// form; for example 0.1f gives 0.1 rather than 0.100000001490116. NaN, infinity and
				// values beyond decimal's range skip this step because decimal cannot hold them.
				if (x is float && Math.Abs((float)x) < (double)decimal.MaxValue)
				{
					x = Convert.ToDecimal(x);
				}
				double dblRK = Convert.ToDouble(x);
				// NaN is stored as error 0x2A and infinity as 0x07, because NUMBER and RK records
				// cannot hold them.
				if (double.IsNaN(dblRK) || double.IsInfinity(dblRK))
				{
					int error = double.IsNaN(dblRK) ? 0x2A /*invalid value*/ : 0x07 /*division by zero, */;
					bw.Open(BiffCode.BOOLERR);
					bw.Write((UInt16)rowIndex);
					bw.Write((UInt16)colIndex);
					bw.Write((UInt16)xf);
					bw.Write((byte)error);
					bw.Write((byte)1); // error
					bw.Close();
					return;
				}
				else
				{
					if (IsValidRK(dblRK)) // try to optimize integer data
					{
						int rk = (((int)dblRK) << 2) | 0x2;
						bw.Open(BiffCode.RK);
						bw.Write((UInt16)rowIndex);
						bw.Write((UInt16)colIndex);
						bw.Write((UInt16)xf);
						bw.Write(rk);
						bw.Close();
						return;
					}
					else
					{
						bw.Open(BiffCode.NUMBER);
						bw.Write((UInt16)rowIndex);
						bw.Write((UInt16)colIndex);
						bw.Write((UInt16)xf);
						bw.Write(dblRK);
						bw.Close();
						return;
					}
				}
			}
			if (x is bool)
			{
				x = (((bool)x) ? (byte)1 : (byte)0);
				bw.Open(BiffCode.BOOLERR);
				bw.Write((UInt16)rowIndex);
				bw.Write((UInt16)colIndex);
				bw.Write((UInt16)xf);
				bw.Write((byte)x);
				bw.Write((byte)0); // no errors
				bw.Close();
				return;
			}
			if (x is DateTime)
			{
				x = ToExcelDate((DateTime)x);
				bw.Open(BiffCode.NUMBER); // standard assumes we write as numbers
				bw.Write((UInt16)rowIndex);
				bw.Write((UInt16)colIndex);
				bw.Write((UInt16)xf);
				bw.Write((double)x);
				bw.Close();
				return;
			}
			if (x is Exception)
			{
				x = GetErrorCode((Exception)x);
				bw.Open(BiffCode.BOOLERR);
				bw.Write((UInt16)rowIndex);
				bw.Write((UInt16)colIndex);
				bw.Write((UInt16)xf);
				bw.Write((byte)x);
				bw.Write((byte)1); // error
				bw.Close();
				return;
			}

			// everything else
			var style = c.Style;
			// Any other type is written as text, using the style's format with the invariant
			// culture when the value supports formatting.
			x = (x is IFormattable && style != null && style.Format != null && style.Format.Length > 0)
				? ((IFormattable)x).ToString(style.Format, System.Globalization.CultureInfo.InvariantCulture)
				: x.ToString();

			bw.Open(BiffCode.LABEL);
			bw.Write((UInt16)rowIndex);
			bw.Write((UInt16)colIndex);
			bw.Write((UInt16)xf);
			bw.Write((String)x);
			bw.Close();
		}

		private static void ReadSingleCell(XLSheet sheet, BiffReader br)
		{
			BelbeNix book = sheet.Book;

			int row = br.ReadUInt16();
			int col = br.ReadUInt16();
			int xf = br.ReadIXFE();
			object value = null;
			BiffFormula formula = null;
			switch (br.Code)
			{
				case BiffCode.LABEL:		// String
					value = br.ReadString();
					break;
				case BiffCode.LABELSST:		// String with offset to SST
					int sstindex = br.ReadInt32();
					if (sstindex > -1 && sstindex < book._sst.Count)
					{
						value = book._sst[sstindex];
					}
					break;
				case BiffCode.NUMBER:		// Double
					value = br.ReadDouble();
					break;
				case BiffCode.RK:			// RK (various formats)
					value = br.ReadRK();
					break;
				case BiffCode.FORMULA:		// Formula
					byte cached = br.ReadByte();
					byte ignored = br.ReadByte();
					byte byteValue = br.ReadByte();
					br.ReadBytes(3);
					UInt16 signature = br.ReadUInt16();
					// Without the 0xFFFF marker the 8 bytes are the cached double, so the reader
					// rewinds to offset 6, just after row, column and style, and reads them again
					// as a double.
					if (signature != 0xFFFF)
					{ // cached value is double
						br.Position = 6;
						value = br.ReadDouble();
					}
					else
					{
						switch (cached)
						{
							case 0x0: // string
								value = String.Empty;
								break;
							case 0x1: // boolean
								value = (((byte)byteValue) != 0);
								break;
							case 0x2: // error
								value = GetErrorValue((byte)byteValue);
								break;
							case 0x3: // empty
								value = null;
								break;
						}
					}
					// BiffFormula reads the rest of the formula record, so the following
					// STRINGRESULT record can only be read after it.
					formula = new BiffFormula(sheet, br);
					if (signature == (UInt16)0xFFFF &&
						cached == 0x0)
					{
						br.Read();
						if (br.Code == BiffCode.STRINGRESULT)
						{
							value = br.ReadString();
						}
					}
					break;
				case BiffCode.BOOLERR:		// Boolean, error
					byte boolErr = br.ReadByte();
					if (br.ReadByte() == 0)
					{ // boolean
						value = (boolErr != 0);
					}
					else
					{ // error
						value = GetErrorValue(boolErr);
					}
					break;
				case BiffCode.BLANK:
					break;
				default:
					return;
			}
			StoreCell(sheet, row, col, xf, value, formula);
		}
		private static void ReadMultiCell(XLSheet sheet, BiffReader br)
		{
			int row = br.ReadUInt16();
			int col = br.ReadUInt16();
			bool isBlanks = false;
			int cnt = 0;
			UInt16[] ixfes = null;
			double[] rks = null;
			switch (br.Code)
			{
				case BiffCode.MULBLANK:
					// After the row, column and last-column fields (6 bytes), each blank takes a
					// 2-byte style index; each MULRK entry takes 6 bytes, a style index plus an
					// RK.
					cnt = (br._size - 6) / 2;
					ixfes = new UInt16[cnt];
					for (int i = 0; i < cnt; i++)
					{
						ixfes[i] = br.ReadIXFE();
					}
					isBlanks = true;
					break;
				case BiffCode.MULRK:
					cnt = (br._size - 6) / 6;
					ixfes = new UInt16[cnt];
					rks = new double[cnt];
					for (int i = 0; i < cnt; i++)
					{
						ixfes[i] = br.ReadIXFE();
						rks[i] = br.ReadRK();
					}
					break;
				default:
					return;
			}
			br.ReadInt16(); // lastCol

			object value = null;
			for (int i = 0; i < cnt; i++)
			{
				if (rks != null)
				{
					value = rks[i];
				}
				// A blank that has no style is not stored, so no cell is created for it.
				if (!isBlanks || value != null || ixfes[i] != 0)
				{
					StoreCell(sheet, row, col + i, ixfes[i], value, null);
				}
			}
		}
		/// <summary>Store a cell.</summary>
		/// <param name="sheet">Sheet that contains the cell being loaded.</param>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		/// <param name="ixfe">Index to style in the XF table.</param>
		/// <param name="value">Cell value.</param>
		/// <param name="formula">Cell formula.</param>
		private static void StoreCell(XLSheet sheet, int row, int col, int ixfe, object value, BiffFormula formula)
		{
			// get cell style
			XLStyle xls = ixfe < sheet.Book._styles.Count ? sheet.Book._styles[ixfe] : null;
			// convert dates to DateTime
			if (value is double && xls != null && xls.Format != null)
			{
				var fmt = XLStyle.FormatXLToDotNet(xls.Format).ToLower();
				// Doubles that carry a date format are turned into DateTime. Only the style's
				// IsDateFormat decides this.
				if (xls.IsDateFormat)
				{
					value = FromExcelDate((double)value, sheet.Book._use1904DateSystem);
				}
			}
			// store value and style
			XLCell xlc = sheet[row, col];
			xlc._value = value;
			xlc._style = xls;
			// The formula is dropped unless the book keeps formulas; the cached value is stored
			// either way.
			xlc._formula = sheet.Book.KeepFormulas ? formula : null;
		}
		/// <summary>Convert from biff error code to .NET exception.</summary>
		/// <param name="errorCode">Biff error code.</param>
		/// <returns>Exception representing the biff error.</returns>
		internal static Exception GetErrorValue(byte errorCode)
		{
			switch (errorCode)
			{
				case 0x0: return new Exception("#NULL!");
				case 0x7: return new Exception("#DIV/0!");
				case 0xF: return new Exception("#VALUE!");
				case 0x17: return new Exception("#REF!");
				case 0x1D: return new Exception("#NAME?");
				case 0x24: return new Exception("#NUM!");
				case 0x2A: return new Exception("#N/A!");
			}
			return new Exception("#N/A!");
		}

		/// <summary>Convert from .NET exception to biff error code.</summary>
		/// <param name="x">Exception representing a biff error.</param>
		/// <returns>Closest biff error code.</returns>
		internal static Byte GetErrorCode(Exception x)
		{
			// Matching is by substring in a fixed order, and anything unrecognised maps to 0x2A.
			// For example, "#DIV/0!" gives 0x7.
			string s = x.Message.ToUpper();
			if (s.IndexOf("NULL") >= 0) return 0x0;
			if (s.IndexOf("DIV") >= 0) return 0x7;
			if (s.IndexOf("VALUE") >= 0) return 0xF;
			if (s.IndexOf("REF") >= 0) return 0x17;
			if (s.IndexOf("NAME") >= 0) return 0x1D;
			if (s.IndexOf("NUM") >= 0) return 0x24;
			if (s.IndexOf("N/A") >= 0) return 0x2A;
			return 0x2A;
		}
		static DateTime _checkDate = new DateTime(1900, 3, 1);

		/// <summary>Convert from Excel format.</summary>
		/// <remarks>January 1, 1900 is day 1 according to Excel.</remarks>
		/// <param name="value">Value to convert to DateTime range.</param>
		internal static DateTime FromExcelDate(double value, bool use1904DateSystem)
		{
			DateTime dt = DateTime.FromOADate(value);
			// For 1904-based books, the 1900-based OLE date is moved forward by 1462 days.
			if (use1904DateSystem)
			{
				dt = dt.AddDays(1462);
			}
			// Serial numbers before 1900-03-01 are shifted one day to make up for the day 60 (29
			// Feb 1900) that the 1900 serial system counts. ToExcelDate subtracts that day again
			// for such dates.
			if (dt < _checkDate)
			{
				dt = dt.AddDays(1);
			}
			return dt;
		}
		/// <summary>Convert to Excel format.</summary>
		/// <param name="date">Value to convert to double range.</param>
		internal static double ToExcelDate(DateTime date)
		{
			double d = date.ToOADate();
			// The d > 1 check keeps the earliest serials from being pushed to zero or below.
			if (date < _checkDate && d > 1)	// need to adjust for leaping year
			{
				d--;
			}
			return d;
		}
		#endregion
	}
}
