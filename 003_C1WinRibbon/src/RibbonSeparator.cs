using System.Windows.Forms;
using C1.Win.Ribbon.Localization;
using System.Xml;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the RibbonSeparator control.
	/// </summary>
	public class RibbonSeparator : RibbonItem
	{
		#region ctors

		/// <summary>
		/// Constructs a RibbonSeparator instance.
		/// </summary>
		public RibbonSeparator()
		{
		}

		#endregion

		#region containment

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonSeparator(this);
		}

		/// <summary>
		/// Must run after CreateElement, since the shared separator is built from XRibbonSeparator
		/// and would get null otherwise.
		/// </summary>
		internal override void CreateSharedItem()
		{
			SharedItem = new SharedSeparator(XRibbonSeparator);
		}

		#endregion

		#region ** text

		internal override string GetCollectionEditorDisplayText()
		{
			return Strings.MiscStrings.Separator;
		}

		#endregion

		#region ** type code

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.Separator;
		}

		#endregion

		#region ** persistance

		/// <summary>
		/// Reads the "separator" element written by Save; a missing hiddenMode attribute falls back
		/// to false, the same default Save omits.
		/// </summary>
		internal override void Load(System.Xml.XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);

			HiddenMode = Framework.XmlUtil.Read(node, "hiddenMode", false);
		}

		internal override void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("separator");
			SaveCommonProperties(writer);

			// The value is written only when it differs from false, so a default separator saves
			// no hiddenMode attribute.
			Framework.XmlUtil.Write(writer, "hiddenMode", HiddenMode, false);

			writer.WriteEndElement();
		}

		#endregion

		#region CanBeAddedToQat

		/// <summary>
		/// Gets or sets whether the RibbonItem can be added to QAT.
		/// Usually this property is True for RibbonItems that implement a Click event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				return base.CanBeAddedToQat;
			}
			// Only forwards to the base property; the override adds the EditorBrowsable attribute
			// and changes no behaviour.
			set
			{
				base.CanBeAddedToQat = value;
			}
		}

		#endregion

		#region HiddenMode

		/// <summary>
		/// Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonSeparator.HiddenMode", "Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.")]
		[DefaultValue(false)]
		public bool HiddenMode
		{
			get
			{
				return SharedSeparator.HiddenMode;
			}
			// The flag lives on the shared separator, so every element built over the same shared
			// item sees the change.
			set
			{
				SharedSeparator.HiddenMode = value;
			}
		}

		#endregion

		#region SupportedGroupSizing

		/// <summary>
		/// Gets or sets whether the item can be sized to groups. Default value is 'Any'. Cannot be changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			// Setter ignores the value so sizing stays Any; designer assignments and loaded values
			// are dropped.
			set { }
		}

		#endregion

		#region private

		XRibbonSeparator XRibbonSeparator
		{
			get { return (XRibbonSeparator)XRibbonElement; }
		}

		SharedSeparator SharedSeparator
		{
			get { return (SharedSeparator)SharedItem; }
		}

		#endregion
	}
}
