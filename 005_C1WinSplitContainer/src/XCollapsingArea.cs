/*
 * Builds the strip that lets a collapsible splitter panel be folded away and restored.
 * XCollapsingArea is a themed bar holding one XCollapsingHandle. The handle's arrow image, size
 * and tooltip depend on the panel's Dock side and Visible flag, and a click on it simply flips
 * Visible. The image is chosen in ApplyTheme, so it matches the state as of the last theming pass.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel.Design;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	internal class XCollapsingArea : RowPanel
	{
		private C1SplitterPanel _panel;
		private XCollapsingHandle _handle;

		internal XCollapsingArea(C1SplitterPanel panel)
		{
			_panel = panel;
			_handle = new XCollapsingHandle(panel);
			Children.Add(_handle);
		}
		internal void ApplyTheme(ScTheme theme)
		{
			Style style = theme[ScStyles.CollapsingArea].Clone();
			C1SplitContainer sc = _panel.SplitContainer;
			style.BackColor = sc.CollapsingAreaColor;
			// The strip's thickness runs across the dock direction. A left or right docked panel
			// gets a vertical strip sized through Width, and any other panel gets a horizontal
			// strip sized through Height.
			if (_panel.LeftRightDocked)
				this.Width = sc.CollapsingAreaWidth;
			else
				this.Height = sc.CollapsingAreaWidth;
			Style = style;
			_handle.ApplyTheme(theme);
		}
	}

	internal class XCollapsingHandle : RowPanel, IToolTipElement
	{
		private C1SplitterPanel _panel;

		internal XCollapsingHandle(C1SplitterPanel panel)
		{
			_panel = panel;
			HitTestable = true;
		}

		/// <summary>
		/// An expanded panel shows the collapsing text and a hidden one the collapsed text, each
		/// falling back to the container's text when its own is empty. "{0}" is replaced by the
		/// panel Text and the result is trimmed, so "Hide {0}" with empty Text gives "Hide".
		/// </summary>
		string IToolTipElement.ToolTipText
		{
			get
			{
				string tip = string.Empty;
				C1SplitContainer sc = _panel.SplitContainer;
				if (sc != null)
				{
					if (_panel.Visible)
					{
						tip = _panel.CollapsingToolTip;
						if (tip.Length == 0)
							tip = sc.CollapsingToolTip;
					}
					else
					{
						tip = _panel.CollapsedToolTip;
						if (tip.Length == 0)
							tip = sc.CollapsedToolTip;
					}
					if (tip.Contains("{0}"))
						tip = tip.Replace("{0}", _panel.Text).Trim();
				}
				return tip;
			}
		}

		internal void ApplyTheme(ScTheme theme)
		{
			Style style = theme[ScStyles.CollapsingHandle].Clone();
			Image img = null;
			C1SplitterPanel panel = _panel;
			C1SplitContainer sc = panel.SplitContainer;
			bool collapsed = !panel.Visible;
			switch (panel.Dock)
			{
				case PanelDockStyle.Left:
					img = collapsed ? sc.LeftCollapsed : sc.LeftExpanded;
					break;
				case PanelDockStyle.Right:
					img = collapsed ? sc.RightCollapsed : sc.RightExpanded;
					break;
				case PanelDockStyle.Top:
					img = collapsed ? sc.TopCollapsed : sc.TopExpanded;
					break;
				case PanelDockStyle.Bottom:
					img = collapsed ? sc.BottomCollapsed : sc.BottomExpanded;
					break;
			}
			style.BackImage = img;
			this.Width = img.Width;
			this.Height = img.Height;
			Style = style;
		}

		public override void OnClick(EventArgs e)
		{
			C1SplitterPanel panel = _panel;
			panel.Visible = !panel.Visible;
		}
	}
} // C1.Win.SplitContainer
