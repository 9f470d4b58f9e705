using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.Ribbon
{
    #region RibbonEventArgs
	/// <summary>
	/// A <see cref="RibbonEventArgs"/> contains a reference to the object of which the event is related to.
	/// </summary>
    public class RibbonEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of RibbonEventArgs.
        /// </summary>
		public RibbonEventArgs(Component item, RibbonEventType eventType)
        {
            EventType = eventType;
            Item = item;
        }

        ///<summary>
        /// Ribbon event type that is described with the argument.
        /// </summary>
        public RibbonEventType EventType { get; }

		/// <summary>
		/// Gets the ribbon item or object that is related to the event.
		/// </summary>
        public Component Item { get; }
        }
    #endregion

    #region ControlHostFromXmlNodeEventArgs
    /// <summary>
    /// Provides data for the <see cref="RibbonControlHost.CreateControlHostFromXmlNode"/> event.
    /// </summary>
	public class ControlHostFromXmlNodeEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of ControlHostFromXmlNodeEventArgs.
        /// </summary>
		public ControlHostFromXmlNodeEventArgs(XmlNode node)
		{
			XmlNode = node;
		}

        /// <summary>
        /// Name of the node to be processed.
        /// </summary>
        public string NodeName
		{
			// Reads through XmlNode with no null check, so a null node passed to the constructor
			// throws here and not in the constructor.
			get { return XmlNode.Name; }
        }

        /// <summary>
        /// Specifies the node whose name is checked in the event sink.
        /// </summary>
        public XmlNode XmlNode { get; }

		/// <summary>
		/// Gets or sets a control host that is to be added in current item position from deserialization.
		/// </summary>
		public RibbonControlHost ControlHost { get; set; }
    }
    #endregion

    #region ItemDeserializedEventArgs
    /// <summary>
    /// Provides data for the <see cref="C1Ribbon.ItemDeserialized"/> event.
    /// </summary>
	public class ItemDeserializedEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of ItemDeserializedEventArgs.
        /// </summary>
        public ItemDeserializedEventArgs(RibbonItem item)
        {
            Item = item;
        }
        /// <summary>
        /// Gets ribbon item that has been deserialized.
        /// </summary>
        /// <remarks>
        /// Is used when the C1Ribbon.ItemDeserialized event is fired.
        /// </remarks>
        public RibbonItem Item { get; }
        }
    #endregion

    #region GroupDeserializedEventArgs
    /// <summary>
    /// Provides data for the <see cref="C1Ribbon.GroupDeserialized"/> event.
    /// </summary>
	public class GroupDeserializedEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of GroupDeserializedEventArgs.
        /// </summary>
		public GroupDeserializedEventArgs(RibbonGroup group)
        {
            Group = group;
        }
        /// <summary>
        /// Gets ribbon group that has been deserialized.
        /// </summary>
        /// <remarks>
        /// Is used when the C1Ribbon.GroupDeserialized event is fired.
        /// </remarks>
        public RibbonGroup Group { get; }
        }
    #endregion

    #region TabDeserializedEventArgs
    /// <summary>
    /// Provides data for the <see cref="C1Ribbon.TabDeserialized"/> event.
    /// </summary>
	public class TabDeserializedEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of TabDeserializedEventArgs.
        /// </summary>
		public TabDeserializedEventArgs(RibbonTab tab)
        {
            Tab = tab;
        }
        /// <summary>
        /// Gets ribbon tab that has been deserialized.
        /// </summary>
        /// <remarks>
        /// Is used when the C1Ribbon.TabDeserialized event is fired.
        /// </remarks>
        public RibbonTab Tab { get; }
    }
    #endregion

    #region TabGroupDeserializedEventArgs
    /// <summary>
    /// Provides data for the <see cref="C1Ribbon.TabGroupDeserialized"/> event.
    /// </summary>
	public class TabGroupDeserializedEventArgs : EventArgs
	{
        ///<summary>
        /// Creates a new instance of TabGroupDeserializedEventArgs.
        /// </summary>
		public TabGroupDeserializedEventArgs(RibbonContextualTabGroup tabGroup)
		{
			TabGroup = tabGroup;
        }
        /// <summary>
        /// Gets ribbon contextual tab group that has been deserialized.
        /// </summary>
        /// <remarks>
        /// Is used when the C1Ribbon.TabGroupDeserialized event is fired.
        /// </remarks>
        public RibbonContextualTabGroup TabGroup { get; }
        }
    #endregion

    #region GalleryEventArgs
	/// <summary>
	/// Provides data for the <see cref="RibbonGallery.GalleryItemClick"/> event.
	/// </summary>
	public class GalleryEventArgs : EventArgs
	{
		internal GalleryEventArgs(RibbonGalleryItem item)
		{
			GalleryItem = item;
		}
        /// <summary>
        /// Gets the RibbonGalleryItem that has been clicked.
        /// </summary>
        /// <remarks>
        /// To get a RibbonItem of the gallery item it is required to use the <see cref="RibbonGalleryItem.RibbonItem"/> property.
        /// </remarks>
        public RibbonGalleryItem GalleryItem { get; }
		}
	#endregion

    #region MeasureItemEventArgs

	/// <summary>
	/// Provides data for the <see cref="C1Ribbon.MeasureItem"/> event.
	/// </summary>
    /// <remarks>
    /// To allow resizing of the items, the <see cref="MeasureItemEventArgs"/> class contains <see cref="ItemWidth"/> and <see cref="ItemHeight"/> properties. They allow the user to get the
    /// size of the ribbon items and based on the values to resize the item.
    /// </remarks>
	public class MeasureItemEventArgs : EventArgs
    {
        internal MeasureItemEventArgs(Graphics g, RibbonItem item, int height, int width)
        {
            Graphics = g;
            Item = item;
            ItemHeight = height;
            ItemWidth = width;
        }
        /// <summary>
        /// Gets the Graphics object that allows to draw the item.
        /// </summary>
        /// <remarks>
        /// The user can draw the image in <see cref="C1Ribbon.MeasureItem"/> event. Any drawing operation in the event will be ignored.
        /// </remarks>
        public Graphics Graphics { get; }
        /// <summary>
        /// Gets the item that needs to be resized.
        /// </summary>
        public RibbonItem Item { get; }
        /// <summary>
        /// Gets or sets the recommended height of the item represented by the RibbonItem instance.
        /// </summary>
        public int ItemHeight { get; set; }
        /// <summary>
        /// Gets or sets the recommended width of the item represented by the RibbonItem instance.
        /// </summary>
        public int ItemWidth { get; set; }
        }
    #endregion

    #region DrawItemEventArgs
	/// <summary>
	/// Provides data for the <see cref="C1Ribbon.DrawItem"/> event.
	/// </summary>
    public class DrawItemEventArgs : EventArgs
    {
		internal DrawItemEventArgs(Graphics g, Rectangle bounds, Font font, Color foreColor, RibbonItem item, DrawItemState state)
        {
            Graphics = g;
            Bounds = bounds;
            Font = font;
            ForeColor = foreColor;
            Item = item;
            State = state;
        }
        /// <summary>
        /// Gets the rectangle that represents the bounds of the item.
        /// </summary>
        public Rectangle Bounds { get; }

        /// <summary>
        /// Gets the font to be used to draw the text.
        /// </summary>
        public Font Font { get; }

        /// <summary>
        /// Gets the color of the text.
        /// </summary>
        public Color ForeColor { get; }

        /// <summary>
        /// Gets the Graphics object that allows to draw the item.
        /// </summary>
        /// <remarks>
		/// The user can draw the image in <see cref="C1Ribbon.DrawItem"/> event. Any drawing operation in the event will be ignored.
        /// </remarks>
        public Graphics Graphics { get; }

        /// <summary>
        /// Gets the item that needs to be drawn.
        /// </summary>
        public RibbonItem Item { get; }

        /// <summary>
        /// Gets the current state of the item to be drawn.
        /// </summary>
        public DrawItemState State { get; }

        /// <summary>
        /// Draws the ribbon item background.
        /// </summary>
        public virtual void DrawBackground()
        {
            // Takes its style from the first child element, so the item's ribbon element must have
            // at least one child, otherwise indexing throws.
            Item.XRibbonElement.RenderContent(Item.XRibbonElement.Children[0].RenderStyle, Graphics, null, Bounds);
        }
        }
    #endregion

    #region PrepareDateTimeFormatEventArgs
    /// <summary>
    /// Provides data for the <see cref="DatePicker.PrepareDateTimeFormat"/> event.
    /// </summary>
    public class PrepareDateTimeFormatEventArgs : EventArgs
    {
        internal PrepareDateTimeFormatEventArgs(DateTimeFormatInfo dfi)
        {
            DateTimeFormat = dfi;
        }

        /// <summary>
        /// Gets the <see cref="DateTimeFormatInfo"/> instance.
		/// </summary>
        public DateTimeFormatInfo DateTimeFormat { get; }
		}
    #endregion

    #region PrepareNumberFormatEventArgs
    /// <summary>
    /// Provides data for the <see cref="NumericBox.PrepareNumberFormat"/> event.
    /// </summary>
    public class PrepareNumberFormatEventArgs : EventArgs
    {
        internal PrepareNumberFormatEventArgs(NumberFormatInfo nfi)
        {
            NumberFormat = nfi;
        }

        /// <summary>
        /// Gets the <see cref="NumberFormatInfo"/> instance.
        /// </summary>
        public NumberFormatInfo NumberFormat { get; }
        }
    #endregion

    #region QatItemsChangedEventArgs
    /// <summary>
    /// Provides data for <see cref="C1Ribbon.QatItemsChanged"/> event.
    /// </summary>
    public class QatItemsChangedEventArgs : EventArgs
    {
        internal QatItemsChangedEventArgs(QatItemAction action, Component item)
        {
            Action = action;
            Item = item;
        }

        /// <summary>
        /// Gets the action on RibbonItem associated with the event.
        /// </summary>
        public QatItemAction Action { get; }

        /// <summary>
        /// Gets the item associated with the event.
        /// </summary>
        public Component Item { get; }
    }

    #endregion

    #region C1SpinContainerClickEventArgs

    /// <summary>
    /// Provides data for the <see cref="SpinContainer.Click" /> event.
    /// </summary>
    public class SpinButtonClickEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of SpinButtonClickEventArgs.
        /// </summary>
        public SpinButtonClickEventArgs(int delta)
        {
            Delta = delta;
        }

        /// <summary>
        /// Gets the delta of the spin button click.
        /// </summary>
        public int Delta { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="SpinContainer" />'s Click event has been fully
    /// handled.
    /// </summary>
    public bool Handled { get; set; }
        }
    #endregion

    #region ShouldDrawFontEventArgs
    /// <summary>
    /// Provides data for the <see cref="RibbonFontComboBox.ShouldDrawFont"/> event.
    /// </summary>
    public class ShouldDrawFontEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value that determines if the font should be drawn with its rendering, true by default.
        /// </summary>
        public bool ShouldDraw
        {
            // Backed by a field that starts true, so a handler that does nothing leaves the font
            // drawn.
            get { return _shouldDraw; }
            set { _shouldDraw = value; }
        }

        internal ShouldDrawFontEventArgs(FontFamily fontFamily, bool drawUsingDefaultFont)
        {
            FontFamily = fontFamily;
            DrawUsingDefaultFont = drawUsingDefaultFont;
        }

        /// <summary>
        /// Gets the <see cref="FontFamily"/> to be used during rendering.
        /// </summary>
        public FontFamily FontFamily { get; }

        /// <summary>
        /// Gets font name to be used during rendering.
        /// </summary>
		public string FontName
		{
			// Throws if FontFamily is null, since the getter dereferences it without a check.
			get { return FontFamily.Name; }
		}

		/// <summary>
		/// Gets or sets a value that determines whether or not the font sample will be drawn using font given by the FontFamily property, true by default.
		/// </summary>
		public bool DrawUsingDefaultFont { get; set; }

        /// <summary>
        /// Initialized to true so that the default answer is to draw.
        /// </summary>
        private bool _shouldDraw = true;
    }
    #endregion

    #region ToolTipLinkClickedEventArgs
    /// <summary>
    /// Provides methods and properties for the <see cref="RibbonToolTip.LinkClicked"/> event.
    /// </summary>
    public class ToolTipLinkClickedEventArgs: EventArgs
    {
        ///<summary>
        /// Creates a new instance of ToolTipLinkClickedEventArgs.
        /// </summary>
        public ToolTipLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            Button = button;
            HRef = hRef;
            Target = target;
        }

        /// <summary>
        /// Gets the mouse button that was pressed.
        /// </summary>
        /// <remarks>
        /// Using this you can make different action for right and left button click. For example, navigate to help page on left-click and show menu on right click with items like "View Video" or "Help Page".
        /// </remarks>
        public MouseButtons Button { get; }

        /// <summary>
        /// Gets the reference of the clicked link.
        /// </summary>
        /// <remarks>HRef is the reference which is specified after the href attribute of the link.</remarks>
        public string HRef { get; }

        /// <summary>
        /// Gets the target of the clicked link.
        /// </summary>
        /// <remarks>
        /// Target is specified after the target attribute of the link. For example, _top opens in top frame.
        /// </remarks>
        public string Target { get; }
    }
    #endregion

    #region ToolTipPositionEventArgs
    /// <summary>
    /// Provides data for the <see cref="RibbonToolTip.PositionToolTip"/> event.
    /// </summary>
    public class ToolTipPositionEventArgs: EventArgs
    {
        ///<summary>
        /// Creates a new instance of ToolTipPositionEventArgs.
        /// </summary>
        public ToolTipPositionEventArgs(Rectangle componentBounds, Point location, string text, Component component)
        {
            Text = text;
            Location = location;
            ComponentBounds = componentBounds;
            Component = component;
        }

        /// <summary>
        /// Gets the ribbon item or component to what the tool tip has been invoked.
        /// </summary>
        public Component Component { get; }

        /// <summary>
        /// Gets or sets the position of the tool tip from current component.
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// Gets the bounds of the ribbon item or component.
        /// </summary>
        public Rectangle ComponentBounds { get; }

        /// <summary>
        /// Gets or sets the text to be displayed on the tool tip.
        /// </summary>
        public string Text { get; set; }
    }
    #endregion

    #region UpdatingItemStyleEventArgs
    /// <summary>
    /// Provides data for the <see cref="C1Ribbon.UpdatingItemStyle"/> event.
	/// </summary>
    public class UpdatingItemStyleEventArgs : EventArgs
    {
        ///<summary>
        /// Creates a new instance of UpdatingItemStyleEventArgs.
        /// </summary>
        public UpdatingItemStyleEventArgs(RibbonItem item)
        {
            RibbonItem = item;
        }

        /// <summary>
        /// Gets the Ribbon item.
        /// </summary>
        public RibbonItem RibbonItem { get; }

        /// <summary>
        /// Gets or sets the color of foreground of the editor relative to this ribbon item.
        /// </summary>
        /// <remarks>
        /// This property works only for SpinEdit and NumericEdit.
        /// </remarks>
        public Color ForeColorEditor { get; set; }

        /// <summary>
        /// Gets or sets the  foreground color of the ribbon item.
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// Gets a value indicating whether the ribbon item lies under the mouse.
        /// </summary>
        public bool IsHot { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the ribbon item is pressed.
        /// </summary>
        public bool IsPressed { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the ribbon item is enabled.
        /// </summary>
        public bool IsEnabled { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the dropdown of ribbon item is visible or not.
        /// </summary>
        public bool IsDroppedDown { get; internal set; }
        }
    #endregion

    #region SelectedViewChangedEventArgs
	/// <summary>
	/// Provides data for the <see cref="AppMenu.SelectedViewChanged"/> event.
	/// </summary>
    public class SelectedViewChangedEventArgs : EventArgs
    {
		/// <summary>
		/// Gets or sets selected view for BackstageView.
		/// </summary>
		/// <remarks>
		/// This is used to change the BackstageView from AppMenu
		/// </remarks>
		public Rectangle SelectedView { get; set; }
    }
    #endregion

	#region FormChildButton

	// form button decorations for MDI child forms.

	internal class FormChildButton : FormButton
	{
		public FormChildButton(C1RibbonForm form, FormButtonStyle style)
			: base(form, style)
		{
		}

		/// <summary>
		/// Places one MDI child caption button inside the parent window rectangle and updates its
		/// visibility and enabled state. Returns true only when Visible or Enabled changed, so the
		/// caller can redraw just then.
		/// </summary>
		internal override bool UpdateBounds(Rectangle windowRect)
		{
			int border;
			int yOffset;
			Rectangle bounds;
			int i;
			int buttonsWidth, buttonsHeight;
			StyleConstSet constSet = Form.RibbonStyle.ConstSet;
			bool bV;
			bool bE;

			// the buttons of the mdi child are displaced by the custom border width,
			// so they are placed below the title bar of the form.
			border = yOffset = Form.GetCustomBorder();

			// offset down by the button offset if the form isn't maximized.
			if (Form.State != FormWindowState.Maximized)
			{
				// A maximized child gets no extra button offset, so its buttons sit higher than on
				// a normal window.
				yOffset += constSet[StyleConst.FormButtonOffsetY];
			}

			// buttons go under the title bar.
			yOffset += constSet[StyleConst.FormTitleHeight];

			buttonsWidth = constSet[StyleConst.MdiChildButtonWidth];
			buttonsHeight = constSet[StyleConst.MdiFormTitleHeight];
			// Left to right, the buttons are laid out leftwards from the right border in the order
			// minimize, restore, close. With a width of 25: minimize at right minus 75, restore at
			// minus 50, close at minus 25.
			if (!Form.Rtl)
			{
				i = windowRect.Y + yOffset;
				bounds = new Rectangle();
				bounds.X = windowRect.X + windowRect.Width - border;
				switch (ButtonStyle)
				{
					case FormButtonStyle.MinimizeChild:
						bounds.X -= (buttonsWidth * 3);
						break;
					case FormButtonStyle.RestoreChild:
						bounds.X -= (buttonsWidth * 2);
						break;
					case FormButtonStyle.CloseChild:
						bounds.X -= buttonsWidth;
						break;
				}
			}
			else
			{
				// Right to left, the order is mirrored from the left border: close at border+0,
				// restore at +w, minimize at +2w.
				bounds = new Rectangle();
				i = windowRect.Y + yOffset;
				bounds.X = windowRect.X + border;
				switch (ButtonStyle)
				{
					case FormButtonStyle.MinimizeChild:
						bounds.X += (buttonsWidth * 2);
						break;
					case FormButtonStyle.RestoreChild:
						bounds.X += buttonsWidth;
						break;
				}
			}

			// Draw offsets are relative to the window origin, while Bounds is in the coordinates
			// of windowRect.
			DrawXOffset = bounds.X - windowRect.X;
			DrawYOffset = i - windowRect.Y;

			bounds.Y = i;
			bounds.Width = buttonsWidth;
			bounds.Height = buttonsHeight;
			Bounds = bounds;

			// Save the previous state before both flags are forced false, so the return value can
			// report whether anything changed.
			bV = Visible;
			bE = Enabled;
			Visible = Enabled = false;

			// only show min/restore if mdi child's form style allows for it
			switch (ButtonStyle)
			{
				case FormButtonStyle.MinimizeChild:
					// Minimize is always visible so a glyph is drawn, but it is enabled only when
					// the active MDI child allows minimizing. This assumes ActiveMdiChild is not
					// null.
					Visible = true;

					// only make it visible, so the draw function knows what to draw.
					if (Form.ActiveMdiChild.MinimizeBox == true)
					{
						Enabled = true;
					}
					break;
				case FormButtonStyle.RestoreChild:
					Visible = Enabled = true;
					break;
				case FormButtonStyle.CloseChild:
					Visible = Enabled = true;
					break;
			}

			// can't support form buttons if the form doesn't have a system menu.
			if (Form.HasSystemMenu == false)
			{
				// Runs after the switch so that a missing system menu hides every button whatever
				// its style.
				Visible = false;
			}

			return ((Visible != bV) || (Enabled != bE));
		}

		internal override void Render(Graphics g, int xOffset, int yOffset)
		{
			var doDraw = Visible;
			if (!doDraw)
			{
				return;
			}

			// Minimize and restore are tested in an if/else chain apart from close; the styles are
			// mutually exclusive, so at most one glyph is chosen.
			var glyph = StyleGlyph.None;
			if (ButtonStyle == FormButtonStyle.CloseChild)
			{
				glyph = StyleGlyph.CloseButton;
			}

			if (ButtonStyle == FormButtonStyle.RestoreChild)
			{
				glyph = StyleGlyph.RestoreButton;
			}
			else if (ButtonStyle == FormButtonStyle.MinimizeChild)
			{
				glyph = StyleGlyph.MinimizeButton;
			}

			var color = Color.Empty;
			Framework.IBrushProvider brushProvider = null;
			RibbonStyle context = Form.RibbonStyle;
			// Only the hot and pressed states set a brush, so the background is filled only in
			// those states; active and inactive draw just the glyph.
			switch (ButtonState)
			{
				case FormButtonState.Active:
					color = context.ColorSet[StyleColor.FormActiveGlyph];
					break;

				case FormButtonState.Hot:

					// glyph color took hot button's color.
					if (ButtonStyle == FormButtonStyle.CloseChild)
					{
						color = context.ColorSet[StyleColor.FormHotCloseButton];
						brushProvider = context.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
					}
					else
					{
						color = context.ColorSet[StyleColor.FormHotGlyph];
						brushProvider = context.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}

					break;

				case FormButtonState.Inactive:
					// An inactive button that is disabled, such as minimize on a child that
					// forbids it, takes the disabled glyph color.
					color = context.ColorSet[Enabled ? StyleColor.FormInactiveGlyph : StyleColor.DisabledFormInactiveGlyph];
					break;

				case FormButtonState.Pressed:
					if (ButtonStyle == FormButtonStyle.CloseChild)
					{
						color = context.ColorSet[StyleColor.FormPressedCloseButton];
						brushProvider = context.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{

						color = context.ColorSet[StyleColor.FormPressedGlyph];
						brushProvider = context.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
					}

					break;
			}

			if (Form.Rtl)
			{
				// Right to left, the caller's offset is mirrored so that subtracting it still
				// moves the button in the right direction.
				xOffset = -xOffset;
			}

			var rect = new Rectangle(DrawXOffset - xOffset, DrawYOffset - yOffset, Bounds.Width, Bounds.Height);
			if (brushProvider != null)
			{
				var brush = brushProvider.GetBrush(rect);

				if (brush != null)
				{
					g.FillRectangle(brush, rect);

					// Some brush providers return shared brushes; the brush is disposed only when
					// the provider says it belongs to this call.
					if (brushProvider.DisposeBrushAfterUse)
					{
						brush.Dispose();
					}
				}
			}

			// A ready-made colored glyph from the style is used first; the path icon renderer
			// below is only the fallback.
			var image = context.GlyphSet.GetColored(glyph, color, Form.Rtl);
			if (image == null)
			{
				// The icon and renderer are rebuilt only when the glyph changes, and the old
				// renderer is disposed before it is replaced.
				if (Glyph != glyph)
				{
					Glyph = glyph;
					Icon = context.GlyphSet.CreateIcon(glyph);

					if (Renderer != null)
					{
						Renderer.Dispose();
					}

					// The icon is authored at 96 DPI; the renderer is given the device DPI just
					// below so it can scale.
					Renderer = new Framework.PathIconRenderer(Icon, 96);
				}

				Renderer.Color = color;
				Renderer.DeviceDpi = Util.DeviceDpi;
				Renderer.RightToLeft = Form.RightToLeftLayout && Form.RightToLeft == RightToLeft.Yes;

				var drawingSize = Util.SizeScale(Icon.Size);
				image = Renderer.GetImage();
				if (image != null)
				{
					// Centers the scaled icon inside the button: with a rect width of 46 and an
					// icon width of 10, the image starts 18 pixels in from rect.X.
					g.DrawImage(image, (rect.Width - drawingSize.Width) / 2 + rect.X, (rect.Height - drawingSize.Height) / 2 + rect.Y, drawingSize.Width, drawingSize.Height);
				}
			}
			else
			{
				var glyphSize = context.GlyphSet.GetSize(glyph);
				g.DrawImage(image, (rect.Width - glyphSize.Width) / 2 + rect.X, (rect.Height - glyphSize.Height) / 2 + rect.Y, glyphSize.Width, glyphSize.Height);
			}
		}
	}
	#endregion

	#region FormChildIcon
	// form icon for mdi children.

	internal class FormChildIcon : FormIcon
	{
		public FormChildIcon(C1RibbonForm form)
			: base(form)
		{
		}

		/// <summary>
		/// Shows the icon only for forms with a system menu, a visible icon and a title bar, and
		/// never for fixed dialogs or tool windows. Returns true when visibility changed. Bounds
		/// are left as they were when the icon is hidden.
		/// </summary>
		internal override bool UpdateBounds(Rectangle windowRect)
		{
			var visible = Visible;
			Visible = false;
			var borderStyle = Form.FormBorderStyle;
			if ((Form.HasSystemMenu == true) && (Form.ShowIcon == true) && (Form.HasTitleBar == true) && (borderStyle != FormBorderStyle.FixedDialog) && (borderStyle != FormBorderStyle.FixedToolWindow) && (borderStyle != FormBorderStyle.SizableToolWindow))
			{
				Visible = true;
				int border = Form.GetCustomBorder();
				int xOffset, yOffset;
				int buttonsHeight;
				StyleConstSet constSet = Form.RibbonStyle.ConstSet;
				xOffset = constSet[StyleConst.FormIconOffsetX] + border;
				yOffset = constSet[StyleConst.FormIconOffsetY] + border + constSet[StyleConst.FormTitleHeight];
				buttonsHeight = constSet[StyleConst.MdiFormTitleHeight];
				// Scaled by the DPI, so the base 18 pixels grow on high-DPI displays.
				int iconSize = Util.Scale(RibbonConst.WindowChild_IconSize);
				if (!Form.Rtl)
				{
					// The hit area runs from the left border to the right edge of the icon,
					// covering the X offset plus the icon size, and is as tall as the MDI title.
					Bounds = new Rectangle(windowRect.X + border, windowRect.Y + border + constSet[StyleConst.FormTitleHeight], xOffset + iconSize - border, buttonsHeight);
					DrawXOffset = xOffset;
					DrawYOffset = yOffset;
				}
				else
				{
					// Right to left, the icon is mirrored so its right edge sits xOffset in from
					// the right of the window; the hit area keeps the same width.
					Bounds = new Rectangle(windowRect.X + windowRect.Width - xOffset - iconSize, windowRect.Y + border + constSet[StyleConst.FormTitleHeight], xOffset + iconSize - border, buttonsHeight);
					DrawXOffset = windowRect.Width - xOffset - iconSize;
					DrawYOffset = yOffset;
				}
			}

			return (Visible != visible);
		}

		internal override void Render(Graphics g)
		{
			// Nothing is drawn if the form supplies no icon, even when UpdateBounds marked it
			// visible.
			if (Visible && (Form.WindowChildIcon != null))
			{
				int size = Util.Scale(RibbonConst.WindowChild_IconSize);
				g.DrawImage(Form.WindowChildIcon, DrawXOffset, DrawYOffset, size, size);
			}
		}

	}
	#endregion

}
