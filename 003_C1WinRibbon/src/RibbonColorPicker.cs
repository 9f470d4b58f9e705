using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A split button for picking a colour: its drop-down holds color picker items (palettes) and
	/// menu items; the stripe under its image shows <see cref="DefaultColor"/>, the colour a
	/// click on the button part applies. Picking a colour in the drop-down makes it the default.
	/// </summary>
	public class RibbonColorPicker : RibbonSplitButton
	{
		private Color _defaultColor = Color.Red;

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonColorPicker"/> class.
		/// </summary>
		public RibbonColorPicker()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonColorPicker"/> class.
		/// </summary>
		/// <param name="text">The text of the color picker.</param>
		public RibbonColorPicker(string text)
			: base(text)
		{
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonColorPicker(this);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			base.InitializeNew(collection);
			Items.Add(new RibbonColorPickerItem());
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ColorPicker;
		}

		internal override void LoadDropDownProperties(XmlNode node)
		{
			base.LoadDropDownProperties(node);
			string color = XmlUtil.Read(node, "defaultColor", string.Empty);
			DefaultColor = color.Length > 0 ? ColorTranslator.FromHtml(color) : Color.Red;
		}

		internal override void SaveDropDownProperties(XmlWriter writer)
		{
			base.SaveDropDownProperties(writer);
			XmlUtil.Write(writer, "defaultColor", ColorTranslator.ToHtml(DefaultColor), ColorTranslator.ToHtml(Color.Red));
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("colorPicker");
			SaveCommonProperties(writer);
			SaveDropDownProperties(writer);
			SaveImageProperties(writer);
			foreach (RibbonItem item in Items)
				item.Save(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets the colour shown under the image and applied by a click on the button part.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonColorPicker.DefaultColor", "Gets or sets the colour shown under the image and applied by a click on the button part.")]
		[DefaultValue(typeof(Color), "Red")]
		public Color DefaultColor
		{
			get { return _defaultColor; }
			set
			{
				if (_defaultColor != value)
				{
					_defaultColor = value;
					// The stripe of every copy is redrawn in the new colour.
					IRibbonControl rc = RibbonControl;
					if (rc != null && !Initializing)
						foreach (XRibbonElement e in SharedItem.SyncElements)
							e.ReapplyTheme();
				}
			}
		}

		/// <summary>A colour picked in the drop-down becomes the default colour.</summary>
		internal void OnColorPicked(Color color)
		{
			DefaultColor = color;
		}
	}
}
