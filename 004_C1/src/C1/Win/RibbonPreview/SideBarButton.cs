/*
 * Paints one side bar button of a C1RibbonPreview and ties a splitter panel to a side bar command
 * and a ribbon preview action. The constructor stores the button in the panel's Tag, so code
 * holding the panel can reach it. Draw reads the owner's hot and pressed command flags and picks
 * one of four border and fill color pairs. It paints them into Bounds, then centers the owner's
 * image for the command. Bounds must be set before Draw; until then it is an empty rectangle at
 * the origin.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.SplitContainer;

namespace C1.Win.RibbonPreview
{
    internal class SideBarButton
    {
        private C1RibbonPreview _rpc;
        private C1SplitterPanel _panel;
        private SideBarCommands _command;
        private RibbonPreviewAction _action;
        private Rectangle _bounds; 

        internal SideBarButton(C1RibbonPreview rpc, C1SplitterPanel panel, SideBarCommands command, RibbonPreviewAction action)
        {
            _rpc = rpc;
            _command = command;
            _action = action;
            _panel = panel;
            // Links the panel back to this button; a later assignment to the panel's Tag would
            // break that link.
            _panel.Tag = this;
        }

        internal C1SplitterPanel Panel
        {
            get { return _panel; }
        }

        internal SideBarCommands Command
        {
            get { return _command; }
        }

        internal RibbonPreviewAction Action
        {
            get { return _action; }
        }


        internal Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        internal void Draw(Graphics g)
        {
            Color borderColor, fillingColor;
            // The command counts as hot only when all of its flag bits are set in the owner's hot
            // flags; the same rule applies to pressed.
            bool isHot = (_rpc.HotSideBarCommands & _command) == _command;
            bool isPressed = (_rpc.PressedSideBarCommands & _command) == _command;
            
            if (!isHot && !isPressed)
            {
                //  normal
                borderColor = _rpc.SbcNormalBorder;
                fillingColor = _rpc.SbcNormalFilling;
            }
            else if (!isPressed)
            {
                //  hot
                borderColor = _rpc.SbcHotBorder;
                fillingColor = _rpc.SbcHotFilling;
            }
            else if (!isHot)
            {
                //  pressed
                borderColor = _rpc.SbcPressedBorder;
                fillingColor = _rpc.SbcPressedFilling;
            }
            else
            {
                //  hot|pressed
                borderColor = _rpc.SbcHotPressedBorder;
                fillingColor = _rpc.SbcHotPressedFilling;
            }

            Rectangle r = _bounds;
            // An empty color means nothing is drawn for that part, so either the fill or the
            // border can be turned off.
            if (!fillingColor.IsEmpty)
            {
                Brush b = new SolidBrush(fillingColor);
                g.FillRectangle(b, r);
                b.Dispose();
            }
            if (!borderColor.IsEmpty)
            {
                Pen pen = new Pen(borderColor);
                // DrawRectangle outlines one pixel past the given width and height, so shrinking
                // by one keeps the border inside _bounds; r stays shrunk for the image below.
                r.Width -= 1;
                r.Height -= 1;
                g.DrawRectangle(pen, r);
                pen.Dispose();
            }

            //  Draw button image
            Size sz = new Size(Util.Scale(r.Size.Width), Util.Scale(r.Size.Height));
            // The image is requested at the scaled size of r but drawn into r's unscaled size.
            Image img = _rpc.GetSideBarButtonImage(_command, sz);
            // Example: bounds at (0,0) sized 24x24 with a border give r of 23x23, so x = 0 + (24 -
            // 23) / 2 = 0 by integer division.
            int x = _bounds.X + (_bounds.Width - r.Size.Height) / 2;
            int y = _bounds.Y + (_bounds.Height - r.Size.Height) / 2;
            g.DrawImage(img, new Rectangle(x, y, r.Size.Width, r.Size.Height));
        }
    }
}
