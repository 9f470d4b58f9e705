namespace C1.FenleVel
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
	using C1.Util;
	using TorveRexAcrofieldType = C1.TorveRex.TorveRexAcrofieldType;
	using TorveRexAcrofieldFlags = C1.TorveRex.TorveRexAcrofieldFlags;
	using C1.FenleVel.Serialization;
    using C1.FenleVel.Localization;
    using C1.FenleVel.Scripting;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Represents a base interactive UI element. The interactive element makes possible to allow the user of the generated
    /// three to interact with it - for example to input data.
    /// </summary>
	abstract unsafe public class RenderInputBase : RenderObject, IValueProvider
	{
        /// <summary>Specified that the control is read only.</summary>
		internal const int c_flgReadOnly = 0x00000010;
        /// <summary>Specified if the control is printable.</summary>
        internal const int c_flgPrintable = 0x00000020;

        /// <summary>The maximum value that internally used by <see cref="RenderInputBase"/> class.</summary>
		internal new const int c_flgMaxRenderInputBase = 0x00000040;

        /// <summary>Backing field for the <see cref="StatusText"/> property.</summary>
        [XmlAttribute("StatusText")]
        private string _statusText;
        /// <summary>Backing field for the <see cref="ToolTip"/> property.</summary>
        [XmlAttribute("ToolTip")]
        private string _toolTip;
        /// <summary>Backing field for the <see cref="Cursor"/> property.</summary>
        [XmlAttribute("Cursor")]
        private Cursor _cursor;
        /// <summary>Backing field for the <see cref="InputActions"/> property.</summary>
        private InputActionCollection _inputActions = null;

		#region NativeSerialization

        /// <summary>
        /// Object property ids begin at 1001 so they stay above RenderObject's range;
        /// RenderInputButtonBase continues from 2001.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;

		private const int c_pidStatusText = c_pidFirst;
		private const int c_pidToolTip = c_pidFirst + 1;
		private const int c_pidCursor = c_pidFirst + 2;
		/// <summary>
		/// c_pidCursor is reserved, but the cursor is never written natively, so a decoded object
		/// has the cursor set by InitRenderObject.
		/// </summary>
		private const int c_pidInputActions = c_pidFirst + 3;

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            writer.WriteStringPropIfNotEmpty(c_pidStatusText, _statusText);
            writer.WriteStringPropIfNotEmpty(c_pidToolTip, _toolTip);
            // Writes only when the collection exists and is not empty. Items are written by value,
            // not as shared references.
            writer.WriteListPropIfNotEmpty(c_pidInputActions, _inputActions, ListItemsNoReferencedSerializer.Instance, false);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidStatusText:
                    _statusText = reader.ReadString();
                    break;

                case c_pidToolTip:
                    _toolTip = reader.ReadString();
                    break;

                case c_pidInputActions:
                    // Passing the current collection lets the reader fill it in place; the type
                    // argument covers the case where it is still null.
                    _inputActions = (InputActionCollection)reader.ReadObject(_inputActions, ListItemsNoReferencedSerializer.Instance, typeof(InputActionCollection));
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        #endregion

		#region Serialization

        /// <summary>
        /// Determinates whether the <see cref="Cursor"/> property should be serialized.
        /// </summary>
        /// <returns>Whether <see cref="Cursor"/> to be serialized.</returns>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        protected virtual bool ShouldSerializeCursor()
		{
			// Only XML serialization consults this; the cursor is written only when it differs
			// from the subclass default.
			return _cursor != GetDefaultCursor();
		}

		#endregion

        /// <summary>
        /// Gets a value indicating if the control is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return GetFlag(c_flgReadOnly);
            }
            set
            {
                SetFlag(c_flgReadOnly, value);
            }
        }

        /// <summary>
        /// Gets a value indicating if the control is printable.
        /// </summary>
        public bool Printable
        {
            get
            {
                return GetFlag(c_flgPrintable);
            }
            set
            {
                SetFlag(c_flgPrintable, value);
            }
        }

        /// <summary>
        /// Gets or sets a text on status bar when the user hover the mouse over the control.
        /// </summary>
        public string StatusText
        {
            get { return _statusText == null ? string.Empty : _statusText; }
            set { _statusText = value; }
        }

        /// <summary>
        /// Gets or sets a text of the tooltip displayed when the user hover the mouse over the control.
        /// </summary>
        public string ToolTip
        {
            get { return _toolTip == null ? string.Empty : _toolTip; }
            set { _toolTip = value; }
        }

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the current control.
        /// </summary>
        /// <remarks>If Cursor property is not set to a valid value, control does not work. Actually, it will not get focus and will not change its state (but still can be resized, if this is not design-time generated preview).</remarks>
        public Cursor Cursor
        {
            get { return _cursor; }
            set { _cursor = value; }
        }

        /// <summary>
        /// Gets a collection of <see cref="InputAction"/> objects.
        /// </summary>
        [XmlElement]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        public InputActionCollection InputActions
        {
            get
            {
                // Created on first read, so reading InputActions always allocates; use
                // HasInputActions to test without allocating.
                if (_inputActions == null)
                    _inputActions = new InputActionCollection();
                return _inputActions;
            }
        }

        /// <summary>
        /// Gets a value indicating if the control has any input actions.
        /// </summary>
        public bool HasInputActions
        {
            get { return _inputActions != null && _inputActions.Count > 0; }
        }

        #region Public & internal & overrides

        /// <overload>Initializes a new instance of the <see cref="RenderInputBase"/> class.</overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderInputBase"/> class.
        /// </summary>
        public RenderInputBase()
            : this(null)
        {
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="RenderInputBase"/> class.
		/// </summary>
        /// <param name="document">The <see cref="TelviLor"/> to which this object belongs.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderInputBase(TelviLor document)
            : base(document)
        {
		}

        #region Internal & overrides

		/// <summary>
		/// Returns the flags the object should have by default.
		/// </summary>
		protected override int GetDefaultFlags()
		{
            // New input objects are printable unless the flag is cleared.
            return base.GetDefaultFlags() | c_flgPrintable;
		}

        /// <summary>
		/// Returns the default Cursor of the control.
		/// </summary>
		protected virtual Cursor GetDefaultCursor()
		{
			return Cursors.Default;
		}

        /// <summary>
        /// Initialize the object (either on the creation, or upon the reset).
        /// </summary>
        protected override void InitRenderObject()
        {
            base.InitRenderObject();

            // The cursor is set per subclass through the virtual method, so buttons get the hand
            // cursor.
            _cursor = GetDefaultCursor();
        }

		/// <summary>
		/// Input objects cannot be split across pages horizontally; each splitting mode is rejected
		/// with ArgumentException, and any other value is accepted without effect.
		/// </summary>
		protected override void SetSplitHorzBehavior(SplitBehaviorEnum value)
		{
			if (value == SplitBehaviorEnum.SplitIfLarge)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);

			if (value == SplitBehaviorEnum.SplitIfNeeded)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);

			if (value == SplitBehaviorEnum.SplitNewPage)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);
        }

		/// <summary>
		/// The same rule applies to vertical splitting.
		/// </summary>
		protected override void SetSplitVertBehavior(SplitBehaviorEnum value)
		{
			if (value == SplitBehaviorEnum.SplitIfLarge)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);

			if (value == SplitBehaviorEnum.SplitIfNeeded)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);

			if (value == SplitBehaviorEnum.SplitNewPage)
				throw new ArgumentException(Strings.RenderInputBase.Errors.SplittingNotSupported);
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

			RenderInputBase sourceAsInput = source as RenderInputBase;
			if (sourceAsInput != null)
			{
				_statusText = sourceAsInput._statusText;
				_toolTip = sourceAsInput._toolTip;
				_cursor = sourceAsInput._cursor;

				// This object's actions are replaced by copies of the source's (sharing their
				// handlers, as InputAction.AssignFrom does). A source with no actions leaves this
				// object with none.
				_inputActions = null;
				if (sourceAsInput.HasInputActions)
				{
					foreach (InputAction action in sourceAsInput._inputActions)
						InputActions.Add(action.UserAction, action.ActionHandler);
				}
			}
		}

        #endregion

        #endregion

        #region Methods for derived classes to override

        /// <summary>
        /// Returns the value of <see cref="IValueProvider.Value"/> property.
        /// </summary>
        /// <returns>The value of <see cref="IValueProvider.Value"/> property during painting.</returns>
        protected abstract object GetValue();

        /// <summary>
        /// Sets the value on <see cref="IValueProvider.Value"/> property.
        /// </summary>
        /// <param name="value">A value that will be used to composite <see cref="IValueProvider.Value"/> property.</param>
        protected abstract void SetValue(object value);

		/// <summary>
        /// Returns the type of Windows Forms control used to represent this object in an input mode.
        /// </summary>
		/// <returns>Resulting <see cref="Type"/>.</returns>
		/// <remarks>FenleVel uses reflection to construct the control using the empty constructor.</remarks>
		protected abstract Type GetControlType();

        /// <summary>
        /// Calculates the size the control needs to display its content.
        /// </summary>
        /// <param name="context">Script or formatting context to use for evaluating expressions.</param>
        /// <param name="width">On return, contains the width of the control.</param>
        /// <param name="height">On return, contains the height of the control.</param>
        public abstract void GetAutoSize(IScriptContext context, ref int width, ref int height);

		/// <summary>
		/// Initializes an input mode control.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> instance to initialize.</param>
        /// <param name="context">Script or formatting context to use for evaluating expressions.</param>
        protected virtual void InitControl(Control control, IScriptContext context)
		{
            // Style values come from the script context and are converted from WPF colors to
            // System.Drawing colors.
            control.Font = Style.GetFont(context);
            control.ForeColor = Utils.FromWpfColor(Style.GetTextColor(context));

            System.Drawing.Color backColor = Utils.FromWpfColor(Style.GetBackColor(context));
            // An empty back color falls back to white here; RenderInputButton overrides this with
            // the system button color.
            control.BackColor = Utils.IsColorEmpty(backColor) ? System.Drawing.Color.White : backColor;

            control.Cursor = Cursor;

            IScalableControl sc = control as IScalableControl;
            if (sc != null)
            {
                sc.FormsStyle = Document.FormsStyle;
            }
        }

        /// <summary>
        /// Gets an field type of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/>object.</param>
        /// <returns>An <see cref="TorveRexAcrofieldType"/> value that specifies field type.</returns>
        internal virtual TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
        {
            return TorveRexAcrofieldType.None;
        }

        /// <summary>
        /// Gets a set of flags of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>An <see cref="TorveRexAcrofieldFlags"/> value that specifies a set of flags.</returns>
        internal virtual TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
        {
            // ReadOnly is the only flag set here; subclasses add their own on top of the base
            // result.
            if(ReadOnly)
                return TorveRexAcrofieldFlags.ReadOnly;

			return TorveRexAcrofieldFlags.None;
        }

        /// <summary>
        /// Gets an text allignment of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>A <see cref="ContentAlignment"/> value that specifies text allignment.</returns>
        internal virtual ContentAlignment AcrofieldInfoGetValueAlingment(RenderFragment rf)
        {
            return ContentAlignment.TopLeft;
        }

        /// <summary>
        /// Gets a group name of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>An int value that specifies group name.</returns>
        internal virtual int AcrofieldInfoGetGroupIndex(RenderFragment rf)
        {
            // A value of -1 means the field belongs to no group.
            return -1;
        }

        /// <summary>
        /// Gets whether the input control has border for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>A boolean value that specifies whether the input controls has a border.</returns>
        internal virtual bool AcrofieldInfoGetBorderVisible(RenderFragment rf)
        {
            return true;
        }

        /// <summary>
        /// Gets a value of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>A value of Acrofield.</returns>
        internal virtual string AcrofieldInfoGetValue(RenderFragment rf)
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets other info of Acrofield for client to create acrobat PDF fragments.
        /// </summary>
        /// <param name="rf">A <see cref="RenderFragment"/> object.</param>
        /// <returns>A string other info of Acrofield.</returns>
        internal virtual string AcrofieldInfoGetOtherInfo(RenderFragment rf)
        {
            return string.Empty;
        }

        #endregion

        #region Internal & overrides

        internal override RenderFragment InternalBuildFragment()
		{
			RenderFragment fragment = new RenderInputFragment(this);

			BuildMainFragmentProcessChildren(fragment);

			return fragment;
		}

        #endregion

		#region Public

        /// <overload>Returns a value indicating if the control should be placed on a <see cref="ScalableInputPanel"/>
        /// while injecting.</overload>
        /// <summary>
        /// Returns a value indicating if the control should be placed on a <see cref="ScalableInputPanel"/>
        /// while injecting.
        /// </summary>
        /// <returns>Whether control is needed parent container for injection.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:Microsoft.Design : Change the RenderInputBase.IsControlNeededParentForWmPrint() method so that it becomes a property because its name begins with 'Get'.")]
		public virtual bool IsControlNeededParentForWmPrint()
		{
			return true;
		}

        /// <summary>
        /// Returns a value indicating if the selection should be reset after injecting.
        /// </summary>
        /// <returns>Whether selection is needed reset.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:Microsoft.Design : Change the RenderInputBase.IsResetSelectionNeeded() method so that it becomes a property because its name begins with 'Get'.")]
		public virtual bool IsResetSelectionNeeded()
		{
			return false;
		}

        /// <summary>
        /// Creates an instance of the corresponding control to represent this render object in the input mode.
        /// </summary>
        /// <param name="context">Script or formatting context to use for evaluating expressions.</param>
        /// <returns>Control to use as input.</returns>
        public Control CreateControl(IScriptContext context)
		{
			// GetControlType must name a Control with a public parameterless constructor, or
			// creation throws; the cast fails for a type that is not a Control.
			Control control = (Control)Activator.CreateInstance(GetControlType());

			InitControl(control, context);

			return control;
		}

        #endregion

		#region IValueProvider implementation

		object IValueProvider.Value { get { return GetValue(); } set { SetValue(value); } }

        private EventHandler _valueChanged;
		event EventHandler IValueProvider.ValueChanged
        {
			add { _valueChanged += value; }
			remove { _valueChanged -= value; } 
		}

		protected void OnValueChanged()
		{
            // Subscribers are told first, then the owning document; a detached object notifies
            // subscribers only.
            if (_valueChanged != null)
            {
				_valueChanged(this, EventArgs.Empty);
			}

            if (Document != null)
            {
                Document.OnInputValueChanged(this);
            }
        }

		#endregion
	}
}
