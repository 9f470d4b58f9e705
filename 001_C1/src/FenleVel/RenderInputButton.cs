namespace C1.FenleVel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using C1.FenleVel.Localization;
    using TorveRexAcrofieldType = C1.TorveRex.TorveRexAcrofieldType;
    using TorveRexAcrofieldFlags = C1.TorveRex.TorveRexAcrofieldFlags;
    using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Scripting;

    /// <summary>
    /// Represents a visual button rendered on the generated document. The button can post back to server
    /// when clicked by the user.
    /// </summary>
    unsafe public class RenderInputButton : RenderInputButtonBase
    {
        /// <summary>Specifies if the control is a accept button.</summary>
        internal const int c_flgAcceptButton = 0x00000040;

        /// <summary>The maximum value that internally used by <see cref="RenderInputButton"/> class.</summary>
        internal new const int c_flgMaxRenderInputButton = 0x00000080;

        /// <overload>Initializes a new instance of the <see cref="RenderInputButton"/> class.</overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButton"/> class.
        /// </summary>
        public RenderInputButton()
            : this((TelviLor)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButton"/> class.
        /// </summary>
        /// <param name="text">The text on the button.</param>
        public RenderInputButton(string text)
            : this(null, text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButton"/> class.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> to which this object belongs.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderInputButton(TelviLor document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputButton"/> class.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> to which this object belongs.</param>
        /// <param name="text">The text on the button.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderInputButton(TelviLor document, string text)
            : this(document)
        {
            Text = text;
        }

        #region Internal & overrides

        /// <summary>
        /// Creates an empty button bound to the same document; AssignFrom then copies the content
        /// into it.
        /// </summary>
        protected override RenderObject CreateSame()
        {
            return new RenderInputButton(Document);
        }

        /// <summary>
        /// Copies the specified RenderInputButton object.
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
        }

        #endregion

        #region Public

        /// <summary>
        /// Gets or sets a value indicating if it is an accept button.
        /// </summary>
        public bool AcceptButton
        {
            get
            {
                return GetFlag(c_flgAcceptButton);
            }
            set
            {
                SetFlag(c_flgAcceptButton, value);
            }
        }

        #endregion

        #region Methods for derived classes to override

        /// <summary>
        /// Returns the value of <see cref="IValueProvider.Value"/> property.
        /// </summary>
        /// <returns>The value of <see cref="IValueProvider.Value"/> property during painting.</returns>
        protected override object GetValue()
        {
            // A push button carries no value, so reads return null and writes are ignored.
            return null;
        }

        /// <summary>
        /// Sets the value on <see cref="IValueProvider.Value"/> property.
        /// </summary>
        /// <param name="value">A value that will be used to composite <see cref="IValueProvider.Value"/> property.</param>
        protected override void SetValue(object value)
        {
            // nop
        }

        /// <summary>
        /// Returns the type of Windows Forms control used to represent this object in an input mode.
        /// </summary>
        /// <returns>Resulting <see cref="Type"/>.</returns>
        /// <remarks>FenleVel uses reflection to construct the control using the empty constructor.</remarks>
        protected override Type GetControlType()
        {
            return typeof(ScalableButton);
        }

        /// <summary>
        /// Initializes an input mode control.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> instance to initialize.</param>
        /// <param name="context">Script or formatting context to use for evaluating expressions.</param>
        protected override void InitControl(Control control, IScriptContext context)
        {
            base.InitControl(control, context);

            // Reads Style.BackColor directly rather than through the context, replacing the base's
            // white fallback with the standard control color.
            System.Drawing.Color backColor = Utils.FromWpfColor(Style.BackColor);
            control.BackColor = Utils.IsColorEmpty(backColor) ? Control.DefaultBackColor : backColor;
        }

        /// <summary>
        /// Gets an field type of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/>object.</param>
        /// <returns>An <see cref="TorveRexAcrofieldType"/> value that specifies field type.</returns>
        internal override TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
        {
            return TorveRexAcrofieldType.Push;
        }

        /// <summary>
        /// Gets a set of flags of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>An <see cref="TorveRexAcrofieldFlags"/> value that specifies a set of flags.</returns>
        internal override TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
        {	/* from docs:
      A push button has no value. The text label displayed on the button is 
      determined by the DV entry described in Table 8.79.
    */
            return base.AcrofieldInfoGetFlags(rf);
        }

        /// <summary>
        /// Gets other info of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>A string other info of Acrofield.</returns>
        internal override string AcrofieldInfoGetOtherInfo(RenderFragment rf)
        {
            return base.AcrofieldInfoGetOtherInfo(rf);
        }

        public override void GetAutoSize(IScriptContext context, ref int width, ref int height)
        {
            using (Style.FontRef fr = Style.GetFont(context))
            {
                // The size is measured from the text and the resolved font; the font reference is
                // released once measuring ends.
                Size sz = ScalableButton.GetAutoSize(Text, fr);
                width = sz.Width;
                height = sz.Height;
            }
        }

        #endregion
    }
}
