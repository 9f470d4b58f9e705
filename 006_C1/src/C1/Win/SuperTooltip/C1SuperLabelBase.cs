using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Base of the rich-text label: shows its Text (inline HTML) as elements, sizes itself to
	/// the text when AutoSize is on, and raises LinkClicked when a link in the text is clicked.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class C1SuperLabelBase : XView
	{
		private ImageCollection _images = new ImageCollection();
		private Style _style;

		protected C1SuperLabelBase()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BuildContent();
		}

		/// <summary>The images the text shows by key.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageCollection Images
		{
			get { return _images; }
		}

		public event C1SuperLabelLinkClickedEventHandler LinkClicked;

		protected virtual void OnLinkClicked(C1SuperLabelLinkClickedEventArgs e)
		{
			LinkClicked?.Invoke(this, e);
		}

		/// <summary>The style of the text (created from the control's font and colors on first use).</summary>
		protected Style GetOrCreateStyle()
		{
			if (_style == null)
			{
				_style = new Style();
				_style.Font = Font;
			}
			return _style;
		}

		/// <summary>Shows the text with the given style.</summary>
		protected void ApplyStyle(Style style)
		{
			_style = style;
			BuildContent();
		}

		/// <summary>The root of the elements that show the text.</summary>
		protected Element GetInnerElement()
		{
			return Element;
		}

		[DefaultValue(false)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				base.AutoSize = value;
				AutoSizeElement = value ? AutoSizeElement.Both : AutoSizeElement.None;
				PerformElementLayout();
			}
		}

		private void BuildContent()
		{
			Style s = GetOrCreateStyle().Clone();
			if (s.Font == null)
				s.Font = Font;
			if (s.ForeColor.IsEmpty)
				s.ForeColor = ForeColor;
			Element = HtmlText.Parse(Text, s, key => _images[key]);
			if (AutoSize)
				PerformElementLayout();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			BuildContent();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			BuildContent();
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			BuildContent();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			LinkElement link = HitTest(e.Location) as LinkElement;
			if (link != null)
				OnLinkClicked(new C1SuperLabelLinkClickedEventArgs(e.Button, link.HRef, link.Target));
		}
	}
}
