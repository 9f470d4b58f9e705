/*
 * Implements a ribbon group's dialog launcher button on top of the ordinary ribbon button. It is
 * kept out of the QAT and drag operations, and it takes no image properties. Its key tip text
 * comes from the enclosing group and is placed below the button. The glyph and background are
 * styled from the current enabled, pressed and hot state, and a click raises the owning group's
 * dialog launcher event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Localization;
using System.Runtime.CompilerServices;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Ribbon button implementation.
    /// </summary>
    internal class XRibbonLauncherButton : XRibbonButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XRibbonLauncherButton"/> class.
        /// </summary>
        internal XRibbonLauncherButton(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }


        // A user cannot create a group without a label. If the button can be moved or copied to the QAT, it would be possible to do so.
        internal override bool CanBeAddedToQat
        {
            get { return false; }
        }

        /// <summary>
        /// Returning false keeps the launcher out of drag operations, matching its exclusion from
        /// the QAT.
        /// </summary>
        internal override bool IsDraggable
        {
            get { return false; }
        }

        #region Supports properties
        /// <summary>
        /// No image property, large image or medium image is supported, because the launcher's
        /// picture comes from the style set's DialogLauncher glyph in UpdateStyle.
        /// </summary>
        internal override bool SupportsImageProperty()
        {
            return false;
        }

        internal override bool SupportsLargeImage()
        {
            return false;
        }

        internal override bool SupportsMediumImage()
        {
            return false;
        }
        #endregion

        internal override Point GetKeyTipLocation(Size size, Rectangle rc)
        {
            // The key tip is centered horizontally and its top sits one third of its height above
            // the bottom edge; for example rc (10,20,30,16) and size 12x9 give x = (30-12)/2+10 =
            // 19 and y = 36-3 = 33, with integer division truncating.
            int x = (rc.Width - size.Width) / 2 + rc.X;
            int y = rc.Bottom - size.Height / 3;
            return new Point(x, y);
        }

        internal override string GetItemKeyTip()
        {
            // The key tip text is the nearest ancestor group's LauncherKeyTip; with no such
            // ancestor an empty string is returned.
            XRibbonGroup p = (XRibbonGroup)GetParentOfType(typeof(XRibbonGroup));
            if (p != null)
            {
                return p.LauncherKeyTip;
            }

            return String.Empty;
        }

        internal override string GetItemKeyLabel()
        {
            return String.Empty;
        }

        protected override AccessibleRole AccRole
        {
            get { return AccessibleRole.PushButton; }
        }

        protected override string AccName
        {
            get
            {
                // When the owning item is a RibbonGroup, the launcher reports that group's
                // accessible name; otherwise it falls back to the base name.
                RibbonGroup rg = RibbonItem as RibbonGroup;
                if (rg != null)
                {
                    return ((IRibbonAccessibleElement)rg.XRibbonGroup).Name;
                }
                else
                {
                    return base.AccName;
                }
            }
        }

        protected override string AccDefaultAction
        {
            get { return "Press"; }
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet scs = rs.ColorSet;
            // The style's name is matched directly against the element names below.
            string elName = ds.Name; // Style name corresponds to the element name

            switch (elName)
            {
                case "LauncherInner":
                    StyleColor sc;
                    // The disabled check comes first, so a disabled launcher uses the disabled
                    // glyph color even if it is hot or pressed; the disabled and normal states
                    // leave the back brush untouched.
                    if (!IsEnabled)
                    {
                        sc = StyleColor.GlyphDisabled;
                    }
                    else if (IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        sc = StyleColor.GlyphPressed;
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        sc = StyleColor.GlyphHot;
                    }
                    else
                    {
                        sc = StyleColor.Glyph;
                    }
                    // The DialogLauncher glyph is recolored with the chosen state color, and
                    // ds.RightToLeft is passed along with it.
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.DialogLauncher, scs[sc], ds.RightToLeft);
                    return true;

                // The outer element only gets a pressed or hot background and no glyph; every
                // other name returns false and is not handled here.
                case "LauncherOuter":
                    if (IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                    return true;

                default:
                    return false;
            }
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            // The outer style applies to this element and the inner style to Button, which matches
            // the two names handled in UpdateStyle.
            this.Style = xss[XGroupStyles.LauncherOuter];
            Button.Style = xss[XGroupStyles.LauncherInner];
            Size glyphSize = xss.RibbonStyle.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
            // The inner button is sized from the glyph size, grown by the inner style's Inflate.
            Button.Size = Button.Style.Inflate(glyphSize);
        }

        internal override Rectangle GetLabelRect(XView xView)
        {
            // The launcher has no label, so its label area is empty.
            return Rectangle.Empty;
        }

        internal override void PerformClick()
        {
            // The click does something only when the owning item is a RibbonGroup; otherwise it
            // does nothing.
            RibbonGroup rg = RibbonItem as RibbonGroup;
            if (rg != null)
            {
                rg.RaiseDialogLauncherClick();
            }
        }
    }
}
