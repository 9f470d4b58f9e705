using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	#region RibbonLabel
	/// <summary>
	/// Represents a static text label.  
	/// Use this component to add a static text label to a Ribbon component.
	/// </summary>
	public class RibbonLabel : RibbonIconItem
	{
		#region RibbonLabel
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonLabel"/> class.
		/// </summary>
		public RibbonLabel() : this(string.Empty, null) { }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonLabel"/> class
		/// using the specified text.
		/// </summary>
		/// <param name="text">The text of the label.</param>
		public RibbonLabel(string text) : this(text, null) { }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonLabel"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="smallImage">The small image.</param>
		public RibbonLabel(string text, Image smallImage) : base(smallImage, null)
		{
			// Text is forwarded to the shared label, so the element and shared item must already
			// exist when this runs; the base constructor is relied on to have created them.
			Text = text;
		}
		#endregion RibbonLabel

		#region Methods

		#region Overrides
		internal override void CreateElement()
		{
			// The element is created before the shared item, because CreateSharedItem reads it
			// back through the XRibbonLabel cast.
			XRibbonElement = new XRibbonLabel(this);
		}
		internal override void CreateSharedItem()
		{
			// SharedItem must be a SharedLabel, since Text, MinTextWidth and MaxTextWidth all cast
			// SharedItem to that type.
			SharedItem = new SharedLabel(XRibbonLabel);
		}
		internal override void InitializeNew(RibbonItemCollection collection)
		{
			// A label added from a collection editor starts with the localized default caption
			// instead of an empty string.
			Text = Strings.MiscStrings.Label;
		}
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.Label;
		}
		internal override string GetTextLabel()
		{
			return Text;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			// Missing attributes fall back to the same defaults that Save omits, so a label saved
			// with empty text and zero widths reads back unchanged.
			LoadCommonProperties(node);
			LoadImageProperties(node);
			Text = XmlUtil.Read(node, "text", string.Empty);
			MaxTextWidth = XmlUtil.Read(node, "maxTextWidth", 0);
			MinTextWidth = XmlUtil.Read(node, "minTextWidth", 0);
		}
		internal override void Save(XmlWriter writer)
		{
			// The element name here must match the name RibbonItem.Create uses to rebuild a label
			// from XML.
			writer.WriteStartElement("labelControl");
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			// Values equal to the default of 0 are not written, which keeps the XML short and
			// matches the DefaultValue attributes.
			XmlUtil.Write(writer, "maxTextWidth", MaxTextWidth, 0);
			XmlUtil.Write(writer, "minTextWidth", MinTextWidth, 0);
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}
		#endregion Overrides

		#endregion Methods

		#region Properties
		#region Data
		#region Text
		/// <summary>
		/// Gets or sets the text associated with the label.
		/// </summary>
		[
		C1Description("RibbonLabel.Text", "Gets or sets the text associated with the label."),
		C1Category("Appearance"),
		DefaultValue(""),
		Localizable(true)
		]
		public string Text
		{
			get { return SharedLabel.Text; }
			set { SharedLabel.Text = value; }
		}
		#endregion Text

		#region MinTextWidth
		/// <summary>
		/// The minimum width of label text, in pixels.
		/// </summary>
		[
		C1Description("RibbonLabel.MinTextWidth", "The minimum width of label text, in pixels."),
		C1Category("Appearance"),
		DefaultValue(0),
		Localizable(true)
		]
		public int MinTextWidth
		{
			get { return SharedLabel.MinTextWidth; }
			set { SharedLabel.MinTextWidth = value; }
		}
		#endregion MinTextWidth

		#region MaxTextWidth
		/// <summary>
		/// The maximum width of label text, in pixels.
		/// </summary>
		[
		C1Description("RibbonLabel.MaxTextWidth", "The maximum width of label text, in pixels."),
		C1Category("Appearance"),
		DefaultValue(0),
		Localizable(true)
		]
		public int MaxTextWidth
		{
			get { return SharedLabel.MaxTextWidth; }
			set { SharedLabel.MaxTextWidth = value; }
		}
		#endregion MaxTextWidth

		#endregion Data
	
		#region Appearance
		#region LargeImage
		/// <summary>
		/// Hidden.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		[Browsable(false)]		
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image LargeImage
		{
			// A label never shows a large image, so the getter always returns null and assignments
			// are ignored.
			get { return null; }
			set { }
		}
		#endregion LargeImage

		#region TextImageRelation
		/// <summary>
		/// Hidden.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		[Browsable(false)]		
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			// The relation is fixed at Automatic and cannot be changed by the designer or by
			// loaded settings.
			get { return TextImageRelation.Automatic; }
			set { }
		}
		#endregion TextImageRelation
		#endregion Appearance

		#region Layout
		#region SupportedGroupSizing
		/// <summary>
		/// Hidden.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]		
		[Browsable(false)]		
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			// A label fits every group size, so this value is fixed and the setter does nothing.
			get { return SupportedGroupSizing.Any; }
			set { }
		}
		#endregion SupportedGroupSizing
		#endregion Layout

		#region Internal
		private XRibbonLabel XRibbonLabel
		{
			// This cast throws unless CreateElement made an XRibbonLabel.
			get { return (XRibbonLabel) XRibbonElement; }
		}

		private SharedLabel SharedLabel
		{
			get { return (SharedLabel) SharedItem; }
		}
		#endregion Internal
		#endregion Properties
	} // RibbonLabel
	#endregion RibbonLabel
}
