using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// The component that renders a simple text string.
	/// </summary>
	public class RenderText : RenderTextBase
	{
		///@{ NativeSerialization group
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal const int c_pidFirst = RenderTextBase.c_pidFirst + 1000;
		/// <summary>
		/// Property ids for native serialization; they sit after the base class range so ids never
		/// collide with those of RenderTextBase.
		/// </summary>
		private const int c_pidText = c_pidFirst + 0;
		///@}

		///@{ CalculatedValues group
		internal const int c_flgCVText = 0;
		///@}

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class.
		/// </summary>
		public RenderText() : this((TelviLor)null) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		public RenderText(string text) : this(null, text) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text and style.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="style">The style for the <see cref="RenderText"/> component.</param>
		public RenderText(string text, Style style) : this(null, text, style) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text and style.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="font">The font of the text.</param>
		public RenderText(string text, Font font) : this(null, text, font) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text and style.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="textColor">The color of the text.</param>
		public RenderText(string text, Font font, Color textColor) : this(null, text, font, textColor) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text, font, color, and horizontal alignment.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="horzAlign">The horizontal alignment of the text.</param>
		public RenderText(string text, Font font, Color textColor, AlignHorzEnum horzAlign) : this(null, text, font, textColor, horzAlign) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text, font, and horizontal alignment.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="horzAlign">The horizontal alignment of the text.</param>
		public RenderText(string text, Font font, AlignHorzEnum horzAlign) : this(null, text, font, horzAlign) { }

		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> class with the specified text and horizontal alignment.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="horzAlign">The horizontal alignment of the text.</param>
		public RenderText(string text, AlignHorzEnum horzAlign) : this(null, text, horzAlign) { }
		/// <summary>
		/// Creates an instance of the <see cref="RenderText"/> component with the specified text and style and with the specified parent and ambient parent styles.
		/// </summary>
		/// <param name="text">The text to be stored in the <see cref="RenderText"/> component.</param>
		/// <param name="parentStyle">The parent style.</param>
		/// <param name="ambientParentStyle">The ambient parent style.</param>
		public RenderText(string text, Style parentStyle, Style ambientParentStyle) : this(null, text, parentStyle, ambientParentStyle) { }

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document) : base(document) { }

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Style style) : this(document)
		{
			// A null text is stored as an empty string, so the Text getter never returns null.
			_text = (text == null) ? string.Empty : text;
			// Only non-inherited values are copied from the given style; the component keeps its
			// own parent chain.
			if (style != null)
				Style.AssignNonInheritedFrom(style);
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text) : this(document)
		{
			_text = (text == null) ? string.Empty : text;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Font font) : this(document, text)
		{
			// A null font leaves the style font unchanged, so it keeps being inherited.
			if (font != null)
				Style.Font = font;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Font font, Color textColor) : this(document, text, font)
		{
			Style.TextColor = textColor;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Font font, Color textColor, AlignHorzEnum horzAlign) : this(document, text, font, textColor)
		{
			Style.TextAlignHorz = horzAlign;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Font font, AlignHorzEnum horzAlign) : this(document, text, font)
		{
			Style.TextAlignHorz = horzAlign;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, AlignHorzEnum horzAlign) : this(document, text)
		{
			Style.TextAlignHorz = horzAlign;
		}

		/// <summary>
		/// Obsolete.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RenderText(TelviLor document, string text, Style parentStyle, Style ambientParentStyle) : this(document, text)
		{
			// Both parents are assigned as given, and null is passed through.
			Style.Parent = parentStyle;
			Style.AmbientParent = ambientParentStyle;
		}

		///@{
		internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			// Empty text is not written, so on reading a missing property leaves the field at its
			// empty default.
			writer.WriteStringPropIfNotEmpty(c_pidText, _text);
		}

		internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidText: _text = reader.ReadString(); break;
				// Unknown ids go to the base class, which owns every id below c_pidFirst.
				default: base.NS_DeserializeProp(reader); break;
			}
		}
		///@}
				
		///@{ Properties
		[XmlAttribute("Text")]
		private string _text = string.Empty;
		///@}

		///@{ Property Persistence
		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeText()
		{
			// Tells the designer serializer to skip empty text, matching what native serialization
			// writes.
			return _text != null && _text.Length > 0;
		}
		///@}

		[XmlAttribute("CVText")]
		private string CVText
		{
			// The calculated text is the result of script formatting and is kept apart from the
			// Text the user set.
			get { return (string)GetCalculatedValue(c_flgCVText); }
			set { SetCalculatedValue(c_flgCVText, value); }
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		private bool ShouldSerializeCVText()
		{
			// The calculated text is persisted only once it has been resolved.
			return HasCalculatedValue(c_flgCVText);
		}

		///@{ Overrides
		/// <include file='Doc/RenderText.xml' path='Class/Method[@name="CreateSame"]/*' />
		protected override RenderObject CreateSame()
		{
			// Creates an empty copy of the same type; AssignFrom then fills in the text and the
			// other settings.
			return new RenderText(Document);
		}

		/// <include file='Doc/RenderText.xml' path='Class/Method[@name="AssignFrom"]/*' />
		public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
		{
			base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

			RenderText a = source as RenderText;
			if (a != null)
			{
				// Text is copied only when the source is a RenderText; other text bases leave it
				// unchanged.
				_text = a._text;
			}
		}
		///@}

		#region RenderObject Properties
		/// <summary>
		/// Gets or sets the text of the component.
		/// </summary>
		public string Text
		{
			get { return _text; }
			// Null is stored as empty, so HasText and TextLength stay consistent.
			set { _text = (value == null) ? string.Empty : value; }
		}

		/// <include file='Doc/RenderText.xml' path='Class/Property[@name="HasText"]/*' />
		public override bool HasText 
		{
			get { return _text != null && _text.Length > 0; }
		}

		/// <include file='Doc/RenderText.xml' path='Class/Property[@name="TextLength"]/*' />
		public override int TextLength 
		{
			get { return (_text != null) ? _text.Length : 0; }
		}
		#endregion

		///@{ RenderObject Members
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalResolvingFinished()
		{
			#region CR
			// With external font handling the document is told which characters are used with
			// which font, so it can handle the font for exactly the text that will be rendered.
			if (Document.FontHandling != FontHandling.None)
			{
				using (Style.FontRef fontRef = Style.GetFont(null))
				{
					// Uses the rendered text, which may be the script result, rather than the raw
					// Text.
					Document.HandleFont(GetRenderedText(), fontRef.Font.Name, fontRef.Font.GdiCharSet, fontRef.Font.Style);
				}
			}
			#endregion
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override RenderTextFragmentBase CreateFragment()
		{
			return new RenderTextFragment(this);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalResolveCalculatedValues()
		{
			base.InternalResolveCalculatedValues();

			#region Text
			if (!HasCalculatedValue(c_flgCVText))
			{
				string formattedText;
				C1.FenleVel.Scripting.DependenciesEnum dependencies;
				bool isScriptText;
				
				// Formatting runs against the original object when this one is a copy, so
				// expressions resolve in the context of the source.
				Document.ScriptEngine.Format(Text, Original == null ? this : Original, false, out formattedText, out dependencies, out isScriptText);

				// Only script text gets a calculated value, and it is marked data-dependent when
				// the script reads data; plain text is left uncalculated, so GetRenderedText falls
				// back to Text.
				if (isScriptText)
					CalculatedValues.SetPropValue(c_flgCVText, formattedText, ((dependencies & Scripting.DependenciesEnum.DependsOnData) != 0));
			}
			#endregion
		}
		///@}

		internal string GetRenderedText()
		{
			object calcedText;
			// A resolved calculated value takes priority over the raw Text.
			if (GetCalculatedValue(c_flgCVText, out calcedText)) return (string)calcedText;
			return Text;
		}
	}
}
