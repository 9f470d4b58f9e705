#region using

using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Xml.Serialization;
using System.IO;

using C1.Win;
using C1.FenleVel.Serialization;
using C1.FenleVel.Localization;

#endregion

namespace C1.FenleVel
{
	#region C1MultiDocumentItem
	/// <summary>
	/// Represents a document item of the <see cref="C1MultiDocument"/> class.
	/// </summary>
	[C1ClassSerialization(true)]
	public class C1MultiDocumentItem : IOwnedCollectionItem, IDisposable
	{
		#region constants
		const NestedOutlinesMode c_DefNestedOutlinesMode = NestedOutlinesMode.AddChildren;
		#endregion

		#region fields

		[C1ParentReference]
		C1MultiDocumentItemCollection _owner;
		[XmlElement("DocHandler")]
		DocHandlerBase _docHandler;
		[XmlAttribute("FirstPageIndex")]
		[DefaultValue(-1)]
		// index of the first page
		int _firstPageIndex;
		[XmlAttribute("PageCount")]
		[DefaultValue(-1)]
		// number of pages
		int _pageCount;
		[XmlAttribute("OutlineNode")]
		[C1Reference]
		OutlineNode _outlineNode;
		[XmlAttribute("NestedOutlinesMode")]
		[DefaultValue(NestedOutlinesMode.AddChildren)]
		NestedOutlinesMode _nestedOutlinesMode;
		[XmlAttribute("PageNumberingChange")]
		PageNumberingChange _pageNumberingChange;
		#endregion

		#region constructors
		/// <summary>
		/// Creates new emty instance of the <see cref="C1MultiDocumentItem"/> class.
		/// </summary>
		public C1MultiDocumentItem()
		{
			_firstPageIndex = -1;
			_pageCount      = -1;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~C1MultiDocumentItem()
		{
			Dispose();
		}
		#endregion

		#region internal methods

		void DisposeDocHandler()
		{
			if (_docHandler != null)
			{
				_docHandler.Dispose();
				_docHandler = null;
			}
		}

		internal int GetMultiDocumentPageNo(int itemPageIndex)
		{
			// Numbering is 1-based. Each earlier item adds its PageCount, and an item's
			// PageNumberingChange can reset the running number before that item's own pages are
			// counted. Example: items of 3 and 4 pages with no changes give the second item's page
			// index 2 the number 1 + 3 + 2 = 6.
			int pageNo = 1;	// page numeration starts from 1

			// iterate through doc items and return the summary page number
			foreach (C1MultiDocumentItem item in Owner)
			{
				// The numbering change is applied before the equality check so that this item's
				// own restart is included in its first page number.
				if (item.PageNumberingChange != null)
				{
					pageNo = item.PageNumberingChange.GetPageNo(pageNo);
				}

				if (this == item)
				{
					break;
				}

				// PageCount is -1 until generation sets it, so an item before this one that has
				// not been generated makes the result one too small.
				pageNo += item.PageCount;
			}

			return pageNo + itemPageIndex;
		}

		/// <summary>
		/// Returns the highest page number in the numbering run that contains this item. The run
		/// ends just before the first later item that has its own PageNumberingChange.
		/// </summary>
		internal int GetMultiDocumentPageCount()
		{
			int pageNo = 1;	// page numeration starts from 1

			// Becomes true once this item's pages have been counted. From then on, the next
			// numbering change ends the run.
			bool next = false;
			for (int i = 0; i < Owner.Count; i++)
			{
				C1MultiDocumentItem item = Owner[i];
				if (item.PageNumberingChange != null)
				{
					if (next)
					{
						break;
					}
					pageNo = item.PageNumberingChange.GetPageNo(pageNo);
				}

				pageNo += item.PageCount;
				next = next || this == item;
			}

			// Undoes the 1-based start, so the result is the last page number of the run. Example:
			// an item with a change to 1 and 5 pages, followed by an item with another change,
			// gives 1 + 5 - 1 = 5.
			return pageNo - 1;
		}

		internal void ClearGeneratedInfo()
		{
			_firstPageIndex = -1;
			_pageCount      = -1;

			if (_docHandler != null)
			{
				_docHandler.ClearGeneratedInfo();
			}
		}

		internal void UpdateDocumentStorage()
		{
			_docHandler.UpdateDocumentStorage();
		}

		internal bool GeneratePrepareParameters()
		{
			if (_docHandler != null)
			{
				return _docHandler.GeneratePrepareParameters();
			}
			return true;
		}

		internal void GenerateFirstPass()
		{
			if (_docHandler != null)
			{
				_docHandler.GenerateFirstPass();
			}
		}

		internal void GenerateSecondPass()
		{
			if (_docHandler != null)
			{
				_docHandler.GenerateSecondPass();
			}
		}

		internal void FinishGeneration()
		{
			if (_docHandler != null)
			{
				_docHandler.FinishGeneration();
			}
		}

		internal void Prepare()
		{
			if (_docHandler != null)
			{
				_docHandler.Prepare();
			}
		}

		internal void Unprepare()
		{
			if (_docHandler != null)
			{
				_docHandler.Unprepare();
			}
		}

		internal void PrepareForGeneration()
		{
			_firstPageIndex = -1;
			_pageCount      = -1;

			if (_docHandler != null)
			{
				_docHandler.PrepareForGeneration();
			}
		}

		/// <summary>
		/// Returns specific document page as a metafile
		/// </summary>
		/// <param name="itemPageIndex">Index of document's page (0 based)</param>
		/// <param name="pdp">Page drawing parameters</param>
		/// <returns>Metafile with a page image</returns>
		internal Metafile PageAsMetafile(int itemPageIndex, PageDrawParams pdp)
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.PageAsMetafile(itemPageIndex, pdp);
		}

		/// <summary>
		/// Returns printed page number for specified page of the item
		/// </summary>
		internal int GetPageNo(int itemPageIndex)
		{
			if (_docHandler == null)
			{
				// Without a handler, the global 0-based index plus one is used as the page number.
				return FirstPageIndex + itemPageIndex + 1;
			}

			return _docHandler.GetPageNo(itemPageIndex);
		}

		internal ResolvedPage GetResolvedPage(int itemPageIndex)
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.GetResolvedPage(itemPageIndex);
		}

		/// <summary>
		/// Returns describing the settings to use when 
		/// printing a specific document page
		/// </summary>
		internal PageSettings GetPageSettings(int itemPageIndex, PrinterSettings printerSettings)
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.GetPageSettings(itemPageIndex, printerSettings);
		}

		/// <summary>
		/// Returns info about hyperlinks of a given page.
		/// Positions are in screen logical pixels.
		/// </summary>
		internal C1HyperlinkInfoCollection GetPageHyperlinks(int itemPageIndex, float dpiX, float dpiY)
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.GetPageHyperlinks(itemPageIndex, dpiX, dpiY);
		}

		/// <summary>
		/// Returns an anchor info for the anchor specified
		/// </summary>
		/// <param name="anchorName"></param>
		/// <returns></returns>
		internal C1AnchorInfo FindAnchor(string anchorName)
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.FindAnchor(anchorName);
		}

		internal void UpdateOutlines()
		{
			if (_docHandler != null)
			{
				_docHandler.UpdateOutlines();
			}
		}

		internal void DetachDocHandler()
		{
			_docHandler = null;
		}
		#endregion

		#region public properties
		internal DocHandlerBase DocHandler
		{
			get
			{
				return _docHandler;
			}
		}

		/// <summary>
		/// Gets a value indicating whether generation is prepared.
		/// </summary>
		internal bool Prepared
		{
			get
			{
				return _docHandler != null ? _docHandler.Prepared : false;
			}
		}

		/// <summary>
		/// Gets hierarchical structure of the outlines.
		/// </summary>
		public OutlineNodeCollection Outlines
		{
			get
			{
				if (_docHandler != null)
				{
					return _docHandler.Outlines;
				}
				return null;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Performs application-defined tasks associated with freeing, 
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			DisposeDocHandler();
		}
		#endregion

		#region public

		#region public methods

		/// <summary>
		/// Sets a document in the item.
		/// </summary>
		/// <remarks>
		/// This method sets a document in the item.
		/// <B>See also</B>: <see cref="TelviLor"/>.
		/// </remarks>
		/// <param name="document">Document to set. If null is specified then document handler releases.</param>
		public void SetDocument(object document)
		{
			// The owning multi-document is marked dirty even when the handler is only being
			// released.
			if (MultiDocument != null)
				MultiDocument.IsDirty = true;

			if (document == null)
			{
				DisposeDocHandler();
				return;
			}

			if (document is TelviLor)
			{
				// Any earlier handler, together with its temporary storage, is released before the
				// new one is created.
				DisposeDocHandler();

				_docHandler = new TelviLorHandler(this);
				_docHandler.SetDocument((TelviLor)document, ProgressRange.Full);
				return;
			}

			// Only TelviLor is accepted. Any other type raises an exception naming that
			// type.
			throw new Exception(string.Format(Strings.C1MultiDocument.UnknownDocument, document.GetType().Name));
		}

		/// <summary>
		/// Returns the item document.
		/// </summary>
		/// <remarks>
		/// It is possible that document will return NULL if handler has not been initialized yet.
		/// <B>See also</B>: <see cref="TelviLor"/>.
		/// </remarks>
		/// <returns>The document object, 
		/// it is possible to cast the object to a proper type.</returns>
		public object GetDocument()
		{
			if (_docHandler == null)
			{
				return null;
			}

			return _docHandler.GetDocument(ProgressRange.Full);
		}
		#endregion

		#region public properties

		/// <summary>
		/// Gets EMF type used for rendering.
		/// </summary>
		public EmfType? EmfType
		{
			get
			{
				if (_docHandler != null)
				{
					return _docHandler.EmfType;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets whether GDI+ or Uniscribe text rendering used.
		/// </summary>
		public bool? UseGdiPlusTextRendering
		{
			get
			{
				if (_docHandler != null)
				{
					return _docHandler.UseGdiPlusTextRendering;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets whether to colorize hyperlinks.
		/// </summary>
		public bool? ColorizeHyperlinks
		{
			get
			{
				if (_docHandler != null)
				{
					return _docHandler.ColorizeHyperlinks;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets or sets outline node which corresponds to the document
		/// </summary>
		public OutlineNode OutlineNode
		{
			get
			{
				return _outlineNode;
			}
			set
			{
				_outlineNode = value;
			}
		}

		/// <summary>
		/// Gets or sets how nested outlines should be added
		/// </summary>
		public NestedOutlinesMode NestedOutlinesMode
		{
			get
			{
				return _nestedOutlinesMode;
			}
			set
			{
				_nestedOutlinesMode = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="C1MultiDocument"/> this item belongs to.
		/// </summary>
		public C1MultiDocument MultiDocument
		{
			get
			{
				return _owner != null ? _owner.MultiDocument : null;
			}
		}

		/// <summary>
		/// Gets collection the item belongs to.
		/// </summary>
		public C1MultiDocumentItemCollection Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Gets index of this item in the <see cref="C1MultiDocument">MultiDocument's</see> collection.
		/// </summary>
		public int Index
		{
			get
			{
				return Owner != null ? Owner.IndexOf(this) : -1;
			}
		}

		/// <summary>
		/// Gets index of the first page related to this item in the <see cref="C1MultiDocument">MultiDocument's</see> collection.
		/// </summary>
		public int FirstPageIndex
		{
			get
			{
				return _firstPageIndex;
			}
			internal set
			{
				_firstPageIndex = value;
			}
		}

		/// <summary>
		/// Gets index of the last page related to this item in the <see cref="C1MultiDocument">MultiDocument's</see> collection.
		/// </summary>
		public int LastPageIndex
		{
			get
			{
				// Both values are -1 before generation, which gives -3 here.
				return _firstPageIndex + PageCount - 1;
			}
		}

		/// <summary>
		/// Gets number of pages which has been added to the threaded document.
		/// </summary>
		public int PageCount
		{
			get
			{
				return _pageCount;
			}
			internal set
			{
				// The first assignment after a reset (-1) adds the whole value. Later assignments
				// add only the difference, so the multi-document total stays equal to the sum of
				// its items. Example: going from 3 to 5 adds 2. MultiDocument must be non-null
				// here.
				int pageInc = _pageCount >= 0 ? value - _pageCount : value;
				_pageCount = value;
				MultiDocument.PageCount += pageInc;
			}
		}

		/// <summary>
		/// Gets name of the file with serialized item document.
		/// </summary>
		[Obsolete("Use FileNames instead.")]
		public string StorageFileName
		{
			get
			{
				if (_docHandler == null) return null;
				string[] fileNames = FileNames;
				return (fileNames == null || fileNames.Length == 0 ? null : fileNames[0]);
			}
		}

		/// <summary>
		/// Gets name(s) of the file(s) with serialized item document.
		/// </summary>
		public string[] FileNames
		{
			get
			{
				return _docHandler != null ? _docHandler.FileNames : null;
			}
		}

		/// <summary>
		/// Gets whether the document is empty;
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return _docHandler == null || _docHandler.IsEmpty;
			}
		}

		/// <summary>
		/// Gets or sets page numbering change for the new page created from this item.
		/// </summary>
		public PageNumberingChange PageNumberingChange
		{
			get
			{
				return _pageNumberingChange;
			}
			set
			{
				_pageNumberingChange = value;
			}
		}
		#endregion

		#endregion public

		#region IOwnedCollectionItem implementation
		object IOwnedCollectionItem.Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = (C1MultiDocumentItemCollection)value;
			}
		}
		#endregion

		#region IDisposable implementation
		void IDisposable.Dispose()
		{
			DisposeDocHandler();
		}
		#endregion
	}
	#endregion

	#region C1MultiDocumentItemCollection
	/// <summary>
	/// Represents a collection of the <see cref="C1MultiDocumentItem"/> objects.
	/// </summary>
	[C1ClassSerialization(true)]
	public class C1MultiDocumentItemCollection : OwnedCollection
	{
		#region constructors
		internal C1MultiDocumentItemCollection() { }

		internal C1MultiDocumentItemCollection(ICollectionOwner owner)
			: base(owner)
		{ }
		#endregion

		#region overriden methods
		/// <summary>
		/// Retrieves the collection item type.
		/// </summary>
		/// <returns>The collection item type.</returns>
		protected internal override Type GetItemType()
		{
			return typeof(C1MultiDocumentItem);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets C1MultiDocument which the collection belongs to.
		/// </summary>
		public C1MultiDocument MultiDocument
		{
			get
			{
				return Owner as C1MultiDocument;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="C1MultiDocumentItem"/> at specified index in the collection.
		/// </summary>
		public C1MultiDocumentItem this[int index]
		{
			get
			{
				return (C1MultiDocumentItem)GetByIndex(index);
			}
			set
			{
				SetByIndex(index, value);
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Removes all items from the collection
		/// </summary>
		public void Clear()
		{
			// dispose all items
			C1MultiDocumentItem d;
			// Items are disposed first so their temporary files are removed before base.Clear
			// drops the references.
			for (int i = 0; i < Count; i++)
			{
				d = (C1MultiDocumentItem)this[i];
				d.Dispose();
			}

			// then call base clear method
			base.Clear();
		}

		/// <summary>
		/// Finds a <see cref="C1MultiDocumentItem"/> collection item that references specified outline node.
		/// </summary>
		public C1MultiDocumentItem FindByOutlineNode(OutlineNode outlineNode)
		{
			foreach (C1MultiDocumentItem item in this)
			{
				if (item.OutlineNode == outlineNode)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Creates a new <see cref="C1MultiDocumentItem"/> with the specified document adds it to the collection.
		/// </summary>
		public C1MultiDocumentItem Add(TelviLor document)
		{
			C1MultiDocumentItem item = new C1MultiDocumentItem();
			// The item is added before SetDocument so that MultiDocument is reachable from the
			// handler while the document is being stored.
			this.Add(item);
			item.SetDocument(document);

			return item;
		}

		/// <summary>
		/// Adds a <see cref="C1MultiDocumentItem"/> to the collection.
		/// </summary>
		public int Add(C1MultiDocumentItem item)
		{
			return AddInt(item);
		}

		/// <summary>
		/// Creates a new <see cref="C1MultiDocumentItem"/> with the specified document and inserts it into the collection.
		/// </summary>
		public C1MultiDocumentItem Insert(int index, TelviLor document)
		{
			C1MultiDocumentItem item = new C1MultiDocumentItem();
			// As in Add, the item must belong to the collection before the document is set.
			this.Insert(index, item);
			item.SetDocument(document);

			return item;
		}

		/// <summary>
		/// Inserts a <see cref="C1MultiDocumentItem"/> into the collection.
		/// </summary>
		public void Insert(int index, C1MultiDocumentItem item)
		{
			InsertInt(index, item);
		}

		/// <summary>
		/// Removes a <see cref="C1MultiDocumentItem"/> from the collection.
		/// </summary>
		public void Remove(C1MultiDocumentItem item)
		{
			RemoveInt(item);
		}
		#endregion
	}
	#endregion

	#region C1MultiDocumentSerializer
	internal class C1MultiDocumentSerializer : C1.FenleVel.Serialization.Serializer
	{
		#region public

		public void LoadReport(Stream stream, C1MultiDocument document)
		{
			Deserialize(stream, document, C1DocumentFormatEnum.C1dx);
		}

		public void LoadReport(string fileName, C1MultiDocument document)
		{
			Deserialize(fileName, document, C1DocumentFormatEnum.C1dx);
		}

		public void SaveReport(Stream stream, C1MultiDocument document)
		{
			Serialize(stream, document, C1DocumentFormatEnum.C1dx);
		}

		public void SaveReport(string fileName, C1MultiDocument document)
		{
			Serialize(fileName, document, C1DocumentFormatEnum.C1dx);
		}
		#endregion
	}
	#endregion

	#region DocHandlerBase
	[C1ClassSerialization(true)]
	internal abstract class DocHandlerBase : IDisposable
	{
		#region constants
		const string c_DefFileMask = "doc{0}.tmp";
		internal const C1DocumentFormatEnum c_DocumentFormat = C1DocumentFormatEnum.C1db;
		#endregion

		#region member vars
		[C1ParentReference]
		C1MultiDocumentItem _owner;

		DataStorage _documentStorage;
		GenerationStateEnum _generationState;
		#endregion

		#region internal types
		protected enum GenerationStateEnum
		{
			None,

			FirstPass,
			FirstPassProcessed,

			SecondPass,

			PrepareParameters,
			ParametersPrepared
		}

		protected struct DataStorageProps
		{
			public StorageType	Type;
			public string		Path;

			public DataStorageProps(StorageType type, string path)
			{
				Type = type;
				Path = path;
			}
		}

		protected class DataStorage : IDisposable
		{
			#region fields
			/// <summary>
			/// The index is shared by every storage in the process. The lock in GetFileName
			/// serialises its increment.
			/// </summary>
			static int s_TempFileIndex = 1;

			DocHandlerBase _owner;
			byte[] _data;
			string _fileName;
			#endregion

			#region constructor and destructor
			public DataStorage(DocHandlerBase owner)
			{
				_owner = owner;
			}
			~DataStorage()
			{
				Dispose();
			}
			#endregion

			#region helpers
			/// <summary>
			/// Picks a temp file that does not exist yet, in StoragePath. A rooted StoragePath is
			/// used as is; a relative one is placed under the system temp folder. The directory is
			/// created if it is missing.
			/// </summary>
			private string GetFileName()
			{
				string path = Path.GetTempPath();

				string storagePath = MultiDocument.StoragePath;
				if (storagePath != null)
				{
					if (Path.IsPathRooted(storagePath))
					{
						path = storagePath;
					}
					else
					{
						path = Path.Combine(path, storagePath);
					}
				}

				string fileName;

				lock (typeof(DataStorage))
				{
					path = Path.Combine(path, c_DefFileMask);

					// continue increment the index until the free fiel found.
					do
					{
						// The file mask holds one placeholder, so names come out as doc1.tmp,
						// doc2.tmp and so on. The index moves past each name that is already
						// taken.
						fileName = string.Format(path, s_TempFileIndex);
						s_TempFileIndex++;
					} while (File.Exists(fileName));
				}

				Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				return fileName;
			}
			#endregion

			#region public methods
			public void Dispose()
			{
				_data = null;
				// Deletion failures are ignored so that dispose, including from the finalizer,
				// never throws.
				if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
				{
					try
					{
						File.Delete(_fileName);
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// Moves the stored data so it matches the multi-document's current StorageType. Memory
			/// loads the file into a buffer and deletes the file. Disk writes the buffer to a new
			/// file, or moves an existing file to a fresh name under the current StoragePath.
			/// </summary>
			public void Update()
			{
				var storageProps = _owner.GetItemStorageProps();

				switch (storageProps.Type)
				{
					case StorageType.Memory:
						if (_data == null)
						{
							if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
							{
								// load file to memory
								using (var str = new FileStream(_fileName, FileMode.Open))
								{
									_data = new byte[str.Length];
									// The buffer is sized to the whole file length, and a single
									// Read fills it.
									str.Read(_data, 0, _data.Length);
								}

								// delete file
								File.Delete(_fileName);
								_fileName = null;
							}
						}
						break;

					case StorageType.Disk:
						if (_data != null)
						{
							// save buffer to file
							_fileName = GetFileName();
							using (var str = new FileStream(_fileName, FileMode.Create))
							{
								str.Write(_data, 0, _data.Length);
							}

							_data = null;
						}
						else if (!string.IsNullOrEmpty(_fileName) && File.Exists(_fileName))
						{
							// move file to the new location
							var fileName = GetFileName();
							File.Move(_fileName, fileName);
							_fileName = fileName;
						}
						break;
				}
			}

			public void SetDocumentData(DocumentData documentData)
			{
				// Null or empty data is ignored, so earlier storage is kept.
				if (documentData == null || documentData.Stream == null || documentData.Stream.Length <= 0)
				{
					return;
				}

				var str = GetWriteStream();
				try
				{
					Utils.CopyStream(documentData.Stream, str);
				}
				finally
				{
					CloseWriteStream(str);
				}
			}

			public Stream GetReadStream()
			{
				if (HasData)
				{
					return new MemoryStream(_data);
				}

				if (HasFile)
				{
					return new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				}

				return null;
			}

			public void CloseReadStream(Stream stream)
			{
				if (stream == null)
				{
					return;
				}

				stream.Dispose();
			}

			/// <summary>
			/// Memory storage is written to a fresh MemoryStream and captured only in
			/// CloseWriteStream. Disk storage reuses the existing file name and truncates the file.
			/// </summary>
			public Stream GetWriteStream()
			{
				var storageProps = _owner.GetItemStorageProps();
				switch (storageProps.Type)
				{
					case StorageType.Memory:
						return new MemoryStream();

					case StorageType.Disk:
						if (string.IsNullOrEmpty(_fileName))
						{
							_fileName = GetFileName();
						}

						return new FileStream(_fileName, FileMode.Create);
				}

				return null;
			}

			/// <summary>
			/// Must be called on every stream from GetWriteStream. For memory storage, this is the
			/// only point where the written bytes become _data.
			/// </summary>
			public void CloseWriteStream(Stream stream)
			{
				if (stream == null) return;
				var memStream = stream as MemoryStream;
				if (memStream != null) _data = memStream.ToArray();
				stream.Dispose();
			}
			#endregion

			#region properties
			public C1MultiDocument MultiDocument
			{
				get { return _owner.MultiDocument; }
			}

			public byte[] Data
			{
				get { return _data; }
			}

			public string FileName
			{
				get { return _fileName; }
			}

			public bool HasData
			{
				get { return _data != null && _data.Length > 0; }
			}

			public bool HasFile
			{
				get { return !string.IsNullOrEmpty(_fileName) && File.Exists(_fileName); }
			}

			public bool IsEmpty
			{
				get { return !HasData && !HasFile; }
			}
			#endregion
		}
		#endregion

		#region constructor and destructor

		internal DocHandlerBase()
		{
			_documentStorage = new DataStorage(this);
		}

		public DocHandlerBase(C1MultiDocumentItem owner) : this()
		{
			_owner = owner;
		}
		#endregion

		#region document data storing

		[XmlElement("DocumentData")]
		[C1OpenXmlOnlySerializable]
		[C1OpenXmlSerialization(true, "documents")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		DocumentData SerializeDocumentData
		{
			get
			{
				return new DocumentData(_documentStorage.Data, _documentStorage.FileName);
			}
			set
			{
				_documentStorage.SetDocumentData(value);
			}
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		bool ShouldSerializeDocumentData()
		{
			// Empty storage is not written, so a document with no saved content produces no
			// DocumentData element.
			return !_documentStorage.IsEmpty;
		}
		#endregion

		#region protected methods and properties

		DataStorageProps GetItemStorageProps()
		{
			return new DataStorageProps(MultiDocument.StorageType, MultiDocument.StoragePath);
		}

		private void SerializerLongOperation(object sender, LongOperationEventArgs e)
		{
			SerializerBase serializer = sender as SerializerBase;
			MultiDocument.OnLongOperation(serializer.ProgressRange.ScaleComplete(e.Complete), false);
		}

		protected TelviLor LoadTelviLor(Stream stream, ProgressRange pr)
		{
			SerializerBase serializer = TelviLor.CreateSerializerStatic(C1DocumentFormatEnum.C1db, typeof(TelviLor), "c1v01xKnEi8asw4ZZxo/Ei8Sbw540wovDtMKYxJ0=");

			// Progress is reported only when a non-empty range is given.
			if (!pr.IsEmpty)
			{
				serializer.ProgressRange = pr;
				serializer.LongOperation += SerializerLongOperation;
			}

			TelviLor doc = (TelviLor)serializer.Deserialize(stream, null, C1DocumentFormatEnum.C1db);
			// The loaded document copies the watermark flag from the multi-document and has
			// DoEvents turned off. It is linked back to this handler.
			doc._addNagWatermark = MultiDocument._addNagWatermark;
			doc.DoEvents = false;

			doc.DocHandler = this;

			return doc;
		}

		protected void SaveTelviLor(TelviLor doc, Stream stream, ProgressRange pr)
		{
			SerializerBase serializer = doc.CreateSerializer(C1DocumentFormatEnum.C1db,
				pr.IsEmpty ? null : new LongOperationEventHandler(SerializerLongOperation));
			serializer.ProgressRange = pr;
			serializer.Serialize(stream, doc, C1DocumentFormatEnum.C1db);
		}

		void BuildAnchors(RenderObject ro, C1AnchorInfoCollection aic)
		{
			// gather document anchors
			var anchors = ro.GetAnchors();
			if (anchors == null) return;

			// append info about each anchors
			foreach (C1Anchor anchor in anchors)
			{
				// finish if no style rendering fragments found
				if (!ro.HasFragments) return;

				// check each style rendering fragment for an anchor presence
				foreach (RenderFragment f in ro.Fragments)
				{
					string anchorName = f.GetAnchorName(anchor);
					if (!string.IsNullOrEmpty(anchorName))
					{
						// find anchor's position in parent container
						RectangleD r = RectangleD.Empty;
						bool exactAnchor = false;
						f.GetAnchorRect(anchor, ref r, ref exactAnchor);
						if (exactAnchor)
						{
							// adjust anchor;s position to root container
							var parent = f;
							// Adds the offset of each fragment up to the root, so the anchor
							// rectangle ends up in page coordinates.
							do
							{
								r.Offset(parent.Bounds.Left + parent.InnerLeft,
									parent.Bounds.Top + parent.InnerTop);
								parent = parent.Parent;
							} while (parent != null);

							// add anchor to the collection
							aic.Add(new C1AnchorInfo(anchor, f.PageArea.Page, r));
						}
					}
				}
			}
		}

		void BuildAnchors(RenderObjectCollection roc, C1AnchorInfoCollection aic)
		{
			foreach (RenderObject ro in roc)
			{
				if (ro.HasAnchors)
				{
					// check whether this is a anchor's container
					// it could be parent and copied container at the same time
					if (ro.Copies == null)
					{
						BuildAnchors(ro, aic);
					}
					else
					{
						foreach (RenderObject copy in ro.Copies)
						{
							BuildAnchors(copy, aic);
						}
					}
				}

				if (ro.HasChildren)
				{
					BuildAnchors(ro.Children, aic);
				}
			}
		}

		protected void BuildAnchors(TelviLor doc, C1AnchorInfoCollection aic)
		{
			// check whether there is anything to analyse
			if (!doc.Body.HasChildren)
			{
				return;
			}

			// clean collection from previous result
			aic.Clear();

			// go through document tree and append anchors info to the document
			BuildAnchors(doc.Body.Children, aic);
		}

		virtual protected void InternalFinishGeneration()
		{
		}

		protected DataStorage DocumentStorage
		{
			get { return _documentStorage; }
		}

		protected GenerationStateEnum GenerationState
		{
			get { return _generationState; }
		}
		#endregion

		#region public methods and properties

		public void Dispose()
		{
			if (_documentStorage != null)
			{
				_documentStorage.Dispose();
				_documentStorage = null;
			}
		}

		public virtual void ClearGeneratedInfo()
		{
		}

		public virtual void PrepareForGeneration()
		{
		}

		/// <summary>
		/// Refresh the stream with document data
		/// </summary>
		public virtual void UpdateDocumentStorage()
		{
			_documentStorage.Update();
		}

		public bool GeneratePrepareParameters()
		{
			// The state is kept for the duration of the call. The finally block moves it to
			// ParametersPrepared even if an exception is thrown.
			_generationState = GenerationStateEnum.PrepareParameters;
			try
			{
				return InternalGeneratePrepareParameters();
			}
			finally
			{
				_generationState = GenerationStateEnum.ParametersPrepared;
			}
		}

		public void GenerateFirstPass()
		{
			_generationState = GenerationStateEnum.FirstPass;
			try
			{
				// When no generation is needed, the stored page count is reported directly.
				// Progress jumps to the end of the range and the pages are announced at this
				// item's FirstPageIndex.
				if (!GenerationNeeded)
				{
					Owner.PageCount = DocPageCount;

					// update threaded document
					MultiDocument.OnLongOperation(GenerateData.ProgressRange.Max, true);
					MultiDocument.OnPagesAddedInt(Owner.FirstPageIndex, DocPageCount);
				}
				else
				{
					InternalGenerateFirstPass();
				}
			}
			finally
			{
				_generationState = GenerationStateEnum.FirstPassProcessed;
			}
		}

		public void GenerateSecondPass()
		{
			_generationState = GenerationStateEnum.SecondPass;
			try
			{
				if (!GenerationNeeded)
				{
					MultiDocument.OnLongOperation(GenerateData.ProgressRange.Max, true);
				}
				else
				{
					InternalGenerateSecondPass();
				}
			}
			finally
			{
				// The state returns to None after the second pass, whether or not it succeeds.
				_generationState = GenerationStateEnum.None;
			}
		}

		public void FinishGeneration()
		{
			InternalFinishGeneration();
		}

		int _refCount;

		/// <summary>
		/// Calls are reference counted. InternalPrepare runs only on the first Prepare, and
		/// InternalUnprepare only when the last matching Unprepare is made. Calls must be balanced.
		/// </summary>
		public void Prepare()
		{
			if (_refCount == 0)
			{
				InternalPrepare();
			}
			_refCount++;
		}

		public void Unprepare()
		{
			if (_refCount == 1)
			{
				InternalUnprepare();
			}
			_refCount--;
		}

		public virtual DocumentLocation ItemDocumentLocationToGlobal(DocumentLocation documentLocation)
		{
			// The first argument is a 1-based page number and the second a 0-based global index,
			// both shifted by the owner's FirstPageIndex. Example: item page 0 with FirstPageIndex
			// 10 gives 11 and 10.
			return new DocumentLocation(documentLocation.PageIndex + Owner.FirstPageIndex + 1,
				documentLocation.PageIndex + Owner.FirstPageIndex,
				documentLocation.Bounds, documentLocation.Units, documentLocation.Dpi);
		}

		public virtual EmfType? EmfType
		{
			get
			{
				return null;
			}
		}

		public virtual bool? UseGdiPlusTextRendering
		{
			get
			{
				return null;
			}
		}

		public virtual bool? ColorizeHyperlinks
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether generation is prepared.
		/// </summary>
		public bool Prepared
		{
			get
			{
				return _refCount > 0;
			}
		}

		/// <summary>
		/// Get GenerateData structure.
		/// </summary>
		public GenerateData GenerateData
		{
			get { return MultiDocument.GenerateData; }
		}

		/// <summary>
		/// Returns C1MultiDocument containing this item.
		/// </summary>
		public C1MultiDocument MultiDocument
		{
			get
			{
				return _owner.MultiDocument;
			}
		}

		/// <summary>
		/// Gets C1MultiDocumentItem containing this document handler.
		/// </summary>
		public C1MultiDocumentItem Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Gets name(s) of the file(s) with serialized item document.
		/// </summary>
		public virtual string[] FileNames
		{
			get
			{
				// Always returns a one-element array. The element is null when no file is in use.
				return new string[] { _documentStorage.FileName };
			}
		}

		/// <summary>
		/// Gets whether the document is empty;
		/// </summary>
		public virtual bool IsEmpty
		{
			get
			{
				return _documentStorage.IsEmpty;
			}
		}

		/// <summary>
		/// Gets or sets number of pages in the document. (Sets owner page count)
		/// </summary>
		public int PageCount
		{
			get
			{
				return _owner.PageCount;
			}
			set
			{
				_owner.PageCount = value;
			}
		}
		#endregion

		#region abstract methods and properties

		protected abstract void InternalPrepare();
		protected abstract void InternalUnprepare();
		protected abstract bool InternalGeneratePrepareParameters();
		protected abstract void InternalGenerateFirstPass();
		protected abstract void InternalGenerateSecondPass();

		protected abstract int DocPageCount { get; }
		protected abstract bool GenerationNeeded { get; }

		/// <summary>
		/// The derived class should initialize internal doc and all items in doc.
		/// </summary>
		public abstract void SetDocument(object document, ProgressRange pr);
		/// <summary>
		/// The derived class should return initialized internal doc or create a new one.
		/// </summary>
		public abstract object GetDocument(ProgressRange pr);
		/// <summary>
		/// The derived class should override this method.
		/// </summary>
		public abstract Metafile PageAsMetafile(int itemPageIndex, PageDrawParams pdp);

		public abstract int GetPageNo(int itemPageIndex);
		public abstract int GetPageNo(C1Page page);
		public abstract int GetPageCount(C1Page page);
		public abstract ResolvedPage GetResolvedPage(int itemPageIndex);
		public abstract PageSettings GetPageSettings(int itemPageIndex, PrinterSettings printerSettings);
		public abstract C1HyperlinkInfoCollection GetPageHyperlinks(int itemPageIndex, float dpiX, float dpiY);
		public abstract C1AnchorInfo FindAnchor(string anchorName);
		public abstract void UpdateOutlines();

		/// <summary>
		/// The derived class should override this property.
		/// </summary>
		public abstract OutlineNodeCollection Outlines { get; }

		#endregion //abstract methods and properties

		#region IDisposable implementation
		void IDisposable.Dispose()
		{
			Dispose();
		}
		#endregion
	}
	#endregion
}
