using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;

using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides access to style fonts that allow for a specific <see cref="RibbonStyle"/> to
	/// visually modify the default ribbon appearance.
	/// </summary>
	public class StyleFontSet
	{
		//--------------------------------------------------------------------
		#region ** fields

		private static string[]     _fontNames;
		private static int          _count;

		private StyleFontDelta[]    _deltas;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctors

		static StyleFontSet()
		{
			_fontNames = Enum.GetNames(typeof(StyleFont));
			_count     = _fontNames.Length;
		}
		// get appropriate font from the style, as well as its index
		private static bool TryParseFontName(string fontName, out int styleFontIndex)
		{
			if (!String.IsNullOrEmpty(fontName))
			{
				for (int i = 1; i < _count; i++)
				{
					if (fontName.Equals(_fontNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleFontIndex = i;
						return true;
					}
				}
			}
			styleFontIndex = 0;
			return false;
		}

		internal StyleFontSet(RibbonStyle ribbonStyle)
		{
			// Every slot, including 0, gets its own delta, so the indexer never returns null.
			_deltas = new StyleFontDelta[_count];
			for (int i = 0; i < _count; ++i)
				_deltas[i] = new StyleFontDelta(ribbonStyle);
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public properties

		/// <summary>
		/// Provides access by index to the delta to use for the specified style font.
		/// </summary>
		public StyleFontDelta this[StyleFont styleFont]
		{
			get { return _deltas[(int)styleFont]; }
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** clear

		internal void Clear()
		{
			for (int i = 0; i < _count; ++i)
				_deltas[i].Reset();
		}
		#endregion
	}

	/// <summary>
	/// Provides font style parameters that define how to change an existing font
	/// to obtain a new one to use in the ribbon.
	/// </summary>
	public class StyleFontDelta
	{
		//--------------------------------------------------------------------
		#region ** fields

		private RibbonStyle                           _ribbonStyle;
		private Dictionary<Font, Font>                _fontCache;
		private Font                                  _lastBaseFont;
		/// <summary>
		/// A single base font is cached in these two fields first; the dictionary is created only
		/// once a second base font appears.
		/// </summary>
		private Font                                  _lastBaseResult;

		/// <summary>
		/// Each bit records that a property was explicitly set. Only flagged properties change the
		/// base font, and with no flags set GetFont returns the base font itself.
		/// </summary>
		private UseFlags                              _useFlags;
		private Font                                  _specificFont;
		private FontStyle                             _style;
		private float                                 _sizeDelta;
		#endregion

		[Flags] private enum UseFlags
		{
			None        = 0,
			SpecificFont= 1,
			FamilyName  = 2,
			Size        = 4,
			SizeFactor  = 8,
			SizeDelta   = 16,
			MaxSize     = 32,
			MinSize     = 64,
			Bold        = 128,
			Italic      = 256,
			Strikeout   = 512,
			Underline   = 1024
		}
		private string  _familyName = String.Empty;
		private float   _size = 9;
		private float   _minSize = Single.NaN;
		private float   _maxSize = Single.NaN;
		private float   _sizeFactor = 1.0f;

		#region ** initialization
		static StyleFontDelta()
		{
			// The installed families are read once per process, so fonts installed later are not
			// found.
			InstalledFontCollection ifc = new InstalledFontCollection();
			_fontFamilies = ifc.Families;
			ifc.Dispose();
		}
		private static FontFamily SearchFontFamily(string name)
		{
			if (name.Length > 0)
			{
				for (int i = 0; i < _fontFamilies.Length; ++i)
					if (name.Equals(_fontFamilies[i].GetName(0), StringComparison.OrdinalIgnoreCase))
						return _fontFamilies[i];
			}
			return null;
		}
		#endregion
		//--------------------------------------------------------------------
		#region ** ctors
		internal StyleFontDelta(RibbonStyle ribbonStyle)
		{
			_ribbonStyle = ribbonStyle;
		}
		internal bool IsEmpty()
		{
			return (_useFlags == UseFlags.None);
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public properties
		/// <summary>
		/// Font to use for the specific style font.
		/// </summary>
		/// <remarks>
		/// <para>If set, rest of the properties of the StyleFontDelta will be overridden by the font attributes.</para>
		/// </remarks>
		public Font SpecificFont
		{
			get { return _specificFont; }
			set
			{
                Font oldFont = _specificFont;
                // Setting null clears the flag so the other settings apply again. Equal fonts are
                // ignored.
                if (oldFont == null && value != null || oldFont != null && !oldFont.Equals(value))
				{
					_specificFont = value;
					SetFlag(UseFlags.SpecificFont, value != null);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the name of the font family for the font style.
		/// The default value is <c>String.Empty</c>.
		/// </summary>
		/// <remarks>
		/// <para>If the specified font family cannot be found, the original font family is used.</para>
		/// </remarks>
		public string FamilyName
		{
			get { return _familyName; }
			set
			{
				if (value == null)
					value = String.Empty;
				if (!_familyName.Equals(value, StringComparison.OrdinalIgnoreCase))
				{
					_familyName = value;
					// The name is always stored, but the flag is set only when an installed family
					// matches. An unknown name therefore keeps the base family, and GetFont never
					// gets a null family.
					SetFlag(UseFlags.FamilyName, SearchFontFamily(value) != null);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the new font style should be bold.
		/// </summary>
		public bool Bold
		{
			get { return (_style & FontStyle.Bold) == FontStyle.Bold; }
			set
			{
				// The first assignment always sets the flag, even when it stores the default
				// false, so an explicit false removes bold from a bold base font.
				if (!GetFlag(UseFlags.Bold) || Bold != value)
				{
					if (value)
						_style |= FontStyle.Bold;
					else
						_style &= ~FontStyle.Bold;
					SetFlag(UseFlags.Bold, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the new font style should be italic.
		/// </summary>
		public bool Italic
		{
			get { return (_style & FontStyle.Italic) == FontStyle.Italic; }
			set
			{
				if (!GetFlag(UseFlags.Italic) || Italic != value)
				{
					if (value)
						_style |= FontStyle.Italic;
					else
						_style &= ~FontStyle.Italic;
					SetFlag(UseFlags.Italic, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the new font style should be strikeout.
		/// </summary>
		public bool Strikeout
		{
			get { return (_style & FontStyle.Strikeout) == FontStyle.Strikeout; }
			set
			{
				if (!GetFlag(UseFlags.Strikeout) || Strikeout != value)
				{
					if (value)
						_style |= FontStyle.Strikeout;
					else
						_style &= ~FontStyle.Strikeout;
					SetFlag(UseFlags.Strikeout, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the new font style should be underlined.
		/// </summary>
		public bool Underline
		{
			get { return (_style & FontStyle.Underline) == FontStyle.Underline; }
			set
			{
				if (!GetFlag(UseFlags.Underline) || Underline != value)
				{
					if (value)
						_style |= FontStyle.Underline;
					else
						_style &= ~FontStyle.Underline;
					SetFlag(UseFlags.Underline, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the new em-size for the new font.
		/// The default value is 9.
		/// </summary>
		/// <remarks>
		/// <para>If the size is less than 0.1 or larger than 1000, the passed
		/// value is ignored - the original value is preserved.</para>
		/// <para>The size is only applied if it is set. Otherwise size is calculated
		/// using <see cref="SizeFactor"/>, <see cref="SizeDelta"/>,
		/// <see cref="MinSize"/> and <see cref="MaxSize"/>.</para>
		/// </remarks>
		public float Size
		{
			get { return _size; }
			set
			{
				// Out-of-range values are dropped silently, leaving the flag and the old value
				// unchanged.
				if (value < 0.1f || value > 1000.0f || Single.IsInfinity(value) || Single.IsNaN(value))
					return;
				if (!GetFlag(UseFlags.Size) || _size != value)
				{
					_size = value;
					SetFlag(UseFlags.Size, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the new minimum size for the new font.
		/// The default value is NaN.
		/// </summary>
		/// <remarks>
		/// <para>If the size is less than 0.1 or larger than 1000, NaN, positive or
		/// negative infinity, the passed value is ignored - the original value is
		/// preserved.</para>
		/// <para>Min size is only applied if it is explicitly set. Otherwise it is
		/// calculated as 0.1 if not set.</para>
		/// </remarks>
		public float MinSize
		{
			get { return _minSize; }
			set
			{
				if (Single.IsNaN(value) || value < 0.1f || value > 1000.0f || Single.IsInfinity(value))
					return;
				if (!GetFlag(UseFlags.MinSize) || _minSize != value)
				{
					_minSize = value;
					SetFlag(UseFlags.MinSize, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets the new maximum em-size for the new font.
		/// The default value is NaN.
		/// </summary>
		/// <remarks>
		/// <para>If the size is less than 0.1 or larger than 1000, NaN, positive or
		/// negative infinity, the passed value is ignored - the original is preserved.</para>
		/// <para>Max size is only applied if it is explicitly set. Otherwise it is
		/// calculated as 1000 if not set.</para>
		/// </remarks>
		public float MaxSize
		{
			get { return _maxSize; }
			set
			{
				if (Single.IsNaN(value) || value < 0.1f || value > 1000.0f || Single.IsInfinity(value))
					return;
				if (!GetFlag(UseFlags.MaxSize) || _maxSize != value)
				{
					_maxSize = value;
					SetFlag(UseFlags.MaxSize, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets a size multiplier that is used to calculate new font size.
		/// The default value is 1.0.
		/// </summary>
		/// <remarks><para>The size factor is only used if it is set.</para></remarks>
		public float SizeFactor
		{
			get { return _sizeFactor; }
			set
			{
				// Not range-checked; GetFont clamps the result instead.
				if (!GetFlag(UseFlags.SizeFactor) || _sizeFactor != value)
				{
					_sizeFactor = value;
					SetFlag(UseFlags.SizeFactor, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets a size summand that woll be applied to the font size being modified.
		/// The default value is 0.0.
		/// </summary>
		/// <remarks><para>The size is only used if it is set.</para></remarks>
		public float SizeDelta
		{
			get { return _sizeDelta; }
			set
			{
				if (!GetFlag(UseFlags.SizeDelta) || _sizeDelta != value)
				{
					_sizeDelta = value;
					SetFlag(UseFlags.SizeDelta, true);
					NotifyChanged();
				}
			}
		}
		/// <summary>
		/// Gets a new font to use for the particular style font by modifying the specified base font.
		/// </summary>
		public Font GetFont(Font baseFont)
		{
			if (_specificFont != null)
				return _specificFont;
			// A specific font wins over every other setting and is returned as is.
			if (baseFont == null || (_useFlags == UseFlags.None))
				return baseFont;
			if (baseFont.Equals(_lastBaseFont))
				return _lastBaseResult;
			Font font;
			// The first base font goes into the single-entry fields; later ones go into the
			// dictionary.
			if (_lastBaseFont != null)
			{
				if (_fontCache == null)
					_fontCache = new Dictionary<Font, Font>();
				else if (_fontCache.TryGetValue(baseFont, out font))
					return font;
			}
			FontFamily  fontFamily;
			if (GetFlag(UseFlags.FamilyName))
				fontFamily = SearchFontFamily(_familyName);
			else
				fontFamily = baseFont.FontFamily;

			float       fontSize;
			// An explicit Size skips the factor, the delta and both clamps. Otherwise the order is
			// factor, delta, min, max. For example 9pt with factor 1.5 and delta -2 gives 11.5,
			// and a MaxSize of 11 cuts it to 11.
			if (GetFlag(UseFlags.Size))
				fontSize = _size;
			else
			{
				fontSize = baseFont.SizeInPoints;
				if (GetFlag(UseFlags.SizeFactor))
					fontSize *= _sizeFactor;
				if (GetFlag(UseFlags.SizeDelta))
					fontSize += _sizeDelta;
				// Max is applied after min, so if MinSize exceeds MaxSize the result is MaxSize.
				if (GetFlag(UseFlags.MinSize))
				{
					if (fontSize < _minSize)
						fontSize = _minSize;
				}
				else if (fontSize < 0.1f)
					fontSize = 0.1f;
				if (GetFlag(UseFlags.MaxSize))
				{
					if (fontSize > _maxSize)
						fontSize = _maxSize;
				}
				else if (fontSize > 1000.0f)
					fontSize = 1000.0f;
			}

			// Only flagged style bits replace the base font's bits; the rest are kept.
			FontStyle   fontStyle = baseFont.Style;
			if (GetFlag(UseFlags.Bold))
			{
				fontStyle &= ~FontStyle.Bold;
				fontStyle |= _style & FontStyle.Bold;
			}
			if (GetFlag(UseFlags.Italic))
			{
				fontStyle &= ~FontStyle.Italic;
				fontStyle |= _style & FontStyle.Italic;
			}
			if (GetFlag(UseFlags.Strikeout))
			{
				fontStyle &= ~FontStyle.Strikeout;
				fontStyle |= _style & FontStyle.Strikeout;
			}
			if (GetFlag(UseFlags.Underline))
			{
				fontStyle &= ~FontStyle.Underline;
				fontStyle |= _style & FontStyle.Underline;
			}
			// check style availability - style may not be available in some fonts
			if (!fontFamily.IsStyleAvailable(fontStyle))
				fontStyle = GetAvailableStyle(fontFamily, fontStyle);

			// The set owns these fonts, which are kept in its cache.
			font = new Font(fontFamily, fontSize, fontStyle, GraphicsUnit.Point, 1, false);

			if (_lastBaseFont != null)
				_fontCache.Add(baseFont, font);
			else
			{
				_lastBaseFont   = baseFont;
				_lastBaseResult = font;
			}
			return font;
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public methods
		/// <summary>
		/// Resets all delta setting to blank.
		/// </summary>
		public void Reset()
		{
			if (_useFlags != UseFlags.None)
			{
				// Cleared fonts are dropped without being disposed.
				ClearFontCache();
				_fontCache      = null;
				_useFlags       = UseFlags.None;
				_specificFont   = null;
				_familyName     = String.Empty;
				_style          = FontStyle.Regular;
				_size           = 9f;
				_minSize        = Single.NaN;
				_maxSize        = Single.NaN;
				_sizeFactor     = 1.0f;
				_sizeDelta      = 0;
				_ribbonStyle.NotifyStyleChanged();
			}
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** private methods
		private void SetFlag(UseFlags flag, bool value)
		{
			if (value)
				_useFlags |= flag;
			else
				_useFlags &=  ~flag;
		}

		private bool GetFlag(UseFlags flag)
		{
			return ((_useFlags & flag) == flag);
		}

		private void ClearFontCache()
		{
			if (_fontCache != null)
				_fontCache.Clear();
			_lastBaseFont   = null;
			_lastBaseResult = null;
		}
		// notify that the font is changed
		private void NotifyChanged()
		{
			// Any setting change makes every cached derived font stale.
			ClearFontCache();
			_ribbonStyle.NotifyStyleChanged();
		}
		// obtain an available font style
		private static FontStyle GetAvailableStyle(FontFamily ff, FontStyle fs)
		{
			// Strikeout and underline are kept while bold and italic are searched in this order:
			// plain, italic, bold, bold italic. Then all decorations are dropped and Regular,
			// Italic, Bold and BoldItalic are tried.
			fs &= ~(FontStyle.Bold | FontStyle.Italic);
			if (!ff.IsStyleAvailable(fs))
			{
				fs |= FontStyle.Italic;
				if (!ff.IsStyleAvailable(fs))
				{
					fs &= ~FontStyle.Italic;
					fs |= FontStyle.Bold;
					if (!ff.IsStyleAvailable(fs))
					{
						fs |= FontStyle.Italic;
						if (!ff.IsStyleAvailable(fs))
						{
							fs = FontStyle.Regular;
							if (!ff.IsStyleAvailable(fs))
							{
								fs = FontStyle.Italic;
								if (!ff.IsStyleAvailable(fs))
								{
									fs = FontStyle.Bold;
									if (!ff.IsStyleAvailable(fs))
										fs |= FontStyle.Italic;
								}
							}
						}
					}
				}
			}
			return fs;
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** private fields
		private static FontFamily[] _fontFamilies;
		#endregion
	}
}
