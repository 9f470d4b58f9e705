using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    #region RibbonMenu

    /// <summary>
    /// Represents a control to show <see cref="RibbonItem"/> in drop-down part.  To show a drop-down, 
    /// operator needs to first click a menu.  
    /// </summary>
    public class RibbonMenu : RibbonDropDownBase, ILargeDropDownItems
    {
        #region RibbonMenu

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonMenu"/> class.
        /// </summary>
        public RibbonMenu()
            : base()
        {
        }
        #endregion RibbonMenu

        #region Methods

        #region Overrides
        internal override void CreateElement()
        {
            // The element must exist before CreateSharedItem, which passes it to the SharedMenu.
            XRibbonElement = new XRibbonMenu(this);
        }
        internal override void CreateSharedItem()
        {
            // SharedItem must be a SharedMenu, since every menu property casts SharedItem to that
            // type.
            SharedItem = new SharedMenu(XRibbonMenu);
        }
        internal override void InitializeNew(RibbonItemCollection collection)
        {
            // A menu added from the editor gets the default image set up by the base class, then
            // the localized default caption.
            base.InitializeImage(collection);
            Text = Strings.MiscStrings.Menu;
        }
        internal override RibbonItemTypeCode GetRibbonItemTypeCode()
        {
            return RibbonItemTypeCode.Menu;
        }
        internal override string GetEditorCaption(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return Strings.MiscStrings.MenuItemsCE;
            }
            return null;
        }
        internal override string GetTextLabel()
        {
            return Text;
        }
        internal override void LoadDropDownProperties(XmlNode node)
        {
            Text = XmlUtil.Read(node, "text", string.Empty);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            // The alignment is stored by enum name; an empty or missing attribute means Default,
            // and an unknown name makes Enum.Parse throw.
            string align = XmlUtil.Read(node, "dropDownAlign", string.Empty);
            if (align.Length > 0)
            {
                // For example, the attribute value stored for a non-default alignment is its name
                // as produced by ToString in SaveDropDownProperties.
                this.DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), align);
            }
            else
            {
                this.DropDownAlign = DropDownAlignment.Default;
            }
            // Zero is the default for both width and item count and is read back when the
            // attribute is missing.
            this.LargeItemDropDownWidth = XmlUtil.Read(node, "largeItemDropDownWidth", 0);
            this.MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 0);
            this.GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);
        }
        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("menu");
            // The base class writes the shared drop-down data inside this element, and calls
            // SaveDropDownProperties for the fields below.
            base.Save(writer);
            writer.WriteEndElement();
        }
        internal override void SaveDropDownProperties(XmlWriter writer)
        {
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);

            // Default alignment is not written, which matches the empty-string fallback in
            // LoadDropDownProperties.
            if (DropDownAlign != DropDownAlignment.Default)
                writer.WriteAttributeString("dropDownAlign", this.DropDownAlign.ToString());
            // Values equal to their defaults are omitted, matching the defaults used when loading.
            XmlUtil.Write(writer, "largeItemDropDownWidth", LargeItemDropDownWidth, 0);
            XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 0);
            XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);
        }
        #endregion Overrides

        #endregion Methods

        #region Properties
        #region Behavior
		#region ShowInMore
        /// <summary>
        /// Gets or sets a value indicating if this <see cref="RibbonItem"/> can be shown in drop down
        /// part of the More button when ribbon is simplified.
        /// </summary>
		[
		C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified."),
		C1Category("Behavior"),
        DefaultValue(true)
		]
        public bool ShowInMore
        {
            get { return SharedMenu.ShowInMore; }
            set { SharedMenu.ShowInMore = value; }
        }
		#endregion ShowInMore
        #endregion Behavior

        #region Data
        #region CanBeAddedToQat
        /// <summary>
        /// Gets or sets a value indicating if QAT button can be created for this RibbonItem.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            // This override only changes designer visibility; the value is still kept by the base
            // class.
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }
        #endregion CanBeAddedToQat

        #region Text
        /// <summary>
        /// Gets or sets the text associated with the menu.
        /// </summary>
        [
        C1Description("RibbonMenu.Text", "Gets or sets the text associated with the menu."),
        C1Category("Appearance"),
        DefaultValue(""),
        Localizable(true)
        ]
        public string Text
        {
            get { return SharedMenu.Text; }
            set { SharedMenu.Text = value; }
        }
        #endregion Text

        #region KeyTip
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonMenu"/>.
        /// </summary>
        [C1Description("RibbonMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonMenu."),
        C1Category("Behavior"),
        DefaultValue(""),
        Localizable(true)]
        public string KeyTip
        {
            get { return SharedMenu.KeyTip; }
            set { SharedMenu.KeyTip = value; }
        }
        #endregion KeyTip
        #endregion Data

        #region Appearance
        #region DropDownAlign
        /// <summary>
        /// Alignment of the drop-down portion relative to this component. 
        /// </summary>
        [
        C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component."),
        C1Category("Appearance"),
        DefaultValue(DropDownAlignment.Default),
        Localizable(true)
        ]
        public DropDownAlignment DropDownAlign
        {
            // Alignment, like the other menu settings, is kept in the shared menu item rather than
            // in this object.
            get { return SharedMenu.DropDownAlign; }
            set { SharedMenu.DropDownAlign = value; }
        }
        #endregion DropDownAlign
        #endregion Appearance

        #region Layout

		#region LargeItemDropDownWidth
		/// <summary>
		/// Specifies the width of a drop-down menu with large items if the value is greater than 100. 
		/// Large items (buttons and menus) show the Description text.
		/// </summary>
		[
		C1Description("RibbonMenu.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text."),
		C1Category("Behavior"),
		DefaultValue(0)
		]
		public int LargeItemDropDownWidth
		{
			get { return SharedMenu.LargeItemDropDownWidth; }
			set { SharedMenu.LargeItemDropDownWidth = value; }
		}
		#endregion LargeItemDropDownWidth

		#region PreferredItemSize
		/// <summary>
		/// Specifies the size of the drop down items.
		/// </summary>
        [
        C1Description("RibbonMenu.PreferredItemSize", "Specifies the size of the drop down items."),
		C1Category("Behavior"),
        DefaultValue(ItemSize.Auto)
		]
        public ItemSize PreferredItemSize
		{
            get { return SharedMenu.PreferredItemSize; }
            set { SharedMenu.PreferredItemSize = value; }
		}
		#endregion PreferredItemSize

        #region MaxDropDownItems
        /// <summary>
        /// Gets or sets the maximum number of items to display in the drop-down list.
        /// </summary>
        [C1Description("RibbonMenu.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list."),
        C1Category("Behavior"),
        DefaultValue(0)]
        public int MaxDropDownItems
        {
            get { return SharedMenu.MaxDropDownItems; }
            set { SharedMenu.MaxDropDownItems = value; }
        }
        #endregion MaxDropDownItems

		#region GripHandleVisible
		/// <summary>
		/// Gets or sets a value indicating whether the drop-down can be resized.
		/// </summary>
		[
		C1Description("RibbonMenu.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized."),
		C1Category("Appearance"),
		DefaultValue(false)
		]
		public bool GripHandleVisible
		{
			get { return SharedMenu.GripHandleVisible; }
			set { SharedMenu.GripHandleVisible = value; }
		}
		#endregion GripHandleVisible
        #endregion Layout

		#region Internal
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ArrowVisible
        {
            // Hidden from the designer and never serialized, so its value is not part of the saved
            // XML.
            get { return SharedMenu.ArrowVisible; }
            set { SharedMenu.ArrowVisible = value; }
        }

        internal XRibbonMenu XRibbonMenu
        {
            get { return (XRibbonMenu)XRibbonElement; }
        }
        internal SharedMenu SharedMenu
        {
            // This cast throws unless CreateSharedItem made a SharedMenu.
            get { return (SharedMenu)SharedItem; }
        }
		#endregion Internal
		#endregion Properties
    } // RibbonMenu
    #endregion RibbonMenu
}
