using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents an image.
  /// </summary>
  public class RenderImage : RenderObject, IDictionaryItemLinkOwner
  {
    #region Private constants

    /// <summary>
    /// These flag bits share a flag word with the base class; RenderGraphics uses 0x0020 for a
    /// different option.
    /// </summary>
    internal const int c_flgUseClassicDrawMethod = 0x0010;
    internal const int c_flgMaxRenderGraphics = 0x0020;

    #endregion    

    #region Fields

    [C1TypeSerialization(C1TypeSerializationEnum.Content)]
    [XmlElement("Image")]
    private DictionaryImageLink _imageLink = null;

    /// <summary>
    /// A control is a fallback source: its window image is captured only when the link holds no
    /// data.
    /// </summary>
    private Control _control = null;

    #endregion

    #region Native serializable constants

    private const int c_pidImageLink = 1001;

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;

    #endregion

    #region Object model

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class.
    /// </summary>
    public RenderImage() : this((TelviLor)null)
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class and previews the specified image.
    /// </summary>
    /// <param name="image">The image to preview.</param>
    public RenderImage(Image image) : this(null, image)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class.
    /// The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="imageName">The name of the image.</param>
    public RenderImage(string imageName) : this(null, imageName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class and previews the specified image using the specified style.
    /// </summary>
    /// <param name="image">The image to preview.</param>
    /// <param name="style">The rendering style.</param>
    public RenderImage(Image image, Style style) : this(null, image, style)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class using the specified style.
    /// The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="imageName">The name of the image.</param>
    /// <param name="style">The rendering style.</param>
    public RenderImage(string imageName, Style style) : this(null, imageName, style)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class and previews the specified image using the specified alignment.
    /// </summary>
    /// <param name="image">The image to preview.</param>
    /// <param name="imageAlign">The alignment.</param>
    public RenderImage(Image image, ImageAlign imageAlign) : this(null, image, imageAlign)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class using the specified alignment.
    /// The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="imageName">The name of the image.</param>
    /// <param name="imageAlign">The alignment.</param>
    public RenderImage(string imageName, ImageAlign imageAlign) : this(null, imageName, imageAlign)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>.
    /// </summary>
    /// <param name="document">The owner document.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document)
      : base(document)
    {
      _imageLink = new DictionaryImageLink(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>
    /// and previews the specified image using the specified style.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="image">The image to preview.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, Image image) : this(document)
    {
      if (image != null)
      {
        Image = image;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>.
    /// The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="imageName">The name of the image.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, string imageName) : this(document)
    {
      if (imageName != null)
      {
        ImageName = imageName;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>
    /// and previews the specified image using the specified style.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="image">The image to preview.</param>
    /// <param name="style">The rendering style.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, Image image, Style style) : this(document, image)
    {
      if (style != null)
      {
        Style.AssignNonInheritedFrom(style);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>
    /// using the specified style. The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="imageName">The name of the image.</param>
    /// <param name="style">The rendering style.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, string imageName, Style style) : this(document, imageName)
    {
      if (style != null)
      {
        Style.AssignNonInheritedFrom(style);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>
    /// and previews the specified image using the specified alignment.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="image">The image to preview.</param>
    /// <param name="imageAlign">The alignment.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, Image image, ImageAlign imageAlign) : this(document, image)
    {
      Style.ImageAlign = imageAlign;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderImage"/> class for the specified <see cref="C1.FenleVel.TelviLor"/>
    /// using the specified alignment. The image will be retrieved from <see cref="P:C1.FenleVel.TelviLor.Dictionary"/>.
    /// </summary>
    /// <param name="document">The owner document.</param>
    /// <param name="imageName">The name of the image.</param>
    /// <param name="imageAlign">The alignment.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderImage(TelviLor document, string imageName, ImageAlign imageAlign) : this(document, imageName)
    {
      Style.ImageAlign = imageAlign;
    }

    #endregion

    #region Native serializable methods

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);

      // The link is written only when it has something to save, keeping the output smaller.
      if (_imageLink.ShouldSerialize())
      {
        writer.WriteObjectProp(c_pidImageLink, _imageLink, false, false);
      }
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidImageLink :
          // Reads into the existing link object created in the constructor, so the link keeps this
          // object as owner.
          reader.ReadObject(_imageLink, null);
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    #endregion

    #region Private methods

    private void EnsureImageExists()
    {
      // An image already present, whether set, named or captured earlier, takes priority over the
      // control.
      if (_imageLink.HasData)
      {
        return;
      }

      if (_control != null)
      {
        // Captures the control as it currently appears; the result is stored so later reads do not
        // capture again.
        Image image = GraphicsUtils.GetWindowImage(Control, IntPtr.Zero, this.Style.GetClientAreaOnly(this), true, true);
        // A failed capture leaves the link empty, so Image may still return null.
        if (image != null)
        {
          _imageLink.Image = image;
        }
      }
    }

    #endregion

    #region Overrides

    /// <exclude/>
    protected override RenderObject CreateSame()
    {
      return new RenderImage(this.Document);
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

      RenderImage t = source as RenderImage;
      if (t != null)
      {
        // The control is shared by reference, not copied; both objects capture from the same
        // control.
        _control = t._control;
        _imageLink.AssignFrom(t._imageLink);
      }
    }

    #endregion

    #region Public & internal properties

    /// <summary>
    /// Determines whether to use the pre-beta method for drawing render images.
    /// </summary>
    /// <remarks>By default, False. Used for debugging only.</remarks>
    public bool UseClassicDrawMethod
    {
      get { return this.GetFlag(c_flgUseClassicDrawMethod); }
      set { this.SetFlag(c_flgUseClassicDrawMethod, value); }
    }

    /// <summary>
    /// Gets or sets the image.
    /// </summary>
    public Image Image
    {
      get
      {
        // Reading Image can trigger a control capture as a side effect.
        EnsureImageExists();
        return _imageLink.Image;
      }
      set { _imageLink.Image = value; }
    }

    /// <summary>
    /// Gets or sets the name of the image.
    /// </summary>
    public string ImageName
    {
      get { return _imageLink.ItemName; }
      set { _imageLink.ItemName = value; }
    }

    #endregion

    #region IDictionaryItemLinkOwner Members

    Dictionary IDictionaryItemLinkOwner.Dictionary
    {
      // Named images resolve through the document dictionary; with no document there is no
      // dictionary to look in.
      get { return this.Document == null ? null : this.Document.Dictionary; }
    }

    #endregion

    #region RenderObject Members

    internal override RenderFragment InternalBuildFragment()
    {
      // Capture happens before building the fragment so layout sees the image.
      EnsureImageExists();

      RenderFragment mainFragment = new RenderImageFragment(this);
      BuildMainFragmentProcessChildren(mainFragment);
      return mainFragment;
    }

    internal DictionaryImageLink.ImageInfo GetImage()
    {
      return _imageLink.GetImage();
    }

    internal bool HasImage
    {
      // Reports stored data only; unlike Image it never triggers a control capture.
      get { return _imageLink.HasData; }
    }

    /// <summary>
    /// Gets or sets the target control of the image.
    /// </summary>
    public Control Control
    {
      get { return _control; }
      set { _control = value; }
    }

    #endregion
  }
}
