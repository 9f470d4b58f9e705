#pragma warning disable 1591
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Util.Design.Floaties
{
	/// <summary>
	/// Base of the design-time floaties: a small borderless window that floats next to the
	/// selected component (at FloatieOwner.Position) and offers its actions. A timer asks the
	/// subclass (OnTimerTick) whether to show, fade or hide it; a shadow window can be drawn
	/// behind the rectangles the floatie is made of.
	/// </summary>
	internal abstract class FloatieBase : Form, IShadowOwner
	{
		private readonly IFloatieOwner _owner;
		private Timer _timer;
		private ShadowWindow _shadow;

		protected FloatieBase(IFloatieOwner owner)
		{
			_owner = owner;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
		}

		/// <summary>The component the floatie belongs to.</summary>
		internal IFloatieOwner FloatieOwner
		{
			get { return _owner; }
		}

		/// <summary>The tool strip that holds the floatie's actions.</summary>
		public abstract FloatieToolStrip ToolStrip { get; }

		/// <summary>Called by the most derived constructor: starts the timer that drives the floatie.</summary>
		protected void FloatieConstructed()
		{
			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Interval = 100;
				_timer.Tick += (s, e) => OnTimerTick();
				_timer.Start();
			}
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>True while the mouse is over the floatie or one of its drop-downs is open.</summary>
		protected bool IsTracking
		{
			get
			{
				if (Visible && Bounds.Contains(Cursor.Position))
					return true;
				FloatieToolStrip ts = ToolStrip;
				if (ts != null)
					foreach (ToolStripItem item in ts.Items)
					{
						ToolStripDropDownItem dd = item as ToolStripDropDownItem;
						if (dd != null && dd.DropDown.Visible)
							return true;
					}
				return false;
			}
		}

		/// <summary>The floatie may show while its component is selected and visible in an active form.</summary>
		protected bool CanShow()
		{
			if (_owner == null || !_owner.ControlSelected)
				return false;
			Control c = _owner.Control;
			if (c == null || c.IsDisposed || !c.Visible)
				return false;
			Form f = _owner.OwnerForm;
			return f == null || f == Form.ActiveForm || ContainsFocus;
		}

		/// <summary>Decides on each tick whether to show, fade or hide the floatie.</summary>
		protected virtual void OnTimerTick()
		{
		}

		/// <summary>The rectangles (client coordinates) the floatie is made of; the shadow follows them.</summary>
		protected virtual Rectangle[] GetRectangles()
		{
			return new[] { ClientRectangle };
		}

		protected virtual bool HasShadow
		{
			get { return true; }
		}

		protected virtual void OnHidden()
		{
			HideShadow();
			if (_owner != null)
				_owner.OnFloatieHidden();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				if (_owner != null)
				{
					Location = _owner.Position;
					_owner.OnFloatieShowing();
				}
			}
			else
			{
				OnHidden();
			}
		}

		/// <summary>Draws the shadow behind the floatie's rectangles (when it has one).</summary>
		protected void DrawShadow()
		{
			if (!Visible || !HasShadow)
			{
				HideShadow();
				return;
			}
			if (_shadow == null)
				_shadow = new ShadowWindow();
			_shadow.ShowFor(this);
		}

		protected void HideShadow()
		{
			if (_shadow != null)
				_shadow.Hide();
		}

		Region IShadowOwner.GetDisposableRegion()
		{
			Region region = new Region();
			region.MakeEmpty();
			foreach (Rectangle r in GetRectangles())
				region.Union(r);
			return region;
		}

		Rectangle[] IShadowOwner.GetRectangles()
		{
			return GetRectangles();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
				if (_shadow != null)
				{
					_shadow.Dispose();
					_shadow = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>A dark, half transparent window shaped like the floatie, a few pixels down and right.</summary>
		private class ShadowWindow : Form
		{
			private const int Offset = 4;

			internal ShadowWindow()
			{
				FormBorderStyle = FormBorderStyle.None;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				BackColor = Color.Black;
				Opacity = 0.3;
			}

			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}

			internal void ShowFor(FloatieBase floatie)
			{
				IShadowOwner owner = floatie;
				Region region = owner.GetDisposableRegion();
				Rectangle b = floatie.Bounds;
				Bounds = new Rectangle(b.X + Offset, b.Y + Offset, b.Width, b.Height);
				Region old = Region;
				Region = region;
				if (old != null)
					old.Dispose();
				if (Owner != floatie)
					Owner = floatie;
				if (!Visible)
					Show();
			}
		}
	}
}
