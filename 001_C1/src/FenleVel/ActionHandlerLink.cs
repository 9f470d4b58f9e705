/*
 * Turns a hyperlink target into something the document can store and export. The handler wraps a
 * C1LinkTarget, saves it under a single property id, and reads it back through the base dispatch
 * loop. For PDF export, ToPdfAction maps a file target to an open-URL action. A page target
 * becomes a go-to-page action with a page number kept within the document. Any other case gets no
 * action.
 */
namespace C1.FenleVel
{
	using System;
	using System.ComponentModel;
    using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;
    using C1.TorveRex;

	/// <summary>
	/// Represents a hyperlink action handler in the document. The class is used as value of <see cref="RenderObject.Hyperlink"/> property.
	/// </summary>
    public class ActionHandlerLink : ActionHandlerBase
	{
        [XmlElement("LinkTarget")]
        private C1LinkTarget _linkTarget;
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        /// <summary>
        /// Stored documents carry this id, and NS_DeserializeProp matches on it, so changing the
        /// value stops existing data from loading the link target.
        /// </summary>
        private const int c_pidLinkTaget = 1001;

        internal ActionHandlerLink()
        {
        }

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerLink"/> class.
		/// </summary>
		/// <param name="linkTarget">The <see cref="C1LinkTarget"/> object that represents the hyperlink target.</param>
		public ActionHandlerLink(C1LinkTarget linkTarget)
		{
			_linkTarget = linkTarget;
		}

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            writer.WriteObjectPropIfNotNull(c_pidLinkTaget, _linkTarget);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidLinkTaget:
                    _linkTarget = (C1LinkTarget)reader.ReadObject(_linkTarget);
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        /// <summary>
		/// Gets or sets the <see cref="C1LinkTarget"/> object that represents the hyperlink target.
		/// </summary>
		public C1LinkTarget LinkTarget
		{
			get { return _linkTarget; }
			set { _linkTarget = value; }
        }

        #region Internal

        internal override PdfPushButton.Action ToPdfAction(int currentPage, int pageCount)
        {
            // Without a target there is nothing to map, so the base null result is returned.
            if (_linkTarget == null)
                return base.ToPdfAction(currentPage, pageCount);

            var linkTargetFile = _linkTarget as C1LinkTargetFile;
            if (linkTargetFile != null)
            {
                // PDF file name
                var pdfUrl = linkTargetFile.PdfURL;
                // A file target whose PDF URL is null or empty falls through to the base result,
                // so it gets no action.
                if (!string.IsNullOrEmpty(pdfUrl))
                    return new PdfPushButton.Action(ButtonAction.OpenUrl, pdfUrl);
            }
            else if (_linkTarget as C1LinkTargetPage is C1LinkTargetPage linkTargetPage)
            {
                // PDF page number
                int pageNo;
                // Page numbers are resolved against the current page and the page count. For
                // example, Relative with PageNo -3 on page 2 gives -1, and Next on page 5 of 5
                // gives 6. Jump types not listed here return null at once.
                switch (linkTargetPage.PageJumpType)
                {
                    case PageJumpTypeEnum.Absolute:
                        pageNo = linkTargetPage.PageNo;
                        break;
                    case PageJumpTypeEnum.First:
                        pageNo = 1;
                        break;
                    case PageJumpTypeEnum.Last:
                        pageNo = pageCount;
                        break;
                    case PageJumpTypeEnum.Next:
                        pageNo = currentPage + 1;
                        break;
                    case PageJumpTypeEnum.Previous:
                        pageNo = currentPage - 1;
                        break;
                    case PageJumpTypeEnum.Relative:
                        pageNo = currentPage + linkTargetPage.PageNo;
                        break;
                    default:
                        return null;
                }

                // A computed 0 is treated as no jump: Previous on page 1, or Absolute with PageNo
                // 0, yields no action. Other values are clamped to 1..pageCount, so the -1 and 6
                // above become 1 and 5.
                if (pageNo != 0)
                {
                    pageNo = Math.Max(1, pageNo);
                    pageNo = Math.Min(pageNo, pageCount);
                    return new PdfPushButton.Action(ButtonAction.GotoPage, pageNo.ToString());
                }
            }

            // Reached when a file target has no PDF URL, when a page jump resolves to 0, or for
            // other target types.
            return base.ToPdfAction(currentPage, pageCount);
        }

        #endregion
	}
}
