using System.Collections.Generic;
using C1.Win.Interop;

namespace C1.BarCode
{
	/// <summary>
	/// Code 128 with FNC1 right after the start character (GS1-128); U+2000 in the value is a
	/// further FNC1. The module size (micrometres at DpiX) may come from the options; otherwise
	/// it fills the clip width.
	/// </summary>
	internal class InnerEAN128FNC1 : InnerBarCodeBase
	{
		private List<int> m_Codes;
		private int m_Modules;

		public override bool HasFnc1Support
		{
			get { return true; }
		}

		public override string Label
		{
			get { return Value == null ? null : Value.Replace("\u2000", string.Empty); }
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			byte[] data = m_Symbol;
			// A leading FNC1 in the value is the one the symbol starts with anyway.
			if (data.Length > 0 && data[0] == 0xF0)
			{
				data = new List<byte>(data).GetRange(1, data.Length - 1).ToArray();
			}
			m_Codes = BarEngine.Code128Codes(data, -1, true);
			m_Modules = 11 * m_Codes.Count + 2;
		}

		protected override void CalculateAutoModuleSize()
		{
			if (InnerModuleSize > 0)
			{
				ConvertModuleSize();
				return;
			}
			InnerModuleSize = ClipSize.Width > 0 ? System.Math.Max(1, System.Math.Floor(ClipSize.Width / m_Modules)) : 1;
		}

		protected override Size OnCalculateSize()
		{
			m_DataWidth = m_Modules * InnerModuleSize;
			double height = ClipSize.Height > 0 ? ClipSize.Height : InnerModuleSize * 40;
			if (MinHeight > height)
			{
				height = MinHeight;
			}
			return new Size(m_DataWidth, height);
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			double x = 0;
			foreach (int code in m_Codes)
			{
				string pattern = BarEngine.Code128Pattern(code);
				for (int i = 0; i < pattern.Length; i++)
				{
					double width = (pattern[i] - '0') * InnerModuleSize;
					if (i % 2 == 0)
					{
						DrawBar(dc, fillColor, x, 0, x + width, m_RealSize.Height);
					}
					x += width;
				}
			}
		}
	}
}
