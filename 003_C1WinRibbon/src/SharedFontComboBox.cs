using System;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The shared state of a font combo box: the combo box settings plus whether the font names
	/// are drawn in their own fonts, and the ShouldDrawFont handlers.
	/// </summary>
	internal class SharedFontComboBox : SharedComboBox
	{
		private bool _previewFonts = true;

		internal event EventHandler<ShouldDrawFontEventArgs> ShouldDrawFont;

		internal SharedFontComboBox(XRibbonComboBox firstElement)
			: base(firstElement)
		{
		}

		/// <summary>
		/// Whether the drop-down list draws each font name in its font. The copies read it when
		/// their items are measured and drawn, so a change marks them for a new layout.
		/// </summary>
		internal bool PreviewFonts
		{
			get { return _previewFonts; }
			set
			{
				if (_previewFonts != value)
				{
					_previewFonts = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.ItemsRefreshed = false;
				}
			}
		}

		internal EventHandler<ShouldDrawFontEventArgs> GetShouldDrawFontHandler()
		{
			return ShouldDrawFont;
		}
	}
}
