/*
 * Measures and draws a barcode from a pattern string that a subclass supplies. Each pattern
 * character picks a bar width through GetBarWidth and a height through GetBarHeight. Measure adds
 * up the widths and keeps the largest height, then turns that into a rotated bounding box for a
 * nonzero Angle. Draw works in pixels and may rotate. It fills the background, draws the text,
 * then walks the pattern, moving x on by each bar's width. It puts back the page unit and
 * transform in finally. A null pattern makes both return false.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.FenleVel.BarCode
{
	// Base class for barcodes based on bars
	internal abstract class BarEncoderBase : EncoderBase
	{
		/// <summary>
		/// Returns current encoding pattern
		/// </summary>
		/// <returns></returns>
		protected abstract string GetPattern();

		/// <summary>
		/// Returns barcode height corresponding to blank, wn or sd
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		protected abstract float GetBarHeight(char code);

		public BarEncoderBase(BarCodeRenderer owner) :
			base(owner)
		{
		}

        protected static readonly StringFormat StringFormat;
        static BarEncoderBase()
        {
            StringFormat = new StringFormat(StringFormat.GenericTypographic);
            // Trailing spaces then count in MeasureString widths, which DrawText uses to center
            // and clip the text.
            StringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        }


        // Get the size of barcode image by pattern
        private SizeF Measure(string pattern)
		{
			SizeF size = SizeF.Empty;
			foreach (char ch in pattern)
			{
				// Skipped 's'/'d' gaps add width too. For example, "nsn" at the default narrow
				// width 3.125 gives 9.375.
				size.Width += GetBarWidth(ch);

				size.Height = Math.Max(size.Height, GetBarHeight(ch));
			}
			return size;
		}

		// Calc angle params: angle in [0..360) range and sin and cos of it
		private void GetAngleParams(out float angle, out float sin, out float cos)
		{
			angle = NormalizeAngle(Angle);

			double radAngle = Math.PI * angle / 180.0;
			// Only magnitudes are needed for the bounding box, and Draw handles each quadrant with
			// its own translation.
			sin = (float)Math.Abs(Math.Sin(radAngle));
			cos = (float)Math.Abs(Math.Cos(radAngle));
		}

		// Convert angle to positive angle and to clockwise direction
		private static float NormalizeAngle(float angle)
		{
			// Example: -30 % 360 is -30, adding 360 gives 330, and 360 - 330 returns 30. The
			// result lies in (0, 360], and a multiple of 360 returns 360.
			float normAngle = angle % 360;
			if (normAngle < 0)
			{
				normAngle = normAngle + 360;
			}

			return 360 - normAngle;
		}

		// (n)arrow, (w)ide
		// s - skip next narrow bar
		// d - skip next wide bar
		protected string TranslatePattern_nw(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);

			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == 'n')
				{
					// Even positions are bars and odd positions are gaps. Any character other than
					// 'n' counts as wide, so "nwn" becomes "ndn".
					sb.Append((i % 2 == 0) ? 'n' : 's');
				}
				else
				{
					sb.Append((i % 2 == 0) ? 'w' : 'd');
				}
			}

			return sb.ToString();
		}

		protected internal override EncoderOptionsBase CreateOptions()
		{
			return new BarEncoderOptionsBase();
		}

		#region Drawing

		// Returns bar width corresponding to blank, ((w)ide or (d)ummy wide), (n)arrow or (s)ummy narrow
		protected virtual float GetBarWidth(char code)
		{
			// Only narrow codes are handled here, and wide codes need an override. Any other
			// character throws, which makes Measure and Draw fail.
			switch (code)
			{
				// (n)arrow, (w)ide
				case 'n':
				case 'N':
					return Options.NarrowBarWidth;
					// s - skip next narrow bar
				case 's':
					return Options.NarrowBarWidth;
			}

			throw new ArgumentException();
		}

		// Draw one vertical bar
		// (n)arrow, (w)ide, blank
		protected virtual void DrawBar(Graphics g, Brush brush, char code, ref float x, float y)
		{
			float width = GetBarWidth(code);
			float height = GetBarHeight(code);

			// 's', 'd' and uppercase 'N' only move x on, without painting.
			if ((code == 'n') || (code == 'w'))
			{
				g.FillRectangle(brush, x, y, width, height);
			}

			x += width;
		}

		protected void DrawText(Graphics g, Brush brush, string text, 
									float x, float y, float width, float height, float additionalWidth)
		{
			SizeF size = g.MeasureString(text, this.Font, PointF.Empty, StringFormat);

			size.Width += additionalWidth;

			RectangleF textBound = RectangleF.Empty;

			// Text wider than the area starts at x with a clipped width, otherwise it is centered.
			// Vertically it is aligned to the bottom edge, y + height.
			if(width < size.Width)
			{
				textBound.X = x;
				textBound.Width = width;
			}
			else
			{
				textBound.X = x + (width - size.Width) / 2.0f;
				textBound.Width = size.Width;
			}

			if(height < size.Height)
			{
				textBound.Y = y;
				textBound.Height = height;
			}
			else
			{
				textBound.Y = (y + height) - size.Height;
				textBound.Height = size.Height;
			}

			g.DrawString(text, this.Font, brush, textBound.X, textBound.Y, StringFormat);
            // The text rectangle, plus a 2-pixel margin, is taken out of the clip region. Bars
            // drawn later therefore don't paint over it, which is why Draw calls DrawText first.
            g.ExcludeClip(new Rectangle((int)textBound.X, (int)textBound.Y, (int)(textBound.Width) + 2, (int)(textBound.Height) + 2));

        }

		// Draw text under bars
		protected virtual void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			// The extra 12 widens the centered text box and so the cleared area.
			DrawText(g, brush, this.Text, x, y, size.Width, size.Height, 12f);
		}

		public override bool Measure(out SizeF size)
		{
			size = SizeF.Empty;

			string pattern = GetPattern();
			if (pattern == null)
			{
				return false;
			}

			size = this.Measure(pattern);

			if (this.Angle != 0)
			{
				float angle, sin, cos;
				GetAngleParams(out angle, out sin, out cos);

				// Example: 100×50 at 30 degrees, with cos .866 and sin .5, gives about 111.6×93.3.
				size = new SizeF(size.Width * cos + size.Height * sin, size.Width * sin + size.Height * cos);
			}
			return true;
		}

		public override bool Draw(Graphics g, float x, float y)
		{
			string pattern = GetPattern();
			if (pattern == null)
			{
				return false;
			}

			SizeF size = this.Measure(pattern);

			GraphicsUnit prevUnit = g.PageUnit;
			g.PageUnit = GraphicsUnit.Pixel;

			Matrix prevTransform = null;
			Matrix transform = null;
			try
			{
				// Rotate graphics
				if (this.Angle != 0)
				{
					prevTransform = g.Transform;

					transform = new Matrix();
					
					float angle, sin, cos;
					this.GetAngleParams(out angle, out sin, out cos);

					// Each branch moves the origin so the top-left of the rotated box lands at (x,
					// y). For angles up to 90, clockwise rotation swings the bottom-left corner
					// left by height·sin.
					if (angle <= 90)
					{
						transform.Translate(x + size.Height * sin, y);
					}
					else if (angle <= 180)
					{
						transform.Translate(x + size.Width * cos + size.Height * sin, y + size.Height * cos);
					}
					else if (angle <= 270)
					{
						transform.Translate(x + size.Width * cos, y + size.Width * sin + size.Height * cos);
					}
					else
					{
						transform.Translate(x, y + size.Width * sin);
					}


					transform.Rotate(angle);

					g.Transform = transform;

					// Drawing coordinates are now relative to the translated origin.
					x = 0;
					y = 0;
				}

				// Draw Background
				using (SolidBrush brush = new SolidBrush(BackColor))
				{
					g.FillRectangle(brush, x, y, size.Width, size.Height);
				}

				// Draw Code
				using (SolidBrush brush = new SolidBrush(ForeColor))
				{
					if (this.ShowText)
					{
						this.DrawText(g, brush, x, y, size, pattern);
					}

					// Draw bars
					foreach (char ch in pattern)
					{
						this.DrawBar(g, brush, ch ,ref x, y);
					}
				}
			}
			finally
			{
				g.PageUnit = prevUnit;

				if (prevTransform != null)
				{
					g.Transform = prevTransform;
					// Graphics.Transform returns a copy, so the saved matrix is disposed once it
					// has been restored.
					prevTransform.Dispose();
				}

				if (transform != null)
				{
					transform.Dispose();
				}
			}

			return true;
		}
        #endregion

        public new BarEncoderOptionsBase Options
        {
            get { return (BarEncoderOptionsBase)base.Options; }
        }
	}
}
