/*
 * Stores the five page layout slots (first, last, even, odd, default) and five print flags for one
 * owning TelviLor. Every slot change goes through a property setter, which runs CheckPageLayout,
 * detaches the old layout with SetDocument(null) and attaches the new one to the owner. The
 * Default setter also fills in missing page settings. Native serialization writes the layouts and
 * flags under fixed property ids, and deserialization assigns them back through the same setters,
 * so the checks and attachment also run on load. The kind indexer maps a PageLayoutKindEnum to its
 * slot for the validation loop and the private enumerator, and the clear methods reach the header,
 * footer, overlay and watermark of each slot.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using C1.FenleVel.Design;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Encapsulates page layouts assigned to a TelviLor.
	/// </summary>
	[C1ClassSerialization(true)]
	public class DocumentPageLayouts : IEnumerable, IC1NativeSerializable
	{
		/// <summary>
		/// Default flag values, passed to WriteBoolProp as the default argument; they match the
		/// field initializers below and the values Clear restores.
		/// </summary>
		internal const bool c_DefPrintHeaderOnLastPage = true;
		internal const bool c_DefPrintFooterOnLastPage = true;
		internal const bool c_DefPrintFooterOnFirstPage = true;
		internal const bool c_DefPrintHeaderOnFirstPage = true;
		internal const bool c_DefSuppressEmptyLastPage = false;
		/// <summary>
		/// Set once in the constructor; each assigned layout is attached to it, and parts already
		/// belonging to a different document are rejected against it.
		/// </summary>
		private TelviLor _owner;
		/// <summary>
		/// Slots read by the indexer; any of them may be null, and Default is replaced by a fresh
		/// PageLayout on construction and Clear.
		/// </summary>
		private PageLayout _firstPage;
		private PageLayout _evenPages;
		private PageLayout _oddPages;
		private PageLayout _lastPage;
		private PageLayout _default;
		/// <summary>
		/// Plain flags with no validation; Clear resets them to the c_Def values.
		/// </summary>
		private bool _printFooterOnFirstPage = true;
		private bool _printHeaderOnFirstPage = true;
		private bool _printFooterOnLastPage = true;
		private bool _printHeaderOnLastPage = true;
		private bool _suppressEmptyLastPage = false;

		/// <summary>
		/// Equals the lowest property id used by this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		/// <summary>
		/// Tags written into the native stream; NS_DeserializeProp dispatches on them, so each must
		/// stay unique and unchanged for stored data to load back into the right member.
		/// </summary>
		private const int c_pidFirstPage = 1;
		private const int c_pidEvenPages = 2;
		private const int c_pidOddPages = 3;
		private const int c_pidLastPage = 4;
		private const int c_pidDefault = 5;
		private const int c_pidPrintFooterOnFirstPage = 6;
		private const int c_pidPrintHeaderOnFirstPage = 7;
		private const int c_pidPrintFooterOnLastPage = 8;
		private const int c_pidPrintHeaderOnLastPage = 9;
		private const int c_pidSuppressEmptyLastPage = 10;

		/// <summary>
		/// Creates and initializes a new instance of <see cref='DocumentPageLayouts'/> class.
		/// </summary>
		/// <param name="owner">A <see cref="C1.Win.FenleVel.TelviLor"/> owning this instance.</param>
		public DocumentPageLayouts(TelviLor owner)
		{
			// The owner must be set before the setters run, because they attach layouts to it and
			// the Default setter reads its _doNotResetPageSettingsToDefault flag.
			_owner = owner;
			this.FirstPage = null;
			this.EvenPages = null;
			this.OddPages = null;
			this.LastPage = null;
			// Assigned through the setter, so a new layout without page settings gets them filled
			// in before it is attached.
			this.Default = new PageLayout();
		}

		#region Serialization & Deserialization

		/// <summary>
		/// Writes the layouts first and the flags second; the reader matches by id, so this order
		/// is not needed for loading.
		/// </summary>
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteObjectPropIfNotNull(c_pidFirstPage, this.FirstPage, false, false);
			writer.WriteObjectPropIfNotNull(c_pidEvenPages, this.EvenPages, false, false);
			writer.WriteObjectPropIfNotNull(c_pidOddPages, this.OddPages, false, false);
			writer.WriteObjectPropIfNotNull(c_pidLastPage, this.LastPage, false, false);
			writer.WriteObjectPropIfNotNull(c_pidDefault, this.Default, false, false);

			// Each flag is written with its default, the same constant used by the initializers
			// and Clear.
			writer.WriteBoolProp(c_pidPrintFooterOnFirstPage, _printFooterOnFirstPage, c_DefPrintFooterOnFirstPage);
			writer.WriteBoolProp(c_pidPrintHeaderOnFirstPage, _printHeaderOnFirstPage, c_DefPrintHeaderOnFirstPage);
			writer.WriteBoolProp(c_pidPrintFooterOnLastPage, _printFooterOnLastPage, c_DefPrintFooterOnLastPage);
			writer.WriteBoolProp(c_pidPrintHeaderOnLastPage, _printHeaderOnLastPage, c_DefPrintHeaderOnLastPage);
			writer.WriteBoolProp(c_pidSuppressEmptyLastPage, _suppressEmptyLastPage, c_DefSuppressEmptyLastPage);
		}
		/// <summary>
		/// Reads properties until ReadProp returns false and hands each one to NS_DeserializeProp,
		/// which a subclass may override to handle further ids.
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			// Ids that are not listed here are ignored by this switch.
			switch (reader.PropId)
			{
				case c_pidFirstPage:
					// The result is assigned through the property setter, so a loaded layout whose
					// parts clash with another slot throws ArgumentException and an accepted one
					// is attached to the owner.
					this.FirstPage = (PageLayout)reader.ReadObject(_firstPage, null, typeof(PageLayout));
					break;
				case c_pidEvenPages:
					this.EvenPages = (PageLayout)reader.ReadObject(_evenPages, null, typeof(PageLayout));
					break;
				case c_pidOddPages:
					this.OddPages = (PageLayout)reader.ReadObject(_oddPages, null, typeof(PageLayout));
					break;
				case c_pidLastPage:
					this.LastPage = (PageLayout)reader.ReadObject(_lastPage, null, typeof(PageLayout));
					break;
				case c_pidDefault:
					this.Default = (PageLayout)reader.ReadObject(_default, null, typeof(PageLayout));
					break;

				case c_pidPrintFooterOnFirstPage:
					// Flags bypass the properties and are stored directly, since their setters do
					// nothing more.
					_printFooterOnFirstPage = reader.ReadBool();
					break;
				case c_pidPrintHeaderOnFirstPage:
					_printHeaderOnFirstPage = reader.ReadBool();
					break;
				case c_pidPrintFooterOnLastPage:
					_printFooterOnLastPage = reader.ReadBool();
					break;
				case c_pidPrintHeaderOnLastPage:
					_printHeaderOnLastPage = reader.ReadBool();
					break;
				case c_pidSuppressEmptyLastPage:
					_suppressEmptyLastPage = reader.ReadBool();
					break;
			}
		}		
		#endregion

		#region Helpers

		/// <summary>
		/// A null layout passes without checks, because every slot except Default may be empty. A
		/// non-null layout is rejected if any of its four parts belongs to another document, or is
		/// the same object as any part of another slot.
		/// </summary>
		private void CheckPageLayout(PageLayout pageLayout, PageLayoutKindEnum kind)
		{
			if (pageLayout != null)
			{
				// A part whose Document is null, or already this owner, is accepted; only a part
				// attached to a different document throws.
				if (pageLayout.PageHeader != null && pageLayout.PageHeader.Document != null && pageLayout.PageHeader.Document != _owner)
					throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
				if (pageLayout.PageFooter != null && pageLayout.PageFooter.Document != null && pageLayout.PageFooter.Document != _owner)
					throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
				if (pageLayout.Overlay != null && pageLayout.Overlay.Document != null && pageLayout.Overlay.Document != _owner)
					throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
				if (pageLayout.Watermark != null && pageLayout.Watermark.Document != null && pageLayout.Watermark.Document != _owner)
					throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);

				// Enum.GetValues also returns kinds the indexer does not map, such as None. Those
				// yield null and are skipped by the check below.
				foreach (PageLayoutKindEnum pageLayoutKindEnum in Enum.GetValues(typeof(PageLayoutKindEnum)))
				{
					// The slot being replaced is skipped, so assigning a layout back to the slot
					// it already fills does not clash with itself. For example, setting FirstPage
					// to a layout whose PageHeader is Default.PageFooter throws, but setting
					// FirstPage to the current FirstPage passes.
					if (pageLayoutKindEnum != kind)
					{
						PageLayout checkedPageLayout = this[pageLayoutKindEnum];
						if (checkedPageLayout != null)
						{
							// Each non-null part is compared by reference with all four parts of
							// the other slot, so one part object can never be shared across two
							// slots in any role.
							if (pageLayout.PageHeader != null)
							{
								if (pageLayout.PageHeader == checkedPageLayout.PageHeader ||
									pageLayout.PageHeader == checkedPageLayout.PageFooter ||
									pageLayout.PageHeader == checkedPageLayout.Overlay ||
									pageLayout.PageHeader == checkedPageLayout.Watermark)
								{
									throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
								}
							}

							if (pageLayout.PageFooter != null)
							{
								if (pageLayout.PageFooter == checkedPageLayout.PageHeader ||
									pageLayout.PageFooter == checkedPageLayout.PageFooter ||
									pageLayout.PageFooter == checkedPageLayout.Overlay ||
									pageLayout.PageFooter == checkedPageLayout.Watermark)
								{
									throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
								}
							}

							if (pageLayout.Overlay != null)
							{
								if (pageLayout.Overlay == checkedPageLayout.PageHeader ||
									pageLayout.Overlay == checkedPageLayout.PageFooter ||
									pageLayout.Overlay == checkedPageLayout.Overlay ||
									pageLayout.Overlay == checkedPageLayout.Watermark)
								{
									throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
								}
							}

							if (pageLayout.Watermark != null)
							{
								if (pageLayout.Watermark == checkedPageLayout.PageHeader ||
									pageLayout.Watermark == checkedPageLayout.PageFooter ||
									pageLayout.Watermark == checkedPageLayout.Overlay ||
									pageLayout.Watermark == checkedPageLayout.Watermark)
								{
									throw new ArgumentException(Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
								}
							}

						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sums GetOwnedObjectCount over the non-null slots. With only Default set and reporting 3,
		/// the result is 3.
		/// </summary>
		internal int GetRenderObjectCount()
		{
			int count = 0;
			if (_firstPage != null)
				count += _firstPage.GetOwnedObjectCount();
			if (_evenPages != null)
				count += _evenPages.GetOwnedObjectCount();
			if (_oddPages != null)
				count += _oddPages.GetOwnedObjectCount();
			if (_default != null)
				count += _default.GetOwnedObjectCount();
			if (_lastPage != null)
				count += _lastPage.GetOwnedObjectCount();
			return count;
		}

		/// <summary>
		/// Resets the instance.
		/// </summary>
		public void Clear()
		{
			// Restores the same defaults as the c_Def constants and the field initializers.
			_printFooterOnFirstPage = true;
			_printHeaderOnFirstPage = true;
			_printFooterOnLastPage = true;
			_printHeaderOnLastPage = true;
			_suppressEmptyLastPage = false;

			// The fields are cleared directly rather than through the setters, so these layouts
			// are not passed to SetDocument(null). Only the old Default is detached, by the
			// Default setter below.
			_firstPage = null;
			_evenPages = null;
			_oddPages = null;
			_lastPage = null;
			// Runs after the other slots are null, so CheckPageLayout finds no other slot to
			// compare the new layout against.
			this.Default = new PageLayout();
		}
		#endregion

		#region Public

		/// <summary>
		/// Gets owner document.
		/// </summary>
		[Browsable(false)]
		public TelviLor Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets page layout object specified by parameter.
		/// </summary>
		/// <param name="kind">Specifies PageLayout kind.</param>
		/// <returns>PageLayout.</returns>
		public PageLayout this[PageLayoutKindEnum kind]
		{
			get
			{
				// Gives CheckPageLayout and the enumerator a kind-based view of the five fields.
				switch (kind)
				{
					case PageLayoutKindEnum.FirstPage:
						return _firstPage;
					case PageLayoutKindEnum.LastPage:
						return _lastPage;
					case PageLayoutKindEnum.EvenPages:
						return _evenPages;
					case PageLayoutKindEnum.OddPages:
						return _oddPages;
					case PageLayoutKindEnum.Default:
						return _default;
					// Kinds without a slot, such as None, read as null; the validation loop and
					// the enumerator treat them as empty.
					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Gets and sets layout used for the first page of the current document.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Editor(typeof(PageLayoutEditor), typeof(UITypeEditor))]
        [C1OpenXmlSerialization("documentpagelayouts/firstpage.xml")]
        [C1Description("PageLayout.FirstPage", "Layout used for the first page of the current document.")]
		public PageLayout FirstPage
		{
			get { return _firstPage; }
			set
			{
				// Validation runs before anything changes, so a rejected value leaves the old
				// layout in place and still attached.
				this.CheckPageLayout(value, PageLayoutKindEnum.FirstPage);

				// The old layout is detached before the field is replaced, and the new one is
				// attached only after it is stored.
				if (_firstPage != null)
					_firstPage.SetDocument(null);

				_firstPage = value;

				if (_firstPage != null)
					_firstPage.SetDocument(_owner);
			}
		}

		/// <summary>
		/// Gets and sets layout used for the last page of the current document.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Editor(typeof(PageLayoutEditor), typeof(UITypeEditor))]
        [C1OpenXmlSerialization("documentpagelayouts/lastpage.xml")]
        [C1Description("PageLayout.LastPage", "Layout used for the last page of the current document.")]
		public PageLayout LastPage
		{
			get { return _lastPage; }
			set
			{
				this.CheckPageLayout(value, PageLayoutKindEnum.LastPage);

				if (_lastPage != null)
					_lastPage.SetDocument(null);

				_lastPage = value;

				if (_lastPage != null)
					_lastPage.SetDocument(_owner);
			}
		}
		/// <summary>
		/// Gets and sets layout used for even pages of the current document.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Editor(typeof(PageLayoutEditor), typeof(UITypeEditor))]
        [C1OpenXmlSerialization("documentpagelayouts/evenpages.xml")]
        [C1Description("PageLayout.EvenPages", "Layout used for even pages of the current document.")]
		public PageLayout EvenPages
		{
			get { return _evenPages; }
			set
			{
				this.CheckPageLayout(value, PageLayoutKindEnum.EvenPages);

				if (_evenPages != null)
					_evenPages.SetDocument(null);

				_evenPages = value;

				if (_evenPages != null)
					_evenPages.SetDocument(_owner);
			}
		}

		/// <summary>
		/// Gets and sets layout used for odd pages of the current document.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Editor(typeof(PageLayoutEditor), typeof(UITypeEditor))]
        [C1OpenXmlSerialization("documentpagelayouts/oddpages.xml")]
        [C1Description("PageLayout.OddPages", "Layout used for odd pages of the current document.")]
		public PageLayout OddPages
		{
			get { return _oddPages; }
			set
			{
				this.CheckPageLayout(value, PageLayoutKindEnum.OddPages);

				if (_oddPages != null)
					_oddPages.SetDocument(null);

				_oddPages = value;

				if (_oddPages != null)
					_oddPages.SetDocument(_owner);
			}
		}
		/// <summary>
		/// Gets and sets default layout for the current document.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Editor(typeof(PageLayoutEditor), typeof(UITypeEditor))]
        [C1OpenXmlSerialization("documentpagelayouts/default.xml")]
        [C1Description("PageLayout.Default", "Default layout for the current document.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PageLayout Default
		{
			get { return _default; }
			set
			{
				// Unlike the other slots, Default may be set to null here; the page-settings step
				// below then is skipped.
				this.CheckPageLayout(value, PageLayoutKindEnum.Default);

				if (_default != null)
					_default.SetDocument(null);

				_default = value;

				if (_default != null)
				{
					// Page settings are filled in only when missing, and before SetDocument, so
					// the layout is attached with settings already present.
					if (_default.PageSettings == null)
					{
						// With no owner, or with the owner's flag clear, the settings come from
						// CreateDefaultPageSettings; only an owner with the flag set gets a plain
						// new C1PageSettings.
						if (_owner != null && _owner._doNotResetPageSettingsToDefault)
							_default.PageSettings = new C1PageSettings();
						else
							_default.PageSettings = C1PageSettings.CreateDefaultPageSettings();
					}

					_default.SetDocument(_owner);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether page header should print on the first page of the document.
		/// </summary>
		[XmlAttribute("PrintHeaderOnFirstPage")]
		[DefaultValue(true)]
        [C1Description("PageLayout.PrintHeaderOnFirstPage", "Indicates whether page header should print on the first page of the document.")]
		public bool PrintHeaderOnFirstPage
		{
			get { return _printHeaderOnFirstPage; }
			set { _printHeaderOnFirstPage = value; }
		}

		/// <summary>
		/// Gets and sets whether page footer should print on the first page of the document.
		/// </summary>
		[XmlAttribute("PrintFooterOnFirstPage")]
		[DefaultValue(true)]
        [C1Description("PageLayout.PrintFooterOnFirstPage", "Indicates whether page footer should print on the first page of the document.")]
		public bool PrintFooterOnFirstPage
		{
			get { return _printFooterOnFirstPage; }
			set { _printFooterOnFirstPage = value; }
		}

		/// <summary>
		/// Gets and sets whether page header should print on the last page of the document.
		/// </summary>
		[XmlAttribute("PrintHeaderOnLastPage")]
		[DefaultValue(true)]
        [C1Description("PageLayout.PrintHeaderOnLastPage", "Indicates whether page header should print on the last page of the document.")]
		public bool PrintHeaderOnLastPage
		{
			get { return _printHeaderOnLastPage; }
			set { _printHeaderOnLastPage = value; }
		}

		/// <summary>
		/// Gets and sets whether page footer should print on the last page of the document.
		/// </summary>
		[XmlAttribute("PrintFooterOnLastPage")]
		[DefaultValue(true)]
        [C1Description("PageLayout.PrintFooterOnLastPage", "Indicates whether page footer should print on the last page of the document.")]
		public bool PrintFooterOnLastPage
		{
			get { return _printFooterOnLastPage; }
			set { _printFooterOnLastPage = value; }
		}

		/// <summary>
		/// Gets and sets whether to suppress adding an empty page at the end of the document if the last object contains a page break after itself.
		/// </summary>
		[XmlAttribute("SuppressEmptyLastPage")]
		[DefaultValue(false)]
        [C1Description("PageLayout.SuppressEmptyLastPage", "Indicates whether to suppress adding an empty page at the end of the document if the last object contains a page break after itself.")]
		public bool SuppressEmptyLastPage
		{
			get { return _suppressEmptyLastPage; }
			set { _suppressEmptyLastPage = value; }
		}

		#endregion
		
		#region ** IEnumerable

		/// <summary>
		/// Returns an enumerator that can iterate through the page layouts of the document.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> object.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Each call makes an independent enumerator over this instance; it reads the slots
			// live, so changes made during enumeration are visible.
			return new Enumerator(this);
		}


		/// <summary>
		/// Walks the slots by stepping PageLayoutKindEnum values upward and yields only non-null
		/// layouts.
		/// </summary>
		private class Enumerator : IEnumerator
		{
			/// <summary>
			/// Starts at the enum's default value until Reset runs; MoveNext and Reset update it
			/// through GetNext.
			/// </summary>
			public PageLayoutKindEnum CurrentKind;
            public DocumentPageLayouts DocumentPageLayouts;

            public Enumerator(DocumentPageLayouts documentPageLayouts)
            {
                this.DocumentPageLayouts = documentPageLayouts;
            }

			/// <summary>
			/// Advances kind in place to the next kind whose slot is non-null and returns that
			/// layout. It returns null when no such kind is reached by OddPages, which ends the
			/// walk.
			/// </summary>
			private PageLayout GetNext(ref PageLayoutKindEnum kind)
			{
				// OddPages is the stopping point; once reached, every later call returns null, so
				// MoveNext keeps returning false.
				if (kind == PageLayoutKindEnum.OddPages)
					return null;

				PageLayout pageLayout = null;

				do
				{
					// Adds one to the enum value. The loop stops only on a non-null slot or on
					// OddPages, so it relies on OddPages having a higher value than the starting
					// kind.
					kind = kind + 1;
					PageLayout currentPageLayout = this.DocumentPageLayouts[kind];
					pageLayout = currentPageLayout;
				}
				while (pageLayout == null && kind != PageLayoutKindEnum.OddPages);

				return pageLayout;
			}

			#region IEnumerator

			public object Current
			{
				// Reads the slot at access time instead of caching it, so it returns null if that
				// slot is emptied after MoveNext.
				get { return this.DocumentPageLayouts[this.CurrentKind]; }
			}

			public bool MoveNext()
			{
				// The result is true exactly when GetNext found a non-null slot and moved
				// CurrentKind to it.
				return (this.GetNext(ref this.CurrentKind) != null);
			}

			public void Reset()
			{
				// Sets CurrentKind to None and then advances once, so CurrentKind afterwards names
				// the first non-null slot after None.
				this.CurrentKind = PageLayoutKindEnum.None;
				this.GetNext(ref this.CurrentKind);
			}
			#endregion
        }
        #endregion

        #region IC1NativeSerializable
		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			// Explicit interface members forward to the virtual NS_ methods, so a subclass
			// override also applies when the object is handled through IC1NativeSerializable.
			this.NS_Serialize(writer);
		}
		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			this.NS_Deserialize(reader);
		}
		#endregion

		#region ClearGeneratedInfo

		/// <summary>
		/// Skips a null layout and any null part; each remaining part clears its own temporary
		/// info.
		/// </summary>
		private void ClearTemporaryInfo(PageLayout pageLayout)
		{
			if (pageLayout != null)
			{
				if (pageLayout.PageHeader != null)
					pageLayout.PageHeader.ClearTemporaryInfo();

				if (pageLayout.PageFooter != null)
					pageLayout.PageFooter.ClearTemporaryInfo();

				if (pageLayout.Overlay != null)
					pageLayout.Overlay.ClearTemporaryInfo();

				if (pageLayout.Watermark != null)
					pageLayout.Watermark.ClearTemporaryInfo();
			}
		}

		/// <summary>
		/// Passes both switches unchanged to each non-null part of the given layout.
		/// </summary>
		private void ClearGeneratedInfo(PageLayout pageLayout, bool clearCopies, bool clearCalculatedValues)
		{
			if (pageLayout != null)
			{
				if (pageLayout.PageHeader != null)
					pageLayout.PageHeader.ClearGeneratedInfo(clearCopies, clearCalculatedValues);

				if (pageLayout.PageFooter != null)
					pageLayout.PageFooter.ClearGeneratedInfo(clearCopies, clearCalculatedValues);

				if (pageLayout.Overlay != null)
					pageLayout.Overlay.ClearGeneratedInfo(clearCopies, clearCalculatedValues);

				if (pageLayout.Watermark != null)
					pageLayout.Watermark.ClearGeneratedInfo(clearCopies, clearCalculatedValues);
			}

		}

		internal void ClearGeneratedInfo(bool clearCopies, bool clearCalculatedValues)
		{
			// Covers all five slots, Default first; null slots are skipped by the per-layout
			// overload.
			this.ClearGeneratedInfo(_default, clearCopies, clearCalculatedValues);
			this.ClearGeneratedInfo(_firstPage, clearCopies, clearCalculatedValues);
			this.ClearGeneratedInfo(_evenPages, clearCopies, clearCalculatedValues);
			this.ClearGeneratedInfo(_oddPages, clearCopies, clearCalculatedValues);
			this.ClearGeneratedInfo(_lastPage, clearCopies, clearCalculatedValues);
			// Clearing generated info always ends by clearing temporary info as well, so callers
			// do not make a second call.
			this.ClearTemporaryInfo();
		}

		internal void ClearTemporaryInfo()
		{
			this.ClearTemporaryInfo(_default);
			this.ClearTemporaryInfo(_firstPage);
			this.ClearTemporaryInfo(_evenPages);
			this.ClearTemporaryInfo(_oddPages);
			this.ClearTemporaryInfo(_lastPage);
		}
		#endregion
	}
}
