/*
 * Lets the user drag a grip to resize a menu's popup form at run time. A left press records the
 * pointer position and the starting heights of the form, the hosting view and the pane's stack
 * panel. Each move then sets all three heights from those saved values plus the pointer's vertical
 * travel. Releasing the button or losing capture ends the drag and re-cuts the form's corners.
 */
namespace C1.Win.Ribbon
{
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Framework;

	internal class MenuGripPanel : RowPanel
	{
		/// <summary>
		/// Pane whose popup form, host view and stack panel are resized together.
		/// </summary>
		XRibbonMenuPane _pane;
		Point _pt;
		int _form_top;
		int _form_h;
		int _xView_h;
		int _pane_h;
		/// <summary>
		/// True from a left press that found both a popup form and a host view until the matching
		/// release.
		/// </summary>
		bool _resizeMode;

		internal MenuGripPanel(XRibbonMenuPane pane)
		{
			_pane = pane;
			this.HitTestable = true;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				XView xView = _pane.HostControl as XView;
				if (form != null && xView != null)
				{
					// Clears the form's clipping region so the resized window is not cut to its
					// old shape; CutOffCorners reapplies the shape on release.
					form.Region = null;
					// Kept in screen coordinates because the form itself moves while the top grip
					// is dragged, so client coordinates would drift.
					_pt = xView.PointToScreen(e.Location);
					_form_top = form.Top;
					_form_h = form.Height;
					_xView_h = xView.Height;
					_pane_h = _pane.StackPanel.Height;
					form.InternalResizing = true;
					_resizeMode = true;
				}
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				if (form != null)
				{
					form.InternalResizing = false;
					form.CutOffCorners();
				}
				_resizeMode = false;
			}
		}

		/// <summary>
		/// Runs the same cleanup as a release, so the form is not left in internal-resizing mode
		/// when capture is lost.
		/// </summary>
		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_resizeMode)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				XView xView = _pane.HostControl as XView;
				if (form != null && xView != null)
				{
					Point pt = xView.PointToScreen(e.Location);
					// Travel is measured from the press point and applied to the saved starting
					// sizes, so repeated moves do not add up.
					int h = pt.Y - _pt.Y;
					if (_pane.GripOnTop)
					{
						// Clamps so the view stays at MinHeight: with a view height of 300 and a
						// MinHeight of 100, dragging down 250 gives h = 200 and the view ends at
						// 100.
						if (_xView_h - h < _pane.MinHeight)
							h = _xView_h - _pane.MinHeight;
						// Dragging the top grip up (h negative) moves the form's top up and adds
						// the same amount to its height, so the bottom edge stays put.
						form.SetBounds(0, _form_top + h, 0, _form_h - h, BoundsSpecified.Height | BoundsSpecified.Y);
						xView.Height = _xView_h - h;
						_pane.StackPanel.Height = _pane_h - h;
					}
					else
					{
						// For a bottom grip the clamp is mirrored: with a view height of 300 and a
						// MinHeight of 100, dragging up 250 gives h = -200.
						if (_xView_h + h < _pane.MinHeight)
							h = _pane.MinHeight - _xView_h;
						form.Height = _form_h + h;
						xView.Height = _xView_h + h;
						_pane.StackPanel.Height = _pane_h + h;
					}
				}
			}
		}
	}
}
