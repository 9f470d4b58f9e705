using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Holds the settings and event handlers shared by every on-screen copy of one button (its
	/// copy in a group, in the QAT, in a menu); each setter stores the value and pushes it to all
	/// copies, and Append seeds a new copy with the stored values.
	/// </summary>
	internal class SharedButton : SharedItem
	{
		private string _text = string.Empty;
		private string _keyTip = string.Empty;
		private Keys _shortcutKeys;
		private string _shortcutKeyDisplayString = string.Empty;
		private int _repeatPressDelay;
		private int _repeatPressInterval = 150;
		private bool _ownerDraw;

		internal event EventHandler Click;
		internal event EventHandler DoubleClick;
		internal event EventHandler<MeasureItemEventArgs> MeasureItem;
		internal event EventHandler<DrawItemEventArgs> DrawItem;

		internal SharedButton(XRibbonButton firstElement)
			: base(firstElement)
		{
		}

		internal override void Append(XRibbonElement newElement)
		{
			XRibbonButton button = (XRibbonButton)newElement;
			button.Text = _text;
			button.KeyTip = _keyTip;
			button.ShortcutKeys = _shortcutKeys;
			button.ShortcutKeyDisplayString = _shortcutKeyDisplayString;
			button.RepeatPressDelay = _repeatPressDelay;
			button.RepeatPressInterval = _repeatPressInterval;
			button.SetOwnerDraw(_ownerDraw);
			base.Append(newElement);
		}

		internal string Text
		{
			get { return _text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_text != value)
				{
					_text = value;
					foreach (XRibbonButton button in SyncElements)
						button.Text = value;
				}
			}
		}

		/// <summary>
		/// Key tips are kept upper case in the current culture; null is stored as an empty string.
		/// </summary>
		internal string KeyTip
		{
			get { return _keyTip; }
			set
			{
				value = value == null ? string.Empty : value.ToUpper(CultureInfo.CurrentCulture);
				if (_keyTip != value)
				{
					_keyTip = value;
					foreach (XRibbonButton button in SyncElements)
						button.KeyTip = value;
				}
			}
		}

		internal Keys ShortcutKeys
		{
			get { return _shortcutKeys; }
			set
			{
				if (_shortcutKeys != value)
				{
					_shortcutKeys = value;
					foreach (XRibbonButton button in SyncElements)
						button.ShortcutKeys = value;
				}
			}
		}

		internal string ShortcutKeyDisplayString
		{
			get { return _shortcutKeyDisplayString; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_shortcutKeyDisplayString != value)
				{
					_shortcutKeyDisplayString = value;
					foreach (XRibbonButton button in SyncElements)
						button.ShortcutKeyDisplayString = value;
				}
			}
		}

		internal int RepeatPressDelay
		{
			get { return _repeatPressDelay; }
			set
			{
				_repeatPressDelay = value;
				foreach (XRibbonButton button in SyncElements)
					button.RepeatPressDelay = value;
			}
		}

		internal int RepeatPressInterval
		{
			get { return _repeatPressInterval; }
			set
			{
				_repeatPressInterval = value;
				foreach (XRibbonButton button in SyncElements)
					button.RepeatPressInterval = value;
			}
		}

		internal bool OwnerDraw
		{
			get { return _ownerDraw; }
			set
			{
				if (_ownerDraw != value)
				{
					_ownerDraw = value;
					foreach (XRibbonButton button in SyncElements)
						button.SetOwnerDraw(value);
				}
			}
		}

		/// <summary>
		/// The getters return the combined delegate or null when nothing is subscribed.
		/// </summary>
		internal EventHandler GetClickHandler()
		{
			return Click;
		}

		internal EventHandler GetDoubleClickHandler()
		{
			return DoubleClick;
		}

		internal EventHandler<MeasureItemEventArgs> GetMeasureItemHandler()
		{
			return MeasureItem;
		}

		internal EventHandler<DrawItemEventArgs> GetDrawItemHandler()
		{
			return DrawItem;
		}
	}
}
