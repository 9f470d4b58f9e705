/*
 * Gives bar-based encoders one bar height taken from the options (default 125). CreateOptions
 * makes the base class build a BarEncoderOptions, so the Options cast, the Height property and
 * GetBarHeight all read and write that one stored value. GetBarHeight returns it for every code
 * character.
 */
using System.Drawing.Drawing2D;

namespace C1.FenleVel.BarCode
{
	// Options for Encoder39, Encoder39Extended, Postnet and Intelligent Mail
	internal class BarEncoderOptions : BarEncoderOptionsBase
	{
		internal const float c_DefHeight = 125F;

		private float _height = c_DefHeight;
		public float Height
		{
			get { return _height; }
			set { _height = value; }
		}
	}

	// Base class for Encoder39, Encoder39Extended, Postnet and Intelligent Mail
	internal abstract class BarEncoder : BarEncoderBase
	{
		public BarEncoder(BarCodeRenderer owner) :
			base(owner)
		{
		}

		protected internal override EncoderOptionsBase CreateOptions()
		{
			return new BarEncoderOptions();
		}

		protected override float GetBarHeight(char code)
		{
			return Options.Height;
		}

		public new BarEncoderOptions Options
		{
			// The cast only holds while CreateOptions returns a BarEncoderOptions or a subtype of
			// it.
			get { return (BarEncoderOptions)base.Options; }
		}

		public override bool SupportsHeight
		{
			get
			{
				return true;
			}
		}

		public override float Height
		{
			get
			{
				return Options.Height;
			}
			set
			{
				Options.Height = value;
			}
		}
	}
}
