/*
 * Draws one error icon as a transparent, non-focusable child of the control's parent, and turns
 * mouse clicks on it into the provider's click events. ControlItem creates and positions the
 * window, and the provider's timer calls Update through the item to advance the blink state.
 * OnPaint then draws the provider's current image only while the computed visibility flag is set.
 * Hovering keeps the icon visible and can switch it to the hot image. A small type converter lets
 * the tooltip property expand in a property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
    partial class C1SuperErrorProvider
    {
        internal class ErrorWindow : Control
        {
            #region Fields

            private ControlItem _item;
            private C1SuperErrorProvider _provider;
            private bool _hovered;
            /// <summary>
            /// Assigned by ControlItem from the provider's alternating GetPhase value.
            /// </summary>
            private bool _phase;
            /// <summary>
            /// Result of the latest Update; OnPaint draws nothing while this is false.
            /// </summary>
            private bool _visible = true;
            #endregion

            #region Constructor

            public ErrorWindow(C1SuperErrorProvider provider, ControlItem item)
            {
                _provider = provider;
                _item = item;
                // Made non-selectable, and painted by the control itself over a transparent
                // background, so only the image covers the parent.
                this.SetStyle(ControlStyles.Selectable, false);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                this.BackColor = Color.Transparent;
            }
            #endregion

            #region Public properties

            public bool Phase
            {
                // Without Antiphased, every window reports false and all icons blink in step.
                get { return _phase && _provider.Antiphased; }
                set { _phase = value; }
            }
            #endregion

            #region Window behavior

            public void Update(bool timerCaused)
            {
                // Timer ticks are ignored while the mouse is over the icon, which keeps it steady
                // and leaves its blink counter untouched.
                if (timerCaused && _hovered)
                    return;

                _visible = true;
                // Bounds are recomputed on every update because the hovered image may differ in
                // size.
                this.Bounds = _item.GetImageBounds(_hovered);

                if (!_hovered)
                {
                    if (_provider.BlinkStyle == ErrorBlinkStyle.AlwaysBlink)
                    {
                        // ShowIcon flips on each tick, and the XOR with Phase shows the antiphased
                        // windows while the others are hidden.
                        _visible = _provider.ShowIcon ^ this.Phase;
                    }
                    else if (_provider.BlinkStyle == ErrorBlinkStyle.BlinkIfDifferentError)
                    {
                        if (_item.ToolTipShown)
                        {
                            // Once the tooltip has popped up, blinking for this error ends and the
                            // icon stays visible.
                            _item.BlinkPhase = 0;
                        }
                        else
                        {
                            _visible = ((_item.BlinkPhase & 1) == 0);

                            // Only timer ticks use up the counter; updates caused by moves or
                            // property changes just redraw.
                            if (timerCaused && _item.BlinkPhase > 0)
                            {
                                _item.BlinkPhase--;
                            }
                        }
                    }
                }

                this.Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (_visible)
                {
                    e.Graphics.DrawImage(_provider.GetInnerImage(_hovered), this.ClientRectangle);
                }
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);

                // The click location is converted to screen coordinates for the event arguments.
                IconClickEventArgs args = new IconClickEventArgs(
                    _item.Control,
                    _item.Error,
                    e.Button,
                    e.Clicks,
                    this.PointToScreen(e.Location));

                _provider.OnIconClick(args);
            }

            protected override void OnMouseDoubleClick(MouseEventArgs e)
            {
                base.OnMouseDoubleClick(e);

                IconClickEventArgs args = new IconClickEventArgs(
                    _item.Control,
                    _item.Error,
                    e.Button,
                    e.Clicks,
                    this.PointToScreen(e.Location));

                _provider.OnIconDoubleClick(args);
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                // Hover state is tracked only when there is a hot image to show or blinking to
                // suspend.
                if (_provider.ImageHot != null || _provider.BlinkStyle != ErrorBlinkStyle.NeverBlink)
                {
                    _hovered = true;
                    this.Update(false);
                }
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);

                if (_hovered)
                {
                    _hovered = false;
                    this.Update(false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Reports that the C1SuperTooltip value has sub-properties, so a property grid can expand
        /// the tooltip property.
        /// </summary>
        internal class TooltipConverter : ComponentConverter
        {
            public TooltipConverter() :
                base(typeof(C1SuperTooltip))
            {
            }
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
}
