/*
 * Holds one backstage tab's Text, KeyTip, Selected and Control values and mirrors them onto every
 * XBackstageViewTab in SyncElements, so all rendered copies of the tab stay alike. Each setter
 * pushes a value only when it differs from the stored one. Append copies the current state onto a
 * newly added element before passing it to the base class. The Select and Deselect delegates are
 * exposed through getter methods.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace C1.Win.Ribbon
{
	internal class SharedBackstageViewTab : SharedItem
	{
		private bool _selected;
		private Control _control;
		private string _text = string.Empty;
		private string _keyTip = string.Empty;

		internal SharedBackstageViewTab(XBackstageViewTab firstElement)
			: base(firstElement)
		{
		}

		internal override void Append(XRibbonElement newElement)
		{
			// State is applied before base.Append, so the element already matches its siblings
			// when it joins the synchronized set.
			XBackstageViewTab elm = (XBackstageViewTab)newElement;
			elm.Selected = _selected;
			elm.Text = _text;
			elm.KeyTip = _keyTip;
			elm.Control = _control;
			base.Append(newElement);
		}

		internal string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
					foreach (XRibbonElement element in this.SyncElements)
						((XBackstageViewTab)element).Text = value;
				}
			}
		}

		internal string KeyTip
		{
			get
			{
				return _keyTip;
			}
			set
			{
				// Key tips are stored upper-cased in the current culture and null becomes empty,
				// so setting "f" after "F" pushes nothing.
				if (value != null)
					value = value.ToUpper(CultureInfo.CurrentCulture);
				else
					value = string.Empty;
				if (_keyTip != value)
				{
					_keyTip = value;
					foreach (XRibbonElement element in this.SyncElements)
						((XBackstageViewTab)element).KeyTip = value;
				}
			}
		}

		internal bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				if (_selected != value)
				{
					_selected = value;
					foreach (XRibbonElement element in this.SyncElements)
						((XBackstageViewTab)element).Selected = value;
				}
			}
		}

		internal Control Control
		{
			get
			{
				return _control;
			}
			set
			{
				if (_control != value)
				{
					_control = value;
					foreach (XRibbonElement element in this.SyncElements)
						((XBackstageViewTab)element).Control = _control;
				}
			}
		}

		// Events

		internal event EventHandler Select;
		/// <summary>
		/// Returns the current delegate, which is null when no handler is attached.
		/// </summary>
		internal EventHandler GetSelectHandler()
		{
			return this.Select;
		}

		internal event EventHandler Deselect;
		internal EventHandler GetDeselectHandler()
		{
			return this.Deselect;
		}
	}
}
