/*
 * Tracks the error state of one control for the provider and owns the small error window drawn
 * beside it. The provider creates one item per control, keyed by the control's hash code. The item
 * subscribes to the control's handle, bounds, visibility, parent and disposal events, so the
 * window is created, moved, rebuilt or removed as the control changes. Setting Error drives the
 * lifecycle: non-empty text creates the window, registers the text with the provider's tooltip and
 * seeds the blink counter, while empty text destroys the window. Blinking is driven by the
 * provider's shared timer, which reaches each item through UpdateWindow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.SuperTooltip;

namespace C1.Win.SuperTooltip
{
    #region Structures definition

    partial class C1SuperErrorProvider
    {
        /// <summary>
        /// Per-control record held in the provider's list sorted by HashCode; it lives until the
        /// control is disposed or the provider clears its items.
        /// </summary>
        internal class ControlItem
        {
            #region Fields

            /// <summary>
            /// Never null, because the Error setter maps null to empty; CreateWindow builds nothing
            /// while this is empty.
            /// </summary>
            private string _error = string.Empty;
            private ErrorWindow _window;
            private C1SuperErrorProvider _provider;
            private Control _control;
            private ErrorIconAlignment _iconAlignment = ErrorIconAlignment.MiddleRight;
            /// <summary>
            /// Countdown of remaining blink half-cycles under BlinkIfDifferentError: even values
            /// show the icon, odd values hide it, and each timer tick lowers it by one until it
            /// reaches zero.
            /// </summary>
            private int _blinkPhase;
            private int _iconPadding;
            /// <summary>
            /// Captured once at creation; the provider binary-searches its item list by this value,
            /// so the value must stay what it was when the item was inserted.
            /// </summary>
            private int _hashCode;
            /// <summary>
            /// Set when the provider's tooltip pops up over this window; while true, the window
            /// stops blinking. Every assignment to Error clears it.
            /// </summary>
            private bool _toolTipShown;
            #endregion

            #region Constructor

            public ControlItem(
                C1SuperErrorProvider provider,
                Control control,
                int hashCode)
            {
                _provider = provider;
                _control = control;
                _hashCode = hashCode;

                // Subscribing here lets the item follow later handle creation, moves and disposal
                // of the control without further calls from the provider.
                this.WireEvents();
            }

            public void Dispose()
            {
                // The window is removed first; UnwireEvents then also empties the error text.
                this.KillWindow();
                this.UnwireEvents();
            }
            #endregion

            #region Public properties

            public int HashCode
            {
                get { return _hashCode; }
            }

            public Control Control
            {
                get { return _control; }
            }

            public ErrorWindow Window
            {
                get { return _window; }
            }

            public string Error
            {
                get { return _error; }
                set
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    // Under AlwaysBlink, assigning the same text still goes through CreateWindow,
                    // so phase and blink state are refreshed; in the other styles, unchanged text
                    // is ignored.
                    if (_error != value || _provider.BlinkStyle == ErrorBlinkStyle.AlwaysBlink)
                    {
                        _error = value;
                        // Lets a newly assigned error blink again even if the tooltip was already
                        // seen for the previous text.
                        _toolTipShown = false;

                        if (value.Length == 0)
                        {
                            this.KillWindow();
                        }
                        else
                        {
                            // CreateWindow builds a window only when none exists, but it always
                            // reapplies the tooltip text and restarts the blink counter.
                            this.CreateWindow();
                        }
                    }
                }
            }

            public ErrorIconAlignment IconAlignment
            {
                get { return _iconAlignment; }
                set
                {
                    if (_iconAlignment != value)
                    {
                        _iconAlignment = value;
                        // Repositions the existing window; nothing happens when no window exists.
                        this.UpdateWindow(false);
                    }
                }
            }

            public int IconPadding
            {
                get { return _iconPadding; }
                set
                {
                    if (_iconPadding != value)
                    {
                        _iconPadding = value;
                        this.UpdateWindow(false);
                    }
                }
            }

            public int BlinkPhase
            {
                get { return _blinkPhase; }
                set { _blinkPhase = value; }
            }

            public bool ToolTipShown
            {
                get { return _toolTipShown; }
                set { _toolTipShown = value; }
            }
            #endregion

            #region Private implementation

            private void WireEvents()
            {
                Control c = _control;
                c.HandleCreated += new EventHandler(OnCreateHandle);
                c.HandleDestroyed += new EventHandler(OnDestroyHandle);
                c.LocationChanged += new EventHandler(OnBoundsChanged);
                c.SizeChanged += new EventHandler(OnBoundsChanged);
                // Visibility and parent changes both lead to a full kill-and-recreate, since the
                // window lives in the parent's control collection.
                c.VisibleChanged += new EventHandler(OnParentVisibleChanged);
                c.ParentChanged += new EventHandler(OnParentVisibleChanged);
                c.Disposed += new EventHandler(control_Disposed);
            }

            private void UnwireEvents()
            {
                Control c = _control;
                c.HandleCreated -= new EventHandler(OnCreateHandle);
                c.HandleDestroyed -= new EventHandler(OnDestroyHandle);
                c.LocationChanged -= new EventHandler(OnBoundsChanged);
                c.SizeChanged -= new EventHandler(OnBoundsChanged);
                c.VisibleChanged -= new EventHandler(OnParentVisibleChanged);
                c.ParentChanged -= new EventHandler(OnParentVisibleChanged);
                c.Disposed -= new EventHandler(control_Disposed);
                // With the text cleared, any later CreateWindow call on this item builds nothing.
                _error = string.Empty;
            }
            #endregion

            #region Events implementation

            private void OnBoundsChanged(object sender, EventArgs e)
            {
                this.UpdateWindow(false);
            }

            private void OnCreateHandle(object sender, EventArgs e)
            {
                this.CreateWindow();
            }

            private void OnDestroyHandle(object sender, EventArgs e)
            {
                this.KillWindow();
            }

            private void OnParentVisibleChanged(object sender, EventArgs e)
            {
                // Removing first takes the window out of the old parent; CreateWindow then builds
                // a new one only if the control is visible and has a usable parent.
                this.KillWindow();
                this.CreateWindow();
            }

            private void control_Disposed(object sender, EventArgs e)
            {
                // Once the control is gone, the item drops itself from the provider's list so
                // lookups no longer find it.
                this.UnwireEvents();
                _provider.RemoveControlItem(this);
            }
            #endregion

            #region Window behavior

            private void CreateWindow()
            {
                if (_error.Length > 0)
                {
                    Control control = _control;

                    if (_window == null)
                    {
                        // A window is built only when the control's handle exists or is being
                        // recreated; otherwise the HandleCreated subscription builds it later.
                        if (control.Created || control.RecreatingHandle)
                        {
                            if (control.Visible)
                            {
                                Control parent = control.Parent;
                                if (parent != null && !parent.Disposing && !parent.IsDisposed)
                                {
                                    _window = new C1SuperErrorProvider.ErrorWindow(_provider, this);
                                    // Added as a sibling of the control, so the control's Bounds,
                                    // which are in parent coordinates, can place it directly;
                                    // BringToFront keeps it above the other siblings.
                                    parent.Controls.Add(_window);
                                    _window.BringToFront();
                                    _window.Update(false);
                                }
                            }
                        }
                    }

                    // Runs even when the window already existed, so new error text replaces the
                    // tooltip text.
                    if (_window != null && _provider.ToolTip != null)
                    {
                        _provider.ToolTip.SetToolTip(_window, _error);
                    }

                    if (_window != null)
                    {
                        // GetPhase toggles a provider-wide flag, so successively created windows
                        // get alternating phases; the Phase getter yields false unless Antiphased
                        // is set.
                        _window.Phase = _provider.GetPhase();

                        if (_provider.BlinkStyle == ErrorBlinkStyle.BlinkIfDifferentError)
                        {
                            // With the default BlinkCount of 5, the counter starts at 10, or at 11
                            // for a window in the odd phase. Each tick lowers it by one and
                            // toggles the icon, and it ends at 0 with the icon shown.
                            _blinkPhase = _provider.BlinkCount * 2;
                            if (_window.Phase)
                                _blinkPhase++;
                        }
                        else
                        {
                            _blinkPhase = 0;
                        }

                        if (_provider.BlinkStyle != ErrorBlinkStyle.NeverBlink)
                        {
                            // One timer serves all items; if it is already running, StartBlinking
                            // leaves it as it is.
                            _provider.StartBlinking();
                        }
                    }
                }
            }

            private void KillWindow()
            {
                if (_window != null)
                {
                    _blinkPhase = 0;
                    if (_provider.ToolTip != null)
                    {
                        // The tooltip text is cleared while the window still exists, before it is
                        // disposed.
                        _provider.ToolTip.SetToolTip(_window, null);
                    }

                    Control window = _window.Parent;
                    _window.Dispose();
                    _window = null;

                    // Repaints the former parent so the area under the removed icon is redrawn;
                    // this is skipped when the parent is itself being torn down.
                    if (window != null && !window.Disposing && !window.IsDisposed)
                    {
                        window.Invalidate();
                    }
                }
            }
            #endregion

            #region Utility

            /// <summary>
            /// Returns the icon rectangle in the parent's coordinates, sized to the image in use,
            /// so a hot image of a different size shifts the bounds while hovered. Example: Bounds
            /// (100, 50, 80, 20), a 16x16 image, padding 2 and MiddleRight give x = 180 + 2 = 182
            /// and y = 50 + (20 - 16) / 2 = 52.
            /// </summary>
            internal Rectangle GetImageBounds(bool hovered)
            {
                int x = 0;
                int y = 0;
                Size size = _provider.GetInnerImage(hovered).Size;

                Rectangle rect = _control.Bounds;
                switch (_iconAlignment)
                {
                    case ErrorIconAlignment.TopLeft:
                    case ErrorIconAlignment.MiddleLeft:
                    case ErrorIconAlignment.BottomLeft:
                        // Left alignments place the icon outside the control's left edge, with the
                        // padding between the two.
                        x = rect.Left - size.Width - _iconPadding;
                        break;

                    case ErrorIconAlignment.TopRight:
                    case ErrorIconAlignment.MiddleRight:
                    case ErrorIconAlignment.BottomRight:
                        x = rect.Right + _iconPadding;
                        break;
                }

                switch (_iconAlignment)
                {
                    case ErrorIconAlignment.TopRight:
                    case ErrorIconAlignment.TopLeft:
                        y = rect.Top;
                        break;

                    case ErrorIconAlignment.MiddleRight:
                    case ErrorIconAlignment.MiddleLeft:
                        y = rect.Top + (rect.Height - size.Height) / 2;
                        break;

                    case ErrorIconAlignment.BottomRight:
                    case ErrorIconAlignment.BottomLeft:
                        // Aligns the icon's bottom edge with the control's bottom edge.
                        y = rect.Bottom - size.Height;
                        break;
                }

                return new Rectangle(x, y, size.Width, size.Height);
            }

            /// <summary>
            /// timerCaused is passed through so the window steps its blink counter only on timer
            /// ticks.
            /// </summary>
            internal void UpdateWindow(bool timerCaused)
            {
                if (_window != null)
                {
                    _window.Update(timerCaused);
                }
            }
            #endregion
        }
        #endregion
    }
}
