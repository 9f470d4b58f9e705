using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a text box with a label placed on the Ribbon displayed in the <see cref="C1RibbonPreview"/> control.
	/// </summary>
	public class TextBoxPreviewElement : BasePreviewElement
	{
		/// <summary>
		/// The text box label at construction is the default used for serialization and reset.
		/// </summary>
		public TextBoxPreviewElement(C1RibbonPreview rpc, RibbonTextBox ribbonTextBox, RibbonPreviewAction action, bool forMinimizedRibbon = false)
			: base(rpc, ribbonTextBox, action, forMinimizedRibbon)
		{
			_labelDefault = ribbonTextBox.Label;
		}

		/// <summary>
		/// Gets or sets the text of the label displayed before the text box.
		/// </summary>
		[C1Description("TextBoxPreviewElement.Label", "Gets or sets the text of the label displayed before the text box.")]
		public string Label
		{
			get { return (RibbonItem as RibbonTextBox).Label; }
			set { (RibbonItem as RibbonTextBox).Label = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Label"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeLabel()
		{
			return this.Label != this.LabelDefault;
		}

		/// <summary>
		/// Reset the <see cref="Label"/> property.
		/// </summary>
		protected internal void ResetLabel()
		{
			this.Label = this.LabelDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string LabelDefault
		{
			get { return _labelDefault; }
			set
			{
				_labelDefault = value ?? string.Empty;
				ResetLabel();
			}
		}

		string _labelDefault;
	}
}
