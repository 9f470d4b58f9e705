/*
 * Holds the ribbon's tab-row arrow panel and the column panel used for accessibility. ArrowPanel
 * wraps one ArrowButton, and its ApplyStyleSet passes the style set on so the button's background
 * and glyph child are restyled together. The ArrowButton forwards clicks and the accessible
 * default action to the ribbon's ClickArrowButton, and UpdateStyle picks its brush and glyph from
 * the pressed and hot state and the ribbon's hidden and simplified modes. XRibbonColumnPanel is a
 * named pane for accessibility that reports its child elements.
 */
using System.Collections;
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class ArrowPanel : ColumnPanel
    {
        ArrowButton _arrowButton;

        public ArrowPanel(XRibbon ribbon)
        {
            _arrowButton = new ArrowButton(ribbon);
            this.Children.Add(_arrowButton);
        }

        internal void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            this.Style = xss[XRibbonStyles.TabArrowPanel];
            _arrowButton.ApplyStyleSet(xss);
        }


        internal ArrowButton Arrow
        {
            get
            {
                return _arrowButton;
            }
        }

        internal class ArrowButton : ButtonElement, IRibbonAccessibleElement
        {
            #region Initialize
            /// <summary>
            /// The ribbon is required: clicks, glyph choice and sizing all read it.
            /// </summary>
            XRibbon _xRibbon = null;
            ElementAccessibleObject _accObject = null;
            /// <summary>
            /// Plain child element that shows the glyph through its style's BackImage.
            /// </summary>
            Element _arrow = null;
            internal ArrowButton(XRibbon ribbon)
            {
                _xRibbon = ribbon;
                _arrow = new Element();
                this.Children.Add(_arrow);
            }
            #endregion

            #region IRibbonAccessibleElement Members
            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    // Created on first request and cached, so every later call returns the same
                    // object.
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get { return AccessibleRole.PushButton; }
            }

            string IRibbonAccessibleElement.Name
            {
                get { return "ChangeView"; }
            }

            string IRibbonAccessibleElement.Value
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }

            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    AccessibleStates accState = AccessibleStates.Default;
                    // Default is reported for an enabled button, Default plus Unavailable for a
                    // disabled one.
                    if (this.IsEnabled == false) accState |= AccessibleStates.Unavailable;
                    return accState;
                }
            }

            ArrayList IRibbonAccessibleElement.Children
            {
                // The button exposes no accessible children.
                get { return null; }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "ChangeView"; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
                // The accessible action runs only on an enabled, visible button, while a mouse
                // click through OnClick calls the ribbon without that check.
                if (this.IsEnabled && this.IsVisible)
                    _xRibbon.ClickArrowButton();
            }

            void IRibbonAccessibleElement.Focus()
            {
            }
            #endregion

            protected override void OnClick()
            {
                _xRibbon.ClickArrowButton();
            }

            #region Style
            protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
            {
                XStyleSet xss = (XStyleSet)ds.Owner;
                RibbonStyle rs = xss.RibbonStyle;
                StyleColorSet cs = rs.ColorSet;
                StyleBrushSet bs = rs.BrushSet;
                StyleColor sc;
                switch (ds.Name)
                {
                    case nameof(XRibbonStyles.TabArrowButton):
                        // Pressed wins over hot; in neither state the back brush is not set here.
                        if (IsPressed)
                            ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.Pressed);
                        else if (IsHot)
                            ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.Hot);
                        break;
                    case nameof(XRibbonStyles.TabArrow):
                        sc = StyleColor.DropDownArrow;
                        if (IsPressed)
                            sc = StyleColor.DropDownArrowPressed;
                        else if (IsHot)
                            sc = StyleColor.DropDownArrowHot;
                        // A hidden ribbon that does not allow the simplified view shows the pin
                        // glyph; otherwise simplified mode shows the down arrow and the normal
                        // mode the up arrow, each colored with the state's arrow color.
                        if (_xRibbon.IsHidden && !_xRibbon.Ribbon.AllowSimplifiedView)
                            ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabPin, cs[sc], false);
                        else if (_xRibbon.IsSimplified)
                            ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabArrowDown, cs[sc], false);
                        else
                            ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.TabArrowUp, cs[sc], false);
                        break;
                    default:
                        return false;
                }
                return true;
            }

            internal void ApplyStyleSet(XStyleSet xss)
            {
                RibbonStyle rs = xss.RibbonStyle;
                this.Style = xss[XRibbonStyles.TabArrowButton];
                _arrow.Style = xss[XRibbonStyles.TabArrow];
                // The glyph child is sized to the pin glyph in the same case that UpdateStyle
                // draws the pin; every other case uses the down arrow's size, which also serves
                // for the up arrow.
                if (_xRibbon.IsHidden && !_xRibbon.Ribbon.AllowSimplifiedView)
                    _arrow.Size = _arrow.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.TabPin));
                else
                    _arrow.Size = _arrow.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.TabArrowDown));
            }
            #endregion
        }
    }

    internal class XRibbonColumnPanel : ColumnPanel, IRibbonAccessibleElement
    {
        string _name = string.Empty;
        ElementAccessibleObject _accObject = null;
        internal XRibbonColumnPanel(string name)
        {
            // The name is reported as the accessible name.
            _name = name;
        }

        #region IRibbonAccessibleElement Members
        Element IRibbonAccessibleElement.Element
        {
            get { return this; }
        }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get 
            {
                // Created on first request and cached for later calls.
                if (_accObject == null)
                    _accObject = new ElementAccessibleObject(this);
                return _accObject; 
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role
        {
            get { return AccessibleRole.Pane; }
        }

        string IRibbonAccessibleElement.Name
        {
            get { return _name; }
        }

        string IRibbonAccessibleElement.Value
        {
            get
            {
                return string.Empty;
            }
            set 
            {
            }
        }

        AccessibleStates IRibbonAccessibleElement.State
        {
            get { return AccessibleStates.None; }
        }

        ArrayList IRibbonAccessibleElement.Children
        {
            get 
            {
                // A new list is built on each request from the panel's current children, so it
                // follows later additions and removals.
                ArrayList tempList = new ArrayList();
                RibbonUtil.EnumAccItems(tempList, this.Children);
                return tempList;
            }
        }

        string IRibbonAccessibleElement.DefaultAction
        {
            get { return string.Empty; }
        }

        void IRibbonAccessibleElement.DoDefaultAction()
        {
        }

        void IRibbonAccessibleElement.Focus()
        {
        }

        #endregion
    }
}
