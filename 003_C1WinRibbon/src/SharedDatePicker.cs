using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Holds the settings, the value and the event handlers shared by every on-screen copy of one
	/// date picker; each setter stores the value and pushes it to all copies, and Append seeds a
	/// new copy with the stored values.
	/// </summary>
	internal class SharedDatePicker : SharedDropDown
	{
		private string _label = string.Empty;
		private int _labelWidth = -1;
		private int _gapBeforeTextArea;
		private int _textAreaWidth = 80;
		private string _cueBanner = string.Empty;
		private HorizontalAlignment _textAlign;
		private ContextMenuStrip _contextMenuStrip;
		private bool _readOnly;
		/// <summary>
		/// The value starts out null, so a new copy shows an empty box until a value is set.
		/// </summary>
		private bool _valueIsNull = true;
		private DateTime _value = DateTime.Today;
		private string _format = string.Empty;
		private bool _showToday = true;

		internal event EventHandler GotFocus;
		internal event EventHandler LostFocus;
		internal event KeyEventHandler KeyDown;
		internal event KeyPressEventHandler KeyPress;
		internal event KeyEventHandler KeyUp;
		internal event EventHandler TextChanged;
		internal event EventHandler ChangeCommitted;
		internal event EventHandler ChangeCanceled;
		internal event EventHandler ValueChanged;
		internal event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateFormat;
		internal event EventHandler FormatChanged;

		internal SharedDatePicker(XRibbonDatePicker firstElement)
			: base(firstElement)
		{
		}

		internal override void Append(XRibbonElement newElement)
		{
			XRibbonDatePicker item = (XRibbonDatePicker)newElement;
			item.Label = _label;
			item.LabelWidth = ScaledLabelWidth;
			item.GapBeforeTextArea = _gapBeforeTextArea;
			item.TextAreaWidth = _textAreaWidth;
			item.CueBanner = _cueBanner;
			item.TextAlign = _textAlign;
			item.ReadOnly = _readOnly;
			item.TextBox.ContextMenuStrip = _contextMenuStrip;
			// TextUpdating marks filling in the text as an internal update, not as typing.
			item.TextUpdating = true;
			item.UpdateValue(_value, _valueIsNull);
			item.TextUpdating = false;
			item.Format = _format;
			item.ShowToday = _showToday;
			base.Append(newElement);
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
					foreach (XRibbonDatePicker item in SyncElements)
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
				if (value < 0)
					value = -1;
				if (_labelWidth != value)
				{
					_labelWidth = value;
					foreach (XRibbonDatePicker item in SyncElements)
						item.LabelWidth = ScaledLabelWidth;
				}
			}
		}

		private int ScaledLabelWidth
		{
			get { return _labelWidth <= 0 ? _labelWidth : Util.Scale(_labelWidth); }
		}

		/// <summary>Allowed range 0 to 80.</summary>
		internal int GapBeforeTextArea
		{
			get { return _gapBeforeTextArea; }
			set
			{
				if (_gapBeforeTextArea != value)
				{
					if (value < 0)
						Util.ConstraintGE("RibbonDatePicker.GapBeforeTextArea", value, 0);
					if (value > 80)
						Util.ConstraintLE("RibbonDatePicker.GapBeforeTextArea", value, 80);
					_gapBeforeTextArea = value;
					foreach (XRibbonDatePicker item in SyncElements)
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
					if (value < 1)
						Util.ConstraintGE("RibbonDatePicker.TextAreaWidth", value, 1);
					if (value > 2000)
						Util.ConstraintLE("RibbonDatePicker.TextAreaWidth", value, 2000);
					_textAreaWidth = value;
					foreach (XRibbonDatePicker item in SyncElements)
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
					foreach (XRibbonDatePicker item in SyncElements)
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
					foreach (XRibbonDatePicker item in SyncElements)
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
					foreach (XRibbonDatePicker item in SyncElements)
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
					foreach (XRibbonDatePicker item in SyncElements)
						item.TextBox.ContextMenuStrip = value;
				}
			}
		}

		/// <summary>Copies the text typed in one copy into the others.</summary>
		internal void SetInnerText(XRibbonDatePicker xPicker)
		{
			string text = xPicker.TextBox.Text;
			foreach (XRibbonDatePicker item in SyncElements)
			{
				// The picker that fired keeps its text box, so it does not lose the focus.
				if (item != xPicker)
				{
					bool oldTextChange = item.InternalTextChange;
					item.InternalTextChange = true;
					item.TextBox.Text = text;
					item.InternalTextChange = oldTextChange;
				}
			}
		}

		/// <summary>Setting a value clears the null flag and updates every copy.</summary>
		internal DateTime Value
		{
			get { return _value; }
			set
			{
				_valueIsNull = false;
				_value = value;
				foreach (XRibbonDatePicker item in SyncElements)
					item.Value = value;
			}
		}

		internal bool ResetValue()
		{
			bool result = false;
			foreach (XRibbonDatePicker item in SyncElements)
				result |= item.ResetValue();
			return result;
		}

		/// <summary>
		/// True empties every copy and keeps the stored date; false shows the stored date again
		/// (today's when it was null).
		/// </summary>
		internal bool ValueIsNull
		{
			get { return _valueIsNull; }
			set
			{
				if (value)
				{
					_valueIsNull = true;
					foreach (XRibbonDatePicker item in SyncElements)
						item.ValueIsNull = true;
				}
				else
				{
					if (_valueIsNull)
					{
						_valueIsNull = false;
						_value = DateTime.Today;
					}
					foreach (XRibbonDatePicker item in SyncElements)
						item.Value = _value;
				}
			}
		}

		internal string Format
		{
			get { return _format; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_format != value)
				{
					_format = value;
					foreach (XRibbonDatePicker item in SyncElements)
						item.Format = value;
				}
			}
		}

		internal bool ShowToday
		{
			get { return _showToday; }
			set
			{
				if (_showToday != value)
				{
					_showToday = value;
					foreach (XRibbonDatePicker item in SyncElements)
						item.ShowToday = value;
				}
			}
		}

		/// <summary>
		/// The getters return the combined delegate or null when nothing is subscribed.
		/// </summary>
		internal EventHandler GetGotFocusHandler()
		{
			return GotFocus;
		}

		internal EventHandler GetLostFocusHandler()
		{
			return LostFocus;
		}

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

		internal EventHandler GetValueChangedHandler()
		{
			return ValueChanged;
		}

		internal EventHandler<PrepareDateTimeFormatEventArgs> GetPrepareDateFormatHandler()
		{
			return PrepareDateFormat;
		}

		internal EventHandler GetFormatChangedHandler()
		{
			return FormatChanged;
		}
	}
}
