/*
 * Records which pages use each font in the document's embedded font collection, so page output can
 * tell which fonts a page uses first and which it shares with a page that used them earlier. The
 * constructor scans every page's fragment tree, matching each text item to a collection font by
 * family name and style. Only after that scan does it build one FontInfo per font.
 */
using System;
using System.Collections.Generic;
using C1.FenleVel.Util;
using System.Diagnostics.CodeAnalysis;

namespace C1.FenleVel.Export.Xps
{
    // XML markup can not embed fonts so we have to simulate embedded
    // fonts behavior - font resource optimization per-page (see below)
    internal class XpsPagedFonts
    {
        private EmbeddedFontCollection _fonts;
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private Dictionary<EmbeddedFont, List<int>> _fontsPages = new Dictionary<EmbeddedFont, List<int>>();
        private Dictionary<EmbeddedFont, FontInfo> _fontInfos = new Dictionary<EmbeddedFont, FontInfo>();

        public XpsPagedFonts(TelviLor c1doc)
        {
            // The scan must run first because it assigns _fonts, which the loop below enumerates.
            _scanAutoEmbeddedFonts(c1doc);
            foreach (EmbeddedFont ef in _fonts)
                _fontInfos.Add(ef, new FontInfo(ef));
        }

        /// <summary>
        /// A font goes to firstUse when pageIndex is the first entry in its list, and to reuse when
        /// pageIndex appears later in the list. For example, a list of [2, 5] puts the font in
        /// firstUse for page 2, in reuse for page 5, and in neither for page 3. Fonts that cannot
        /// be embedded, or that no text matched, are skipped.
        /// </summary>
        public void GetPageFonts(int pageIndex, out List<EmbeddedFont> firstUse, out List<EmbeddedFont> reuse)
        {
            firstUse = new List<EmbeddedFont>();
            reuse = new List<EmbeddedFont>();
            foreach (KeyValuePair<EmbeddedFont, List<int>> kv in _fontsPages)
                if (kv.Key.CanEmbed)
                {
                    List<int> pageIndices = kv.Value;
                    if (pageIndices.Count > 0)
                    {
                        if (pageIndices[0] == pageIndex)
                            firstUse.Add(kv.Key);
                        else if (pageIndices.Contains(pageIndex))
                            reuse.Add(kv.Key);
                    }
                }
        }

        public FontInfo GetFontInfo(EmbeddedFont ef)
        {
            // Throws KeyNotFoundException for a font that is not in the document's collection.
            return _fontInfos[ef];
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void _scanAutoEmbeddedFonts(TelviLor c1doc)
        {
            _fonts = c1doc.EmbeddedFonts;
            // Every collection font starts with an empty page list, so the indexer in the fragment
            // scan finds an entry for any match taken from this collection.
            foreach (EmbeddedFont ef in _fonts)
                _fontsPages.Add(ef, new List<int>());

            foreach (C1Page page in c1doc.Pages)
                if (page.HasFragments)
                    _scanFragmentAutoEmbeddedFonts(page.Fragments);
        }

        private void _scanFragmentAutoEmbeddedFonts(RenderFragmentCollection fragments)
        {
            foreach (RenderFragment frag in fragments)
            {
                IRenderTextFragment irtf = frag as IRenderTextFragment;
                if (irtf != null)
                {
                    C1TextBase c1Text = irtf.BuildC1Text(true);
                    if (c1Text != null && c1Text.Items != null && c1Text.Items.Count > 0)
                        for (int i = 0; i < c1Text.Items.Count; i++)
                        {
                            C1TextBase.TextItemBase tib = c1Text.Items[i] as C1TextBase.TextItemBase;
                            if (tib != null)
                            {
                                // A page index is added at most once per font, however many text
                                // items on that page resolve to it.
                                EmbeddedFont ef = _fonts.FindBestMatch(tib.FontFamilyName, int.MinValue, tib.FontStyle);
                                List<int> pageIndices = _fontsPages[ef];
                                if (!pageIndices.Contains(frag.Page.Index))
                                    pageIndices.Add(frag.Page.Index);
                            }
                        }
                }
                // Children are scanned even when the parent is not text, so text nested inside
                // other fragments is still counted.
                if (frag.HasChildren)
                    _scanFragmentAutoEmbeddedFonts(frag.Children);
            }
        }
    }
}
