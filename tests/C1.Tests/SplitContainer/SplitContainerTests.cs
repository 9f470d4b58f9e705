/*
 * Builds a 600 x 400 C1SplitContainer with left, bottom and fill panels, drives it through a
 * subclass that calls the protected paint and mouse handlers, and checks the panel bounds, events
 * and painted pixels that result. Find searches the container's element tree for splitters,
 * collapsing handles and header text. GetBounds turns each element into client coordinates, and
 * Center picks the point that the mouse calls use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SplitContainer;
using Xunit;

namespace C1.Tests
{
    public class SplitContainerTests
    {
        /// <summary>A split container whose paint and mouse input a test can drive.</summary>
        private class TestSplitContainer : C1SplitContainer
        {
            public void PaintTo(Graphics g)
            {
                // Paints the whole client area onto the given Graphics, so a test can read the
                // result from a bitmap without showing a window.
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
            /// <summary>
            /// Mouse input calls the protected handlers directly with the left button; moves report
            /// zero clicks, presses and releases one.
            /// </summary>
            public void Down(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Drag(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0)); }
            public void Up(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            /// <summary>
            /// A press and release at one point with no move between, as the collapsing handle
            /// tests use it.
            /// </summary>
            public void Click(Point p) { Down(p); Up(p); }
        }

        // 600 x 400, splitters 4 wide, headers 21 high: panels in the order left, bottom, then the
        // last one, which fills what is left
        private static TestSplitContainer Create(out C1SplitterPanel left, out C1SplitterPanel bottom, out C1SplitterPanel fill)
        {
            var sc = new TestSplitContainer();
            sc.Size = new Size(600, 400);
            left = new C1SplitterPanel { Dock = PanelDockStyle.Left, Text = "Left" };
            bottom = new C1SplitterPanel { Dock = PanelDockStyle.Bottom, Text = "Bottom" };
            fill = new C1SplitterPanel { Text = "Fill" };
            sc.Panels.Add(left);
            sc.Panels.Add(bottom);
            sc.Panels.Add(fill);
            return sc;
        }

        /// <summary>
        /// Depth-first search that tests an element before its children and returns the first match
        /// of type T, or null when none matches; children are visited only when HasChildren is
        /// true.
        /// </summary>
        private static T Find<T>(Element e, Func<T, bool> match) where T : Element
        {
            T t = e as T;
            if (t != null && match(t))
                return t;
            if (e.HasChildren)
                foreach (Element c in e.Children)
                {
                    t = Find(c, match);
                    if (t != null)
                        return t;
                }
            return null;
        }

        private static Point Center(Rectangle r)
        {
            // Integer division truncates: a rectangle at X 298 that is 4 wide gives X 300.
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        [Fact]
        public void ThreePanelsShareTheContainer()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                // the left panel takes half of the width less its splitter, under its header
                Assert.Equal(new Rectangle(0, 21, 298, 379), left.Bounds);
                // the bottom panel half of the height right of the left splitter, the fill panel the rest
                Assert.Equal(new Rectangle(302, 223, 298, 177), bottom.Bounds);
                Assert.Equal(new Rectangle(302, 21, 298, 177), fill.Bounds);

                sc.Size = new Size(800, 500);
                // Layout follows the new size: (800 - 4) / 2 = 398 wide, 500 - 21 = 479 high.
                Assert.Equal(new Rectangle(0, 21, 398, 479), left.Bounds);
                Assert.Equal(800, fill.Bounds.Right);
                Assert.Equal(500, bottom.Bounds.Bottom);
            }
        }

        [Fact]
        public void DraggingTheSplitterResizesNeighboursWithinTheirMinimumSizes()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                // Counts SplitterMoved events, which should fire once per release and not on each
                // move.
                var moved = 0;
                sc.SplitterMoved += delegate { moved++; };
                fill.MinWidth = 100;
                // (each layout builds the splitters anew)
                Func<Point> splitter = () => Center(sc.GetBounds(Find<XSplitterV>(sc.Element, s => s.Panel == left)));
                Point p = splitter();

                // dragged 100 pixels left: the left panel narrows and the right ones widen
                sc.Down(p);
                sc.Drag(new Point(p.X - 50, p.Y));
                sc.Drag(new Point(p.X - 100, p.Y));
                sc.Up(new Point(p.X - 100, p.Y));
                Assert.Equal(1, moved);
                // 298 - 100 = 198; the fill panel starts after the 4-pixel splitter at 202 and is
                // 600 - 202 = 398 wide.
                Assert.Equal(198, left.Bounds.Width);
                Assert.Equal(202, fill.Bounds.Left);
                Assert.Equal(398, fill.Bounds.Width);
                Assert.Equal(398, bottom.Bounds.Width);

                // dragged far right: stops where the fill panel keeps its minimum width
                p = splitter();
                sc.Down(p);
                sc.Drag(new Point(590, p.Y));
                sc.Up(new Point(590, p.Y));
                Assert.Equal(100, fill.Bounds.Width);
                // The splitter stops at 600 - 100 - 4 = 496 for the left panel.
                Assert.Equal(496, left.Bounds.Width);

                // and far left: stops at the left panel's minimum width
                p = splitter();
                sc.Down(p);
                // Released at X 0 with no move first; the width is clamped to MinWidth on release.
                sc.Up(new Point(0, p.Y));
                Assert.Equal(left.MinWidth, left.Bounds.Width);
            }
        }

        [Fact]
        public void BottomPanelGrowsLiveWhenItsSplitterIsDraggedUp()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                // With live resizing, the panels change size on each move, before the button is
                // released.
                bottom.ResizeWhileDragging = true;
                Func<Point> splitter = () => Center(sc.GetBounds(Find<XSplitterH>(sc.Element, s => s.Panel == bottom)));
                Point p = splitter();
                sc.Down(p);
                sc.Drag(new Point(p.X, p.Y - 60));
                // resized while the button is still held
                Assert.Equal(177 + 60, bottom.Bounds.Height);
                Assert.Equal(177 - 60, fill.Bounds.Height);
                // the fill panel keeps its minimum height
                sc.Drag(new Point(p.X, 0));
                sc.Up(new Point(p.X, 0));
                // The fill panel's minimum height counts its 21-pixel header, so its bounds stop
                // 21 short of MinHeight.
                Assert.Equal(fill.MinHeight, fill.Bounds.Height + 21);
                // The bottom panel stays anchored to the container's bottom edge while it grows.
                Assert.Equal(400, bottom.Bounds.Bottom);
            }
        }

        [Fact]
        public void SplitterMovedSeesTheNewPanelSizes()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                Size seen = Size.Empty;
                // Reads the bounds when the event fires, so the assertions show the state the
                // handlers see.
                sc.SplitterMoved += delegate { seen = new Size(left.Bounds.Width, bottom.Bounds.Height); };
                Point p = Center(sc.GetBounds(Find<XSplitterH>(sc.Element, s => s.Panel == bottom)));
                sc.Down(p);
                sc.Drag(new Point(p.X, p.Y - 60));
                sc.Up(new Point(p.X, p.Y - 60));
                // The left width is still 298; the bottom height has grown by the 60 pixels of the
                // drag.
                Assert.Equal(new Size(298, 177 + 60), seen);
                p = Center(sc.GetBounds(Find<XSplitterV>(sc.Element, s => s.Panel == left)));
                sc.Down(p);
                sc.Drag(new Point(p.X - 100, p.Y));
                sc.Up(new Point(p.X - 100, p.Y));
                // The second drag changes only the left width; the bottom height from the first
                // drag stays.
                Assert.Equal(new Size(198, 177 + 60), seen);
            }
        }

        [Fact]
        public void CollapsingHandleHidesThePanelAndRestoresIt()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                left.Collapsible = true;
                Rectangle expanded = left.Bounds;
                // Collapsible adds a collapsing handle; the predicate accepts any handle, so the
                // first one found is used.
                XCollapsingHandle handle = Find<XCollapsingHandle>(sc.Element, h => true);
                Assert.NotNull(handle);

                sc.Click(Center(sc.GetBounds(handle)));
                Assert.False(left.Visible);
                Assert.True(left.Collapsed);
                // only the collapsing strip and a line stay at the left; the other panels take the rest
                Assert.Equal(sc.CollapsingAreaWidth + 1, fill.Bounds.Left);
                Assert.Equal(600, fill.Bounds.Right);

                // The handle is looked up again instead of reusing the earlier reference.
                handle = Find<XCollapsingHandle>(sc.Element, h => true);
                sc.Click(Center(sc.GetBounds(handle)));
                Assert.True(left.Visible);
                Assert.False(left.Collapsed);
                // Expanding restores exactly the bounds the panel had before it collapsed.
                Assert.Equal(expanded, left.Bounds);
            }
        }

        [Fact]
        public void SizeRatioAndFixedSizesAreHonoured()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                // a quarter of the height (less the splitter) for the bottom panel, header included
                bottom.SizeRatio = 25;
                // (400 - 4) * 25 / 100 = 99, less the 21-pixel header gives 78.
                Assert.Equal(99 - 21, bottom.Bounds.Height);

                // a fixed width stays when the container grows
                left.KeepRelativeSize = false;
                // With KeepRelativeSize off, the width set here no longer follows the container's
                // size.
                left.Width = 150;
                Assert.Equal(150, left.Bounds.Width);
                sc.Size = new Size(900, 400);
                Assert.Equal(150, left.Bounds.Width);
                // The fill panel takes the rest: 900 - 150 - 4 = 746.
                Assert.Equal(900 - 154, fill.Bounds.Width);
            }
        }

        [Fact]
        public void PanelHeaderShowsItsText()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                // A black header text gives dark pixels that the scan below can find.
                sc.HeaderForeColor = Color.Black;
                left.Text = "Folders";
                XTextElement text = Find<XTextElement>(sc.Element, t => t.Text == "Folders");
                Assert.NotNull(text);
                Rectangle r = sc.GetBounds(text);
                // The text must sit above the panel's top, inside its header, and be wider than
                // zero.
                Assert.True(r.Bottom <= left.Bounds.Top && r.Width > 0, r.ToString());

                using (Bitmap bmp = new Bitmap(600, 400))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        sc.PaintTo(g);
                    bool dark = false;
                    // The scan stops at the first pixel in the text bounds whose brightness is
                    // below 0.3.
                    for (int x = r.Left; x < r.Right && !dark; x++)
                        for (int y = r.Top; y < r.Bottom && !dark; y++)
                            dark = bmp.GetPixel(x, y).GetBrightness() < 0.3f;
                    Assert.True(dark, "no text pixels in the header");
                }
            }
        }

        [Fact]
        public void HeaderTextAlignPlacesTheTextInTheHeader()
        {
            C1SplitterPanel left, bottom, fill;
            using (var sc = Create(out left, out bottom, out fill))
            {
                left.Text = "Folders";
                // where the header text is when the container has painted
                Func<Rectangle> text = () =>
                {
                    using (Bitmap bmp = new Bitmap(600, 400))
                    using (Graphics g = Graphics.FromImage(bmp))
                        sc.PaintTo(g);
                    return sc.GetBounds(Find<XTextElement>(sc.Element, t => t.Text == "Folders"));
                };
                // With the default alignment the text starts within 20 pixels of the left edge.
                Assert.True(text().Left < 20, text().ToString());
                left.HeaderTextAlign = PanelTextAlign.Center;
                // The left panel starts at X 0, so half its width is its center; the text's center
                // must lie within 3 pixels of it.
                Assert.InRange(text().Left + text().Width / 2, left.Bounds.Width / 2 - 3, left.Bounds.Width / 2 + 3);
                left.HeaderTextAlign = PanelTextAlign.Right;
                // Right-aligned text ends within the last 20 pixels of the panel.
                Assert.InRange(text().Right, left.Bounds.Right - 20, left.Bounds.Right);
            }
        }
    }
}
