using System.Drawing.Drawing2D;

namespace C1.FenleVel.BarCode
{
	// Options for Encoder39, Encoder39Extended, PostnetEncoderOptions and Intelligent Mail
	internal class BarWideEncoderOptionsBase : BarEncoderOptions
	{
		/// <summary>
		/// Wide bars and wide gaps default to twice the narrow width.
		/// </summary>
		internal const float c_DefWideRatio = 2.0f;

		private float _wideRation = c_DefWideRatio;

		/// <summary>
		/// Gets the ratio in which ultrabroad bars width is more than width of a narrow bar
		/// </summary>
		public float WideRatio
		{
			get { return _wideRation; }
			set { _wideRation = value; }
		}
	}

	// Base class for Encoder39, Encoder39Extended and PostnetEncoderOptions
	internal abstract class BarWideEncoderBase : BarEncoder
	{
		public BarWideEncoderBase(BarCodeRenderer owner) :
			base(owner)
		{
		}

		protected internal override EncoderOptionsBase CreateOptions()
		{
			return new BarWideEncoderOptionsBase();
		}

		protected override float GetBarWidth(char code)
		{
			switch (code)
			{
				case 'W':
				case 'w':
				case 'd':
					// With defaults, 3.125 x 2 = 6.25 for a wide bar ('w'), a wide gap ('d') or an
					// upper-case 'W'.
					return Options.NarrowBarWidth * Options.WideRatio;
			}

			// Narrow codes go to the base, which throws on any code it does not know.
			return base.GetBarWidth(code);
		}

		public new BarWideEncoderOptionsBase Options
		{
			get { return (BarWideEncoderOptionsBase)base.Options; }
		}
	}
}
