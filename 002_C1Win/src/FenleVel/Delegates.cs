namespace C1.Win.FenleVel
{
	/// <summary>Represents a method that handles the PagesChanging and PagesChanged events of the preview pages.</summary>
	public delegate void PagesChangeEventHandler(object sender, PagesChangeEventArgs e);

	/// <summary>Represents a method that handles an event about a hyperlink.</summary>
	public delegate void HyperlinkEventHandler(object sender, HyperlinkEventArgs e);

	/// <summary>Represents a method that handles a mouse event over a hyperlink.</summary>
	public delegate void HyperlinkMouseEventHandler(object sender, HyperlinkMouseEventArgs e);

	/// <summary>Represents a method that handles the HyperlinkJump event.</summary>
	public delegate void HyperlinkJumpEventHandler(object sender, HyperlinkJumpEventArgs e);

	/// <summary>Represents a method that handles the UserAction event.</summary>
	public delegate void UserActionEventHandler(object sender, UserActionEventArgs e);

	/// <summary>Represents a method that handles the FormsUserAction event.</summary>
	public delegate void FormsUserActionEventHandler(object sender, FormsUserActionEventArgs e);

	/// <summary>Represents a method that handles the DocumentAction event.</summary>
	public delegate void DocumentActionEventHandler(object sender, DocumentActionEventArgs e);

	/// <summary>Represents a method that handles the PreviewPrint event.</summary>
	public delegate void PreviewPrintEventHandler(object sender, PreviewPrintEventArgs e);

	/// <summary>Represents a method that handles the SaveVisitedDocument event.</summary>
	public delegate void SaveVisitedDocumentEventHandler(object sender, SaveVisitedDocumentEventArgs e);

	/// <summary>Represents a method that handles the LoadVisitedDocument event.</summary>
	public delegate void LoadVisitedDocumentEventHandler(object sender, LoadVisitedDocumentEventArgs e);

	/// <summary>Represents a method that handles the VisitedDocumentAdding event.</summary>
	public delegate void VisitedDocumentAddingEventHandler(object sender, VisitedDocumentAddingEventArgs e);

	/// <summary>Represents a method that handles the HistoryItemAdding event.</summary>
	public delegate void HistoryItemAddingEventHandler(object sender, HistoryItemAddingEventArgs e);
}
