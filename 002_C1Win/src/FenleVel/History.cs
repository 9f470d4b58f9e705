using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Determines how the history of a <see cref="FenleVelPane"/> is saved.
	/// </summary>
	public class HistoryOptions : INotifyPropertyChanged
	{
		internal const int def_maxHistoryLength = 100;
		internal const int def_maxVisitedDocuments = 10;
		// the user's document and view changes; not scrolling, which changes the view continuously,
		// nor printer settings, which the pane also sets up by itself when it first needs them
		internal const HistorySavedActionsEnum def_savedActions = HistorySavedActionsEnum.DocumentAction | HistorySavedActionsEnum.HyperlinkJump
			| HistorySavedActionsEnum.StartPageChange | HistorySavedActionsEnum.Zoom | HistorySavedActionsEnum.PageLayout
			| HistorySavedActionsEnum.Rows | HistorySavedActionsEnum.Cols | HistorySavedActionsEnum.Continuous
			| HistorySavedActionsEnum.ShowRulers | HistorySavedActionsEnum.HideMarginsState | HistorySavedActionsEnum.ShowPrintableArea
			| HistorySavedActionsEnum.PrintingLayout;

		private FenleVelPane _pane;
		private int _maxHistoryLength = def_maxHistoryLength;
		private int _maxVisitedDocuments = def_maxVisitedDocuments;
		private HistorySavedActionsEnum _savedActions = def_savedActions;
		private VisitedDocumentStorageEnum _visitedDocumentStorage = VisitedDocumentStorageEnum.Memory;

		/// <summary>
		/// Initializes a new instance of the <see cref="HistoryOptions"/> class.
		/// </summary>
		/// <param name="pane">The pane whose history is controlled.</param>
		public HistoryOptions(FenleVelPane pane)
		{
			_pane = pane;
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the maximum number of items in the view history.
		/// </summary>
		[DefaultValue(def_maxHistoryLength)]
		public int MaxHistoryLength
		{
			get { return _maxHistoryLength; }
			set
			{
				if (value <= 1)
					throw new ArgumentOutOfRangeException("value", Strings.History.MaxHistoryLimit);
				_maxHistoryLength = value;
				OnPropertyChanged("MaxHistoryLength");
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of visited documents kept.
		/// </summary>
		[DefaultValue(def_maxVisitedDocuments)]
		public int MaxVisitedDocuments
		{
			get { return _maxVisitedDocuments; }
			set
			{
				if (value <= 1)
					throw new ArgumentOutOfRangeException("value", Strings.History.MaxVisitedLimit);
				_maxVisitedDocuments = value;
				OnPropertyChanged("MaxVisitedDocuments");
			}
		}

		/// <summary>
		/// Gets or sets the kinds of user actions that are saved in the history.
		/// </summary>
		[DefaultValue(def_savedActions)]
		public HistorySavedActionsEnum SavedActions
		{
			get { return _savedActions; }
			set
			{
				if (_savedActions == value)
					return;
				HistorySavedActionsEnum oldValue = _savedActions;
				_savedActions = value;
				if (_pane != null)
					_pane.HistoryOptionsSavedActionsChanged(oldValue, value);
				OnPropertyChanged("SavedActions");
			}
		}

		/// <summary>
		/// Gets or sets where visited documents are kept.
		/// </summary>
		[DefaultValue(VisitedDocumentStorageEnum.Memory)]
		public VisitedDocumentStorageEnum VisitedDocumentStorage
		{
			get { return _visitedDocumentStorage; }
			set
			{
				_visitedDocumentStorage = value;
				OnPropertyChanged("VisitedDocumentStorage");
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Keeps a visited document so that it can be shown again: in memory, in a temporary file
	/// or by the user (see <see cref="HistoryOptions.VisitedDocumentStorage"/>).
	/// Derived classes recreate the document from the saved stream.
	/// </summary>
	public abstract class VisitedDocumentStorage
	{
		private byte[] _data;
		private string _fileName;
		private object _userData;
		private FenleVelPane _pane;

		/// <summary>
		/// Creates the document from the stream it was saved to.
		/// </summary>
		/// <param name="stream">The stream holding the saved document.</param>
		/// <returns>The document.</returns>
		protected abstract object CreateDocument(Stream stream);

		/// <summary>
		/// Gets or sets the saved document data (memory storage).
		/// </summary>
		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// Gets or sets the name of the file the document is saved to (file storage).
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		/// <summary>
		/// Gets or sets the data given by the SaveVisitedDocument event (user storage).
		/// </summary>
		public object UserData
		{
			get { return _userData; }
			set { _userData = value; }
		}

		/// <summary>
		/// Gets or sets the pane whose LoadVisitedDocument event recreates the document (user storage).
		/// </summary>
		public FenleVelPane Pane
		{
			get { return _pane; }
			set { _pane = value; }
		}

		/// <summary>
		/// Recreates the saved document from wherever it was kept.
		/// </summary>
		internal object CreateDocument()
		{
			if (_pane != null)
			{
				object document = null;
				_pane.OnLoadVisitedDocument(_userData, ref document);
				return document;
			}
			if (_fileName != null)
			{
				using (FileStream fs = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
					return CreateDocument(fs);
			}
			using (MemoryStream ms = new MemoryStream(_data))
				return CreateDocument(ms);
		}
	}

	/// <summary>
	/// Represents a document shown in a <see cref="FenleVelPane"/>, kept in the list of visited documents.
	/// </summary>
	public class VisitedDocument : IOwnedCollectionItem
	{
		private object _owner;
		private VisitedDocumentStorage _storage;
		private string _documentCaption;
		private bool _hasAutoDocumentCaption;
		private HistorySavedActionsEnum _userAction;

		/// <summary>
		/// Gets the pane that shows this document.
		/// </summary>
		public FenleVelPane Pane
		{
			get { return OwnedItems.OwnerOf(_owner) as FenleVelPane; }
		}

		/// <summary>
		/// Gets the index of this document in the list of visited documents, or -1.
		/// </summary>
		public int Index
		{
			get { return OwnedItems.IndexOf(_owner, this); }
		}

		/// <summary>
		/// Gets or sets the storage that keeps the document.
		/// </summary>
		public VisitedDocumentStorage Storage
		{
			get { return _storage; }
			set { _storage = value; }
		}

		/// <summary>
		/// Gets or sets the caption of the document.
		/// </summary>
		public string DocumentCaption
		{
			get { return _documentCaption; }
			set { _documentCaption = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the caption was made up by the pane
		/// (rather than taken from the document).
		/// </summary>
		public bool HasAutoDocumentCaption
		{
			get { return _hasAutoDocumentCaption; }
			set { _hasAutoDocumentCaption = value; }
		}

		/// <summary>
		/// Gets or sets the user action that made this document.
		/// </summary>
		public HistorySavedActionsEnum UserAction
		{
			get { return _userAction; }
			set { _userAction = value; }
		}

		/// <summary>
		/// Gets the caption of the document followed by what the user action did to it
		/// (margins changed, page settings changed, reflowed).
		/// </summary>
		public string GetFullDocumentCaption()
		{
			switch (_userAction)
			{
				case HistorySavedActionsEnum.DocumentChangeMargins:
					return _documentCaption + Strings.History.DocumentChangeMargins;
				case HistorySavedActionsEnum.DocumentChangePageSettings:
					return _documentCaption + Strings.History.DocumentChangePageSettings;
				case HistorySavedActionsEnum.DocumentReflow:
					return _documentCaption + Strings.History.DocumentReflowed;
				default:
					return _documentCaption;
			}
		}

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}
	}

	/// <summary>
	/// The list of documents visited in a <see cref="FenleVelPane"/>.
	/// </summary>
	public class VisitedDocumentCollection : OwnedCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VisitedDocumentCollection"/> class.
		/// </summary>
		/// <param name="pane">The owner pane.</param>
		public VisitedDocumentCollection(FenleVelPane pane)
			: base(pane)
		{
		}

		/// <summary>
		/// Gets the visited document at the specified index.
		/// </summary>
		public VisitedDocument this[int index]
		{
			get { return (VisitedDocument)GetByIndex(index); }
		}

		/// <summary>
		/// Adds a visited document to the end of the list.
		/// </summary>
		/// <param name="visitedDocument">The document to add.</param>
		/// <returns>The index of the added document.</returns>
		public int Add(VisitedDocument visitedDocument)
		{
			return List.Add(visitedDocument);
		}

		protected internal override Type GetItemType()
		{
			return typeof(VisitedDocument);
		}
	}

	/// <summary>
	/// The view state of a <see cref="FenleVelPane"/>: zoom, page layout and scroll position.
	/// </summary>
	public class ViewState
	{
		private ZoomModeEnum _zoomMode;
		private double _zoomFactor;
		private PageLayoutEnum _pageLayout;
		private int _rows;
		private int _cols;
		private bool _continuous;
		private ShowRulersFlags _showRulers;
		private HideMarginsFlags _hideMarginsState;
		private bool _showPrintableArea;
		private bool _printingLayout;
		private PointF _previewScrollPosition;

		/// <summary>
		/// Creates a view state holding the current state of the pane.
		/// </summary>
		/// <param name="pane">The pane.</param>
		/// <returns>The view state.</returns>
		public static ViewState CreateFromPreviewPane(FenleVelPane pane)
		{
			ViewState vs = new ViewState();
			vs._zoomMode = pane.ZoomMode;
			vs._zoomFactor = pane.ZoomFactor;
			vs._pageLayout = pane.PageLayout;
			vs._rows = pane.Rows;
			vs._cols = pane.Cols;
			vs._continuous = pane.Continuous;
			vs._showRulers = pane.ShowRulers;
			vs._hideMarginsState = pane.HideMarginsState;
			vs._showPrintableArea = pane.ShowPrintableArea;
			vs._printingLayout = pane.PrintingLayout;
			vs._previewScrollPosition = pane.PreviewScrollPosition;
			return vs;
		}

		/// <summary>
		/// Applies this view state to the pane, except the scroll position
		/// (which is set after the layout is updated).
		/// </summary>
		/// <param name="pane">The pane.</param>
		public void CopyToPreviewPane(FenleVelPane pane)
		{
			pane.PageLayout = _pageLayout;
			pane.Rows = _rows;
			pane.Cols = _cols;
			pane.Continuous = _continuous;
			pane.ShowRulers = _showRulers;
			pane.HideMarginsState = _hideMarginsState;
			pane.ShowPrintableArea = _showPrintableArea;
			pane.PrintingLayout = _printingLayout;
			pane.ZoomMode = _zoomMode;
			if (_zoomMode == ZoomModeEnum.Custom)
				pane.ZoomFactor = _zoomFactor;
		}

		/// <summary>
		/// Gets the scroll position of the pane.
		/// </summary>
		public PointF PreviewScrollPosition
		{
			get { return _previewScrollPosition; }
		}

		/// <summary>
		/// Gets the zoom factor.
		/// </summary>
		public double ZoomFactor
		{
			get { return _zoomFactor; }
			internal set { _zoomFactor = value; }
		}

		/// <summary>
		/// Determines whether two view states are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ViewState vs = obj as ViewState;
			return !ReferenceEquals(vs, null)
				&& _zoomMode == vs._zoomMode && _zoomFactor == vs._zoomFactor
				&& _pageLayout == vs._pageLayout && _rows == vs._rows && _cols == vs._cols
				&& _continuous == vs._continuous && _showRulers == vs._showRulers
				&& _hideMarginsState == vs._hideMarginsState && _showPrintableArea == vs._showPrintableArea
				&& _printingLayout == vs._printingLayout && _previewScrollPosition == vs._previewScrollPosition;
		}

		/// <summary>
		/// Gets the hash code of the view state.
		/// </summary>
		public override int GetHashCode()
		{
			return _zoomFactor.GetHashCode() ^ _previewScrollPosition.GetHashCode() ^ (int)_pageLayout;
		}

		/// <summary>
		/// Determines whether two view states are equal.
		/// </summary>
		public static bool operator ==(ViewState vs1, ViewState vs2)
		{
			return ReferenceEquals(vs1, null) ? ReferenceEquals(vs2, null) : vs1.Equals(vs2);
		}

		/// <summary>
		/// Determines whether two view states differ.
		/// </summary>
		public static bool operator !=(ViewState vs1, ViewState vs2)
		{
			return !(vs1 == vs2);
		}
	}

	/// <summary>
	/// An item of the view history of a <see cref="FenleVelPane"/>.
	/// </summary>
	public class ViewHistoryItem : IOwnedCollectionItem
	{
		private object _owner;
		private string _caption;
		private HistorySavedActionsEnum _userAction;
		private ViewState _viewState;
		private VisitedDocument _visitedDocument;

		/// <summary>
		/// Gets the pane whose history holds this item.
		/// </summary>
		public FenleVelPane Pane
		{
			get { return OwnedItems.OwnerOf(_owner) as FenleVelPane; }
		}

		/// <summary>
		/// Gets the index of this item in the view history, or -1.
		/// </summary>
		public int Index
		{
			get { return OwnedItems.IndexOf(_owner, this); }
		}

		/// <summary>
		/// Gets or sets the caption shown in the history menus.
		/// </summary>
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		/// <summary>
		/// Gets or sets the user action that made this item.
		/// </summary>
		public HistorySavedActionsEnum UserAction
		{
			get { return _userAction; }
			set { _userAction = value; }
		}

		/// <summary>
		/// Gets or sets the view state saved by this item.
		/// </summary>
		public ViewState ViewState
		{
			get { return _viewState; }
			set { _viewState = value; }
		}

		/// <summary>
		/// Gets or sets the document shown when this item was saved.
		/// </summary>
		public VisitedDocument VisitedDocument
		{
			get { return _visitedDocument; }
			set { _visitedDocument = value; }
		}

		/// <summary>
		/// Updates the zoom factor saved by this item (the pane's zoom factor changed without a user action).
		/// </summary>
		internal void UpdateCurrentZoomFactor(double zoomFactor)
		{
			if (_viewState != null)
				_viewState.ZoomFactor = zoomFactor;
		}

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}
	}

	/// <summary>
	/// The view history of a <see cref="FenleVelPane"/>.
	/// </summary>
	public class ViewHistoryItemCollection : OwnedCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewHistoryItemCollection"/> class.
		/// </summary>
		/// <param name="pane">The owner pane.</param>
		public ViewHistoryItemCollection(FenleVelPane pane)
			: base(pane)
		{
		}

		/// <summary>
		/// Gets the history item at the specified index.
		/// </summary>
		public ViewHistoryItem this[int index]
		{
			get { return (ViewHistoryItem)GetByIndex(index); }
		}

		/// <summary>
		/// Adds a history item to the end of the history.
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <returns>The index of the added item.</returns>
		public int Add(ViewHistoryItem item)
		{
			return List.Add(item);
		}

		protected internal override Type GetItemType()
		{
			return typeof(ViewHistoryItem);
		}
	}

	/// <summary>
	/// The owner of an item of an owned collection is the collection (see <see cref="OwnedCollection"/>);
	/// the items reach the collection's owner and their index through it.
	/// </summary>
	internal static class OwnedItems
	{
		public static object OwnerOf(object itemOwner)
		{
			OwnedCollectionBase coll = itemOwner as OwnedCollectionBase;
			return coll == null ? null : coll.Owner;
		}

		public static int IndexOf(object itemOwner, object item)
		{
			OwnedCollectionBase coll = itemOwner as OwnedCollectionBase;
			return coll == null ? -1 : coll.IndexOf(item);
		}
	}
}
