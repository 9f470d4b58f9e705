using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.Util;
using C1.Util.Licensing;
using C1.FenleVel.Serialization;
using C1.FenleVel.Export;
using C1.Win;
using C1.Zip;
using System.Drawing.Text;
using C1.FenleVel.Forms;
using C1.FenleVel.Localization;
using System.Xml;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Xml.XPath;

namespace C1.FenleVel
{
	/// <summary>
	/// The <see cref="C1MultiDocument"/> class represents a multi-document, a document that is
	/// a concatenation of multiple independent TelviLors or C1Reports in any combination.
	/// The <see cref="C1MultiDocument"/> uses a <see cref="M:C1MultiDocument.Generate">Generate</see>
	/// method to process a collection of <see cref="C1MultiDocumentItem">C1MultiDocumentItems</see>
	/// passing all generated pages through a document that gets specified in a
	/// <see cref="P:C1.FenleVel.C1MultiDocumentItem.Document">Document</see> property of the
	/// corresponding <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see>.
	/// </summary>
	[ToolboxBitmap(typeof(C1MultiDocument), "C1MultiDocument.png")]
    [C1OpenXmlSerialization("/document/document.xml")]
    [C1ClassSerialization(true)]
	[Designer("C1.Win.Design.C1ComponentDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    public class C1MultiDocument : Component, ICollectionOwner, IC1Document
	{
		/// <summary>
		/// Progress is split into three bands that add up to 1.0: parameter preparation takes 0 to
		/// 0.1, the first pass 0.1 to 0.8, and the second pass 0.8 to 1.0. If one is changed, the
		/// others must be changed too, or reported progress will no longer end at 1.0.
		/// </summary>
		const float c_PrepareParametersPercent = 0.1f;
		const float c_FirstPassPercent = 0.7f;
		const float c_SecondPassPercent = 0.2f;
	
		static readonly SerializerBase.Alias [] s_Aliases =
			new SerializerBase.Alias[]
			{
				new SerializerBase.Alias(typeof(C1MultiDocument), "C1MultiDocument", 0),
				new SerializerBase.Alias(typeof(C1MultiDocumentItem), "C1MultiDocumentItem", 0),
				new SerializerBase.Alias(typeof(C1MultiDocumentItemCollection), "C1MultiDocumentItemCollection", 0),
				new SerializerBase.Alias(typeof(TelviLorHandler), "TelviLorHandler", 0)
			};

		const bool c_DefDoEvents = false;
		const StorageType c_DefStorageType = StorageType.Disk;

		[XmlAttribute("StorageType")]
		[DefaultValue(c_DefStorageType)]
		StorageType			_storageType = c_DefStorageType;
		[XmlAttribute("StoragePath")]
		string				_storagePath;
		[XmlAttribute("IsDirty")]
		bool				_isDirty;

        [XmlElement("Items")]
        [C1CollectionSerialization(false, false)]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        C1MultiDocumentItemCollection	_items;

		[XmlAttribute("DoEvents")]
		[DefaultValue(c_DefDoEvents)]
		bool				_doEvents = c_DefDoEvents;
		[XmlAttribute("PageCount")]
		[DefaultValue(0)]
		int					_pageCount = 0;

        [XmlElement("Outlines")]
        [C1CollectionSerialization(false, true)]
        [C1OpenXmlSerialization("outlines.xml")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        OutlineNodeCollection			_outlines;

		string						_documentName;
		EmfType?					_emfType;
		bool?						_useGdiPlusTextRendering;
		[XmlElement("UserData")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		System.Object				_userData;

		bool						_cancel;
		BusyStateEnum				_busyState = BusyStateEnum.Ready;

		C1MultiDocumentItem			_preparedItem;
		GenerateData				_generateData;

		//---------------------------------------------------------------------
		// Events

		LongOperationEventHandler		_longOperation;
		System.EventHandler				_busyStateChanged;
		PagesEventHandler				_pagesAdded;
		PagesEventHandler				_pagesChanged;
		System.EventHandler				_pagesClear;
		System.EventHandler				_documentEnded;
		System.EventHandler				_documentStarting;
		MultiDocumentItemEventHandler	_itemGenerating;
		MultiDocumentItemEventHandler	_itemGenerated;
		MultiDocumentItemEventHandler	_itemAdding;
		MultiDocumentItemEventHandler	_itemAdded;
		MultiDocumentItemEventHandler	_itemRemoving;
		MultiDocumentItemEventHandler	_itemRemoved;
		MultiDocumentItemLoadedEventHandler	_itemLoaded;
		System.EventHandler				_itemsClearing;
		System.EventHandler				_itemsClear;
		//---------------------------------------------------------------------
		// construction, destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="C1MultiDocument"/> class.
		/// </summary>
		public C1MultiDocument()
		{
			ProviderInfo.Validate(typeof(C1MultiDocument), this);
			_outlines = new OutlineNodeCollection(this);
			_items    = new C1MultiDocumentItemCollection(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1MultiDocument"/> class.
		/// </summary>
		/// <param name="info">This parameter is needed for the FenleVel Reports module to support
		/// creating C1Documents consisting of reports as well as TelviLors. Please consider
		/// this parameter internal and not use it.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1MultiDocument(string info)
		{
			ProviderInfo.Validate(typeof(C1MultiDocument), this);
			_outlines = new OutlineNodeCollection(this);
			_items = new C1MultiDocumentItemCollection(this);
		}

		//---------------------------------------------------------------------
		bool GetPage(int pageIndex, out int itemIndex, out int itemPageIndex)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				if (pageIndex >= _items[i].FirstPageIndex && pageIndex <= _items[i].LastPageIndex)
				{
					itemIndex = i;
					itemPageIndex = pageIndex - _items[i].FirstPageIndex;
					return true;
				}
			}
			itemIndex = -1;
			itemPageIndex = -1;
			return false;
		}

		/// <summary>
		/// Switching to a different item unprepares the previous one first, so at most one item
		/// holds prepared data at any time.
		/// </summary>
		void PrepareItem(C1MultiDocumentItem item)
		{
			if (_preparedItem == item)
				return;
			if (_preparedItem != null)
				_preparedItem.Unprepare();
			_preparedItem = item;
			_preparedItem.Prepare();
		}

		/// <summary>
		/// Returns the item ready for page access while keeping at most one item prepared. During
		/// generation the item being generated is used as it is if it is already prepared, so it is
		/// not unprepared in the middle of a pass.
		/// </summary>
		C1MultiDocumentItem GetItem(int itemIndex)
		{
			if (_preparedItem == _items[itemIndex])
				return _preparedItem;

			if (this.GeneratedItem == _items[itemIndex] && this.GeneratedItem.Prepared)
				return this.GeneratedItem;
			
			if (_preparedItem != null)
				_preparedItem.Unprepare();

			_preparedItem = _items[itemIndex];
			_preparedItem.Prepare();
			return _preparedItem;
		}

		/// <summary>
		/// Builds the pages on demand before printing. It returns false only when there is still
		/// nothing to print, either because every item is empty or because generation produced no
		/// pages.
		/// </summary>
		bool GenerateIfNoPages()
		{
			if (PageCount > 0)
				return true;
			if (IsEmpty)
				return false;
			Generate();
			return PageCount > 0;
		}
		//---------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            if (_preparedItem != null)
            {
                _preparedItem.Unprepare();
                _preparedItem = null;
            }
            if (_items != null)
            {
                _items.Clear();
            }
        }
		//---------------------------------------------------------------------
		// call-backs

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal protected virtual bool OnLongOperation(double complete, bool canCancel)
		{
			// Pumping window messages here lets the UI redraw and lets a cancel button be pressed.
			// It also means user code can run again in the middle of generation.
			if (DoEvents)
				System.Windows.Forms.Application.DoEvents();

			if (_longOperation != null)
			{
				try
				{
					LongOperationEventArgs e = new LongOperationEventArgs(complete, canCancel);
					_longOperation(this, e);
					if (e.Cancel && _busyState == BusyStateEnum.Generating)
						Cancel = true;
					return !e.Cancel;
				}
				catch
				{
					// User event handler blew up... Don't madden the user with error messages from bowels...
					return true;
				}
			}
			else
				return true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnBusyStateChanged()
		{
			if (_busyStateChanged != null)
				_busyStateChanged(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnPagesAdded(int firstPageIndex, int pageCount)
		{
			if (_pagesAdded != null)
				_pagesAdded(this, new PagesEventArgs(firstPageIndex, pageCount));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemGenerating(C1MultiDocumentItem item)
		{
			if (_itemGenerating != null)
				_itemGenerating(this, new MultiDocumentItemEventArgs(item));
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemGenerated(C1MultiDocumentItem item)
		{
			if (_itemGenerated != null)
				_itemGenerated(this, new MultiDocumentItemEventArgs(item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemAdding(C1MultiDocumentItem item)
		{
			if (_itemAdding != null)
				_itemAdding(this, new MultiDocumentItemEventArgs(item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemAdded(C1MultiDocumentItem item)
		{
			if (_itemAdded != null)
				_itemAdded(this, new MultiDocumentItemEventArgs(item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemRemoving(C1MultiDocumentItem item)
		{
			if (_itemRemoving != null)
				_itemRemoving(this, new MultiDocumentItemEventArgs(item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemRemoved(C1MultiDocumentItem item)
		{
			if (_itemRemoved != null)
				_itemRemoved(this, new MultiDocumentItemEventArgs(item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemsClearing()
		{
			if (_itemsClearing != null)
				_itemsClearing(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnItemsClear()
		{
			if (_itemsClear != null)
				_itemsClear(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnPagesChanged(int firstPageIndex, int pageCount)
		{
			if (_pagesChanged != null)
				_pagesChanged(this, new PagesEventArgs(firstPageIndex, pageCount));
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnPagesClear()
		{
			if (_pagesClear != null)
				_pagesClear(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnDocumentEnded()
		{
			if (_documentEnded != null)
				_documentEnded(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnDocumentStarting()
		{
			if (_documentStarting != null)
				_documentStarting(this, EventArgs.Empty);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnItemLoaded(C1MultiDocumentItem item, object document)
		{
			if (_itemLoaded != null)
				_itemLoaded(this, new MultiDocumentItemLoadedEventArgs(item, document));
		}

        internal bool _addNagWatermark;

		//---------------------------------------------------------------------
		// internal methods

		internal void SetBusyState(BusyStateEnum value)
		{
			if (_busyState != value)
			{
				_busyState = value;
				OnBusyStateChanged();
			}
		}
		//---------------------------------------------------------------------
		// internal methods

		internal void PrepareForGeneration()
		{
			// The page count is reset before each item clears its own state, so the first pass
			// starts counting again from page 0.
			_pageCount = 0;
			foreach (C1MultiDocumentItem item in _items )
				item.PrepareForGeneration();
			OnPagesClear();
		}
		
		internal void OnPagesAddedInt(int firstPageIndex, int pageCount)
		{
			OnPagesAdded(firstPageIndex, pageCount);
		}

		//---------------------------------------------------------------------
		// internal properties

		internal GenerateData	GenerateData { get { return _generateData; } }
		internal C1MultiDocumentItem	GeneratedItem
		{
			get
			{
				if (_generateData != null)
					return _generateData.GeneratedItem;
				return null;
			}
		}
		
		//---------------------------------------------------------------------
		// serialization
		
		internal static C1MultiDocumentSerializer CreateSerializer()
		{
			C1MultiDocumentSerializer serializer = new C1MultiDocumentSerializer();
			foreach(SerializerBase.Alias alias in s_Aliases)
				serializer.RegisterTypeAlias(alias.Type, alias.Name, alias.Id); 
			for(int a = 0; a < TelviLor.s_Aliases.Length; a++)
				serializer.RegisterTypeAlias(TelviLor.s_Aliases[a].Type, 
					TelviLor.s_Aliases[a].Name, TelviLor.s_Aliases[a].Id); 
			return serializer; 
		}
		//---------------------------------------------------------------------
		public OutlineNodeCollection MakeOutlines()
		{
			OutlineNodeCollection result = new OutlineNodeCollection();
			List<C1MultiDocumentItem> processedItems = new List<C1MultiDocumentItem>();
			MakeOutlines(Items, Outlines, result, processedItems);
			foreach (C1MultiDocumentItem item in Items)
			{
				if (!processedItems.Contains(item))
					MakeOutlines(null, item.Outlines, result, null);
			}
			return result;
		}
		/// <summary>
		/// When mdc is null the nodes are copied as they are, with no item lookup. That is how an
		/// item's own outlines are copied. processedItems records which items have already been
		/// placed, so they are not added a second time at the root.
		/// </summary>
		void MakeOutlines(C1MultiDocumentItemCollection mdc, OutlineNodeCollection onc, OutlineNodeCollection result, List<C1MultiDocumentItem> processedItems)
		{
			foreach (OutlineNode item in onc)
			{
				C1MultiDocumentItem mdi = mdc == null ? null : mdc.FindByOutlineNode(item);
				if (mdi == null)
				{
					OutlineNode itemClone = item.Clone();
					result.Add(itemClone);
					MakeOutlines(mdc, item.Children, itemClone.Children, processedItems);
				}
				else
				{
					if (processedItems != null && !processedItems.Contains(mdi))
						processedItems.Add(mdi);
					if (mdi.NestedOutlinesMode == NestedOutlinesMode.Replace)
						MakeOutlines(null, mdi.Outlines, result, processedItems);
					else
					{
						OutlineNode itemClone = item.Clone();
						// A node that points to an item but has no target of its own is linked to
						// that item's first page in the combined document.
						if (itemClone.LinkTarget == null)
							itemClone.LinkTarget = new C1LinkTargetDocumentLocation(new DocumentLocation(mdi.FirstPageIndex));
						result.Add(itemClone);
						MakeOutlines(mdc, item.Children, itemClone.Children, processedItems);
						MakeOutlines(null, mdi.Outlines, itemClone.Children, processedItems);
					}
				}
			}
		}

		
		//---------------------------------------------------------------------
		// methods

		/// <summary>
		/// Clears generated pages.
		/// </summary>
		public void ClearGeneratedPages()
		{
			if (_preparedItem != null)
			{
				_preparedItem.Unprepare();
				_preparedItem = null;
			}
			_pageCount = 0;
			for (int i = 0; i < _items.Count; i++)
				_items[i].ClearGeneratedInfo();
			
			OnPagesClear();

			this.IsDirty = true;
		}

		/// <summary>
		/// Clears the document to an empty state.
		/// </summary>
		public virtual void Clear()
		{
			if (_preparedItem != null)
			{
				_preparedItem.Unprepare();
				_preparedItem = null;
			}
			_documentName = null;
			_storageType = StorageType.Disk;
			_storagePath = null;
			_pageCount = 0;
			_doEvents = false;
			_cancel = false;
			_busyState = BusyStateEnum.Ready;
			_items.Clear();
			IsDirty = false;
			OnPagesClear();
		}

		/// <summary>
		/// Loads data from a file stream.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.FileStream"/> to read from.</param>
		public void Load(Stream stream)
		{
			try
			{
			    this.Clear();
	    	    C1MultiDocumentSerializer serializer = CreateSerializer();
	       	    serializer.LoadReport(stream, this);
			}
			catch(ZipStructureException ex)
			{
	    	    throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
			catch(ZipFileException ex)
			{
				throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
			catch (XmlException ex)
			{
				throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
		}

		/// <summary>
		/// Loads data from an external file.
		/// </summary>
		/// <param name="fileName">The name of an external file to load from.</param>
		public void Load(string fileName)
		{
			try
			{
				this.Clear();
				C1MultiDocumentSerializer serializer = CreateSerializer();
				serializer.LoadReport(fileName, this);
			}
			catch(ZipStructureException ex)
			{
				throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
			catch(ZipFileException ex)
			{
				throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
			catch(XmlException ex)
			{
				throw new Exception(Strings.C1MultiDocument.InvalidC1MDXFormat, ex);
			}
		}

		/// <summary>
		/// Saves the document to a file stream.
		/// </summary>
		/// <param name="stream">The <see cref="System.IO.FileStream"/> to write to.</param>
		public void Save(Stream stream)
		{
			C1MultiDocumentSerializer serializer = CreateSerializer();
			serializer.SaveReport(stream, this);
		}

		/// <summary>
		/// Saves the document to an external file.
		/// </summary>
		/// <param name="fileName">The name of the external file to save to.</param>
		public void Save(string fileName)
		{
			C1MultiDocumentSerializer serializer = CreateSerializer();
			serializer.SaveReport(fileName, this);
		}
		
		//---------------------------------------------------------------------
		// prepare parameters

		bool PrepareParameters()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				_generateData.GeneratedItem = _items[i];
				_generateData.ProgressRange.Min = ((float)i) / _items.Count * c_PrepareParametersPercent;
				_generateData.ProgressRange.Max = Math.Min(1.0f,
					((float)(i + 1)) / _items.Count * c_PrepareParametersPercent);

				OnItemGenerating(_items[i]);
				if (!_items[i].GeneratePrepareParameters())
					return false;

				// The fraction (i+1)/n is mapped into the overall band, so after the last item the
				// reported progress is 0.1.
				double complete = _generateData.ProgressRange.ScaleComplete(((float)(i + 1)) / _items.Count);
				OnLongOperation(complete, true);
				if (this.Cancel)
					return false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		
		/// <summary>
		/// Generates the document.
		/// </summary>
		public void Generate()
		{
			// When nothing has changed since the last generation this returns at once, and the
			// pages already built are kept. Adding, removing or replacing items, or calling
			// ClearGeneratedPages, sets IsDirty and allows a new run.
			if (!this.IsDirty)
				return;

			_cancel = false;
            OnDocumentStarting();
        	SetBusyState(BusyStateEnum.Generating);
			try
			{
				// Only one item is kept prepared at a time. It is released before generation so
				// that the cached item does not point at page data that is about to be rebuilt.
				if (_preparedItem != null)
				{
					_preparedItem.Unprepare();
					_preparedItem = null;
				}
				PrepareForGeneration();
				
				_generateData = new GenerateData();
				if (PrepareParameters())
				{
					try
					{
						int firstPageIndex = 0;
						// First pass. Each item starts at the document's running page count, so
						// the items' page ranges sit back to back. With three items of 4, 2 and 5
						// pages, FirstPageIndex comes out as 0, 4 and 6. Because the next start is
						// taken from _pageCount, the item must add its pages to PageCount while it
						// generates.
						for (int i = 0; i < _items.Count && !this.Cancel; i++)
						{
							_generateData.GeneratedItem = _items[i];
							// Progress for item i of n lies between 0.1 + 0.7*i/n and 0.1 +
							// 0.7*(i+1)/n. With four items, item 1 covers 0.275 to 0.45.
							_generateData.ProgressRange.Min =
								((float)i) / _items.Count * c_FirstPassPercent + c_PrepareParametersPercent;
							_generateData.ProgressRange.Max = Math.Min(1.0f,
								((float)(i + 1)) / _items.Count * c_FirstPassPercent + c_PrepareParametersPercent);
							_items[i].FirstPageIndex = firstPageIndex;
							_items[i].PageCount = 0;
							_items[i].GenerateFirstPass();
							firstPageIndex = _pageCount;
						}
						// The second pass begins only after every item has its final
						// FirstPageIndex. Running it inside the first loop would give it page
						// positions that are not yet known. Both loops stop at the next item once
						// Cancel is set.
						for (int i = 0; i < _items.Count && !this.Cancel; i++)
						{
							_generateData.GeneratedItem = _items[i];
							_generateData.ProgressRange.Min =
								((float)i) / _items.Count * c_SecondPassPercent + c_PrepareParametersPercent + c_FirstPassPercent;
							_generateData.ProgressRange.Max = Math.Min(1.0f,
								((float)(i + 1)) / _items.Count * c_SecondPassPercent + c_PrepareParametersPercent + c_FirstPassPercent);
							_items[i].GenerateSecondPass();
                            OnItemGenerated(_items[i]);
						}
					}
					finally
					{
						for (int i = 0; i < _items.Count; i++)
							_items[i].FinishGeneration();
						foreach (C1MultiDocumentItem item in _items)
							item.UpdateOutlines();
						_generateData.GeneratedItem = null;
					}
				}

				// This is raised after a cancelled run as well. IsDirty then stays true, so the
				// next Generate call builds the document again from the beginning.
				OnPagesChanged(0, _pageCount);
				if (!this.Cancel)
					IsDirty = false;
			}
			catch (Exception ex)
			{
				// Every failure, the item's own exceptions included, reaches the caller wrapped in
				// a single exception type that carries the original as its inner exception.
				throw new Exception(string.Format(Strings.C1MultiDocument.GenerateError, ex.Message), ex);
			}

			finally
			{
				// Clearing _generateData here makes GeneratedItem null again, so GetItem can no
				// longer return a half-built item once generation has ended.
				_generateData = null;
				SetBusyState(BusyStateEnum.Ready);
				OnDocumentEnded();
			}
		}

		/// <summary>
		/// Draws a specified page of the document to a
		/// <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see>.
		/// </summary>
		/// <param name="pageIndex">An index of the page to draw.</param>
		/// <param name="pdp">A <see cref="C1.FenleVel.PageDrawParams">PageDrawParams</see> object
		/// containing various parameters pertaining to drawing the page.</param>
		/// <returns>A <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see> containing the
		/// drawn page, if successful; <b>null</b> if the page with a given index was not found.
		/// </returns>
		public Metafile PageAsMetafile(int pageIndex, PageDrawParams pdp)
		{
			int itemIndex, itemPageIndex;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return null;
			return GetItem(itemIndex).PageAsMetafile(itemPageIndex, pdp);
		}

		/// <summary>
		/// Draws a specified page of the document to a
		/// <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see>.
		/// </summary>
		/// <param name="pageIndex">An index of the page to draw.</param>
		/// <param name="renderInputControls">Indicates if input controls, for example checkboxes, should be rendered.</param>
		/// <param name="smoothingMode">The smoothing mode to render drawings.</param>
		/// <returns>A <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see> containing the
		/// drawn page, if successful; <b>null</b> if the page with a given index was not found.
		/// </returns>

		public Metafile PageAsMetafile(int pageIndex, bool renderInputControls, SmoothingMode smoothingMode)
		{
			PageDrawParams pdp = new PageDrawParams();
			pdp.EmfType = null;
			pdp.RenderInputControls = renderInputControls;
			pdp.SmoothingMode = smoothingMode;
			pdp.UseGdiToDrawLinesWhenPossible = false;
			pdp.Whiten = true;
			pdp.WriteMetafileComments = true;

			return PageAsMetafile(pageIndex, pdp);
		}

		/// <summary>
		/// Draws a specified page of the document to a
		/// <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see>.
		/// </summary>
		/// <param name="pageIndex">An index of the page to draw.</param>
		/// <returns>A <see cref="T:System.Drawing.Imaging.Metafile">Metafile</see> containing the
		/// drawn page, if successful; <b>null</b> if the page with a given index was not found.
		/// </returns>
		public Metafile PageAsMetafile(int pageIndex)
		{
			return PageAsMetafile(pageIndex, true, SmoothingMode.HighQuality);
		}

		public bool GetPageInfo(int pageIndex, out int itemIndex, out int itemPageIndex, out int pageNo)
		{
			pageNo = 0;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return false;
			C1MultiDocumentItem item = GetItem(itemIndex);
			pageNo = item.GetPageNo(itemPageIndex);
			return true;
		}
		
		public bool GetPageInfo(int pageIndex, out int pageNo, out ResolvedPage resolvedPage)
		{
			pageNo = 0;
			resolvedPage = null;
			int itemIndex, itemPageIndex;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return false;
			C1MultiDocumentItem item = GetItem(itemIndex);
			pageNo = item.GetPageNo(itemPageIndex);
			resolvedPage = item.GetResolvedPage(itemPageIndex);
			return true;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ResolvedPage GetResolvedPage(int pageIndex)
		{
			int itemIndex, itemPageIndex;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return null;
			C1MultiDocumentItem item = GetItem(itemIndex);
			return item.GetResolvedPage(itemPageIndex);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Drawing.Printing.PageSettings GetPageSettings(int pageIndex,
			PrinterSettings printerSettings)
		{
			int itemIndex, itemPageIndex;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return null;
			C1MultiDocumentItem item = GetItem(itemIndex);
			return item.GetPageSettings(itemPageIndex, printerSettings);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1HyperlinkInfoCollection GetPageHyperlinks(int pageIndex, float dpiX, float dpiY)
		{
			int itemIndex, itemPageIndex;
			if (!GetPage(pageIndex, out itemIndex, out itemPageIndex))
				return null;
			C1MultiDocumentItem item = GetItem(itemIndex);
			return item.GetPageHyperlinks(itemPageIndex, dpiX, dpiY);
		}

		/// <summary>
		/// Finds a document location within the document given the name of an anchor.
		/// </summary>
		/// <param name="anchorName">The name of the anchor to look for.</param>
		/// <returns>A <see cref="C1.FenleVel.C1AnchorInfo">C1AnchorInfo</see> class instance
		/// containing information about the anchor, or <b>null</b> if no anchor
		/// was found.</returns>
		public C1AnchorInfo FindAnchor(string anchorName)
		{
			// Items with no generated pages are skipped. The first item, in order, that has a
			// matching anchor wins.
			foreach (C1MultiDocumentItem item in _items)
			{
				if (item.PageCount > 0)
				{
					C1AnchorInfo result = item.FindAnchor(anchorName);
					if (result != null)
						return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets a document storage.
		/// </summary>
		/// <remarks>
		/// Note that the call is cumulative, i.e. when you set a storage of one type,
		/// all pages are moved to it, then you set a storage of another type, all pages
		/// will be moved again, etc.
		/// </remarks>
		/// <param name="storageType">A document storage type.</param>
		/// <param name="storagePath">A document storage path. Has a sense for 
		/// <see cref="P:C1.FenleVel.C1MultiDocument.StorageType">StorageType</see> values other than
		/// <see cref="P:C1.FenleVel.StorageType.Memory">StorageType.Memory</see> only.
		/// </param>
		public void SetStorage(StorageType storageType, string storagePath)
		{
			// Items are updated only when the type or the path actually changes, because every
			// update moves the pages of every item.
			if (_storageType != storageType || _storagePath != storagePath)
			{
				_storageType = storageType;
				_storagePath = storagePath;

				foreach (C1MultiDocumentItem item in _items)
					item.UpdateDocumentStorage();
			}
		}

		/// <summary>
		/// Sets a document storage type.
		/// </summary>
		/// <remarks>
		/// Note that the call is cumulative, i.e. when you set a storage of one type,
		/// all pages are moved to it, then you set a storage of another type, all pages
		/// will be moved again, etc.
		/// </remarks>
		/// <param name="storageType">A document storage type.</param>
		public void SetStorage(StorageType storageType)
		{
			SetStorage(storageType, _storagePath);
		}

		//---------------------------------------------------------------------
		// Export

		/// <summary>
		/// Exports all or a specified range of pages to a file in specified format.
		/// Automatically chooses the export filter depending on the
		/// <paramref name="fileName">file name extension</paramref>.
		/// </summary>
		/// <remarks>
		/// The file format is automatically chosen based on the file name's extension.
		/// </remarks>
		/// <param name="fileName">The name of the file to export to. The type of the
		/// export is automatically determined based on the file's extension.</param>
		/// <param name="outputRange">The output range.</param>
		/// <param name="showProgress">Use <b>true</b> to display progress indication,
		/// <b>false</b> otherwise.</param>
		public void Export(string fileName, OutputRange outputRange, bool showProgress)
		{
			Export(fileName, null, outputRange, showProgress);
		}

		/// <summary>
		/// Exports all pages to a file in specified format.
		/// Automatically chooses the export filter depending on the
		/// <paramref name="fileName">file name extension</paramref>.
		/// </summary>
		/// <remarks>
		/// The file format is automatically chosen based on the file name's extension.
		/// </remarks>
		/// <param name="fileName">The name of the file to export to. The type of the
		/// export is automatically determined based on the file's extension.</param>
		/// <param name="showProgress">Use <b>true</b> to display progress indication,
		/// <b>false</b> otherwise.</param>
		public void Export(string fileName, bool showProgress)
		{
			Export(fileName, null, null, showProgress);
		}

		/// <summary>
		/// Exports all pages to a file in specified format.
		/// Automatically chooses the export filter depending on the
		/// <paramref name="fileName">file name extension</paramref>.
		/// </summary>
		/// <remarks>
		/// The file format is automatically chosen based on the file name's extension.
		/// </remarks>
		/// <param name="fileName">The name of the file to export to. The type of the
		/// export is automatically determined based on the file's extension.</param>
		public void Export(string fileName)
		{
			Export(fileName, null, null, false);
		}

		/// <summary>
		/// Exports all pages to a stream in specified format using specified export provider.
		/// </summary>
		/// <param name="stream">The stream to export to.</param>
		/// <param name="exportProvider">An <see cref="T:C1.FenleVel.Export.ExportProvider"/>
		/// instance used to create an <see cref="T:C1.FenleVel.Export.Exporter"/>.</param>
		/// <param name="showProgress">Use <b>true</b> to display progress indication,
		/// <b>false</b> otherwise.</param>
		public void Export(Stream stream, ExportProvider exportProvider, bool showProgress)
		{
			Export(stream, exportProvider, null, showProgress);
		}

		/// <summary>
		/// Exports all pages to a stream in specified format using specified export provider.
		/// </summary>
		/// <param name="stream">The stream to export to.</param>
		/// <param name="exportProvider">An <see cref="T:C1.FenleVel.Export.ExportProvider"/>
		/// instance used to create an <see cref="T:C1.FenleVel.Export.Exporter"/>.</param>
		public void Export(Stream stream, ExportProvider exportProvider)
		{
			Export(stream, exportProvider, null, false);
		}

		/// <summary>
		/// Exports all or a specified range of pages to a file in specified format using specified export
		/// provider.
		/// </summary>
		/// <param name="fileName">The name of the file to export to.</param>
		/// <param name="exportProvider">An <see cref="T:C1.FenleVel.Export.ExportProvider"/>
		/// instance used to create an <see cref="T:C1.FenleVel.Export.Exporter"/>.</param>
		/// <param name="outputRange">The output range.</param>
		/// <param name="showProgress">Use <b>true</b> to display progress indication,
		/// <b>false</b> otherwise.</param>
		public void Export(string fileName, ExportProvider exportProvider, OutputRange outputRange, bool showProgress)
		{
			if (exportProvider == null)
			{
				// The extension after the dot selects the export provider. A file name with no
				// extension gives an empty string, and Substring(1) then throws.
				string extension = Path.GetExtension(fileName).Substring(1);

				exportProvider = ExportProviders.RegisteredProviders[extension];
				if (exportProvider == null)
					throw new Exception(string.Format(Strings.TelviLor.Errors.CantDetermineExportProvider, extension));
			}

			this.Generate();

			Exporter ep = exportProvider.NewExporter();
			ep.Document  = this;
			ep.Range		= outputRange == null ? OutputRange.All : outputRange;
			ep.ShowOptions = false;
			if (showProgress)
				ProgressForm.DoExport(ep, fileName);
			else
				ep.Export(fileName);
		}

		/// <summary>
		/// Exports all or a specified range of pages to a stream in specified format using
		/// specified export provider.
		/// </summary>
		/// <param name="stream">The stream to export to.</param>
		/// <param name="exportProvider">An <see cref="T:C1.FenleVel.Export.ExportProvider"/>
		/// instance used to create an <see cref="T:C1.FenleVel.Export.Exporter"/>.</param>
		/// <param name="outputRange">The output range.</param>
		/// <param name="showProgress">Use <b>true</b> to display progress indication,
		/// <b>false</b> otherwise.</param>
		public void Export(Stream stream, ExportProvider exportProvider, OutputRange outputRange, bool showProgress)
		{
			// Unlike the file-name overload, this one does not look up a provider by extension, so
			// exportProvider must not be null.
			this.Generate();

			Exporter ep = exportProvider.NewExporter();
			ep.Document  = this;
			ep.Range		= outputRange == null ? OutputRange.All : outputRange;
			ep.ShowOptions = false;
			if (showProgress)
				ProgressForm.DoExport(ep, stream);
			else
				ep.Export(stream);
		}
		//---------------------------------------------------------------------
		// Print

		public void Print()
		{
			Print(new PrinterSettings(), null, null, false);
		}

		public void Print(PrinterSettings printerSettings)
		{
			Print(printerSettings, null, null, false);
		}

		public void Print(PrinterSettings printerSettings, bool showProgress)
		{
			Print(printerSettings, null, null, showProgress);
		}

		public void Print(PrinterSettings printerSettings, OutputRange outputRange)
		{
			Print(printerSettings, null, outputRange, false);
		}

		public void Print(PrinterSettings printerSettings, OutputRange outputRange, bool showProgress)
		{
			Print(printerSettings, null, outputRange, showProgress);
		}

		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, OutputRange outputRange)
		{
			Print(printerSettings, defaultPageSettings, outputRange, false);
		}

		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, bool showProgress)
		{
			Print(printerSettings, defaultPageSettings, null, showProgress);
		}

		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, OutputRange outputRange, bool showProgress)
		{
			// Printing builds the document only when it has no pages. Unlike Export, it does not
			// rebuild a document that has pages but is dirty.
			if (!GenerateIfNoPages())
				return;
			C1PrintManager pm = new C1PrintManager();
			pm.LongOperation += new LongOperationEventHandler(pm_LongOperation);
			pm.Document = this;
            pm.Range = outputRange == null ? OutputRange.All : outputRange;
			if (showProgress)
				ProgressForm.DoPrint(pm, printerSettings, defaultPageSettings);
			else
				pm.Print(printerSettings, defaultPageSettings);
		}

		//---------------------------------------------------------------------
		// dialogs

		public bool PrintDialog()
		{
			return PrintDialog(null, null, true);
		}

		public bool PrintDialog(PrinterSettings printerSettings,
			int[] selectedPageNumbers, bool showProgress)
		{
			if (BusyState != BusyStateEnum.Ready)
				return false;
			// This returns true without showing the dialog when there is nothing to print.
			if (!GenerateIfNoPages())
				return true;
			
			PrintDocument printDocument = null;
			PrintDialog printDialog = null;

			if (printerSettings == null)
				printerSettings = new PrinterSettings();
			printDocument = new PrintDocument();
			printDocument.PrinterSettings = (PrinterSettings)printerSettings.Clone();
            // The dialog's default page settings are taken from the document's first page and
            // adjusted to the paper sizes the printer supports.
            PageSettings pageSettings = GetPageSettings(0, printDocument.PrinterSettings);
            PrintingUtil.AdjustPaperSize(pageSettings, printDocument.PrinterSettings);
            printDocument.DefaultPageSettings = pageSettings;

			printDialog = new PrintDialog();
			printDialog.Document = printDocument;
			printDialog.PrinterSettings.MinimumPage = 1;
			// When there are no pages, 32000 is used as the upper page limit. FromPage and ToPage
			// are then clamped into 1..MaximumPage, with 0 treated as unset.
			printDialog.PrinterSettings.MaximumPage = PageCount > 0 ? PageCount : 32000;
			if (printDialog.PrinterSettings.FromPage == 0)
				printDialog.PrinterSettings.FromPage = printDialog.PrinterSettings.MinimumPage;
			else
				printDialog.PrinterSettings.FromPage = Math.Max(
					printDialog.PrinterSettings.FromPage,
					printDialog.PrinterSettings.MinimumPage);
			if (printDialog.PrinterSettings.ToPage == 0)
				printDialog.PrinterSettings.ToPage = printDialog.PrinterSettings.MaximumPage;
			else
				printDialog.PrinterSettings.ToPage = Math.Min(
					printDialog.PrinterSettings.ToPage,
					printDialog.PrinterSettings.MaximumPage);
			printDialog.AllowPrintToFile = true;
			// The Selection option is offered only when the caller passes page numbers, because
			// the Selection case builds its range from that array.
			printDialog.AllowSelection = selectedPageNumbers != null && selectedPageNumbers.Length > 0;
			printDialog.AllowSomePages = true;
			// On a 64-bit process the extended dialog is used.
			if (IntPtr.Size == 8)
				printDialog.UseEXDialog = true;
		    if (printDialog.ShowDialog() != DialogResult.OK)
				return false;
			
			OutputRange range;
			switch (printDialog.PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
					range = OutputRange.All;
					break;
				case PrintRange.Selection:
					range = new OutputRange(selectedPageNumbers);
					break;
				case PrintRange.SomePages:
					range = new OutputRange(printDialog.PrinterSettings.FromPage,
						printDialog.PrinterSettings.ToPage);
					break;
				default:
					return false;
			}
			
			Print(printDialog.PrinterSettings, printDialog.PrinterSettings.DefaultPageSettings,
				range, showProgress);
			return true;
		}
		//---------------------------------------------------------------------

		void pm_LongOperation(object sender, LongOperationEventArgs e)
		{
			e.Cancel = !OnLongOperation(e.Complete, e.CanCancel);
		}
		//---------------------------------------------------------------------
		// properties

		/// <summary>
		/// Document name.
		/// </summary>
		[Browsable(true)]
		[XmlAttribute("DocumentName")]
		[C1Category("C1MultiDocument")]
		[C1Description("C1MultiDocument.DocumentName", "The name of the document (used to identify documents in print tasks and so on).")]
		public string DocumentName
		{
			get { return _documentName; }
			set { _documentName = value; }
		}

		/// <summary>
		/// Metafile's EMF type.
		/// </summary>
		[Browsable(true)]
		[XmlAttribute("EmfType")]
		[DefaultValue(null)]
		[C1Category("C1MultiDocument")]
		[C1Description("C1MultiDocument.EmfType", "Specifies the type of metafiles created by the current document.")]
		public EmfType? EmfType
		{
			get { return _emfType; }
			set { _emfType = value; }
		}

        /// <summary>
        /// Indicates whether text in the current document should be rendered using
        /// GDI+ text API.
        /// </summary>
        [XmlAttribute("UseGdiPlusTextRendering")]
        [DefaultValue(null)]
        [C1Category("C1MultiDocument")]
        [C1Description("C1MultiDocument.UseGdiPlusTextRendering", "Indicates whether text in the current document is rendered using GDI+ text API.")]
        public bool? UseGdiPlusTextRendering
        {
            get { return _useGdiPlusTextRendering; }
            set { _useGdiPlusTextRendering = value; }
        }

		/// <summary>
		/// A collection of outline nodes. This collection may be useful
		/// when the document is used for generating PDF files.
		/// </summary>
		[Browsable(false)]
		public OutlineNodeCollection Outlines
		{
			get { return _outlines; }
		}

		/// <summary>
		/// Indicates whether a document is dirty (and must be re-generated).
		/// </summary>
		[Browsable(false)]
		public bool IsDirty
        {
            get { return _isDirty; }
            internal set { _isDirty = value; }
		}

		/// <summary>
		/// Indicates whether a document is empty.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
            get
            {
                foreach (C1MultiDocumentItem item in _items)
                {
                    if (!item.IsEmpty)
                        return false;
                }
                return true;
            }
		}

		/// <summary>
		/// Indicates whether the document is in the generation state.
		/// </summary>
		[Browsable(false)]
		public bool IsGenerating
        {
            get { return (_busyState == BusyStateEnum.Generating); }
		}
		
		/// <summary>
		/// A document storage type.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StorageType StorageType
		{
            get
            {
                return _storageType;
            }
		}

		/// <summary>
		/// A document storage path, has a sense for
		/// <see cref="P:C1.FenleVel.C1MultiDocument.StorageType">StorageType</see> values other
		/// than <see cref="P:C1.FenleVel.StorageType.Memory">StorageType.Memory</see> only. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string StoragePath
		{
            get { return _storagePath; }
		}

		/// <summary>
		/// A collection of <see cref="C1MultiDocumentItem">C1MultiDocumentItems</see> that will
		/// be a subject of generation into this instance of the C1MultiDocument.
		/// </summary>
		[Browsable(false)]
		public C1MultiDocumentItemCollection Items
		{
			get { return _items; }
		}

		/// <summary>
		/// Indicates whether a <see cref="C1MultiDocument">C1MultiDocument</see> should handle
		/// Windows messages during generation.
		/// </summary>
		[XmlIgnore]
		[DefaultValue(c_DefDoEvents)]
		[C1Category("C1MultiDocument")]
		[C1Description("C1MultiDocument.DoEvents", "Indicates whether the current document should handle Windows messages while generating.")]
		public bool DoEvents
		{
            get { return _doEvents; }
			set { _doEvents = value; }
		}

		/// <summary>
		/// Indicates whether a user requested to cancel the generation process.
		/// This property is available during 
		/// <see cref="E:C1MultiDocument.LongOperation">LongOperation</see> from outside
		/// the ongoing generation.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Cancel
		{
			get { return _cancel; }
			set
			{
				if (value)
				{
					if (_busyState != BusyStateEnum.Generating)
						throw new Exception(Strings.C1MultiDocument.DocumentNotInGeneratingState);
					_cancel = value;
				}
			}
		}

		/// <summary>
		/// Returns the current busy state of a document.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public BusyStateEnum BusyState
		{
            get { return _busyState; }
		}

		/// <summary>
		/// Returns the total number of already generated pages in a document.
		/// </summary>
		[Browsable(false)]
		public int PageCount
		{
            get { return _pageCount; }
            internal set { _pageCount = value; }
		}

		/// <summary>
		/// A user data attached to the document.
		/// </summary>
        [XmlIgnore]
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object UserData
		{
			get { return _userData; }
			set { _userData = value; }
		}

		//---------------------------------------------------------------------
		// events

		/// <summary>
		/// Occurs when the document generation is starting.
		/// </summary>
		[C1Description("C1MultiDocument.DocumentStarting", "Occurs when the document generation is starting.")]
		public event EventHandler DocumentStarting
		{
			add { _documentStarting += value; }
			remove { _documentStarting -= value; }
		}

		/// <summary>
		/// Occurs when the document generation has ended.
		/// </summary>
		[C1Description("C1MultiDocument.DocumentEnded", "Occurs when the document generation has ended.")]
		public event EventHandler DocumentEnded
		{
			add { _documentEnded += value; }
			remove { _documentEnded -= value; }
		}

		/// <summary>
		/// Occurs periodically during document generation. Allows to provide progress indication
		/// and the ability to cancel generation by the user.
		/// </summary>
		/// <remarks>
		/// Note that user cancellation requested from outside the ongoing generation
		/// (using the <see cref="P:C1MultiDocument.Cancel">Cancel</see> property) does not trigger
		/// <see cref="E:C1MultiDocument.LongOperation">LongOperation</see>.
		/// </remarks>
		[C1Description("C1MultiDocument.LongOperation", "Occurs periodically during document generation. Allows to provide progress indication and the ability to cancel generation by the user.")]
		public event LongOperationEventHandler LongOperation
		{
			add { _longOperation += value; }
			remove { _longOperation -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="P:C1MultiDocument.BusyState">BusyState</see> property
		/// value has changed.
		/// </summary>
		[C1Description("C1MultiDocument.BusyStateChanged", "Occurs when the BusyState property value has changed.")]
		public event EventHandler BusyStateChanged
		{
			add { _busyStateChanged += value; }
			remove { _busyStateChanged -= value; }
		}

		/// <summary>
		/// Occurs when one or more pages were added to the current multi-document.
		/// </summary>
		[C1Description("C1MultiDocument.PagesAdded", "Occurs when one or more pages were added to the current multi-document.")]
		public event PagesEventHandler PagesAdded
		{
			add { _pagesAdded += value; }
			remove { _pagesAdded -= value; }
		}

		/// <summary>
		/// Occurs when one or more pages within the current multi-document were changed.
		/// </summary>
		[C1Description("C1MultiDocument.PagesChanged", "Occurs when one or more pages within the current multi-document were changed.")]
		public event PagesEventHandler PagesChanged
		{
			add { _pagesChanged += value; }
			remove { _pagesChanged -= value; }
		}

		/// <summary>
		/// Occurs when all pages within the current multi-document were removed.
		/// </summary>
		[C1Description("C1MultiDocument.PagesClear", "Occurs when all pages within the current multi-document were removed.")]
		public event EventHandler PagesClear
		{
			add { _pagesClear += value; }
			remove { _pagesClear -= value; }
		}

		/// <summary>
		/// Occurs when the generation of a document or report associated with a
		/// <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> is about to start.
		/// </summary>
		[C1Description("C1MultiDocument.ItemGenerating", "Occurs when the generation of a document or report associated with a C1MultiDocumentItem is about to start.")]
		public event MultiDocumentItemEventHandler ItemGenerating
		{
			add { _itemGenerating += value; }
			remove { _itemGenerating -= value; }
		}

		/// <summary>
		/// Occurs when the generation of a document associated with a
		/// <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> has completed.
		/// </summary>
		[C1Description("C1MultiDocument.ItemGenerated", "Occurs when the generation of a document associated with a C1MultiDocumentItem has completed.")]
		public event MultiDocumentItemEventHandler ItemGenerated
		{
			add { _itemGenerated += value; }
			remove { _itemGenerated -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> is about to be added to the current
		/// multi-document's <see cref="P:C1MultiDocument.Items">Items</see> collection.
		/// </summary>
		[C1Description("C1MultiDocument.ItemAdding", "Occurs when a C1MultiDocumentItem is about to be added to the current multi-document's Items collection.")]
		public event MultiDocumentItemEventHandler ItemAdding
		{
			add { _itemAdding += value; }
			remove { _itemAdding -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> has been added to the
		/// current multi-document's <see cref="P:C1MultiDocument.Items">Items</see> collection.
		/// </summary>
		[C1Description("C1MultiDocument.ItemAdded", "Occurs when a C1MultiDocumentItem has been added to the current multi-document's Items collection.")]
		public event MultiDocumentItemEventHandler ItemAdded
		{
			add { _itemAdded += value; }
			remove { _itemAdded -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> is about to be removed
		/// from the current multi-document's <see cref="P:C1MultiDocument.Items">Items</see> collection.
		/// </summary>
		[C1Description("C1MultiDocument.ItemRemoving", "Occurs when a C1MultiDocumentItem is about to be removed from the current multi-document's Items collection.")]
		public event MultiDocumentItemEventHandler ItemRemoving
		{
			add { _itemRemoving += value; }
			remove { _itemRemoving -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> has been removed
		/// from the current multi-document's <see cref="P:C1MultiDocument.Items">Items</see> collection.
		/// </summary>
		[C1Description("C1MultiDocument.ItemRemoved", "Occurs when a C1MultiDocumentItem has been removed from the current multi-document's Items collection.")]
		public event MultiDocumentItemEventHandler ItemRemoved
		{
			add { _itemRemoved += value; }
			remove { _itemRemoved -= value; }
		}

		/// <summary>
		/// Occurs when the current multi-document's <see cref="P:C1MultiDocument.Items">Items</see>
		/// collection is about to be cleared.
		/// </summary>
		[C1Description("C1MultiDocument.ItemsClearing", "Occurs when the current multi-document's Items collection is about to be cleared.")]
		public event EventHandler ItemsClearing
		{
			add { _itemsClearing += value; }
			remove { _itemsClearing -= value; }
		}

		/// <summary>
		/// Occurs when the current multi-document's <see cref="P:C1MultiDocument.Items">Items</see>
		/// collection has been cleared.
		/// </summary>
		[C1Description("C1MultiDocument.ItemsClear", "Occurs when the current multi-document's Items collection has been cleared.")]
		public event EventHandler ItemsClear
		{
			add { _itemsClear += value; }
			remove { _itemsClear -= value; }
		}

		/// <summary>
		/// Occurs when a <see cref="C1MultiDocumentItem">C1MultiDocumentItem</see> has been loaded,
		/// parameters (if any) have been prepared, but the report or document represented by the item
		/// has not been generated yet.
		/// </summary>
		[C1Description("C1MultiDocument.ItemLoaded", "Occurs when a C1MultiDocumentItem has been loaded, parameters (if any) have been prepared, but the report or document represented by the item has not been generated yet.")]
		public event MultiDocumentItemLoadedEventHandler ItemLoaded
		{
			add { _itemLoaded += value; }
			remove { _itemLoaded -= value; }
		}

		//---------------------------------------------------------------------
		// ICollectionOwner implementation

		void ICollectionOwner.OnClear(object sender)
		{
			if (sender == _items)
				OnItemsClearing();
		}

		void ICollectionOwner.OnClearComplete(object sender)
		{
			if (sender == _items)
			{
				IsDirty = true;
				OnItemsClear();
			}
		}

		void ICollectionOwner.OnInsert(object sender, int index, object item)
		{
			if (sender == _items)
				OnItemAdding((C1MultiDocumentItem)item);
		}

		void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
		{
			// Inserting an item moves every later item to a different page position, so generated
			// information is cleared from the insertion index onward. Items before that index keep
			// their pages.
			if (sender == _items)
			{
				IsDirty = true;
				for (int i = index; i < _items.Count; i++)
					_items[i].ClearGeneratedInfo();
				OnItemAdded((C1MultiDocumentItem)item);
			}
		}

		void ICollectionOwner.OnRemove(object sender, int index, object item)
		{
			if (sender == _items)
				OnItemRemoving((C1MultiDocumentItem)item);
		}

		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
		{
			if (sender == _items)
			{
				// After a removal, the items that moved into the freed index and those after it
				// are now at different page positions, so their generated information is cleared.
				IsDirty = true;
				for (int i = index; i < _items.Count; i++)
					_items[i].ClearGeneratedInfo();
				OnItemRemoved((C1MultiDocumentItem)item);
			}
		}

		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
		{
			if (sender == _items)
			{
				OnItemRemoving((C1MultiDocumentItem)oldValue);
				OnItemAdding((C1MultiDocumentItem)newValue);
			}
		}

		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
			if (sender == _items)
			{
				IsDirty = true;
				for (int i = index; i < _items.Count; i++)
					_items[i].ClearGeneratedInfo();
				OnItemRemoved((C1MultiDocumentItem)oldValue);
				OnItemAdded((C1MultiDocumentItem)newValue);
			}
		}

		//---------------------------------------------------------------------
		// IC1Document implementation

		int IC1Document.PageCount { get { return PageCount; } }

		Metafile IC1Document.PageAsMetafile(int pageIndex, PageDrawParams pdp)
		{
			return PageAsMetafile(pageIndex, pdp);
		}

		/// <summary>
		/// A page that lies outside every item's range reports page number 0.
		/// </summary>
		int IC1Document.GetPageNo(int pageIndex)
		{
			int itemIndex, itemPageIndex, pageNo;
			if (GetPageInfo(pageIndex, out itemIndex, out itemPageIndex, out pageNo))
				return pageNo;
			return 0;
		}

		C1AnchorInfo IC1Document.FindAnchor(string anchorName)
		{
			return FindAnchor(anchorName);
		}

		/// <summary>
		/// Page locations in the combined document are the global page indexes themselves.
		/// </summary>
		DocumentLocation IC1Document.GetPageDocumentLocation(int pageIndex)
		{
			return new DocumentLocation(pageIndex);
		}

	}
}
