using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A check box of the ribbon: a toggle button drawn as a check mark and its text. Checked is
	/// the toggle button's pressed state.
	/// </summary>
	[DefaultEvent("CheckedChanged")]
	public class RibbonCheckBox : RibbonToggleButton
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonCheckBox"/> class.
		/// </summary>
		public RibbonCheckBox()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonCheckBox"/> class.
		/// </summary>
		/// <param name="text">The text of the check box.</param>
		public RibbonCheckBox(string text)
		{
			Text = text;
		}

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonCheckBox(this);
		}

		internal override void InitializeNew(RibbonItemCollection collection)
		{
			Text = Strings.MiscStrings.CheckBox;
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.CheckBox;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			Checked = XmlUtil.Read(node, "checked", false);
			LoadButtonProperties(node);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("checkBox");
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "checked", Checked, false);
			SaveButtonProperties(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets whether the check box is checked.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Behavior")]
		[C1Description("RibbonCheckBox.Checked", "Gets or sets whether the check box is checked.")]
		public bool Checked
		{
			get { return Pressed; }
			set { Pressed = value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Checked"/> property changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonCheckBox.CheckedChanged", "Occurs when the value of the Checked property changes.")]
		public event EventHandler CheckedChanged;

		/// <summary>
		/// Raises the <see cref="CheckedChanged"/> event.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			EventHandler handler = CheckedChanged;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>A change of the pressed state is a change of Checked.</summary>
		protected override void OnPressedChanged(EventArgs e)
		{
			base.OnPressedChanged(e);
			OnCheckedChanged(e);
			RaiseRibbonEvent(RibbonEventType.CheckedChanged);
		}
	}
}
