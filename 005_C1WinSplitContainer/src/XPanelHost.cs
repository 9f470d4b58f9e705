/*
 * Assembles the area of one splitter panel. ApplyTheme empties the host and its outer panel, then
 * re-adds only what the panel needs now. A collapsible panel gets its collapsing strip docked on
 * the side opposite its Dock side. A visible panel also gets the outer panel filling the rest,
 * with an optional border and, when it has a caption, the header at the top. A hidden collapsible
 * panel therefore shows only its strip.
 */
using System.Windows.Forms;
using C1.Win.SplitContainer;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// DockPanel that is a host for a collapsing area and an outer panel with a caption XPanelHeader.
	/// </summary>
	internal class XPanelHost : DockPanel
	{
		private C1SplitterPanel _panel;
		private DockPanel _outerPanel;
		private XCollapsingArea _collapsingArea;
		private XPanelHeader _header;

		internal XPanelHost(C1SplitterPanel panel)
		{
			_panel = panel;
			_outerPanel = new DockPanel();
			_collapsingArea = new XCollapsingArea(panel);
			_header = new XPanelHeader(panel);
		}

		internal C1SplitterPanel Panel
		{
			get
			{
				return _panel;
			}
		}
		internal void ApplyTheme(ScTheme theme)
		{
			Children.Clear();
			_outerPanel.Children.Clear();
			Style = theme[ScStyles.PanelHost];

			if (_panel.IsCollapsible())
			{
				_collapsingArea.ApplyTheme(theme);
				switch (_panel.Dock)
				{
					case PanelDockStyle.Left: AddChild(_collapsingArea, DockStyle.Right); break;
					case PanelDockStyle.Right: AddChild(_collapsingArea, DockStyle.Left); break;
					case PanelDockStyle.Top: AddChild(_collapsingArea, DockStyle.Bottom); break;
					case PanelDockStyle.Bottom: AddChild(_collapsingArea, DockStyle.Top); break;
				}
			}
			if (_panel.Visible)
			{
				Style style = theme[ScStyles.OuterPanel];
				// The theme's OuterPanel style is cloned and given a border only when BorderWidth
				// is positive. Otherwise it is used as it is.
				if (_panel.BorderWidth > 0)
				{
					style = style.Clone();
					style.Border = new Thickness(_panel.BorderWidth);
					style.BorderColor = _panel.GetBorderColor();
				}
				_outerPanel.Style = style;
				AddChild(_outerPanel, DockStyle.Fill);
				if (_panel.HasCaption)
				{
					_header.ApplyTheme(theme);
					_outerPanel.AddChild(_header, DockStyle.Top);
				}
			}
		}
	} // class XPanelHost
} // C1.Win.SplitContainer
