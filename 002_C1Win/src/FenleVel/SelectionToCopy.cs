/*
 * Reads a preview selection on demand for copying, covering PageCount pages starting at
 * FirstPageIdx. GetPages yields each page's EMF with its selected fragments. GetLines yields the
 * selected lines page by page, and GetText joins those lines into one string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using C1.FenleVel;
using C1.FenleVel.Export;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Provides the content of a preview selection for copying.
    /// </summary>
    internal class SelectionToCopy
    {
        public PreviewSelection Owner { get; private set; }

        public SelectionToCopy(PreviewSelection owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Returns the selected pages with their selected text fragments.
        /// </summary>
        public IEnumerable<EmfTextPage> GetPages()
        {
            int from = Owner.FirstPageIdx;
            int count = Owner.PageCount;
            for (int i = from; i < from + count; i++)
            {
                // Each page image is fetched and converted to EMF only when the consumer asks for
                // that page.
                Metafile metafile = Owner.Owner.Pages[i].GetImage(false) as Metafile;
                Metafile emf = GraphicsUtils.ConvertToEmf(metafile, (Graphics)null);
                List<EmfTextFragment> fragments = Owner.GetSelectedFragments(i);
                yield return new EmfTextPage(emf, fragments);
                // The converted copy is disposed only after the consumer asks for the next page,
                // so each EmfTextPage must be used before moving on.
                if (emf != metafile)
                {
                    emf.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the selected lines of text.
        /// </summary>
        public IEnumerable<string> GetLines()
        {
            int from = Owner.FirstPageIdx;
            int count = Owner.PageCount;
            for (int i = from; i < from + count; i++)
            {
                List<string> lines = Owner.GetSelectedLines(i);
                foreach (string line in lines)
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Returns the selected text, one line per row.
        /// </summary>
        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in GetLines())
            {
                sb.Append(line);
                sb.Append(Environment.NewLine);
            }
            // Drops the trailing newline, so lines a and b give a, newline, b, and no lines give
            // an empty string.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            }
            return sb.ToString();
        }
    }
}
