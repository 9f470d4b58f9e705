/*
 * Exercises the element-based view framework through subclasses that expose protected paint and
 * mouse handlers, so tests can drive layout, painting and hit testing without showing a window.
 * CreateRow builds the shared fixture: a row panel of three padded red buttons and a status text
 * in a 300×40 view. The tests read element bounds, sample pixels of an off-screen bitmap, and
 * follow hot and pressed states and the Click names recorded in a list. Other tests check that an
 * edit box takes its panel's back brush, and that a super label turns markup into styled words and
 * raises LinkClicked only over its link.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Tests
{
    public class XViewTests
    {
        /// <summary>An XView whose paint and mouse input a test can drive.</summary>
        private class TestView : XView
        {
            /// <summary>
            /// The background is painted first so the view's BackColor fills the bitmap before the
            /// elements draw over it. Both calls get the whole client rectangle.
            /// </summary>
            public void PaintTo(Graphics g)
            {
                OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
            /// <summary>
            /// Mouse helpers in client coordinates: a move with no button held, and a left press or
            /// release with a click count of 1.
            /// </summary>
            public void MoveTo(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
            public void Down(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Up(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        }

        private class TestLabel : C1SuperLabel
        {
            /// <summary>
            /// A press and a release at the same point, so the label sees a full click there.
            /// </summary>
            public void ClickAt(Point p)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
        }

        /// <summary>
        /// Integer division rounds down: X = 10, Width = 25 gives x = 22.
        /// </summary>
        private static Point Center(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// All three buttons share one Style object, so a change to buttonStyle reaches every
        /// button. Layout runs before the view is returned, so callers can read bounds at once.
        /// </summary>
        private static TestView CreateRow(out ButtonElement[] buttons, out TextElement text, List<string> clicks)
        {
            Style buttonStyle = new Style();
            buttonStyle.BackColor = Color.Red;
            buttonStyle.Padding = new Thickness(6, 3, 6, 3);
            buttonStyle.ForeColor = Color.Black;
            RowPanel row = new RowPanel(new Style());
            row.Style.ChildSpacing = new Size(4, 0);
            buttons = new ButtonElement[3];
            for (int i = 0; i < buttons.Length; i++)
            {
                // name is declared inside the loop, so each Click delegate captures its own "B0",
                // "B1" or "B2".
                string name = "B" + i;
                buttons[i] = new ButtonElement(buttonStyle, name);
                buttons[i].Click += delegate { clicks.Add(name); };
                row.Children.Add(buttons[i]);
            }
            text = new TextElement(new Style(), "Status");
            row.Children.Add(text);
            TestView view = new TestView();
            view.BackColor = Color.White;
            view.Size = new Size(300, 40);
            view.Element = row;
            view.PerformElementLayout();
            return view;
        }

        [Fact]
        public void RowOfButtonsLaysOutPaintsAndRoutesClickToTheButtonUnderTheMouse()
        {
            var clicks = new List<string>();
            ButtonElement[] buttons;
            TextElement text;
            using (TestView view = CreateRow(out buttons, out text, clicks))
            {
                // laid out left to right, each button wide enough for its padded text
                Rectangle[] r = Array.ConvertAll(buttons, b => view.GetBounds(b));
                Rectangle rt = view.GetBounds(text);
                for (int i = 0; i < r.Length; i++)
                {
                    // The padding alone is 6 + 6 wide and 3 + 3 high, so these bounds show that
                    // the text added to each button's size.
                    Assert.True(r[i].Width > 12 && r[i].Height > 6, "button " + i + " " + r[i]);
                    if (i > 0)
                        Assert.True(r[i].Left >= r[i - 1].Right + 4, "spacing " + r[i - 1] + " " + r[i]);
                }
                Assert.True(rt.Left >= r[2].Right && rt.Width > 0);

                // painted: the buttons' red background, text drawn in black inside them, the view's white elsewhere
                using (Bitmap bmp = new Bitmap(300, 40))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        view.PaintTo(g);
                    // This point is 2 pixels in and 1 down from the button's corner, inside the
                    // padding, so it shows background and not text.
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(r[1].Left + 2, r[1].Top + 1).ToArgb());
                    // This is the last pixel of the 300×40 bitmap, which the test expects no
                    // element to cover.
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(299, 39).ToArgb());
                    bool dark = false;
                    // Any pixel with brightness below 0.3 counts as text, and the scan stops at
                    // the first one found.
                    for (int x = r[0].Left; x < r[0].Right && !dark; x++)
                        for (int y = r[0].Top; y < r[0].Bottom && !dark; y++)
                            dark = bmp.GetPixel(x, y).GetBrightness() < 0.3f;
                    Assert.True(dark, "no text pixels in the first button");
                }

                // a click on the middle button: hot while hovered, pressed while held, then Click
                Point p = Center(r[1]);
                // Hovering makes only the button under the point hot; pressing and releasing there
                // adds one Click.
                view.MoveTo(p);
                Assert.True(buttons[1].IsHot);
                Assert.False(buttons[0].IsHot);
                view.Down(p);
                Assert.True(buttons[1].IsPressed);
                view.Up(p);
                Assert.False(buttons[1].IsPressed);
                Assert.Equal(new[] { "B1" }, clicks.ToArray());

                // a click on the text element reaches no button
                view.MoveTo(Center(rt));
                view.Down(Center(rt));
                view.Up(Center(rt));
                Assert.Equal(new[] { "B1" }, clicks.ToArray());
            }
        }

        [Fact]
        public void ButtonReleasedOutsideItselfDoesNotClick()
        {
            var clicks = new List<string>();
            ButtonElement[] buttons;
            TextElement text;
            using (TestView view = CreateRow(out buttons, out text, clicks))
            {
                Point p0 = Center(view.GetBounds(buttons[0]));
                Point p2 = Center(view.GetBounds(buttons[2]));
                view.MoveTo(p0);
                view.Down(p0);
                // the pressed button keeps the mouse: moving onto another button does not make that one hot
                view.MoveTo(p2);
                Assert.False(buttons[0].IsHot);
                Assert.False(buttons[2].IsHot);
                // The release lands over another button, so no Click is raised and the pressed
                // state clears.
                view.Up(p2);
                Assert.Empty(clicks);
                Assert.False(buttons[0].IsPressed);
            }
        }

        [Fact]
        public void EditBoxTakesTheBackBrushOfItsPanelWhenPainted()
        {
            RowPanel panel = new RowPanel(new Style());
            panel.Style.BackBrush = new SolidBrush(Color.White);
            TextBoxElement box = new TextBoxElement(new Style());
            box.Text = "Find";
            panel.Children.Add(box);
            using (TestView view = new TestView())
            using (Bitmap bmp = new Bitmap(200, 30))
            {
                // The view is red and the panel's brush is white, so the box's colour shows which
                // one it took. The assertion is made after painting.
                view.BackColor = Color.Red;
                view.Size = bmp.Size;
                view.Element = panel;
                using (Graphics g = Graphics.FromImage(bmp))
                    view.PaintTo(g);
                Assert.Equal(Color.White.ToArgb(), box.TextBox.BackColor.ToArgb());
            }
        }

        [Fact]
        public void SuperLabelShowsHtmlAndRaisesLinkClickedOnlyForItsLink()
        {
            using (TestLabel label = new TestLabel())
            {
                label.Size = new Size(400, 60);
                // The <br/> splits the markup into two lines, and the link carries both an href
                // and a target.
                label.Text = "<b>Bold</b> text, <font color=\"#008000\">green</font><br/>and a <a href=\"http://example.com/x\" target=\"_blank\">link here</a>";
                label.PerformElementLayout();
                var clicked = new List<C1SuperLabelLinkClickedEventArgs>();
                label.LinkClicked += (s, e) => clicked.Add(e);

                // the markup became two lines of words; the bold word is in a bold font
                var words = new List<TextElement>();
                Collect(label.Element, words);
                TextElement bold = words.Find(w => w.Text.Trim() == "Bold");
                LinkElement link = (LinkElement)words.Find(w => w is LinkElement);
                TextElement plain = words.Find(w => w.Text.Trim() == "text,");
                Assert.True(bold.Style.Font.Bold);
                Assert.False(plain.Style.Font.Bold);
                Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), words.Find(w => w.Text.Trim() == "green").Style.ForeColor.ToArgb());
                // The link counts as being on the second line when its top is at or below the bold
                // word's bottom.
                Rectangle rl = label.GetBounds(link), rb = label.GetBounds(bold);
                Assert.True(rl.Top >= rb.Bottom, "the link should be on the second line");

                // A click on a plain word raises nothing; a click on the link raises one event
                // with its href and target.
                label.ClickAt(Center(label.GetBounds(plain)));
                Assert.Empty(clicked);
                label.ClickAt(Center(rl));
                Assert.Single(clicked);
                Assert.Equal("http://example.com/x", clicked[0].HRef);
                Assert.Equal("_blank", clicked[0].Target);
            }
        }

        /// <summary>
        /// Walks the element tree depth first, adding each TextElement, link elements included, in
        /// visiting order. It also descends into a TextElement's own children when it has any.
        /// </summary>
        private static void Collect(Element e, List<TextElement> words)
        {
            if (e is TextElement)
                words.Add((TextElement)e);
            if (e.HasChildren)
                foreach (Element c in e.Children)
                    Collect(c, words);
        }
    }
}
