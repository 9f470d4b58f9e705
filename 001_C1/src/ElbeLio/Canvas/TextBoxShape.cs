/*
 * A filled text box shape that holds four text margins, a text flow direction and a link to a
 * following text box, and reports ShapeType.TextBox with the default anchor type.
 */
#region • Using Directives
using System;
using System.Drawing;
using System.ComponentModel;
#endregion

namespace C1.ElbeLio.Canvas
{
	internal class TextBoxShape : FilledShape
	{
		private int _textLeft;
		private int _textTop;
		private int _textRight;
		private int _textBottom;
		private RtfTextFlow _textFlow;
		private TextBoxShape _nextTextBox;

		#region • Constructor

		public TextBoxShape()
			: this(null, null, 0, 0, -1, -1)
		{
		}

		public TextBoxShape(string text)
			: this(null, text, 0, 0, -1, -1)
		{
		}

		public TextBoxShape(string text, int x, int y)
			: this(null, text, x, y, -1, -1)
		{
		}

		public TextBoxShape(string text, int x, int y, int width, int height)
			: this(null, text, x, y, width, height)
		{
		}

		public TextBoxShape(IShapeContainer container, string text, int x, int y, int width, int height)
			: base(container)
		{
			text = text != null ? text : String.Empty;

			// A negative width or height is replaced by the measured size of the text in 10-point
			// Times New Roman, rounded to whole units; a null text is measured as empty.
			if (width < 0 || height < 0)
			{
				Font font = new Font("Times New Roman", 10);
				SizeF szText = ElbeLioDocument.MeasureText(text, font);
				if (width < 0)
				{
					width = (int)Math.Round(szText.Width);
				}
				if (height < 0)
				{
					height = (int)Math.Round(szText.Height);
				}
			}
			this.Rectangle = new Rectangle(x, y, width, height);
			// These margins and the flow match the DefaultValue attributes on the properties
			// below; the two internal constructors skip this step, leaving the margin fields at 0
			// and TextFlow at its enum's zero value.
			this._textLeft = 4500;
			this._textTop = 2340;
			this._textRight = 4500;
			this._textBottom = 2340;
			this._textFlow = RtfTextFlow.LeftToRight;
		}

		internal TextBoxShape(IShapeContainer container)
			: base(container)
		{
		}

		/// <summary>
		/// Used when the box is built from existing paragraph content, which is stored in Content.
		/// </summary>
		internal TextBoxShape(IShapeContainer container, C1.ElbeLio.Objects.RtfParagraphContent content)
			: base(container)
		{
			this.Content = content;
		}
		#endregion

		#region • Public Properties

		[DefaultValue(RtfTextFlow.LeftToRight)]
		public RtfTextFlow TextFlow
		{
			get
			{
				return this._textFlow;
			}
			set
			{
				this._textFlow = value;
			}
		}

		[DefaultValue(4500)]
		public int TextMarginLeft
		{
			get
			{
				return this._textLeft;
			}
			set
			{
				this._textLeft = value;
			}
		}

		[DefaultValue(2340)]
		public int TextMarginTop
		{
			get
			{
				return this._textTop;
			}
			set
			{
				this._textTop = value;
			}
		}

		[DefaultValue(4500)]
		public int TextMarginRight
		{
			get
			{
				return this._textRight;
			}
			set
			{
				this._textRight = value;
			}
		}

		[DefaultValue(2340)]
		public int TextMarginBottom
		{
			get
			{
				return this._textBottom;
			}
			set
			{
				this._textBottom = value;
			}
		}

		/// <summary>
		/// A plain reference to another text box with no checks; setting it does not update the
		/// other box.
		/// </summary>
		public TextBoxShape NextTextBox
		{
			get { return _nextTextBox; }
			set { _nextTextBox = value; }
		}

		#endregion

		#region • IShape

		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.TextBox;
			}
		}

		internal override AnchorType AnchorType
		{
			get
			{
				return AnchorType.Default;
			}
		}

		#endregion
	}
}
