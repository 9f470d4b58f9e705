/*
 * Draws the caption bar of a splitter panel and routes its mouse input. XPanelHeader holds three
 * parts: a line docked at the bottom, a close-button cell on the right and a text cell filling the
 * rest. ApplyTheme rebuilds their styles, padding and sizes from panel and container settings, and
 * adds or removes the line, each time it runs. OwnerDrawCell lets DrawHeader handlers paint the
 * header and suppress the default text, and it keeps the ellipsis tooltip. CloseButtonElement
 * remembers a left press, so a release counts as a click only while the pointer is still over the
 * button.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	internal class XPanelHeader : DockPanel
	{
		private C1SplitterPanel _panel;
		private XTextElement _textElement;
		private OwnerDrawCell _textCell;
		private CloseButtonElement _closeButton;
		private RowPanel _buttonCell;
		private XFixedLine _line;

		internal XPanelHeader(C1SplitterPanel panel)
		{
			_panel = panel;
			_buttonCell = new RowPanel();
			_closeButton = new CloseButtonElement(panel);
			_textCell = new OwnerDrawCell(panel);
			_textElement = new XTextElement(_textCell);
			_line = new XFixedLine(panel, false);
			_textCell.Children.Add(_textElement);
			_buttonCell.Children.Add(_closeButton);
			AddChild(_line, DockStyle.Bottom);
			AddChild(_buttonCell, DockStyle.Right);
			AddChild(_textCell, DockStyle.Fill);
		}

		public C1SplitterPanel Panel
		{
			get
			{
				return _panel;
			}
		}

		internal void ApplyTheme(ScTheme theme)
		{
			// base
			_textElement.Text = _panel.Text;
			Style = theme[ScStyles.PanelHeader];
			// Releases the Font held by the previous text style, which includes the bold font made
			// by an earlier call. The Disabled Font is only cleared, not disposed, because the
			// bold branch below assigns it the same object.
			Style style = _textElement.Style;
			if (style != null && style.Font != null)
			{
				style.Font.Dispose();
				style.Font = null;
				if (style.Disabled != null)
				{
					style.Disabled.Font = null;
				}
			}

			// align text
			PanelTextAlign pta = _panel.HeaderTextAlign;
			style = theme[ScStyles.PanelHeaderText].Clone();
			switch (pta)
			{
				case PanelTextAlign.Left: style.HorizontalAlignment = Alignment.Near; break;
				case PanelTextAlign.Right: style.HorizontalAlignment = Alignment.Far; break;
				case PanelTextAlign.Center: style.HorizontalAlignment = Alignment.Center; break;
			}
			// override style
			C1SplitContainer sc = _panel.SplitContainer;
			// An empty header fore color falls back to the container's ForeColor. The back color
			// below falls back to Transparent in the same way.
			Color c = _panel.GetHeaderForeColor();
			if (c.IsEmpty)
				c = sc.ForeColor;
			style.ForeColor = c;
			if (sc.BoldHeaderFont)
			{
				// The bold font keeps the container font's other style flags. The Disabled state
				// shares this same instance, which the disposal step above relies on.
				style.Font = new Font(sc.Font, sc.Font.Style | FontStyle.Bold);
				style.Disabled.Font = style.Font;
			}
			_textElement.Style = style;
			// align text
			style = theme[ScStyles.PanelTextCell].Clone();
			// The scaled HeaderTextOffset goes on the side the text is aligned to, and a scaled 3
			// pixels goes on the other side. Centered text gets 3 pixels on both sides.
			int offs = ScUtil.Scale(sc.HeaderTextOffset);
			switch (pta)
			{
				case PanelTextAlign.Left:
					style.Padding = new Thickness(offs, 0, ScUtil.Scale(3), 0);
					break;
				case PanelTextAlign.Right:
					style.Padding = new Thickness(ScUtil.Scale(3), 0, offs, 0);
					break;
				case PanelTextAlign.Center:
					style.Padding = new Thickness(ScUtil.Scale(3), 0, ScUtil.Scale(3), 0);
					break;
			}
			c = _panel.GetHeaderBackColor();
			if (c.IsEmpty)
				c = Color.Transparent;
			style.BackColor = c;
			_textCell.Style = style;

			// close button
			Size sz = sc.CloseButtonNormal.Size;
			// margin is half the header height left over after the image width. For example,
			// HeaderHeight 24 with a 16x16 image gives margin 4, a 20x20 button and a right
			// padding of 2.
			int margin = (sc.HeaderHeight - sz.Width) >> 1;
			sz.Width = sz.Width + margin;
			sz.Height = sz.Height + margin;

			_buttonCell.Visible = _panel.ShowCloseButton;
			style = theme[ScStyles.CloseButtonCell].Clone();
			style.Padding = new Thickness(ScUtil.Scale(2), 0, margin / 2, 0);
			_buttonCell.Style = style;
			style = theme[ScStyles.CloseButton].Clone();
			style.BackImage = sc.CloseButtonNormal;
			style.Hot.BackImage = sc.CloseButtonHot;
			style.Hot.BackBrush = Brushes.White;
			style.Hot.Border = new Thickness(1);
			style.Hot.BorderBrush = Brushes.Pink;
			style.Pressed.BackImage = sc.CloseButtonPressed;
			style.Pressed.BackBrush = Brushes.Maroon;
			_closeButton.Style = style;
			_closeButton.Size = sz;

			// resize depending on LineBelowHeader
			if (sc.LineBelowHeader)
			{
				// The text cell gives up the line's thickness, which is HeaderLineWidth, or
				// FixedLineWidth when that is 0, with the result clamped at 0. HeaderHeight 24
				// with a 1-pixel line leaves 23. The Parent check keeps repeated calls from adding
				// the line twice.
				int lineWidth = sc.HeaderLineWidth;
				if (lineWidth == 0)
					lineWidth = sc.FixedLineWidth;
				_textCell.Height = Math.Max(0, sc.HeaderHeight - lineWidth);
				style = theme[ScStyles.FixedLine].Clone();
				style.BackColor = _panel.GetHeaderLineColor();
				_line.Height = lineWidth;
				_line.Style = style;
				if (_line.Parent == null)
					Children.Add(_line);
			}
			else
			{
				_textCell.Height = sc.HeaderHeight;
				if (_line.Parent != null)
					Children.Remove(_line);
			}
		}

		public override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// At run time a click raises HeaderClick only for an enabled panel. In design mode it
			// instead selects the panel through the site's ISelectionService, so nothing happens
			// for an unsited panel.
			if (!_panel.InDesignMode)
			{
				if (_panel.Enabled)
					_panel.RaiseHeaderClick();
			}
			else // select panel in design mode
			{
				if (_panel.Site != null)
				{
					System.ComponentModel.Design.ISelectionService iss =
						_panel.Site.GetService(typeof(System.ComponentModel.Design.ISelectionService))
						as System.ComponentModel.Design.ISelectionService;
					if (iss != null)
						iss.SetSelectedComponents(new object[] { _panel },
							System.ComponentModel.Design.SelectionTypes.Auto);
				}
			}
		}
		public override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (!_panel.InDesignMode)
			{
				if (_panel.Enabled)
					_panel.RaiseHeaderDoubleClick();
			}
		}
	}

	/// <summary>
	/// Text cell of the header. AutoEllipsis is always on, and the tooltip is the last text passed
	/// to SetEllipsisToolTip, which is empty until the first call.
	/// </summary>
	internal class OwnerDrawCell : RowPanel, IEllipsisAware, IToolTipElement
	{
		private C1SplitterPanel _panel;
		private bool _skipChildren;
		private string _toolTip = string.Empty;

		internal OwnerDrawCell(C1SplitterPanel panel)
		{
			HitTestable = true;
			_panel = panel;
		}

		bool IEllipsisAware.AutoEllipsis
		{
			get
			{
				return true;
			}
		}

		void IEllipsisAware.SetEllipsisToolTip(string toolTip)
		{
			_toolTip = toolTip;
		}

		string IToolTipElement.ToolTipText
		{
			get
			{
				return _toolTip;
			}
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			base.RenderContent(g, r);

			// clip
			Region oldClip = g.Clip;
			g.IntersectClip(r);

			// DrawHeader handlers paint with the clip narrowed to r, and the old clip is restored
			// after them. If a handler sets Finished, the next RenderChildren skips the default
			// text element.
			DrawHeaderEventArgs args = new DrawHeaderEventArgs(g, r);
			_panel.RaiseDrawHeader(args);
			_skipChildren = args.Finished;

			g.Clip = oldClip;
		}

		public override void RenderChildren(Graphics g, Rectangle r)
		{
			if (!_skipChildren)
				base.RenderChildren(g, r);
		}

		public override void OnClick(EventArgs e)
		{
			if (_panel.Enabled)
				_panel.RaiseHeaderClick();
			base.OnClick(e);
		}

		public override void OnDoubleClick(EventArgs e)
		{
			if (_panel.Enabled)
				_panel.RaiseHeaderDoubleClick();
			base.OnDoubleClick(e);
		}
	}

	internal class CloseButtonElement : ButtonElement, IToolTipElement
	{
		private C1SplitterPanel _panel;
		private bool _mouseDownOccured;

		internal CloseButtonElement(C1SplitterPanel panel)
		{
			_panel = panel;
		}

		string IToolTipElement.ToolTipText
		{
			get
			{
				string tip = _panel.CloseButtonToolTip;
				if (tip.Length == 0)
					tip = _panel.SplitContainer.CloseButtonToolTip;
				return tip;
			}
		}

		protected override void OnClick()
		{
			if (_panel.Enabled)
				_panel.RaiseCloseButtonClick();
		}

		/// <summary>
		/// A press counts only while the button is enabled and hot, and only a left press is
		/// remembered. Any other press is not passed to the base class either.
		/// </summary>
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (this.IsEnabled && IsHot)
			{
				if (e.Button == MouseButtons.Left)
					_mouseDownOccured = true;
				base.OnMouseDown(e);
			}
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// While a left press is pending, the hot and pressed states track whether the pointer
			// is over the button, so dragging off the button clears the highlight.
			if (_mouseDownOccured)
				IsHot = IsPressed = ScUtil.IsElementHot(this);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// A click fires on a left release only when the button is pressed, the press began
			// here and the pointer is still over it. Every left release clears the pending press.
			if (IsPressed && e.Button == MouseButtons.Left)
			{
				if (_mouseDownOccured && ScUtil.IsElementHot(this))
					OnClick();
				IsPressed = false;
			}
			if (e.Button == MouseButtons.Left)
				_mouseDownOccured = false;
		}
	}
} // C1.Win.SplitContainer
