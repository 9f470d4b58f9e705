/*
 * Builds the text of a table-of-contents entry: the paragraph text from the base class and, when
 * the owning RenderToc shows page numbers, a delimiter and the target's page number. The hyperlink
 * methods work out the character range of that appended text, so link collection and hit-testing
 * cover either the number alone or delimiter plus number, the same way InternalBuildC1Text added
 * it. Every option is read from the RenderToc the item belongs to and counts as off when there is
 * none.
 */
using System;
using C1.FenleVel.Localization;
using C1.FenleVel.Util;
using System.Collections.Generic;

namespace C1.FenleVel
{
    public class RenderTocItemFragment : RenderParagraphFragment
    {
        internal RenderTocItemFragment() : base()
        {
        }

        internal RenderTocItemFragment(RenderObject ro) 
            : base(ro)
        {
        }

        /// <summary>
        /// Both delimiters are one character long, which is what lets the hyperlink methods skip it
        /// with pos + 1. The tab works with the right-aligned tab stop added in
        /// InternalBuildC1Text.
        /// </summary>
        private string GetPageNumberDelimiter()
        {
            if (!PageNumbersAtRight)
            {
                return " ";
            }
            return "\t";
        }

        /// <summary>
        /// The number comes from the hyperlink's target. Zero, including the case with no hyperlink
        /// or no target, is shown as "???".
        /// </summary>
        private string GetPageNumberText()
        {
            int pn = 0;
            if (RenderObject.Hyperlink != null && RenderObject.Hyperlink.LinkTarget != null)
            {
                pn = RenderObject.Hyperlink.LinkTarget.GetPageNo(Page, Document);
            }
            if (pn == 0) return "???";
            return pn.ToString();
        }

        internal override void InternalBuildC1Text(C1TextBase c1Text, bool drawing)
        {
            base.InternalBuildC1Text(c1Text, drawing);

            if (PageNumbersAtRight)
            {
                double innerWidth;
                // While the document is generating, the width comes from the resolved child width
                // if the ChildRight dimension is known, and otherwise falls back to 0.
                if (Document.BusyState == BusyStateEnum.Generating)
                { //buildCalulated does some mess with InnerWidth, for example sets "0" for TOC
                    if (RenderObject.ResolvedInfo.HasDim(RefDim.ChildRight))
                    {
                        innerWidth = RenderObject.ResolvedInfo.ChildWidth; // InnerWidth can be changed here.
                    }
                    else
                    {
                        innerWidth = 0.0;
                    }
                }
                else
                {
                    innerWidth = InnerWidth;
                }

                // A right-aligned tab stop at the inner width, filled with RenderToc.FillChar,
                // puts the page number at the right edge and fills the gap before it.
                c1Text.TabPositions.Add(
                    new C1TextBase.TabPosition(innerWidth,
                    TabAlignmentEnum.Right, RenderToc.FillChar));
            }

            if (ShowPageNumbers)
            {
                // With links on numbers only, the delimiter is plain unlinked text and only the
                // number carries the hyperlink. Otherwise delimiter and number are added as one
                // linked run.
                if (LinksOnPageNumbersOnly)
                {
                    // Add delimiter
                    c1Text.AddText(Document, GetPageNumberDelimiter(), RenderObject.Style,
                        null, Int32.MinValue, null, null, drawing);

                    // Add page number itself
                    c1Text.AddText(Document, GetPageNumberText(), RenderObject.Style,
                        null, Int32.MinValue,
                        RenderObject.Hyperlink,
                        RenderObject.Hyperlink != null ? RenderObject.Hyperlink.LinkTarget : null,
                        drawing);
                }
                else
                {
                    c1Text.AddText(Document, GetPageNumberDelimiter() + GetPageNumberText(), RenderObject.Style,
                        null, Int32.MinValue,
                        RenderObject.Hyperlink,
                        RenderObject.Hyperlink != null ? RenderObject.Hyperlink.LinkTarget : null,
                        drawing);
                }
            }
        }


        internal override void GetAdditionalHyperlinks(C1HyperlinkInfoCollection hyperlinks, Dictionary<RenderFragment, C1TextBase> c1Texts, int pos)
        {
            if (ShowPageNumbers && RenderObject.Hyperlink != null)
            {
                C1LinkTarget lt = RenderObject.GetLinkTarget(this);
                if (LinksOnPageNumbersOnly)
                {
                    // pos + 1 skips the one-character delimiter. With pos 20 and page "12" the
                    // range is 21 with length 2; in the other branch it is 20 with length 3.
                    AddHyperlinkInfo(hyperlinks, c1Texts, RenderObject.Hyperlink, lt, pos + 1, GetPageNumberText().Length);
                }
                else
                {
                    AddHyperlinkInfo(hyperlinks, c1Texts, RenderObject.Hyperlink, lt, pos, (GetPageNumberDelimiter() + GetPageNumberText()).Length);
                }
            }
        }

        internal override C1HyperlinkInfo FindAdditionaHyperlink(PointD pt, ref C1TextBase c1Text, int pos)
        {
            // Hit-testing uses the same ranges as GetAdditionalHyperlinks and returns null when
            // page numbers are hidden or there is no hyperlink.
            if (ShowPageNumbers && RenderObject.Hyperlink != null)
            {
                if (LinksOnPageNumbersOnly)
                {
                    return CheckHyperlink(pt, RenderObject.Hyperlink, pos + 1,
                        GetPageNumberText().Length, ref c1Text);
                }
                return CheckHyperlink(pt, RenderObject.Hyperlink, pos,
                    (GetPageNumberDelimiter() + GetPageNumberText()).Length, ref c1Text);
            }
            return null;
        }

        private bool ShowPageNumbers
        {
            get
            {
                RenderToc toc = RenderToc; // may be null if this object belongs to the collection 
                // but not part of the RenderToc element (for example, is a RenderToc's children)
                return toc != null && toc.ShowPageNumbers;
            }
        }

        private bool PageNumbersAtRight
        {
            get
            {
                RenderToc toc = RenderToc;
                // Also requires ShowPageNumbers, so no tab stop is added when no number will
                // follow.
                return toc != null && toc.ShowPageNumbers && toc.PageNumbersAtRight;
            }
        }

        private bool LinksOnPageNumbersOnly
        {
            get
            {
                RenderToc toc = RenderToc;
                return toc != null && toc.LinksOnPageNumbersOnly;
            }
        }

        #region ** object model

        /// <summary>
        /// Gets a reference to the <see cref="RenderTocItem"/> object that is associated with the fragment.
        /// </summary>
        public new RenderTocItem RenderObject
        {
            get { return (RenderTocItem)base.RenderObject; }
        }

        public RenderToc RenderToc
        {
            // Taken from the associated RenderTocItem, and null when the item is not part of a
            // RenderToc.
            get { return RenderObject.RenderToc; }
        }

        #endregion
    }
}
