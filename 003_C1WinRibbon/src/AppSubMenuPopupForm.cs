using System.Drawing;
using System.Windows.Forms;
using C1.Framework;


namespace C1.Win.Ribbon
{
    /// <summary>
    /// The long, wide menu that pops out next to the App menu.
    /// </summary>
    
    internal class AppSubMenuPopupForm : MenuPopupForm
    {
        public AppSubMenuPopupForm(XRibbonDropDownBase ownerDropDown)
            : base(ownerDropDown)
        {
            // do nothing
        }

        /// <summary>
        /// Sizes the submenu to cover the application menu's right pane in screen coordinates;
        /// without a host form, the values passed in are kept.
        /// </summary>
        protected override bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            this.XView.AutoSizeElement = C1.Framework.AutoSizeElement.Height;
            BasePopupForm hostForm = this.OwnerDropDown.HostDropDownForm;

            if (hostForm != null)
            {
                RibbonApplicationMenu me = ((C1Ribbon)((IRibbonElement)this.OwnerDropDown).RibbonItem.RibbonControl).ApplicationMenu;
                Element rightpane = me.XRibbonAppMenu.XRibbonAppMenuPane.RightPane;
                Rectangle rect = hostForm.XView.GetBounds(rightpane);
                rect = hostForm.XView.RectangleToScreen(rect);

                // adjust the bounds a little bit, so that we can
                // stretch the item panel's width.
                rect.X -= 1;
                rect.Y -= 1;
                rect.Width -= 2;
                rect.Height -= 2;

                ScrollablePanel sp = this._pane.ScrollablePanel;
                sp.ScrollPosition = Point.Empty;
                this._pane.ItemPanel.Width = rect.Width;
                sp.Width = rect.Width;

                // and add back the borders
                x = rect.X;
                y = rect.Y;
                width = rect.Width + 4;

                // Without extended height, the submenu height equals the right pane's height.
                if (!me.AllowExtendedSubmenuHeight)
                {
                    this._pane.StackPanel.Size = rect.Size;
                    height = rect.Height + 4;
                }
                else
                {
                    // let's check the actual width and height for the bar pane item panel.
                    this._pane.StackPanel.Width = rect.Width;
                    // A height of -1 lets the layout measure the natural height. The theme is
                    // applied and the layout repeated because a change in scrollbar visibility can
                    // change the size.
                    sp.Height = -1;
                    using (Graphics g = this.XView.CreateGraphics())
                    {
                        sp.Layout(g);
                    }

                    // when the height of the entire panel changes,
                    // the vertical scollbar may also be displayed.
                    this.ApplyTheme();
                    using (Graphics g = this.XView.CreateGraphics())
                    {
                        sp.Layout(g);
                    }

                    if (sp.Height < rect.Height)
                    {
                        // the height should be as same as the right pane.
                        this._pane.StackPanel.Height = rect.Height;
                        height = rect.Height + 4;
                    }
                    else
                    {
                        // the height should be as high as to hold all items.
                        this._pane.StackPanel.Height = sp.Height;
                        height = sp.Height + 4;

                        // check if the menu will exceed the bottom,
                        // if that happens, set the height to the 
                        // max possible value.
                        Rectangle screenBounds =
                            Screen.FromRectangle(ownerBounds).WorkingArea;

                        // The height is clamped to the bottom of the working area, with the stack
                        // panel 4 pixels shorter to leave room for the borders.
                        if (y + height > screenBounds.Bottom)
                        {
                            height = screenBounds.Bottom - y;
                            this._pane.StackPanel.Height = height - 4;
                        }
                    }
                }
            }

            return true;
        }
    }
}
