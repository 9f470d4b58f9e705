/*
 * Renders the header row of one gallery group: a text element inside a header panel, styled with
 * menu-header brushes and colors. Empty text hides the text element. Accessibility reports the row
 * as a read-only list item named by its text, with Util.RemoveHotKeyPrefix applied. A top
 * separator line is drawn only for headers that are not the first among their siblings and whose
 * header brush color equals the drop-down background.
 */
using System;
using C1.Framework;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents text displayed in the header of the group in the <see cref="C1RibbonGallery"/>.
    /// </summary>
    internal class XRibbonGalleryGroup : XRibbonElement
    {
        private TextElement _textElement;

        internal XRibbonGalleryGroup(IRibbonItem ribbonItem)
            : base(ribbonItem)
		{
		}

        protected override void Initialize()
        {
            base.Initialize();

            _textElement = new TextElement();
            Children.Add(_textElement);
        }

        protected override AccessibleStates AccState
        {
            get
            {
                return base.AccState | AccessibleStates.ReadOnly;
            }
        }

        protected override AccessibleRole AccRole
        {
            get
            {
                return AccessibleRole.ListItem;
            }
        }

        protected override string AccName
        {
            get
            {
                String s = this.Text;
                // Falls back to base.AccName when the text is empty. Text must not be null here,
                // since Length is read.
                s = (s.Length > 0) ? Util.RemoveHotKeyPrefix(s) : base.AccName;
                return s;
            }
        }

        /// <summary>
        /// Текст группы.
        /// </summary>
        internal string Text
        {
            get
            {
                return _textElement.Text;
            }
            set
            {
                _textElement.Text = value;
                // Empty text hides the element. The value must not be null, because its Length is
                // read.
                _textElement.Visible = value.Length > 0;
            }
        }

        internal override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(_textElement);
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            switch (ds.Name)
            {
                case "HeaderPanel":
                {
                    ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.MenuHeader);

                    if (Parent != null)
                    {
                        // Example: the second header in a list, whose menu-header brush has the
                        // same color as the drop-down background, gets a top border one scaled
                        // pixel thick in the separator color. The first header, or any header with
                        // a different brush color, gets no border.
                        if (Parent.Children.IndexOf(this) != 0 &&
                            cs[StyleColor.DropDownBackground] == ds.BackBrushProvider.GetBrushColor())
                        {
                            ds.Border = Util.ThickScale(0, 1, 0, 0);
                            ds.BorderBrush = cs.GetBrush(StyleColor.DropDownItemSeparator);
                        }
                    }

                    break;
                }

                case "HeaderText":
                {
                    ds.ForeColor = cs[StyleColor.MenuHeaderText];
                    break;
                }

                default:
                    return false;
            }

            return true;
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;

            Style = xss[XMenuStyles.HeaderPanel];
            _textElement.Style = xss[XMenuStyles.HeaderText];
            // The height is the menu header font height inflated by the header text style.
            _textElement.Height = _textElement.Style.InflateHeight(xss.MenuHeaderFontHeight);
        }
    }
}
