/*
 * Keeps one combo box's settings, edit text, selection and subscribers in one place for all of its
 * on-screen copies. Each setter normalizes the value, stores it and writes it to every element in
 * SyncElements, in most cases only when it differs from the stored one. Append fills a new copy
 * from the stored fields before passing it on to SharedDropDown.Append, which adds the key tip and
 * drop-down alignment. When one copy reports a new selected or highlighted index, the Update
 * methods store it and mirror it to the other copies. The getters let copies fetch the combined
 * subscribers of each event.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Holds the settings, the selection and the event handlers shared by every on-screen copy of
	/// one combo box; each setter stores the value and pushes it to all copies, and Append seeds a
	/// new copy with the stored values.
	/// </summary>
	internal class SharedComboBox : SharedDropDown
	{
		private string _label = string.Empty;
		/// <summary>
		/// -1 is the stored form of every negative width, meaning no fixed width; 0 is kept as
		/// given.
		/// </summary>
		private int _labelWidth = -1;
		private int _gapBeforeTextArea;
		/// <summary>
		/// The default lies inside the 1 to 2000 range that TextAreaWidth checks.
		/// </summary>
		private int _textAreaWidth = 80;
		private string _cueBanner = string.Empty;
		private HorizontalAlignment _textAlign;
		private ContextMenuStrip _contextMenuStrip;
		private bool _readOnly;
		private string _text = string.Empty;
		private RibbonComboBoxStyle _dropDownStyle = RibbonComboBoxStyle.DropDown;
		private ComboBoxAutoCompleteMode _autoCompleteMode = ComboBoxAutoCompleteMode.Append;
		private int _maxLength = 250;
		private int _maxDropDownItems = 8;
		private bool _gripHandleVisible;
		/// <summary>
		/// -1 means no item is selected.
		/// </summary>
		private int _selectedIndex = -1;
		private int _highlightedIndex = -1;

		internal event EventHandler SelectedIndexChanged;
		internal event EventHandler HighlightedIndexChanged;
		internal event EventHandler GotFocus;
		internal event EventHandler LostFocus;
		internal event KeyEventHandler KeyDown;
		internal event KeyPressEventHandler KeyPress;
		internal event KeyEventHandler KeyUp;
		internal event EventHandler TextChanged;
		internal event EventHandler ChangeCommitted;
		internal event EventHandler ChangeCanceled;

		internal SharedComboBox(XRibbonComboBox firstElement)
			: base(firstElement)
		{
		}

		/// <summary>
		/// The new copy gets the label width already scaled, while the gap and text area width go
		/// over unscaled, as the setters below also do.
		/// </summary>
		internal override void Append(XRibbonElement newElement)
		{
			XRibbonComboBox item = (XRibbonComboBox)newElement;
			item.Label = _label;
			item.LabelWidth = ScaledLabelWidth;
			item.GapBeforeTextArea = _gapBeforeTextArea;
			item.TextAreaWidth = _textAreaWidth;
			item.CueBanner = _cueBanner;
			item.TextAlign = _textAlign;
			item.ReadOnly = _readOnly;
			// The context menu and the maximum length belong to the copy's inner TextBox, not to
			// the copy itself.
			item.TextBox.ContextMenuStrip = _contextMenuStrip;
			item.DropDownStyle = _dropDownStyle;
			item.AutoCompleteMode = _autoCompleteMode;
			item.TextBox.MaxLength = _maxLength;
			item.MaxDropDownItems = _maxDropDownItems;
			item.GripHandleVisible = _gripHandleVisible;
			// The text goes in through the same internal path the Text setter uses, not through
			// the copy's Text property.
			item.SetTextInternally(_text);
			base.Append(newElement);
		}

		/// <summary>
		/// The text of the edit part. Copies whose text differs get it without raising their own
		/// change handling.
		/// </summary>
		internal string Text
		{
			get { return _text; }
			set
			{
				if (value == null)
					value = string.Empty;
				// Unlike the other setters, the value is stored even when unchanged, and only the
				// copies whose own text differs are touched: if one copy already shows "abc" and
				// the setter gets "abc", just the others are updated.
				_text = value;
				foreach (XRibbonComboBox item in SyncElements)
					if (item.Text != value)
						item.SetTextInternally(value);
			}
		}

		internal string Label
		{
			get { return _label; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_label != value)
				{
					_label = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.Label = value;
				}
			}
		}

		/// <summary>
		/// Any negative width is stored as -1 (no fixed width); the copies get the width scaled.
		/// </summary>
		internal int LabelWidth
		{
			get { return _labelWidth; }
			set
			{
				// For example, -5 becomes -1, so every negative input compares equal to the stored
				// -1 and causes no second update.
				if (value < 0)
					value = -1;
				if (_labelWidth != value)
				{
					_labelWidth = value;
					// Each copy gets ScaledLabelWidth rather than the raw value.
					foreach (XRibbonComboBox item in SyncElements)
						item.LabelWidth = ScaledLabelWidth;
				}
			}
		}

		private int ScaledLabelWidth
		{
			// 0 and -1 pass through unchanged; only a positive width goes through Util.Scale.
			get { return _labelWidth <= 0 ? _labelWidth : Util.Scale(_labelWidth); }
		}

		/// <summary>Allowed range 0 to 80.</summary>
		internal int GapBeforeTextArea
		{
			get { return _gapBeforeTextArea; }
			set
			{
				// An unchanged value skips the range checks too, so the default 0 is never checked
				// here.
				if (_gapBeforeTextArea != value)
				{
					// The range helpers are called before the field is written, so they run before
					// any copy sees the new value.
					if (value < 0)
						Util.ConstraintGE("RibbonComboBox.GapBeforeTextArea", value, 0);
					if (value > 80)
						Util.ConstraintLE("RibbonComboBox.GapBeforeTextArea", value, 80);
					_gapBeforeTextArea = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.GapBeforeTextArea = value;
				}
			}
		}

		/// <summary>Allowed range 1 to 2000.</summary>
		internal int TextAreaWidth
		{
			get { return _textAreaWidth; }
			set
			{
				if (_textAreaWidth != value)
				{
					// Same pattern as GapBeforeTextArea, with the bounds 1 and 2000.
					if (value < 1)
						Util.ConstraintGE("RibbonComboBox.TextAreaWidth", value, 1);
					if (value > 2000)
						Util.ConstraintLE("RibbonComboBox.TextAreaWidth", value, 2000);
					_textAreaWidth = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.TextAreaWidth = value;
				}
			}
		}

		internal string CueBanner
		{
			get { return _cueBanner; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_cueBanner != value)
				{
					_cueBanner = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.CueBanner = value;
				}
			}
		}

		internal HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.TextAlign = value;
				}
			}
		}

		internal bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.ReadOnly = value;
				}
			}
		}

		internal ContextMenuStrip ContextMenuStrip
		{
			get { return _contextMenuStrip; }
			set
			{
				if (_contextMenuStrip != value)
				{
					_contextMenuStrip = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.TextBox.ContextMenuStrip = value;
				}
			}
		}

		internal RibbonComboBoxStyle DropDownStyle
		{
			get { return _dropDownStyle; }
			set
			{
				if (_dropDownStyle != value)
				{
					_dropDownStyle = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.DropDownStyle = value;
				}
			}
		}

		internal ComboBoxAutoCompleteMode AutoCompleteMode
		{
			get { return _autoCompleteMode; }
			set
			{
				if (_autoCompleteMode != value)
				{
					_autoCompleteMode = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.AutoCompleteMode = value;
				}
			}
		}

		internal int MaxLength
		{
			get { return _maxLength; }
			set
			{
				if (_maxLength != value)
				{
					_maxLength = value;
					// Like the context menu, the limit is applied to each copy's inner TextBox.
					foreach (XRibbonComboBox item in SyncElements)
						item.TextBox.MaxLength = value;
				}
			}
		}

		internal int MaxDropDownItems
		{
			get { return _maxDropDownItems; }
			set
			{
				if (_maxDropDownItems != value)
				{
					_maxDropDownItems = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.MaxDropDownItems = value;
				}
			}
		}

		internal bool GripHandleVisible
		{
			get { return _gripHandleVisible; }
			set
			{
				if (_gripHandleVisible != value)
				{
					_gripHandleVisible = value;
					foreach (XRibbonComboBox item in SyncElements)
						item.GripHandleVisible = value;
				}
			}
		}

		/// <summary>The index of the selected item (-1: none), as the copies last reported it.</summary>
		internal int SelectedIndex
		{
			get { return _selectedIndex; }
			// Setting this only stores the index; it does not reach the copies, unlike
			// UpdateSelectedIndex.
			set { _selectedIndex = value; }
		}

		/// <summary>A copy selected another item: the other copies select the same one.</summary>
		internal void UpdateSelectedIndex(int index, XRibbonComboBox source)
		{
			_selectedIndex = index;
			// The source copy is skipped because it already shows the index: with three copies, if
			// B selects item 2, only A and C get SetSelectedIndex(2).
			foreach (XRibbonComboBox item in SyncElements)
				if (item != source)
					item.SetSelectedIndex(index);
		}

		/// <summary>A copy highlighted another item: the other copies highlight the same one.</summary>
		internal void UpdateHighlightedIndex(int index, XRibbonComboBox source)
		{
			_highlightedIndex = index;
			// As with the selection, the source copy is skipped and every other copy gets
			// SetHighlightedIndex(index).
			foreach (XRibbonComboBox item in SyncElements)
				if (item != source)
					item.SetHighlightedIndex(index);
		}

		/// <summary>
		/// The getters return the combined delegate or null when nothing is subscribed.
		/// </summary>
		internal EventHandler GetSelectedIndexChangedHandler()
		{
			return SelectedIndexChanged;
		}

		internal EventHandler GetHighlightedIndexChangedHandler()
		{
			return HighlightedIndexChanged;
		}

		internal EventHandler GetGotFocusHandler()
		{
			return GotFocus;
		}

		internal EventHandler GetLostFocusHandler()
		{
			return LostFocus;
		}

		/// <summary>
		/// KeyDown and KeyUp share the KeyEventHandler type but are separate events with separate
		/// getters.
		/// </summary>
		internal KeyEventHandler GetKeyDownHandler()
		{
			return KeyDown;
		}

		internal KeyPressEventHandler GetKeyPressHandler()
		{
			return KeyPress;
		}

		internal KeyEventHandler GetKeyUpHandler()
		{
			return KeyUp;
		}

		internal EventHandler GetTextChangedHandler()
		{
			return TextChanged;
		}

		internal EventHandler GetChangeCommittedHandler()
		{
			return ChangeCommitted;
		}

		internal EventHandler GetChangeCanceledHandler()
		{
			return ChangeCanceled;
		}
	}
}
