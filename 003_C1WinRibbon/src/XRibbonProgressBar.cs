using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// XRibbonProgressBar.
	/// </summary>
	internal class XRibbonProgressBar : XRibbonElement
	{
		/// <summary>
		/// Inner bar element that does the actual drawing; range and value properties pass straight
		/// through to it, so it must exist before they are used.
		/// </summary>
		private ProgressBarElement _progressBar;

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ribbonItem">RibbonProgressBar.</param>
		internal XRibbonProgressBar(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
		}

		#endregion

		#region Overides

		/// <summary>
		/// Initializes.
		/// </summary>
		protected override void Initialize()
		{
			// Base initialization runs first so the Children collection is ready before the inner
			// bar is added.
			base.Initialize();

			_progressBar = new ProgressBarElement();
			// Hit testing on the inner bar lets pointer events reach it instead of passing
			// through.
			_progressBar.HitTestable = true;
			Children.Add(_progressBar);
		}

		#region Accessibility

		/// <summary>
		/// Gets accessible role.
		/// </summary>
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ProgressBar; }
		}

		/// <summary>
		/// Gets or sets accessible value.
		/// </summary>
		protected override string AccValue
		{
			// Reports the current value as plain digits for accessibility tools.
			get { return Value.ToString(); }
			set
			{
				int i;
				// Text that does not parse as an integer is ignored and the value stays unchanged.
				if (Int32.TryParse(value, out i))
				{
					Value = i;
				}
			}
		}
		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Gets or sets minimum.
		/// </summary>
		public int Minimum
		{
			get { return _progressBar.Minimum; }
			set { _progressBar.Minimum = value; }
		}

		/// <summary>
		/// Gets or sets maxiumum.
		/// </summary>
		public int Maximum
		{
			get { return _progressBar.Maximum; }
			set { _progressBar.Maximum = value; }
		}

		/// <summary>
		/// Gets or sets current state. (Indeterminate).
		/// </summary>
		public int Value
		{
			get { return _progressBar.Value; }
			set { _progressBar.Value = value; }
		}

		/// <summary>
		/// Gets or sets Bar height, except the round corner.
		/// </summary>
		internal int BarHeight
		{
			get
			{
				return _progressBar.Height;
			}
			set
			{
				_progressBar.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets when in menu, the width of bar. When in StatusBar, Pragram will set up the StatusBarElement element.
		/// </summary>
		internal int BarWidth
		{
			get
			{
				return _progressBar.Width;
			}
			set
			{
				_progressBar.Width = value;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Updates Style.
		/// </summary>
		/// <param name="ds">DynamicStyle.</param>
		/// <param name="te">TargetElement.</param>
		/// <returns>True or false.</returns>
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet scs = rs.ColorSet;
			switch (ds.Name)
			{
				case nameof(XElementStyles.ProgressBarInner):
					{
						// The border thickness is DPI scaled in both ribbon and status bar hosts;
						// only the colors differ by host.
						ds.Border = Util.ThickScale(1);
						// Outside the status bar the box background also changes with the enabled
						// state; in the status bar only the border color is set.
						if (!IsStatusBarItem)
						{
							if (IsEnabled)
							{
								ds.BorderBrush = scs.GetBrush(StyleColor.RibbonProgressBorder);
								ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxBackground);
							}
							else
							{
								ds.BorderBrush = scs.GetBrush(StyleColor.RibbonProgressDisabledBorder);
								ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxDisabledBackground);
							}
						}
						else
						{
							if (!IsEnabled)
							{
								ds.BorderBrush = scs.GetBrush(StyleColor.StatusProgressDisabledBorder);
							}
							else
							{
								ds.BorderBrush = scs.GetBrush(StyleColor.StatusProgressBorder);
							}
						}
					} break;
				case nameof(XElementStyles.ProgressBarProgress):
					{
						if (!IsStatusBarItem)
						{
							if (IsEnabled)
							{
								ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.RibbonProgress);
							}
							else
							{
								ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.RibbonDisabledProgress);
							}
						}
						else
						{
							if (!IsEnabled)
							{
								ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusDisabledProgress);
							}
							else
							{
								ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusProgress);
							}
						}
					} break;
				// Styles this element does not own return false so other handlers can resolve
				// them.
				default:
					return false;
			}
			return true;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Applies StyleSet.
		/// </summary>
		/// <param name="xss">StyleSet.</param>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			// The IsStatusBarItem flag set here decides which color branch UpdateStyle takes, so
			// it must be set before the styles are next evaluated.
			if (IsHostedInStatusBar)
			{
				Height = rs.ConstSet[StyleConst.StatusBarHeight];
				IsStatusBarItem = true;
			}
			else
			{
				// Top and bottom bars use the toolbar height; every other host uses the small item
				// height.
				Height = rs.ConstSet[IsHostedInTopBottomBar ? StyleConst.ToolBarHeight : StyleConst.SmallItemHeight];
				IsStatusBarItem = false;
			}
			if (IsHostedInMoreSimplifiedPanel)
			{
				// The shared style is cloned so changing its alignment does not affect other
				// elements that use it.
				Style = xss[XCommonStyles.MoreSpreadContents].Clone();
				Style.VerticalAlignment = Alignment.Center;
				// Padding and margins are added so the bar keeps its base height inside the spread
				// layout.
				Height = Height + Style.Padding.Height + Style.Margins.Height;
			}
			else
			{
				Style = xss[XElementStyles.ProgressBarOuter];
			}
			_progressBar.Style = xss[XElementStyles.ProgressBarInner];
			_progressBar.ProgressStyle = xss[XElementStyles.ProgressBarProgress];
		}

		#endregion

		/// <summary>
		/// Occurs when the control's state changes.
		/// </summary>
		/// <param name="oldFlags">Old flags.</param>
		protected override void OnStateChanged(Element.ElementFlags oldFlags)
		{
			// The state can change before Initialize has created the inner bar.
			if (_progressBar != null)
			{
				// True only on a transition of the Hot flag in either direction, not when it stays
				// the same.
				bool hotChanged = (IsHot && ((oldFlags & ElementFlags.Hot) != ElementFlags.Hot)) || (!IsHot && ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot));
				if (hotChanged)
				{
					OnHotChanged();
				}
			}
		}
	}
}
