/*
 * Converts an RGB color into hue, saturation and lightness stored as floats from 0 to 1, adjusts
 * lightness by a percentage, and converts back to RGB. Fields are set only in the constructors, so
 * Lighter and Darker return new values and leave the original unchanged.
 */
using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    internal struct HslColor
    {
        private float _h;
        private float _s;
        private float _l;

        private const float oneThird = (1 / 3f);
        private const float twoThirds = (2 / 3f);
        private const float oneSixth = (1 / 6f);

        public HslColor(float h, float s, float l)
        {
            _h = h;
            _s = s;
            _l = l;
        }

        /// <summary>
        /// Hue is found in degrees from whichever channel is largest and is divided by 360 at the
        /// end; grays get hue 240. Red (255, 0, 0) gives hue 0, lightness 255 / 510 = 0.5, and
        /// saturation 255 / 255 = 1.
        /// </summary>
        public HslColor(Color rgbColor)
        {
            int r = rgbColor.R;
            int g = rgbColor.G;
            int b = rgbColor.B;

            int minc = (r < g) ? ((r < b) ? r : b) : ((g < b) ? g : b);
            int maxc = (r > g) ? ((r > b) ? r : b) : ((g > b) ? g : b);
            _h = 0;

            if (maxc == minc)
            {
                _h = 240;
            }
            else
            {
                if (maxc == r)
                {
                    _h = 60f * (g - b) / (maxc - minc);
                    if (g < b)
                        _h += 360;
                }
                else if (maxc == g)
                {
                    _h = 60f * (b - r) / (maxc - minc) + 120;
                }
                else if (maxc == b)
                {
                    _h = 60f * (r - g) / (maxc - minc) + 240;
                }
            }

            _l = (minc + maxc) / 510f;

            if (maxc == minc)
            {
                _s = 0;
            }
            else if (_l <= .5)
            {
                _s = ((float)(maxc - minc)) / (maxc + minc);
            }
            else
            {
                _s = ((float)(maxc - minc)) / (510 - maxc - minc);
            }
            _h /= 360f;
        }

        /// <summary>
        /// Hue, Saturation and Luminance scale the stored 0 to 1 values to 0 to 255 with
        /// Convert.ToInt32, which rounds halfway values to the nearest even integer.
        /// </summary>
        public int Hue
        {
            get { return Convert.ToInt32(_h * 255); }
        }

        public int Saturation
        {
            get { return Convert.ToInt32(_s * 255); }
        }

        public int Luminance
        {
            get { return Convert.ToInt32(_l * 255); }
        }

        /// <summary>
        /// A positive percent moves lightness toward 1 by that share of the remaining gap, and a
        /// negative one moves it toward 0. Lightness 0.4 becomes 0.7 with Lighter(50) and 0.2 with
        /// Lighter(-50).
        /// </summary>
        public HslColor Lighter(int percent)
        {
            float l = _l;
            if (percent < 0)
                l += l * percent * 0.01f;
            else
                l += (1 - l) * percent * 0.01f;
            return new HslColor(_h, _s, l);
        }

        /// <summary>
        /// Mirrors Lighter: on lightness 0.4, Darker(50) gives 0.2 and Darker(-50) gives 0.7.
        /// </summary>
        public HslColor Darker(int percent)
        {
            float l = _l;
            if (percent < 0)
                l -= (1 - l) * percent * 0.01f;
            else
                l -= l * percent * 0.01f;
            return new HslColor(_h, _s, l);
        }

        /// <summary>
        /// Each channel samples the hue offset by plus one third, zero and minus one third, wrapped
        /// into 0 to 1. For hue 0, saturation 1 and lightness 0.5, q is 1 and p is 0, giving red 1,
        /// green 0 and blue 0.
        /// </summary>
        public Color ToColor()
        {
            float q = (_l < 0.5f) ? _l * (_s + 1) : (_l + _s - _l * _s);
            float p = _l + _l - q;

            float r = _h + oneThird;
            if (r > 1) r--;
            float g = _h;
            float b = _h - oneThird;
            if (b < 0) b++;

            if (r < oneSixth)
                r = (q - p) * r * 6 + p;
            else if (r < 0.5)
                r = q;
            else if (r < twoThirds)
                r = (q - p) * (twoThirds - r) * 6 + p;
            else
                r = p;

            if (g < oneSixth)
                g = (q - p) * g * 6 + p;
            else if (g < 0.5)
                g = q;
            else if (g < twoThirds)
                g = (q - p) * (twoThirds - g) * 6 + p;
            else
                g = p;

            if (b < oneSixth)
                b = (q - p) * b * 6 + p;
            else if (b < 0.5)
                b = q;
            else if (b < twoThirds)
                b = (q - p) * (twoThirds - b) * 6 + p;
            else
                b = p;

            return Color.FromArgb(Convert.ToInt32(r * 255), Convert.ToInt32(g * 255), Convert.ToInt32(b * 255));
        }
    }
}
