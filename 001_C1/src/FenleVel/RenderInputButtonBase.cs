namespace C1.FenleVel
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
	using C1.Util;
	using C1.FenleVel.Scripting;

	/// <summary>
	/// Represents a base visual button rendered on the generated document. The button can post back to server
	/// when clicked by the user.
	/// </summary>
	unsafe public abstract class RenderInputButtonBase : RenderInputBase
	{
        /// <summary>Backing field for the <see cref="Text"/> property.</summary>
        [XmlAttribute("Text")]
        private string _text;
        /// <summary>Backing field for the <see cref="TextAlign"/> property.</summary>
        [XmlAttribute("TextAlign")]
        private ContentAlignment _textAlign;

		#region NativeSerialization

        /// <summary>
        /// Continues from RenderInputBase's range at 2001, so Text and TextAlign ids stay clear of
        /// the base ids.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = RenderInputBase.c_pidFirst + 1000;

		private const int c_pidText = c_pidFirst;
		private const int c_pidTextAlign = c_pidFirst + 1;

        #region Internal & overrides

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            writer.WriteStringPropIfNotEmpty(c_pidText, _text);
            // Alignment is written only when it differs from the virtual default, so a subclass
            // that changes the default also changes what is omitted.
            writer.WriteEnumProp(c_pidTextAlign, (long)_textAlign, (long)GetDefaultTextAlign());
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidText:
                    _text = reader.ReadString();
                    break;

                case c_pidTextAlign:
                    _textAlign = (ContentAlignment)reader.ReadEnum();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        #endregion

        /// <overload>Initializes a new instance of the <see cref="RenderInputButtonBase"/> class.</overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButtonBase"/> class.
        /// </summary>
        public RenderInputButtonBase()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButtonBase"/> class.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> to which this object belongs.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderInputButtonBase(TelviLor document)
            : base(document)
        {
        }

		#region Serialization

        /// <summary>
        /// Determinates whether the <see cref="TextAlign"/> property should be serialized.
        /// </summary>
        /// <returns>Whether <see cref="TextAlign"/> to be serialized.</returns>
        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeTextAlign()
		{
			// XML counterpart of the default check in NS_Serialize.
			return _textAlign != GetDefaultTextAlign();
		}

		#endregion

        /// <summary>
        /// Returns the default Cursor of the control.
        /// </summary>
        /// <returns>Default cursor.</returns>
        protected override Cursor GetDefaultCursor()
        {
            return Cursors.Hand;
        }

		/// <summary>
        /// Initialize the object (either on the creation, or upon the reset).
		/// </summary>
		protected override void InitRenderObject()
		{
			base.InitRenderObject();

			// Has to run after the base initialization so a reset restores the default alignment.
			_textAlign = GetDefaultTextAlign();
		}

        /// <summary>
        /// Returns the default text alignment.
        /// </summary>
        /// <returns>Alignment.</returns>
        protected virtual ContentAlignment GetDefaultTextAlign()
        {
            return ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Copies the specified render object.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <param name="assignDataBinding">The value that specifies whether data binding should be copied.</param>
        /// <param name="assignChildren">The value that specifies whether children should be copied.</param>
        /// <param name="assignAnchors">The value that specifies whether anchors should be copied.</param>
        /// <param name="assignHyperlink">The value that specifies whether the hyperlink should be copied.</param>
        /// <param name="assignName">The value that specifies whether the name should be copied.</param>
        /// <param name="assignStyle">The value that specifies whether the style should be copied.</param>
		public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
		{
			base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

			RenderInputButtonBase sourceAsInputButtonBase = source as RenderInputButtonBase;

			if (sourceAsInputButtonBase != null)
			{
				_text = sourceAsInputButtonBase._text;
				_textAlign = sourceAsInputButtonBase._textAlign;
			}
		}

		/// <summary>
        /// Gets or sets the button text.
		/// </summary>
		public string Text
		{
			get { return _text == null ? string.Empty : _text; }
			set { _text = value; }
		}

		/// <summary>
        /// Gets or sets the text aligment in the button.
		/// </summary>
		public ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; }
		}

        /// <summary>
        /// Initializes an input mode control.
        /// </summary>
        /// <param name="control">The Control instance to initialize.</param>
        /// <param name="context">Script or formatting context to use for evaluating expressions.</param>
		protected override void InitControl(Control control, IScriptContext context)
		{
			base.InitControl(control, context);

            // Text is never null, so the control's text is empty when unset.
            control.Text = Text;

            ButtonBase buttonBase = control as ButtonBase;
            if (buttonBase != null)
            {
                // Applied again on the ButtonBase; the base class has already assigned the same
                // cursor.
                buttonBase.Cursor = Cursor;
                buttonBase.TextAlign = _textAlign;
            }
		}

        internal override ContentAlignment AcrofieldInfoGetValueAlingment(RenderFragment rf)
		{
			return _textAlign;
		}

        internal override string AcrofieldInfoGetValue(RenderFragment rf)
        {
            // Returns the raw field, so this is null when no text was set, unlike the Text
            // property, which gives an empty string.
            return _text;
        }

        internal override string AcrofieldInfoGetOtherInfo(RenderFragment rf)
        {
            // The button label is passed through as extra info; for a push button it serves as the
            // displayed caption.
            return _text;
        }
	}
}
