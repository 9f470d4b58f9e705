using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
  public partial class TelviLor : System.ComponentModel.Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, C1.FenleVel.NativeSerialization.IC1NativeSerializable, C1.FenleVel.Serialization.IC1SerializableObject, C1.FenleVel.Scripting.IScriptContext, IC1Document, System.ComponentModel.ISupportInitialize
  {

    #region destructor, helpers

    /// <summary>
    /// Always throws and never returns. When FormatVersion is still null the serializer failed
    /// before it read the file's version header, so XML, zip and zip-structure errors are reported
    /// as "not a valid file of this format". Any other early failure gets the generic message.
    /// </summary>
    private static void ThrowDeserializeError(SerializerBase s, System.Exception e, C1DocumentFormatEnum format)
    {
      // A null FormatVersion means no version was read, so the version numbers below cannot be
      // used in this branch.
      if (s.FormatVersion == null)
      {
        if (e is System.Xml.XmlException || e is C1.Zip.ZipFileException || e is C1.FenleVel.Serialization.ZipStructureException)
        {
          switch (format)
          {
            case C1DocumentFormatEnum.C1d:
              throw new System.Exception(Strings.TelviLor.Errors.InvalidC1DFormat, e);
            case C1DocumentFormatEnum.C1dx:
              throw new System.Exception(Strings.TelviLor.Errors.InvalidC1DXFormat, e);
            case C1DocumentFormatEnum.C1db:
              throw new System.Exception(Strings.TelviLor.Errors.InvalidC1DBFormat, e);
          }
        }
        // Reached for non-format exceptions, or for a format with no case above. The inner
        // exception is kept so the original cause stays visible.
        throw new System.Exception(string.Format(Strings.TelviLor.Errors.DeserializeError1, e.Message), e);
      }
      // The version header was read, so the message adds the file's format version and assembly
      // version to help tell a version mismatch apart from damaged content.
      throw new System.Exception(string.Format(Strings.TelviLor.Errors.DeserializeError2, e.Message, s.FormatVersion.FormatVersion.ToString(), s.FormatVersion.AssemblyVersion.ToString()), e);
    }

    /// <summary>
    /// Boolean options share the bits of _flags. Each property must use its own mask: 1, 2, 16 and
    /// 32 are used directly, and the rest come from named constants, so a new flag must not reuse
    /// any of them.
    /// </summary>
    private bool GetFlag(int flagMask) { return Utils.GetFlag(this._flags, flagMask); }
    void SetFlag(int flagMask, bool value) { Utils.SetFlag(ref this._flags, flagMask, value); }
    #endregion

    /// <summary>
    /// Adapts the serializer's progress event to this document's LongOperation event. Its return
    /// value is dropped, so a cancel request made while saving does not reach the serializer
    /// through this path.
    /// </summary>
    private void SerializeLongOperation(System.Object sender, C1.Win.LongOperationEventArgs e)
    {
      this.OnLongOperation(e.Complete, e.CanCancel);
    }

    #region event handlers

    /// <summary>Which event is fired when the value of default unit changes.</summary>
    protected virtual void OnDefaultUnitChanged()
    {
      if (_defaultUnitChanged != null) _defaultUnitChanged(this, System.EventArgs.Empty);
    }

    /// <summary>Which event is fired when the value of resolved unit changes.</summary>
    protected virtual void OnResolvedUnitChanged()
    {
      if (_resolvedUnitChanged != null) _resolvedUnitChanged(this, System.EventArgs.Empty);
    }

    /// <summary>Which event is fired when the value of BusyState property changes.</summary>
    protected virtual void OnBusyStateChanged()
    {
      if (_busyStateChanged != null) _busyStateChanged(this, System.EventArgs.Empty);
    }

    /// <summary>This event is fired during a lengthy operation (like generating the document, loading or saving it).</summary>
    protected internal virtual bool OnLongOperation(double complete, bool canCancel)
    {
      // Pumps the Windows message queue so the UI can repaint and take input during long work.
      // Event handlers can therefore re-enter this document while an operation is still running.
      if (DoEvents) System.Windows.Forms.Application.DoEvents();
      if (_longOperation != null)
      {
        // An exception thrown by a handler is swallowed, and the operation then goes on as if it
        // had not been cancelled.
        try
        {
          Win.LongOperationEventArgs e = new Win.LongOperationEventArgs(complete, canCancel);
          _longOperation(this, e);
          // The result is true to continue and false when a handler set Cancel.
          return !e.Cancel;
        }
        catch { }
      }
      // With no subscribers the operation is never cancelled.
      return true;
    }
    #endregion

    /// <summary>This function initializes document but doesn't clear it. To clear the document call Clear() method.</summary>
    protected virtual void InitDocument()
    {
      // Every owned object is created here with a back reference to this document.
      // SetPropertiesToDefault runs last, so the defaults are applied once all these members
      // exist.
      this._fc = new C1.FenleVel.Utils.FC();
      this._warnings = new C1.FenleVel.WarningCollection();
      this._progressObjs = new TelviLor.ProgressObjectInfoCollection();

      this._header = new C1.FenleVel.DocumentHeader(this);
      this._footer = new C1.FenleVel.DocumentFooter(this);
      this._overlay = new C1.FenleVel.DocumentOverlay(this);
      this._waterMark = new C1.FenleVel.DocumentWatermark(this);
      this._pages = new C1.FenleVel.C1PageCollection(this);

      // The four layouts are separate instances, and each one is attached to this document through
      // SetDocument.
      this._currentPageLayout = new PageLayout();
      this._currentPageLayout.SetDocument(this);

      this._savedCurrentPageLayout = new PageLayout();
      this._savedCurrentPageLayout.SetDocument(this);

      this._renderObjectPageLayout = new PageLayout();
      this._renderObjectPageLayout.SetDocument(this);

      this._userPageLayout = new PageLayout();
      this._userPageLayout.SetDocument(this);

      this._renderObjectPageLayoutsStack = new System.Collections.Hashtable();

      this._scriptingOptions = new C1.FenleVel.Scripting.ScriptingOptions(this);
      this._compatibilityOptions = new C1.FenleVel.CompatibilityOptions();
      this._fontProcessingOptions = new C1.FenleVel.FontProcessingOptions();
      this._usageInfo = new C1.FenleVel.UsageInfo();
      this._systemTags = new SystemTagCollection(this);
      this._documentFonts = new DocumentFontCollection(this);
      this._embeddedFonts = new EmbeddedFontCollection();

      this._style = Style.CreateInlineStyle(this);

      this._pageLayouts = new DocumentPageLayouts(this);

      this._body = new DocumentBody(this);
      this._documentInfo = new DocumentInfo();
      this._tags = new TagCollection(this);
      this._outlines = new C1.FenleVel.OutlineNodeCollection(this);
      this._dictionary = new C1.FenleVel.Dictionary(this);
      this._dataSchema = new C1.FenleVel.DataBinding.C1DataSchema(this);

      // The script engine is created after the collections and options it may refer to have been
      // built.
      CreateScriptEngine();

      SetPropertiesToDefault();
    }

    /// <summary>Sets the value of BusyState property and fires the BusyStateChanged event if necessary.</summary>
    internal void SetBusyState(BusyStateEnum value)
    {
      // The event fires only on a real change, so repeated Ready-to-Ready calls from the finally
      // blocks stay silent.
      if (this._busyState == value) return;
      this._busyState = value;
      this.OnBusyStateChanged();
    }

    /// <summary>
    /// With a progress handler present, ProgressMax is set to the number of units the serializer
    /// will report. That is the render objects in the page layouts, plus one for each body child
    /// and its owned objects, plus one for each page and its fragments. For example, with no layout
    /// objects, 2 body children that each own 3 objects, and 5 pages without fragments, the total
    /// is 2*(1+3)+5 = 13.
    /// </summary>
    internal SerializerBase CreateSerializer(C1DocumentFormatEnum documentFormat, C1.Win.LongOperationEventHandler loeh, params object[] magicInfo)
    {
      SerializerBase s = TelviLor.CreateSerializerStatic(documentFormat, magicInfo);
      if (loeh != null)
      {
        int progressMax = this._pageLayouts.GetRenderObjectCount();
        if (_body.HasChildren)
        {
          // Each top-level child counts once for itself, plus its owned-object count.
          foreach (RenderObject ro in _body.Children)
            progressMax += 1 + ro.GetOwnedObjectCount();
        }
        progressMax += _pages.Count;
        // Fragments are counted recursively by CalcFragments, which adds to the same running
        // total.
        foreach (C1Page p in _pages)
        {
          if (p.HasFragments)
            CalcFragments(p.Fragments, ref progressMax);
        }
        s.ProgressMax = progressMax;
        s.ProgressTypes = TelviLor.s_SerializeProgressTypes;
        s.LongOperation += loeh;
      }
      return s;
    }

    /// <summary>
    /// The progress adapter is attached only when someone listens to LongOperation, which skips the
    /// counting pass when nobody does.
    /// </summary>
    internal SerializerBase CreateSerializer(C1DocumentFormatEnum documentFormat)
    {
      return CreateSerializer(documentFormat,
      _longOperation == null
        ? null
        : new C1.Win.LongOperationEventHandler(SerializeLongOperation)
        );
    }

    internal System.Drawing.Font[] GetFonts()
    {
      return this.GetUniqueFonts().GetFonts();
    }

    internal UniqueFonts GetUniqueFonts()
    {
      // The default font from the style defaults goes in first, then the document style, each page
      // layout that is set, and the body's render objects.
      UniqueFonts fonts = new UniqueFonts();
      fonts.AddFont(this.Style.GetDefaultPropValue(Style.c_propFont) as System.Drawing.Font);
      if (_style != null)
        fonts.AddStyle(_style);
      if (_pageLayouts.Default != null)
        fonts.AddPageLayout(_pageLayouts.Default);
      if (_pageLayouts.FirstPage != null)
        fonts.AddPageLayout(_pageLayouts.FirstPage);
      if (_pageLayouts.OddPages != null)
        fonts.AddPageLayout(_pageLayouts.OddPages);
      if (_pageLayouts.EvenPages != null)
        fonts.AddPageLayout(_pageLayouts.EvenPages);
      if (_body.HasChildren)
        fonts.AddRenderObjectCollection(_body.Children);
      return fonts;
    }

    internal C1.Zip.CompressionLevelEnum ImageCompressionLevel
    {
      get
      {
        // Returns the enum value -1 rather than a named member.
        return (C1.Zip.CompressionLevelEnum)(-1);
      }
    }

    internal DocumentOriginEnum Origin
    {
      get
      {
        return this._origin;
      }
      set
      {
        this._origin = value;
      }
    }

    /// <summary>
    /// magicInfo is read as pairs of (Type, string). An odd count would index past the end on the
    /// last pair. A pair whose string is null or empty is skipped.
    /// </summary>
    internal static SerializerBase CreateSerializerStatic(C1DocumentFormatEnum documentFormat, params object[] magicInfo)
    {
      SerializerBase s = null;
      switch (documentFormat)
      {
        case C1DocumentFormatEnum.C1dx:
        case C1DocumentFormatEnum.C1d:
          // C1dx and C1d share the XML/zip serializer, and only C1db uses the native binary one.
          s = new C1.FenleVel.Serialization.Serializer();
          break;
        case C1DocumentFormatEnum.C1db:
          s = new C1.FenleVel.NativeSerialization.NativeSerializer();
          break;
      }
      if (magicInfo.Length > 0)
      {
        for (Int32 i = 0; i < magicInfo.Length; i += 2)
        {
          if (!string.IsNullOrEmpty((string)magicInfo[i + 1]))
            s.RegisterMagicInfo((System.Type)magicInfo[i], (string)magicInfo[i + 1]);
        }
      }
      // The type aliases are registered on every serializer, for both save and load.
      for (Int32 i = 0; i < s_Aliases.Length; i++)
        s.RegisterTypeAlias(s_Aliases[i].Type, s_Aliases[i].Name, s_Aliases[i].Id);
      return s;
    }

    /// <summary>Clears the document.</summary>
    /// <remarks>
    /// <para>Resets the document to its initial state - remove all pages, clears all text, render items, and properties.</para>
    /// <para><i>Note:</i>The page layout is not cleared by this method.</para>
    /// </remarks>
    public void Clear()
    {
      // Throws if generation is in progress. The state is reset before any content is removed.
      CheckNotGenerating();
      this.SetPropertiesToDefault();
      this._documentInfo = new DocumentInfo();
      this._style.Clear();
      this._body.Clear();
      this._outlines.Clear();
      this._dictionary.Clear();
      this._tags.Clear();
      this._pageLayouts.Clear();
      this._scriptingOptions.Reset();
      this._compatibilityOptions.Reset();
      this._fontProcessingOptions.Reset();
      this._pages.Clear();
      this._additionalObjects = null;
      this._documentStartingScript = null;
      this._documentEndedScript = null;
      this._pageConfigureScript = null;
      this._errorScript = null;
      this._dataSchema.Clear();
      this._usageInfo.Clear();
      this._documentFonts.Clear();
      // Only embedded fonts that have no font data are removed, so fonts that carry data survive a
      // Clear.
      this._embeddedFonts.RemoveFontsWithoutFontData();
    }

    /// <summary>Saves the document to a file.</summary>
    /// <remarks>
    /// <para>Saves the document to a file. The format is determined by the file name.</para>
    /// </remarks>
    /// <param name="fileName">The file name to save to.</param>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Save(string fileName)
    {
      // The format comes from the file name, per SerializerBase.GetFormat.
      Save(fileName, SerializerBase.GetFormat(fileName));
    }

    /// <summary>Saves the document to a file.</summary>
    /// <remarks>
    /// <para>Saves the document in the specified <see cref="C1DocumentFormatEnum">file format</see>.</para>
    /// <para><i>C1dx/C1d</i> - the document is saved in ZIP format with GZipped pages, text is in XML.
    /// C1DX/C1D format guarantees forward compatibility.</para>
    /// <para><i>C1db</i> - the document is saved as binary; this is not an XML format. C1DB is faster and
    /// more compact but does not guarantee forward compatibility.</para>
    /// <para>When a native serialization is used the file will include a magic string describing the application
    /// that saved the document and the document object that was serialized. This information is qured when the
    /// document is read into the original document. This means that documents serialized using the native documents
    /// serialization are tied to the documents that they were saved from.</para>
    /// </remarks>
    /// <param name="fileName">The file name to save to.</param>
    /// <param name="documentFormat">The <see cref="C1DocumentFormatEnum">format</see> to use to save the file.</param>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Save(string fileName, C1DocumentFormatEnum documentFormat)
    {
      this.SetBusyState(C1.FenleVel.BusyStateEnum.Saving);
      try
      {
        // SystemInfo exists only for the duration of a save and is reset to null in finally, even
        // when serialization throws.
        this._systemInfo = new SystemInfo(); this._systemInfo.Initialize();
        CreateSerializer(documentFormat).Serialize(fileName, this, documentFormat);
        // LastFileName is updated only after a successful save.
        this._usageInfo.LastFileName = fileName;
      }
      finally
      {
        this._systemInfo = null;
        this.SetBusyState(BusyStateEnum.Ready);
      }
    }

    /// <summary>Saves the document to a stream.</summary>
    /// <remarks>
    /// <para>Saves the document to the specified stream. Native serialization is never used with this method,
    /// therefor <b>GDI+ and Word metafiles cannot be saved</b>. Use Native binary serialization to save
    /// the document with metafiles.</para>
    /// </remarks>
    /// <param name="stream">The stream to save the document to.</param>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Save(System.IO.Stream stream)
    {
      // Streams have no name to infer a format from, so C1d is used.
      this.Save(stream, C1.FenleVel.C1DocumentFormatEnum.C1d);
    }

    /// <summary>Saves the document to a stream.</summary>
    /// <remarks>
    /// <para>Saves the document to the specified stream in the specified <see cref="C1DocumentFormatEnum">format</see>.</para>
    /// <para><i>C1dx/C1d</i> - the document is saved in ZIP format with GZipped pages, text is in XML.
    /// C1DX/C1D format guarantees forward compatibility.</para>
    /// <para><i>C1db</i> - the document is saved as binary; this is not an XML format. C1DB is faster and
    /// more compact but does not guarantee forward compatibility.</para>
    /// <para>When a native serialization is used the file will include a magic string describing the application
    /// that saved the document and the document object that was serialized. This information is qured when the
    /// document is read into the original document. This means that documents serialized using the native documents
    /// serialization are tied to the documents that they were saved from.</para>
    /// </remarks>
    /// <param name="stream">The stream to save the document to.</param>
    /// <param name="documentFormat">The <see cref="C1DocumentFormatEnum">format</see> to use to save the file.</param>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Save(System.IO.Stream stream, C1DocumentFormatEnum documentFormat)
    {
      this.SetBusyState(C1.FenleVel.BusyStateEnum.Saving);
      try
      {
        this._systemInfo = new SystemInfo(); this._systemInfo.Initialize();
        CreateSerializer(documentFormat).Serialize(stream, this, documentFormat);
      }
      finally
      {
        this._systemInfo = null;
        this.SetBusyState(BusyStateEnum.Ready);
      }
    }

    /// <summary>Loads a document from a stream.</summary>
    /// <remarks>
    /// <para>Loads the document from a stream, loads the document in the given format.</para>
    /// </remarks>
    /// <param name="stream">The stream to load the document from.</param>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(System.IO.Stream)"/>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Load(System.IO.Stream stream)
    {
      // C1d is assumed, which matches Save(Stream).
      this.Load(stream, C1.FenleVel.C1DocumentFormatEnum.C1d);
    }

    /// <summary>Loads a document from a stream.</summary>
    /// <remarks>
    /// <para>Loads the document from a stream, loads the document in the given format.</para>
    /// </remarks>
    /// <param name="stream">The stream to load the document from.</param>
    /// <param name="documentFormat">The <see cref="C1DocumentFormatEnum">format</see> to use to load the file.</param>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(System.IO.Stream)"/>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Load(System.IO.Stream stream, C1DocumentFormatEnum documentFormat)
    {
      this.SetBusyState(C1.FenleVel.BusyStateEnum.Loading);
      try
      {
        // The document is cleared before loading, so a load always replaces the content and never
        // merges into it.
        this.Clear();
        // The static serializer is used, so no progress handler is attached while loading.
        SerializerBase s = CreateSerializerStatic(documentFormat);
        try
        {
          s.Deserialize(stream, this, documentFormat);
          AfterLoad();
        }
        catch (System.Exception e)
        {
          // Clearing again after a failure keeps a partly loaded document from being left behind.
          // ThrowDeserializeError then always rethrows.
          this.Clear();
          ThrowDeserializeError(s, e, documentFormat);
        }
      }
      finally
      {
        this.SetBusyState(BusyStateEnum.Ready);
      }
    }

    /// <summary>Loads a document from a file.</summary>
    /// <remarks>
    /// The file format is determined by the file name extension.
    /// </remarks>
    /// <param name="fileName">The name of the file to open.</param>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(System.IO.Stream)"/>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Load(string fileName)
    {
      this.Load(fileName, SerializerBase.GetFormat(fileName));
    }

    /// <summary>Loads a document from a file.</summary>
    /// <param name="fileName">The name of the file to open.</param>
    /// <param name="documentFormat">The <see cref="C1DocumentFormatEnum">format</see> to use to load the document.</param>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="Save(System.IO.Stream)"/>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="C1DocumentFormatEnum"/>
    public void Load(string fileName, C1DocumentFormatEnum documentFormat)
    {
      this.SetBusyState(C1.FenleVel.BusyStateEnum.Loading);
      try
      {
        this.Clear();
        SerializerBase s = CreateSerializerStatic(documentFormat);
        try
        {
          s.Deserialize(fileName, this, documentFormat);
          AfterLoad();
          // LastFileName is set only when deserialization succeeds.
          this._usageInfo.LastFileName = fileName;
        }
        catch (System.Exception e)
        {
          this.Clear();
          ThrowDeserializeError(s, e, documentFormat);
        }
      }
      finally
      {
        this.SetBusyState(BusyStateEnum.Ready);
      }
    }

    /// <summary>Loads a document from a file, supplying specific magic info to restore the object's type.</summary>
    /// The magic info on the file and the magic info on this document do not <i>have</i> to match, but
    /// this information is assumed to be relevant only for the native (C1DB) binary serialization.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static C1.FenleVel.TelviLor FromFile(string fileName, C1.FenleVel.C1DocumentFormatEnum documentFormat, string info)
    {
      // The document type and info are registered as a magic-info pair. An empty or null info is
      // skipped, so no magic info is registered.
      SerializerBase s = TelviLor.CreateSerializerStatic(documentFormat, typeof(TelviLor), info);
      try
      {
        // With no target the serializer builds and returns a new document, of the type given, instead
        // of filling an existing one.
        return AfterLoad((C1.FenleVel.TelviLor)s.Deserialize(fileName, typeof(TelviLor), documentFormat));
      }
      catch (System.Exception e)
      {
        ThrowDeserializeError(s, e, documentFormat);
        // This line is never reached, because ThrowDeserializeError always throws. It only
        // satisfies the compiler's return requirement.
        return null;
      }
    }

    /// <summary>Loads a document from a file, determining the format of the file based on the file extension.</summary>
    /// The magic info on the file and the magic info on this document do not <i>have</i> to match, but
    /// this information is assumed to be relevant only for the native (C1DB) binary serialization.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static C1.FenleVel.TelviLor FromFile(string fileName, string info)
    {
      return FromFile(fileName, SerializerBase.GetFormat(fileName), info);
    }

    /// <summary>Loads a document from a stream, supplying specific magic info to restore the object's type.</summary>
    /// The magic info on the file and the magic info on this document do not <i>have</i> to match, but
    /// this information is assumed to be relevant only for the native (C1DB) binary serialization.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static TelviLor FromStream(System.IO.Stream stream, C1DocumentFormatEnum documentFormat, string info)
    {
      SerializerBase s = TelviLor.CreateSerializerStatic(documentFormat, typeof(TelviLor), info);
      try
      {
        return AfterLoad((C1.FenleVel.TelviLor)s.Deserialize(stream, typeof(TelviLor), documentFormat));
      }
      catch (System.Exception e)
      {
        ThrowDeserializeError(s, e, documentFormat);
        // This line is never reached, because ThrowDeserializeError always throws.
        return null;
      }
    }

    /// <summary>Loads a document from a stream, using C1D format, supplying specific magic info to restore the object's type.</summary>
    /// The magic info on the file and the magic info on this document do not <i>have</i> to match, but
    /// this information is assumed to be relevant only for the native (C1DB) binary serialization.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static C1.FenleVel.TelviLor FromStream(System.IO.Stream stream, string info)
    {
      return FromStream(stream, C1.FenleVel.C1DocumentFormatEnum.C1d, info);
    }

    /// <summary>Loads a document from a file.</summary>
    /// <param name="fileName">The name of the file to save to.</param>
    /// <param name="documentFormat">The format to load the file in.</param>
    /// <returns>A new document read from the file.</returns>
    /// <seealso cref="Save(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="TelviLor()"/>
    /// <seealso cref="FromFile(string)"/>
    /// <seealso cref="FromFile(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="FromStream(System.IO.Stream)"/>
    /// <seealso cref="FromStream(System.IO.Stream, C1DocumentFormatEnum)"/>
    public static TelviLor FromFile(string fileName, C1DocumentFormatEnum documentFormat)
    {
      return FromFile(fileName, documentFormat, null);
    }

    /// <summary>Loads a document from a file.</summary>
    /// <param name="fileName">The name of the file to read.</param>
    /// <returns>A new document read from the file.</returns>
    /// <remarks>
    /// <para>The format of the file is determined by the file name.</para>
    /// </remarks>
    /// <seealso cref="Save(string)"/>
    /// <seealso cref="Load(string)"/>
    /// <seealso cref="TelviLor()"/>
    /// <seealso cref="FromFile(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="FromStream(System.IO.Stream)"/>
    /// <seealso cref="FromStream(System.IO.Stream, C1DocumentFormatEnum)"/>
    public static TelviLor FromFile(string fileName)
    {
      // The cast picks the (string, string) overload, which infers the format from the name.
      return FromFile(fileName, (string)null);
    }

    /// <summary>Loads a document from the given stream.</summary>
    /// <param name="stream">The stream to read.</param>
    /// <param name="documentFormat">The format of the stream to read.</param>
    /// <returns>A new document read from the stream.</returns>
    /// <seealso cref="Save(System.IO.Stream, C1DocumentFormatEnum)"/>
    /// <seealso cref="TelviLor()"/>
    /// <seealso cref="FromFile(string)"/>
    /// <seealso cref="FromFile(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="FromStream(System.IO.Stream)"/>
    public static TelviLor FromStream(System.IO.Stream stream, C1DocumentFormatEnum documentFormat)
    {
      return FromStream(stream, documentFormat, null);
    }

    /// <summary>Loads a document from a stream.</summary>
    /// <param name="stream">The stream to read.</param>
    /// <returns>A new document read from the stream.</returns>
    /// <remarks>
    /// The stream is read in the C1D format.
    /// </remarks>
    /// <seealso cref="Save(System.IO.Stream)"/>
    /// <seealso cref="Load(System.IO.Stream)"/>
    /// <seealso cref="TelviLor()"/>
    /// <seealso cref="FromFile(string)"/>
    /// <seealso cref="FromFile(string, C1DocumentFormatEnum)"/>
    /// <seealso cref="FromStream(System.IO.Stream, C1DocumentFormatEnum)"/>
    public static TelviLor FromStream(System.IO.Stream stream)
    {
      // The cast picks the (Stream, string) overload, which uses C1d.
      return FromStream(stream, (string)null);
    }

    [XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PageNumberingChange PageNumberingChange
    {
      get
      {
        return this._pageNumberingChange;
      }
      set
      {
        this._pageNumberingChange = value;
      }
    }

    /// <summary>
    /// The default is -1.
    /// </summary>
    [XmlAttribute( "MaxPages" ), DefaultValue(-1), C1Category( "TelviLor" ), C1Description( "TelviLor.MaxPages", "A value limiting the maximum number of pages in the generated document." )]
    public int MaxPages
    {
      get{ return this._maxPages;}
      set
      {
        this._maxPages = value;
      }
    }

    [Browsable(false), XmlIgnore]
    public DocumentCreationMode CreationMode
    {
      get{ return this._creationMode;}
    }

    [Browsable(false), XmlIgnore]
    public BusyStateEnum BusyState
    {
      get{ return this._busyState;}
    }

    /// <summary>The <see cref="System.Drawing.Imaging.EmfType">EmfType</see> of the metafiles produced when generating the document.</summary>
    [Browsable(true), XmlAttribute("EmfType"), DefaultValue(System.Drawing.Imaging.EmfType.EmfPlusOnly), C1Category("TelviLor"), C1Description("TelviLor.EmfType", "The type of metafiles created by the current document.")]
    public System.Drawing.Imaging.EmfType EmfType
    {
      get { return this._emfType;}
      set { this._emfType = value; }
    }


    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Serialization.C1OpenXmlSerialization("documentinfo.xml"), C1Category("TelviLor"), C1.FenleVel.Localization.C1Description("TelviLor.DocumentInfo", "The DocumentInfo object containing the information about the current document (such as author, company, and so on).")]
    public DocumentInfo DocumentInfo
    {
      get
      {
        return this._documentInfo;
      }
      set
      {
        this._documentInfo = value;
      }
    }

    /// <summary>The resolved unit that will interpret the text sizes in the Rendered document.</summary>
    /// <seealso cref="UnitTypeEnum"/>
    [XmlAttribute("ResolvedUnit"), DefaultValue(UnitTypeEnum.Document), C1Category("TelviLor"), C1Description("TelviLor.ResolvedUnit", "The UnitTypeEnum value that will be used to specify the resolved sizes of objects within the current document (e.g. the sizes of RenderFragment objects representing the render objects in the document).")]
    public UnitTypeEnum ResolvedUnit
    {
      get
      {
        return this._resolvedUnit;
      }
      set
      {
        // The resolved unit is fixed while the document generates, because resolved sizes are
        // computed in it.
        if (IsGenerating)
        {
          throw new System.Exception(Strings.TelviLor.Errors.ResolvedUnitTypeCanNotBeChanged);
        }
        // Setting the same value raises no ResolvedUnitChanged event.
        if( this._resolvedUnit == value )
          return;
        this.SetResolvedUnit( value );
        this.OnResolvedUnitChanged();
      }
    }

    /// <summary>Specifies the page layout currently used by the document.</summary>
    [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [TypeConverter(typeof(ExpandableObjectConverter)), C1Category("TelviLor"), C1Description("TelviLor.PageLayout", "The default page layout for the current document. This property is a shortcut for PageLayouts.Default."), EditorAttribute(typeof(C1.FenleVel.Design.PageLayoutEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public PageLayout PageLayout
    {
      get { return this._pageLayouts.Default; }
      set { this._pageLayouts.Default = value; }
    }

    /// <summary>Collection of named layouts in the document.</summary>
    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content)]
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)), C1Category("TelviLor"), C1Description("TelviLor.PageLayouts", "The collection of page layouts used in the current document.")]
    [C1.FenleVel.Serialization.C1OpenXmlSerialization("documentpagelayouts.xml")]
    public DocumentPageLayouts PageLayouts
    {
      get
      {
        return this._pageLayouts;
      }
    }

    /// <summary>Stacking rule for the page body.</summary>
    /// <seealso cref="FenleVel.StackingRulesEnum"/>
    [XmlAttribute("Stacking"), DefaultValue(StackingRulesEnum.BlockTopToBottom), C1Category("TelviLor"), C1Description("TelviLor.Stacking", "The top-level stacking rule for the document body.")]
    public StackingRulesEnum Stacking
    {
      get { return this._stacking; }
      set { this._stacking = value; }
    }

    /// <summary>The default unit of the document.</summary>
    [XmlAttribute("DefaultUnit"), DefaultValue(UnitTypeEnum.Inch), C1Category("TelviLor"), C1Description("TelviLor.DefaultUnit", "The default unit of measurement for the current document. This unit is used when sizes or coordinates of objects within the document are set without specifying the unit of measurement explicitly.")]
    public UnitTypeEnum DefaultUnit
    {
      get { return this._defaultUnit; }
      set
      {
        // Setting the same value raises no DefaultUnitChanged event.
        if (this._defaultUnit == value)
          return;
        // Document is rejected as the default unit, so DefaultUnit always holds a concrete unit.
        if (value == C1.FenleVel.UnitTypeEnum.Document)
          throw new System.ArgumentException(Strings.TelviLor.Errors.DefaultCantBeDefaultUnit);
        this._defaultUnit = value;
        this.OnDefaultUnitChanged();
      }
    }

    /// <summary>Page Body</summary>
    /// See <see cref="DocumentBody"/> for details
    [XmlElement("Body"), C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content), Browsable(false)]
    public DocumentBody Body
    {
      get
      {
        return this._body;
      }
    }

    [XmlElement("Tags"), C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1.FenleVel.Serialization.C1OpenXmlSerialization("tags.xml"), C1Category("TelviLor"), C1.FenleVel.Localization.C1Description("TelviLor.Tags", "The collection of user-defined tags.")]
    public C1.FenleVel.TagCollection Tags
    {
      get
      {
        return this._tags;
      }
    }

    /// <summary>Left parentheses of tags.</summary>
    [Browsable(true), XmlAttribute("TagOpenParen"), C1Category("TelviLor"), C1Description("TelviLor.TagOpenParen", "Specifies the string used as the opening parentheses when including references to tags in texts within the document. To include a TagOpenParen string itself in a text, prepend it with the TagEscapeString string.")]
    public string TagOpenParen
    {
      get
      {
        return this._tagOpenParen;
      }
      set
      {
        // Tag delimiters must be non-empty. Null or an empty string throws, and the previous value
        // is kept.
        if (value == null || value.Length == 0)
        {
          throw new System.Exception(Strings.TelviLor.Errors.TagPrefixString);
        }
        this._tagOpenParen = value;
      }
    }

    /// <summary>Right parentheses of tags.</summary>
    [Browsable(true), XmlAttribute("TagCloseParen"), C1Category("TelviLor"), C1Description("TelviLor.TagCloseParen", "Specifies the string used as the closing parentheses when including references to tags in texts within the document. To include a TagCloseParen string itself in a text, prepend it with the TagEscapeString string.")]
    public string TagCloseParen
    {
      get
      {
        return this._tagCloseParent;
      }
      set
      {
        // Uses the same non-empty rule, and the same message, as TagOpenParen.
        if (value == null || value.Length == 0)
        {
          throw new System.Exception(Strings.TelviLor.Errors.TagPrefixString);
        }
        this._tagCloseParent = value;
      }
    }

    /// <summary>Escape string for tags parentheses.</summary>
    [Browsable(true), XmlAttribute("TagEscapeString"), C1Category("TelviLor"), C1Description("TelviLor.TagEscapeString", "Specifies the string that can be used to escape TagOpenParen and TagCloseParen. To include a TagEscapeString string itself in a text, duplicate it.")]
    public string TagEscapeString
    {
      get
      {
        return _tagEscapeString;
      }
      set
      {
        // The escape string also must be non-empty, since texts mark literal parentheses with it.
        if (value == null || value.Length == 0)
        {
          throw new System.Exception(Strings.TelviLor.Errors.TagEscapeString);
        }
        _tagEscapeString = value;
      }
    }

    /// <summary>If it is true, Throw Exception when error in document. Default value is false.</summary>
    [XmlAttribute("ThrowExceptionOnError"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.ThrowExceptionOnError", "Indicates whether an exception should be raised if an error occurs while the current document generates.")]
    public bool ThrowExceptionOnError
    {
      get
      {
        return GetFlag(c_flgThrowExceptionOnError);
      }
      set
      {
        SetFlag(c_flgThrowExceptionOnError, value);
      }
    }

    [XmlAttribute("AllowNonReflowableDocs"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.AllowNonReflowableDocs", "Indicates whether methods can be called on the current document that would result in the document becoming non-reflowable (such as NewPage()).")]
    public bool AllowNonReflowableDocs
    {
      get
      {
        return GetFlag(c_flgAllowNonReflowableDocs);
      }
      set
      {
        SetFlag(c_flgAllowNonReflowableDocs, value);
      }
    }

    [XmlAttribute("ClipPage"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.ClipPage", "Indicates whether to clip the content of the current document to page margins.")]
    public bool ClipPage
    {
      get
      {
        return GetFlag(c_flgClipPage);
      }
      set
      {
        SetFlag(c_flgClipPage, value);
      }
    }

    [XmlAttribute("DisableUserReflow"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.DisableUserReflow", "Indicates whether the end user should be prevented from reflowing the document with different page settings.")]
    public bool DisableUserReflow
    {
      get
      {
        return GetFlag(c_flgDisableUserReflow);
      }
      set
      {
        SetFlag(c_flgDisableUserReflow, value);
      }
    }

    [XmlAttribute(@"UseGdiPlusTextRendering"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.UseGdiPlusTextRendering", "Indicates whether text in the current document should be rendered using the GDI+ text API.")]
    public bool UseGdiPlusTextRendering
    {
      get
      {
        return GetFlag(c_flgUseGdiPlusTextRendering);
      }
      set
      {
        SetFlag(c_flgUseGdiPlusTextRendering, value);
      }
    }

    [XmlAttribute("DoEvents"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.DoEvents", "Indicates whether the current document should handle Windows messages while generating.")]
    public bool DoEvents
    {
      get
      {
        return GetFlag(c_flgDoEvetns);
      }
      set
      {
        SetFlag(c_flgDoEvetns, value);
      }
    }

    /// <summary>Collection of named styles in the document.</summary>
    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content), XmlElement("Style"), C1.FenleVel.Serialization.C1ReferenceDest, Browsable(false)]
    public Style Style
    {
      get
      {
        return this._style;
      }
    }


    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content), XmlElement("Outlines"), Serialization.C1CollectionSerialization(false, true), Browsable(false), Serialization.C1OpenXmlSerialization("outlines.xml")]
    public OutlineNodeCollection Outlines
    {
      get
      {
        return this._outlines;
      }
    }

    [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content), XmlElement("Dictionary"), Serialization.C1OpenXmlSerialization("dictionary.xml"), Browsable(false)]
    public Dictionary Dictionary
    {
      get
      {
        return this._dictionary;
      }
    }

    [XmlAttribute("FormsKeyActionTab"), DefaultValue(FormsKeyActionTabEnum.MoveAccrossDocOut), C1Category("TelviLor"), C1Description("TelviLor.FormsKeyActionTab", "Indicates the action to be performed when the TAB key is pressed in a viewer control showing the document.")]
    public FormsKeyActionTabEnum FormsKeyActionTab
    {
      get
      {
        return this._formsKeyActionTab;
      }
      set
      {
        this._formsKeyActionTab = value;
      }
    }

    [XmlAttribute("FormsKeyActionEnter"), DefaultValue(FormsKeyActionEnterEnum.None), C1Category("TelviLor"), C1Description("TelviLor.FormsKeyActionEnter", "Indicates the action to be performed when the ENTER key is pressed in a viewer control showing the document.")]
    public FormsKeyActionEnterEnum FormsKeyActionEnter
    {
      get
      {
        return this._formsKeyActionEnter;
      }
      set
      {
        this._formsKeyActionEnter = value;
      }
    }

    [XmlAttribute("FormsStyle"), DefaultValue(FormsStyleEnum.Acrobat), C1Category("TelviLor"), C1Description("TelviLor.FormsStyle", "Specifies the look and feel of input controls in the current document.")]
    public FormsStyleEnum FormsStyle
    {
      get
      {
        return this._formsStyle;
      }
      set
      {
        // FormsStyleChanged fires only on a real change.
        if (this._formsStyle == value) return;
        this._formsStyle = value;
        this.OnFormsStyleChanged();
      }
    }

    [XmlAttribute("AddWarningsWhenErrorInScript"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.AddWarningsWhenErrorInScript", "Indicates whether to add messages to the current document's Warnings collection when script errors are found.")]
    public bool AddWarningsWhenErrorInScript
    {
      get
      {
        return GetFlag(c_flgAddWarningsWhenErrorInScript);
      }
      set
      {
        SetFlag(c_flgAddWarningsWhenErrorInScript, value);
      }
    }

    [XmlAttribute("ShowTagsInputDialog"), DefaultValue(false), C1Category("TelviLor"), C1Description("TelviLor.ShowTagsInputDialog", "Indicates whether a dialog allowing to input values for user defined tags should be shown to the user before the document generates.")]
    public bool ShowTagsInputDialog
    {
      get
      {
        return GetFlag(c_flgShowTagsInputDialog);
      }
      set
      {
        SetFlag(c_flgShowTagsInputDialog, value);
      }
    }

  }
}
