using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

using C1.FenleVel.Scripting;
using C1.FenleVel.Util;

namespace C1.FenleVel
{
	#region Collections

	/// <summary>
	/// Receives the change notifications of an <see cref="OwnedCollectionBase"/> owned by the object.
	/// The sender is the collection that raised the notification.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ICollectionOwner
	{
		void OnClear(object sender);
		void OnClearComplete(object sender);
		void OnInsert(object sender, int index, object item);
		void OnInsertComplete(object sender, int index, object item);
		void OnRemove(object sender, int index, object item);
		void OnRemoveComplete(object sender, int index, object item);
		void OnSet(object sender, int index, object oldValue, object newValue);
		void OnSetComplete(object sender, int index, object oldValue, object newValue);
	}

	/// <summary>
	/// An item of an <see cref="OwnedCollection"/>; the collection sets <see cref="Owner"/> to itself
	/// when the item is inserted and to null when it is removed.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IOwnedCollectionItem
	{
		object Owner { get; set; }
	}

	/// <summary>
	/// An object whose <see cref="Dictionary"/> resolves the dictionary items it links to.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IDictionaryItemLinkOwner
	{
		Dictionary Dictionary { get; }
	}

	#endregion

	#region Styles

	/// <summary>
	/// An object that owns a <see cref="Style"/>. The style asks its owner for the values of
	/// ambient properties (inherited from <see cref="AmbientParent"/>) and non-ambient ones.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IStyleOwner
	{
		bool HasStyle { get; }
		Style Style { get; }
		IStyleOwner AmbientParent { get; }
		EmbeddedFontCollection EmbeddedFonts { get; }
		Dictionary Dictionary { get; }
		object GetProp(int propKey, IScriptContext context);
		object GetAmbientPropValue(int propKey, IScriptContext context);
		object GetNonAmbientPropValue(int propKey, IScriptContext context);
	}

	/// <summary>
	/// The borders of a style, all sides at once.
	/// </summary>
	public interface IBorders
	{
		LineDef Left { get; set; }
		LineDef Top { get; set; }
		LineDef Right { get; set; }
		LineDef Bottom { get; set; }
		LineDef All { set; }
		Unit RadiusX { get; set; }
		Unit RadiusY { get; set; }
		bool IsRound { get; }
		string LeftExpr { get; set; }
		string TopExpr { get; set; }
		string RightExpr { get; set; }
		string BottomExpr { get; set; }
		string RadiusXExpr { get; set; }
		string RadiusYExpr { get; set; }

		void ResetAll();
		void ResetLeft();
		bool HasLeft { get; }
		void ResetTop();
		bool HasTop { get; }
		void ResetRight();
		bool HasRight { get; }
		void ResetBottom();
		bool HasBottom { get; }
		void ResetRadiusX();
		bool HasRadiusX { get; }
		void ResetRadiusY();
		bool HasRadiusY { get; }
	}

	/// <summary>
	/// The grid lines of a style, all lines at once.
	/// </summary>
	public interface IGridLines
	{
		LineDef Left { get; set; }
		LineDef Top { get; set; }
		LineDef Right { get; set; }
		LineDef Bottom { get; set; }
		LineDef Vert { get; set; }
		LineDef Horz { get; set; }
		LineDef All { set; }
		string LeftExpr { get; set; }
		string TopExpr { get; set; }
		string RightExpr { get; set; }
		string BottomExpr { get; set; }
		string VertExpr { get; set; }
		string HorzExpr { get; set; }

		void ResetAll();
		void ResetLeft();
		bool HasLeft { get; }
		void ResetTop();
		bool HasTop { get; }
		void ResetRight();
		bool HasRight { get; }
		void ResetBottom();
		bool HasBottom { get; }
		void ResetVert();
		bool HasVert { get; }
		void ResetHorz();
		bool HasHorz { get; }
	}

	/// <summary>
	/// The shadow of a style, all values at once.
	/// </summary>
	public interface IShadow
	{
		float Transparency { get; set; }
		float Size { get; set; }
		Unit Distance { get; set; }
		float Angle { get; set; }
		Color Color { get; set; }
		string TransparencyExpr { get; set; }
		string SizeExpr { get; set; }
		string DistanceExpr { get; set; }
		string AngleExpr { get; set; }
		string ColorExpr { get; set; }

		void ResetAll();
		void ResetTransparency();
		bool HasTransparency { get; }
		void ResetSize();
		bool HasSize { get; }
		void ResetDistance();
		bool HasDistance { get; }
		void ResetAngle();
		bool HasAngle { get; }
		void ResetColor();
		bool HasColor { get; }
	}

	#endregion

	#region Document structure

	/// <summary>
	/// A place in a generated document: the page and the bounds on it.
	/// </summary>
	public interface IDocumentLocation
	{
		int PageIndex { get; }
		int PageNo { get; }
		RectangleD Location { get; }
		UnitTypeEnum LocationUnit { get; }
		float LocationDpi { get; }
	}

	/// <summary>
	/// A node of the tree of fragments, walked by scripts and by hyperlink resolution.
	/// </summary>
	internal interface IDocumentTreeNode
	{
		IDocumentTreeNode Parent { get; }
		IDocumentTreeNode Next { get; }
		IDocumentTreeNode Prev { get; }
		IDocumentTreeNode GetChildById(int childId);
		IDocumentTreeNode GetChildByName(string childName);
	}

	/// <summary>
	/// A part of the document (body, page header/footer, layers) that places the fragments of its
	/// render objects on pages.
	/// </summary>
	internal interface IDocumentPart
	{
		ResolvingStack ResolvingStack { get; set; }
		ResolvedPage CurrentPage { get; }
		PageAreaBase CurrentColumn { get; }
		void GetChildAutoPos(RenderFragment rf, ref PageAreaBase pageArea, ref double x, ref double y, out bool newAreaStarted, out bool curPageAreaWidthChanged);
		void AcceptFragment(RenderFragment rf);
		void DoPageActions(PageActions pageActions, PageAreaBase curPageArea, out PageAreaBase pageArea, out bool curPageAreaSizeChanged);
		PageArea GetPagePart(ResolvedPage resolvedPage);
		ResolvedPage GetPageByPageNo(int pageNo);
		ResolvedPage GetPageByPageIndex(int pageIndex);
	}

	/// <summary>
	/// A list of render objects: the children of a render object or the content of a document part.
	/// </summary>
	internal interface IRenderObjectContainer
	{
		/// <summary>The render object owning the list, or null.</summary>
		RenderObject RenderObject { get; }
		/// <summary>The document part owning the list, or null.</summary>
		IDocumentPart DocumentPart { get; }
		int RenderObjectCount { get; }
		RenderObject this[int index] { get; }
		int IndexOfRenderObject(RenderObject ro);
		void CheckRenderObjectName(RenderObject ro, string newName);
	}

	/// <summary>
	/// A document with pages that can be shown and exported (a <see cref="TelviLor"/> or a
	/// <see cref="C1MultiDocument"/>).
	/// </summary>
	public interface IC1Document
	{
		int PageCount { get; }
		int GetPageNo(int pageIndex);
		Metafile PageAsMetafile(int pageIndex, PageDrawParams pdp);
		C1AnchorInfo FindAnchor(string anchorName);
		DocumentLocation GetPageDocumentLocation(int pageIndex);
	}


	/// <summary>
	/// A report that renders into a <see cref="TelviLor"/>; a <see cref="C1MultiDocument"/> item
	/// generates it in two passes (the second knows the page numbers of the whole multi-document).
	/// </summary>
	public interface IC1Report : IDisposable
	{
		/// <summary>Gets or sets the document the report renders into.</summary>
		TelviLor C1DocumentInternal { get; set; }
		/// <summary>Gets a value indicating whether the report has been rendered.</summary>
		bool IsGenerated { get; }
		/// <summary>Gets or sets the number of the first page.</summary>
		int StartPageNo { get; set; }
		/// <summary>Gets or sets the total page count used by the second pass.</summary>
		int PageCount { get; set; }
		/// <summary>Occurs while a long operation (rendering) is in progress.</summary>
		event C1.Win.LongOperationEventHandler LongOperation;
		/// <summary>Occurs when pages are added to the document.</summary>
		event ReportPagesAddedEventHandler PagesAdded;
		/// <summary>Asks the user for the report parameters; false if cancelled.</summary>
		bool PrepareParameters();
		/// <summary>Gets a value indicating whether the report has parameters asked in a dialog.</summary>
		bool HasDialogParameters();
		/// <summary>Renders the pages of the report.</summary>
		void RenderFirstPass();
		/// <summary>Renders the report again, with the page numbering known.</summary>
		void RenderSecondPass();
		/// <summary>Frees what rendering kept.</summary>
		void Cleanup();
	}

	/// <summary>
	/// Gives the format version written into a serialized document.
	/// </summary>
	internal interface IC1FormatVersionProvider
	{
		C1FormatVersion GetFormatVersion();
	}

	#endregion

	#region Layout

	/// <summary>
	/// The owner of a <see cref="FragmentResolvedInfo"/>.
	/// </summary>
	public interface IResolvedInfoOwner
	{
		TelviLor Document { get; }
	}

	/// <summary>
	/// Resolved info of text objects: what of the text layout is already resolved.
	/// </summary>
	internal interface ITextResolvedInfo
	{
		bool IsTabPositionsResolved { get; set; }
		bool IsTextIndentResolved { get; set; }
		bool IsLinesDirectionResolved { get; set; }
	}

	/// <summary>
	/// Resolved info of objects sizing themselves by their children.
	/// </summary>
	internal interface IAreaResolvedInfo
	{
		bool IsChildrenProcessing { get; set; }
		bool AutoSizeRequested { get; set; }
		bool AutoHeightResolved { get; set; }
		bool AutoWidthResolved { get; set; }
	}

	/// <summary>
	/// An object whose split behaviour is tracked while a fragment is split between pages.
	/// </summary>
	public interface ISplitBehaviorObject
	{
		RenderObject RenderObject { get; }
		RectangleD GetPageBounds(RenderFragment rf);
	}

	/// <summary>
	/// A fragment sizing itself by its children; gives <see cref="AreaUtils"/> the base layout.
	/// </summary>
	internal interface IAreaFragment
	{
		void BaseCalcLength(RefDim dim);
		void BaseResolveChildrenLayout(LengthBase width, LengthBase height);
	}

	/// <summary>
	/// Split parameters of text fragments.
	/// </summary>
	internal interface ITextSplitParams
	{
		bool AllCharsFitted { get; set; }
		bool IsNewParagraph { get; set; }
		int FittedCharCount { get; set; }
	}

	/// <summary>
	/// A text object: gives <see cref="TextUtils"/> its text and tabs.
	/// </summary>
	internal interface IRenderTextObject
	{
		bool HasText { get; }
		TabPositionCollection TabPositions { get; }
	}

	/// <summary>
	/// A text fragment: the part of its object's text it shows and how it is laid out.
	/// </summary>
	internal interface IRenderTextFragment
	{
		bool VerticalText { get; }
		int FirstCharIndex { get; set; }
		int Length { get; set; }
		bool IsLinesVertical { get; set; }
		bool IsNewParagraph { get; set; }
		double LeftIndent { get; set; }
		double[] TabPositions { get; set; }
		void BaseSplitHorzContent(RenderFragment newFragment, SplitParams p);
		void BaseSplitVertContent(RenderFragment newFragment, SplitParams p);
		C1TextBase BuildC1Text(bool drawing);
		RectangleD GetTextRunPosition(int lineIdx, int lineRangeIdx, int startPos, int len, float targetDpi);
	}

	/// <summary>
	/// A rich text object.
	/// </summary>
	internal interface IRichRenderTextObject
	{
		bool HasRtf { get; }
	}

	/// <summary>
	/// A rich text fragment: the part of its object's text it shows.
	/// </summary>
	internal interface IRichRenderTextFragment
	{
		int FirstCharIndex { get; set; }
		int Length { get; set; }
		void BaseSplitHorzContent(RenderFragment rf, SplitParams p);
		void BaseSplitVertContent(RenderFragment rf, SplitParams p);
		C1RichText CreateC1RichText();
	}

	/// <summary>
	/// A barcode fragment.
	/// </summary>
	internal interface IBarCodeFragment
	{
		C1.FenleVel.BarCode.BarCodeRenderer BuildBarCode();
	}

	#endregion

	#region Controls and painting

	/// <summary>
	/// A control that gives and takes a value and tells when it changes (input controls).
	/// </summary>
	internal interface IValueProvider
	{
		object Value { get; set; }
		event EventHandler ValueChanged;
	}

	/// <summary>
	/// A WinForms control shown over a page of a document, scaled with the page.
	/// </summary>
	internal interface IScalableControl
	{
		double ZoomFactor { get; }
		FormsStyleEnum FormsStyle { get; set; }
		void SetBounds(int x, int y, int width, int height, double zoomFactor);
	}

	/// <summary>
	/// Draws a metafile in place of <see cref="Graphics.DrawImage(Image, float, float, float, float)"/>.
	/// </summary>
	public interface IMetafilePainter
	{
		void DrawMetafile(Graphics graphics, Metafile metafile, float x, float y, float width, float height);
	}

	#endregion
}
