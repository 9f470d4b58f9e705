using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// <para>Represents an entry in a color palette.</para>
	/// </summary>
	public class RibbonColorPaletteEntry
	{
		RibbonColorPalette _palette;

		Color _color;

		string _colorName;

		string _description;

		#region constructors
		
		/// <summary>
		/// A named colour keeps its name; any other colour gets an empty name, never null.
		/// </summary>
		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color)
		{
			_palette = palette;
			_color = color;
			// IsNamedColor is false for colours built from ARGB values, even when those values
			// equal a known colour.
			if (color.IsNamedColor)
				_colorName = color.Name;
			else
				_colorName = String.Empty;
			_description = String.Empty;
		}

		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName) : this(palette, color, colorName, String.Empty)
		{ }

		internal RibbonColorPaletteEntry(RibbonColorPalette palette, Color color, string colorName, string description)
		{
			_palette = palette;
			_color = color;
			_colorName = colorName;
			_description = description;
		}
		#endregion

		#region properties

		/// <summary>
		/// <para>Gets the <see cref="RibbonColorPalette">RibbonColorPalette</see> object this entry belongs to.</para>
		/// </summary>
		public RibbonColorPalette Palette
		{
			get { return _palette; }
		}

		/// <summary>
		/// <para>Gets the actual color.</para>
		/// </summary>
		public Color Color
		{
			get { return _color; }
		}

		/// <summary>
		/// <para>Gets the name of the color.</para>
		/// <para>If not specified in the <see cref="SetColor(Color, string)">SetColor</see> method, the name of the color will be its default name.</para>
		/// </summary>
		public string ColorName
		{
			get { return _colorName; }
		}

		/// <summary>
		/// <para>Gets or sets a text associated with the palette entry.</para>
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		#endregion

		#region methods

		/// <summary>
		/// <para>Sets the value of the entry.</para>
		/// <para>If the color is a named color, the name of the color will be set accordingly.</para>
		/// </summary>
		/// <param name="color">The new color.</param>
		public void SetColor(Color color)
		{
			_color = color;
			if (color.IsNamedColor)
				_colorName = color.Name;
			else
				_colorName = String.Empty;
		}

		/// <summary>
		/// <para>Sets the value of the entry.</para>
		/// </summary>
		/// <param name="color">The new color.</param>
		/// <param name="colorName">Name of the color.</param>
		public void SetColor(Color color, string colorName)
		{
			// The name is stored exactly as given, with no check against the colour, and it can be
			// null.
			_color = color;
			_colorName = colorName;
		}

		#endregion

	} // class RibbonColorPaletteEntry
}
