using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A palette of colour swatches, shown in a group, a menu or the drop-down of a
	/// <see cref="RibbonColorPicker"/>. A click on a swatch selects its colour (<see cref="Color"/>)
	/// and raises <see cref="Click"/>.
	/// </summary>
	[DefaultEvent("Click")]
	public class RibbonColorPickerItem : RibbonItem
	{
		private OfficeColorPalette _palette = OfficeColorPalette.Highlight;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonColorPickerItem"/> class.
		/// </summary>
		public RibbonColorPickerItem()
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonColorPickerItem(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedItem(XRibbonElement);
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ColorPickerItem;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			string t = XmlUtil.Read(node, "palette", string.Empty);
			Palette = t.Length > 0 ? (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette), t) : OfficeColorPalette.Highlight;
			LargeButtons = XmlUtil.Read(node, "largeButtons", false);
			ColorsPerRow = XmlUtil.Read(node, "colorsPerRow", 0);
			ExpandColors = XmlUtil.Read(node, "expandColors", false);
			ToolTipColorNames = XmlUtil.Read(node, "toolTipColorNames", true);
			t = XmlUtil.Read(node, "color", string.Empty);
			if (t.Length > 0)
				Color = ColorTranslator.FromHtml(t);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("colorPickerItem");
			SaveCommonProperties(writer);
			if (Palette != OfficeColorPalette.Highlight)
				writer.WriteAttributeString("palette", Palette.ToString());
			XmlUtil.Write(writer, "largeButtons", LargeButtons, false);
			XmlUtil.Write(writer, "colorsPerRow", ColorsPerRow, 0);
			XmlUtil.Write(writer, "expandColors", ExpandColors, false);
			XmlUtil.Write(writer, "toolTipColorNames", ToolTipColorNames, true);
			if (!Color.IsEmpty)
				writer.WriteAttributeString("color", ColorTranslator.ToHtml(Color));
			writer.WriteEndElement();
		}

		private RibbonColorPickerElement Element
		{
			get { return ((XRibbonColorPickerItem)XRibbonElement).ColorPickerElement; }
		}

		/// <summary>Applies a setting to the swatch grid of every copy.</summary>
		private void ForEachCopy(Action<RibbonColorPickerElement> set)
		{
			foreach (XRibbonElement e in SharedItem.SyncElements)
				set(((XRibbonColorPickerItem)e).ColorPickerElement);
		}

		#region Properties

		/// <summary>
		/// Gets or sets the selected colour.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonColorPickerItem.Color", "Gets or sets the selected colour.")]
		public Color Color
		{
			get { return Element.Color; }
			set { Element.Color = value; }
		}

		/// <summary>
		/// Gets or sets the palette of colours shown.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonColorPickerItem.Palette", "Gets or sets the palette of colours shown.")]
		[DefaultValue(OfficeColorPalette.Highlight)]
		public OfficeColorPalette Palette
		{
			get { return _palette; }
			set
			{
				_palette = value;
				RibbonColorPalette palette = RibbonColorPalette.GetColorPalette(value);
				ForEachCopy(e => e.Palette = palette);
			}
		}

		/// <summary>
		/// Gets or sets whether the swatches are large.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonColorPickerItem.LargeButtons", "Gets or sets whether the swatches are large.")]
		[DefaultValue(false)]
		public bool LargeButtons
		{
			get { return Element.LargeButtons; }
			set { ForEachCopy(e => e.LargeButtons = value); }
		}

		/// <summary>
		/// Gets or sets the number of swatches in a row (0: as the palette has it).
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonColorPickerItem.ColorsPerRow", "Gets or sets the number of swatches in a row.")]
		[DefaultValue(0)]
		public int ColorsPerRow
		{
			get { return Element.ColorsPerRow; }
			set { ForEachCopy(e => e.ColorsPerRow = value); }
		}

		/// <summary>
		/// Gets or sets whether the swatches fill the width of the drop-down.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonColorPickerItem.ExpandColors", "Gets or sets whether the swatches fill the width of the drop-down.")]
		[DefaultValue(false)]
		public bool ExpandColors
		{
			get { return Element.ExpandColors; }
			set { ForEachCopy(e => e.ExpandColors = value); }
		}

		/// <summary>
		/// Gets or sets whether the tooltip of a swatch shows the name of its colour.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonColorPickerItem.ToolTipColorNames", "Gets or sets whether the tooltip of a swatch shows the name of its colour.")]
		[DefaultValue(true)]
		public bool ToolTipColorNames
		{
			get { return Element.ToolTipColorNames; }
			set { ForEachCopy(e => e.ToolTipColorNames = value); }
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a swatch is clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonColorPickerItem.Click", "Occurs when a swatch is clicked.")]
		public event EventHandler Click;

		/// <summary>
		/// Occurs when the selected colour changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonColorPickerItem.SelectedColorChanged", "Occurs when the selected colour changes.")]
		public event EventHandler SelectedColorChanged;

		/// <summary>
		/// A swatch was clicked: a color picker that owns the item takes the colour as its
		/// default, then Click is raised.
		/// </summary>
		internal void RaiseClick()
		{
			if (IsDisposed)
				return;
			RibbonColorPicker picker = ItemOwner as RibbonColorPicker;
			if (picker != null)
				picker.OnColorPicked(Color);
			EventHandler handler = Click;
			if (handler != null)
				handler(this, EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.Click);
		}

		/// <summary>
		/// The colour of one copy changed: the other copies select it too, then SelectedColorChanged is raised.
		/// </summary>
		internal void UpdateSelectedColor()
		{
			Color color = Element.Color;
			foreach (XRibbonElement e in SharedItem.SyncElements)
			{
				RibbonColorPickerElement cpe = ((XRibbonColorPickerItem)e).ColorPickerElement;
				if (cpe.Color != color)
				{
					cpe.Color = color;
					return; // that copy's change comes back here
				}
			}
			if (IsDisposed)
				return;
			EventHandler handler = SelectedColorChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion
	}
}
