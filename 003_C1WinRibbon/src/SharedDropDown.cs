using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Holds the settings and event handlers shared by every on-screen copy of one drop-down item
	/// (key tip, alignment of the drop-down, DropDown and DropDownClosed); each setter stores the
	/// value and pushes it to all copies, and Append seeds a new copy with the stored values.
	/// </summary>
	internal class SharedDropDown : SharedItem
	{
		private string _keyTip = string.Empty;
		private DropDownAlignment _dropDownAlign;

		internal event EventHandler DropDown;
		internal event EventHandler DropDownClosed;

		internal SharedDropDown(XRibbonDropDownBase firstElement)
			: base(firstElement)
		{
		}

		internal override void Append(XRibbonElement newElement)
		{
			XRibbonDropDownBase dropDown = (XRibbonDropDownBase)newElement;
			dropDown.KeyTip = _keyTip;
			dropDown.DropDownAlign = _dropDownAlign;
			base.Append(newElement);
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
					foreach (XRibbonDropDownBase item in SyncElements)
						item.KeyTip = value;
				}
			}
		}

		internal DropDownAlignment DropDownAlign
		{
			get { return _dropDownAlign; }
			set
			{
				if (_dropDownAlign != value)
				{
					_dropDownAlign = value;
					foreach (XRibbonDropDownBase item in SyncElements)
						item.DropDownAlign = value;
				}
			}
		}

		/// <summary>
		/// The getters return the combined delegate or null when nothing is subscribed.
		/// </summary>
		internal EventHandler GetDropDownHandler()
		{
			return DropDown;
		}

		internal EventHandler GetDropDownClosedHandler()
		{
			return DropDownClosed;
		}
	}
}
