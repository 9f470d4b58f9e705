/*
 * Turns pages of metafiles into text, with HTML as the provided form, and wraps finished HTML in
 * the clipboard HTML header. Each EmfTextPage pairs a Metafile with the fragments that pick text
 * out of its records. EmfTextExporterBase.Export writes a UTF-8 stream by calling ExportBegin
 * once, ExportPage for each page in order, and ExportEnd once. EmfTextToHtmlExporter feeds every
 * page into one HtmlClipboardExport and writes the gathered HTML only at the end.
 * ClipboardFormatter works on its own: it prefixes HTML with a header whose character offsets are
 * filled in by regex search.
 */
namespace C1.FenleVel.Export
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Text;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.IO;

    /// <summary>
    /// An indexed fragment of a metafile record containing exactly one EmfText record.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EmfTextFragment
    {
        public int EmfRecordIndex
        {
            get;
            private set;
        }

        public int EmfTextFirstIndex
        {
            get;
            private set;
        }

        public int EmfTextLastIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructs an indexed metafile fragment.
        /// </summary>
        /// <param name="recordIndex">The index of the containing metafile record.</param>
        /// <param name="firstTextIndex">The index of the first text character in the fragment</param>
        /// <param name="lastTextIndex">The index of the last text character in the fragment.</param>
        public EmfTextFragment(int recordIndex, int firstTextIndex, int lastTextIndex)
        {
            this.EmfRecordIndex = recordIndex;
            this.EmfTextFirstIndex = firstTextIndex;
            this.EmfTextLastIndex = lastTextIndex;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EmfTextPage
    {
        public Metafile Metafile
        {
            get;
            private set;
        }

        public List<EmfTextFragment> Fragments
        {
            get;
            private set;
        }

        public EmfTextPage(Metafile metafile, List<EmfTextFragment> fragments)
        {
            this.Metafile = metafile;
            this.Fragments = fragments;
        }
    }

    /// <summary>
    /// A generic class to export one or multiple pages of metafiles that contain EmfText records
    /// to a text stream.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class EmfTextExporterBase
    {
        /// <summary>
        /// Enumerated once per Export call; a lazily built sequence is run again on each call.
        /// </summary>
        protected IEnumerable<EmfTextPage> Pages
        {
            get;
            private set;
        }

        protected EmfTextExporterBase(IEnumerable<EmfTextPage> pages)
        {
            this.Pages = pages;
        }

        protected virtual void ExportBegin(TextWriter writer)
        {
        }

        protected virtual void ExportPage(TextWriter writer, EmfTextPage page)
        {
        }

        protected virtual void ExportEnd(TextWriter writer)
        {
        }

        /// <summary>
        /// The writer is flushed but not disposed, so the stream stays open and the caller keeps
        /// ownership of it.
        /// </summary>
        public void Export(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
                        
            this.ExportBegin(writer);

            foreach (var page in this.Pages)
            {
                this.ExportPage(writer, page);
            }

            this.ExportEnd(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Export metafiles with EmfTextRecord to HTML code.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EmfTextToHtmlExporter : EmfTextExporterBase
    {
        /// <summary>
        /// One renderer is shared by all pages, so output from every page accumulates in it until
        /// ExportEnd.
        /// </summary>
        private HtmlClipboardExport _export;

        public EmfTextToHtmlExporter(IEnumerable<EmfTextPage> pages) : base(pages)
        {
            this._export = new HtmlClipboardExport();
        }

        protected override void ExportBegin(TextWriter writer)
        {
        }

        protected override void ExportPage(TextWriter writer, EmfTextPage page)
        {
            // Fragments are assigned before Render on each page, so every render call sees that
            // page's own fragment list.
            _export.Fragments = page.Fragments;
            this._export.Render(page.Metafile, true);
        }

        protected override void ExportEnd(TextWriter writer)
        {
            // Nothing reaches the writer before this point; ExportBegin and ExportPage leave it
            // untouched.
            writer.Write(this._export.GetHtmlCode());
        }
    }

    /// <summary>
    /// Implementation of http://msdn.microsoft.com/en-us/library/ms649015%28v=VS.85%29.aspx
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ClipboardFormatter
    {
        /// <summary>
        /// Writes the position just past the first match as six zero-padded digits; for example, a
        /// match at index 120 of length 6 gives 000126. If nothing matches, Regex reports index 0
        /// and length 0, giving 000000.
        /// </summary>
        static string UpdateStartTag(string html, string tag, string search)
        {
            var m = Regex.Match(html, search, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            var index = (m.Index + m.Length).ToString("D6");
            return html.Replace(tag + ">>>>>>", tag + index);
        }

        /// <summary>
        /// Uses the start of the match rather than its end, so each End offset points at the first
        /// character of the closing marker.
        /// </summary>
        static string UpdateEndTag(string html, string tag, string search)
        {
            var m = Regex.Match(html, search, RegexOptions.Multiline | RegexOptions.IgnoreCase);
            var index = m.Index.ToString("D6");
            return html.Replace(tag + "<<<<<<", tag + index);
        }

        public static string HtmlToClipboard(string html)
        {
            // Each placeholder is six characters, the same width as D6 output, so filling one in
            // never shifts the text and no offset computed earlier or later goes stale.
            const string header =
                "Version:0.9\r\n" +
                "StartHTML:>>>>>>\r\n" +
                "EndHTML:<<<<<<\r\n" +
                "StartFragment:>>>>>>\r\n" +
                "EndFragment:<<<<<<\r\n" +
                "StartSelection:>>>>>>\r\n" +
                "EndSelection:<<<<<<\r\n";

            // The dot never matches a newline, so the greedy pattern runs to the end of the line
            // holding the body tag, and the start marker lands after that whole line.
            html = Regex.Replace(html, "<body.*>", "$&\r\n<!--StartFragment-->", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            html = Regex.Replace(html, "</body>", "<!--EndFragment-->\r\n$&", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // The header is prepended before any offset is computed, so every offset counts from
            // the first character of the header.
            html = header + html;

            html = UpdateStartTag(html, "StartHTML:", "<html.*>");
            html = UpdateStartTag(html, "StartFragment:", @"<!--StartFragment-->");
            // StartSelection and EndSelection search the same markers as the fragment fields, so
            // the selection always equals the fragment.
            html = UpdateStartTag(html, "StartSelection:", @"<!--StartFragment-->");

            html = UpdateEndTag(html, "EndHTML:", @"</html");
            html = UpdateEndTag(html, "EndFragment:", @"<!--EndFragment-->");
            html = UpdateEndTag(html, "EndSelection:", @"<!--EndFragment-->");

            return html;
        }
    }
}
