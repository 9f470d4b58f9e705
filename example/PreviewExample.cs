/*
 * Fills a parent control with a docked print preview of a generated TelviLor document of five
 * chapters, each with its own outline entry tied to its title.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.FenleVel;
using C1.Win.FenleVel;

namespace Example
{
    // The print preview on a generated document: a few pages of text with an outline entry each.
    static class PreviewExample
    {
        public static void AddControls(Control parent)
        {
            var doc = new TelviLor();
            for (int i = 1; i <= 5; i++)
            {
                var title = new RenderText("Chapter " + i, new Font("Arial", 20, FontStyle.Bold));
                // Every chapter after the first breaks to a new page, so chapter 1 begins on the
                // first page.
                if (i > 1)
                    title.BreakBefore = BreakEnum.Page;
                doc.Body.Children.Add(title);
                doc.Body.Children.Add(new RenderText("This is the text of chapter " + i + ". The preview shows the generated pages; "
                    + "the toolbars page through them, zoom them and change their layout."));
                // Each outline entry is tied to its chapter's title object.
                doc.Outlines.Add(new OutlineNode("Chapter " + i, title));
            }
            doc.Generate();

            var preview = new C1PrintPreviewControl { Dock = DockStyle.Fill };
            parent.Controls.Add(preview);
            preview.Document = doc;
        }
    }
}
