/*
 * Resizes a top- or bottom-docked panel by dragging the horizontal bar. PrepareResizeMode finds
 * the largest height the panel may take while the following panels keep their minimum heights, and
 * it snapshots their current heights. GetPanelHeight converts the pointer's vertical screen offset
 * from the press into a height clamped to that range. Each move either resizes live with redraw
 * suspended or only moves the feedback window. The release applies the final height and then
 * rebalances the following panels from the snapshot, going through property descriptors in design
 * mode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using C1.Util.Win;

namespace C1.Win.SplitContainer
{
	internal class XSplitterH : XSplitter
	{
		private int _maxHeight;
		private int _mouseDownY;
		private int _prevHeight;
		private int[] _heights;
		private int _dy;

		internal XSplitterH(C1SplitterPanel panel) : base(panel)
		{
		}

		internal override void ApplyTheme(ScTheme theme)
		{
			C1SplitContainer sc = SplitContainer;
			C1.Framework.Style style = theme[ScStyles.Splitter].Clone();
			if (sc.UseSizingCursor)
                style.Cursor = Cursors.SizeNS;
			else
                style.Cursor = Cursors.HSplit;
			style.BackColor = sc.SplitterColor;
			this.Height = sc.SplitterWidth;
			Style = style;
		}

		protected override bool PrepareResizeMode()
		{
			int fullHeight = Panel.LastFullSize;
			if (fullHeight <= 0)
				return false;
			_prevHeight = Panel.PanelHost.Height;
			// calculate max possible height that allows all other
			// panels from this position to have minimum heights
			C1SplitContainer sc = SplitContainer;
			int splitterWidth = sc.SplitterWidth,
				fixedLineWidth = sc.FixedLineWidth,
				collapsingWidth = sc.CollapsingAreaWidth + fixedLineWidth;
			PanelCollection panels = sc.Panels;
			int last = panels.Count - 1;
			// last becomes the index of the last visible panel, so trailing hidden panels take no
			// part in the calculation.
			while (last >= 0 && !panels[last].Visible)
				last--;
			int maxHeight = fullHeight;
			PanelDockStyle dock = Panel.Dock;
			bool panelDocked = false;
			int startIndex = panels.IndexOf(Panel) + 1;
			// The last visible panel, or any left or right docked one, caps maxHeight at the
			// remaining space minus its MinHeight. Later panels then count only at their minimum
			// plus their bar. Before that point, panels on the other side or fixed panels count at
			// their current height. The first resizable panel on the same side ends the walk,
			// because the two heights together minus its MinHeight bound the growth: 100 + 150 -
			// 30 = 220.
			for (int index = startIndex; index <= last; index++)
			{
				C1SplitterPanel p = panels[index];
				if (!p.Visible)
				{ // skip invisible panels
					if (p.Collapsible)
					{
						if (p.LeftRightDocked)
						{
							maxHeight = Math.Min(maxHeight, fullHeight - p.MinHeight);
							panelDocked = true;
						}
						else
							fullHeight -= collapsingWidth;
					}
				}
				else if (index == last || p.LeftRightDocked)
				{
					maxHeight = Math.Min(maxHeight, fullHeight - p.MinHeight);
					panelDocked = true;
				}
				else if (panelDocked)
				{
					fullHeight -= p.MinHeight;
					fullHeight -= p.Resizable ? splitterWidth : fixedLineWidth;
				}
				else if (p.Dock != dock || !p.Resizable)
				{
					fullHeight -= p.PanelHost.Height;
					fullHeight -= p.Resizable ? splitterWidth : fixedLineWidth;
				}
				else
				{
					maxHeight = Math.Min(maxHeight, _prevHeight + p.PanelHost.Height - p.MinHeight);
					break;
				}
			}
			_maxHeight = maxHeight;
			// The drag is refused when the panel could not grow beyond its own minimum.
			if (maxHeight <= Panel.MinHeight)
				return false;
			// remember heights before operation
			if (startIndex < last)
			{
				// _heights[i] belongs to panels[startIndex + i]. The snapshot stops before the
				// last visible panel.
				_heights = new int[last - startIndex];
				for (int index = startIndex; index < last; index++)
					_heights[index - startIndex] = panels[index].HeightInt;
			}
			return true;
		}

		protected override void StartResizeMode(Point pt)
		{
			base.StartResizeMode(pt);
			_mouseDownY = SplitContainer.PointToScreen(pt).Y;
			if (!Panel.ResizeWhileDragging)
			{
				// _dy links a height to the feedback window's Y. For a top panel the window sits
				// at height + _dy, and for a bottom panel at _dy - height.
				if (Panel.Dock == PanelDockStyle.Top)
					_dy = this.RcY - _prevHeight;
				else
					_dy = this.RcY + _prevHeight;
			}
		}

		private void SetPanelHeight(int newHeight)
		{
			Control c = SplitContainer;
			// Redraw is switched off while the properties change, so intermediate layouts are not
			// painted. One invalidate with an immediate Update then shows the result.
			Win32.SendMessage(c.Handle, Win32.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
			UpdatePanelHeight(newHeight);
			Win32.SendMessage(c.Handle, Win32.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			c.Invalidate(true);
			c.Update();
		}

		protected override void UpdatePos(Point pt)
		{
			int newHeight = GetPanelHeight(pt);
			// let user cancel
			SplitterCancelEventArgs e = new SplitterCancelEventArgs(
				pt.X, pt.Y, 0, newHeight);
			SplitContainer.OnSplitterMoving(e);
			if (e.Cancel)
			{
				// Stopping at the press point yields dy 0, so the pre-drag height is reapplied
				// after clamping and SplitterMoved is not raised.
				StopResizeMode(_startPt);
				return;
			}
			// update
			if (Panel.ResizeWhileDragging)
				SetPanelHeight(newHeight);
			else
			{
				if (Panel.Dock == PanelDockStyle.Top)
					RcY = newHeight + _dy;
				else
					RcY = _dy - newHeight;
			}
		}

		protected override void StopResizeMode(Point pt)
		{
			base.StopResizeMode(pt);
			int newHeight = GetPanelHeight(pt);
			if (!Panel.ResizeWhileDragging)
				UpdatePanelHeight(newHeight);
			else
				SetPanelHeight(newHeight);
			if (!pt.Equals(_startPt))
			{
				SplitterEventArgs e = new SplitterEventArgs(pt.X, pt.Y, 0, newHeight);
				SplitContainer.OnSplitterMoved(e);
			}
			_heights = null;
		}

		private int GetPanelHeight(Point pt)
		{
			pt = SplitContainer.PointToScreen(pt);
			int newHeight = _prevHeight;
			int dy = pt.Y - _mouseDownY;
			// A top panel grows as the pointer moves down, and a bottom panel shrinks. With a
			// previous height of 100 and 30 pixels down, these give 130 and 70. The MinHeight
			// clamp is applied last, so it wins over _maxHeight.
			if (Panel.Dock == PanelDockStyle.Top)
				newHeight += dy;
			else
				newHeight -= dy;
			if (newHeight > _maxHeight)
				newHeight = _maxHeight;
			if (newHeight < Panel.MinHeight)
				newHeight = Panel.MinHeight;
			return newHeight;
		}

		private void UpdatePanelHeight(int newHeight)
		{
			C1SplitContainer sc = SplitContainer;
			System.ComponentModel.PropertyDescriptor pdSizeRatio = null;
			System.ComponentModel.PropertyDescriptor pdHeight = null;
			if (sc.InDesignMode)
			{
				pdSizeRatio = TypeDescriptor.GetProperties(Panel)["SizeRatio"];
				pdHeight = TypeDescriptor.GetProperties(Panel)["Height"];
			}

			// update current panel
			if (Panel.KeepRelativeSize)
			{
				// The new height is stored as a percentage of LastFullSize, so 130 out of 400
				// gives 32.5.
				double SizeRatio = (newHeight * 100.0) / Panel.LastFullSize;
				if (pdSizeRatio != null)
					pdSizeRatio.SetValue(Panel, SizeRatio);
				else
					Panel.SizeRatio = SizeRatio;
			}
			else
			{
				if (pdHeight != null)
					pdHeight.SetValue(Panel, newHeight);
				else
					Panel.Height = newHeight;
			}

			// update other panels
			int dy = newHeight - _prevHeight;
			int fullHeight = Panel.LastFullSize - newHeight;
			int splitterWidth = sc.SplitterWidth,
				fixedLineWidth = sc.FixedLineWidth,
				collapsingWidth = sc.CollapsingAreaWidth + fixedLineWidth;
			PanelCollection panels = sc.Panels;
			int last = panels.Count - 1;
			while (last >= 0 && !panels[last].Visible)
				last--;
			PanelDockStyle dock = Panel.Dock;
			bool panelDocked = false;
			int startIndex = panels.IndexOf(Panel) + 1;
			for (int index = startIndex; index < last; index++)
			{
				C1SplitterPanel p = panels[index];
				if (!p.Visible)
				{ // skip invisible panels
					if (p.Collapsible)
					{ // collapsible invisible count as collapsing areas
						if (p.LeftRightDocked)
							break;
						fullHeight -= collapsingWidth;
					}
				}
				else
				{
					if (p.LeftRightDocked)
						break;
					if (panelDocked || p.Dock != dock || !p.Resizable)
					{
						// we process _current and subsequent splitters and panels
						int h = _heights[index - startIndex];
						fullHeight -= p.Resizable ? splitterWidth : fixedLineWidth;
						if (p.KeepRelativeSize && fullHeight > 0)
						{
							double SizeRatio = (h * 100.0) / fullHeight;
							if (pdSizeRatio != null)
								pdSizeRatio.SetValue(p, SizeRatio);
							else
								p.SizeRatio = SizeRatio;
						}
						fullHeight -= h;
					}
					else
					{
						int h = _heights[index - startIndex] - dy;
						fullHeight -= splitterWidth;
						if (p.KeepRelativeSize)
						{
							if (fullHeight > 0)
							{
								double SizeRatio = (h * 100.0) / fullHeight;
								if (pdSizeRatio != null)
									pdSizeRatio.SetValue(p, SizeRatio);
								else
									p.SizeRatio = SizeRatio;
							}
						}
						else
						{
							if (pdHeight != null)
								pdHeight.SetValue(p, h);
							else
								p.Height = h;
						}
						fullHeight -= h;
						panelDocked = true;
					}
				} // if (p.Visible)
			}
		}
	} // class XSplitterH
}
