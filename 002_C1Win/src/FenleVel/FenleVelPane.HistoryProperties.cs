using C1.Win.Themes.Shared;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Localization;
using C1.FenleVel;
using C1.Util.Win;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Represents the barebones control showing the preview of the associated document.
	/// To add functionality, other FenleVel components can be connected to this control.
	/// </summary>
	public partial class FenleVelPane : Panel, IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize, ICollectionOwner
	{
		#region Properties
		/// <summary>
		/// Gets or sets the index of the currently displayed item in the view document history.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentVisitedDocumentIndex
		{
			get
			{
				if (_currentVisitedDocument != null)
					return _currentVisitedDocument.Index;
				return -1;
			}
			set
			{
				if (value >= _visitedDocuments.Count || value < -1) // ok == -1
					throw new ArgumentException();

				if (value == -1) CurrentVisitedDocument = null;
				else CurrentVisitedDocument = _visitedDocuments[value];
			}
		}
		/// <summary>
		/// Gets or sets the item in the view document history that is currently
		/// displayed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VisitedDocument CurrentVisitedDocument
		{
			get { return _currentVisitedDocument; }
			set { SetCurrentVisitedDocument(value, true); }
		}

		/// <summary>
		/// Gets or sets the item in the view history that is currently
		/// displayed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewHistoryItem CurrentHistoryEntry
		{
			get { return _currentHistoryEntry; }
			set
			{
				if (_currentHistoryEntry == value)
					return;

				if (value == null || value.Pane != this)
					throw new ArgumentException();

				using (LayoutSection section = new LayoutSection(this, HistorySavedActionsEnum.None))
				{
					if (value.VisitedDocument != null)
						SetCurrentVisitedDocument(value.VisitedDocument, false);
					value.ViewState.CopyToPreviewPane(this);
				}

				_inPageLayout++;
				try
				{
					PreviewScrollPosition = value.ViewState.PreviewScrollPosition;
				}
				finally { _inPageLayout--; }

				_currentHistoryEntry = value;
				OnPropertyChanged("CurrentHistoryEntry");
			}
		}
		/// <summary>
		/// Gets or sets the index of the item in the view history that is currently
		/// displayed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentHistoryEntryIndex
		{
			get
			{
				if (_currentHistoryEntry != null)
					return _currentHistoryEntry.Index;
				return -1;
			}
			set
			{
				if (value >= _viewHistory.Count || value < 0)
					throw new ArgumentException();

				CurrentHistoryEntry = _viewHistory[value];

				OnPropertyChanged("CurrentHistoryEntryIndex");
			}
		}
		#endregion

		#region Events / notification
		/// <summary>
		/// Occurs before a document is added to the history of visited documents.
		/// </summary>
		public event VisitedDocumentAddingEventHandler VisitedDocumentAdding
		{
			add { _visitedDocumentAdding += value; }
			remove { _visitedDocumentAdding -= value; }
		}
		public event SaveVisitedDocumentEventHandler SaveVisitedDocument
		{
			add { _saveVisitedDocument += value; }
			remove { _saveVisitedDocument -= value; }
		}
		public event LoadVisitedDocumentEventHandler LoadVisitedDocument
		{
			add { _loadVisitedDocument += value; }
			remove { _loadVisitedDocument -= value; }
		}

		public event HistoryItemAddingEventHandler HistoryItemAdding
		{
			add { _historyItemAdding += value; }
			remove { _historyItemAdding -= value; }
		}
		#endregion

		#region ICollectionOwner Members

		void ICollectionOwner.OnClear(object sender)
		{
		}

		void ICollectionOwner.OnClearComplete(object sender)
		{
		}

		void ICollectionOwner.OnInsert(object sender, int index, object item)
		{
		}

		void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
		{
		}

		void ICollectionOwner.OnRemove(object sender, int index, object item)
		{
		}

		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
		{
		}

		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
		{
		}

		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
		}

		#endregion
	}
}
