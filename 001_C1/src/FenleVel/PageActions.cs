/*
 * Defines the steps that can run at a split point while a document body is laid out: page breaks,
 * column and inline line breaks, and changes or restores of the page layout. Each action gets the
 * DocumentBody and the page area layout is in, where null means the body's current document point.
 * Through pageArea it hands back the area where layout goes on, or null when document generation
 * stopped during a page break. PageActions is the ordered list of such steps, with three shared
 * ready-made lists.
 */
using System.Collections.Generic;

namespace C1.FenleVel
{
    #region internal abstract class PageActionBase

    internal abstract class PageActionBase
    {
        /// <summary>
        /// A null curPageArea means work from body.CurDocPoint; the out value is the area to
        /// continue layout in.
        /// </summary>
        public abstract void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea);
    }

    #endregion

    #region internal class PageActionNewPage

    internal class PageActionNewPage : PageActionBase
    {
        private PageDirectionEnum _direction;
        private PageLayout _pageLayout;

        public PageActionNewPage(
            PageDirectionEnum direction,
            PageLayout pageLayout)
        {
            _direction = direction;
            _pageLayout = pageLayout;
        }

        /// <summary>
        /// Breaks to a new page unless the page in question is still empty. In that case the same
        /// page is re-resolved instead of another page being added.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            C1Page page = (curPageArea == null) ? body.CurDocPoint.Page : curPageArea.Page;
            // The layout is mixed in before the page is re-resolved or created, with null as the
            // key, unlike PageActionSaveAndNewPage.
            body.Document.MixWithRenderObjectPageLayout(_pageLayout, null);
            if (page.IsEmpty)
            {
                body.ReresolvePage(page, curPageArea == null);
            }
            else
            {
                body.NewPage(_direction, (curPageArea == null) ? null : curPageArea.Page, out page);
                // If generation has been stopped, there is no page to continue on, and null is
                // handed back; callers must allow for that.
                if (body.Document.GeneratingStopped)
                {
                    pageArea = null;
                    return;
                }
            }
            // Layout continues in the first body area of the resolved page.
            pageArea = page.ResolvedPage.Body[0];
        }

        public PageDirectionEnum Direction
        {
            get
            {
                return _direction;
            }
        }

        public PageLayout PageLayout
        {
            get
            {
                return _pageLayout;
            }
        }
    }

    #endregion

    #region internal class PageActionNewPageAlways

    /// <summary>
    /// Unlike the base class, this creates a new page even when the current page is empty.
    /// </summary>
    internal class PageActionNewPageAlways : PageActionNewPage
    {
        public PageActionNewPageAlways(
            PageDirectionEnum direction,
            PageLayout pageLayout)
            : base(direction, pageLayout)
        {
        }

        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            body.Document.MixWithRenderObjectPageLayout(PageLayout, null);
            C1Page page;
            body.NewPage(Direction, (curPageArea == null) ? null : curPageArea.Page, out page);
            if (body.Document.GeneratingStopped)
            {
                pageArea = null;
                return;
            }
            pageArea = page.ResolvedPage.Body[0];
        }
    }

    #endregion

    #region internal class PageActionSaveAndNewPage

    internal class PageActionSaveAndNewPage : PageActionNewPage
    {
        /// <summary>
        /// Passed as the key to MixWithRenderObjectPageLayout; PageActionRestorePageLayout passes a
        /// key of the same type to RestoreRenderObjectPageLayout.
        /// </summary>
        private RenderObject _pageLayoutKey;

        public PageActionSaveAndNewPage(
            PageDirectionEnum direction,
            PageLayout pageLayout,
            RenderObject pageLayoutKey
            )
            : base(direction, pageLayout)
        {
            _pageLayoutKey = pageLayoutKey;
        }

        /// <summary>
        /// Same flow as PageActionNewPage, except that the layout is mixed in under _pageLayoutKey.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            C1Page page = (curPageArea == null) ? body.CurDocPoint.Page : curPageArea.Page;
            body.Document.MixWithRenderObjectPageLayout(PageLayout, _pageLayoutKey);

            if (page.IsEmpty)
            {
                body.ReresolvePage(page, curPageArea == null);
            }
            else
            {
                body.NewPage(Direction, (curPageArea == null) ? null : curPageArea.Page, out page);
                if (body.Document.GeneratingStopped)
                {
                    pageArea = null;
                    return;
                }
            }
            pageArea = page.ResolvedPage.Body[0];
        }

    }

    #endregion

    #region internal class PageActionRestorePageLayout

    internal class PageActionRestorePageLayout : PageActionBase
    {
        private RenderObject _pageLayoutKey;

        public PageActionRestorePageLayout(
            RenderObject pageLayoutKey
            )
        {
            _pageLayoutKey = pageLayoutKey;
        }

        /// <summary>
        /// Only restores the layout keyed by _pageLayoutKey. The area passes through unchanged, so
        /// a null curPageArea stays null here, unlike the other non-breaking actions, which
        /// substitute the current column.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            pageArea = curPageArea;
            body.Document.RestoreRenderObjectPageLayout(_pageLayoutKey);
        }

        public RenderObject PageLayoutKey
        {
            get
            {
                return _pageLayoutKey;
            }
        }
    }

    #endregion

    #region internal class PageActionRestorePageLayoutAndNewPage

    internal class PageActionRestorePageLayoutAndNewPage : PageActionRestorePageLayout
    {
        private PageDirectionEnum _direction;

        public PageActionRestorePageLayoutAndNewPage(
            RenderObject pageLayoutKey,
            PageDirectionEnum direction
            )
            : base(pageLayoutKey)
        {
            _direction = direction;
        }

        /// <summary>
        /// Restores the layout first and then always starts a new page, whether or not the current
        /// page is empty.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            body.Document.RestoreRenderObjectPageLayout(PageLayoutKey);
            C1Page page;
            body.NewPage(_direction, (curPageArea == null) ? null : curPageArea.Page, out page);
            if (body.Document.GeneratingStopped)
            {
                pageArea = null;
                return;
            }
            pageArea = page.ResolvedPage.Body[0];
        }
    }

    #endregion

    #region internal class PageActionNewColumn

    internal class PageActionNewColumn : PageActionBase
    {
        /// <summary>
        /// With no area given and the current point still at the column's top-left corner (compared
        /// with FC's tolerance), the current column is reused and no break is made. Otherwise a new
        /// column follows the given area. curPageArea is cast to PageColumn, so any other kind of
        /// area throws InvalidCastException.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            if (curPageArea == null)
            {
                if (body.Document.FC.EQ(body.CurDocPoint.Y, body.CurDocPoint.Column.Bounds.Top))
                {
                    if (body.Document.FC.EQ(body.CurDocPoint.X, body.CurDocPoint.Column.Bounds.Left))
                    {
                        pageArea = body.CurDocPoint.Column;
                        return;
                    }
                }
            }

            PageColumn pageColumn;
            body.NewColumn((PageColumn)curPageArea, out pageColumn);
            pageArea = pageColumn;
        }
    }

    #endregion

    #region internal class PageActionNewLine

    internal class PageActionNewLine : PageActionBase
    {
        /// <summary>
        /// Starts a new inline line only under InlineLeftToRight stacking. Under any other stacking
        /// it records a LayoutChange warning naming the current stacking and leaves layout where it
        /// is.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            pageArea = (curPageArea == null) ? body.CurDocPoint.Column : curPageArea;
            if (body.Document.Stacking != StackingRulesEnum.InlineLeftToRight)
            {
                body.Document.AddWarning(GenerateErrorEnum.LayoutChange, null,
                    string.Format(Localization.Strings.DocumentBody.Errors.NewInlineLineCanBeUsedOnlyInInlineFlow, body.Document.Stacking));
                return;
            }
            body.NewLine();
        }
    }

    #endregion

    #region internal class PageActionChangePageLayout

    internal class PageActionChangePageLayout : PageActionBase
    {
        private PageLayout _pageLayout;
        public PageActionChangePageLayout(PageLayout pageLayout)
        {
            _pageLayout = pageLayout;
        }
        /// <summary>
        /// Mixes the new layout into the document without any page or column break.
        /// </summary>
        public override void Execute(DocumentBody body, PageAreaBase curPageArea, out PageAreaBase pageArea)
        {
            pageArea = (curPageArea == null) ? body.CurDocPoint.Column : curPageArea;
            body.Document.MixWithRenderObjectPageLayout(_pageLayout, null);
        }
    }

    #endregion

    #region internal class PageActions : List<PageActionBase>

    /// <summary>
    /// Ordered list of the actions attached to a split; a new Split starts with an empty one.
    /// </summary>
    internal class PageActions : List<PageActionBase>
    {
        #region Fields

        /// <summary>
        /// Built once in the static constructor and shared by every caller, so adding to or
        /// removing from one of these lists changes it for all users.
        /// </summary>
        static private PageActions s_NewColumn;
        static private PageActions s_NewVertPageAlways;
        static private PageActions s_NewHorzPageAlways;

        #endregion

        #region Construction

        static PageActions()
        {
            s_NewColumn = new PageActions();
            s_NewColumn.Add(new PageActionNewColumn());

            s_NewVertPageAlways = new PageActions();
            s_NewVertPageAlways.Add(new PageActionNewPageAlways(PageDirectionEnum.Vertical, null));

            s_NewHorzPageAlways = new PageActions();
            s_NewHorzPageAlways.Add(new PageActionNewPageAlways(PageDirectionEnum.Horizontal, null));
        }

        public PageActions()
        {
        }

        #endregion

        #region Public Properties

        static public PageActions NewColumn
        {
            get
            {
                return s_NewColumn;
            }
        }

        static public PageActions NewVertPageAlways
        {
            get
            {
                return s_NewVertPageAlways;
            }
        }

        static public PageActions NewHorzPageAlways
        {
            get
            {
                return s_NewHorzPageAlways;
            }
        }

        #endregion
    }

    #endregion
}
