using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using C1.Framework;
using C1.Util.Licensing;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;
using C1.Win.SuperTooltip;
using C1.Win.Themes;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a common status bar typically used with the <see cref="C1Ribbon"/> control.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(true)]
	[Designer("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
	[ToolboxBitmap(typeof(C1StatusBar), "C1StatusBar.png")]
	[C1Description("C1StatusBar", "Used with C1Ribbon control to display various types of status information.")]
	public class C1StatusBar : XView, IC1StatusBar, IRibbonControl, IRibbonItem, ISupportInitialize, C1.Win.Themes.Shared.IC1ThemeControl
	{
		#region Members

		private const int WM_SETREDRAW = 0x000B;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int HTTRANSPARENT = -1;
		private const int HTBOTTOMLEFT = 16;
		private const int HTBOTTOMRIGHT = 17;

		private bool _needUpdateState;
		private bool _sizingGripVisible;

		private bool _needUpdateLayout;

		private bool _needReapplyTheme;

		private bool _initializing;
		private bool _initialized;
		private IC1RibbonForm _ribbonForm;
		private Control _parentControl;
		private RibbonStyle _ribbonStyle;
		private ImageList _smallImageList;
		private ImageList _largeImageList;
		private int _rightPaneWidth;
		private List<SharedItem> _shortcutItems = new List<SharedItem>();
		private List<Keys> _shortcutKeys = new List<Keys>();
		private Control _previousFocus;
		private IEnumerator<IMnemonicElement> _lastMnemonicElementEnumerator;
		private char _lastMnemonicChar;
		private int _updating;

		#endregion

		#region ctor

		/// <summary>
		/// Creates an instance of the <see cref="C1StatusBar"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public C1StatusBar()
			: base()
		{
			if (!RibbonUtil.CheckKnownSignatures(Assembly.GetCallingAssembly()))
				ProviderInfo.Validate(typeof(C1StatusBar), this);

			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.Opaque, true);

			_initializing = true;
			StyleSetNeedsRefresh = true;
			ShowDropDownsOnTop = true;
			_sizingGripVisible = true;
			ScrollBars = ScrollBars.None;
			base.BorderStyle = BorderStyle.None;
			base.AutoSizeElement = AutoSizeElement.Width;
			base.AutoSize = true;
			base.Dock = DockStyle.Bottom;
			Size = new Size(100, Util.Scale(23));
			base.TabStop = false;
			TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

			ShowToolTips = true;
			ToolTipSettings = new ToolTipSettings(InnerTooltip, Font);
			InnerTooltip.LinkClicked += ToolTip_LinkClicked;

			XStatusBar = new XStatusBar(this);
			Element = XStatusBar;

			LeftPaneItems = new RibbonItemCollection(this, ItemListType.Items);
			RightPaneItems = new RibbonItemCollection(this, ItemListType.RightPaneItems);
			_rightPaneWidth = -1;

			_initializing = false;
		}

		#endregion

		#region overrides

		/// <summary>
		/// This method resubscribes method ToolTip_LinkClicked to the LinkClick event of 
		/// new tooltip object.
		/// </summary>
		/// <param name="oldTooltip"><see cref="C1.Win.SuperTooltip.C1SuperTooltip"/> object.</param>
		/// <param name="newTooltip"><see cref="C1.Win.SuperTooltip.C1SuperTooltip"/> object.</param>
		protected override void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
		{
			oldTooltip.LinkClicked -= ToolTip_LinkClicked;
			newTooltip.LinkClicked += ToolTip_LinkClicked;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if dispose has been called directly - not from the finalizer.</param>
		protected override void Dispose(bool disposing)
		{
			// The update counter is set very high so that any EndUpdate calls arriving during or
			// after dispose can never bring it back to zero and start repainting or relayout.
			_updating = 1000000;
			if (!IsDisposed)
			{
				// Setting _initializing during teardown reports the control as initializing while
				// items are cleared and disposed.
				_initializing = true;
				if (disposing)
				{
					LeftPaneItems.ClearAndDisposeItemsDirect();
					RightPaneItems.ClearAndDisposeItemsDirect();
					DetachRibbonStyle();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ISupportInitialize

		/// <summary>
		/// BeginInit and EndInit bracket a designer or code initialization block. The update
		/// counter keeps the control from repainting, and _initializing reports the init state to
		/// the items, until EndInit finishes.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			BeginUpdate();
			_initializing = true;
		}

		/// <summary>
		/// Designer floatie owners are added for the left pane (false) and the right pane (true).
		/// _initializing is cleared before EndUpdate, so the flushed update sees a fully
		/// initialized control.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
			if (clientDesigner != null)
			{
				clientDesigner.AddStatusBarPaneFloatieOwner(false);
				clientDesigner.AddStatusBarPaneFloatieOwner(true);
			}
			_initializing = false;
			LeftPaneItems.UpdateCultureInfo();
			RightPaneItems.UpdateCultureInfo();
			EndUpdate();
			_needUpdateState = true;
			_initialized = true;
		}

		#endregion

		#region IC1StatusBar

		void IC1StatusBar.AttachToRibbonForm(IC1RibbonForm form)
		{
			_ribbonForm = form;
		}

		void IC1StatusBar.DetachFromRibbonForm()
		{
			_ribbonForm = null;
		}

		bool IC1StatusBar.Visible
		{
			get
			{
				return Visible;
			}
		}

		Rectangle IC1StatusBar.SizingGripBounds
		{
			get
			{
				// Grip bounds are reported while the grip is visible; otherwise Rectangle.Empty is
				// returned.
				if (XStatusBar.SizingGripVisible)
					return RectangleToScreen(GetBounds(XStatusBar.SizingGrip));
				return Rectangle.Empty;
			}
		}

		void IC1StatusBar.SetRibbonStyle(RibbonStyle rs)
		{
			RibbonStyle = rs;
		}

		#endregion

		#region IRibbonControl Members

		bool IRibbonControl.Initializing
		{
			get { return _initializing; }
		}

		bool IRibbonControl.UpdatingSuppressed
		{
			get { return (_updating != 0); }
		}

		bool IRibbonControl.DesignMode
		{
			get { return DesignMode; }
		}

		bool IRibbonControl.Rtl
		{
			get { return Rtl; }
		}

		System.Drawing.Font IRibbonControl.Font
		{
			get { return Font; }
		}

		RibbonStyle IRibbonControl.RibbonStyle
		{
			get { return RibbonStyle; }
		}

		XStyleSet IRibbonControl.XStyleSet
		{
			get { return XStatusBar.XStyleSet; }
		}

		ImageList IRibbonControl.SmallImageList
		{
			get { return _smallImageList; }
		}

		ImageList IRibbonControl.MediumImageList
		{
			get { return null; }
		}

		ImageList IRibbonControl.LargeImageList
		{
			get { return _largeImageList; }
		}

		IRibbonClientDesigner IRibbonControl.ClientDesigner
		{
			get
			{
				System.ComponentModel.ISite site = Site;
				if (site != null && site.DesignMode)
				{
					IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
					if (designerHost != null)
					{
						// The designer is returned only after it is initialized; before that
						// callers get null and skip all designer work.
						IRibbonClientDesigner clientDesigner = designerHost.GetDesigner(this) as IRibbonClientDesigner;
						if (clientDesigner != null && clientDesigner.Initialized)
							return clientDesigner;
					}
				}
				return null;
			}
		}

		bool IRibbonControl.IsExternalTooltip
		{
			get { return SuperTooltip != null; }
		}

		C1SuperTooltipBase IRibbonControl.EffectiveTooltip
		{
			get { return EffectiveTooltip; }
		}

		ToolTipSettings IRibbonControl.ToolTipSettings
		{
			get { return ToolTipSettings; }
		}

		bool IRibbonControl.PermanentIDs
		{
			get { return PermanentIDs; }
		}

		Control IRibbonControl.PreviousFocus
		{
			get { return _previousFocus; }
			set { _previousFocus = value; }
		}

		void IRibbonControl.AddShortcut(SharedItem item, Keys key)
		{
			AddShortcut(item, key);
		}

		void IRibbonControl.RemoveShortcut(SharedItem item)
		{
			RemoveShortcut(item);
		}

		void IRibbonControl.Update(bool forceReapplyTheme)
		{
			Update(forceReapplyTheme);
		}

		void IRibbonControl.Update(bool updateAppearance, bool updateLayout)
		{
			Update(updateAppearance, updateLayout);
		}

		void IRibbonControl.UpdateState()
		{
			UpdateState();
		}

		void IRibbonControl.RaiseRibbonEvent(IRibbonItem item, RibbonEventType eventType)
		{
			OnRibbonEvent(new RibbonEventArgs((Component)item, eventType));
		}

		void IRibbonControl.RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e)
		{
			RaiseToolTipLinkClicked(sender, e);
		}

		void IRibbonControl.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
		{
			OnControlHostFromXmlNode(e);
		}

		void IRibbonControl.RaiseItemDeserialized(ItemDeserializedEventArgs e)
		{
			OnItemDeserialized(e);
		}

		void IRibbonControl.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
		{
		}

		void IRibbonControl.RaiseTabDeserialized(TabDeserializedEventArgs e)
		{
		}

		void IRibbonControl.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
		{
		}

		void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e)
		{
			OnUpdatingItemStyle(e);
		}

		void IRibbonControl.EnsureMouseEntered()
		{
			this.OnMouseEnter(EventArgs.Empty);
		}

		void IRibbonControl.EnsureMouseLeaved()
		{
			this.OnMouseLeave(EventArgs.Empty);
		}

		#endregion

		#region IRibbonItem Members

		bool IRibbonItem.Initializing
		{
			get { return _initializing; }
		}

		string IRibbonItem.Name
		{
			get { return this.Name; }
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get { return this; }
			set { /* ignored */ }
		}

		bool IRibbonItem.ParentVisible
		{
			get { return true; }
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
		}

		IRibbonItem IRibbonItem.Owner
		{
			get { return null; }
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
		{
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get { return RibbonItemTypeCode.StatusBar; }
		}

		Element IRibbonItem.ThisElement
		{
			get { return this.XStatusBar; }
		}

		string IRibbonItem.TextLabel
		{
			get { return this.Text; }
		}

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return this.LeftPaneItems;
				case ItemListType.RightPaneItems:
					return this.RightPaneItems;
			}
			return null;
		}

		C1.Framework.ElementList IRibbonItem.GetElements(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return XStatusBar.LeftPaneArea.Children;
				case ItemListType.RightPaneItems:
					return XStatusBar.RightPaneArea.Children;
			}
			return null;
		}

		Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
		{
			Type[] editorNewItemTypes = null;
			switch (listType)
			{
				case ItemListType.Items:
				case ItemListType.RightPaneItems:
					editorNewItemTypes = new Type[]
						{
							typeof(RibbonButton),
							typeof(RibbonColorPicker),
							typeof(RibbonComboBox),
							typeof(RibbonDatePicker),
							typeof(RibbonFontComboBox),
							typeof(RibbonGallery),
							typeof(RibbonLabel),
							typeof(RibbonMenu),
							typeof(RibbonNumericBox),
							typeof(RibbonProgressBar),
							typeof(RibbonSeparator),
							typeof(RibbonSplitButton),
							typeof(RibbonTextBox),
							typeof(RibbonTimePicker),
							typeof(RibbonToggleButton),
							typeof(RibbonTrackBar),
							typeof(RibbonControlHost),
						};
					break;
			}
			return editorNewItemTypes;
		}

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
				case ItemListType.RightPaneItems:
					switch (item.TypeCode)
					{
						case RibbonItemTypeCode.Button:
						case RibbonItemTypeCode.ColorPicker:
						case RibbonItemTypeCode.ComboBox:
						case RibbonItemTypeCode.ControlHost:
						case RibbonItemTypeCode.DatePicker:
						case RibbonItemTypeCode.FontComboBox:
						case RibbonItemTypeCode.Gallery:
						case RibbonItemTypeCode.Label:
						case RibbonItemTypeCode.Menu:
						case RibbonItemTypeCode.NumericBox:
						case RibbonItemTypeCode.ProgressBar:
						case RibbonItemTypeCode.Separator:
						case RibbonItemTypeCode.SplitButton:
						case RibbonItemTypeCode.TextBox:
						case RibbonItemTypeCode.TimePicker:
						case RibbonItemTypeCode.ToggleButton:
						case RibbonItemTypeCode.ToggleGroup:
						case RibbonItemTypeCode.TrackBar:
							return true;
					}
					break;
			}
			return false;
		}

		string IRibbonItem.GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.SbLeftPaneItemsCE;
				case ItemListType.RightPaneItems:
					return Strings.MiscStrings.SbRightPaneItemsCE;
				default:
					return default;
			}
		}

		/// <summary>
		/// Gets the associated <see cref="System.ComponentModel.IContainer"/>.
		/// </summary>
		IContainer IRibbonItem.Container
		{
			get { return base.Container; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Loads the <see cref="C1StatusBar"/> from the specified file.
		/// </summary>
		/// <param name="fileName">The path to the file containing the layout to load.</param>
		/// <returns></returns>
		public bool Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			// A null XmlResolver stops the document from fetching external entities or DTDs while
			// it loads.
			doc.XmlResolver = null;
			doc.Load(fileName);
			return Load(doc);
		}

		/// <summary>
		/// Loads the <see cref="C1StatusBar"/> from the specified stream.
		/// </summary>
		/// <param name="stream">The stream containing the layout to load.</param>
		/// <returns></returns>
		public bool Load(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			return Load(doc);
		}

		/// <summary>
		/// Loads the <see cref="C1StatusBar"/> from the specified XML document.
		/// </summary>
		/// <param name="doc">The XmlDocument to load the layout from.</param>
		/// <returns></returns>
		public bool Load(XmlDocument doc)
		{
			// Returns false without changing anything when the root element is not "statusBar".
			// Otherwise all changes happen inside one designer transaction when design-time
			// services are present. If any step throws, the transaction is cancelled and painting
			// is resumed.
			XmlNode node = doc.SelectSingleNode("statusBar");
			if (node == null)
				return false;
			IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
			DesignerTransaction transaction = null;
			if (clientDesigner != null)
				transaction = clientDesigner.DesignerHost.CreateTransaction(DesignStrings.MiscStrings.LoadSbTemplate);
			BeginUpdate();
			try
			{
				// Shortcuts and floatie owners are cleared first because the items that registered
				// them are about to be disposed and replaced.
				ClearShortcuts();
				if (clientDesigner != null)
					clientDesigner.ClearFloatieOwners();

				// Attributes that are missing fall back to the same defaults that Save leaves out,
				// so a layout saved with default values loads back to those values.
				RightPaneWidth = XmlUtil.Read(node, "rightPaneWidth", -1);
				ShowDropDownsOnTop = XmlUtil.Read(node, "showDropDownsOnTop", true);
				SizingGrip = XmlUtil.Read(node, "sizingGrip", true);

				string s = XmlUtil.Read(node, "font", string.Empty);
				if (s.Length > 0)
				{
					TypeConverter fc = TypeDescriptor.GetConverter(typeof(Font));
					Font = (Font)fc.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, s);
				}
				else
					ResetFont();

				// Without a toolTipSettings node, only the standalone toolTipMaxWidth attribute is
				// read (0 when absent). This lets layouts that carry only that attribute still
				// load.
				XmlNode childNode = node.SelectSingleNode("toolTipSettings");
				if (childNode == null)
					InnerTooltip.MaximumWidth = XmlUtil.Read(node, "toolTipMaxWidth", 0);
				else
					ToolTipSettings.Load(childNode);

				LeftPaneItems.ClearAndDisposeItems();
				childNode = node.SelectSingleNode("leftPane");
				if (childNode != null)
					LoadNode(LeftPaneItems, childNode);
				RightPaneItems.ClearAndDisposeItems();
				childNode = node.SelectSingleNode("rightPane");
				if (childNode != null)
					LoadNode(RightPaneItems, childNode);
				OnStatusBarDeserialized(EventArgs.Empty);

				if (clientDesigner != null)
				{
					clientDesigner.AddStatusBarPaneFloatieOwner(false);
					clientDesigner.AddStatusBarPaneFloatieOwner(true);
				}
				if (transaction != null) transaction.Commit();
				// Clearing the reference after Commit keeps the finally block from cancelling a
				// transaction that has already been committed.
				transaction = null;
			}
			finally
			{
				if (transaction != null) transaction.Cancel();
				EndUpdate();
			}
			return true;
		}

		/// <summary>
		/// Each item is added to its collection before it loads its own content, so it is already
		/// owned by this control when Load runs. Non-element nodes such as comments and whitespace
		/// are skipped.
		/// </summary>
		private void LoadNode(RibbonItemCollection items, XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
				if (child.NodeType == XmlNodeType.Element)
				{
					var item = RibbonItem.Create(child, this);
					items.Add(item);
					item.Load(child, this);
					OnItemDeserialized(new ItemDeserializedEventArgs(item));
				}
		}

		/// <summary>
		/// Saves the <see cref="C1StatusBar"/> to the specified file.
		/// </summary>
		/// <param name="fileName">The path to the file to save to.</param>
		public void Save(string fileName)
		{
			using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				Save(writer);
			}
		}

		/// <summary>
		/// Saves the <see cref="C1StatusBar"/> to the specified stream.
		/// </summary>
		public void Save(Stream stream)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			Save(writer);
			writer.Flush();
		}

		/// <summary>
		/// Saves the <see cref="C1StatusBar"/> to the specified XmlTextWriter.
		/// </summary>
		/// <param name="writer">The XmlTextWriter to write to.</param>
		public void Save(XmlTextWriter writer)
		{
			// Default-valued attributes are left out. The left pane is always written before the
			// right pane, matching the order Load expects.
			writer.WriteStartElement("statusBar");
			XmlUtil.Write(writer, "rightPaneWidth", RightPaneWidth, -1);
			XmlUtil.Write(writer, "showDropDownsOnTop", ShowDropDownsOnTop, true);
			XmlUtil.Write(writer, "sizingGrip", SizingGrip, true);

			// ShouldSerializeFont is not public, so it is found by reflection. The font is written
			// only when it differs from its default, using the invariant culture so Load can parse
			// it on any locale.
			MethodInfo ShouldSerializeFont =
				this.GetType().GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic);

			if (ShouldSerializeFont != null && ((bool)ShouldSerializeFont.Invoke(this, null)))
			{
				string value = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, Font);
				writer.WriteAttributeString("font", value);
			}

			ToolTipSettings.Save(writer);

			writer.WriteStartElement("leftPane");
			foreach (RibbonItem item in LeftPaneItems)
				item.Save(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("rightPane");
			foreach (RibbonItem item in RightPaneItems)
				item.Save(writer);
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets a collection of the left pane <see cref="RibbonItem"/> objects.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.LeftPaneItems", "Collection of status bar items on the left pane.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection LeftPaneItems
		{
			get;
		}

		/// <summary>
		/// Indicates whether ShouldSerialize method should generate source code for the LeftPaneItems property.
		/// </summary>
		/// <returns>True if ShouldSerialize method should be generated, otherwise false.</returns>
		protected bool ShouldSerializeLeftPaneItems()
		{
			return LeftPaneItems.Count > 0;
		}

		/// <summary>
		/// Gets a collection of the right pane <see cref="RibbonItem"/> objects.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.RightPaneItems", "Collection of status bar items on the right pane.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection RightPaneItems
		{
			get;
		}

		/// <summary>
		/// Indicates whether ShouldSerialize method should generate source code for the RightPaneItems property.
		/// </summary>
		/// <returns>True if ShouldSerialize method should be generated, otherwise false.</returns>
		protected bool ShouldSerializeRightPaneItems()
		{
			return RightPaneItems.Count > 0;
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Windows.Forms.ImageList"/> with small images.
		/// </summary>
		/// <remarks>
		/// The <see cref="ImageList"/> is exposed by the <see cref="IRibbonControl.SmallImageList"/> property.
		/// <para>
		/// <see cref="RibbonItem"/> objects can use images of this <see cref="ImageList"/>
		/// to display small images in a <see cref="C1StatusBar"/> control.
		/// </para>
		/// <para>
		/// The first image in the list is at index zero.
		/// </para>
		/// </remarks>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.SmallImageList", "The ImageList to get the small images to display on the status bar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public ImageList SmallImageList
		{
			get { return _smallImageList; }
			set
			{
				// Handlers move from the old list to the new one. A rebuilt handle triggers a
				// relayout, and disposal of the list drops the reference and unsubscribes.
				if (this._smallImageList != value)
				{
					EventHandler eventHandler = this.ImageListRecreateHandle;
					EventHandler disposingHandler = DetachSmallImageList;
					if (this._smallImageList != null)
					{
						this._smallImageList.RecreateHandle -= eventHandler;
						this._smallImageList.Disposed -= disposingHandler;
					}
					this._smallImageList = value;
					if (value != null)
					{
						value.RecreateHandle += eventHandler;
						value.Disposed += disposingHandler;
					}
					Update(true, true);
				}

			}
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Windows.Forms.ImageList"/> with large images.
		/// </summary>
		/// <remarks>
		/// The <see cref="ImageList"/> is exposed by the <see cref="IRibbonControl.LargeImageList"/> property.
		/// <para>
		/// <see cref="RibbonItem"/> objects can use images of this <see cref="ImageList"/>
		/// to display large images in a <see cref="C1StatusBar"/> control.
		/// </para>
		/// <para>
		/// The first image in the list is at index zero.
		/// </para>
		/// </remarks>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.LargeImageList", "The ImageList to get the large images to display on the status bar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			get { return _largeImageList; }
			set
			{
				if (this._largeImageList != value)
				{
					EventHandler eventHandler = this.ImageListRecreateHandle;
					EventHandler disposingHandler = DetachLargeImageList;
					if (this._largeImageList != null)
					{
						this._largeImageList.RecreateHandle -= eventHandler;
						this._largeImageList.Disposed -= disposingHandler;
					}
					this._largeImageList = value;
					if (value != null)
					{
						value.RecreateHandle += eventHandler;
						value.Disposed += disposingHandler;
					}
					Update(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="RibbonStyle"/> that is used to customize the <see cref="C1StatusBar"/> control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonStyle RibbonStyle
		{
			// With no style assigned, the shared RibbonStyle.Instance is used and subscribed to
			// lazily. It is not owned, so DetachRibbonStyle unsubscribes from it without disposing
			// it.
			get
			{
				if (_ribbonStyle == null)
				{
					_ribbonStyle = RibbonStyle.Instance;
					_ribbonStyle.StyleChanged += RibbonStyleChanged;
				}
				return _ribbonStyle;
			}
			set
			{
				if (this._ribbonStyle != value)
				{
					DetachRibbonStyle();
					this._ribbonStyle = value;
					if (value != null)
						this._ribbonStyle.StyleChanged += RibbonStyleChanged;
					RibbonStyleChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// A style change resets the height to the style's status bar height and then schedules a
		/// full state, theme and layout refresh.
		/// </summary>
		private void RibbonStyleChanged(object sender, EventArgs e)
		{
			StyleSetNeedsRefresh = true;
			Size sz = ClientSize;
			sz.Height = (int)RibbonStyle.ConstSet[StyleConst.StatusBarHeight];
			ClientSize = sz;
			UpdateState();
		}

		/// <summary>
		/// Gets the properties of the built-in tooltip.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ToolTipSettings ToolTipSettings
		{
			get;
		}

		/// <summary>
		/// Indicates whether ShouldSerialize method should generate source code for the ToolTipSettings property.
		/// </summary>
		/// <returns>True if ShouldSerialize method should be generated, otherwise false.</returns>
		protected bool ShouldSerializeToolTipSettings()
		{
			return Util.ShouldSerializeObject(ToolTipSettings);
		}

		/// <summary>
		/// Gets or sets whether the <see cref="C1StatusBar"/> can receive the input focus.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.Selectable", "Indicates whether the StatusBar can receive the input focus.")]
		[DefaultValue(false)]
		public bool Selectable
		{
			get { return GetStyle(ControlStyles.Selectable); }
			set { SetStyle(ControlStyles.Selectable, value); }
		}

		/// <summary>
		/// Specifies the width, in pixels, of the right pane of the <see cref="C1StatusBar"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.RightPaneWidth", "Width of the right pane of the status bar.")]
		[Localizable(true)]
		public int RightPaneWidth
		{
			// At run time this returns the width actually laid out. In the designer it returns the
			// stored setting, so -1 (automatic) is what gets serialized.
			get
			{
				if (!DesignMode) return XStatusBar.RightPaneArea.Width;
				return _rightPaneWidth;
			}
			set
			{
				// Any value below -1 is treated as -1, which means automatic width.
				if (value < -1) value = -1;

				if (_rightPaneWidth != value)
				{
					_rightPaneWidth = value;
					UpdateViewAreaWidth();
				}
			}
		}

		/// <summary>
		/// Indicates whether ShouldSerialize method should generate source code for the RightPaneWidth property.
		/// </summary>
		/// <returns>True if ShouldSerialize method should be generated, otherwise false.</returns>
		protected bool ShouldSerializeRightPaneWidth()
		{
			return _rightPaneWidth >= 0;
		}

		/// <summary>
		/// Resets the RightPaneWidth property to its default value.
		/// </summary>
		protected void ResetRightPaneWidth()
		{
			this.RightPaneWidth = -1;
		}

		/// <summary>
		/// Gets or sets a value indicating whether drop-down windows, such as a combo box list or a color gallery, appear on top of the status bar or underneath.
		/// </summary>
		/// <value>The default value is <b>true</b>.</value>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.ShowDropDownsOnTop", "Indicates whether the drop-down windows should appear on top of the status bar.")]
		[DefaultValue(true)]
		public bool ShowDropDownsOnTop
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the sizing grip is shown.
		/// </summary>
		/// <value>The default value is <b>true</b>.</value>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.SizingGrip", "Determines whether the status bar has a sizing grip.")]
		[DefaultValue(true)]
		public bool SizingGrip
		{
			get
			{
				return _sizingGripVisible;
			}
			set
			{
				if (SizingGrip != value)
				{
					_sizingGripVisible = value;
					this.Update(true, true);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the identifiers of the child objects of this instance
		/// are preserved while saving the instance current configuration.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool PermanentIDs
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the rendering mode for text.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new TextRenderingHint TextRenderingHint
		{
			get { return base.TextRenderingHint; }
			set { base.TextRenderingHint = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control and all its parent controls are displayed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1StatusBar.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
		[Localizable(true)]
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				// The form's KeepClientSize is switched off only while the visibility changes, and
				// only when the status bar is a direct child of the ribbon form it is attached to.
				// This lets the form resize around the status bar, and the previous setting is
				// restored afterwards.
				C1RibbonForm form = _ribbonForm as C1RibbonForm;
				if (form == null || _ribbonForm != _parentControl)
				{
					base.Visible = value;
					return;
				}
				bool b = form.KeepClientSize;
				form.KeepClientSize = false;
				base.Visible = value;
				form.KeepClientSize = b;
			}
		}

		/// <summary>
		/// This property value cannot be changed explicitly.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AutoSizeElement AutoSizeElement
		{
			get { return base.AutoSizeElement; }
			set { /* ignored */ }
		}

		/// <summary>
		/// Gets or sets the location of the control.
		/// </summary>
		[Browsable(false)]
		[Localizable(false)]
		public new Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		/// <summary>
		/// Gets or sets the size of the control.
		/// </summary>
		[Browsable(false)]
		[Localizable(false)]
		public new Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		/// <summary>
		/// This property value cannot be changed explicitly.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles Anchor
		{
			get { return base.Anchor; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MaximumSize
		{
			get { return base.MaximumSize; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Size MinimumSize
		{
			get { return base.MinimumSize; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Cursor Cursor
		{
			get { return base.Cursor; }
			set { base.Cursor = value; }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(false)]
		public new bool TabStop
		{
			get { return false; }
			set { /* ignored */ }
		}
		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(0)]
		public new int TabIndex
		{
			get { return 0; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ScrollBars ScrollBars
		{
			get { return base.ScrollBars; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Point ScrollPosition
		{
			get { return base.ScrollPosition; }
			set { /* ignored */ }
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Size ScrollSize
		{
			get { return base.ScrollSize; }
			// The size is passed on only once a handle exists; before that it is ignored.
			set
			{
				if (IsHandleCreated)
					base.ScrollSize = value;
			}
		}

		/// <summary>
		/// This property is inapplicable and does nothing to prevent incorrect user interface design.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool ScrollTrack
		{
			get { return base.ScrollTrack; }
			set { /* ignored */ }
		}

		#endregion

		#region Public events

		/// <summary>
		/// Occurs before a style is applied to the StatusBar item.
		/// </summary>
		/// <remarks>
		/// An event handler can change styling attributes of the item before they are drawn.
		/// </remarks>
		[C1Category("Appearance")]
		[C1Description("C1StatusBar.UpdatingItemStyle", "Occurs before a style is applied to a status bar item.")]
		public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;

		/// <summary>
		/// Raises the <see cref="UpdatingItemStyle"/> event.
		/// </summary>
		/// <param name="e">A <see cref="UpdatingItemStyleEventArgs"/> that contains the event data.</param>
		protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
		{
			UpdatingItemStyle?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when other RibbonEvents occur.
		/// </summary>
		/// <remarks>
		/// The Ribbon item calls this method to report a click, hovering, or other events.
		/// This event can be used to communicate to an associated RibbonForm.
		/// </remarks>
		[C1Category("Action")]
		[C1Description("C1StatusBar.RibbonEvent", "Occurs when other Ribbon events occur.")]
		public event EventHandler<RibbonEventArgs> RibbonEvent;

		/// <summary>
		/// Raises the <see cref="RibbonEvent"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RibbonEventArgs"/> that contains the event data.</param>
		protected virtual void OnRibbonEvent(RibbonEventArgs e)
		{
			RibbonEvent?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after the user clicks a hyperlink in the tooltip.
		/// </summary>
		/// <remarks>
		/// The <see cref="ToolTipLinkClicked"/> event occurs when the user clicks a link shown in the
		/// tooltip of a <see cref="RibbonItem"/>. You can handle this event to perform an
		/// action based on the link that was clicked.
		/// </remarks>
		[C1Category("Action")]
		[C1Description("C1StatusBar.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
		public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;

		/// <summary>
		/// Raises the <see cref="T:C1.Win.Ribbon.C1StatusBar.ToolTipLinkClicked"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:C1.Win.Ribbon.ToolTipLinkClickedEventArgs"/> that contains the event data.</param>
		protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
		{
			ToolTipLinkClicked?.Invoke(this, e);
		}

		internal void RaiseToolTipLinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
		{
			if (!IsDisposed)
			{
				// Open popups are closed and the tooltip hidden before the event is raised, so a
				// handler that opens UI is not covered by them.
				if (BasePopupForm.TopForm != null) BasePopupForm.TopForm.CloseAllPopups();
				Util.HideTooltip(this, sender as C1SuperTooltipBase);
				OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
			}
		}

		/// <summary>
		/// Occurs before a <see cref="RibbonControlHost"/> starts loading from XML.
		/// </summary>
		/// <remarks>
		/// You can handle this event to provide a <see cref="System.Windows.Forms.Control"/> instance
		/// to a <see cref="RibbonControlHost"/> when a <see cref="C1StatusBar"/> tries to create it during
		/// loading from XML.
		/// </remarks>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
		public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;

		/// <summary>
		/// Raises the <see cref="T:C1.Win.Ribbon.C1StatusBar.ControlHostFromXmlNode"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:C1.Win.Ribbon.ControlHostFromXmlNodeEventArgs"/> that contains the event data.</param>
		protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
		{
			ControlHostFromXmlNode?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the <see cref="C1StatusBar"/> control is loaded from XML.
		/// </summary>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.StatusBarDeserialized", "Occurs when the C1StatusBar control is loaded from XML.")]
		public event EventHandler<EventArgs> StatusBarDeserialized;

		/// <summary>
		/// Raises the <see cref="T:C1.Win.Ribbon.C1StatusBar.StatusBarDeserialized"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnStatusBarDeserialized(EventArgs e)
		{
			StatusBarDeserialized?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a <see cref="RibbonItem"/> is loaded from XML.
		/// </summary>
		[C1Category("Serialization")]
		[C1Description("C1StatusBar.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
		public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;

		/// <summary>
		/// Raises the <see cref="T:C1.Win.Ribbon.C1StatusBar.ItemDeserialized"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:C1.Win.Ribbon.ItemDeserializedEventArgs"/> that contains the event data.</param>
		protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
		{
			ItemDeserialized?.Invoke(this, e);
		}

		/// <summary>
		/// This event is obsolete, the status bar appearance is entirely controlled by <see cref="RibbonStyle"/> object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackColorChanged { add { } remove { } }
		/// <summary>
		/// This event is obsolete, the status bar appearance is entirely controlled by <see cref="RibbonStyle"/> object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged { add { } remove { } }
		/// <summary>
		/// This event is obsolete, the status bar appearance is entirely controlled by <see cref="RibbonStyle"/> object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged { add { } remove { } }
		/// <summary>
		/// This event is obsolete, the status bar appearance is entirely controlled by <see cref="RibbonStyle"/> object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DockChanged { add { } remove { } }
		/// <summary>
		/// This event is obsolete, the status bar appearance is entirely controlled by <see cref="RibbonStyle"/> object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged { add { } remove { } }
		/// <summary>
		/// This event is obsolete.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event ControlEventHandler ControlAdded { add { } remove { } }
		/// <summary>
		/// This event is obsolete.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event ControlEventHandler ControlRemoved { add { } remove { } }

		#endregion

		#region Public methods

		/// <summary>
		/// Suppresses painting the <see cref="C1StatusBar"/> until the <see cref="EndUpdate"/> method is called.
		/// </summary>
		public void BeginUpdate()
		{
			// Nested calls only bump the counter. Only the outermost call turns off redraw, and
			// the handle is messaged only if it already exists.
			if (_updating > 0)
				_updating++;
			else
			{
				_updating = 1;
				if (IsHandleCreated)
					Win32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Resumes painting the <see cref="C1StatusBar"/> after painting is suspended by the <see cref="BeginUpdate"/> method.
		/// </summary>
		public void EndUpdate()
		{
			// Only the call that brings the counter back to zero turns redraw on, invalidates the
			// control and its children, and schedules a full theme and layout pass. Extra
			// EndUpdate calls made while the counter is already zero do nothing.
			if (_updating > 1)
				_updating--;
			else if (_updating > 0)
			{
				_updating = 0;
				if (IsHandleCreated)
				{
					Win32.SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
					Invalidate(true);
				}
				Update(true, true);
			}
		}

		/// <summary>
		/// Retrieves the <see cref="C1.Win.Ribbon.RibbonItem"/> with the specified name.
		/// </summary>
		/// <param name="name">The Name of the <see cref="C1.Win.Ribbon.RibbonItem"/> to search for. </param>
		/// <returns>The component with the specified Name or null.</returns>
		public Component GetItemByName(string name)
		{
			Component item = null;
			if (!string.IsNullOrEmpty(name))
			{
				if (RibbonUtil.SearchItemByName(name, this.LeftPaneItems, ref item))
					return item;
				if (RibbonUtil.SearchItemByName(name, this.RightPaneItems, ref item))
					return item;
			}
			return null;
		}

		/// <summary>
		/// Retrieves the <see cref="C1.Win.Ribbon.RibbonItem"/> with the specified ID.
		/// </summary>
		/// <param name="ID">The ID of the <see cref="C1.Win.Ribbon.RibbonItem"/> to search for. </param>
		/// <returns>The component with the specified Name or null.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Component GetItemByID(string ID)
		{
			return GetItemByName(ID);
		}

		/// <summary>
		/// Retrieves the component that contains the specified point.
		/// </summary>
		/// <param name="point">The point to search.</param>
		/// <returns>The ribbon item that contains the specified point.</returns>
		public Component GetItemAt(Point point)
		{
			// Walks up from the element that was hit to the nearest element that belongs to a
			// ribbon item. A point inside the bar that hits no item returns the status bar itself.
			// A point outside the client area returns null.
			Element e = HitTest(point);
			while (e != null && !(e is IRibbonElement))
				e = e.Parent;
			Component item = null;
			if (e != null)
			{
				IRibbonItem ri = ((IRibbonElement)e).RibbonItem;
				if (ri is RibbonItem)
					item = (Component)ri;
			}

			// if the point is inside the status bar but no item was hit, the status bar itself is returned
			if (item == null)
			{
				if (ClientRectangle.Contains(point))
					item = this;
			}
			return item;
		}

		/// <summary>
		/// Retrieves the item that contains the specified point.
		/// </summary>
		/// <param name="x">The x-coordinate to search for components (in client coordinates).</param>
		/// <param name="y">The y-coordinate to search for components (in client coordinates).</param>
		/// <returns>The ribbon item that contains the specified point.</returns>
		public Component GetItemAt(int x, int y)
		{
			return GetItemAt(new Point(x, y));
		}

		/// <summary>
		/// Retrieves the rectangle that represents the specified ribbon item's bounding rectangle (in client coordinates).
		/// </summary>
		/// <param name="item">The <see cref="C1.Win.Ribbon.RibbonItem"/> to get the rectangle of.</param>
		/// <returns>The rectangle in client coordinates.</returns>
		public Rectangle GetItemBounds(Component item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			Element e = null;
			if (item is RibbonItem)
				e = ((RibbonItem)item).XRibbonElement;
			// Only elements hosted by this control return bounds. An item shown elsewhere, or a
			// component that is not a RibbonItem, gives Rectangle.Empty.
			if (e != null && e.HostControl == this)
				return GetBounds(e);
			return Rectangle.Empty;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Returns the dpi value of the current device.
		/// </summary>
		/// <returns>
		/// The dpi value of the current device.
		/// </returns>
		protected override int GetDeviceDpi()
		{
			// A fixed 96 dpi is reported, so the device dpi is never used for scaling here.
			return 96;
		}

		/// <summary>
		/// Creates a new accessibility instance for the control.
		/// </summary>
		/// <returns>A new accessibility instance for the control.</returns>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new StatusBarAccessibleObject(this);
		}

		/// <summary>
		/// Indicates whether the coordinates of the mouse cursor are within the rectangle of this XView (in client coordinates).
		/// </summary>
		/// <returns><b>true</b> if the coordinates of the mouse cursor are within the rectangle of this XView (in client coordinates); otherwise, <b>false</b>.</returns>
		protected override bool IsMouseInsideXView()
		{
			return Util.IsMouseInWindow(Handle);
		}

		/// <summary>
		/// Raises the FontChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data. </param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			StyleSetNeedsRefresh = true;
			if (XStatusBar != null) RibbonUtil.SetElementDirty(XStatusBar);
			UpdateState();
		}

		/// <summary>
		/// Creates the control's handle.
		/// </summary>
		protected override void CreateHandle()
		{
			RibbonUtil.LockRequested(4);
			lock (RibbonUtil.RibbonLock)
			{
				RibbonUtil.LockEntered(4);
				base.CreateHandle();
			}
			RibbonUtil.LockReleased(4);
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Painting is skipped while BeginUpdate is in effect. The pending state, theme and
			// layout flags stay set, so they are applied on the first paint after EndUpdate.
			if (_updating != 0) return;
			RibbonUtil.LockRequested(5);
			lock (RibbonUtil.RibbonLock)
			{
				RibbonUtil.LockEntered(5);
				// The deferred work runs in a fixed order: state (tooltip defaults, RTL) first,
				// then theme, then layout. Layout uses the style height, and that height depends
				// on the theme having been applied.
				if (_needUpdateState)
				{
					_needUpdateState = false;
					UpdateToolTipSettings();
					XStatusBar.RightToLeft = Rtl;
				}
				if (_needReapplyTheme)
				{
					_needReapplyTheme = false;
					XStatusBar.ApplyTheme();
				}
				if (_needUpdateLayout)
				{
					// The grip's visibility changes the space the panes get, so it is settled
					// before the layout is recomputed.
					XStatusBar.UpdateSizingGripVisibility();
					_needUpdateLayout = false;
					UpdateStatusBarLayoutInner();
				}

				base.OnPaint(e);
			}
			RibbonUtil.LockReleased(5);
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// While updates are suspended, background erasing is reported as done, so the control
			// does not flash an erased background that OnPaint (which also returns early) would
			// never paint over.
			if (m.Msg == WM_ERASEBKGND && _updating != 0)
			{
				m.Result = new IntPtr(1);
				return;
			}

			if (m.Msg == WM_LBUTTONDOWN)
			{
				// hide KeyTips when user starts to move the form
				HideKeyTips();
			}
			// Hit-testing runs in screen coordinates taken from lParam. The sizing grip reports a
			// bottom corner so dragging it resizes the form; the bottom-left corner is used under
			// RTL, where the grip sits on the left.
			if (m.Msg == WM_NCHITTEST)
			{
				int x = Win32.GET_X_LPARAM(m.LParam);
				int y = Win32.GET_Y_LPARAM(m.LParam);
				Rectangle rc;
				if (XStatusBar.SizingGripVisible)
				{
					rc = GetBounds(XStatusBar.SizingGrip);
					if (this.RectangleToScreen(rc).Contains(x, y))
					{
						m.Result = new IntPtr(Rtl ? HTBOTTOMLEFT : HTBOTTOMRIGHT);
						return;
					}
				}
				// treat border as a "resize" part
				if (_ribbonForm != null && _ribbonForm.HasBorder)
				{
					rc = ((Form)_ribbonForm).Bounds;
					int th = FormUtil.BorderThickness;
					if (_ribbonForm.HasGlowBorder)
						th = _ribbonForm.IsMdiChild ? 1 : 0;
					rc = new Rectangle(rc.X, rc.Bottom - th, rc.Width, th);
					if (rc.Contains(x, y))
					{
						m.Result = new IntPtr(HTTRANSPARENT);
						return;
					}
				}
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// This method works around cases where OnMouseUp is called after dispose has been called.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!IsDisposed)
				base.OnMouseUp(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.EnabledChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			// The element's enabled state is set before the base event is raised, so handlers see
			// the element already updated.
			XStatusBar.Enabled = Enabled;
			base.OnEnabledChanged(e);
			this.Update(false);
		}

		/// <summary>
		/// Raises the VisibleChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// A bordered ribbon form is invalidated because its border drawing depends on whether
			// the status bar is shown.
			if (_ribbonForm != null && _ribbonForm.HasBorder)
				_ribbonForm.InvalidateForm();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.RightToLeftChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			UpdateState();
		}

		/// <summary>
		/// Raises the <see cref="E:Control.ParentChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnParentChanged(EventArgs e)
		{
			// Resize and VisibleChanged handlers move from the old parent to the new one, so a
			// previous parent never keeps a reference to this control.
			base.OnParentChanged(e);
			if (_parentControl != null)
			{
				_parentControl.Resize -= ParentControl_Resize;
				_parentControl.VisibleChanged -= ParentControl_VisibleChanged;
			}
			_parentControl = Parent;
			if (_parentControl != null)
			{
				_parentControl.Resize += ParentControl_Resize;
				_parentControl.VisibleChanged += ParentControl_VisibleChanged;
				// When the control is parented from code that never called BeginInit/EndInit, the
				// pair is run once here, so designer floatie owners, culture info and the
				// initialized state are set up exactly as after designer initialization.
				if (!_initialized && !_initializing)
				{
					((ISupportInitialize)this).BeginInit();
					((ISupportInitialize)this).EndInit();
				}
				else
					UpdateState();
			}
		}

		/// <summary>
		/// When the form is minimized, open popups are closed and the hover state is cleared,
		/// because no mouse-leave will arrive while the form is hidden.
		/// </summary>
		private void ParentControl_Resize(object sender, EventArgs e)
		{
			Form form = FindForm();
			if (form != null && form.WindowState == FormWindowState.Minimized)
			{
				if (BasePopupForm.TopForm != null) BasePopupForm.TopForm.CloseAllPopups();
				this.OnMouseLeave(EventArgs.Empty);
			}

			Update(false, true);
		}

		private void ParentControl_VisibleChanged(object sender, EventArgs e)
		{
			Update(true, true);
		}

		#endregion

		#region Private methods

		private void ToolTip_LinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
		{
			RaiseToolTipLinkClicked(sender, e);
		}

		private void ImageListRecreateHandle(object sender, EventArgs e)
		{
			Update(true, true);
		}

		private void DetachSmallImageList(object sender, EventArgs e)
		{
			if (_smallImageList != null)
			{
				_smallImageList.RecreateHandle -= ImageListRecreateHandle;
				_smallImageList.Disposed -= DetachSmallImageList;
				_smallImageList = null;
			}
		}

		private void DetachLargeImageList(object sender, EventArgs e)
		{
			if (_largeImageList != null)
			{
				_largeImageList.RecreateHandle -= ImageListRecreateHandle;
				_largeImageList.Disposed -= DetachLargeImageList;
				_largeImageList = null;
			}
		}


		#endregion

		#region Internal members

		internal XStatusBar XStatusBar
		{
			get;
		}

		private bool OwnsRibbonStyle
		{
			get;
			set;
		}

		/// <summary>
		/// Only a style created by ThemeChanged is owned and disposed here. Styles supplied from
		/// outside are just unsubscribed.
		/// </summary>
		private void DetachRibbonStyle()
		{
			if (_ribbonStyle != null)
			{
				_ribbonStyle.StyleChanged -= RibbonStyleChanged;
				if (OwnsRibbonStyle)
				{
					OwnsRibbonStyle = false;
					_ribbonStyle.Dispose();
				}
				_ribbonStyle = null;
			}
		}

		internal bool StyleSetNeedsRefresh
		{
			get;
			set;
		}

		internal bool AttachedToRibbonForm
		{
			get { return _ribbonForm != null; }
		}

		internal bool AltMode
		{
			get;
			set;
		}

		internal bool HasAeroBorder
		{
			get { return FormUtil.IsAeroTheme && (_ribbonForm == null || _ribbonForm.HasBorder && !_ribbonForm.IsMdiChild); }
		}

		internal bool Rtl
		{
			// RTL applies only when this control is right-to-left and the attached ribbon form, if
			// there is one, is right-to-left too.
			get { return RightToLeft == RightToLeft.Yes && (_ribbonForm == null || _ribbonForm.Rtl); }
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Every Update and UpdateState overload only sets flags and invalidates. The real work
		/// happens in OnPaint. Nothing is scheduled while updates are suspended or while the
		/// control has no parent.
		/// </summary>
		internal void Update(bool forceReapplyTheme)
		{
			if (forceReapplyTheme && _updating == 0 && _parentControl != null)
			{
				_needReapplyTheme = true;
				Invalidate();
			}
		}

		internal void Update(bool updateAppearance, bool updateLayout)
		{
			if (_updating == 0 && _parentControl != null)
			{
				if (updateAppearance)
					_needReapplyTheme = true;
				if (updateLayout)
					_needUpdateLayout = true;
				Invalidate();
			}
		}

		/// <summary>
		/// _needUpdateState is set even when updates are suspended or there is no parent, so it
		/// survives until the next paint. The theme and layout flags are set only when invalidation
		/// is actually possible.
		/// </summary>
		internal void UpdateState()
		{
			_needUpdateState = true;
			if (_updating == 0 && _parentControl != null)
			{
				_needReapplyTheme = true;
				_needUpdateLayout = true;
				Invalidate();
			}
		}

		private void UpdateToolTipSettings()
		{
			ToolTipSettings s = ToolTipSettings;
			RibbonStyle rs = RibbonStyle;

			s.DefaultGradient = (ToolTipGradient)rs.ConstSet[StyleConst.TooltipGradient];
			s.DefaultFont = rs.FontSet[StyleFont.Tooltip].GetFont(Font);
			s.DefaultBackColor = Util.MakeOpaque(rs.ColorSet[StyleColor.TooltipBackground]);
			s.DefaultForeColor = rs.ColorSet[StyleColor.TooltipText];
			s.DefaultBorderColor = rs.ColorSet[StyleColor.TooltipBorder];
			s.DefaultBorder = rs.FlagSet[StyleFlag.TooltipBorder];
			s.DefaultShadow = rs.FlagSet[StyleFlag.TooltipShadow];
			s.DefaultRoundedCorners = rs.FlagSet[StyleFlag.TooltipRoundedCorners];
			s.DefaultUseFading = rs.FlagSet[StyleFlag.TooltipUseFading];
		}

		private void UpdateStatusBarLayoutInner()
		{
			Size sz = ClientSize;
			sz.Height = (int)RibbonStyle.ConstSet[StyleConst.StatusBarHeight];
			ClientSize = sz;
			UpdateViewAreaWidth();
		}

		/// <summary>
		/// A non-negative _rightPaneWidth is a fixed width, clamped to the maximum view area: 300
		/// with a maximum of 250 gives 250. A width of -1 means automatic. In the designer, a right
		/// pane with no visible items gets a scaled default of 50 pixels so it stays visible and
		/// clickable. Otherwise the pane is flagged Shared so its width comes from its content.
		/// </summary>
		internal void UpdateViewAreaWidth()
		{
			if (_rightPaneWidth >= 0)
			{
				XStatusBar.RightPaneArea.Width =
					Math.Min(_rightPaneWidth, XStatusBar.MaxViewAreaWidth);
			}
			else
			{
				bool useDefaultPanelWidth = false;
				if (DesignMode)
				{
					useDefaultPanelWidth = true;
					foreach (RibbonItem item in RightPaneItems)
						if (!item.IsDisposed && item.Visible)
						{ useDefaultPanelWidth = false; break; }
				}
				if (useDefaultPanelWidth)
					XStatusBar.RightPaneArea.Width = Util.Scale(50);
				else
					XStatusBar.RightPaneArea.SetFlags(Element.ElementFlags.Shared, true);
			}
		}

		#endregion

		#region KeyHandling & ShortCuts

		internal void HandleAltKeyDown()
		{
			if (!AltMode)
			{
				AltMode = true;
				Update(true);
			}
		}

		internal void HandleAltKeyUp()
		{
			if (AltMode)
			{
				AltMode = false;
				Update(true);
			}
		}

		/// <summary>
		/// Processes a mnemonic character.
		/// </summary>
		/// <param name="charCode">The character to process.</param>
		/// <returns><b>true</b> if the character was processed as a mnemonic; otherwise, <b>false</b>.</returns>
		protected override bool ProcessMnemonic(char charCode)
		{
			// Mnemonics are handled only while Alt is held.
			if (!RibbonUtil.CanProcessMnemonic(this)) return false;
			if ((Control.ModifierKeys & Keys.Alt) != 0)
			{
				IMnemonicElement me = FindMnemonicElement(XStatusBar, charCode);
				if (me != null)
					return me.HandleMnemonic();
			}
			return false;
		}

		/// <summary>
		/// Repeated presses of the same Alt+char cycle through the matching visible elements,
		/// because the enumerator is kept between calls. When it runs out, the list is rebuilt and
		/// the search restarts from the first match. A different char, or the first call, starts a
		/// fresh list.
		/// </summary>
		private IMnemonicElement FindMnemonicElement(Element element, char mnemonicChar)
		{
			if (_lastMnemonicChar != mnemonicChar || _lastMnemonicElementEnumerator == null)
			{
				_lastMnemonicChar = mnemonicChar;
				_lastMnemonicElementEnumerator = FindMnemonicElements(element, mnemonicChar);
			}
			while (_lastMnemonicElementEnumerator.MoveNext())
			{
				if (((Element)_lastMnemonicElementEnumerator.Current).IsVisible)
					return _lastMnemonicElementEnumerator.Current;
			}
			// The cached enumerator is exhausted, so wrap around to the beginning. This also
			// catches elements that became visible after the snapshot was taken.
			_lastMnemonicElementEnumerator = FindMnemonicElements(element, mnemonicChar);
			while (_lastMnemonicElementEnumerator.MoveNext())
			{
				if (((Element)_lastMnemonicElementEnumerator.Current).IsVisible)
					return _lastMnemonicElementEnumerator.Current;
			}
			return null;
		}

		/// <summary>
		/// The matches are copied into a list so the stored enumerator walks a snapshot, not a lazy
		/// sequence over elements that may change between key presses.
		/// </summary>
		private IEnumerator<IMnemonicElement> FindMnemonicElements(Element element, char mnemonicChar)
		{
			List<IMnemonicElement> result = new List<IMnemonicElement>(RibbonUtil.FindMnemonic(element, mnemonicChar));
			return result.GetEnumerator();
		}

		/// <summary>
		/// Reports an F10 shortcut only when one of its elements is both attached and enabled. A
		/// registered key alone is not enough.
		/// </summary>
		internal bool ContainsF10AsShortcut()
		{
			for (int i = 0; i < _shortcutKeys.Count; i++)
			{
				if (_shortcutKeys[i] == Keys.F10)
				{
					foreach (IRibbonElement element in _shortcutItems[i].SyncElements)
					{
						if (((Element)element).Parent != null && ((Element)element).IsEnabled)
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Scans the shortcut table for keyData. The first matching item whose synchronized element
		/// is attached to a parent decides the result. Only buttons and split buttons are clicked,
		/// but any enabled match returns true, so the key is consumed either way. A match with no
		/// attached or no enabled element lets the scan go on to later entries.
		/// </summary>
		internal bool ProcessCmdKeyInternal(ref Message msg, Keys keyData)
		{
			for (int i = 0; i < _shortcutKeys.Count; i++)
			{
				if (_shortcutKeys[i] == keyData)
				{
					SharedItem si = _shortcutItems[i];
					XRibbonElement element = null;
					foreach (IRibbonElement elem in si.SyncElements)
					{
						if (((Element)elem).Parent != null)
						{ element = (XRibbonElement)elem; break; }
					}
					if (element != null && ((Element)element).IsEnabled)
					{
						if (element is XRibbonButton)
						{
							HideKeyTips();
							((XRibbonButton)element).DoClick();
						}
                        else
						if (element is XRibbonSplitButton)
						{
							HideKeyTips();
							((XRibbonSplitButton)element).DoClick();
						}
						return true;
					}
				}
			}
			return false;
		}

		private void HideKeyTips()
		{
			// Key tips are stopped only on a visible ribbon of the attached ribbon form.
			if (_ribbonForm is C1RibbonForm)
			{
				C1Ribbon ribbon = ((C1RibbonForm)_ribbonForm).Ribbon;
				if (ribbon != null && ribbon.Visible)
				{
					IKeyTipControl g = ribbon;
					if (g != null) g.KeyTipService.StopKeyTipMode();
				}
			}
		}

		internal void ClearShortcuts()
		{
			_shortcutItems.Clear();
			_shortcutKeys.Clear();
		}

		/// <summary>
		/// _shortcutItems and _shortcutKeys are parallel lists: index i pairs an item with its key.
		/// Keys.None means "no shortcut" and removes the entry. An item already present gets its
		/// key replaced in place, so each item appears at most once. Two different items may still
		/// share one key.
		/// </summary>
		internal void AddShortcut(SharedItem item, Keys key)
		{
			if (key == Keys.None)
			{
				RemoveShortcut(item);
				return;
			}
			bool replace = false;
			for (int i = 0; i < _shortcutItems.Count; i++)
			{
				if (_shortcutItems[i] == item)
				{
					_shortcutKeys[i] = key;
					replace = true;
					break;
				}
			}
			if (!replace)
			{
				_shortcutItems.Add(item);
				_shortcutKeys.Add(key);
			}
		}

		/// <summary>
		/// Removes by swapping the last entry into slot i, then dropping the tail, so both parallel
		/// lists shrink together in O(1). Shortcut order is not preserved, and only the first match
		/// is removed, which is enough because AddShortcut never stores an item twice.
		/// </summary>
		internal void RemoveShortcut(SharedItem item)
		{
			for (int count = _shortcutItems.Count - 1, i = 0; i <= count; i++)
			{
				if (_shortcutItems[i] == item)
				{
					if (i < count)
					{
						_shortcutItems[i] = _shortcutItems[count];
						_shortcutKeys[i] = _shortcutKeys[count];
					}
					_shortcutItems.RemoveAt(count); _shortcutKeys.RemoveAt(count);
					return;
				}
			}
		}

		#endregion

		#region Advanced themes (obsolete since 2013.2)

		/// <summary>
		/// Cannot be used with themes created explicitly (i.e. not loaded from a TRS file) since Ribbon 2013v2.
		/// Enables you to change the theme applied to the StatusBar programmatically.
		/// </summary>
		/// <param name="newTheme">A <see cref="C1.Framework.C1Theme"/> object that specifies the name of the theme to be set.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(object newTheme)
		{
			C1.Win.Themes.Shared.C1ThemeProxy proxy = null;
			if (newTheme != null)
				proxy = new C1.Win.Themes.Shared.C1ThemeProxy(newTheme);
			RibbonStyle ribbonStyle = _ribbonStyle;
			bool createdpropsheet = false;
			// A new style is created whenever the current one is not owned, so a shared style is
			// never changed. Ownership is set after assignment because assigning detaches the
			// previous style, and that would dispose the new one if it were already marked as
			// owned.
			if (ribbonStyle == null || !OwnsRibbonStyle)
			{
				ribbonStyle = new RibbonStyle();
				createdpropsheet = true;
			}
			if (proxy == null)
				ribbonStyle.Refresh(RibbonStyle.DefaultThemeColor, RibbonStyle.DefaultThemeLightness, false);
			else
				CommonTheme.UpdateRibbonStyle(ribbonStyle, proxy);
			if (createdpropsheet)
			{
				this.RibbonStyle = ribbonStyle;
				OwnsRibbonStyle = true;
			}
		}
		#endregion
	}
}
