/*
 * Holds the shared engine for one encoded symbol. Assigning Value turns the string into bytes with
 * the current Encoding and clears the converted flag, and ConvertCode then runs the subclass
 * encoding once per value. CalculateSize settles the module size and stores the symbol size.
 * Render records the drawing offset and hands off to the subclass, whose drawing goes through
 * helpers here that shift every shape by that offset. Encoding has to be set before Value, because
 * the bytes are computed at assignment.
 */
using System;
using System.Text;
using C1.Win.Interop;
using Interop = C1.Win.Interop;

namespace C1.BarCode
{
	internal abstract partial class InnerBarCodeBase
	{
		protected const char SpecialCharFrom = '\u2000';
		protected const char SpecialCharTo = '\u200F';
		/// <summary>
		/// Maps U+2000..U+200F to the single bytes 0xF0..0xFF: 0x2000 - 0xF0 = 0x1F10, so U+2003
		/// becomes 0xF3.
		/// </summary>
		protected const short SpecialCharConv = SpecialCharFrom - 0xF0;

		protected const float TWIPS_PER_INCH = 1440; // Specified according to PrintDocument.OriginAtMargins of MSDN.

		private string m_Value;
		protected bool m_IsBinary = false;
		protected byte[] m_Symbol;
		protected byte[] gh;

		protected double m_DataWidth;
		protected double m_yModule;
		public int BarAdjustX;
		public int BarAdjustY;
		public Size m_RealSize;
		public Size m_DrawSize;
		public Size m_AllSize;
		private Point _offset;
		private bool _converted;

		public bool CheckDigit = true;
		/// <summary>
		/// -1 means unset, and ConvertModuleSize leaves it alone.
		/// </summary>
		public double InnerModuleSize = -1;
		
		private double m_FixedModuleSize = -1;
		private bool m_IsAutoModuleSize = true;
		public double MinHeight = -1;
		public int DpiX = 96;
		public int DpiY = 96;
		public int BarRatio = 100;
		public Size ClipSize = new Size(0, 0);
		public int FixLength = -1;

		protected abstract void CalculateAutoModuleSize();

		private bool m_linkage;
		public GS1CompositeType GS1CompositeType;
		protected bool Linkage
		{
			get { return m_linkage; }
			set { m_linkage = value; }
		}

		public double FixedMoudleSize
		{
			get { return m_FixedModuleSize; }
			set { m_FixedModuleSize = value; }
		}

		public bool IsAutoModuleSize
		{
			get { return m_IsAutoModuleSize; }
			set { m_IsAutoModuleSize = value; }
		}

		static readonly Encoding DEFAULT_ENCODING = BarCodeOptionsBase.DEFAULT_ENCODING;
		private Encoding _encoding = DEFAULT_ENCODING;

		public virtual Encoding Encoding
		{
			// Never returns null; a null assignment is stored as UTF-8.
			get { return _encoding ?? DEFAULT_ENCODING; }
			set { _encoding = value ?? DEFAULT_ENCODING; }
		}

		public string Value
		{
			get { return m_Value; }
			set
			{
				m_Value = value;
				_converted = false;
				if (m_Value != null)
				{
					this.m_IsBinary = false;	// temperate only ANSI code string
					string processedString = this.OnProcessValue(m_Value);

					// StringToByteArray handles the characters \u2000-\u200F itself.
					m_Symbol = StringToByteArray(processedString, this.Encoding);
				}
			}
		}

		internal static byte[] StringToByteArray(string str, Encoding encoding)
		{
			int i;
			int j;
			int k;

			// The buffer is sized by encoding the whole string, special characters included. Each
			// special character becomes exactly one byte here, so the filled length k can be
			// shorter, and the result is trimmed to k.
			byte[] bytes = new byte[encoding.GetByteCount(str.ToCharArray())];
			k = j = i = 0;
			// j marks the start of the pending run of ordinary characters, which is encoded as one
			// substring when a special character or the end is reached. Example with ASCII and
			// "A", U+2001, "B": the first run gives 0x41, the special character gives 0xF1 and the
			// tail gives 0x42.
			for (; i < str.Length; i++)
			{
				if (str[i] >= SpecialCharFrom && str[i] <= SpecialCharTo)
				{
					if (i != j)
					{
						byte[] tempBytes = encoding.GetBytes(str.Substring(j, i - j));
						Array.Copy(tempBytes, 0, bytes, k, tempBytes.Length);
						k += tempBytes.Length;
					}
					j = i + 1;
					bytes[k++] = (byte)(str[i] - SpecialCharConv);
				}
			}
			if (i != j)
			{
				byte[] tempBytes = encoding.GetBytes(str.Substring(j, i - j));
				Array.Copy(tempBytes, 0, bytes, k, tempBytes.Length);
				k += tempBytes.Length;
			}

			byte[] retBytes = new byte[k];
			Array.Copy(bytes, 0, retBytes, 0, k);
			return retBytes;
		}

		public virtual string Label
		{
			get { return m_Value; }
		}

		public virtual bool HasFnc1Support
		{
			get { return false; }
		}

		public void ConvertCode()
		{
			// After the first call this does nothing until Value is set again, which clears the
			// flag.
			if (_converted)
			{
				return;
			}
			OnConvertCode();
			_converted = true;
		}

		public Size CalculateSize()
		{
			ConvertCode();

			if (m_IsAutoModuleSize)
			{
				CalculateAutoModuleSize();
			}
			else
			{
				// In fixed mode the stored size is copied unchanged, with no micrometre
				// conversion.
				this.InnerModuleSize = this.FixedMoudleSize;
			}

			// m_RealSize is what Render later copies into m_DrawSize.
			m_AllSize = m_RealSize = OnCalculateSize();
			return m_AllSize;
		}

		protected abstract Size OnCalculateSize();

		public void Render(IDrawingDevice dc, System.Drawing.Color fillColor, Point location)
		{
			// FillRectangle, FillPolygon and DrawEllipse add this offset to every shape the
			// subclass draws.
			this._offset = location;
			m_DrawSize = m_RealSize;

			this.ConvertCode();

			OnRender(dc, fillColor);
		}

		protected abstract void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor);

		protected virtual string OnProcessValue(string value)
		{
			return value;
		}

		protected virtual void OnConvertCode()
		{
			if (m_Symbol == null || m_Symbol.Length == 0)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
			}

			// Linkage is only ever set to true here. A fresh inner object per rebuild starts with
			// it false.
			if (this.GS1CompositeType != GS1CompositeType.None)
			{
				this.Linkage = true;
			}
		}

		protected double MicronMeterToPixel(int val, int dpi)
		{
			// There are 25400 micrometres per inch, so 254 at 96 dpi gives 0.96 pixels.
			return (((double)val) * ((double)dpi)) / 25400.0;
		}

		protected virtual void ConvertModuleSize()
		{
			if (InnerModuleSize != -1)
			{
				// Truncates to whole micrometres, converts with DpiX and floors the result at one
				// pixel. For example, 254 at 96 dpi ends as 1, and 500 ends as about 1.89.
				InnerModuleSize = MicronMeterToPixel((int)InnerModuleSize, DpiX);
				if (InnerModuleSize < 1)
				{
					InnerModuleSize = 1;
				}
			}
		}

		protected double CalcBarRatio(double val)
		{
			// Zero gives 1 rather than 0. Otherwise the value is scaled by BarRatio percent, so 3
			// at 150 gives 4.5 and the default of 100 leaves values unchanged.
			if (val == 0) return 1d;
			return (val * ((double)BarRatio)) / 100;
		}

		protected void DrawCompositeSeperatorBar(IDrawingDevice dc, System.Drawing.Color fillColor, double x1, double y1, double x2, double y2, int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset)
		{
			int leftEraseCount, rightEraseCount;
			// A bar lying entirely outside the kept range is skipped; one crossing an edge is
			// shortened by whole modules of InnerModuleSize.
			bool fNeedErase = IsForceLight(moduleCount, moduleIndex, module, leftOffset, rightOffset, out leftEraseCount, out rightEraseCount);
			if (!fNeedErase)
			{
				if (leftEraseCount != 0)
				{
					x1 += this.InnerModuleSize * leftEraseCount;
				}
				if (rightEraseCount != 0)
				{
					x2 -= this.InnerModuleSize * rightEraseCount;
				}

				DrawBar(dc, fillColor, x1, y1, x2, y2);
			}
		}

		protected void DrawBar(IDrawingDevice dc, System.Drawing.Color fillColor, double x1, double y1, double x2, double y2)
		{
			if (x2 < x1)
			{
				double temp = x1;
				x1 = x2;
				x2 = temp;
			}
			// From here on, x2 and y2 hold width and height.
			x2 -= x1;
			y2 -= y1;
			if (this.DpiX != -1)
			{
				// The adjustment is added directly and the result is kept at least 1: a width of 6
				// with BarAdjustX -7 becomes 1.
				if (BarAdjustX != 0)
				{
					x2 += BarAdjustX;
					if (x2 < 1) x2 = 1;
				}

				if (BarAdjustY != 0)
				{
					y2 += BarAdjustY;
					if (y2 < 1) y2 = 1;
				}
				FillRectangle(dc, new Interop.Rect((float)x1, (float)y1, (float)x2, (float)y2), fillColor);
				return;
			}
		}

		protected void FillPolygon(IDrawingDevice dc, Point[] bounds)
		{
			// Copies the points so the caller's array is not shifted.
			Point[] pts = new Point[bounds.Length];
			for (int i = 0; i < bounds.Length; i++)
			{
				Point t = bounds[i];
				pts[i] = new Point(t.X + _offset.X, t.Y + _offset.Y);
			}
			dc.FillPolygon(pts);
		}

		protected void DrawEllipse(IDrawingDevice dc, Point center, double rx, double ry, double width)
		{
			dc.DrawEllipse(new Point(center.X + _offset.X, center.Y + _offset.Y), rx, ry, width);
		}

		protected static bool IsForceLight(int moduleCount, int moduleIndex, int module, int leftOffset, int rightOffset, out int leftEraseCount, out int rightEraseCount)
		{
			leftEraseCount = 0;
			rightEraseCount = 0;
			int left = leftOffset;
			// Keeps modules leftOffset through moduleCount-rightOffset-1. Example: 20 modules with
			// offsets 2 and 3 keep 2..16. A 4-module bar at index 0 spans 0..3, so leftEraseCount
			// is 2 and the result is false. A 2-module bar at 18 lies past 16 and returns true.
			int right = moduleCount - rightOffset - 1;
			int moduleStart = moduleIndex;
			int moduleEnd = moduleIndex + module - 1;
			if (moduleEnd < left || moduleStart > right)
			{
				return true;
			}
			if (moduleStart < left && moduleEnd >= left)
			{
				leftEraseCount = left - moduleStart;
			}
			if (moduleStart <= right && moduleEnd > right)
			{
				rightEraseCount = moduleEnd - right;
			}

			return false;
		}

		private void FillRectangle(IDrawingDevice dc, Interop.Rect bounds, System.Drawing.Color fillColor)
		{
			Interop.Rect rc = new Interop.Rect(bounds.X + _offset.X, bounds.Y + _offset.Y, bounds.Width, bounds.Height);
			dc.FillRectangle(rc);
		}
	}
}
