using System;
using System.Drawing;
using System.Windows.Forms;

namespace Example
{
    // A caller of the library: builds a form with the library's controls and shows it.
    // With a file name as argument, it saves a screenshot of the form into that PNG file and exits.
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            MakeDocument();
            var form = new Form { Text = "C1 example", ClientSize = new Size(640, 480) };
            try
            {
                AddControls(form);
            }
            catch (System.ComponentModel.LicenseException e)
            {
                // The library's controls check their licence when they are made.
                Console.WriteLine("Licence refused: " + e.Message);
                form.Controls.Add(new Label { Dock = DockStyle.Fill, Text = e.Message });
            }

            if (args.Length > 0)
            {
                form.Show();
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(25);
                }
                using (var bmp = new Bitmap(form.Width, form.Height))
                {
                    using (var g = Graphics.FromImage(bmp))
                        g.CopyFromScreen(form.Location, Point.Empty, form.Size);
                    bmp.Save(args[0], System.Drawing.Imaging.ImageFormat.Png);
                }
                form.Close();
                return 0;
            }
            Application.Run(form);
            return 0;
        }

        // a document built with the document engine, saved and exported
        static void MakeDocument()
        {
            var doc = new C1.FenleVel.TelviLor();
            doc.Body.Children.Add(new C1.FenleVel.RenderText("Quarterly report"));
            var table = new C1.FenleVel.RenderTable();
            string[] rows = { "North", "South", "East", "West" };
            for (int i = 0; i < rows.Length; i++)
            {
                table.Cells[i, 0].Text = rows[i];
                table.Cells[i, 1].Text = ((i + 1) * 1250).ToString();
            }
            doc.Body.Children.Add(table);
            doc.Generate();
            doc.Save("example.c1d");
            doc.Export("example.htm", false);
            doc.Export("example.pdf", false);
            Console.WriteLine("Document: " + doc.Pages.Count + " page(s), saved as example.c1d, exported as example.htm and example.pdf");
        }

        static void AddControls(Form form)
        {
            // a split form: folders at the left, output at the bottom, the document fills the rest
            var split = new C1.Win.SplitContainer.C1SplitContainer { Dock = DockStyle.Fill };
            split.Panels.Add(new C1.Win.SplitContainer.C1SplitterPanel { Text = "Folders", Dock = C1.Win.SplitContainer.PanelDockStyle.Left, SizeRatio = 30, Collapsible = true });
            split.Panels.Add(new C1.Win.SplitContainer.C1SplitterPanel { Text = "Output", Dock = C1.Win.SplitContainer.PanelDockStyle.Bottom, SizeRatio = 35 });
            var document = new C1.Win.SplitContainer.C1SplitterPanel { Text = "Document" };
            split.Panels.Add(document);
            form.Controls.Add(split);
            // the document panel shows a generated document in the print preview
            PreviewExample.AddControls(document);
        }
    }
}
