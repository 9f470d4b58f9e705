using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Tests
{
    public class SuperTooltipTests
    {
        private class HoverControl : Control
        {
            public void MouseIn() { OnMouseEnter(EventArgs.Empty); }
            public void MouseOut() { OnMouseLeave(EventArgs.Empty); }
        }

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
                C1.Win.SuperTooltip.PopupEventArgs popup = null;
                tip.Popup += (s, e) => popup = e;

                control.MouseIn();
                Assert.Null(popup); // not before the initial delay
                PumpUntil(() => popup != null);

                Assert.NotNull(popup);
                Assert.Same(control, popup.Control);
                Assert.Equal("<b>Save</b> the document", popup.Text);
                control.MouseOut();
                tip.Hide();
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
                control.MouseIn();
                control.MouseOut();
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
                provider.ToolTip = tip;

                provider.SetError(box, "<b>Required</b>");

                Assert.Equal("<b>Required</b>", provider.GetError(box));
                Control icon = parent.Controls.Cast<Control>().Single(c => c != box);
                Assert.Equal("<b>Required</b>", tip.GetToolTip(icon));

                provider.SetError(box, string.Empty);
                Assert.Equal(string.Empty, tip.GetToolTip(icon));
            }
        }

        [Fact]
        public void ErrorProviderShowsTheErrorsOfItsDataSource()
        {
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
                table.Rows[0].ClearErrors();
                provider.UpdateBinding();
                Assert.Equal(string.Empty, provider.GetError(box));
            }
        }
    }
}
