/*
 * Builds a printable alphabetical index from a tree of index entries plus formatting settings:
 * delimiters, format strings, indents, styles and split behaviors. When the index fragment is
 * built and the object has no children yet, Generate turns the entries into IndexEntryLink nodes.
 * Each occurrence is resolved to a page number, entries are sorted by caption ignoring case, and
 * occurrences are sorted by page. Top-level entries are then grouped by their upper-cased first
 * character into letter areas, each with a heading and with either one paragraph per entry (tree
 * layout) or one paragraph per top-level entry (run-in). A final pass turns see-also placeholders
 * into hyperlinks to the paragraphs generated for the referenced entries. Settings persist through
 * XML attributes and through a numbered native property stream that skips string settings equal to
 * their defaults.
 */
namespace C1.FenleVel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;
	using System.Xml.Serialization;

	using C1.FenleVel.Serialization;
	using C1.FenleVel.Localization;

	#region class RenderIndex

	/// <summary>
	/// Provides ability to render Index document part.
	/// </summary>
	/// <remarks>
	/// It's the storage for RenderText objects marshaled by letters.
	/// It can be generated from an IndexEntryCollection object through Entries property. 
	/// You can provide fonts, colors, backgrounds, alignment settings that affect the 
	/// appearance of the entire index.
	/// Naturally inherits all public members of the RenderArea object.
	/// </remarks>
	[C1ClassSerialization(true)]
	public class RenderIndex : RenderArea, ICollectionOwner
	{
		#region Fields

		/// <summary>
		/// Bit masks passed to the inherited GetFlag/SetFlag by the PageNumbersAtRight and RunIn
		/// properties; each occupies a distinct bit, so these two settings live in the flag store
		/// rather than in fields of this class.
		/// </summary>
		internal const int c_flgPageNumbersAtRight = 0x20;
		internal const int c_flgRunIn = 0x40;
		internal const int c_flgRenderIndexMax = 0x80;

		/////////////////////////////////////////////////////////////////////////////
		// Default values

		internal const bool c_DefRunIn = false;
		internal const char c_DefFillChar = '.';
		internal const SplitBehaviorEnum c_DefLetterSplitBehavior = SplitBehaviorEnum.SplitIfNeeded;
		/// <summary>
		/// Indent per nesting level; GenerateAsTree multiplies it by level - 1, so a top-level
		/// entry gets no indent and a third-level entry gets 2 × 0.25 = 0.5 inch.
		/// </summary>
		internal static readonly Unit c_DefEntryIndent = new Unit(0.25, UnitTypeEnum.Inch);
		/// <summary>
		/// Applied as a negative first-line indent, so the first line of each entry paragraph
		/// starts 0.125 inch to the left of its wrapped lines.
		/// </summary>
		internal static readonly Unit c_DefEntryHangingIndent = new Unit(0.125, UnitTypeEnum.Inch);
		internal const string c_DefLetterFormat = "{0}"; // '{0}' - uppercased current letter
		internal const string c_DefTermDelimiter = ", ";
		internal const string c_DefOccurrenceDelimiter = ", ";
		internal const string c_DefSeeAlsoFormat = "(see {0})";
		internal const SplitBehaviorEnum c_DefEntrySplitBehavior = SplitBehaviorEnum.SplitIfLarge;
		/// <summary>
		/// {0} receives the first page and {1} the last page of a run of three or more consecutive
		/// pages, so pages 3, 4, 5, 6 print as 3-6.
		/// </summary>
		internal const string c_DefPageRangeFormat = "{0}-{1}";
		internal const string c_DefRunInDelimiter = "; ";

		//---------------------------------------------------------
		// *Serializable* Fields

		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		[XmlElement("Entries")]
		[C1CollectionSerialization(false, true)]
        private IndexEntryCollection _entries;

		[XmlAttribute("FillChar")]
		[DefaultValue(c_DefFillChar)]
        private char _fillChar = c_DefFillChar;

		/// <summary>
		/// Declared without a value; InitRenderObject assigns the default, and
		/// ShouldSerializeEntryIndent compares against that same default.
		/// </summary>
		[XmlAttribute("EntryIndent")]
        private Unit _entryIndent;

		[XmlAttribute("EntryHangingIndent")]
        private Unit _entryHangingIndent;

		/// <summary>
		/// Created lazily by the HeadingStyle getter; a null field means the style was never
		/// touched, which lets serialization, AssignFrom and style resolution skip it.
		/// </summary>
		[XmlElement("HeadingStyle")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
        private Style _headingStyle;

		[XmlElement("SeeAlsoStyle")]
		[C1ReferenceDest]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
        private Style _seeAlsoStyle;

		/// <summary>
		/// Entry styles selected by entry type; InitIndexEntryStyle parents each entry's style to
		/// the element at the index its entry type gives.
		/// </summary>
		[XmlElement("EntryStyles")]
		[C1CollectionSerialization(false, true)]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
        private IndexEntryStyles _entryStyles;

		[XmlAttribute("LetterSplitBehavior")]
		[DefaultValue(c_DefLetterSplitBehavior)]
        private SplitBehaviorEnum _letterSplitBehavior = c_DefLetterSplitBehavior;

		/// <summary>
		/// A null value reads back as an empty string through LetterFormat, and GenerateLetter then
		/// emits no heading.
		/// </summary>
		[XmlAttribute("LetterFormat")]
        private string _letterFormat;

		[XmlAttribute("TermDelimiter")]
        private string _termDelimiter;

		[XmlAttribute("OccurrenceDelimiter")]
        private string _occurrenceDelimiter;

		[XmlAttribute("SeeAlsoFormat")]
        private string _seeAlsoFormat;

		[XmlAttribute("EntrySplitBehavior")]
		[DefaultValue(c_DefEntrySplitBehavior)]
        private SplitBehaviorEnum _entrySplitBehavior = c_DefEntrySplitBehavior;

		[XmlAttribute("PageRangeFormat")]
        private string _pageRangeFormat;

		[XmlAttribute("RunInDelimiter")]
        private string _runInDelimiter;
		
		#endregion

		#region NativeSerialization

		/// <summary>
		/// Native property ids for this class start here and run consecutively for 15 values;
		/// NS_DeserializeProp hands any other id to the base class, so these must not overlap ids
		/// the base classes read.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 2001;
		/// <summary>
		/// New settings should take a new offset; changing an existing offset would make previously
		/// written streams load values into the wrong field.
		/// </summary>
		private const int 
			c_pidEntries                      = c_pidFirst + 0,
			c_pidFillChar                     = c_pidFirst + 1, 
			c_pidEntryIndent                  = c_pidFirst + 2,
			c_pidEntryHangingIndent           = c_pidFirst + 3,
			c_pidHeadingStyle                 = c_pidFirst + 4,
			c_pidSeeAlsoStyle                 = c_pidFirst + 5,
			c_pidEntryStyles                  = c_pidFirst + 6,
			c_pidLetterSplitBehavior          = c_pidFirst + 7,
			c_pidLetterFormat                 = c_pidFirst + 8,
			c_pidTermDelimiter                = c_pidFirst + 9,
			c_pidOccurrenceDelimiter          = c_pidFirst + 10,
			c_pidSeeAlsoFormat                = c_pidFirst + 11,
			c_pidEntrySplitBehavior           = c_pidFirst + 12,
			c_pidPageRangeFormat              = c_pidFirst + 13,
			c_pidRunInDelimiter               = c_pidFirst + 14
			;

		/// <summary>
		/// Writes the base properties first, then each index setting under its own id. Collections
		/// and styles are written only when non-empty. String settings are written only when they
		/// differ from their defaults, so a freshly initialized index adds nothing for them.
		/// </summary>
		internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
		{
			base.NS_Serialize (writer);

			writer.WriteListPropIfNotEmpty(c_pidEntries, this._entries, NativeSerialization.OwnedCollectionBaseSerializer.Instance);
			writer.WriteCharProp(c_pidFillChar, this._fillChar, c_DefFillChar);
			writer.WriteStructProp<Unit>(c_pidEntryIndent, this._entryIndent, c_DefEntryIndent);
			writer.WriteStructProp<Unit>(c_pidEntryHangingIndent, this._entryHangingIndent, c_DefEntryHangingIndent);
			writer.WriteStylePropIfNotEmpty(c_pidHeadingStyle, this._headingStyle);
			writer.WriteStylePropIfNotEmpty(c_pidSeeAlsoStyle, this._seeAlsoStyle);
			writer.WriteListPropIfNotEmpty(c_pidEntryStyles, this._entryStyles, NativeSerialization.OwnedCollectionBaseSerializer.Instance);
			writer.WriteEnumProp(c_pidLetterSplitBehavior, (Int32) this._letterSplitBehavior, (Int32) c_DefLetterSplitBehavior);
			// The string != operator compares contents, so a format equal to the default text is
			// skipped even when it is a different string instance.
			if (this._letterFormat != c_DefLetterFormat)
				writer.WriteStringProp(c_pidLetterFormat, this._letterFormat);
			if (this._termDelimiter != c_DefTermDelimiter)
				writer.WriteStringProp(c_pidTermDelimiter, this._termDelimiter);
			if (this._occurrenceDelimiter != c_DefOccurrenceDelimiter)
				writer.WriteStringProp(c_pidOccurrenceDelimiter, this._occurrenceDelimiter);
			if (this._seeAlsoFormat != c_DefSeeAlsoFormat)
				writer.WriteStringProp(c_pidSeeAlsoFormat, this._seeAlsoFormat);
			writer.WriteEnumProp(c_pidEntrySplitBehavior, (Int32) this._entrySplitBehavior, (Int32) c_DefEntrySplitBehavior);
			if (this._pageRangeFormat != c_DefPageRangeFormat)
				writer.WriteStringProp(c_pidPageRangeFormat, this._pageRangeFormat);
			if (this._runInDelimiter != c_DefRunInDelimiter)
				writer.WriteStringProp(c_pidRunInDelimiter, this._runInDelimiter);
		}

		/// <summary>
		/// Called once per property id found in the stream, so the order of ids does not matter;
		/// any id not listed here falls through to the base class.
		/// </summary>
		internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidEntries:
					// The current field value is passed in together with the expected type, and
					// the result replaces the field.
					this._entries = (IndexEntryCollection) reader.ReadObject(this._entries, NativeSerialization.OwnedCollectionBaseSerializer.Instance, typeof(IndexEntryCollection));
					break;
				case c_pidFillChar:
					this._fillChar = reader.ReadChar();
					break;
				case c_pidEntryIndent:
					reader.ReadStruct<Unit>(ref this._entryIndent);
					break;
				case c_pidEntryHangingIndent:
					reader.ReadStruct<Unit>(ref this._entryHangingIndent);
					break;
				case c_pidHeadingStyle:
					this._headingStyle = reader.ReadStyle(this._headingStyle);
					break;
				case c_pidSeeAlsoStyle:
					this._seeAlsoStyle = reader.ReadStyle(this._seeAlsoStyle);
					break;
				case c_pidEntryStyles:
					this._entryStyles = (IndexEntryStyles) reader.ReadObject(this._entryStyles, NativeSerialization.OwnedCollectionBaseSerializer.Instance, typeof(IndexEntryStyles));
					break;
				case c_pidLetterSplitBehavior:
					this._letterSplitBehavior = (SplitBehaviorEnum) reader.ReadEnum();
					break;
				case c_pidLetterFormat:
					this._letterFormat = reader.ReadString();
					break;
				case c_pidTermDelimiter:
					this._termDelimiter = reader.ReadString();
					break;
				case c_pidOccurrenceDelimiter:
					this._occurrenceDelimiter = reader.ReadString();
					break;
				case c_pidSeeAlsoFormat:
					this._seeAlsoFormat = reader.ReadString();
					break;
				case c_pidEntrySplitBehavior:
					this._entrySplitBehavior = (SplitBehaviorEnum) reader.ReadEnum();
					break;
				case c_pidPageRangeFormat:
					this._pageRangeFormat = reader.ReadString();
					break;
				case c_pidRunInDelimiter:
					this._runInDelimiter = reader.ReadString();
					break;
				default:
					base.NS_DeserializeProp (reader);
					break;
			}
		}
		#endregion

		#region Serialization control

		#region RunInDelimiter

		/// <summary>
		/// Found by name through the component-model ShouldSerialize&lt;Property&gt; convention;
		/// the method name must stay in step with the RunInDelimiter property name.
		/// </summary>
		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeRunInDelimiter()
		{
			return (this._runInDelimiter != c_DefRunInDelimiter);
		}

		#endregion

		#region PageRangeFormat

		/// <summary>
		/// Same naming convention as above; returns true only when the stored format text differs
		/// from "{0}-{1}".
		/// </summary>
		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializePageRangeFormat()
		{
			return (this._pageRangeFormat != c_DefPageRangeFormat);
		}

		#endregion

		#region SeeAlsoFormat

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeSeeAlsoFormat()
		{
			return (this._seeAlsoFormat != c_DefSeeAlsoFormat);
		}

		#endregion

		#region OccurrenceDelimiter

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeOccurrenceDelimiter()
		{
			return (this._occurrenceDelimiter != c_DefOccurrenceDelimiter);
		}

		#endregion

		#region TermDelimiter

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeTermDelimiter()
		{
			return (this._termDelimiter != c_DefTermDelimiter);
		}

		#endregion

		#region LetterFormat

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeLetterFormat()
		{
			return (this._letterFormat != c_DefLetterFormat);
		}

		#endregion

		#region EntryIndent

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeEntryIndent()
		{
			// Decided by Unit equality, so a value equal to the 0.25 inch default is not persisted
			// even if it was set explicitly.
			return (!this._entryIndent.Equals(c_DefEntryIndent));
		}

		#endregion

		#region EntryHangingIndent

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeEntryHangingIndent()
		{
			return (!this._entryHangingIndent.Equals(c_DefEntryHangingIndent));
		}

		#endregion

		#region HeadingStyle

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected virtual bool ShouldSerializeHeadingStyle()
		{
			// Checks the field instead of the property, because reading HeadingStyle would create
			// a style; the style is persisted only if it exists and reports something to
			// serialize.
			return (this._headingStyle != null && this._headingStyle.ShouldSerialize());
		}

		#endregion

		#region SeeAlsoStyle

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected virtual bool ShouldSerializeSeeAlsoStyle()
		{
			return (this._seeAlsoStyle != null && this._seeAlsoStyle.ShouldSerialize());
		}

		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Creates new instance of RenderIndex class.
		/// </summary>
		public RenderIndex()
			: this(null)
		{
		}

		/// <summary>
		/// Creates new instance of RenderIndex class.
		/// </summary>
		/// <param name="document">Owner document.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderIndex(TelviLor document)
			: base(document)
		{
		}

		#endregion

		#region Overrides

		#region CreateSame

		/// <summary>
		/// Creates new instance of RenderIndex class with default properties values set.
		/// </summary>
		/// <returns>Created RenderIndex instance.</returns>
		protected override RenderObject CreateSame()
		{
			// Gives the framework a blank index of the same type, owned by the same TelviLor
			// document.
			return new RenderIndex(this.Document);
		}

		#endregion

		#region InitRenderObject

		/// <summary>
		/// Initializes members of RenderIndex class.
		/// </summary>
		protected override void InitRenderObject()
		{
			// Runs after the base initialization and sets the defaults that the field declarations
			// leave unset; the ShouldSerialize checks and NS_Serialize compare against these same
			// values.
			base.InitRenderObject();
			this._entryIndent = c_DefEntryIndent;
			this._entryHangingIndent = c_DefEntryHangingIndent;
			this._letterFormat = c_DefLetterFormat;
			this._termDelimiter = c_DefTermDelimiter;
			this._occurrenceDelimiter = c_DefOccurrenceDelimiter;
			this._seeAlsoFormat = c_DefSeeAlsoFormat;
			this._pageRangeFormat = c_DefPageRangeFormat;
			this._runInDelimiter = c_DefRunInDelimiter;
		}

		#endregion

		#region InitIndexEntryStyle

		/// <summary>
		/// Wires an entry's style and see-also style to the owning index's styles, then recurses
		/// into its children. GetInfo supplies the owning RenderIndex and the entry type. With no
		/// owner or with type -1, the entry and its whole subtree are left untouched. The entry
		/// type is used as an index into EntryStyles.
		/// </summary>
		internal static void InitIndexEntryStyle(IndexEntry ie)
		{
			RenderIndex ri;
			int iEntryType;
			ie.GetInfo(out ri, out iEntryType);
			if (ri == null || iEntryType == -1)
				return;

			ie.SeeAlsoStyle.Parents = ri.SeeAlsoStyle;
			ie.Style.Parents = ri.EntryStyles[iEntryType];

			// Each child goes through the same steps and gets its own owner and entry type from
			// GetInfo.
			if (ie.HasChildren)
				foreach (IndexEntry iechild in ie.Children)
					InitIndexEntryStyle(iechild);
		}

		#endregion

		#region AssignFrom

		/// <summary>
		/// Initializes this instance with the values from the other object.
		/// </summary>
		/// <param name="source">The object from which to copy.</param>
		/// <param name="assignDataBinding">Value indicating whether to include the DataBinding or not.</param>
		/// <param name="assignChildren">Value indicating whether to include the Children or not.</param>
		/// <param name="assignAnchors">Value indicating whether to include the Anchor or not.</param>
		/// <param name="assignHyperlink">Value indicating whether to include the Hyperlink or not.</param>
		/// <param name="assignName">Value indicating whether to include the Name or not.</param>
		/// <param name="assignStyle">Value indicating whether to include the Style or not.</param>
		public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
		{
			// The base class copies the common members first; index-specific settings are copied
			// only when the source is itself a RenderIndex, and any other source leaves them
			// unchanged.
			base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

			RenderIndex ri = source as RenderIndex;
			if (ri != null)
			{
				this._fillChar = ri._fillChar;
				this._entryIndent = ri._entryIndent;
				this._entryHangingIndent = ri._entryHangingIndent;
				this._letterFormat = ri._letterFormat;
				this._termDelimiter = ri._termDelimiter;
				this._occurrenceDelimiter = ri._occurrenceDelimiter;
				this._seeAlsoFormat = ri._seeAlsoFormat;
				this._pageRangeFormat = ri._pageRangeFormat;
				this._runInDelimiter = ri._runInDelimiter;
				this._letterSplitBehavior = ri._letterSplitBehavior;
				this._entrySplitBehavior = ri._entrySplitBehavior;

				// A null source style resets this object's style to null so no stale style
				// remains; otherwise only the source's non-inherited values are copied into this
				// object's own style, which the getter creates if needed.
				if (ri._headingStyle != null)
					this.HeadingStyle.AssignNonInheritedFrom(ri._headingStyle);
				else
					this._headingStyle = null;

				if (ri._seeAlsoStyle != null)
					this.SeeAlsoStyle.AssignNonInheritedFrom(ri.SeeAlsoStyle);
				else
					this._seeAlsoStyle = null;

				// Copies each source entry style's own values into the style at the same position
				// in this object's collection.
				if (ri._entryStyles != null)
				{
					this.EntryStyles.Clear();
					for (int c = 0; c < ri.EntryStyles.Count; c++)
						this.EntryStyles[c].AssignNonInheritedFrom(ri.EntryStyles[c]);
				}
				else
					this._entryStyles = null;

				// Each entry is added as the result of its Clone call rather than the source
				// instance, so the two indexes do not share IndexEntry objects.
				if (ri._entries != null)
				{
					this.Entries.Clear();
					foreach (IndexEntry ie in ri.Entries)
						this.Entries.Add(ie.Clone());
				}
				else
					this._entries = null;
			}
		}

		#endregion

		#region InternalClearCalculatedValues

		/// <summary>
		/// Clears cached computed values in every owned style and entry before the base class
		/// clears its own; each collection is walked only if it was ever created.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalClearCalculatedValues(bool clearDataBindingDependent)
		{
			if (this._headingStyle != null)
				this._headingStyle.ClearCalculatedValues(clearDataBindingDependent);
			if (this._seeAlsoStyle != null)
				this._seeAlsoStyle.ClearCalculatedValues(clearDataBindingDependent);
			if (this._entryStyles != null)
				foreach (Style sty in this._entryStyles)
					sty.ClearCalculatedValues(clearDataBindingDependent);
			if (this._entries != null)
				foreach (IndexEntry ie in this._entries)
					ie.ClearCalculatedValues(clearDataBindingDependent);
			base.InternalClearCalculatedValues(clearDataBindingDependent);
		}

		#endregion

		#region InternalResolveStyles

		/// <summary>
		/// When Original is a RenderIndex, style properties are resolved from the original's styles
		/// into this object's styles; otherwise this object's own styles are used as the source.
		/// Entry styles and entries are paired by position.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalResolveStyles()
		{
			base.InternalResolveStyles();

			RenderIndex ri = this.Original as RenderIndex;

			Style sty = (ri == null) ? this._headingStyle : ri._headingStyle;
			if (sty != null)
				this.ResolveStyleProperties(sty, this.HeadingStyle);
				
			sty = (ri == null) ? this._seeAlsoStyle : ri._seeAlsoStyle;
			if (sty != null)
				this.ResolveStyleProperties(sty, this.SeeAlsoStyle);

			IndexEntryStyles collSty = (ri == null) ? this._entryStyles : ri._entryStyles;
			if (collSty != null)
			{
				// A missing local collection counts as zero items, and the pairs are resolved only
				// when the counts match. An original with 3 entry styles and no local collection
				// gives 0 != 3, so nothing is resolved.
				int c = (this._entryStyles == null) ? 0 : this._entryStyles.Count;
				if (c == collSty.Count)
				{
					for (int i = 0; i < c; i++)
						this.ResolveStyleProperties(collSty.GetByIndex(i), this._entryStyles.GetByIndex(i));
				}
			}
			
			IndexEntryCollection collEnt = (ri == null) ? this._entries : ri._entries;
			if (collEnt != null)
			{
				int c = (this._entries == null) ? 0 : this._entries.Count;
				if (c == collEnt.Count)
				{
					for (int i = 0; i < c; i++)
						collEnt[i].ResolveStyleProperties(this._entries[i]);
				}
			}
		}

		#endregion
		
		#region InternalBuildFragment

		/// <summary>
		/// Generates children only when there are none yet; later builds reuse the existing
		/// children, so edits to Entries after generation do not show in the output while those
		/// children remain.
		/// </summary>
		internal override RenderFragment InternalBuildFragment()
		{
			if (this.HasChildren == false)
				this.Generate();

			RenderFragment rf = new RenderAreaFragment(this);
            BuildMainFragmentProcessChildren(rf);

			return rf;
		}

		#endregion

		#endregion

		#region Public Interface

		/// <summary>
		/// Split behavior of index entries.
		/// </summary>
		public SplitBehaviorEnum EntrySplitBehavior
		{
			// Copied onto every generated entry paragraph as its vertical split behavior.
			get { return this._entrySplitBehavior; }
			set
			{
				this._entrySplitBehavior = value;
			}
		}

		/// <summary>
		/// If true then entries will be marshaled one by one in one line separated by RunInDelimiter.
		/// If false, then entries will be marshaled with indentation depending on the entry's nesting, 
		/// thus you'll get a tree view.
		/// </summary>
		/// <seealso cref="PageNumbersAtRight"/>
		/// <seealso cref="RunInDelimiter"/>
		public bool RunIn
		{
			// Makes Generate lay entries out with GenerateAsRun instead of GenerateAsTree.
			get { return this.GetFlag(c_flgRunIn); }
			set { this.SetFlag(c_flgRunIn, value); }
		}

		/// <summary>
		/// If set, then entry's page numbers will be right-aligned. Empty space will filled with Fillchar.
		/// If the property is false, then entry's page numbers will follow occupied area.
		/// See FillChar.
		/// </summary>
		public bool PageNumbersAtRight
		{
			// Only the tree layout reads this; the run-in layout always puts TermDelimiter between
			// the caption and the page numbers.
			get { return this.GetFlag(c_flgPageNumbersAtRight); }
			set { this.SetFlag(c_flgPageNumbersAtRight, value); }
		}

		/// <summary>
		/// When PageNumbersAtRight is true, then empty space between entry caption and 
		/// entry's page numbers char will filled with fillchar.
		/// </summary>
		/// <seealso cref="PageNumbersAtRight"/>
		public char FillChar
		{
			get { return this._fillChar; }
			set
			{
				this._fillChar = value;
			}
		}

		/// <summary>
		/// If IndexField marshals entries as tree, then each derived level of index entry will drawn as deeper.
		/// </summary>
		public Unit EntryIndent 
		{
			get { return this._entryIndent; }
			set
			{
				// Only absolute units are accepted, because GenerateAsTree builds a LengthAbs from
				// Value and Units; a relative unit throws here.
				if (!value.IsAbs)
					throw new System.Exception(string.Format(Strings.RenderToc.Errors.InvalidLineSpacing, value.ToString()));
				this._entryIndent = value;
			}
		}

		/// <summary>
		/// Hanging indentation of the first line of entry.
		/// </summary>
		public Unit EntryHangingIndent
		{
			get { return this._entryHangingIndent; }
			set
			{
				if (!value.IsAbs)
					throw new System.Exception(string.Format(Strings.RenderToc.Errors.InvalidLineSpacing, value.ToString()));
				this._entryHangingIndent = value;
			}
		}
		
		/// <summary>
		/// Storage of top level index entries. Each index entry can owns child entries.
		/// </summary>
		public IndexEntryCollection Entries 
		{ 
			// Created on first access, so merely reading Entries allocates a collection;
			// HasEntries tests for entries without allocating.
			get { return ((this._entries == null) ? (this._entries = new IndexEntryCollection(this)) : this._entries); } 
		}

		/// <summary>
		/// True if there are any top level index entry in Entries property.
		/// </summary>
		public bool HasEntries { get { return (this._entries != null && this._entries.Count > 0); } }

		/// <summary>
		/// Style of "See also" attribute of index entries.
		/// </summary>
		public Style SeeAlsoStyle
		{
			get
			{
				if (this._seeAlsoStyle == null)
				{
					// Created on first access as an inline style whose ambient parent is the
					// index's own Style, so ambient properties not set here come from the index.
					this._seeAlsoStyle = Style.CreateInlineStyle(this);
					this._seeAlsoStyle.AmbientParent = this.Style;
				}
				return this._seeAlsoStyle;
			}
		}

		/// <summary>
		/// Style of letter headings. See LetterFormat.
		/// </summary>
		public Style HeadingStyle 
		{
			get
			{
				if (this._headingStyle == null)
				{
					this._headingStyle = Style.CreateInlineStyle(this);
					this._headingStyle.AmbientParent = this.Style;
				}
				return this._headingStyle;
			}
		}

		/// <summary>
		/// Styles of index entries in Entries property.
		/// </summary>
		public IndexEntryStyles EntryStyles 
		{ 
			// Created on first access with this index as owner, like Entries.
			get { return ((this._entryStyles == null) ? (this._entryStyles = new IndexEntryStyles(this)) : this._entryStyles); } 
		}

		/// <summary>
		/// The first style in EntryStyles.
		/// </summary>
		public Style EntryStyle
		{
			// Returns element 0 of EntryStyles, creating the collection on first access.
			get { return this.EntryStyles[0]; }
		}

		/// <summary>
		/// Split behavior of letters of entries.
		/// Letter is a concatenation of certain number of entries and heading.
		/// </summary>
		public SplitBehaviorEnum LetterSplitBehavior
		{
			get { return _letterSplitBehavior; }
			set
			{
				this._letterSplitBehavior = value;
			}
		}

		/// <summary>
		/// Text format of letter heading element.
		/// {0} - the uppercased current letter.
		/// </summary>
		public string LetterFormat
		{
			// A null format reads as empty; GenerateLetter then formats to an empty string and
			// writes no heading.
			get { return (this._letterFormat != null) ? this._letterFormat : string.Empty; }
			set
			{
				this._letterFormat = value;
			}
		}

		/// <summary>
		/// String placed between the caption of an entry and its page numbers.
		/// </summary>
		public string TermDelimiter
		{
			get { return (this._termDelimiter != null) ? this._termDelimiter : string.Empty; }
			set
			{
				this._termDelimiter = value;
			}
		}

		/// <summary>
		/// String placed between the page numbers of an entry.
		/// </summary>
		public string OccurrenceDelimiter
		{
			get { return (this._occurrenceDelimiter != null) ? this._occurrenceDelimiter : string.Empty; }
			set
			{
				this._occurrenceDelimiter = value;
			}
		}

		/// <summary>
		/// Format of a range of consecutive page numbers of entry.
		/// </summary>
		/// <remarks>
		/// Three or more consecutive page numbers are joined into a range.
		/// For instance:
		/// This entry has occurences in pages number 3, 4, 5, 6, 17.
		/// With "{0}-{1}" it will marshaled as
		/// 3-6, 17
		/// and the range will be linkable only to pages 3 and 6.
		///
		/// PageRangeFormat accepts string with parameters "{0}" and "{1}", but you must escape
		/// them with "{{0}}" and "{{1}}" if you decide to use it as ordinal string.
		/// </remarks>
		public string PageRangeFormat
		{
			get { return (this._pageRangeFormat != null) ? this._pageRangeFormat : string.Empty; }
			set
			{
				this._pageRangeFormat = value;
			}
		}

		/// <summary>
		/// Format of SeeAlso attribute of entry.
		/// </summary>
		public string SeeAlsoFormat
		{
			get { return (this._seeAlsoFormat != null) ? this._seeAlsoFormat : string.Empty; }
			set
			{
				this._seeAlsoFormat = value;
			}
		}

		/// <summary>
		/// String placed between entries when RunIn is true.
		/// </summary>
		public string RunInDelimiter
		{
			get { return (this._runInDelimiter != null) ? this._runInDelimiter : string.Empty; }
			set
			{
				this._runInDelimiter = value;
			}
		}

		#endregion

		#region ICollectionOwner Members

		/// <summary>
		/// The index takes no action on collection notifications; changes to entries or styles are
		/// picked up only when generation or style resolution runs.
		/// </summary>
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

		#region Private Implementation

		/// <summary>
		/// Working node built by Sort. It wraps an entry with its sorted child nodes and its
		/// resolved page links. After layout it also holds the paragraph generated for the entry,
		/// which see-also hyperlinks later point to.
		/// </summary>
		private class IndexEntryLink
		{
			public IndexEntry Entry;
			public List<IndexEntryLink> Children;
			public List<OccurrenceLink> Pages;
			public IDocumentLocation DocumentLocation;

			public IndexEntryLink(IndexEntry item)
			{
				this.Entry = item;
			}
		}

		/// <summary>
		/// One page on which an entry occurs, paired with the occurrence whose bold/italic flags
		/// and target decide how that page number is rendered and linked.
		/// </summary>
		private class OccurrenceLink
		{
			public int PageNo;
			public IndexEntryOccurrence Occurrence;

			public OccurrenceLink(int pageNo, IndexEntryOccurrence occurrence)
			{
				this.PageNo = pageNo;
				this.Occurrence = occurrence;
			}
		}

		private class IndexEntryLinkComparer : IComparer<IndexEntryLink>
		{
			// sort entries 
			int IComparer<IndexEntryLink>.Compare(IndexEntryLink x, IndexEntryLink y)
			{
				// Orders captions ignoring case; equal captions compare as equal, and List.Sort is
				// not stable, so the order among such entries is not guaranteed.
				return string.Compare(x.Entry.Caption, y.Entry.Caption, true);
			}

			public readonly static IndexEntryLinkComparer s_Instance = new IndexEntryLinkComparer();
		}

		private class OccurrenceLinkComparer : IComparer<OccurrenceLink>
		{
			// sort occurrences
			int IComparer<OccurrenceLink>.Compare(OccurrenceLink x, OccurrenceLink y)
			{
				// Orders by ascending page number.
				return x.PageNo - y.PageNo;
			}

			public readonly static OccurrenceLinkComparer s_Instance = new OccurrenceLinkComparer();
		}

		/// <summary>
		/// Linear search over the links; returns -1 when no link has the given page.
		/// </summary>
		private int IndexByPageNo(List<OccurrenceLink> targetLinks, int pageNo)
		{
			for (int i = 0; i < targetLinks.Count; i++)
			{
				if (targetLinks[i].PageNo == pageNo)
					return i;
			}
			return -1;
		}

		// resolve info about target pages
		private List<OccurrenceLink> ResolvePages(IndexEntry item)
		{
			// Returns null both for entries without occurrences and when no occurrence resolves to
			// a page, so callers must test for null before using the list.
			if (!item.HasOccurrences)
				return null;

			List<OccurrenceLink> rlt = new List<OccurrenceLink>();

			foreach (IndexEntryOccurrence occ in item.Occurrences)
			{
				if (occ.Target != null)
				{
					// Page of the occurrence's target, computed relative to the document's current
					// page; a result of 0 means unresolved, and the occurrence is dropped.
					int pageNo = occ.Target.GetPageNo(this.Document.CurrentPage, this.Document);
					if (pageNo != 0)
					{
						// Several occurrences on one page collapse to a single link. A bold or
						// italic occurrence replaces a plain one kept earlier, but never another
						// emphasized one. Plain on page 5 followed by bold on page 5 yields a
						// single bold 5.
						int linkIdx = this.IndexByPageNo(rlt, pageNo);
						if (linkIdx == -1)
							rlt.Add(new OccurrenceLink(pageNo, occ));
						else if (occ.Italic || occ.Bold)
						{
							if (!rlt[linkIdx].Occurrence.Bold && !rlt[linkIdx].Occurrence.Italic)
								rlt[linkIdx].Occurrence = occ;
						}
					}
				}
			}

			rlt.Sort(OccurrenceLinkComparer.s_Instance);
			return (rlt.Count > 0) ? rlt : null;
		}

		/// <summary>
		/// Builds the link tree recursively, resolving pages for each entry, and orders every level
		/// by caption.
		/// </summary>
		private List<IndexEntryLink> Sort(IndexEntryCollection items)
		{
			List<IndexEntryLink> rlt = new List<IndexEntryLink>();

			for (int idx = 0; idx < items.Count; idx++)
			{
				// Every 200 entries, when progress events are on, asks the document whether to
				// continue; a false answer ends this level's loop, and entries not yet reached are
				// left out of the result.
				if (this.FireProgressEvent && idx % 200 == 0 &&
					!this.Document.OnLongOperation(this.Document.GeneratingComplete, true))
				break;

				IndexEntry ie = items[idx];
				IndexEntryLink val = new IndexEntryLink(ie);
				val.Pages = this.ResolvePages(ie);

				if (ie.HasChildren)
					val.Children = this.Sort(ie.Children);
				else
					val.Children = null;

				rlt.Add(val);
			}

			rlt.Sort(IndexEntryLinkComparer.s_Instance);
			return rlt;
		}

		private ParagraphText GenerateOccurrenceParagraphText(OccurrenceLink ol)
		{
			// Page-number text that carries the occurrence's emphasis and a hyperlink to the
			// occurrence's target.
			ParagraphText rlt = new ParagraphText(ol.PageNo.ToString());

			if (ol.Occurrence.Bold)
				rlt.Style.FontBold = true;
			if (ol.Occurrence.Italic)
				rlt.Style.FontItalic = true;

			rlt.Hyperlink = new C1Hyperlink(ol.Occurrence.Target);

			return rlt;
		}

		/// <summary>
		/// Writes the sorted page list into the paragraph, collapsing runs of three or more
		/// consecutive pages into PageRangeFormat with linked first and last numbers, and
		/// separating items with OccurrenceDelimiter. Expects il.Pages to be non-null.
		/// </summary>
		private void GenerateEntryPages(RenderParagraph rp, IndexEntryLink il)
		{
			int i = 0;
			while (i < il.Pages.Count)
			{
				int firstInRange = i++;
				// Extends the run while each page equals the first page plus its distance from it.
				// With pages 3, 4, 5, 6, 17 and i starting at 1, the loop stops at i = 4 because
				// 17 != 3 + 4, giving the run 3..6.
				while (i < il.Pages.Count && il.Pages[i].PageNo == il.Pages[firstInRange].PageNo + i - firstInRange)
					i++;
				// i - 1 - firstInRange is number of pages after first occurence.
				if (i - 1 - firstInRange <= 1)
				{
					// Covers a single page or a pair of consecutive pages; only the first page is
					// written at this point.
					rp.Content.Add(GenerateOccurrenceParagraphText(il.Pages[firstInRange]));
					if (firstInRange == i - 2)
						// Two consecutive pages: the second one is emitted on its own.
						i--;
				}
				else
				{
					string rangeText = null;
					try
					{
						// Formats with the marker characters \0 and \x1 for the first and last
						// page, so the result can be split into literal text and linked numbers; a
						// format that throws or yields empty text falls back to "{0}-{1}".
						rangeText = string.Format(this.PageRangeFormat, '\0', '\x1');
					}
					catch {}
					if (string.IsNullOrEmpty(rangeText))
						rangeText = string.Format(c_DefPageRangeFormat, '\0', '\x1');

					// Now we must parse {0} {1} and insert paragraphtext's with link into initial occurence and last occurence in range correspondingly.
					for (int j = 0; j < rangeText.Length; j++)
					{
						// Collects literal text up to the next marker; \0 then becomes the linked
						// first page and \x1 the linked last page. The default gives \0-\x1, which
						// produces 3, "-", 6 for the run above.
						int v = j;
						while (j < rangeText.Length && rangeText[j] != '\0' && rangeText[j] != '\x1')
							j++;
						if (j > v)
							rp.Content.Add(new ParagraphText(rangeText.Substring(v, j - v)));
						if (j < rangeText.Length)
						{
							switch (rangeText[j])
							{
								case '\0':
									rp.Content.Add(GenerateOccurrenceParagraphText(il.Pages[firstInRange]));
									break;
								case '\x1':
									rp.Content.Add(GenerateOccurrenceParagraphText(il.Pages[i - 1]));
									break;
							}
						}
					}
				}
				// The delimiter goes only between items, never after the last page.
				if (i < il.Pages.Count)
					rp.Content.Add(new ParagraphText(this.OccurrenceDelimiter));
			}
		}

		/// <summary>
		/// Uses the same marker technique as page ranges: {0} in SeeAlsoFormat expands to the
		/// captions of the referenced entries. Literal parts take the entry's SeeAlsoStyle, and a
		/// failing or empty format falls back to "(see {0})".
		/// </summary>
		private void GenerateEntrySeeAlso(RenderParagraph rp, IndexEntryLink il)
		{
			string seeAlsoText = null;
			try
			{
				seeAlsoText = string.Format(this.SeeAlsoFormat, '\0');
			}
			catch {}

			if (string.IsNullOrEmpty(seeAlsoText))
				seeAlsoText = string.Format(c_DefSeeAlsoFormat, '\0');

			for (int j = 0; j < seeAlsoText.Length; j++)
			{
				int v = j;
				while (j < seeAlsoText.Length && seeAlsoText[j] != '\0')
					j++;
				if (j > v)
				{
					ParagraphText text = new ParagraphText(seeAlsoText.Substring(v, j - v));
					text.Style.Parents = il.Entry.SeeAlsoStyle;
					rp.Content.Add(text);
				}
				if (j < seeAlsoText.Length)
					// Insert paragraphtext's with hyperlinks instead of {0}
					for (int k = 0; k < il.Entry.SeeAlso.Count; k++)
					{
						IndexEntry referringText = il.Entry.SeeAlso[k];
						if (!string.IsNullOrEmpty(referringText.Caption))
						{
							ParagraphText text = new ParagraphText(referringText.Caption);
							// The referenced entry is parked in UserData; InitSeeAlsoHyperlinks
							// later turns it into a hyperlink, once every entry has a paragraph,
							// and then clears it.
							text.UserData = referringText;
							rp.Content.Add(text);
							// Captions are separated with OccurrenceDelimiter; referenced entries
							// with empty captions are skipped.
							if (k < il.Entry.SeeAlso.Count - 1)
								rp.Content.Add(new ParagraphText(OccurrenceDelimiter));
						}
					}
			}
		}

		/// <summary>
		/// Creates one paragraph per entry at every depth and adds each directly to the letter
		/// area, so depth shows only through indent = EntryIndent × (level - 1). Level 3 with 0.25
		/// inch gives 0.5 inch.
		/// </summary>
		private void GenerateAsTree(RenderArea letterArea, IndexEntryLink il, int level)
		{
			RenderParagraph rp = new RenderParagraph(this.Document);
			letterArea.Children.Add(rp);
			rp.Style.SetPropValue((int) StylePropEnum.Indent, new LengthAbs(_entryIndent.Value * (level - 1), _entryIndent.Units));
			rp.Style.SetPropValue((int) StylePropEnum.FirstLineIndent, new LengthAbs(- _entryHangingIndent.Value, _entryHangingIndent.Units));
			rp.SplitVertBehavior = EntrySplitBehavior;
			rp.Style.Parents = il.Entry.Style;

			rp.Content.Add(new ParagraphText(il.Entry.Caption));
			if (il.Pages != null && il.Pages.Count > 0)
			{
				if (PageNumbersAtRight)
				{
					// A tab to a right-aligned stop at the paragraph's own width, filled with
					// FillChar, pushes the page numbers to the right edge.
					rp.Content.Add(new ParagraphText("\t"));
					rp.TabPositions.Add(new TabPosition(LengthRef.Predefined.SelfWidth, TabAlignmentEnum.Right, this._fillChar));
				}
				else
				{
					rp.Content.Add(new ParagraphText(TermDelimiter));
				}
				GenerateEntryPages(rp, il);
			}
			if (il.Entry.HasSeeAlso)
			{
				// See-also text follows the page numbers after OccurrenceDelimiter, or follows the
				// caption after TermDelimiter when there are no pages.
				if (il.Pages != null && il.Pages.Count > 0)
					rp.Content.Add(new ParagraphText(OccurrenceDelimiter));
				else
					rp.Content.Add(new ParagraphText(TermDelimiter));
				GenerateEntrySeeAlso(rp, il);
			}

			// Stored as the link target for see-also references to this entry.
			il.DocumentLocation = rp;

			// Adds one progress unit for each generated entry paragraph.
			Document.ProgressMax++;
			if (il.Children != null && il.Children.Count > 0)
				foreach (IndexEntryLink val in il.Children)
					GenerateAsTree(letterArea, val, level + 1);
		}

		/// <summary>
		/// Appends an entry and, recursively, all its descendants to one paragraph, with
		/// RunInDelimiter between consecutive items.
		/// </summary>
		private void GenerateAsRun(RenderParagraph rp, IndexEntryLink il, int level)
		{
			// Skips the delimiter before the first item in the paragraph.
			if (rp.HasContent)
				rp.Content.Add(new ParagraphText(RunInDelimiter));

			rp.Content.Add(new ParagraphText(il.Entry.Caption));

			if (il.Pages != null && il.Pages.Count > 0)
			{
				rp.Content.Add(new ParagraphText(TermDelimiter));
				GenerateEntryPages(rp, il);
			}
			if (il.Entry.HasSeeAlso)
			{
				if (il.Pages != null && il.Pages.Count > 0)
					rp.Content.Add(new ParagraphText(this.OccurrenceDelimiter));
				else
					rp.Content.Add(new ParagraphText(TermDelimiter));
				GenerateEntrySeeAlso(rp, il);
			}

			if (il.Children != null && il.Children.Count > 0)
				foreach (IndexEntryLink val in il.Children)
					GenerateAsRun(rp, val, level + 1);
		}

		/// <summary>
		/// Creates one paragraph per top-level entry, and its descendants are written into that
		/// same paragraph; only the hanging indent is applied, with no per-level indent.
		/// </summary>
		private void GenerateAsRun(RenderArea letterArea, IndexEntryLink il, int level)
		{
			RenderParagraph rp = new RenderParagraph(this.Document);
			letterArea.Children.Add(rp);
			rp.Style.SetPropValue((int) StylePropEnum.FirstLineIndent, new LengthAbs(-_entryHangingIndent.Value, _entryHangingIndent.Units));
			rp.Style.Parents = il.Entry.Style;
			rp.SplitVertBehavior = EntrySplitBehavior;
			Document.ProgressMax++;

			GenerateAsRun(rp, il, level);
		}

		/// <summary>
		/// Adds a new letter area as a child of the index, with the index's progress setting and
		/// LetterSplitBehavior. Its heading text comes from LetterFormat. A format that throws
		/// falls back to the bare letter, and an empty result means no heading.
		/// </summary>
		private RenderArea GenerateLetter(char letter)
		{
			RenderArea rlt = new RenderArea(this.Document);
			rlt.FireProgressEvent = this.FireProgressEvent;
			rlt.SplitVertBehavior = this.LetterSplitBehavior;
			this.Children.Add(rlt);
			Document.ProgressMax++;

			string strLetter;
			try
			{
				strLetter = string.Format(this.LetterFormat, letter);
			}
			catch
			{
				strLetter = new string(letter, 1);
			}
			if (!string.IsNullOrEmpty(strLetter))
			{
				RenderText rt = new RenderText(this.Document, strLetter);
				rt.Style.Parents = this.HeadingStyle;
				rlt.Children.Add(rt);
				Document.ProgressMax++;
			}
			return rlt;
		}

		private void SetLetterAreaKeepTogether(RenderArea letterArea)
		{
			// Keeps the letter heading together with the first entry after it.
			if (letterArea != null && letterArea.HasChildren && letterArea.Children.Count > 1
				&& letterArea.Children[0] as RenderText != null)
			{
				// Applies only when the first child is a heading and at least one entry follows
				// it; an area without a heading or without entries is left as is.
				letterArea.Children[0].KeepTogether = letterArea.Children[1];
			}
		}

		/// <summary>
		/// Depth-first search by reference identity over the link tree; returns null when the entry
		/// is not in the tree, such as a see-also pointing to an entry outside this index.
		/// </summary>
		private IndexEntryLink FindByIndexEntry(List<IndexEntryLink> items, IndexEntry ie)
		{
			foreach (IndexEntryLink il in items)
			{
				if (il.Entry == ie)
					return il;
				if (il.Children != null)
				{
					IndexEntryLink rlt = FindByIndexEntry(il.Children, ie);
					if (rlt != null)
						return rlt;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks every generated render object recursively. Each paragraph object holding an
		/// IndexEntry in UserData gets a hyperlink to that entry's paragraph when one was recorded.
		/// The UserData is cleared in either case.
		/// </summary>
		private void InitSeeAlsoHyperlinks(RenderObjectCollection roc, List<IndexEntryLink> items)
		{
			foreach (RenderObject ro in roc)
			{
				RenderParagraph rp = ro as RenderParagraph;
				if (rp != null && rp.HasContent)
				{
					foreach (ParagraphObject po in rp.Content)
					{
						IndexEntry ie = po.UserData as IndexEntry;
						if (ie != null)
						{
							IndexEntryLink il = FindByIndexEntry(items, ie);
							if (il != null && il.DocumentLocation != null)
								po.Hyperlink = new C1Hyperlink(new C1LinkTargetDocumentLocation(il.DocumentLocation));
							po.UserData = null;
						}
					}
				}
				if (ro.HasChildren)
					InitSeeAlsoHyperlinks(ro.Children, items);
			}
		}

		/// <summary>
		/// Sorts the entries, then lays them out. It returns early without creating children when
		/// there are no entries, so an empty index stays childless and InternalBuildFragment calls
		/// this again on every build.
		/// </summary>
		private void Generate()
		{
			if (this.HasEntries == false)
				return;

			List<IndexEntryLink> links = this.Sort(this.Entries);

			// The first entry always opens an area, because letterArea starts as null, even when
			// its letter is a space.
			char curLetter = ' ';
			RenderArea letterArea = null;
			if (!RunIn)
			{
				foreach (IndexEntryLink val in links)
				{
					// Empty captions are grouped under a space. Because sorting ignores case,
					// upper-casing the first character puts "apple" and "Apple" under the same A
					// heading.
					char newLetter = string.IsNullOrEmpty(val.Entry.Caption)
						? ' '
						: char.ToUpper(val.Entry.Caption[0]);
					if (letterArea == null || curLetter != newLetter)
					{
						// Finishes the previous area before a new letter starts; on the first pass
						// letterArea is null and nothing happens.
						SetLetterAreaKeepTogether(letterArea);
						letterArea = GenerateLetter(newLetter);
						curLetter = newLetter;
					}
					GenerateAsTree(letterArea, val, 1);
				}
			}
			else
			{
				foreach (IndexEntryLink val in links)
				{
					char newLetter = string.IsNullOrEmpty(val.Entry.Caption)
						? ' '
						: char.ToUpper(val.Entry.Caption[0]);
					if (letterArea == null || curLetter != newLetter)
					{
						SetLetterAreaKeepTogether(letterArea);
						letterArea = GenerateLetter(newLetter);
						curLetter = newLetter;
					}
					GenerateAsRun(letterArea, val, 1);
				}
			}

			// The loop never finishes the last area, so it is finished here.
			SetLetterAreaKeepTogether(letterArea);

			// Runs after all paragraphs exist, so each see-also can point to the DocumentLocation
			// of any entry, whether it comes earlier or later.
			InitSeeAlsoHyperlinks(this.Children, links);
		}

		#endregion
	}

	#endregion
}
