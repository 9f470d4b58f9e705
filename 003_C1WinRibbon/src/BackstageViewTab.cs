/*
 * Defines one selectable tab in the left pane of the backstage view. The tab holds no text, key
 * tip or selection state of its own. Each of these is forwarded to a shared item built from the
 * tab's element: CreateElement runs first, then CreateSharedItem wraps that element. The tab's
 * Select and Deselect handlers are stored on that shared item, and setting Selected raises them
 * with the tab as sender. It also raises a matching ribbon-wide event. Load and Save move the
 * text, key tip, common settings and image settings to and from a "backstageViewTab" XML element.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using C1.Win.Ribbon.Localization;
using C1.Framework;


namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents BackstageViewTab for <see cref="C1BackstageView"/>.
	/// </summary>
	public class BackstageViewTab : RibbonIconItem
	{
		private Control _control;

		public BackstageViewTab()
			: this(string.Empty, null, null)
		{ }

		public BackstageViewTab(string text)
			: this(text, null, null)
		{ }

		public BackstageViewTab(string text, Image smallImage)
			: this(text, smallImage, null)
		{ }

		public BackstageViewTab(Image smallImage)
			: this(string.Empty, smallImage, null)
		{ }

		/// <summary>
		/// Every shorter constructor chains here, with an empty string or null filling the missing
		/// text and images.
		/// </summary>
		public BackstageViewTab(string text, Image smallImage, Image largeImage)
			: base(smallImage, largeImage)
		{ 
			this.Text = text;
		}

		#region RibbonElement
		internal override void CreateElement()
		{
			// The XBackstageViewTab property below casts this element, so it is only usable after
			// this method has run.
			XRibbonElement = new XBackstageViewTab(this);
		}

		internal override void CreateSharedItem()
		{
			// Built from the element created above, so CreateElement has to run before this
			// method.
			SharedItem = new SharedBackstageViewTab(this.XBackstageViewTab);
		}
		#endregion RibbonElement

		#region IRibbonItem
		internal override void InitializeNew(RibbonItemCollection collection)
		{
			// A tab newly added to a collection gets the default image and the localized "Tab"
			// caption.
			InitializeImage(collection);
			Text = Strings.MiscStrings.Tab;
		}

		#endregion // IRibbonItem

		#region Serialization

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.BackstageViewTab;
		}

		/// <summary>
		/// Reads common properties first, then text and key tip, then images; missing attributes
		/// fall back to empty strings.
		/// </summary>
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			LoadBackstageViewTabProperties(node);
			LoadImageProperties(node);
		}

		internal void LoadBackstageViewTabProperties(XmlNode node)
		{
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		}

		/// <summary>
		/// Writes the same three groups in the same order that Load reads them back.
		/// </summary>
		internal override void Save(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement("backstageViewTab");
			SaveCommonProperties(writer);
			SaveAppMenuTabProperties(writer);
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}

		internal void SaveAppMenuTabProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
		}
		#endregion Serialization
		#region Control
		[DefaultValue(null)]
		public Control Control
		{
			get 
			{ 
				return _control; 
			}
			set
			{
				// Setting the field first keeps the getter in step even when the shared item is
				// skipped at design time.
				_control = value;

				// Detaches the control from whatever parent it currently has.
				if (_control != null)
					_control.Parent = null;

				// At design time only the field is kept and the shared item is left unchanged.
				if (!DesignMode)
					SharedBackstageViewTab.Control = value;
			}
		}
		#endregion // Control

		#region Public Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get
			{
				return SharedBackstageViewTab.Selected;
			}
			set 
			{
				// Selected state lives on the shared item, and events fire only on a real change:
				// setting true twice raises Select once.
				if (SharedBackstageViewTab.Selected != value)
				{
					SharedBackstageViewTab.Selected = value;
					if (value)
						RaiseSelect();
					else
						RaiseDeselect();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with the BackstageViewTab.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("BackstageViewTab.Text", "Gets or sets the text associated with the BackstageViewTab.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return SharedBackstageViewTab.Text; }
			set { SharedBackstageViewTab.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the BackstageViewTab.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to the BackstageViewTab.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return SharedBackstageViewTab.KeyTip; }
			set { SharedBackstageViewTab.KeyTip = value; }
		}

		#endregion Public Properties
		#region Events

		/// <summary>
		/// Occurs after a BackstageViewTab is selected.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.Select", "Occurs after a BackstageViewTab is selected.")]
		public event EventHandler Select
		{
			add
			{
				SharedBackstageViewTab.Select += value;
			}
			remove
			{
				// Removing a handler does nothing when there is no shared item.
				if (SharedBackstageViewTab != null)
					SharedBackstageViewTab.Select -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Select"/> event. Inheriting classes can override this metod
		/// instead of adding event hadler.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnSelect(EventArgs e)
		{
			// Handlers were added to the shared item through Select, so they are fetched from
			// there and invoked with this tab as sender.
			var h = SharedBackstageViewTab.GetSelectHandler();
			if (h != null)
				h(this, e);
		}

		internal void RaiseSelect()
		{
			// A disposed tab raises nothing; otherwise the tab's own handlers run before the
			// ribbon-level event.
			if (IsDisposed)
				return;
			OnSelect(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.SelectBackstageViewTab);
		}

		/// <summary>
		/// Occurs after a BackstageViewTab is deselected.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageViewTab.Deselect", "Occurs after a BackstageViewTab is deselected.")]
		public event EventHandler Deselect
		{
			add
			{
				SharedBackstageViewTab.Deselect += value;
			}
			remove
			{
				if (SharedBackstageViewTab != null)
					SharedBackstageViewTab.Deselect -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="Deselect"/> event. Inheriting classes can override this metod
		/// instead of adding event hadler.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnDeselect(EventArgs e)
		{
			var h = SharedBackstageViewTab.GetDeselectHandler();
			if (h != null)
				h(this, e);
		}

		internal void RaiseDeselect()
		{
			// Same order as RaiseSelect: tab handlers first, then the ribbon-wide
			// DeselectBackstageViewTab event.
			if (IsDisposed)
				return;

			OnDeselect(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.DeselectBackstageViewTab);
		}

		#endregion // Public events

		#region Internals

		internal XBackstageViewTab XBackstageViewTab
		{
			get { return (XBackstageViewTab)XRibbonElement; }
		}

		internal SharedBackstageViewTab SharedBackstageViewTab
		{
			get { return (SharedBackstageViewTab)SharedItem; }
		}

		#endregion // Internals
	}
}
