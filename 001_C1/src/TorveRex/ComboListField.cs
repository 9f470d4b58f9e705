/*
 * Combo boxes and list boxes keep their choices in a string list and store a selection as a
 * one-based item index. Text and DefaultText convert between that index and the item text in both
 * directions. Combo boxes add the combo, edit and sort flags. List boxes toggle multi-select and
 * work out how far the list must scroll for the selected item to show within a height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.TorveRex
{
	internal abstract class PdfComboListBase : PdfTextFieldBase
	{
		internal Color _selectedColor;
		internal List<string> _list;

		protected PdfComboListBase()
		{
			_selectedColor = Color.FromArgb(255, 50, 154, 255);
			_list = new List<string>();
		}

		#region Public properties
		/// <summary>
		/// Gets items collection (both PdfComboBox and PdfListBox are supported).
		/// </summary>
		public List<string> Items
		{
			get { return _list; }
		}
		/// <summary>
		/// Gets or sets a color of text and background if the text is selected
		/// (both PdfComboBox and PdfListBox are supported).
		/// </summary>
		public Color SelectedColor
		{
			get { return _selectedColor; }
			internal set { _selectedColor = value; }
		}

		public override object DefaultValue
		{
			get
			{
				// With no explicit default and at least one item, the first item (index 1) is the
				// default. With an empty list the default is null.
				if (base.DefaultValue == null)
				{
					if (_list.Count > 0)
						return 1;

					return null;
				}

				return base.DefaultValue;
			}
			set
			{
				base.DefaultValue = value;
			}
		}
		public override string Text
		{
			get
			{
				return GetTextForValue(Value);
			}
			set
			{
				Value = GetValueForText(value);
			}
		}
		public override string DefaultText
		{
			get
			{
				return GetTextForValue(DefaultValue);
			}
			set
			{
				DefaultValue = GetValueForText(value);
			}
		}
		#endregion

		internal string GetTextForValue(object value)
		{
			if (value == null)
				return string.Empty;

			string result = value.ToString();
			int index;
			// With three items, a value of 2 gives the second item's text. Values such as 0, 4 or
			// non-numeric ones give the value's own string.
			if (int.TryParse(value.ToString(), out index) && index > 0 && index <= _list.Count)
				return _list[index - 1];

			return result;
		}

		internal object GetValueForText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;

			int index;
			// In-range numeric text is read as an index before any item lookup. With items "2" and
			// "x", the text "2" yields index 2, which is item "x".
			if (int.TryParse(text, out index) && index > 0 && index <= _list.Count)
				return index;

			// Unmatched text yields null, so the Value getter then falls back to DefaultValue.
			index = _list.IndexOf(text);
			if (index != -1)
				return 1 + index;

			return null;
		}
	}

	internal class PdfComboBox : PdfComboListBase
	{
		/// <summary>
		/// Initializes a new instance of the PdfComboBox class.
		/// </summary>
		public PdfComboBox()
		{
			_options |= PdfAcrofieldFlags.Combo | PdfAcrofieldFlags.Edit | PdfAcrofieldFlags.Sort;
		}

		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.Combo; }
		}
	}

	internal class PdfListBox : PdfComboListBase
	{
		/// <summary>
		/// Initializes a new instance of the PdfListBox class.
		/// </summary>
		public PdfListBox()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether acro form list should allow multi selection.
		/// </summary>
		public bool IsMultiselect
		{
			get { return (_options & PdfAcrofieldFlags.Multiselect) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.Multiselect;
				else
					_options &= ~PdfAcrofieldFlags.Multiselect;
			}
		}

		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.List; }
		}

		internal int GetFirstIndex(TorveRexDocument doc, double height)
		{
			int selectedIndex;
			float lineSpacing;
			return GetFirstIndex(doc, height, out selectedIndex, out lineSpacing);
		}
		internal int GetFirstIndex(TorveRexDocument doc, double height, out int selectedIndex, out float lineSpacing)
		{
			selectedIndex = -1;

			// The border width is clamped to at least 1 before halving. Line pitch is this
			// half-width plus the font's line spacing. The usable height loses an inset of
			// half-width plus 1 at the top and at the bottom.
			float halfBorderWidth = System.Math.Max(1, (float)BorderWidth) / 2;
			lineSpacing = halfBorderWidth + doc.GetLineSpacing(Font);
			float offset = halfBorderWidth + 1;
			height -= 2 * offset;

			for (int i = 0; i < _list.Count; i++)
			{
				string text = _list[i];
				if (text == null)
					text = string.Empty;

				bool isSelected = false;
				if (!string.IsNullOrEmpty(Text) && Text.Equals(text))
					isSelected = true;

				if (isSelected)
				{
					float selectedItemBottom = (i + 1) * lineSpacing;
					selectedIndex = i;
					// If the line spacing is 10, the inset height is 25 and item 4 is selected,
					// its bottom is 50. Then (50-25)/10+0.5 = 3, so the first visible index is 3.
					if (height < selectedItemBottom)
						return (int)System.Math.Round((selectedItemBottom - height) / lineSpacing + 0.5);
				}
			}

			// Zero means no scrolling is needed: either no item matches Text, or every matching
			// item fits.
			return 0;
		}
	}
}
