using C1.Util;
using C1.Util.Licensing;
using C1.Win.SuperTooltip;
using C1.Win.SuperTooltip.Localization;
using C1.Win.Themes;
using C1.Win.Themes.Shared;
using System;
using System.Collections;
using C1.Win;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents a component that provides user interface for indicating that a control
	/// on form has an error associated with it.
	/// </summary>
	[ToolboxBitmap(typeof(C1SuperErrorProvider), "C1SuperErrorProvider.png")]
	[ProvideProperty("Error", typeof(Control))]
	[ProvideProperty("IconAlignment", typeof(Control))]
	[ProvideProperty("IconPadding", typeof(Control))]
	[ComplexBindingProperties("DataSource", "DataMember")]
	[Designer("C1.Win.Design.C1ComponentDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
	[ToolboxItem(true)]
	[ToolboxItemFilter("System.Windows.Forms")]
	[C1.Win.SuperTooltip.Localization.C1Description("EP.C1SuperErrorProvider", "Represents a component that provides user interface for indicating that a control on form has an error associated with it.")]
	public partial class C1SuperErrorProvider : Component, IExtenderProvider, ISupportInitialize, IC1ThemeControl, ISuperErrorProvider
	{
		#region Default icon

		/// <summary>
		/// Each thread gets its own cached icon, so the lock below only guards against re-entry on
		/// the same thread.
		/// </summary>
		[ThreadStatic]
		private static Icon _defaultIcon;

		private static Icon DefaultIcon
		{
			get
			{
				if (_defaultIcon == null)
				{
					lock (typeof(C1SuperErrorProvider))
					{
						if (_defaultIcon == null)
						{
							_defaultIcon = new Icon(typeof(C1SuperErrorProvider), "Error.ico");
						}
					}
				}
				return _defaultIcon;
			}
		}

		#endregion

		#region Constructors/destructor

		/// <summary>
		/// Creates an instance of component.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public C1SuperErrorProvider()
		{
			// License validation is skipped when the caller is signed with the same key as this
			// assembly.
			if (!Utils.SameSignature(Assembly.GetCallingAssembly()))
				ProviderInfo.Validate(typeof(C1SuperErrorProvider), this);

			_items = new ArrayList();
			_blinkCount = DefaultBlinkCount;
			_blinkRate = DefaultBlinkRate;
			_blinkStyle = ErrorBlinkStyle.BlinkIfDifferentError;
			_icon = DefaultIcon;
			// The bitmap is owned by this instance and is released in Dispose. The shared icon is
			// never disposed here.
			_iconImage = _icon.ToBitmap();
		}

		/// <summary>
		/// Creates an instance of component and adds it to the specified container.
		/// </summary>
		public C1SuperErrorProvider(IContainer container)
			: this()
		{
			container.Add(this);
		}

		/// <summary>
		/// Creates an instance of component associated with specified data-bound controls.
		/// </summary>
		public C1SuperErrorProvider(ContainerControl parentControl)
			: this()
		{
			// Subscribing here lets the error manager be rebuilt whenever the form's
			// BindingContext is replaced.
			_parentControl = parentControl;
			parentControl.BindingContextChanged += new EventHandler(this.ParentControl_BindingContextChanged);
		}


		/// <summary>
		/// Releases the unmanaged resources used by C1SuperErrorProvider and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}

				// Clear runs before the error manager's events are unwired. It stops blinking and
				// removes every icon window, so no tick or binding event can reach a disposed
				// item.
				this.Clear();
				UnwireEvents(_errorManager);
				_iconImage.Dispose();
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Change theme of the control 
		/// </summary>
		/// <param name="newTheme">The new theme.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]  // IC1ThemeControl
		public void ThemeChanged(object newTheme)
		{
			// A null theme leaves the current images unchanged. A theme that lacks one of the keys
			// sets that image to null, and the icon is used instead.
			if (newTheme == null)
				return;

			C1ThemeProxy theme = new C1ThemeProxy(newTheme);
			System.Drawing.Image newImage = theme.GetImage("C1SuperTooltip\\C1SuperErrorProvider\\Image", null);
			System.Drawing.Image newImageHot = theme.GetImage("C1SuperTooltip\\C1SuperErrorProvider\\ImageHot", null);

			this.Image = newImage;
			this.ImageHot = newImageHot;
		}
		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			// If the data source is not yet initialized, error binding is deferred until it raises
			// Initialized.
			ISupportInitializeNotification notification =
				_dataSource as ISupportInitializeNotification;

			if (notification != null && !notification.IsInitialized)
			{
				notification.Initialized += new EventHandler(this.DataSource_Initialized);
			}
			else
			{
				this.EndInitCore();
			}
		}

		#endregion

		#region IExtenderProvider

		bool IExtenderProvider.CanExtend(object extendee)
		{
			// Forms and tool strips are excluded because the icon window is placed inside the
			// extendee's parent.
			return
				extendee is Control &&
				!(extendee is Form) &&
				!(extendee is ToolStrip);
		}

		/// <summary>
		/// Returns the error description string for the specified control. 
		/// </summary>
		/// <param name="control">Control, which error description should be returned.</param>
		/// <returns>An error description string, if any; otherwise, an empty string.</returns>
		[Localizable(true)]
		[DefaultValue("")]
		public string GetError(Control control)
		{
			ControlItem item = this.GetControlItem(control);
			if (item != null)
				return item.Error;
			else
				return string.Empty;
		}

		/// <summary>
		/// Sets the error description string for the specified control. 
		/// </summary>
		/// <param name="control">Control, for which error description should be set to specified value.</param>
		/// <param name="value">An error description string.</param>
		public void SetError(Control control, string value)
		{
			// Setting an error creates the item on first use. An empty error keeps the item but
			// removes its window.
			this.EnsureControlItem(control).Error = value;
		}

		/// <summary>
		/// Returns the alignment of the error icon next to the specified control.
		/// </summary>
		/// <param name="control">Control, which error icon alignment should be returned.</param>
		/// <returns>The value of <see cref="ErrorIconAlignment"/> defining the alignment of icon.</returns>
		[Localizable(true)]
		[DefaultValue(ErrorIconAlignment.MiddleRight)]
		public ErrorIconAlignment GetIconAlignment(Control control)
		{
			ControlItem item = this.GetControlItem(control);
			if (item != null)
				return item.IconAlignment;
			else
				return ErrorIconAlignment.MiddleRight;
		}

		/// <summary>
		/// Sets the alignment of the error icon next to the specified control.
		/// </summary>
		/// <param name="control">Control, for which error icon alignment should be set to specified value.</param>
		/// <param name="value">The value of <see cref="ErrorIconAlignment"/> defining the alignment of icon.</param>
		public void SetIconAlignment(Control control, ErrorIconAlignment value)
		{
			this.EnsureControlItem(control).IconAlignment = value;
		}

		/// <summary>
		/// Returns a padding around the error icon image for the specified control.
		/// </summary>
		/// <param name="control">Control, which error icon padding should be returned.</param>
		/// <returns>A padding in pixels between the control and error icon image.</returns>
		[Localizable(true)]
		[DefaultValue(0)]
		public int GetIconPadding(Control control)
		{
			ControlItem item = this.GetControlItem(control);
			if (item != null)
				return item.IconPadding;
			else
				return 0;
		}

		/// <summary>
		/// Sets a padding around the error icon image for the specified control.
		/// </summary>
		/// <param name="control">Control, which error icon padding should be returned.</param>
		/// <param name="padding">A padding in pixels between the control and error icon image.</param>
		public void SetIconPadding(Control control, int padding)
		{
			this.EnsureControlItem(control).IconPadding = padding;
		}

		#endregion
		
		#region Design time support

		/// <summary>
		/// Gets or sets the site of the C1SuperErrorProvider.
		/// </summary>
		/// <remarks>This member overrides Component.Site.</remarks>
		public override ISite Site
		{
			set
			{
				base.Site = value;

				if (value != null)
				{
					IDesignerHost host = value.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null)
					{
						IComponent rootComponent = host.RootComponent;
						if (rootComponent is ContainerControl)
						{
							// At design time the root form becomes the container, so binding can
							// be resolved without setting it by hand.
							this.ContainerControl = (ContainerControl)rootComponent;
						}
					}
				}
			}
		}

		#endregion
		
		#region Public properties

		/// <summary>
		/// Gets or sets the parent control, usually the form, that contains the data-bound controls.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Data")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.ContainerControl", "The parent control, usually the form, that contains the data-bound controls.")]
		[DefaultValue(null)]
		public ContainerControl ContainerControl
		{
			get { return _parentControl; }
			set
			{
				if (_parentControl != value)
				{
					if (_parentControl != null)
					{
						_parentControl.BindingContextChanged -= new EventHandler(this.ParentControl_BindingContextChanged);
					}

					_parentControl = value;

					if (_parentControl != null)
					{
						_parentControl.BindingContextChanged += new EventHandler(this.ParentControl_BindingContextChanged);
					}

					// A forced rebind is needed here because the data source and member are
					// unchanged but the BindingContext that resolves them has changed.
					Set_ErrorManager(
						this.DataSource,
						this.DataMember,
						true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the associated C1SuperTooltip component displaying the error description text.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Appearance")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.ToolTip", "The associated C1SuperTooltip component displaying the error description text.")]
		[TypeConverter(typeof(TooltipConverter))]
		[DefaultValue(null)]
		public C1SuperTooltip ToolTip
		{
			get { return _tooltip; }
			set
			{
				C1SuperTooltip oldValue = _tooltip;
				if (oldValue != value)
				{
					if (oldValue != null)
					{
						oldValue.Popup -= new PopupEventHandler(this.ToolTip_Popup);
					}

					_tooltip = value;

					if (value != null)
					{
						_tooltip.Popup += new PopupEventHandler(ToolTip_Popup);
					}

					// Tooltips that already exist are moved from the old component to the new one.
					// Items without an error or without a window are skipped.
					foreach (ControlItem item in _items)
					{
						if (item.Error.Length > 0 && item.Window != null)
						{
							if (oldValue != null)
								oldValue.SetToolTip(item.Window, null);
							if (value != null)
								value.SetToolTip(item.Window, item.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the source of data to bind errors against.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Data")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.DataSource", "Specifies the source of data to bind errors against.")]
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				// This probes whether the current member exists in the new source. If the lookup
				// throws ArgumentException, the member is reset to empty so that the rebind below
				// binds to the list itself.
				if (_parentControl != null && value != null && !string.IsNullOrEmpty(this._dataMember))
				{
					try
					{
						_errorManager = _parentControl.BindingContext[value, _dataMember];
					}
					catch (ArgumentException)
					{
						this._dataMember = "";
					}
				}

				Set_ErrorManager(value, this.DataMember, false);
			}
		}

		/// <summary>
		/// Gets or sets the sub-list of data from the DataSource to bind errors against.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Data")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.DataMember", "Specifies the sub-list of data from the DataSource to bind errors against.")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		[DefaultValue("")]
		public string DataMember
		{
			get { return this._dataMember; }
			set
			{
				// Null is stored as empty so that the comparison in Set_ErrorManager treats null
				// and "" as the same member.
				if (value == null)
				{
					value = string.Empty;
				}

				Set_ErrorManager(
					this.DataSource,
					value,
					false);
			}
		}

		/// <summary>
		/// Gets or sets the icon used to indicate an error (if <see cref="Image"/> is not specified).
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Appearance")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.Icon", "The icon used to indicate an error (if Image is not specified).")]
		[Localizable(true)]
		public Icon Icon
		{
			get { return _icon; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (_icon != value)
				{
					// The old bitmap is released before it is replaced. The incoming icon is
					// resampled at 16x16 and the temporary copy is disposed right away.
					_iconImage.Dispose();
					_icon = value;
					Icon icon = new Icon(value, 16, 16);
					_iconImage = icon.ToBitmap();
					icon.Dispose();

					// A custom Image takes precedence over the icon, so the windows only need to
					// repaint when no Image is set.
					if (_image == null)
					{
						this.Update(false);
					}
				}
			}
		}

		/// <summary>
		/// Serializes the icon.
		/// </summary>
		/// <returns>True, if serialized; otherwise, false.</returns>
		protected bool ShouldSerializeIcon()
		{
			// A reference comparison against the per-thread default decides whether the designer
			// writes the icon out.
			return this.Icon != C1SuperErrorProvider.DefaultIcon;
		}

		/// <summary>
		/// Resets the icon.
		/// </summary>
		protected void ResetIcon()
		{
			this.Icon = C1SuperErrorProvider.DefaultIcon;
		}

		/// <summary>
		/// Gets or sets the small image (usually 16x16) used to indicate an error instead of the <see cref="Icon"/>.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Appearance")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.Image", "The small image (usually 16x16) used to indicate an error instead of the Icon.")]
		[Localizable(true)]
		[DefaultValue(null)]
		public Image Image
		{
			get { return this._image; }
			set
			{
				if (_image != value)
				{
					_image = value;
					this.Update(false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the image that appears next to a control when the mouse hovers over the error icon.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Appearance")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.ImageHot", "The image that appears next to a control when the mouse hovers over the error icon.")]
		[Localizable(true)]
		[DefaultValue(null)]
		public Image ImageHot
		{
			get { return this._hotImage; }
			set
			{
				_hotImage = value;
			}
		}

		/// <summary>
		/// Gets or sets a value which indicates whether the error icon should blink in different phase for various controls.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Behavior")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.Antiphased", "Indicates whether the error icon should blink in different phase for various controls.")]
		[DefaultValue(true)]
		public bool Antiphased
		{
			get { return this._antiphased; }
			set { _antiphased = value; }
		}

		/// <summary>
		/// Gets or sets the number of icon blinks when a new error text is set for the control.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Behavior")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.BlinkCount", "The number of icon blinks when a new error text is set for the control.")]
		[DefaultValue(DefaultBlinkCount)]
		public int BlinkCount
		{
			get { return _blinkCount; }
			set
			{
				// The count must be at least 1. CreateWindow turns it into BlinkCount * 2
				// visibility toggles; for example, 5 blinks make 10 phases.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(
						"BlinkCount",
						value,
						C1.Win.SuperTooltip.Localization.DesignStrings.Errors.BadBlinkCount);
				}

				_blinkCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the rate in milliseconds at which the error icon blinks.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Behavior")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.BlinkRate", "The rate in milliseconds at which the error icon blinks.")]
		[DefaultValue(DefaultBlinkRate)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int BlinkRate
		{
			get { return _blinkRate; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(
						"BlinkRate",
						value,
						C1.Win.SuperTooltip.Localization.DesignStrings.Errors.BadBlinkRate);
				}

				if (_blinkRate != value)
				{
					_blinkRate = value;

					// A rate of 0 turns blinking off entirely, and the BlinkStyle getter will
					// report NeverBlink from then on.
					if (_blinkRate == 0)
					{
						BlinkStyle = ErrorBlinkStyle.NeverBlink;
					}
					else
					{
						// A running timer picks up the new interval now. A stopped timer reads
						// _blinkRate when it is next started.
						if (_timer != null && _timer.Enabled)
						{
							_timer.Interval = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the error icon blinks when an error is set.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Behavior")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.BlinkStyle", "Controls whether the error icon blinks when an error is set.")]
		[DefaultValue(ErrorBlinkStyle.BlinkIfDifferentError)]
		public ErrorBlinkStyle BlinkStyle
		{
			get
			{
				// This forces NeverBlink while the rate is 0, whatever style was stored.
				if (_blinkRate == 0)
				{
					return ErrorBlinkStyle.NeverBlink;
				}
				else
				{
					return _blinkStyle;
				}
			}
			set
			{
				ErrorBlinkStyle oldValue = _blinkStyle;
				if (oldValue != value)
				{
					_blinkStyle = value;

					// AlwaysBlink starts the timer even if no error is set. Leaving AlwaysBlink
					// stops it, and StopBlinking repaints every icon as visible.
					if (value == ErrorBlinkStyle.AlwaysBlink)
					{
						_showIcon = true;
						this.StartBlinking();
					}
					else if (oldValue == ErrorBlinkStyle.AlwaysBlink)
					{
						this.StopBlinking();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets any user-defined data associated with the component.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Data")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.Tag", "Used-defined data associated with the component.")]
		[TypeConverter(typeof(StringConverter))]
		[Bindable(true)]
		[Localizable(false)]
		[DefaultValue(null)]
		public object Tag
		{
			get { return _userData; }
			set { _userData = value; }
		}
		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when the error icon is clicked by the mouse.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Action")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.IconClick", "Occurs when the error icon is clicked by the mouse.")]
		public event IconClickEventHandler IconClick;

		/// <summary>
		/// Raises the <see cref="IconClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="IconClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnIconClick(IconClickEventArgs e)
		{
			if (this.IconClick != null)
			{
				this.IconClick(this, e);
			}
		}

		/// <summary>
		/// Occurs when the error icon is clicked two or more times.
		/// </summary>
		[C1.Win.SuperTooltip.Localization.C1Category("Action")]
		[C1.Win.SuperTooltip.Localization.C1Description("EP.IconDoubleClick", "Occurs when the error icon is clicked two or more times.")]
		public event IconClickEventHandler IconDoubleClick;

		/// <summary>
		/// Raises the <see cref="IconDoubleClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="IconClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnIconDoubleClick(IconClickEventArgs e)
		{
			if (this.IconDoubleClick != null)
			{
				this.IconDoubleClick(this, e);
			}
		}
		#endregion

		#region Public implementation

		/// <summary>
		/// Displays the product license information for this component.
		/// </summary>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		/// <summary>
		/// Binds the error manager to the data component that should synchronize data and errors.
		/// </summary>
		/// <param name="newDataSource">New data source.</param>
		/// <param name="newDataMember">New data member.</param>
		public void BindToDataAndErrors(object newDataSource, string newDataMember)
		{
			Set_ErrorManager(
				newDataSource,
				newDataMember,
				false);
		}

		/// <summary>
		/// Forces data validation.
		/// </summary>
		public void UpdateBinding()
		{
			// This re-reads IDataErrorInfo for the current record even when the record has not
			// changed.
			ErrorManager_CurrentChanged(_errorManager, EventArgs.Empty);
		}

		/// <summary>
		/// Removes all error icons and error descriptions.
		/// </summary>
		public void Clear()
		{
			this.StopBlinking();

			foreach (ControlItem item in _items)
				item.Dispose();

			_items.Clear();
		}
		#endregion

		#region Private implementation

		void DataSource_Initialized(object sender, EventArgs e)
		{
			ISupportInitializeNotification notification =
				this.DataSource as ISupportInitializeNotification;

			if (notification != null)
			{
				// The handler is attached only once in EndInit, so it is removed here after the
				// first notification.
				notification.Initialized -= new EventHandler(DataSource_Initialized);
			}

			this.EndInitCore();
		}

		private void ErrorManager_BindingsChanged(object sender, CollectionChangeEventArgs e)
		{
			ErrorManager_CurrentChanged(_errorManager, e);
		}

		private void ErrorManager_BindingComplete(object sender, BindingCompleteEventArgs e)
		{
			Binding b = e.Binding;
			if (b != null)
			{
				if (b.Control != null)
				{
					// A null error text from the binding clears that control's error.
					this.SetError(b.Control, e.ErrorText == null ? string.Empty : e.ErrorText);
				}
			}
		}

		private void ErrorManager_CurrentChanged(object sender, EventArgs e)
		{
			if (_errorManager != null && _errorManager.Count > 0)
			{
				IDataErrorInfo dei = _errorManager.Current as IDataErrorInfo;
				if (dei != null)
				{
					// Resetting the phases means a new record does not keep the leftover blink
					// countdowns of the previous one.
					foreach (ControlItem item in _items)
						item.BlinkPhase = 0;

					BindingsCollection bindings = _errorManager.Bindings;
					int bindingsCount = bindings.Count;

					// Several bindings can target one control, so their messages are joined with
					// CRLF. For example, "A" then "B" gives "A\r\nB". If the first message is
					// empty, only the later one is kept.
					Hashtable errors = new Hashtable(bindingsCount);
					for (int i = 0; i < bindingsCount; i++)
					{
						Binding b = bindings[i];
						Control c = b.Control;
						if (c != null)
						{
							string error = dei[b.BindingMemberInfo.BindingField];
							if (error == null)
								error = "";

							string oldError = "";
							if (errors.Contains(c))
								oldError = (string)errors[c];

							if (oldError.Length != 0)
								error = oldError + "\r\n" + error;

							errors[c] = error;
						}
					}

					foreach (DictionaryEntry entry in errors)
						this.SetError((Control)entry.Key, (string)entry.Value);
				}
			}
		}

		private void ErrorManager_ItemChanged(object sender, ItemChangedEventArgs e)
		{
			BindingsCollection bindings = _errorManager.Bindings;
			int bindingsCount = bindings.Count;

			// An index of -1 with an empty list means the list was reset to nothing, so every
			// bound control's error is cleared.
			if (e.Index == -1 && _errorManager.Count == 0)
			{
				for (int i = 0; i < bindingsCount; i++)
				{
					if (bindings[i].Control != null)
					{
						this.SetError(bindings[i].Control, string.Empty);
					}
				}
			}
			else
			{
				this.ErrorManager_CurrentChanged(sender, e);
			}
		}

		private void ParentControl_BindingContextChanged(object sender, EventArgs e)
		{
			Set_ErrorManager(
				this.DataSource,
				this.DataMember,
				true);
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			if (_timer != null)
			{
				// Outside AlwaysBlink, the timer stops once no item has a countdown left. This
				// tick still repaints, so the final state is drawn.
				if (this.BlinkStyle != ErrorBlinkStyle.AlwaysBlink)
				{
					ArrayList items = _items;
					int count = items.Count;

					bool hasPhase = false;
					for (int i = 0; i < count; i++)
					{
						if (((ControlItem)items[i]).BlinkPhase > 0)
						{
							hasPhase = true;
							break;
						}
					}

					if (!hasPhase)
					{
						_timer.Stop();
					}
				}

				this.Update(true);

				// The flip comes after Update, so AlwaysBlink windows alternate their visibility
				// on each tick.
				_showIcon = !_showIcon;
			}
		}

		private void ToolTip_Popup(object sender, PopupEventArgs e)
		{
			Control c = e.Control;
			foreach (ControlItem item in _items)
			{
				if (item.Window == c)
				{
					// Once the tooltip has been shown, the icon stops its BlinkIfDifferentError
					// countdown on the next update.
					item.ToolTipShown = true;
					return;
				}
			}
		}
		#endregion        
	}
}
