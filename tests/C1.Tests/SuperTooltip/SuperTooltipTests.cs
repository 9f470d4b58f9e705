/*
 * Tests of the rich tooltip, the rich label and the error provider, run on a real WinForms message
 * loop. Hover is made either by calling the protected mouse handlers of a test control or by
 * moving the real pointer through XInput. The tooltip's delays only run out while messages are
 * pumped, so the tests pump with Application.DoEvents until a condition holds or a time limit
 * passes. Label layout is checked by collecting the text elements of the label's element tree and
 * comparing their bounds. Link colour is checked by drawing the label into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Tests
{
    public class SuperTooltipTests
    {
        /// <summary>
        /// Lets a test raise mouse enter and leave without a pointer, a form or a created window
        /// handle.
        /// </summary>
        private class HoverControl : Control
        {
            public void MouseIn() { OnMouseEnter(EventArgs.Empty); }
            public void MouseOut() { OnMouseLeave(EventArgs.Empty); }
        }

        /// <summary>
        /// Pumps messages so timer ticks and queued events run on this thread, checking done before
        /// each pass. It gives up after about 3000 ms even if done never holds, so the caller must
        /// still assert the condition afterwards. The 5 ms sleep keeps the loop from spinning.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < 3000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void TooltipPopsUpForTheHoveredControlAfterTheDelay()
        {
            using (var tip = new C1SuperTooltip())
            using (var control = new HoverControl())
            {
                tip.AutomaticDelay = 20;
                tip.SetToolTip(control, "<b>Save</b> the document");
                // The handler keeps the event args so the test can check which control and which
                // text the popup was raised for.
                C1.Win.SuperTooltip.PopupEventArgs popup = null;
                tip.Popup += (s, e) => popup = e;

                control.MouseIn();
                Assert.Null(popup); // not before the initial delay
                // The short 20 ms delay keeps this wait brief; the popup can only come while
                // messages are pumped here.
                PumpUntil(() => popup != null);

                Assert.NotNull(popup);
                Assert.Same(control, popup.Control);
                Assert.Equal("<b>Save</b> the document", popup.Text);
                control.MouseOut();
                tip.Hide();
            }
        }

        // the real pointer moved onto a control under Xvfb: the tip opens below the pointer,
        // so the control keeps the mouse and the tip pops up once
        [Fact]
        public void HoveredTooltipPopsUpOnceWhileThePointerStays()
        {
            // The form is placed at a fixed screen position so that points worked out from the
            // button's screen coordinates land on it.
            using (var form = new Form { ClientSize = new Size(300, 200), StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), ShowInTaskbar = false })
            using (var tip = new C1SuperTooltip())
            {
                var target = new Button { Text = "Save", Bounds = new Rectangle(50, 50, 200, 100) };
                form.Controls.Add(target);
                // without a window manager no form is active
                tip.ShowAlways = true;
                tip.SetToolTip(target, "<b>Save</b> the document");
                int popups = 0;
                tip.Popup += (s, e) => popups++;
                form.Show();
                XInput.PumpFor(300);
                // The pointer first goes to screen point (10,10), which is outside the form placed
                // at (100,100), so moving onto the button is a real enter from outside.
                XInput.MovePointer(new Point(10, 10));
                XInput.MovePointer(target.PointToScreen(new Point(100, 50)));
                // Two seconds of pumping after the move leave time for repeated popups, so a count
                // of exactly one shows the tip did not fire again.
                XInput.PumpFor(2000);
                Assert.Equal(1, popups);
                tip.Hide();
            }
        }

        /// <summary>
        /// Walks the label's element tree depth first with an explicit stack and collects every
        /// TextElement. Children come out in reverse order, which does not matter because callers
        /// find words by their text, not by position.
        /// </summary>
        private static List<TextElement> Words(C1SuperLabel label)
        {
            var words = new List<TextElement>();
            var stack = new Stack<Element>();
            stack.Push(label.Element);
            while (stack.Count > 0)
            {
                Element e = stack.Pop();
                if (e is TextElement)
                    words.Add((TextElement)e);
                if (e.HasChildren)
                    foreach (Element c in e.Children)
                        stack.Push(c);
            }
            return words;
        }

        /// <summary>
        /// Single throws unless exactly one element trims to the text, so every word looked up must
        /// occur once; Trim drops the spaces kept around words.
        /// </summary>
        private static Rectangle WordBounds(C1SuperLabel label, string text)
        {
            return label.GetBounds(Words(label).Single(w => w.Text.Trim() == text));
        }

        [Fact]
        public void TableCellsStandApartInColumns()
        {
            using (var label = new C1SuperLabel { AutoSize = true })
            {
                label.Text = "<table><tr><td>Key</td><td>Ctrl+S</td></tr><tr><td>Print preview</td><td>Ctrl+P</td></tr></table>";
                // "preview" stands for the second row's first cell, since "Print preview" is split
                // into separate words.
                Rectangle key = WordBounds(label, "Key"), save = WordBounds(label, "Ctrl+S");
                Rectangle print = WordBounds(label, "preview"), printKey = WordBounds(label, "Ctrl+P");
                Assert.True(save.Left > key.Right, key + " " + save);
                Assert.True(printKey.Left > print.Right, print + " " + printKey);
                // Both second-column cells must start at the same x, which shows the columns are
                // aligned across rows.
                Assert.Equal(save.Left, printKey.Left);
                Assert.True(printKey.Top >= save.Bottom, save + " " + printKey);
            }
        }

        [Fact]
        public void LineWithAnImageHoldsTheDescentOfItsText()
        {
            using (var label = new C1SuperLabel { AutoSize = true })
            using (var picture = new Bitmap(32, 32))
            {
                label.Images.Add(new ImageEntry("pic", picture));
                // The 32 px image is taller than the text, and "Gyp" has descenders, so the line
                // must make room for both the image and the text's descent.
                label.Text = "<img src=\"pic\">Gyp<br>next";
                Rectangle first = WordBounds(label, "Gyp"), next = WordBounds(label, "next");
                Assert.True(next.Top >= first.Bottom, first + " " + next);
                Assert.True(label.Height >= next.Bottom, label.Height + " " + next);
            }
        }

        [Fact]
        public void LinksAreBlue()
        {
            using (var label = new C1SuperLabel { AutoSize = true, ForeColor = Color.Black, BackColor = Color.White })
            {
                label.Text = "see <a href=\"http://example.com\">here</a>";
                Rectangle link = WordBounds(label, "here");
                // The label is drawn into a bitmap of its own size, and the link's rectangle is
                // scanned for any strongly blue pixel (blue above 150, red and green below 100).
                // Both loops stop at the first hit.
                using (var bmp = new Bitmap(label.Width, label.Height))
                {
                    label.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    bool blue = false;
                    for (int x = link.Left; x < link.Right && !blue; x++)
                        for (int y = link.Top; y < link.Bottom && !blue; y++)
                        {
                            Color c = bmp.GetPixel(x, y);
                            blue = c.B > 150 && c.R < 100 && c.G < 100;
                        }
                    Assert.True(blue, "no blue pixels in the link");
                }
            }
        }

        [Fact]
        public void TooltipDoesNotPopUpWhenTheMouseLeavesFirst()
        {
            using (var tip = new C1SuperTooltip())
            using (var control = new HoverControl())
            {
                tip.AutomaticDelay = 50;
                tip.SetToolTip(control, "text");
                int popups = 0;
                tip.Popup += (s, e) => popups++;
                // The mouse leaves before any message is pumped, so the pending popup must be
                // cancelled.
                control.MouseIn();
                control.MouseOut();
                // 200 ms of pumping is four times the 50 ms delay, long enough for a popup that
                // was not cancelled to appear.
                var sw = Stopwatch.StartNew();
                while (sw.ElapsedMilliseconds < 200)
                    Application.DoEvents();
                Assert.Equal(0, popups);
            }
        }

        [Fact]
        public void ErrorProviderShowsAnIconWindowWithTheErrorAsItsTooltip()
        {
            using (var parent = new Form { Width = 300, Height = 100, ShowInTaskbar = false })
            using (var tip = new C1SuperTooltip())
            using (var provider = new C1SuperErrorProvider())
            {
                var box = new TextBox { Left = 10, Top = 10, Width = 100 };
                parent.Controls.Add(box);
                parent.Show(); // the icon window is made only for a created, visible control
                // The provider shows its errors through this tooltip, so the icon's text can be
                // read back with GetToolTip.
                provider.ToolTip = tip;

                provider.SetError(box, "<b>Required</b>");

                Assert.Equal("<b>Required</b>", provider.GetError(box));
                // The provider adds its icon window to the parent next to the box, so it is the
                // only other control there.
                Control icon = parent.Controls.Cast<Control>().Single(c => c != box);
                Assert.Equal("<b>Required</b>", tip.GetToolTip(icon));

                provider.SetError(box, string.Empty);
                Assert.Equal(string.Empty, tip.GetToolTip(icon));
            }
        }

        [Fact]
        public void ErrorProviderShowsTheErrorsOfItsDataSource()
        {
            // One row whose Name column holds an error; the box is bound to that column so the
            // provider can tie the error to the box.
            var table = new System.Data.DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("");
            table.Rows[0].SetColumnError("Name", "Required");

            using (var parent = new Form { Width = 300, Height = 100, ShowInTaskbar = false })
            using (var provider = new C1SuperErrorProvider())
            {
                var box = new TextBox { Left = 10, Top = 10, Width = 100 };
                parent.Controls.Add(box);
                box.DataBindings.Add("Text", table, "Name");
                parent.Show();

                provider.ContainerControl = parent;
                provider.DataSource = table;

                Assert.Equal("Required", provider.GetError(box));
                // The provider only sees the cleared error after UpdateBinding rereads the data
                // source; the box then reports an empty string.
                table.Rows[0].ClearErrors();
                provider.UpdateBinding();
                Assert.Equal(string.Empty, provider.GetError(box));
            }
        }
    }
}
