/*
 * xUnit tests that put a real WinForms ribbon, status bar or ribbon form on a shown form, act on
 * it through synthesized mouse messages, key-tip service calls or property changes, and then check
 * element bounds, visibility, selection, raised events and the colours of rendered bitmaps or
 * screen pixels. Create builds a fixed two-tab layout and passes it to Show, which attaches it to
 * the form and shows it. Tests reach some items by index in that layout, so reordering Create
 * changes what they find. Input reaches elements in the ribbon through TestRibbon's protected
 * handlers, and elements in popups through ClickIn, which uses reflection on whichever view hosts
 * them. Most steps run Application.DoEvents or Pump between an action and its asserts, so that
 * queued layout, painting and popup messages are handled first.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;
using Xunit;

namespace C1.Tests
{
    /// <summary>
    /// Each test builds its own form in a using block and disposes it at the end. The tests share
    /// only process-wide state: the cursor position and Application.OpenForms.
    /// </summary>
    public class RibbonTests
    {
        /// <summary>A ribbon whose mouse input a test can drive (made from the test host, so behind the licence check).</summary>
        private class TestRibbon : C1Ribbon
        {
            /// <summary>
            /// Sends a move with no button held, at p in ribbon client coordinates. This lets the
            /// ribbon update its hot element, as the combo test later checks through IsHot.
            /// </summary>
            public void Move(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
            /// <summary>
            /// The order is move, then press, then release. The move makes the element under p hot
            /// before the press arrives, and the release at the same point completes the click.
            /// </summary>
            public void Click(Point p)
            {
                // the ribbon's buttons check that the pointer is still over them when released
                Cursor.Position = PointToScreen(p);
                Move(p);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
            public void Click(Element e)
            {
                // These bounds come from the ribbon's own view, so this overload only reaches
                // elements laid out in the ribbon. Elements in popups go through ClickIn.
                Rectangle r = GetBounds(e);
                // The centre of the bounds: for example, bounds (100, 20, 40, 60) give the point
                // (120, 50).
                Click(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
            }
        }

        /// <summary>
        /// A press and release with the left button at the element's centre (moved by dx), in the
        /// view that hosts it: the ribbon or a popup's view.
        /// </summary>
        private static void ClickIn(Element e, int dx = 0)
        {
            // The host view is either the ribbon or a popup's view, and both coordinates and mouse
            // messages must go to it.
            XView view = e.HostControl;
            Rectangle r = view.GetBounds(e);
            // A positive dx moves the point right. With a width of 80 and dx = 80 / 2 - 3 = 37,
            // the point lands 3 pixels inside the right edge.
            Point p = new Point(r.X + r.Width / 2 + dx, r.Y + r.Height / 2);
            Cursor.Position = view.PointToScreen(p);
            // Reflection is needed because Control's mouse handlers are protected and the view is
            // not a TestRibbon. Each tuple's second item serves as both the button choice (0 gives
            // none, 1 gives left) and the click count.
            foreach (var call in new[] { Tuple.Create("OnMouseMove", 0), Tuple.Create("OnMouseDown", 1), Tuple.Create("OnMouseUp", 1) })
                typeof(Control).GetMethod(call.Item1, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view, new object[] { new MouseEventArgs(call.Item2 == 0 ? MouseButtons.None : MouseButtons.Left, call.Item2, p.X, p.Y, 0) });
        }

        /// <summary>
        /// Five rounds of DoEvents also handle messages that were posted while earlier ones were
        /// being handled, such as a popup opening or a layout after a tab switch; a single round
        /// can leave these queued.
        /// </summary>
        private static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>
        /// Holds the items that tests touch directly. The other items Create adds are reached by
        /// index through the groups.
        /// </summary>
        private class Parts
        {
            public TestRibbon Ribbon;
            public RibbonTab Home, View;
            public RibbonGroup Clipboard, Zoom;
            public RibbonButton Paste;
            public RibbonToggleButton Bold;
        }

        /// <summary>
        /// A ribbon with two tabs; the first holds buttons, a toggle and a split button, a menu, a
        /// combo box and a gallery; the QAT holds the paste button.
        /// </summary>
        private static Parts Create(Form form)
        {
            // Built as a TestRibbon so that tests can click its elements.
            var p = new Parts { Ribbon = new TestRibbon() };
            p.Home = new RibbonTab("&Home");
            p.Clipboard = new RibbonGroup("Clipboard");
            p.Paste = new RibbonButton("Paste");
            p.Bold = new RibbonToggleButton { Text = "Bold" };
            p.Clipboard.Items.Add(p.Paste);
            p.Clipboard.Items.Add(new RibbonButton("Copy"));
            p.Clipboard.Items.Add(p.Bold);
            var split = new RibbonSplitButton("Undo");
            split.Items.Add(new RibbonButton("Undo typing"));
            p.Clipboard.Items.Add(split);
            var font = new RibbonGroup("Font");
            var menu = new RibbonMenu { Text = "Styles" };
            menu.Items.Add(new RibbonButton("Heading"));
            font.Items.Add(menu);
            var combo = new RibbonComboBox { Label = "Size" };
            combo.Items.Add(new RibbonButton("10"));
            combo.Items.Add(new RibbonButton("12"));
            font.Items.Add(combo);
            var gallery = new RibbonGallery { Text = "Shapes" };
            gallery.Items.Add(new RibbonGalleryItem("Box"));
            gallery.Items.Add(new RibbonGalleryItem("Oval"));
            font.Items.Add(gallery);
            // The group order matters: Clipboard goes in at index 0 and Font at index 1. Tests
            // take Groups[1] as Font, with the menu, combo and gallery at Items 0, 1 and 2.
            p.Home.Groups.Add(p.Clipboard);
            p.Home.Groups.Add(font);
            p.View = new RibbonTab("&View");
            p.Zoom = new RibbonGroup("Zoom");
            p.Zoom.Items.Add(new RibbonButton("Zoom in"));
            p.View.Groups.Add(p.Zoom);
            return Show(form, p, p.Home, p.View);
        }

        /// <summary>Adds the tabs to the ribbon, the paste button to its QAT and the ribbon to the form, and shows the form.</summary>
        private static Parts Show(Form form, Parts p, params RibbonTab[] tabs)
        {
            foreach (RibbonTab tab in tabs)
                p.Ribbon.Tabs.Add(tab);
            // The QAT is given the same paste button object. The QAT test shows that the item the
            // QAT then holds is a different object from Paste.
            p.Ribbon.Qat.Items.Add(p.Paste);
            form.Controls.Add(p.Ribbon);
            // The DoEvents after showing lets the first layout run, so GetBounds returns laid-out
            // rectangles rather than empty ones.
            form.Show();
            Application.DoEvents();
            return p;
        }

        /// <summary>A ribbon form's ribbon with the tab Home, its group Clipboard and the paste button, also in the QAT.</summary>
        private static Parts CreateOnRibbonForm(C1RibbonForm form)
        {
            // The paste button here is built with a blank 16 by 16 bitmap as its image.
            var p = new Parts { Ribbon = new TestRibbon(), Home = new RibbonTab("Home"), Clipboard = new RibbonGroup("Clipboard"), Paste = new RibbonButton("Paste", new Bitmap(16, 16)) };
            p.Clipboard.Items.Add(p.Paste);
            p.Home.Groups.Add(p.Clipboard);
            return Show(form, p, p.Home);
        }

        private static Form NewForm()
        {
            // The fixed size gives every test the same client width, which RibbonLaysOutAndPaints
            // compares with the ribbon's width.
            return new Form { Size = new Size(900, 400) };
        }

        private static bool Shows(C1Ribbon ribbon, Element e)
        {
            // All three must hold: the element is visible, it is hosted by the ribbon itself
            // rather than by a popup view, and it has been laid out with a nonzero width. An
            // element on an unselected tab or in a minimized ribbon fails at least one of these.
            return e.IsVisible && e.HostControl == ribbon && ribbon.GetBounds(e).Width > 0;
        }

        [Fact]
        public void RibbonLaysOutAndPaints()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                TestRibbon ribbon = p.Ribbon;
                Assert.Equal(DockStyle.Top, ribbon.Dock);
                // Docked at the top, the ribbon spans the form's full client width.
                Assert.Equal(form.ClientSize.Width, ribbon.Width);
                Assert.True(Shows(ribbon, p.Paste.XRibbonElement));
                Assert.True(Shows(ribbon, p.Clipboard.XRibbonGroup));
                // the QAT holds a copy of the paste button
                Assert.Single(ribbon.Qat.Items);
                using (var bmp = new Bitmap(ribbon.Width, ribbon.Height))
                {
                    ribbon.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    // When the RIBBON_SHOT environment variable is set, its value is the file path
                    // the rendered ribbon is saved to.
                    string shot = Environment.GetEnvironmentVariable("RIBBON_SHOT");
                    if (shot != null)
                        bmp.Save(shot);
                    // the caption of the selected tab is drawn: its rectangle holds more than one colour
                    Rectangle tab = ribbon.GetBounds(p.Home.XRibbonTab);
                    // Each pixel's ARGB value goes into a set. A rectangle filled with one plain
                    // colour would give a count of exactly one.
                    var colors = new System.Collections.Generic.HashSet<int>();
                    for (int x = tab.Left; x < tab.Right; x++)
                        for (int y = tab.Top; y < tab.Bottom; y++)
                            colors.Add(bmp.GetPixel(x, y).ToArgb());
                    Assert.True(colors.Count > 1);
                }
            }
        }

        [Fact]
        public void ClickingAButtonRaisesItsClick()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                int clicks = 0;
                p.Paste.Click += (s, e) => clicks++;
                p.Ribbon.Click(p.Paste.XRibbonElement);
                Assert.Equal(1, clicks);

                // The toggle's state is compared with its own earlier value rather than a fixed
                // one, so the check holds for either default.
                bool pressed = p.Bold.Pressed;
                p.Ribbon.Click(p.Bold.XRibbonElement);
                Assert.NotEqual(pressed, p.Bold.Pressed);
            }
        }

        [Fact]
        public void SwitchingTabsShowsTheOtherTabsGroups()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                Assert.Same(p.Home, p.Ribbon.SelectedTab);
                // The tab is selected by clicking its header, the same way a user would.
                p.Ribbon.Click(p.View.XRibbonTab);
                Application.DoEvents();
                Assert.Same(p.View, p.Ribbon.SelectedTab);
                Assert.True(Shows(p.Ribbon, p.Zoom.XRibbonGroup));
                // Shows is not used here, because the group only has to be either hidden or no
                // longer hosted in the ribbon; a zero width alone would not count.
                Assert.False(p.Clipboard.XRibbonGroup.IsVisible && p.Clipboard.XRibbonGroup.HostControl == p.Ribbon);
            }
        }

        [Fact]
        public void MinimizingAndRestoringTheRibbon()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // The full height is recorded after layout, and restoring must return to exactly
                // this value.
                int full = p.Ribbon.Height;
                p.Ribbon.Minimized = true;
                Application.DoEvents();
                Assert.True(p.Ribbon.Minimized);
                Assert.True(p.Ribbon.Height < full);
                Assert.False(Shows(p.Ribbon, p.Clipboard.XRibbonGroup));
                p.Ribbon.Minimized = false;
                Application.DoEvents();
                Assert.Equal(full, p.Ribbon.Height);
                Assert.True(Shows(p.Ribbon, p.Clipboard.XRibbonGroup));
            }
        }

        [Fact]
        public void KeyTipsAppearOnAlt()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                form.Activate();
                // The key-tip service is reached through the IKeyTipControl interface. Pressing
                // and then releasing Alt with no other key between is what shows the tips.
                IKeyTipService kts = ((IKeyTipControl)p.Ribbon).KeyTipService;
                kts.HandleAltKeyDown();
                kts.HandleAltKeyUp();
                Application.DoEvents();
                Assert.True(kts.KeyTipsVisible);
                // a key tip window stands at each tab
                Assert.Equal(new[] { "H", "V" }, Application.OpenForms.OfType<KeyTipWindow>().Where(w => w.Visible).Select(w => w.KeyTip).OrderBy(t => t));
                // After hiding, no key tip window may remain visible.
                kts.HideKeyTips();
                Assert.False(kts.KeyTipsVisible);
                Assert.DoesNotContain(Application.OpenForms.OfType<KeyTipWindow>(), w => w.Visible);
            }
        }
        [Fact]
        public void StatusBarShowsLeftAndRightPanes()
        {
            using (var form = NewForm())
            {
                var bar = new C1StatusBar();
                var label = new RibbonLabel("Ready");
                var zoom = new RibbonTrackBar { Minimum = 10, Maximum = 200, Value = 100 };
                bar.LeftPaneItems.Add(label);
                bar.RightPaneItems.Add(zoom);
                form.Controls.Add(bar);
                form.Show();
                Application.DoEvents();
                // Unlike the ribbon, the status bar docks at the bottom.
                Assert.Equal(DockStyle.Bottom, bar.Dock);
                Rectangle lb = bar.GetBounds(label.XRibbonElement);
                Rectangle zb = bar.GetBounds(zoom.XRibbonElement);
                Assert.True(label.XRibbonElement.IsVisible && lb.Width > 0);
                Assert.True(zoom.XRibbonElement.IsVisible && zb.Width > 0);
                // the label at the left, the track bar in the right pane
                Assert.True(lb.Right <= zb.Left);
                Assert.True(zb.Right <= bar.ClientSize.Width);
                // Drawing the bar to a bitmap only checks that painting completes; no pixel is
                // checked.
                using (var bmp = new Bitmap(bar.Width, bar.Height))
                    bar.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
            }
        }

        [Fact]
        public void RibbonFormTakesTheStatusBarGripAsItsSizingCorner()
        {
            // A manual start position puts the window at a fixed screen point, so the grip's
            // screen coordinates come out positive.
            using (var form = new C1RibbonForm { Size = new Size(900, 400), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) })
            {
                var bar = new C1StatusBar();
                form.Controls.Add(bar);
                form.Show();
                Application.DoEvents();
                // the grip has no image here, so it is laid out with no height: give it its area's
                bar.XStatusBar.SizingGrip.Height = 14;
                bar.Refresh();
                // The grip's bounds are converted to screen coordinates, because WM_NCHITTEST
                // carries the point in screen coordinates.
                Rectangle grip = bar.RectangleToScreen(bar.GetBounds(bar.XStatusBar.SizingGrip));
                Point c = new Point(grip.X + grip.Width / 2, grip.Y + grip.Height / 2);
                // The lParam packs y into the high 16 bits and x into the low 16 bits. For
                // example, the point (900, 600) gives (600 << 16) | 900.
                var args = new object[] { Message.Create(form.Handle, 0x84 /* WM_NCHITTEST */, IntPtr.Zero, (IntPtr)((c.Y << 16) | c.X)) };
                // WndProc is protected and takes its Message by ref. Reflection writes the updated
                // Message back into args, which is why the Result is read from args[0].
                typeof(C1RibbonForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
                Assert.Equal(17 /* HTBOTTOMRIGHT */, (int)((Message)args[0]).Result);
            }
        }

        [Fact]
        public void BackstageViewOpensFromTheApplicationButtonWithItsTabs()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var backstage = new C1BackstageView();
                var info = new BackstageViewTab("Info") { Control = new Panel() };
                var open = new BackstageViewTab("Open") { Control = new Panel() };
                backstage.Items.Add(info);
                backstage.Items.Add(open);
                // Assigning the holder is what puts the backstage button into the ribbon, in the
                // application button's place.
                p.Ribbon.BackstageViewHolder = backstage;
                Application.DoEvents();
                // its button takes the application button's place in the tab row, at the left of the tabs
                Assert.Same(backstage.XRibbonElement, p.Ribbon.XRibbon.BackstageView);
                Assert.True(Shows(p.Ribbon, backstage.XRibbonElement));
                // The button's right edge must not pass the left edge of the Home tab.
                Assert.True(p.Ribbon.GetBounds(backstage.XRibbonElement).Right <= p.Ribbon.GetBounds(p.Home.XRibbonTab).Left);
                // its tabs are the items of its left pane
                Assert.Same(backstage, ((IRibbonItem)info).Owner);
                Assert.False(backstage.DroppedDown);

                // Clicking the button in the ribbon opens the backstage popup.
                p.Ribbon.Click(backstage.XRibbonElement);
                Application.DoEvents();
                Assert.True(backstage.DroppedDown);
                // the first tab is selected and its control shows
                Assert.True(info.Selected);
                Assert.True(info.Control.Visible);
                // the selected tab's page fills the popup right of the tabs, and only it shows
                Rectangle tabs = info.XRibbonElement.HostControl.GetBounds(info.XRibbonElement);
                // FindForm returns the popup form that hosts the pages, and its client size is
                // used for the size checks.
                Form popup = info.Control.FindForm();
                // The Open tab lives in the popup's view, so it is clicked through ClickIn rather
                // than through the ribbon.
                ClickIn(open.XRibbonElement);
                Pump();
                Assert.True(open.Selected);
                Assert.False(info.Control.Visible);
                Assert.True(open.Control.Visible);
                // The page must be at least as wide as the popup's client width minus the tab
                // column's right edge, with 4 pixels of slack. For example, a popup 800 wide with
                // the tabs ending at 150 needs a page at least 646 wide.
                Assert.True(open.Control.Width >= popup.ClientSize.Width - tabs.Right - 4);
                Assert.True(open.Control.Height >= popup.ClientSize.Height / 2);
                // The backstage is closed through its property before the form is disposed.
                backstage.DroppedDown = false;
                Application.DoEvents();
                Assert.False(backstage.DroppedDown);
            }
        }

        [Fact]
        public void PicksInDropDownsCloseThemAndActWithoutThrowing()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // Groups[1] is the Font group because of the order in Create.
                RibbonGroup font = p.Home.Groups[1];
                var menu = (RibbonMenu)font.Items[0];
                int clicks = 0;
                ((RibbonButton)menu.Items[0]).Click += (s, e) => clicks++;
                p.Ribbon.Click(menu.XRibbonElement);
                Pump();
                Assert.True(menu.DroppedDown);
                // the pick disposes the popup while its view still handles the release
                ClickIn(menu.Items[0].XRibbonElement);
                Pump();
                Assert.Equal(1, clicks);
                Assert.False(menu.DroppedDown);

                // the editable combo's list stays open (its text box keeps the focus) and takes a pick
                var combo = (RibbonComboBox)font.Items[1];
                // The list is opened through the property rather than by a click.
                combo.DroppedDown = true;
                Pump();
                Assert.True(combo.DroppedDown);
                // The click is aimed at the first child element of the second entry's element, in
                // the popup view that hosts it.
                ClickIn(combo.Items[1].XRibbonElement.Children[0]);
                Pump();
                // Picking the second entry sets the combo's selected index to 1 and closes the
                // list.
                Assert.Equal(1, combo.SelectedIndex);
                Assert.False(combo.DroppedDown);
            }
        }

        [Fact]
        public void GalleryItemTakesClicksAcrossItsWidth()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var gallery = (RibbonGallery)p.Home.Groups[1].Items[2];
                // The gallery sits in the ribbon's own view, so its bounds come from the ribbon.
                Element item = gallery.Items[1].XRibbonElement;
                // a click near the right edge of the item, right of its text
                ClickIn(item, p.Ribbon.GetBounds(item).Width / 2 - 3);
                Pump();
                Assert.Equal(1, gallery.SelectedIndex);
            }
        }

        [Fact]
        public void ComboEntryTakesClicksAcrossItsWidth()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var combo = (RibbonComboBox)p.Home.Groups[1].Items[1];
                combo.DroppedDown = true;
                Pump();
                // Combo entries live in the popup, so their bounds come from the entry's host view
                // rather than from the ribbon.
                Element entry = combo.Items[1].XRibbonElement;
                // a click near the right edge of the entry, right of its text
                ClickIn(entry, entry.HostControl.GetBounds(entry).Width / 2 - 3);
                Pump();
                Assert.Equal(1, combo.SelectedIndex);
            }
        }

        [Fact]
        public void ComboItemsGoStaleWhenItsVisibilityChangesAlone()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var combo = (RibbonComboBox)p.Home.Groups[1].Items[1];
                var x = (XRibbonComboBox)combo.XRibbonElement;
                // Refreshing the items first makes ItemsRefreshed start out true.
                x.EnsureItemsRefreshed(false);
                // Hovering 3 pixels inside the combo's top-left corner makes it hot without
                // clearing ItemsRefreshed. Hiding the combo afterwards is what must clear it.
                p.Ribbon.Move(p.Ribbon.GetBounds(x).Location + new Size(3, 3));
                Assert.True(x.IsHot);
                Assert.True(x.ItemsRefreshed);
                combo.Visible = false;
                Assert.False(x.ItemsRefreshed);
            }
        }

        [Fact]
        public void ComboTextIsDrawnWithItsAlignment()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // A drop-down-list combo is added to the Zoom group, and the View tab is selected
                // so the combo is laid out and drawn.
                var combo = new RibbonComboBox { DropDownStyle = RibbonComboBoxStyle.DropDownList };
                combo.Items.Add(new RibbonButton("10"));
                combo.SelectedIndex = 0;
                p.Zoom.Items.Add(combo);
                p.Ribbon.Click(p.View.XRibbonTab);
                Pump();
                // the mean x of the drawn text, from the left of the combo box
                Func<double> textX = () =>
                {
                    Rectangle b = p.Ribbon.GetBounds(combo.XRibbonElement);
                    using (var bmp = new Bitmap(p.Ribbon.Width, p.Ribbon.Height))
                    {
                        p.Ribbon.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                        // Pixels with a brightness below 0.5 are taken as text, and each one is
                        // recorded as its x offset from the combo's left edge.
                        var xs = Enumerable.Range(b.Left, b.Width).SelectMany(x => Enumerable.Range(b.Top, b.Height).Where(y => bmp.GetPixel(x, y).GetBrightness() < 0.5f).Select(y => x - b.Left)).ToList();
                        // At least one dark pixel must exist; Average on an empty list throws
                        // rather than returning a value.
                        Assert.NotEmpty(xs);
                        // The result is the mean x as a fraction of the combo's width. For
                        // example, dark pixels at offsets 10, 12 and 14 in a width of 80 give 12 /
                        // 80 = 0.15, which is in the left half.
                        return xs.Average() / b.Width;
                    }
                };
                Assert.True(textX() < 0.5);
                combo.TextAlign = HorizontalAlignment.Right;
                Pump();
                Assert.True(textX() > 0.5);
            }
        }

        [Fact]
        public void HostedEditBoxesLeaveWithTheirTabAndTakeTheBoxColour()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var find = new RibbonTextBox { Label = "Find" };
                p.Clipboard.Items.Add(find);
                Pump();
                // The element hosts a real WinForms TextBox, whose visibility and colour are
                // checked directly.
                TextBox box = ((XRibbonTextBox)find.XRibbonElement).TextBox;
                Assert.True(box.Visible);
                // The colours are compared as ARGB values, because Color equality also compares
                // whether a colour is named.
                Assert.Equal(p.Ribbon.RibbonStyle.ColorSet[StyleColor.BoxBackground].ToArgb(), box.BackColor.ToArgb());
                // Switching to the View tab must hide the hosted box, and switching back must show
                // it again.
                p.Ribbon.Click(p.View.XRibbonTab);
                Pump();
                Assert.False(box.Visible);
                p.Ribbon.Click(p.Home.XRibbonTab);
                Pump();
                Assert.True(box.Visible);
            }
        }

        [Fact]
        public void RemovingTheSelectedTabSelectsAnotherAndClearingLeavesNone()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // Removing the selected tab moves the selection to the remaining tab, View.
                p.Ribbon.Tabs.Remove(p.Home);
                Assert.Same(p.View, p.Ribbon.SelectedTab);
                p.Ribbon.Tabs.Clear();
                // With no tabs left, SelectedTab is null.
                Assert.Null(p.Ribbon.SelectedTab);
            }
        }

        [Fact]
        public void ToolbarsTakeRoomOnlyWithItemsAndLabelsTheirTextsWidth()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                XRibbon x = p.Ribbon.XRibbon;
                int height = p.Ribbon.Height;
                // With no items, both toolbars are laid out with a height of zero.
                Assert.Equal(0, p.Ribbon.GetBounds(x.TopToolBar).Height);
                Assert.Equal(0, p.Ribbon.GetBounds(x.BottomToolBar).Height);

                var top = new RibbonLabel("Top label");
                var inGroup = new RibbonLabel("Group label");
                p.Ribbon.TopToolBar.Items.Add(top);
                p.Clipboard.Items.Add(inGroup);
                Pump();
                Assert.True(p.Ribbon.GetBounds(x.TopToolBar).Height > 0);
                Assert.True(p.Ribbon.Height > height);
                // The width of "Group label" is the yardstick for both labels, and each label must
                // be wider than half of it. For example, a measured width of 70 requires each
                // label to be more than 35 wide.
                int textWidth = TextRenderer.MeasureText("Group label", p.Ribbon.Font).Width;
                Assert.True(p.Ribbon.GetBounds(top.XRibbonElement).Width > textWidth / 2);
                Assert.True(p.Ribbon.GetBounds(inGroup.XRibbonElement).Width > textWidth / 2);
            }
        }

        [Fact]
        public void ApplicationMenuOpensWithItsPanes()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // The application menu is given two left-pane buttons and one bottom-pane button
                // before it is opened.
                RibbonApplicationMenu menu = p.Ribbon.ApplicationMenu;
                var open = new RibbonButton("Open");
                menu.LeftPaneItems.Add(new RibbonButton("New"));
                menu.LeftPaneItems.Add(open);
                menu.BottomPaneItems.Add(new RibbonButton("Exit"));
                Pump();
                p.Ribbon.Click(menu.XRibbonElement);
                Pump();
                Assert.True(menu.DroppedDown);
                XView view = open.XRibbonElement.HostControl;
                // Once the menu is open, its items are hosted in a popup view, not in the ribbon.
                Assert.NotSame(p.Ribbon, view);
                Rectangle r = view.GetBounds(open.XRibbonElement);
                Assert.True(r.Width > 0 && r.Height > 0 && r.Bottom <= view.Height);
                // The popup must be taller than two rows of the Open button's height.
                Assert.True(view.Height > 2 * r.Height);
                // The menu is closed through its property before the form is disposed.
                menu.DroppedDown = false;
            }
        }

        [Fact]
        public void QatShowsItsCopyOfAButtonInTheCaptionRow()
        {
            using (var form = new C1RibbonForm { Size = new Size(900, 400), Text = "Document1" })
            {
                Parts p = CreateOnRibbonForm(form);
                C1Ribbon ribbon = p.Ribbon;
                RibbonButton paste = p.Paste;
                // The item at Qat.Items[0] is the one the QAT holds for Paste, and it must be a
                // different object from the button in the group.
                RibbonItem copy = ribbon.Qat.Items[0];
                Assert.NotSame(paste, copy);
                // the copy stands in the QAT, in the caption row beside the window caption
                Assert.Same(ribbon.Qat.XRibbonElement, copy.XRibbonElement.Parent);
                Assert.True(Shows(ribbon, copy.XRibbonElement));
                Rectangle b = ribbon.GetBounds(copy.XRibbonElement);
                Assert.True(b.Height > 0);
                // The QAT item ends at or before the left edge of the window caption.
                Assert.True(b.Right <= ribbon.GetBounds(ribbon.XRibbon.WindowCaption).Left);
            }
        }

        [Fact]
        public void RibbonFormPaintsTheRibbonsWholeWidthAndItsClientAreaOnScreen()
        {
            // A manual start position at the screen origin puts the window in a known place,
            // because the colours are read back from the screen with CopyFromScreen. Any window
            // covering it would change the colours read.
            using (var form = new C1RibbonForm { Size = new Size(900, 400), StartPosition = FormStartPosition.Manual, Location = Point.Empty })
            {
                Parts p = CreateOnRibbonForm(form);
                C1Ribbon ribbon = p.Ribbon;
                RibbonTab tab = p.Home;
                RibbonGroup group = p.Clipboard;
                // Ten rounds of DoEvents let the form and ribbon finish painting before the screen
                // is read.
                for (int i = 0; i < 10; i++)
                    Application.DoEvents();
                // Copies the single screen pixel under a control's client point pt into a 1 by 1
                // bitmap and returns its colour.
                Func<Control, Point, Color> onScreen = (c, pt) =>
                {
                    using (var bmp = new Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                            g.CopyFromScreen(c.PointToScreen(pt), Point.Empty, bmp.Size);
                        return bmp.GetPixel(0, 0);
                    }
                };
                // the bottom border of the group area runs on right of the last group
                Rectangle pages = ribbon.GetBounds(ribbon.XRibbon.TabPagesArea);
                int right = ribbon.GetBounds(group.XRibbonGroup).Right;
                // The point is halfway between the group's right edge and the ribbon's right edge,
                // on the last row of the pages area. For example, right = 300 and width = 900 give
                // x = 600.
                Assert.Equal(ribbon.RibbonStyle.ColorSet[StyleColor.TabBorder].ToArgb(), onScreen(ribbon, new Point((right + ribbon.Width) / 2, pages.Bottom - 1)).ToArgb());
                // the tab row right of the tab has the form background, and so has the client area below the ribbon
                Rectangle tb = ribbon.GetBounds(tab.XRibbonTab);
                // The point is halfway between the tab's right edge and the ribbon's right edge,
                // at the tab's vertical centre.
                Assert.Equal(form.BackColor.ToArgb(), onScreen(ribbon, new Point((tb.Right + ribbon.Width) / 2, tb.Top + tb.Height / 2)).ToArgb());
                // The sample is taken 50 pixels below the ribbon, inside the form's client area.
                Assert.Equal(form.BackColor.ToArgb(), onScreen(form, new Point(form.ClientSize.Width / 2, ribbon.Bottom + 50)).ToArgb());
            }
        }

        [Fact]
        public void RibbonFormHostsTheRibbonInItsCaption()
        {
            using (var form = new C1RibbonForm { Size = new Size(900, 400), Text = "Document1" })
            {
                // A plain C1Ribbon is used here; once it is added to the form and the form is
                // shown, the two objects refer to each other.
                var ribbon = new C1Ribbon();
                ribbon.Tabs.Add(new RibbonTab("Home"));
                form.Controls.Add(ribbon);
                form.Show();
                Application.DoEvents();
                Assert.Same(ribbon, form.Ribbon);
                Assert.Same(form, ribbon.RibbonForm);
                Assert.True(ribbon.XRibbon.WindowCaption.IsVisible);
            }
        }
            [Fact]
        public void SaveWritesTheBackstageViewThatLoadReads()
        {
            using (var form = NewForm())
            using (var other = NewForm())
            {
                var ribbon = new C1Ribbon();
                foreach (string name in new[] { "Home", "Insert", "View" })
                    ribbon.Tabs.Add(new RibbonTab(name));
                ribbon.ApplicationMenu.LeftPaneItems.Add(new RibbonButton("New"));
                // The backstage is attached by setting its Owner, not through BackstageViewHolder.
                var saved = new C1BackstageView { Owner = ribbon };
                saved.Items.Add(new BackstageViewTab("Info"));
                saved.Items.Add(new BackstageViewTab("Open"));
                form.Controls.Add(ribbon);
                var stream = new MemoryStream();
                // The whole layout, including the tabs, the application menu and the backstage
                // tabs, is written to the stream.
                ribbon.Save(stream);

                var loaded = new C1Ribbon();
                other.Controls.Add(loaded);
                var backstage = new C1BackstageView { Owner = loaded };
                // The receiving backstage is emptied first, so the two tabs checked afterwards can
                // only have come from the stream.
                backstage.Items.Clear();
                // ToArray copies the bytes into a new stream positioned at 0, so no rewind is
                // needed. Load returns true on success.
                Assert.True(loaded.Load(new MemoryStream(stream.ToArray())));
                Assert.Equal(new[] { "Info", "Open" }, backstage.Items.Cast<BackstageViewTab>().Select(t => t.Text));
                Assert.Equal(new[] { "Home", "Insert", "View" }, loaded.Tabs.Cast<RibbonTab>().Select(t => t.Text));
                Assert.Equal("New", ((RibbonButton)loaded.ApplicationMenu.LeftPaneItems[0]).Text);
            }
        }

        [Fact]
        public void SaveToAStreamLeavesItOpenAndLoadTakesOldImageIndexes()
        {
            var ribbon = new C1Ribbon();
            ribbon.Tabs.Add(new RibbonTab("Home"));
            var stream = new MemoryStream();
            ribbon.Save(stream);
            // This time the same stream is read back, so it is rewound. Setting Position would
            // throw if Save had disposed the stream.
            stream.Position = 0;
            var loaded = new C1Ribbon();
            Assert.True(loaded.Load(stream));
            Assert.Equal("Home", loaded.Tabs[0].Text);

            var bar = new C1StatusBar();
            bar.LeftPaneItems.Add(new RibbonLabel("Ready"));
            stream = new MemoryStream();
            // The status bar's panes go through the same save-and-load round trip.
            bar.Save(stream);
            stream.Position = 0;
            var other = new C1StatusBar();
            Assert.True(other.Load(stream));
            Assert.Equal("Ready", ((RibbonLabel)other.LeftPaneItems[0]).Text);
            // a layout of an older version names the button's image by its index in the image list
            var doc = new XmlDocument();
            // The older layout names the image by smallImageIndex, and loading from the
            // XmlDocument turns that into a bitmap icon with the same index.
            doc.LoadXml("<statusBar><leftPane><button text=\"Save\" smallImageIndex=\"0\" /></leftPane></statusBar>");
            Assert.True(other.Load(doc));
            Assert.Equal(0, ((C1BitmapIcon)((RibbonButton)other.LeftPaneItems[0]).IconSet[0]).ImageIndex);
        }

        [Fact]
        public void NumericBoxExponentTakesTheRoundingCarry()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                // With the E1 format, 9.99 rounds to a mantissa of 10.0. The carry moves into the
                // exponent and gives 1.0E+001, where .NET's E format writes at least three
                // exponent digits.
                var number = new RibbonNumericBox { Format = "E1", Maximum = 1000 };
                p.Clipboard.Items.Add(number);
                number.Value = 9.99m;
                Assert.Equal("1.0E+001", number.Text);
            }
        }

        [Fact]
        public void WhiteThemeHasPressedBrushes()
        {
            var style = new RibbonStyle();
            // The White lightness is refreshed, and both pressed brushes must have a colour
            // defined.
            style.Refresh(ThemeColor.Blue, ThemeLightness.White, false);
            Assert.NotEqual(Color.Empty, style.BrushSet.GetColor(StyleBrush.GroupButtonPressed));
            Assert.NotEqual(Color.Empty, style.BrushSet.GetColor(StyleBrush.DropDownPressedItem));
        }

        [Fact]
        public void KeyTipsAppearAfterTheSetDelayWhileAltIsHeld()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                form.Activate();
                // The delay is 50 ms. Alt is pressed but not released, so the tips can only appear
                // through the delay while the key is held.
                p.Ribbon.AltKeyPressDelay = 50;
                IKeyTipService kts = ((IKeyTipControl)p.Ribbon).KeyTipService;
                kts.HandleAltKeyDown();
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // Messages are pumped for up to 500 ms, waiting for the delayed tips to appear.
                while (!kts.KeyTipsVisible && watch.ElapsedMilliseconds < 500)
                    Application.DoEvents();
                Assert.True(kts.KeyTipsVisible);
                // The tips are hidden and Alt is released, leaving the service idle before the
                // form is disposed.
                kts.HideKeyTips();
                kts.HandleAltKeyUp();
            }
        }

        [Fact]
        public void ArrowKeysInAMenuSkipHiddenToggleButtons()
        {
            using (var form = NewForm())
            {
                Parts p = Create(form);
                var menu = (RibbonMenu)p.Home.Groups[1].Items[0];
                var toggles = new RibbonToggleGroup();
                var hidden = new RibbonToggleButton { Text = "Left", Visible = false };
                var shown = new RibbonToggleButton { Text = "Right" };
                toggles.Items.Add(hidden);
                toggles.Items.Add(shown);
                // The toggle group is inserted at index 0, with its first button hidden, so the
                // first item a Down key can reach is the second button.
                menu.Items.Insert(0, toggles);
                menu.DroppedDown = true;
                Pump();
                // The popup is reached through the drop-down element, cast to MenuPopupForm so
                // that its SelectedItem can be read.
                var popup = (MenuPopupForm)((XRibbonDropDownBase)menu.XRibbonElement).PopupForm;
                // OnKeyDown is protected, so the Down key is sent to the popup through reflection.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(popup, new object[] { new KeyEventArgs(Keys.Down) });
                // The hidden Left button is skipped and the selection lands on the shown Right
                // button.
                Assert.Same(shown.XRibbonElement, popup.SelectedItem);
                menu.DroppedDown = false;
            }
        }
    }
}
