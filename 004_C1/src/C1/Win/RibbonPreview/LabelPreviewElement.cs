using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a clickable component with arbitrary text placed on the Ribbon displayed in the <see cref="C1RibbonPreview"/> control.
	/// </summary>
	public class LabelPreviewElement : BasePreviewElement
	{
		/// <summary>
		/// The label's text at construction is the default used for serialization and reset.
		/// </summary>
		public LabelPreviewElement(C1RibbonPreview rpc, RibbonLabel ribbonLabel, RibbonPreviewAction action, bool forMinimizedRibbon = false)
			: base(rpc, ribbonLabel, action, forMinimizedRibbon)
		{
			_textDefault = ribbonLabel.Text;
		}

		/// <summary>
		/// Gets or sets the label text.
		/// </summary>
		[C1Description("LabelPreviewElement.Text", "Gets or sets the label text.")]
		public string Text
		{
			get { return (RibbonItem as RibbonLabel).Text; }
			set
			{
				(RibbonItem as RibbonLabel).Text = value;
				// Clears the cached text so the next GetTextFormat reads the new value.
				_textFormat = null;
			}
		}

		/// <summary>
		/// Returns the text as it was at the first read after the last change.
		/// </summary>
		internal string GetTextFormat()
		{
			if (_textFormat == null)
				_textFormat = Text;
			return _textFormat;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Text"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeText()
		{
			return this.Text != this.TextDefault;
		}

		/// <summary>
		/// Reset the <see cref="Text"/> property.
		/// </summary>
		protected internal void ResetText()
		{
			this.Text = this.TextDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TextDefault
		{
			get { return _textDefault; }
			set
			{
				// Setting a default also resets the live text. Null is stored as empty.
				_textDefault = value ?? string.Empty;
				ResetText();
			}
		}

		string _textFormat;
		string _textDefault;
	}
}
