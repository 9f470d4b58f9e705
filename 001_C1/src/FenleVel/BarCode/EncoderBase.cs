/*
 * Defines the common base for barcode encoders. Each encoder keeps a reference to the
 * BarCodeRenderer that owns it and reads text, options, colors, angle, font and text visibility
 * from that owner on every access instead of storing copies, so a change on the owner shows at the
 * next read. Subclasses supply CreateOptions, Measure and Draw, and report encoding failures
 * through SetError, which passes them to the owner. Width and Height default to zero with setters
 * that discard the value, alongside SupportsWidth and SupportsHeight returning false. Two static
 * helpers test whether part of a string holds only digits.
 */
using System.Drawing;

namespace C1.FenleVel.BarCode
{
    /// <summary>
    /// Return type of CreateOptions; it carries no settings of its own.
    /// </summary>
    internal class EncoderOptionsBase
    {
        public EncoderOptionsBase()
        {
        }
    }

    internal abstract class EncoderBase
    {
        internal const float c_DefDefaultHeight = 125;

        private BarCodeRenderer _owner;

        protected internal abstract EncoderOptionsBase CreateOptions();

        public abstract bool Measure(out SizeF size);
        public abstract bool Draw(Graphics g, float x, float y);

        /// <summary>
        /// Returns true only when the range ends exactly at the end of s and all its characters are
        /// digits. "AB123" with start 2 and length 3 passes; "123AB" with start 0 and length 3
        /// fails here, though IsAllDigits accepts it.
        /// </summary>
        public static bool IsAllDigitsExact(string s, int start, int len)
        {
            if (s == null || start + len != s.Length)
                return false;
            return IsAllDigits(s, start, len);
        }

        /// <summary>
        /// Returns false for null or for a range that runs past the end, and true for a zero
        /// length. char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'.
        /// </summary>
        public static bool IsAllDigits(string s, int start, int len)
        {
            if (s == null || start + len > s.Length)
                return false;
            for (int i = 0; i < len; i++)
            {
                if (!char.IsDigit(s[start + i]))
                    return false;
            }
            return true;
        }

        public EncoderBase(BarCodeRenderer owner)
        {
            _owner = owner;
        }

        protected void SetError(ErrorCode errorCode, int pos)
        {
            _owner.SetError(errorCode, pos);
        }

        public BarCodeRenderer Owner
        {
            get
            {
                return _owner;
            }
        }
        /// <summary>
        /// Returns the owner's options object rather than one built by CreateOptions here;
        /// subclasses cast it to their own options type.
        /// </summary>
        public EncoderOptionsBase Options
        {
            get
            {
                return _owner.Options;
            }
        }

        public string Text
        {
            get
            {
                return _owner.Text;
            }
        }
        public Color ForeColor
        {
            get
            {
                return _owner.ForeColor;
            }
        }

        public Color BackColor
        {
            get
            {
                return _owner.BackColor;
            }
        }

        public float Angle
        {
            get
            {
                return _owner.Angle;
            }
        }

        public bool ShowText
        {
            get
            {
                return _owner.ShowText;
            }
        }

        public Font Font
        {
            get
            {
                return _owner.Font;
            }
        }

        public virtual bool SupportsWidth
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsHeight
        {
            get
            {
                return false;
            }
        }

        public virtual float Width
        {
            get
            {
                return 0.0F;
            }
            set
            {
            }
        }

        public virtual float Height
        {
            get
            {
                return 0.0F;
            }
            set
            {
            }
        }
    }
}
