using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a group of the Ribbon displayed in the <see cref="C1RibbonPreview"/> control.
	/// </summary>
	public class RibbonPreviewGroup
	{
		/// <summary>
		/// The group's caption at construction is the default used for serialization and reset.
		/// </summary>
		internal RibbonPreviewGroup(C1RibbonPreview rpc, RibbonGroup ribbonGroup)
		{
			_ribbonGroup = ribbonGroup;
			_textDefault = ribbonGroup.Text;
		}

		/// <summary>
		/// Gets the <see cref="RibbonGroup"/> itself.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroup RibbonGroup
		{
			get { return _ribbonGroup; }
		}

		/// <summary>
		/// Gets or sets the group caption.
		/// </summary>
		[C1Description("RibbonPreviewGroup.Text", "Gets or sets the group caption.")]
		public string Text
		{
			get { return _ribbonGroup.Text; }
			set { _ribbonGroup.Text = value; }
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
				_textDefault = value ?? string.Empty;
				ResetText();
			}
		}

		/// <summary>
		/// Gets or sets whether the group can be shown.
		/// </summary>
		[C1Description("RibbonPreviewGroup.Visible", "Gets or sets whether the group can be shown.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _ribbonGroup.Visible; }
			set { _ribbonGroup.Visible = value; }
		}

		RibbonGroup _ribbonGroup;
		string _textDefault;
	}
}
