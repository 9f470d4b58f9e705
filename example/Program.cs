using System;
using System.Drawing;
using System.Windows.Forms;

namespace Example
{
    // A caller of the library: builds a form with the library's controls and shows it.
    // With a file name as argument, it draws the form into that PNG file and exits.
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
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
                using (var bmp = new Bitmap(form.Width, form.Height))
                {
                    form.DrawToBitmap(bmp, new Rectangle(Point.Empty, form.Size));
                    bmp.Save(args[0], System.Drawing.Imaging.ImageFormat.Png);
                }
                form.Close();
                return 0;
            }
            Application.Run(form);
            return 0;
        }

        static void AddControls(Form form)
        {
        }
    }
}
