using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents a surface for direct drawing using System.Drawing methods.
  /// </summary>
  public class RenderGraphics : RenderObject
  {
    #region Private constants

    /// <summary>
    /// Default EMF type, also used as the default value when serializing; a document-level EmfType
    /// overrides it in the constructor.
    /// </summary>
    internal const EmfType c_DefEmfType = EmfType.EmfPlusOnly;
    internal const int c_flgUseClassicDrawMethod = 0x0010;
    internal const int c_flgGraphicsSizeEqualToObjectSize = 0x0020;
    internal const int c_flgMaxRenderGraphics = 0x0040;

    #endregion

    #region Fields

    [DefaultValue(RenderGraphics.c_DefEmfType)]
    [XmlAttribute("EmfType")]
    private EmfType _emfType = RenderGraphics.c_DefEmfType;

    #region Internals

    /// <summary>
    /// The metafile holds what was drawn; _graphics is an open drawing context on it and must be
    /// disposed before the metafile is read, saved or cloned.
    /// </summary>
    private Metafile _metafile = null;
    private Graphics _graphics = null;

    #endregion

    #endregion

    #region Native serializable constants

    private const int c_pidEmfType = 1001;
    private const int c_pidMetafile = 1002;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;

    #endregion

    #region Object model

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderGraphics" /> class.
    /// </summary>
    public RenderGraphics()
      : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderGraphics" /> class for the specified <see cref="C1.FenleVel.TelviLor" />.
    /// </summary>
    /// <param name="document">The owner document.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderGraphics(TelviLor document)
      : base(document)
    {
      if (document != null)
      {
        _emfType = document.EmfType;
      }
    }

    #endregion

    #region Native serializable methods

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);

      writer.WriteEnumProp(c_pidEmfType, (long)_emfType, (long)c_DefEmfType);
      // Disposing the drawing context first makes pending drawing part of the metafile before it
      // is written.
      DestroyGraphics();
      writer.WriteImagePropIfNotNull(c_pidMetafile, _metafile);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidEmfType:
          _emfType = (EmfType)reader.ReadEnum();
          break;
        case c_pidMetafile:
          _metafile = (Metafile)reader.ReadImage();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    #endregion

    #region C1d & OpenXml serialization

    [C1C1dOnlySerializable]
    [XmlElement("Content")]
    [C1TypeSerialization(C1TypeSerializationEnum.None)]
    private C1DImageData Content
    {
      get
      {
        // Same ordering as serialization: close the context so the image content is complete.
        DestroyGraphics();
        return new C1DImageData(_metafile);
      }
      set
      {
        _metafile = value.Image as Metafile;
      }
    }

    [Obfuscation(Exclude = true)]
    [DoNotObfuscate]
    protected bool ShouldSerializeContent()
    {
      // True while drawing is in progress too, since reading Content will close the context and
      // yield the metafile.
      return _graphics != null || _metafile != null;
    }

    [XmlElement("OpenXmlContent")]
    [C1OpenXmlOnlySerializable]
    [C1OpenXmlSerialization(true, "/images")]
    private Metafile _openXmlContent
    {
      get
      {
        DestroyGraphics();
        return _metafile;
      }
      set
      {
        _metafile = value;
      }
    }

    [Obfuscation(Exclude = true)]
    [DoNotObfuscate]
    protected bool ShouldSerializeOpenXmlContent()
    {
      return _graphics != null || _metafile != null;
    }

    #endregion
    
    #region Private methods

    private Metafile CreateMetafile(IntPtr dc, float dcDpi)
    {
      LengthAbs width = ActualWidth.AsUnit as LengthAbs;
      LengthAbs height = ActualHeight.AsUnit as LengthAbs;

      // A fixed frame is used only when both sizes resolve to absolute lengths; otherwise the
      // metafile is unbounded.
      if (this.GraphicsSizeEqualToObjectSize && width != null && height != null)
      {
        RectangleF rect = new RectangleF();
        rect.X = 0;
        rect.Y = 0;
        // Converts the object size to pixels at the device dpi, e.g. 1 inch at 96 dpi gives a
        // width of 96.
        rect.Width = (float)Utils.ConvertUnits(width.Value, width.Units, UnitTypeEnum.Pixel, 0, dcDpi);
        rect.Height = (float)Utils.ConvertUnits(height.Value, height.Units, UnitTypeEnum.Pixel, 0, dcDpi);

        _metafile = new Metafile(dc, rect, MetafileFrameUnit.Pixel, _emfType);
      }
      else
      {
        _metafile = new Metafile(dc, _emfType);
      }

      return _metafile;
    }

    private Graphics CreateGraphics()
    {
      // Kept so earlier drawing survives when a new metafile is created, such as after an EmfType
      // change.
      Metafile oldImage = _metafile;

      if (ReferenceGraphics == null)
      {
        if (Document == null)
        {
          // With no document a temporary measurement graphics supplies the device context and is
          // disposed afterwards.
          using (GraphicsHolder hold = TelviLor.CloneMeasurementGraphics())
          {
            IntPtr dc = hold.Graphics.GetHdc();
            try
            {
              this.CreateMetafile(dc, TelviLor.MeasurementDpi);
            }
            finally
            {
              // The HDC must be released in finally, or the Graphics stays locked if metafile
              // creation throws.
              hold.Graphics.ReleaseHdc(dc);
            }
          }
        }
        else
        {
          IntPtr dc = Document.CreationGraphics.GetHdc();
          try
          {
            this.CreateMetafile(dc, Document.CreationDpi);
          }
          finally
          {
            Document.CreationGraphics.ReleaseHdc(dc);
          }
        }
      }
      else
      {
        float dpi = ReferenceGraphics.DpiX;
        IntPtr dc = ReferenceGraphics.GetHdc();
        try
        {
          this.CreateMetafile(dc, dpi);
        }
        finally
        {
          ReferenceGraphics.ReleaseHdc(dc);
        }
      }

      _graphics = Graphics.FromImage(_metafile);
      _graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

      // Earlier content is replayed into the new metafile and the old one disposed, so drawing is
      // not lost on recreate.
      if (oldImage != null)
      {
        _graphics.DrawImageUnscaled(oldImage, 0, 0);
        oldImage.Dispose();
      }

      return _graphics;
    }

    private void DestroyGraphics()
    {
      if (_graphics != null)
      {
        _graphics.Dispose();
        _graphics = null;
      }
    }

    #endregion

    #region Overrides

    /// <exclude/>
    protected override RenderObject CreateSame()
    {
      return new RenderGraphics(Document);
    }

    /// <summary>
    /// Assigns the contents of a given render object to this render object.
    /// </summary>
    /// <param name="source">The reference to the object being assigned.</param>
    /// <param name="assignDataBinding">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.DataBinding"/> property value.</param>
    /// <param name="assignChildren">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Children"/> collection.</param>
    /// <param name="assignAnchors">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Anchor"/> collection.</param>
    /// <param name="assignHyperlink">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Hyperlink"/> property value.</param>
    /// <param name="assignName">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Name"/> property value.</param>
    /// <param name="assignStyle">Determines whether to assign the <see cref="P:C1.FenleVel.RenderObject.Style"/> property value.</param>
    /// <remarks>
    /// This method overrides the base method.
    /// </remarks>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName,
      bool assignStyle)
    {
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

      RenderGraphics t = source as RenderGraphics;
      if (t != null)
      {
        _emfType = t._emfType;

        // A source with nothing drawn clears this object instead of cloning a null metafile.
        if (t._graphics == null && t._metafile == null)
        {
          this.Clear();
          return;
        }

        // Close the context and dispose the current metafile before replacing it, so neither is
        // left open.
        DestroyGraphics();
        if (_metafile != null)
        {
          _metafile.Dispose();
        }
        // Cloned so the two objects never share or dispose the same metafile.
        t.DestroyGraphics();
        _metafile = (Metafile)t._metafile.Clone();
      }
    }

    #endregion

    #region Public & internal properties

    /// <summary>
    /// Clears the graphics and metafile references.
    /// </summary>
    public void Clear()
    {
      DestroyGraphics();
      if (_metafile != null)
      {
        _metafile.Dispose();
        _metafile = null;
      }
    }

    /// <summary>
    /// Determines whether to use the pre-beta method for drawing render graphics.
    /// </summary>
    /// <remarks>By default, False. Used for debugging only.</remarks>
    public bool UseClassicDrawMethod
    {
      get { return GetFlag(c_flgUseClassicDrawMethod); }
      set { SetFlag(c_flgUseClassicDrawMethod, value); }
    }

    /// <summary>
    /// Determines whether the graphics size should be equal to the object actual size.
    /// </summary>
    public bool GraphicsSizeEqualToObjectSize
    {
      get { return GetFlag(c_flgGraphicsSizeEqualToObjectSize); }
      set { SetFlag(c_flgGraphicsSizeEqualToObjectSize, value); }
    }

    /// <summary>
    /// Gets or sets Enhanced Metafile (EMF) type for the drawing.
    /// </summary>
    public EmfType EmfType
    {
      get { return _emfType; }
      set
      {
        _emfType = value;

        // If drawing is under way, the surface is rebuilt with the new type and existing content
        // copied over; otherwise the type applies on next access.
        if (_graphics != null)
        {
          DestroyGraphics();
          CreateGraphics();
        }
      }
    }

    /// <summary>
    /// Gets the graphics for drawing.
    /// </summary>
    public Graphics Graphics
    {
      get
      {
        // Created lazily; any later read of the metafile closes it, and the next access starts a
        // new context that replays the prior drawing.
        if (_graphics == null)
        {
          _graphics = CreateGraphics();
        }
        return _graphics;
      }
    }

    /// <summary>
    /// Gets the reference graphics to calculate the metric unit. 
    /// By default, the reference graphics is owner document creation graphics.
    /// </summary>
    public Graphics ReferenceGraphics
    {
      get { return Document == null ? null : Document.CreationGraphics; }
    }

    #endregion

    #region RenderObject Members

    internal override RenderFragment InternalBuildFragment()
    {
      // Closing the context before layout makes the fragment see the finished metafile.
      DestroyGraphics();
      RenderFragment mainFragment = new RenderGraphicsFragment(this);
      BuildMainFragmentProcessChildren(mainFragment);
      return mainFragment;
    }

    internal Metafile Metafile
    {
      get
      {
        DestroyGraphics();
        return _metafile;
      }
    }

    #endregion
  }
}
