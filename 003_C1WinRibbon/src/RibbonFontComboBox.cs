/*
 * Fills the combo box with one owner-drawn button per installed font family that has a regular
 * style, and keeps a ShouldDrawFontEventArgs in each button's Tag as its per-font state. When the
 * list opens, OnDropDown raises ShouldDrawFont for every button so handlers can hide fonts.
 * MeasureFontItem and DrawFontItem show each name in its own font, or in the style set's sample
 * font when that fails or is unsuitable. User-editable entries live in the menu items collection,
 * and ShouldSerializeItems returns false so designer serialization skips the generated font list.
 * A static StringFormat is shared by all instances, and its right-to-left flag is set again before
 * every measure and draw.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Defines a combo box for selecting fonts. This is a special type of <see cref="RibbonComboBox"/>.
    /// </summary>
    public class RibbonFontComboBox : RibbonComboBox
    {
        #region Constructors

        /// <summary>
        /// NoClip lets glyphs of tall or wide fonts extend past the item rectangle instead of being
        /// cut off, and Center vertically centers the name within the item height.
        /// </summary>
        static RibbonFontComboBox()
        {
            _sf = new StringFormat();
            _sf.FormatFlags |= StringFormatFlags.NoClip;
            _sf.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonFontComboBox"/> class.
        /// </summary>
        public RibbonFontComboBox()
        {
        }

        #endregion

        #region Methods

        #region Overridden

        /// <summary>
        /// The item list is built here from the installed fonts rather than in CreateCollections.
        /// BeginUpdate and EndUpdate batch the additions. Every button gets a
        /// ShouldDrawFontEventArgs Tag, which OnDropDown, MeasureFontItem and DrawFontItem cast
        /// back without checking.
        /// </summary>
        internal override void CreateElement()
        {
            XRibbonElement = new XRibbonComboBox(this);
            _items = new RibbonItemCollection(this, ItemListType.Items);
            _items.BeginUpdate();
            foreach (FontFamily ff in FontFamily.Families)
            {
                // Only regular-style families are listed because the measure and draw code creates
                // a regular font from the family.
                if (ff.IsStyleAvailable(FontStyle.Regular))
                {
                    var btn = new RibbonButton(ff.Name);
                    // DrawUsingDefaultFont starts from the name list in
                    // ShouldDrawUsingDefaultFont. MeasureFontItem may later set it to true.
                    btn.Tag = new ShouldDrawFontEventArgs(ff, ShouldDrawUsingDefaultFont(ff.Name));
                    btn.MeasureItem += new EventHandler<MeasureItemEventArgs>(MeasureFontItem);
                    btn.DrawItem += new EventHandler<DrawItemEventArgs>(DrawFontItem);
                    btn.OwnerDraw = true;
                    _items.AddDirect(btn);
                }
            }
            _items.EndUpdate();
        }

        /// <summary>
        /// The shared item holds PreviewFonts and the ShouldDrawFont handlers, so clones of this
        /// element see the same values.
        /// </summary>
        internal override void CreateSharedItem()
        {
            SharedItem = new SharedFontComboBox(XRibbonComboBox);
        }

        internal override void CreateCollections()
        {
            // Only the menu collection is created here, because _items already comes from
            // CreateElement.
            _menuItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
        }

        /// <summary>
        /// Only the menu items are cleared on the design surface, and the generated font list is
        /// left as it is.
        /// </summary>
        internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            foreach (RibbonItem item in _menuItems)
                item.ClearCollectionsOnDesignSurface(cd);
            var p = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
            cd.Changing(this, p);
            _menuItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, p);
        }

        internal override void CopyItemsFrom(RibbonItem sourceItem)
        {
            // Only menu items are copied from the source. The font buttons of each instance come
            // from its own CreateElement.
            foreach (RibbonItem item in ((RibbonComboBox)sourceItem).MenuItems)
            {
                RibbonItem item2 = item.Clone();
                if (item2 != null)
                    _menuItems.AddDirect(item2);
            }
        }

        internal override void InitializeNew(RibbonItemCollection collection)
        {
            // A font combo box added in the designer starts with an empty label.
            Label = "";
        }

        /// <summary>
        /// Before the base raises DropDown, each button's stored args are passed to ShouldDrawFont,
        /// and the button's visibility follows ShouldDraw. The same args object is reused on every
        /// opening, so a value set by a handler carries over to the next opening.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            foreach (RibbonButton button in _items)
            {
                var args = (ShouldDrawFontEventArgs)button.Tag;
                OnShouldDrawFont(args);
                button.Visible = args.ShouldDraw;
            }
            base.OnDropDown(e);
        }

        internal override RibbonItemTypeCode GetRibbonItemTypeCode()
        {
            return RibbonItemTypeCode.FontComboBox;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            // The collection editor offers new item types only for the menu items, never for the
            // font list.
            if (listType == ItemListType.ExtraItems)
                return base.GetEditorNewItemTypes(listType);
            return null;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.ExtraItems)
                return Strings.MiscStrings.FontComboBoxMenuCE;
            return null;
        }

        internal override void Load(XmlNode node, IRibbonControl rc)
        {
            LoadComboBoxProperties(node, rc, false);
            // When the attribute is missing, PreviewFonts defaults to true, which matches its
            // DefaultValue.
            PreviewFonts = XmlUtil.Read(node, "previewFonts", true);
        }

        internal override void Save(System.Xml.XmlWriter writer)
        {
            // The element name "fontComboBox" is written around the common combo box properties.
            writer.WriteStartElement("fontComboBox");
            SaveComboBoxProperties(writer, false);
            XmlUtil.Write(writer, "previewFonts", PreviewFonts, true);
            writer.WriteEndElement();
        }
        #endregion

        #region RibbonFontComboBox

        /// <summary>
        /// Indicates whether font names are drawn using the same fonts in the drop-down
        /// list.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonFontComboBox.PreviewFonts", "Indicates whether font names are drawn using the same fonts in the drop-down list.")]
        [DefaultValue(true)]
        public bool PreviewFonts
        {
            get
            {
                return SharedFontComboBox.PreviewFonts;
            }
            set
            {
                SharedFontComboBox.PreviewFonts = value;
            }
        }

        /// <summary>
        /// Hides the <see cref="RibbonComboBox.Items"/> property at design time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new RibbonItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Indicates whether to serialize the <see cref="Items"/> property.
        /// </summary>
        protected override bool ShouldSerializeItems()
        {
            // The font list is generated at creation, so it is never written by designer
            // serialization.
            return false;
        }

        /// <summary>
        /// Allows hiding some fonts in the drop-down list or displaying their names using the default font.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonFontComboBox.ShouldDrawFont", "Allows hiding some fonts in the drop-down list or display their names using the default font.")]
        public event EventHandler<ShouldDrawFontEventArgs> ShouldDrawFont
        {
            add { SharedFontComboBox.ShouldDrawFont += value; }
            remove
            {
                if (SharedFontComboBox != null)
                    SharedFontComboBox.ShouldDrawFont -= value; 
            }
        }

        /// <summary>
        /// Raises the <see cref="ShouldDrawFont"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ShouldDrawFontEventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnShouldDrawFont(ShouldDrawFontEventArgs e)
        {
            // Handlers are taken from the shared item, so handlers attached through any clone
            // receive the event.
            EventHandler<ShouldDrawFontEventArgs> handler = SharedFontComboBox.GetShouldDrawFontHandler();

            if (handler != null)
                handler(this, e);
        }

        #endregion

        #endregion

        #region Properties

        private SharedFontComboBox SharedFontComboBox
        {
            get { return (SharedFontComboBox)SharedItem; }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Returns true for names matched exactly or by substring. For example, "Wingdings 3"
        /// matches through Contains("Wingdings"). Those names are drawn in the default font instead
        /// of their own.
        /// </summary>
        private bool ShouldDrawUsingDefaultFont(string fontName)
        {
            return fontName.Contains("_boot") || fontName == "Cambria Math" ||
                fontName == "Marlett" || fontName == "MS Outlook" ||
                fontName == "MS Reference Specialty" || fontName == "MT Extra" ||
                fontName == "SWGamekeys MT" || fontName.Contains("Symbol") ||
                fontName == "Vijaya" || fontName == "Webdings" ||
                fontName.Contains("Wingdings") || fontName == "ZWAdobeF";
        }

        private static StringFormat _sf;

        private void MeasureFontItem(object sender, MeasureItemEventArgs e)
        {
            // _sf is static and shared, so the right-to-left flag is set from the current ribbon
            // before every measurement.
            IRibbonControl rc = RibbonControl;
            if (!rc.Rtl)
                _sf.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
            else
                _sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            // The starting value of 600 is above the 500 limit, so if the font cannot be created
            // or measuring throws, the fallback branch below always runs.
            int ItemWidth = 600;
            var btn = (RibbonButton)sender;
            var args = (ShouldDrawFontEventArgs)btn.Tag;
            Graphics g = e.Graphics;
            XStyleSet xss = null;
            {
                xss = rc.XStyleSet;
            }
            if (!args.DrawUsingDefaultFont)
            {
                try {
                    // The sample font size of the style set is used, or 12 when there is no style
                    // set. Four pixels of padding are added to the measured width.
                    Font f = RibbonUtil.CreateRegularFont(args.FontFamily, xss != null ? xss.SampleFontSize : 12);
                    if (f != null)
                    {
                        SizeF sizeF = g.MeasureString(btn.Text, f, new PointF(0, 0), _sf);
                        f.Dispose();
                        ItemWidth = (int)sizeF.Width + 4;
                    }
                } catch {
                }
            }
            // A name too wide in its own font, for example one measuring 520 (524 with padding),
            // switches to the default font. Because DrawUsingDefaultFont is set to true,
            // DrawFontItem also uses the fallback for this item.
            if (ItemWidth > 500)
            {
                args.DrawUsingDefaultFont = true;
                SizeF size;
                if (xss != null) {
                    size = g.MeasureString(btn.Text, xss.SampleFont, new PointF(0, 0), _sf);
                } else {
                    Font f = RibbonUtil.CreateRegularFont(RibbonUtil.GetFont(this).FontFamily, 12);
                    size = g.MeasureString(btn.Text, f, new PointF(0, 0), _sf);
                    f.Dispose();
                }
                ItemWidth = (int)size.Width + 4;
            }
            
            // Every item gets the same scaled height. The width only grows, so the widest name
            // sets the width of the list.
            e.ItemHeight = Util.Scale(24);
            if (ItemWidth > e.ItemWidth)
                e.ItemWidth = ItemWidth;
        }

        /// <summary>
        /// The text rectangle starts 3 pixels in from the left edge and keeps the right edge. The
        /// name is drawn in its own font unless DrawUsingDefaultFont is set.
        /// </summary>
        private void DrawFontItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            RectangleF rect = new RectangleF();
            rect.X = e.Bounds.X + 3;
            rect.Width = e.Bounds.Width - 3;
            rect.Y = e.Bounds.Y;
            rect.Height = e.Bounds.Height;
            IRibbonControl rc = RibbonControl;
            if (!rc.Rtl)
                _sf.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
            else
                _sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            var btn = (RibbonButton)sender;
            var args = (ShouldDrawFontEventArgs)btn.Tag;
            Graphics g = e.Graphics;
            var brush = new SolidBrush(e.ForeColor);
            // ownerDraw stays true whenever the font's own face was not used: because
            // DrawUsingDefaultFont was set, font creation returned null, or an exception was
            // swallowed. In those cases the name is drawn with the sample font or a 12-point
            // control font.
            bool ownerDraw = true;
            XStyleSet xss = null;
            {
                xss = rc.XStyleSet;
            }
            if (!args.DrawUsingDefaultFont)
            {
                try {
                    Font f = RibbonUtil.CreateRegularFont(args.FontFamily, xss != null ? xss.SampleFontSize : 12);
                    if (f != null)
                    {
                        g.DrawString(btn.Text, f, brush, rect, _sf);
                        f.Dispose();
                        ownerDraw = false;
                    }
                } catch {
                }
            }
            if (ownerDraw)
            {
                if (xss != null) {
                    g.DrawString(btn.Text, xss.SampleFont, brush, rect, _sf);
                } else {
                    Font f = RibbonUtil.CreateRegularFont(RibbonUtil.GetFont(this).FontFamily, 12);
                    g.DrawString(btn.Text, f, brush, rect, _sf);
                    f.Dispose();
                }
            }
            // The brush is created for each draw call from the item's ForeColor and released here.
            brush.Dispose();
        }

        #endregion
    }
}
