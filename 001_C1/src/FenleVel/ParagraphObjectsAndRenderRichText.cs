using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartAssembly.Attributes;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using C1.FenleVel.Serialization;
using System.Windows.Forms;

#pragma warning disable 1591

namespace C1.FenleVel
{
    #region ** ParagraphText

	/// <summary>
	/// Represents a string in the C1RenderParagraph object.
	/// </summary>
	public class ParagraphText : ParagraphObject
	{
		#region ** fields

		[XmlAttribute("Text")]
		private string _text;

        #endregion

        #region NativeSerialization

		/// <summary>
		/// Ids for this class start at 1001. The "new" hides the base constant so each class
		/// numbers its own properties. Ids already in saved streams must not change.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidText = c_pidFirst;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Null or empty text writes nothing. On load the field then stays null, and Text
            // returns an empty string.
            writer.WriteStringPropIfNotEmpty(c_pidText, _text);
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidText:
                    _text = reader.ReadString();
                    break;
                default:
                    // Ids this class does not know go to the base class, so inherited properties
                    // still load.
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

		#endregion
		
        #region ** constructors
		/// <summary>
		/// Initializes a new instance of the ParagraphText class.
		/// </summary>
		public ParagraphText()
		{
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="style">Text <see cref="Style"/>.</param>
		public ParagraphText(string text, Style style) : this(text)
		{
			// A null style leaves the defaults. Otherwise only the non-inherited properties of the
			// given style are copied onto this run's own Style.
			if (style != null)
			{
				Style.AssignNonInheritedFrom(style);
			}
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		public ParagraphText(string text)
			: this()
		{
			_text = text;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text and font.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		public ParagraphText(string text, Font font) : this(text)
		{
			Style.Font = font;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text and text color.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textColor">Text color.</param>
		public ParagraphText(string text, Color textColor) : this(text)
		{
			Style.TextColor = textColor;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text and text position.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		public ParagraphText(string text, TextPositionEnum textPosition) : this(text)
		{
			Style.TextPosition = textPosition;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text, font and text color.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textColor">Text color.</param>
		public ParagraphText(string text, Font font, Color textColor) : this(text)
		{
			Style.Font = font;
			Style.TextColor = textColor;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text, font and text position.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		public ParagraphText(string text, Font font, TextPositionEnum textPosition) : this(text)
		{
			Style.Font = font;
			Style.TextPosition = textPosition;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text, text color and text position.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textColor">Text color.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		public ParagraphText(string text, Color textColor, TextPositionEnum textPosition) : this(text)
		{
			Style.TextColor = textColor;
			Style.TextPosition = textPosition;
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphText class with the specified text, font, text color and text position.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textColor">Text color.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		public ParagraphText(string text, Font font, Color textColor, TextPositionEnum textPosition) : this(text)
		{
			Style.Font = font;
			Style.TextColor = textColor;
			Style.TextPosition = textPosition;
		}
		#endregion

		#region ** overrides of ParagraphObject
		/// <summary>
		/// A blank instance for copying. AssignFrom then copies the text and the base properties.
		/// </summary>
		protected override ParagraphObject CreateSame()
		{
			return new ParagraphText();
		}
		protected override int GetLength()
		{
			// The length counts characters of the rendered text, so scripted text can differ from
			// Text.Length.
			return GetRenderedText().Length;
		}
		public override void AssignFrom(ParagraphObject source)
		{
			base.AssignFrom(source);
			ParagraphText ptext = source as ParagraphText;
			if (ptext != null)
			{
				// Only the raw text is copied here. Calculated values are left to the base
				// AssignFrom.
				this._text = ptext._text;
			}
		}
		#endregion

		#region ** public properties
		/// <summary>
		/// Gets or sets paragraph text.
		/// </summary>
		public string Text
		{
			// A stored null is reported as an empty string, never as null.
			get { return (_text != null) ? _text : string.Empty; }
			set { _text = value; }
		}
		#endregion

		#region ** serialization
		internal const int c_flgCVText = 0;

		[
		XmlAttribute("CVText")
		]
		private string CVText
		{
			get
			{
				// This property exposes the calculated text to XML serialization under the CVText
				// attribute.
				return (string)GetCalculatedValue(c_flgCVText);
			}
			set
			{
				SetCalculatedValue(c_flgCVText, value);
			}
		}

		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		private bool ShouldSerializeCVText()
		{
			// XmlSerializer finds this method by the ShouldSerialize name pattern and leaves
			// CVText out when no calculated value exists.
			return HasCalculatedValue(c_flgCVText);
		}

		#endregion 
		
		#region ** internals

		/// <summary>
		/// A stored calculated value takes priority over the raw Text. Both GetLength and the
		/// context overload build on this.
		/// </summary>
		internal string GetRenderedText()
		{
			object value;
			if (GetCalculatedValue(c_flgCVText, out value))
			{
				return (string)value;
			}
			else
			{
				return Text;
			}
		}

		internal string GetRenderedText(C1.FenleVel.Scripting.IScriptContext context)
		{
			string result = GetRenderedText();
			C1.FenleVel.Scripting.DependenciesEnum deps;
			bool isScripted;
			string resolvedResult;
			Document.ScriptEngine.Format(result, new ParagraphObject.ScriptContext(this, context), true, out resolvedResult, out deps, out isScripted);
			return resolvedResult;
		}

        protected internal override void ResolveCalculatedValues()
        {
            base.ResolveCalculatedValues();
            // A calculated value that is already stored, for example one loaded through CVText, is
            // kept and not evaluated again.
            if (!HasCalculatedValue(c_flgCVText))
            {
                string result;
                C1.FenleVel.Scripting.DependenciesEnum deps;
                bool isScripted;
                // The script context is the original paragraph when this paragraph is a copy,
                // otherwise the paragraph itself. So a copy evaluates in its source's context.
                Document.ScriptEngine.Format(Text, new ParagraphObject.ScriptContext(this, RenderParagraph.Original == null ? RenderParagraph : RenderParagraph.Original), false, out result, out deps, out isScripted);
                // A result is cached only for scripted text. The last argument records whether the
                // value depends on data.
                if (isScripted)
                {
                    CalculatedValues.SetPropValue(c_flgCVText, result, (deps & C1.FenleVel.Scripting.DependenciesEnum.DependsOnData) != 0);
                }
            }
        }
        #endregion
	}

	#endregion

	#region ** ParagraphImage

	/// <summary>
	/// Represents an image in the C1RenderParagraph object.
	/// </summary>
    public class ParagraphImage : ParagraphObject, IDictionaryItemLinkOwner, C1.FenleVel.Util.IC1TextInlineObject
	{
        #region ** fields

        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
		[XmlElement("Image")]
		private DictionaryImageLink _imageLink;
		
        #endregion

        #region NativeSerialization

        [EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidImageLink = c_pidFirst;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteObjectPropIfNotNull(c_pidImageLink, _imageLink, false, false);
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidImageLink:
                    // Reads into the link created in the constructor, so the owner relationship
                    // survives loading.
                    reader.ReadObject(_imageLink);
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

		#endregion

        #region ** constructors
		/// <summary>
		/// Initializes a new instance of the ParagraphImage class.
		/// </summary>
		public ParagraphImage()
		{
			// The link is created with this object as its owner. Lookups by ImageName then go
			// through the owner's Document.Dictionary.
			_imageLink = new DictionaryImageLink(this);
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphImage class with the specified Image.
		/// </summary>
		/// <param name="image">Image value.</param>
		/// <param name="style">Text <see cref="Style"/>.</param>
		public ParagraphImage(Image image, Style style) : this(image)
		{
			if (style != null)
			{
				Style.AssignNonInheritedFrom(style);
			}
		}
		/// <summary>
		/// Initializes a new instance of the ParagraphImage class with the specified Image.
		/// </summary>
		/// <param name="image">Image value.</param>
		public ParagraphImage(Image image)
			: this()
		{
			_imageLink.Image = image;
		}

        /// <summary>
        /// Initializes a new instance of the ParagraphImage class with the specified Image name from Document.Dictionary.
        /// </summary>
        /// <param name="imageName">Image name.</param>
        public ParagraphImage(string imageName)
			: this()
		{
			_imageLink.ItemName = imageName;
        }

		#endregion

		#region ** overrides of ParagraphObject
		protected override ParagraphObject CreateSame()
		{
			return new ParagraphImage();
		}
		protected override int GetLength()
		{
			// An image counts as a single position in the paragraph's length.
			return 1;
		}
		public override void AssignFrom(ParagraphObject source)
		{
			base.AssignFrom(source);
			ParagraphImage pimage = source as ParagraphImage;
			if (pimage != null)
			{
				// The link is copied into this object's own link, so ownership stays with this
				// image.
				this._imageLink.AssignFrom(pimage._imageLink);
			}
		}
		#endregion

		#region ** public properties

        /// <summary>
        /// Gets or sets paragraph image.
        /// </summary>
        public Image Image
        {
            get { return _imageLink.Image; }
            set { _imageLink.Image = value; }
        }

        /// <summary>
        /// Gets or sets image name of the paragraph image. Image name must exist in the Document.Dictionary dictionary.
        /// </summary>
        public string ImageName
		{
			get { return _imageLink.ItemName; }
			set { _imageLink.ItemName = value; }
		}
		#endregion

		#region ** IDictionaryItemLinkOwner interface implementation
		C1.FenleVel.Dictionary IDictionaryItemLinkOwner.Dictionary
		{
			get
			{
				// The dictionary is null when the image is not attached to a document, so an image
				// name cannot be resolved then.
				return (Document != null) ? Document.Dictionary : null;
			}
		}
		#endregion		

        #region ** IC1InlineObject interface implementation
        SizeD C1.FenleVel.Util.IC1TextInlineObject.GetSize()
        {
            Image image = Image;
            // With no image the inline object takes no space.
            if (image == null)
                return SizeD.Empty;

            return GraphicsUtils.GetImageSize(image, UnitTypeEnum.Document);
        }
        void C1.FenleVel.Util.IC1TextInlineObject.Draw(Graphics graphics, PointD rangeTopLeft, PointD rangeTopRight, PointD rangeBottomRight, PointD rangeBottomLeft)
        {
            var image = Image;
            if (image == null)
                return;

            // PageUnit is switched to Document (1/300 inch), so the corner points are read in
            // document units. It is restored in finally, even if drawing throws.
            var oldPageUnit = graphics.PageUnit;
            graphics.PageUnit = GraphicsUnit.Document;
            try
            {
                // With three points, DrawImage maps the image onto a parallelogram from the
                // upper-left, upper-right and lower-left corners. The fourth corner follows from
                // these, so rangeBottomRight is not passed.
                graphics.DrawImage(image, new PointF[]{ 
                    rangeTopLeft.ToPointF(),
                    rangeTopRight.ToPointF(),
                    rangeBottomLeft.ToPointF()
                    });
            }
            finally
            {
                graphics.PageUnit = oldPageUnit;
            }
        }
        #endregion
    }

	#endregion

	#region ** ParagraphObjectCollection

	/// <summary>
	/// Represents a collection of ParagraphObject objects.
	/// </summary>
	public class ParagraphObjectCollection : C1.FenleVel.OwnedCollection
    {
        #region ** Constructors
        internal ParagraphObjectCollection() 
		{
		}

        internal ParagraphObjectCollection(ICollectionOwner owner)
            : base(owner)
        {
		}

        #endregion
        #region ** Overrides OwnedCollection
        #region ** overrides
        protected internal override Type GetItemType()
		{
			// Items of this collection are restricted to ParagraphObject and its subclasses.
			return typeof(ParagraphObject);
        }
        #endregion
        #endregion
        #region ** public methods
        /// <summary>
        /// Adds a paragraph object to the end of the ParagraphObjectCollection collection.
        /// </summary>
        /// <param name="po">The <see cref="ParagraphObject"/> to be added to the end of the <see cref="ParagraphObjectCollection"/>.</param>
        /// <returns>The <see cref="ParagraphObjectCollection"/> index at which the value has been added.</returns>
        public int Add(ParagraphObject po)
        {
            return AddInt(po);
        }

        /// <summary>
        /// Removes the first occurrence of a paragraph object from the ParagraphObjectCollection collection.
        /// </summary>
        /// <param name="po">The <see cref="ParagraphObject"/> to be removed from <see cref="ParagraphObject"/>.</param>
        public void Remove(ParagraphObject po)
        {
            RemoveInt(po);
        }
        #region AddText
        /// <summary>
		/// Creates new paragraph text and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <returns><see cref="ParagraphObject"/> paragraph.</returns>
		public ParagraphText AddText(string text)
		{
			ParagraphText po = new ParagraphText(text);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph image and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
        /// <param name="image">Image value.</param>
        /// <returns>New paragraph image.</returns>
		public ParagraphImage AddImage(System.Drawing.Image image)
		{
			ParagraphImage po = new ParagraphImage(image);
			Add(po);
			return po;
		}

        /// <summary>
        /// Creates new paragraph image and adds it to the end of the ParagraphObjectCollection collection.
        /// </summary>
        /// <param name="imageName">Image name.</param>
        /// <returns>New paragraph image.</returns>
        public ParagraphImage AddImage(string imageName)
        {
            ParagraphImage po = new ParagraphImage(imageName);
            Add(po);
            return po;
        }

        /// <summary>
        /// Creates new paragraph image and adds it to the end of the ParagraphObjectCollection collection.
        /// </summary>
        /// <param name="image">Image value.</param>
        /// <param name="style">Text <see cref="Style"/>.</param>
        /// <returns>New paragraph image.</returns>
		public ParagraphImage AddImage(System.Drawing.Image image, Style style)
		{
			ParagraphImage po = new ParagraphImage(image, style);
			Add(po);
			return po;
		}
        /// <summary>
        /// Creates new paragraph text with the specified text, adds it to the end of the ParagraphObjectCollection collection.
        /// </summary>
        /// <param name="text">Paragraph text.</param>
        /// <param name="style">Text <see cref="Style"/>.</param>
        /// <returns>New paragraph text.</returns>
        public ParagraphText AddText(string text, Style style)
		{
			ParagraphText po = new ParagraphText(text);
			// A null style keeps the run's default style, as in the other style overloads.
			if (style != null)
			{
				po.Style.AssignNonInheritedFrom(style);
			}
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and font and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Font font)
		{
			ParagraphText po = new ParagraphText(text, font);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and text color and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textColor">Text color.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Color textColor)
		{
			ParagraphText po = new ParagraphText(text, textColor);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and text position and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, TextPositionEnum textPosition)
		{
			ParagraphText po = new ParagraphText(text, textPosition);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text, font and text color and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textColor">Text color.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Font font, Color textColor)
		{
			ParagraphText po = new ParagraphText(text, font, textColor);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text, font and text position and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Font font, TextPositionEnum textPosition)
		{
			ParagraphText po = new ParagraphText(text, font, textPosition);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text, text color and text position and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="textColor">Text color.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Color textColor, TextPositionEnum textPosition)
		{
			ParagraphText po = new ParagraphText(text, textColor, textPosition);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text, font, text color and text position and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="font">Text font.</param>
		/// <param name="textColor">Text color.</param>
		/// <param name="textPosition">Text position related to hyperlink target position.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddText(string text, Font font, Color textColor, TextPositionEnum textPosition)
		{
			ParagraphText po = new ParagraphText(text, font, textColor, textPosition);
			Add(po);
			return po;
		}
		#endregion
		#region AddHyperlink
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the anchor name 
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="anchorName">An anchor name on which hyperlink target is initialized.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, string anchorName)
		{
			ParagraphText po = new ParagraphText(text);
			// The hyperlink is set before the item is added, so it is in place when the item joins
			// the paragraph.
			po.Hyperlink = new C1Hyperlink(anchorName);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the anchor name 
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="anchorName">An anchor name on which hyperlink target is initialized.</param>
        /// <param name="style">Text <see cref="Style"/>.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, string anchorName, Style style)
		{
			ParagraphText po = new ParagraphText(text);
			po.Hyperlink = new C1Hyperlink(anchorName);
			// A null style keeps the run's default style.
			if (style != null)
			{
				po.Style.AssignNonInheritedFrom(style);
			}
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the link target
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="target">A link target on which hyperlink target is initialized.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, C1LinkTarget target)
		{
			ParagraphText po = new ParagraphText(text);
			po.Hyperlink = new C1Hyperlink(target);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the link target
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="target">A link target on which hyperlink target is initialized.</param>
        /// <param name="style">Text <see cref="Style"/>.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, C1LinkTarget target, Style style)
		{
			ParagraphText po = new ParagraphText(text);
			po.Hyperlink = new C1Hyperlink(target);
			if (style != null)
			{
				po.Style.AssignNonInheritedFrom(style);
			}
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the renderobject
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="renderObject">An RenderObject on which hyperlink target is initialized.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, RenderObject renderObject)
		{
			ParagraphText po = new ParagraphText(text);
			po.Hyperlink = new C1Hyperlink(renderObject);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph text with the specified text and hyperlink target by the paragraph object
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="text">Paragraph text.</param>
		/// <param name="paragraphObject">An paragraph object on which hyperlink target is initialized.</param>
		/// <returns>New paragraph text.</returns>
		public ParagraphText AddHyperlink(string text, ParagraphObject paragraphObject)
		{
			ParagraphText po = new ParagraphText(text);
			po.Hyperlink = new C1Hyperlink(paragraphObject);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph image and hyperlink target by the anchor name 
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="image">Image value.</param>
		/// <param name="anchorName">An anchor name on which hyperlink target is initialized.</param>
		/// <returns>New paragraph image.</returns>
		public ParagraphImage AddHyperlink(System.Drawing.Image image, string anchorName)
		{
			ParagraphImage po = new ParagraphImage(image);
			po.Hyperlink = new C1Hyperlink(anchorName);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph image and hyperlink target by the link target
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="image">Image value.</param>
		/// <param name="target">A link target on which hyperlink target is initialized.</param>
		/// <returns>New paragraph image.</returns>
		public ParagraphImage AddHyperlink(System.Drawing.Image image, C1LinkTarget target)
		{
			ParagraphImage po = new ParagraphImage(image);
			po.Hyperlink = new C1Hyperlink(target);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph image and hyperlink target by the renderobject
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="image">Image value.</param>
		/// <param name="renderObject">An RenderObject on which hyperlink target is initialized.</param>
		/// <returns>New paragraph image.</returns>
		public ParagraphImage AddHyperlink(System.Drawing.Image image, RenderObject renderObject)
		{
			ParagraphImage po = new ParagraphImage(image);
			po.Hyperlink = new C1Hyperlink(renderObject);
			Add(po);
			return po;
		}
		/// <summary>
		/// Creates new paragraph image and hyperlink target by the paragraph object 
		/// and adds it to the end of the ParagraphObjectCollection collection.
		/// </summary>
		/// <param name="image">Image value.</param>
		/// <param name="paragraphObject">An paragraph object on which hyperlink target is initialized.</param>
		/// <returns>New paragraph image.</returns>
		public ParagraphImage AddHyperlink(System.Drawing.Image image, ParagraphObject paragraphObject)
		{
			ParagraphImage po = new ParagraphImage(image);
			po.Hyperlink = new C1Hyperlink(paragraphObject);
			Add(po);
			return po;
		}
		#endregion

		#endregion

		#region ** internals
		/// <summary>
		/// Gets the <see cref="RenderParagraph"/> that owns this collection.
		/// </summary>
		public RenderParagraph RenderParagraph
		{
			// The owner is cast directly, so it must be a RenderParagraph or null.
			get { return (RenderParagraph)Owner; }
		}
		#endregion
		
		#region ** indexer
		/// <summary>
		/// Gets or sets an index to access the items
		/// </summary>
		public ParagraphObject this[int index]
		{
			get { return (ParagraphObject)InnerList[index]; }
			set { InnerList[index] = value; }
		}
		#endregion

	}
	#endregion

	#region ** RenderRichText

	/// <summary>
	/// Represents RenderRichText object of TelviLor.
	/// </summary>
	public class RenderRichText : RenderObject, IRichRenderTextObject
	{
		#region ** fields
		private string _rtf; // internal unserialized rtf
		
		/// <summary>
		/// When this property is set to True this RenderRichText will show the hyperlink text as links like a Internet browser, 
		/// and will send the user off to the appropriate link starter (i.e. http:// will open a browser, mailto: will open an e-mail program, etc).
		/// </summary>
		[XmlAttribute("DetectUrls")]
		[DefaultValue(false)]
		private bool _detectUrls;
        #endregion

        #region NativeSerialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidRtf = c_pidFirst;
		private const int c_pidDetectUrls = c_pidFirst + 1;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteStringPropIfNotEmpty(c_pidRtf, _rtf);
            writer.WriteBoolProp(c_pidDetectUrls, _detectUrls, false);
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidRtf:
                    {
                        string rtf = reader.ReadString();
                        using (C1RichText rt = CreateC1RichText())
                        {
                            C1RichText.CheckRtf(ref rtf);
                            rt.SetRtf(rtf);
                            // The RTF is passed through the rich text control. The string stored
                            // is the control's output, and the text length comes from the same
                            // load.
                            _rtf = rt.GetRtf(); // rich text may have corrected rtf
							// The cached text length must match _rtf. Fragment progress and
							// TextLength read it without loading the RTF again.
							_textLength = rt.TextLength;
                        }
                        break;
                    }
                case c_pidDetectUrls:
                    _detectUrls = reader.ReadBool();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

		#endregion		

		#region ** serialization
		[XmlElement("Rtf")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private string SerializeRtf
		{
			get { return _rtf; }
			set
			{
				using (C1RichText rt = CreateC1RichText())
				{
					// The XML path normalizes the same way as the native stream: check, load, then
					// store the control's RTF and length.
					C1RichText.CheckRtf(ref value);
					rt.SetRtf(value);
					_rtf = rt.GetRtf();
					_textLength = rt.TextLength;
				}
			}
		}
		#endregion

        #region ** constructors
		/// <summary>
		/// Initializes a new instance of the RenderRichText class.
		/// </summary>
		public RenderRichText()
			: this((TelviLor)null)
        {
		}

        /// <summary>
        /// Initializes a new instance of the RenderRichText class with the specified rich text format and style.
        /// </summary>
        /// <param name="rtf">Rich text format of the RenderRichText.</param>
        /// <param name="style">RenderRichText <see cref="Style"/>.</param>
        public RenderRichText(string rtf, Style style)
            : this((TelviLor)null, rtf, style)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RenderRichText class with the specified rich text format.
        /// </summary>
        /// <param name="rtf">Rich text format of the RenderRichText.</param>
        public RenderRichText(string rtf)
            : this((TelviLor)null, rtf)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RenderRichText class with specified TelviLor.
        /// </summary>
        /// <param name="document">The TelviLor used to render the RenderRichText.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRichText(TelviLor document)
			: base(document)
		{
		}

        /// <summary>
        /// Initializes a new instance of the RenderRichText class with specified TelviLor and rich text.
        /// </summary>
        /// <param name="document">The TelviLor used to render the RenderRichText.</param>
        /// <param name="rtf">Rich text format of the RenderRichText.</param>
        /// <param name="style">RenderRichText <see cref="Style"/>.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderRichText(TelviLor document, string rtf, Style style)
			: this(document)
		{
			Rtf = rtf;
			if (style != null)
			{
				this.Style.AssignNonInheritedFrom(style);
			}
		}

        /// <summary>
        /// Initializes a new instance of the RenderRichText class with specified TelviLor and rich text.
        /// </summary>
        /// <param name="document">The TelviLor used to render the RenderRichText.</param>
        /// <param name="rtf">Rich text format of the RenderRichText.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderRichText(TelviLor document, string rtf)
			: this(document, rtf, null)
		{
		}

		#endregion		

		#region ** overrides
		/// <summary>
		/// Creates the object that has the same properties values and attributes of this RenderObject.
		/// </summary>
		/// <returns>The cloned RenderObject object.</returns>
		protected override RenderObject CreateSame()
		{
			return new RenderRichText(this.Document);
		}
		protected override int GetDefaultFlags()
		{
			return base.GetDefaultFlags() | 1;
		}
        protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
        {
            // Rich text may be split vertically across pages when needed.
            return SplitBehaviorEnum.SplitIfNeeded;
        }
        protected override Unit GetDefaultWidth()
        {
            return new Unit(LengthRef.Predefined.ParentWidth);
        }
        protected override void SetWidth(Unit value)
        {
            if (value.IsAuto)
            {
                // Auto width is rejected with an exception. The default width is the parent's
                // width.
                throw new Exception(C1.FenleVel.Localization.Strings.RenderRichText.Errors.AutoWidthIsNotSupported);
            }
            base.SetWidth(value);
        }
		public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
		{
			base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
			RenderRichText rtsource = source as RenderRichText;
			if (rtsource != null)
			{
				this._rtf = rtsource._rtf;
				this._detectUrls = rtsource._detectUrls;
				// The text length is copied together with the RTF so the two stay consistent.
				this._textLength = rtsource._textLength;
			}
		}
		#endregion
		
		#region ** methods
		public void Load(string fileName)
		{
			// A file is loaded as RTF unless another stream type is given.
			Load(fileName, RichTextBoxStreamType.RichText);
		}
		public void Load(string fileName, RichTextBoxStreamType streamType)
		{
			using (C1RichText rt = CreateC1RichText())
			{
				// Loading replaces both the stored RTF and the text length with what the control
				// holds after the load.
				rt.Load(fileName, streamType);
				_rtf = rt.GetRtf();
				_textLength = rt.TextLength;
			}
		}
		public void Load(System.IO.Stream stream)
		{
            Load(stream, RichTextBoxStreamType.RichText);
		}
		public void Load(System.IO.Stream stream, RichTextBoxStreamType streamType)
		{
			using (C1RichText rt = CreateC1RichText())
			{
				rt.Load(stream, streamType);
				_rtf = rt.GetRtf();
				_textLength = rt.TextLength;
			}
		}
		#endregion

		#region ** public properties
		/// <summary>
		/// Gets a value that indicates whether there is rich text associated with the RenderRichText.
		/// </summary>
		public bool HasRtf
		{
			get
			{
				return _rtf != null && _rtf.Length > 0;
			}
		}
		/// <summary>
		/// Gets or sets the Rich Text Format of RenderRichText.
		/// </summary>
		public string Rtf
		{
			get 
			{ 
				return _rtf != null? _rtf : string.Empty; 
			}
			set
			{
				// Null is stored as an empty string, so Rtf never returns null.
				if (value == null)
				{
					value = string.Empty;
				}
				// The value is checked before loading. The control is used here only to get
				// TextLength, and the checked string is what gets stored.
				C1RichText.CheckRtf(ref value);
				using (C1RichText rt = CreateC1RichText())
				{
					rt.SetRtf(value);
					_textLength = rt.TextLength;
				}
				_rtf = value;
			}
		}
		/// <summary>
		/// When this property is set to True this RenderRichText will show the hyperlink text as links like a Internet browser, 
		/// and will send the user off to the appropriate link starter (i.e. http:// will open a browser, mailto: will open an e-mail program, etc).
		/// </summary>
		public bool DetectUrls
		{
			get
			{
				return _detectUrls;
			}
			set 
			{
				_detectUrls = value;
			}
		}
		#endregion

		
		
		#region ** overrides
		protected internal override int GetApproximateCountOfFragmentsToProcess()
		{
			// Progress is estimated from the total text length, the character index reached by the
			// last fragment, and the fragment count so far.
			return Utils.GetApproximateCountOfFragmentsToProcess(TextLength, ((RenderRichTextFragment)LastFragment).LastCharIndex, Fragments.Count);
		}
		#endregion

		#region ** internal members
		internal override RenderFragment InternalBuildFragment()
		{
			RenderRichTextFragment fragment = new RenderRichTextFragment(this);
			// The main fragment starts at the first character. Its children are processed through
			// the shared base routine.
			fragment.FirstCharIndex = 0;
			fragment.Length = -1;
			base.BuildMainFragmentProcessChildren(fragment);
			return fragment;
		}

		internal C1RichText CreateC1RichText()
		{
			C1RichText result = new C1RichText();
			// DetectUrls is applied before any RTF is loaded into the control. Without a document,
			// Transparent keeps the control's default.
			result.DetectUrls = this.DetectUrls;
			if (Document != null)
			{
				// The background is transparent unless the document's compatibility option asks
				// for a white RTF background.
				result.Transparent = !Document.CompatibilityOptions.WhiteRtfBackground;
			}
			return result;
		}
		#endregion

		#region ** IRichRenderTextObject interface implementation

		private int _textLength;
		public int TextLength
		{
			// This is the cached value from the last load or assignment. It is 0 until RTF has
			// been set.
			get { return _textLength; }
		}

		bool IRichRenderTextObject.HasRtf
		{
			get { return HasRtf; }
		}
		#endregion
	}

	#endregion
}
