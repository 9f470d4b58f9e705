/*
 * Builds EAN-128 with FNC1 barcodes whose inner encoder always uses ASCII and has no minimum
 * height.
 */
using System.Text;

namespace C1.BarCode
{
	internal class EAN128FNC1 : BarCodeBase
	{
		public EAN128FNC1()
		{
			Ean128Fnc1Options options = new Ean128Fnc1Options();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			Ean128Fnc1Options options = (Ean128Fnc1Options)this.Options;
			InnerEAN128FNC1 code = new InnerEAN128FNC1();
			// Dpi and ModuleSize are used only when both are nonzero. Otherwise the encoder gets
			// 96 dpi, module size -1 (which ConvertModuleSize skips) and no bar adjustment.
			if (options.Dpi != 0 && options.ModuleSize != 0)
			{
				code.DpiX = code.DpiY = options.Dpi;
				code.InnerModuleSize = options.ModuleSize;
				code.BarAdjustX = options.BarAdjust;
			}
			else
			{
				code.DpiX = code.DpiY = 96;
				code.InnerModuleSize = -1;
				code.BarAdjustX = 0;
			}
			code.MinHeight = -1;
			code.Encoding = Encoding.ASCII;
			return code;
		}
	}
}
