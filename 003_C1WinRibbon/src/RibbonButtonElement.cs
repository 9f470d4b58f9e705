/*
 * Implements the clickable part of a ribbon button. It forwards clicks to the parent XRibbonButton
 * and repeats the click while the button is held when RepeatDelay is nonzero. In repeat mode,
 * mouse down fires one click at once, records the start time and starts a WinForms Timer. Each
 * tick clicks again once the delay has passed and the element is still pressed, and mouse up or
 * lost capture disposes the timer. With RepeatDelay 0, the click fires on mouse up only if the
 * press began here and the pointer is still over the element, and only then are double clicks
 * passed on. Pressed and hot changes are mirrored onto the parent, and becoming hot clears hot on
 * sibling buttons.
 */
using C1.Framework;
using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class RibbonButtonElement : ButtonElement
	{
		/// <summary>
		/// Created lazily by StartTimer and disposed and nulled by StopTimer, so null means no
		/// repeat is running.
		/// </summary>
		private Timer _timer;
		private DateTime _start;
		/// <summary>
		/// In milliseconds; 0 turns off auto-repeat, so the click happens on mouse up instead of
		/// mouse down.
		/// </summary>
		private int _repeatDelay;
		private int _repeatInterval = 150;
		private bool _allowDoubleClick;
		/// <summary>
		/// True from an accepted left mouse down until left mouse up or lost capture; it gates both
		/// hover tracking in OnMouseMove and the click in OnMouseUp.
		/// </summary>
		private bool _mouseDownOccured;

		internal int RepeatDelay
		{
			get { return _repeatDelay; }
			set { _repeatDelay = value; }
		}

		internal int RepeatInterval
		{
			get { return _repeatInterval; }
			set
			{
				_repeatInterval = value;
				// A running timer takes the new period at once; otherwise StartTimer applies it
				// when it creates the next timer.
				if (_timer != null)
					_timer.Interval = _repeatInterval;
			}
		}

		protected override void OnClick()
		{
			((XRibbonButton)Parent).DoClick();
		}

		public override void OnDoubleClick(EventArgs e)
		{
			if (_allowDoubleClick && _repeatDelay == 0)
				((XRibbonButton)Parent).DoubleClickElement();
		}

		public override void OnMouseEnter(EventArgs e)
		{
			XRibbonButton p = (XRibbonButton)Parent;
			if (p.IsHostedInComboBox)
			{
				XRibbonComboBoxPane pane = (XRibbonComboBoxPane)p.GetParentOfType(typeof(XRibbonComboBoxPane));
				// Math.Abs also blocks when the stamp lies ahead of the clock, and returning early
				// skips base, so the element does not turn hot.
				if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.ForbidMouseEnterTime) < 1500000) // 150 ms
					return;
			}
			else if (p.HostDropDownForm is MenuPopupForm)
			{
				XRibbonMenuPane pane = (XRibbonMenuPane)p.GetParentOfType(typeof(XRibbonMenuPane));
				if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.ForbidMouseEnterTime) < 1500000) // 150 ms
					return;
			}
			else if (p.HostDropDownForm is GalleryPopupForm)
			{
				XRibbonGalleryPane pane = (XRibbonGalleryPane)p.GetParentOfType(typeof(XRibbonGalleryPane));
				if (pane != null && Math.Abs(DateTime.UtcNow.Ticks - pane.ForbidMouseEnterTime) < 1500000) // 150 ms
					return;
			}
			base.OnMouseEnter(e);
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				((XRibbonElement)Parent).PrepareRightClick(e);

			_allowDoubleClick = false;
			if (IsEnabled)
			{
				// The first condition applies when the active ribbon tab is changed when pressing the Left arrow key.
				if (IsHot || Parent.Parent is XRibbonWindowButtons)
				{
					IsHot = true;
					if (e.Button == MouseButtons.Left)
					{
						XRibbonButton p = (XRibbonButton)Parent;
						p.CheckFocus();

						// Example with RepeatDelay 400 and interval 150: one click on press; ticks
						// at 150 and 300 ms do nothing, the tick at 450 clicks, then every 150 ms
						// after that.
						if (_repeatDelay == 0)
							_allowDoubleClick = true;
						else
						{
							// This is necessary for MenuControl to work properly (the issue is caused by the KeyUp event being sent to every MenuPopupForm)
							p.DoClick();

							_start = DateTime.UtcNow;
							StartTimer();
						}
						_mouseDownOccured = true;
					}
					base.OnMouseDown(e);
				}
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_mouseDownOccured)
				IsHot = IsPressed = RibbonUtil.IsElementHot(this);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				StopTimer();
			if (!IsEnabled)
			{
				Element p = RibbonUtil.FindEnabledParent(this);
				if (p != null)
					p.IsHot = true;
			}
			else if (IsPressed && e.Button == MouseButtons.Left)
			{
				// Repeat mode already clicked on mouse down, so it must not click again on
				// release.
				if (_mouseDownOccured && _repeatDelay == 0 && RibbonUtil.IsElementHot(this))
					OnClick();
				IsPressed = false;
			}

			if (e.Button == MouseButtons.Left)
				_mouseDownOccured = false;
			else if (e.Button == MouseButtons.Right)
				((XRibbonElement)Parent).PerformRightClick(e);
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			// Losing capture cancels the repeat and the press without firing a click.
			StopTimer();
			IsPressed = false;
			_mouseDownOccured = false;
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			XRibbonButton p = (XRibbonButton)Parent;

			if (p != null)
			{
				// Compares with the old flags so the parent is updated and notified only on a real
				// change.
				if (IsPressed != ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
				{
					p.IsPressed = IsPressed;
					p.OnPressedChanged();
				}

				if (IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
				{
					p.IsHot = IsHot;
					p.OnHotChanged();

					// Keeps only one item hot among the parent's siblings: other buttons,
					// drop-down and split parts, and every button of a toggle group.
					if (IsHot)
					{
						foreach (Element el in p.Parent.Children)
						{
							if (el is XRibbonButton)
							{
								if (el != p)
									((XRibbonButton)el).Button.IsHot = false;
							}
							else if (el is XRibbonDropDownBase)
							{
								((XRibbonDropDownBase)el).DropDownButton.IsHot = false;
								if (el is XRibbonSplitButton)
									((XRibbonSplitButton)el).MainButton.IsHot = false;
							}
							else if (el is XRibbonToggleGroup)
							{
								foreach (XRibbonToggleButton button in ((XRibbonToggleGroup)el).Children)
									button.Button.IsHot = false;
							}
						}
					}
				}
			}
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// If the button is disabled or hidden while held, repeating stops for good.
			if (!IsEnabled || !IsVisible)
			{
				StopTimer();
				return;
			}
			if (IsPressed && DateTime.UtcNow.Subtract(_start).TotalMilliseconds > _repeatDelay)
				((XRibbonButton)Parent).DoClick();
		}

		private void StartTimer()
		{
			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Tick += new EventHandler(this._timer_Tick);
				_timer.Interval = _repeatInterval;
			}
			// Toggling Enabled restarts the countdown, so the first tick comes a full interval
			// after the press.
			_timer.Enabled = false;
			_timer.Enabled = true;
		}

		private void StopTimer()
		{
			if (_timer != null)
			{
				_timer.Enabled = false;
				_timer.Dispose();
				_timer = null;
			}
		}
	}
}
