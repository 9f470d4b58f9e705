using System;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a <see cref="RibbonItem"/> that hosts an arbitrary control in the ribbon.
	/// </summary>
	/// <preliminary/>
	public class RibbonControlHost : RibbonItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonControlHost"/> class.
		/// </summary>
		public RibbonControlHost()
			: this(new Control())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonControlHost"/> class.
		/// </summary>
		public RibbonControlHost(Control control)
		{
			// The hosted control is required, because every property and event of this item reads
			// or writes it.
			if (control == null)
				throw new ArgumentNullException("control");
			// The control is assigned before its events are subscribed. Listeners attached here
			// then forward to this item from the first event onward.
			XRibbonControlHost.Control = control;
			RaiseOnSubscribeControlEvents(control);
			// This keeps the hosted control out of the form's tab order, so Tab key navigation
			// does not stop inside the ribbon.
			control.TabStop = false;
		}

		//----------------------------------------
		#region ** overrides
		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonControlHost(this);
		}
		internal override void CreateSharedItem()
		{
			this.SharedItem = new SharedItem(this.XRibbonElement);
		}
		/// <summary>
		/// A clone exists only when the hosted control implements ICloneable; otherwise this
		/// returns null and the item is not cloned.
		/// </summary>
		internal override RibbonItem Clone()
		{
			ICloneable c = this.Control as ICloneable;
			if (c != null)
			{
				Control control = c.Clone() as Control;
				// The copy gets its own control and its own event subscriptions. Events from the
				// cloned control then reach the copy, not this item.
				RibbonControlHost item = base.Clone() as RibbonControlHost;
				item.XRibbonControlHost.Control = control;
				item.RaiseOnSubscribeControlEvents(control);
				// This repeats the constructor's TabStop rule for the cloned control.
				control.TabStop = false;
				return item;
			}
			return null;
		}
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ControlHost;
		}
		internal override string GetTextLabel()
		{
			// The label shown for this item is always the hosted control's current text.
			return this.Control.Text;
		}
		#endregion

		//----------------------------------------
		#region ** serialization
		/// <summary>
		/// Gets name of node where control host properties are saved, can return null
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual string ControlHostNodeName
		{
			// An empty name turns Save into a no-op. Only a subclass that returns a non-empty node
			// name has its properties written.
			get { return string.Empty; }
		}

		/// <summary>
		/// Loads control host properties from node.
		/// </summary>
		protected virtual void LoadControlHostProperties(XmlNode node)
		{
			// The tag is restored only when the attribute is non-empty. A missing attribute leaves
			// any existing Tag in place.
			string s = XmlUtil.Read(node, "tag", string.Empty);
			if (s.Length > 0)
			{
				this.Tag = s;
			}
			this.ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
			this.Description = XmlUtil.Read(node, "description", string.Empty);
			this.Visible = XmlUtil.Read(node, "visible", true);
			this.Enabled = XmlUtil.Read(node, "enabled", true);
			this.CausesValidation = XmlUtil.Read(node, "causesValidation", true);
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			s = XmlUtil.Read(node, "rightToLeft", string.Empty);
			if (s.Length > 0)
			{
				// Enum.Parse expects the enum member name that Save writes with ToString. An
				// unknown name throws.
				this.RightToLeft = (RightToLeft)Enum.Parse(typeof(RightToLeft), s);
			}
			s = XmlUtil.Read(node, "width", string.Empty);
			if (s.Length > 0)
			{
				// Width and height are read only when present. When absent, the hosted element
				// keeps its automatic size.
				this.Width = int.Parse(s);
			}
			s = XmlUtil.Read(node, "height", string.Empty);
			if (s.Length > 0)
			{
				this.Height = int.Parse(s);
			}
			s = XmlUtil.Read(node, "font", string.Empty);
			if (s.Length > 0)
			{
				// The font is parsed with the invariant culture so that a string saved on one
				// locale reads back the same on another.
				TypeConverter cv = TypeDescriptor.GetConverter(typeof(Font));
				this.Font = (Font)cv.ConvertFromString(null, CultureInfo.InvariantCulture, s);
			}
			s = XmlUtil.Read(node, "foreColor0x", string.Empty);
			if (s.Length > 0)
			{
				// Colors are stored as 8 hex digits of the ARGB value. For example, opaque red is
				// written as FFFF0000. Parsing it with AllowHexSpecifier gives -65536, which
				// FromArgb turns back into the same color.
				this.ForeColor = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
			}
			s = XmlUtil.Read(node, "backColor0x", string.Empty);
			if (s.Length > 0)
			{
				this.BackColor = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
			}
			s = XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
			if (s.Length > 0)
			{
				this.BackgroundImageLayout = (ImageLayout)Enum.Parse(typeof(ImageLayout), s);
			}
			// The background image is always assigned from the node, so an absent image attribute
			// replaces any current image with whatever ReadImage returns for it.
			this.BackgroundImage = XmlUtil.ReadImage(node, "backgroundImage");
		}

		/// <summary>
		/// Saves control host properties to XmlWriter.
		/// </summary>
		protected virtual void SaveControlHostProperties(XmlWriter writer)
		{
			// Only a string Tag is persisted. Other tag objects are dropped on save.
			if (this.Tag is string)
			{
				XmlUtil.Write(writer, "tag", (string)this.Tag, string.Empty);
			}
			XmlUtil.Write(writer, "toolTip", this.ToolTip, string.Empty);
			XmlUtil.Write(writer, "description", this.Description, string.Empty);
			XmlUtil.Write(writer, "visible", this.Visible, true);
			XmlUtil.Write(writer, "enabled", this.Enabled, true);
			XmlUtil.Write(writer, "causesValidation", this.CausesValidation, true);
			XmlUtil.Write(writer, "text", this.Text, string.Empty);
			// These settings are written only when they differ from what the owner control would
			// supply. A load then leaves unwritten values inheriting from the owner.
			if (ShouldSerializeRightToLeft())
			{
				writer.WriteAttributeString("rightToLeft", this.RightToLeft.ToString());
			}
			// A size is written only when it is fixed. An automatic size is left out, and Load
			// then skips it.
			if (!this.HostElement.AutoWidth)
			{
				writer.WriteAttributeString("width", this.Width.ToString());
			}
			if (!this.HostElement.AutoHeight)
			{
				writer.WriteAttributeString("height", this.Height.ToString());
			}
			if (ShouldSerializeFont())
			{
				TypeConverter cv = TypeDescriptor.GetConverter(typeof(Font));
				// The invariant culture must match the one used in LoadControlHostProperties, or
				// the font string may not parse back.
				string fontStr = cv.ConvertToString(null, CultureInfo.InvariantCulture, this.Font);
				writer.WriteAttributeString("font", fontStr);
			}
			if (ShouldSerializeForeColor())
			{
				// "X8" always gives eight digits including alpha. This keeps the value in the form
				// that Load parses as hex.
				writer.WriteAttributeString("foreColor0x", this.ForeColor.ToArgb().ToString("X8"));
			}
			if (ShouldSerializeBackColor())
			{
				writer.WriteAttributeString("backColor0x", this.BackColor.ToArgb().ToString("X8"));
			}
			// Tile is the declared default, so only other layouts are written. Load leaves the
			// layout unchanged when the attribute is missing.
			if (this.BackgroundImageLayout != ImageLayout.Tile)
			{
				writer.WriteAttributeString("backgroundImageLayout", this.BackgroundImageLayout.ToString());
			}
			if (this.BackgroundImage != null)
			{
				XmlUtil.WriteImage(writer, "backgroundImage", this.BackgroundImage);
			}
		}

		/// <summary>
		/// The ribbon control argument is not used; all settings come from the node's attributes.
		/// </summary>
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			this.LoadControlHostProperties(node);
		}

		/// <summary>
		/// The element wraps the id and the properties. Load reads the properties from the node it
		/// is given, so that node must be this element.
		/// </summary>
		internal override void Save(XmlWriter writer)
		{
			string s = this.ControlHostNodeName;
			if (!string.IsNullOrEmpty(s))
			{
				writer.WriteStartElement(s);
				XmlUtil.Write(writer, "id", this.Name, string.Empty);
				this.SaveControlHostProperties(writer);
				writer.WriteEndElement();
			}
		}
		#endregion

		//----------------------------------------
		#region ** object model
		/// <summary>
		/// Gets the <see cref="System.Windows.Forms.Control"/> managed by this instance of
		/// <see cref="RibbonControlHost"/> class.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Control
		{
			get { return this.XRibbonControlHost.Control; }
		}

		/// <summary>
		/// Gets or sets the height of the hosted control.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonControlHost.Height", "Gets or sets the height of the hosted control.")]
		[DefaultValue(-1)]
		public int Height
		{
            // -1 stands for automatic height. A fixed height is stored scaled and returned
            // unscaled, so callers always see unscaled values.
            get { return this.HostElement.AutoHeight ? -1 : Util.Unscale(this.HostElement.Height); }
            set
            {
                // Only positive values are scaled. Zero and negative values, including -1 for
                // automatic, are passed to the host element as they are.
                if (value > 0)
                    value = Util.Scale(value);
                this.HostElement.Height = value;
            }
		}

		/// <summary>
		/// Gets or sets the width of the hosted control.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonControlHost.Width", "Gets or sets the width of the hosted control.")]
		[DefaultValue(-1)]
		public int Width
		{
            // -1 stands for automatic width. A fixed width is stored scaled and returned unscaled.
            get { return this.HostElement.AutoWidth ? -1 : Util.Unscale(this.HostElement.Width); }
            set
            {
                // Only positive values are scaled. Zero and negative values, including -1 for
                // automatic, go through unchanged.
                if (value > 0)
                    value = Util.Scale(value);
                this.HostElement.Width = value;
            }
        }

        /// <summary>
        /// The background color of the hosted control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonControlHost.BackColor", "The background color of the hosted control.")]
        public virtual Color BackColor
        {
            get { return this.Control.BackColor; }
            set { this.Control.BackColor = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="BackColor"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// true if the property value has been set to a non-default value; otherwise, false.
        /// </returns>
        protected virtual bool ShouldSerializeBackColor()
        {
            Control owner = this.OwnerControl;
            // Back color is an ambient property in Windows Forms. It counts as set only when it
            // differs from the owner control's color, or from the system default when there is no
            // owner.
            return !this.BackColor.Equals(owner != null ? owner.BackColor : Control.DefaultBackColor);
        }
        /// <summary>
        /// Resets the <see cref="BackColor"/> property to its default value.
        /// </summary>
        protected virtual void ResetBackColor()
        {
            // Resetting clears the control's own value, so it goes back to following its parent.
            this.Control.ResetBackColor();
        }

        /// <summary>
        /// The background image used for the hosted control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonControlHost.BackgroundImage", "The background image used for the hosted control.")]
        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image BackgroundImage
        {
            get { return this.Control.BackgroundImage; }
            set { this.Control.BackgroundImage = value; }
        }

        /// <summary>
        /// The background image layout used for the hosted control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonControlHost.BackgroundImageLayout", "The background image layout used for the hosted control.")]
        [DefaultValue(ImageLayout.Tile)]
        [Localizable(true)]
        public virtual ImageLayout BackgroundImageLayout
        {
            get { return this.Control.BackgroundImageLayout; }
            set { this.Control.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// The foreground color of the hosted control, which is used to display text.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonControlHost.ForeColor", "The foreground color of the hosted control, which is used to display text.")]
        public virtual Color ForeColor
        {
            get { return this.Control.ForeColor; }
            set { this.Control.ForeColor = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the <see cref="ForeColor"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// true if the property value has been set to a non-default value; otherwise, false.
        /// </returns>
        protected virtual bool ShouldSerializeForeColor()
        {
            Control owner = this.OwnerControl;
            // The same ambient rule as for BackColor applies here, with the owner's fore color as
            // the reference.
            return !this.ForeColor.Equals(owner != null ? owner.ForeColor : Control.DefaultForeColor);
        }
        /// <summary>
        /// Resets the <see cref="ForeColor"/> property to its default value.
        /// </summary>
        protected virtual void ResetForeColor()
        {
            this.Control.ResetForeColor();
        }

        /// <summary>
        /// Indicates whether the hosted control raises validation events.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.CausesValidation", "Indicates whether the hosted control raises validation events.")]
        [DefaultValue(true)]
        public bool CausesValidation
        {
            get { return this.Control.CausesValidation; }
            set { this.Control.CausesValidation = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the hosted control can receive focus.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanFocus
        {
            get { return this.Control.CanFocus; }
        }

        /// <summary>
        /// Gets a value indicating whether the control hosed can be selected.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanSelect
        {
            get { return this.Control.CanSelect; }
        }

		/// <summary>
		/// Gets a value indicating whether the hosted control ia currently focused.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Focused
		{
			get { return this.Control.Focused; }
		}

		/// <summary>
        /// The font used to display text in the hosted control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonControlHost.Font", "The font used to display text in the hosted control.")]
		public virtual Font Font
		{
			get { return this.Control.Font; }
			set { this.Control.Font = value; }
		}
		/// <summary>
		/// Gets a value indicating whether the <see cref="Font"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// true if the property value has been set to a non-default value; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeFont()
		{
			Control owner = this.OwnerControl;
			// The same ambient rule applies here, with the owner's font or Control.DefaultFont as
			// the reference.
			return !this.Font.Equals(owner != null ? owner.Font : Control.DefaultFont);
		}
		/// <summary>
		/// Resets the <see cref="Font"/> property to its default value.
		/// </summary>
		protected virtual void ResetFont()
		{
			this.Control.ResetFont();
		}

		/// <summary>
        /// Indicates whether the hosted control should draw right-to-left for RTL languages.
        /// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonControlHost.RightToLeft", "Indicates whether the hosted control should draw right-to-left for RTL languages.")]
		public virtual RightToLeft RightToLeft
		{
			get { return this.Control.RightToLeft; }
			set { this.Control.RightToLeft = value; }
		}
		/// <summary>
		/// Gets a value indicating whether the <see cref="RightToLeft"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// true if the property value has been set to a non-default value; otherwise, false.
		/// </returns>
		protected virtual bool ShouldSerializeRightToLeft()
		{
			Control owner = this.OwnerControl;
			// Without an owner, RightToLeft.No is treated as the default.
			return !this.RightToLeft.Equals(owner != null ? owner.RightToLeft : RightToLeft.No);
		}
		/// <summary>
		/// Resets the <see cref="RightToLeft"/> property to its default value.
		/// </summary>
		protected virtual void ResetRightToLeft()
		{
			this.Control.ResetRightToLeft();
		}

		/// <summary>
		/// Gets or sets the text associated with the hosted control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonControlHost.Text", "Gets or sets the text associated with the hosted control.")]
		[DefaultValue("")]
		[Localizable(true)]
		public virtual string Text
		{
			get { return this.Control.Text; }
			set { this.Control.Text = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating if this <see cref="RibbonItem" /> can be shown in
        /// drop down part of the More button when ribbon is simplified.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        public bool ShowInMore
        {
            get { return this.XRibbonControlHost.ShowInMore; }
            set { this.XRibbonControlHost.ShowInMore = value; }
        }
		#endregion

		//----------------------------------------
		#region ** hide base properties
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			// This item fits every group sizing. The setter ignores assignments so the value can
			// never change.
			get { return SupportedGroupSizing.Any; }
			set { }
		}
		#endregion

		//----------------------------------------
		#region ** exposed methods
		/// <summary>
		/// Gives the hosted control input focus.
		/// </summary>
		public bool Focus()
		{
			// This returns the hosted control's own result, which is false when it cannot take
			// focus.
			return this.Control.Focus();
		}
		#endregion

		//----------------------------------------
		#region ** events
		#region OnSubscribeControlEvents
		protected virtual void OnSubscribeControlEvents(Control control)
		{
			// All of these handlers check IsDisposed, except the mouse enter and leave handlers,
			// so a disposed item raises none of its own events.
			control.Click += new EventHandler(HandleClick);
			control.BackColorChanged += new EventHandler(HandleBackColorChanged);
			control.DoubleClick += new EventHandler(HandleDoubleClick);
			control.DragDrop += new DragEventHandler(HandleDragDrop);
			control.DragEnter += new DragEventHandler(HandleDragEnter);
			control.DragLeave += new EventHandler(HandleDragLeave);
			control.DragOver += new DragEventHandler(HandleDragOver);
			control.Enter += new EventHandler(HandleEnter);
			control.EnabledChanged += new EventHandler(HandleEnabledChanged);
			control.ForeColorChanged += new EventHandler(HandleForeColorChanged);
			control.GiveFeedback += new GiveFeedbackEventHandler(HandleGiveFeedback);
			control.GotFocus += new EventHandler(HandleGotFocus);
			control.Leave += new EventHandler(HandleLeave);
			control.LostFocus += new EventHandler(HandleLostFocus);
			control.KeyDown += new KeyEventHandler(HandleKeyDown);
			control.KeyPress += new KeyPressEventHandler(HandleKeyPress);
			control.KeyUp += new KeyEventHandler(HandleKeyUp);
			control.MouseDown += new MouseEventHandler(HandleMouseDown);
			control.MouseEnter += new EventHandler(HandleMouseEnter);
			control.MouseHover += new EventHandler(HandleMouseHover);
			control.MouseLeave += new EventHandler(HandleMouseLeave);
			control.MouseMove += new MouseEventHandler(HandleMouseMove);
			control.MouseUp += new MouseEventHandler(HandleMouseUp);
			control.Paint += new PaintEventHandler(HandlePaint);
			control.QueryContinueDrag += new QueryContinueDragEventHandler(HandleQueryContinueDrag);
			control.Resize += new EventHandler(HandleResize);
			control.RightToLeftChanged +=new EventHandler(HandleRightToLeftChanged);
			control.TextChanged +=new EventHandler(HandleTextChanged);
			control.VisibleChanged +=new EventHandler(HandleVisibleChanged);
			control.Validating +=new System.ComponentModel.CancelEventHandler(HandleValidating);
			control.Validated += new EventHandler(HandleValidated);
		}
		/// <summary>
		/// Removal works with new delegate instances because delegates with the same target and
		/// method compare equal. This list must mirror the subscribe list exactly.
		/// </summary>
		protected virtual void OnUnsubscribeControlEvents(Control control)
		{
			control.Click -= new EventHandler(HandleClick);
			control.BackColorChanged -= new EventHandler(HandleBackColorChanged);
			control.DoubleClick -= new EventHandler(HandleDoubleClick);
			control.DragDrop -= new DragEventHandler(HandleDragDrop);
			control.DragEnter -= new DragEventHandler(HandleDragEnter);
			control.DragLeave -= new EventHandler(HandleDragLeave);
			control.DragOver -= new DragEventHandler(HandleDragOver);
			control.Enter -= new EventHandler(HandleEnter);
			control.EnabledChanged -= new EventHandler(HandleEnabledChanged);
			control.ForeColorChanged -= new EventHandler(HandleForeColorChanged);
			control.GiveFeedback -= new GiveFeedbackEventHandler(HandleGiveFeedback);
			control.GotFocus -= new EventHandler(HandleGotFocus);
			control.Leave -= new EventHandler(HandleLeave);
			control.LostFocus -= new EventHandler(HandleLostFocus);
			control.KeyDown -= new KeyEventHandler(HandleKeyDown);
			control.KeyPress -= new KeyPressEventHandler(HandleKeyPress);
			control.KeyUp -= new KeyEventHandler(HandleKeyUp);
			control.MouseDown -= new MouseEventHandler(HandleMouseDown);
			control.MouseEnter -= new EventHandler(HandleMouseEnter);
			control.MouseHover -= new EventHandler(HandleMouseHover);
			control.MouseLeave -= new EventHandler(HandleMouseLeave);
			control.MouseMove -= new MouseEventHandler(HandleMouseMove);
			control.MouseUp -= new MouseEventHandler(HandleMouseUp);
			control.Paint -= new PaintEventHandler(HandlePaint);
			control.QueryContinueDrag -= new QueryContinueDragEventHandler(HandleQueryContinueDrag);
			control.Resize -= new EventHandler(HandleResize);
			control.RightToLeftChanged -= new EventHandler(HandleRightToLeftChanged);
			control.TextChanged -= new EventHandler(HandleTextChanged);
			control.VisibleChanged -= new EventHandler(HandleVisibleChanged);
			control.Validating -= new System.ComponentModel.CancelEventHandler(HandleValidating);
			control.Validated -= new EventHandler(HandleValidated);
		}
		#endregion

		/// <summary>
		/// Fires to validate the contents of the hosted control before it loses focus.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.Validating", "Fires to validate the contents of the hosted control before it loses focus.")]
        public event CancelEventHandler Validating;
		/// <summary>
		/// The same CancelEventArgs is passed on, so a listener that sets Cancel cancels the hosted
		/// control's validation.
		/// </summary>
		protected virtual void OnValidating(CancelEventArgs e)
		{
            // Every On method raises its event with this item as the sender, not the hosted
            // control. Listeners therefore never get the control from the sender argument.
            if (Validating != null)
                Validating(this, e);
		}

		/// <summary>
		/// Fires after the contents of the hosted control have been validated.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.Validated", "Fires after the contents of the hosted control have been validated.")]
        public event EventHandler Validated;
		protected virtual void OnValidated(EventArgs e)
		{
            if (Validated != null)
                Validated(this, e);
		}

		/// <summary>
		/// Fires when a key is pressed while the hosted control has focus.
		/// </summary>
        [C1Category("Key")]
        [C1Description("RibbonControlHost.KeyDown", "Fires when a key is pressed while the hosted control has focus.")]
        public event KeyEventHandler KeyDown;
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
            if (KeyDown != null)
                KeyDown(this, e);
		}

		/// <summary>
		/// Fires when a key is pressed while the hosted control has focus.
		/// </summary>
        [C1Category("Key")]
        [C1Description("RibbonControlHost.KeyPress", "Fires when a key is pressed while the hosted control has focus.")]
        public event KeyPressEventHandler KeyPress;
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
            if (KeyPress != null)
                KeyPress(this, e);
		}

		/// <summary>
		/// Fires when a key is released while the hosted control has focus.
		/// </summary>
        [C1Category("Key")]
        [C1Description("RibbonControlHost.KeyUp", "Fires when a key is released while the hosted control has focus.")]
        public event KeyEventHandler KeyUp;
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
            if (KeyUp != null)
                KeyUp(this, e);
		}
		/// <summary>
		/// Fires when the hosted control receives the focus.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.GotFocus", "Fires when the hosted control receives the focus.")]
        public event EventHandler GotFocus;
		protected virtual void OnGotFocus(EventArgs e)
		{
            if (GotFocus != null)
                GotFocus(this, e);
		}

		/// <summary>
		/// Occurs when the hosted control loses the focus.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.LostFocus", "Fires when the hosted control loses the focus.")]
        public event EventHandler LostFocus;
		protected virtual void OnLostFocus(EventArgs e)
		{
            if (LostFocus != null)
                LostFocus(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is clicked.
		/// </summary>
        [C1Category("Action")]
        [C1Description("RibbonControlHost.Click", "Fires when the hosted control is clicked.")]
        public event EventHandler Click;
		protected virtual void OnClick(EventArgs e)
		{
            if (Click != null)
                Click(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is double-clicked.
		/// </summary>
        [C1Category("Action")]
        [C1Description("RibbonControlHost.DoubleClick", "Fires when the hosted control is double-clicked.")]
        public event EventHandler DoubleClick;
		protected virtual void OnDoubleClick(EventArgs e)
		{
            if (DoubleClick != null)
                DoubleClick(this, e);
		}

		/// <summary>
		/// Occurs when the value of the Text property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.TextChanged", "Fires when the value of the Text property changes.")]
        public event EventHandler TextChanged;
		protected virtual void OnTextChanged(EventArgs e)
		{
            if (TextChanged != null)
                TextChanged(this, e);
		}

		/// <summary>
		/// Fires when the user presses a mouse button on the hosted control.
		/// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonControlHost.MouseDown", "Fires when the user presses a mouse button on the hosted control.")]
        public event MouseEventHandler MouseDown;
		protected virtual void OnMouseDown(MouseEventArgs e)
		{
            if (MouseDown != null)
                MouseDown(this, e);
		}

		/// <summary>
		/// Fires when the user moves the mouse over the hosted control.
		/// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonControlHost.MouseMove", "Fires when the user moves the mouse over the hosted control.")]
        public event MouseEventHandler MouseMove;
		protected virtual void OnMouseMove(MouseEventArgs e)
		{
            if (MouseMove != null)
                MouseMove(this, e);
		}

		/// <summary>
		/// Fires when the user releases a mouse button over the hosted control.
		/// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonControlHost.MouseUp", "Fires when the user releases a mouse button over the hosted control.")]
        public event MouseEventHandler MouseUp;
		protected virtual void OnMouseUp(MouseEventArgs e)
		{
            if (MouseUp != null)
                MouseUp(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is resized.
		/// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonControlHost.Resize", "Fires when the hosted control is resized.")]
        public event EventHandler Resize;
		protected virtual void OnResize(EventArgs e)
		{
            if (Resize != null)
                Resize(this, e);
		}

		/// <summary>
		/// Occurs when the value of the BackColor property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.BackColorChanged", "Fires when the value of the BackColor property changes.")]
        public event EventHandler BackColorChanged;
		protected virtual void OnBackColorChanged(EventArgs e)
		{
            if (BackColorChanged != null)
                BackColorChanged(this, e);
		}

		/// <summary>
		/// Occurs when the value of the ForeColor property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.ForeColorChanged", "Fires when the value of the ForeColor property changes.")]
        public event EventHandler ForeColorChanged;
		protected virtual void OnForeColorChanged(EventArgs e)
		{
            if (ForeColorChanged != null)
                ForeColorChanged(this, e);
		}

		/// <summary>
		/// Occurs when the value of the RightToLeft property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.RightToLeftChanged", "Fires when the value of the RightToLeft property changes.")]
        public event EventHandler RightToLeftChanged;
		protected virtual void OnRightToLeftChanged(EventArgs e)
		{
            if (RightToLeftChanged != null)
                RightToLeftChanged(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is entered.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.Enter", "Fires when the hosted control is entered.")]
        public event EventHandler Enter;
		protected virtual void OnEnter(EventArgs e)
		{
            if (Enter != null)
                Enter(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is left.
		/// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonControlHost.Leave", "Fires when the input focus leaves the hosted control.")]
        public event EventHandler Leave;
		protected virtual void OnLeave(EventArgs e)
		{
            if (Leave != null)
                Leave(this, e);
		}

		/// <summary>
		/// Fires when the mouse pointer hovers over the hosted control.
		/// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonControlHost.MouseHover", "Fires when the mouse pointer hovers over the hosted control.")]
        public event EventHandler MouseHover;
		protected virtual void OnMouseHover(EventArgs e)
		{
            if (MouseHover != null)
                MouseHover(this, e);
		}

		/// <summary>
		/// Fires when the hosted control is redrawn.
		/// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonControlHost.Paint", "Fires when the hosted control is redrawn.")]
        public event PaintEventHandler Paint;
		protected virtual void OnPaint(PaintEventArgs e)
		{
            if (Paint != null)
                Paint(this, e);
		}

		/// <summary>
		/// Occurs when the value of the Visible property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.VisibleChanged", "Fires when the value of the Visible property changes.")]
        public event EventHandler VisibleChanged;
		protected virtual void OnVisibleChanged(EventArgs e)
		{
            if (VisibleChanged != null)
                VisibleChanged(this, e);
		}

		/// <summary>
		/// Occurs when the value of the Enabled property changes.
		/// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonControlHost.EnabledChanged", "Fires when the value of the Enabled property changes.")]
        public event EventHandler EnabledChanged;
		protected virtual void OnEnabledChanged(EventArgs e)
		{
            if (EnabledChanged != null)
                EnabledChanged(this, e);
		}

		/// <summary>
		/// Fires when the user drags an item and the user releases the mouse button, indicating that the item should be dropped into the hosted control.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.DragDrop", "Fires when the user drags an item and the user releases the mouse button, indicating that the item should be dropped into the hosted control.")]
        public event DragEventHandler DragDrop;
		protected virtual void OnDragDrop(DragEventArgs e)
		{
            if (DragDrop != null)
                DragDrop(this, e);
		}

		/// <summary>
		/// Fires when the user drags an item into the client area of the hosted control.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.DragEnter", "Fires when the user drags an item into the client area of the hosted control.")]
        public event DragEventHandler DragEnter;
		protected virtual void OnDragEnter(DragEventArgs e)
		{
            if (DragEnter != null)
                DragEnter(this, e);
		}

		/// <summary>
		/// Fires when the user drags an item and the mouse pointer is no longer over the client area of the hosted control.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.DragLeave", "Fires when the user drags an item and the mouse pointer is no longer over the client area of the hosted control.")]
        public event EventHandler DragLeave;
		protected virtual void OnDragLeave(EventArgs e)
		{
            if (DragLeave != null)
                DragLeave(this, e);
		}

		/// <summary>
		/// Fires when the user drags an item over the client area of the hosted control.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.DragOver", "Fires when the user drags an item over the client area of the hosted control.")]
        public event DragEventHandler DragOver;
		protected virtual void OnDragOver(DragEventArgs e)
		{
            if (DragOver != null)
                DragOver(this, e);
		}

		/// <summary>
		/// Fires during a drag-and-drop operation and allows the drag source to determine whether the drag-and-drop operation should be canceled.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.QueryContinueDrag", "Fires during a drag-and-drop operation and allows the drag source to determine whether the drag-and-drop operation should be canceled.")]
        public event QueryContinueDragEventHandler QueryContinueDrag;
		protected virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
            if (QueryContinueDrag != null)
                QueryContinueDrag(this, e);
		}

		/// <summary>
		/// Fires during a drag operation.
		/// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("RibbonControlHost.GiveFeedback", "Fires during a drag operation.")]
        public event GiveFeedbackEventHandler GiveFeedback;
		protected virtual void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
            if (GiveFeedback != null)
                GiveFeedback(this, e);
		}

		/// <summary>
		/// The ribbon element click runs only for controls that cannot be selected. A selectable
		/// control, such as a text box, only raises Click.
		/// </summary>
		private void HandleClick(object sender, EventArgs e)
		{
			if (!IsDisposed)
			{
				if (!this.Control.CanSelect)
					XRibbonElement.DoClick();
				OnClick(e);
			}
		}
		private void HandleBackColorChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnBackColorChanged(e);
		}
		private void HandleDoubleClick(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnDoubleClick(e);
		}
		private void HandleDragDrop(object sender, DragEventArgs e)
		{
			if (!IsDisposed)
				OnDragDrop(e);
		}
		private void HandleDragEnter(object sender, DragEventArgs e)
		{
			if (!IsDisposed)
				OnDragEnter(e);
		}
		private void HandleDragLeave(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnDragLeave(e);
		}
		private void HandleDragOver(object sender, DragEventArgs e)
		{
			if (!IsDisposed)
				OnDragOver(e);
		}
		private void HandleEnter(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnEnter(e);
		}
		private void HandleEnabledChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnEnabledChanged(e);
		}
		private void HandleForeColorChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnForeColorChanged(e);
		}
		private void HandleGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			if (!IsDisposed)
				OnGiveFeedback(e);
		}
		private void HandleGotFocus(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnGotFocus(e);
		}
		private void HandleLeave(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnLeave(e);
		}
		private void HandleLostFocus(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnLostFocus(e);
		}
		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			if (!IsDisposed)
				OnKeyDown(e);
		}
		private void HandleKeyPress(object sender, KeyPressEventArgs e)
		{
			if (!IsDisposed)
				OnKeyPress(e);
		}
		private void HandleKeyUp(object sender, KeyEventArgs e)
		{
			if (!IsDisposed)
				OnKeyUp(e);
		}
		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			if (!IsDisposed)
				OnMouseDown(e);
		}
		/// <summary>
		/// Mouse enter and leave go through the base item's raise methods rather than the
		/// forwarding events, and have no IsDisposed check here.
		/// </summary>
		private void HandleMouseEnter(object sender, EventArgs e)
		{
			RaiseMouseEnter();
		}
		private void HandleMouseHover(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnMouseHover(e);
		}
		private void HandleMouseLeave(object sender, EventArgs e)
		{
			RaiseMouseLeave();
		}
		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			if (!IsDisposed)
				OnMouseMove(e);
		}
		private void HandleMouseUp(object sender, MouseEventArgs e)
		{
			if (!IsDisposed)
				OnMouseUp(e);
		}
		private void HandlePaint(object sender, PaintEventArgs e)
		{
			if (!IsDisposed)
				OnPaint(e);
		}
		private void HandleQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			if (!IsDisposed)
				OnQueryContinueDrag(e);
		}
		private void HandleResize(object sender, EventArgs e)
		{
			// The host element is resized first, with -1, so that Resize listeners see the updated
			// layout.
			if (!IsDisposed)
				this.XRibbonControlHost.UpdateSize(-1);
			// IsDisposed is checked again so that Resize is not raised if the item became disposed
			// during the size update.
			if (!IsDisposed)
				OnResize(e);
		}
		private void HandleRightToLeftChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnRightToLeftChanged(e);
		}
		private void HandleTextChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnTextChanged(e);
		}
		private void HandleVisibleChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnVisibleChanged(e);
		}
		private void HandleValidating(object sender, CancelEventArgs e)
		{
			if (!IsDisposed)
				OnValidating(e);
		}
		private void HandleValidated(object sender, EventArgs e)
		{
			if (!IsDisposed)
				OnValidated(e);
		}
		#endregion

		//----------------------------------------
		#region ** internal
		internal void RaiseOnSubscribeControlEvents(Control control)
		{
			OnSubscribeControlEvents(control);
		}
		internal void RaiseOnUnsubscribeControlEvents(Control control)
		{
			OnUnsubscribeControlEvents(control);
		}
		#endregion

		//----------------------------------------
		#region ** private
		internal XRibbonControlHost XRibbonControlHost
		{
			// This is null if XRibbonElement is not an XRibbonControlHost; CreateElement always
			// creates that type.
			get { return this.XRibbonElement as XRibbonControlHost; }
		}
		private C1.Framework.ControlHostElement HostElement
		{
			// Width and Height read and write their sizes and automatic flags through this
			// element.
			get { return this.XRibbonControlHost.ControlHostElement; }
		}
		#endregion
	}
}
