namespace C1.Win.FenleVel
{
	// document handler of the pages the user changed in the pane itself: the document is the
	// pane's own pages (see DetachedPreviewDoc), shown as a list of page images
	internal class DocumentHandlerDetachedPreviewDoc : DocumentHandlerPageList
	{
		private DetachedPreviewDoc _detachedDoc;

		public DocumentHandlerDetachedPreviewDoc(FenleVelPane pane, DetachedPreviewDoc doc) : base(pane, doc)
		{
			_detachedDoc = doc;
		}

		// the pages are already in the pane: there is nothing to load
		public override void RefreshPreview()
		{
		}

		// once another document is shown, the pane's pages are no longer this document
		protected override void Disposing()
		{
			_detachedDoc.DetachFromPane();
		}
	}
}
