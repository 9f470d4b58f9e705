/*
 * Keeps the Ribbon's rich tooltip settings by wrapping a C1SuperTooltipBase. Almost every public
 * property reads and writes the wrapped tooltip directly, so this object holds little state beyond
 * PlacementMode and the defaults. Defaults are tracked in two ways. Colors, font and the two
 * derived delays count as changed when they differ from a stored default value. Gradient, shadow,
 * border, rounded corners and fading count as changed only after their setter has run, which sets
 * a flag. The internal Default* properties let the owner move those defaults and push them to the
 * tooltip only while the user has not overridden them. Load and Save round-trip everything through
 * XML attributes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.SuperTooltip;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Rich tooltip in the Ribbon control.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class ToolTipSettings
	{
        #region Default

        /// <summary>
        /// Built-in defaults. The constructor copies them into the per-instance default fields, and
        /// the ResetDefault* methods restore them; both colors are fully opaque ARGB values.
        /// </summary>
        private static readonly Color s_defaultBorderColor	= Color.FromArgb(255, 190, 190, 190);
		private static readonly Color s_defaultForeColor	= Color.FromArgb(255, 93, 93, 93);
        private static readonly Color s_defaultBackColor    = Color.White;
        private const bool s_defaultBorder = true;
        private const bool s_defaultShadow = false;
        private const bool s_defaultRoundedCorners = true;
        private const bool s_defaultUseFading = true;

        #endregion

        #region Fields

        /// <summary>
        /// The wrapped tooltip, assigned once; all public properties except PlacementMode store
        /// their values on it.
        /// </summary>
        private readonly C1.Win.SuperTooltip.C1SuperTooltipBase _toolTip;
        /// <summary>
        /// Current defaults. The appearance properties fall back to these on reset and compare
        /// against them when deciding whether to persist; the owner can change them through the
        /// internal Default* properties.
        /// </summary>
        private Font _defaultFont;
        /// <summary>
        /// The constructor never assigns this field, so it holds the enum's zero value until
        /// DefaultGradient is set.
        /// </summary>
        private ToolTipGradient _defaultGradient;
        private Color _defaultBorderColor;
        private Color _defaultForeColor;
        private Color _defaultBackColor;
        private bool _defaultBorder;
        private bool _defaultShadow;
        private bool _defaultRoundedCorners;
        private bool _defaultUseFading;
        /// <summary>
        /// The matching public setter sets each flag to true and its Reset method sets it back to
        /// false. For these five properties the flag, not a value comparison, decides whether the
        /// value is saved, so a value explicitly set equal to the default still counts as changed.
        /// </summary>
        private bool _serializeRoundedCorners;
        private bool _serializeUseFading;
        private bool _serializeShadow;
        private bool _serializeBorder;
        private bool _serializeBackgroundGradient;

        #endregion

        #region Constructor

        /// <summary>
        /// Copies the built-in defaults into the instance and applies the delays, border color,
        /// gradient, font and colors to the tooltip. Border, shadow, rounded corners and fading are
        /// not pushed to the tooltip here.
        /// </summary>
        internal ToolTipSettings(C1.Win.SuperTooltip.C1SuperTooltipBase toolTip, Font defaultFont)
        {
            _defaultBorderColor = s_defaultBorderColor;
            _defaultForeColor = s_defaultForeColor;
            _defaultBackColor = s_defaultBackColor;
            _defaultBorder = s_defaultBorder;
            _defaultRoundedCorners = s_defaultRoundedCorners;
            _defaultUseFading = s_defaultUseFading;

            _toolTip = toolTip;
            _defaultFont = defaultFont;

            // 900 ms and 1000000 ms are the same defaults that Load, Save and the delay setters
            // use; 1000000 ms is about 16.7 minutes.
            _toolTip.AutomaticDelay = 900;
            _toolTip.AutoPopDelay = 1000000;
            _toolTip.BorderColor = _defaultBorderColor;
            // The cast between the two gradient enums works on their underlying numbers, so those
            // numbers must correspond.
            _toolTip.BackgroundGradient = (C1.Win.SuperTooltip.BackgroundGradient)_defaultGradient;
            _toolTip.Font = defaultFont;
            _toolTip.BackColor = _defaultBackColor;
            _toolTip.ForeColor = _defaultForeColor;
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// Every setting is either applied from an attribute of node through its public setter or
        /// reset to its default when the attribute is absent, so the result does not depend on
        /// earlier state. Malformed text makes int.Parse, bool.Parse or Enum.Parse throw, which
        /// leaves the settings partly loaded.
        /// </summary>
        internal void Load(XmlNode node)
        {
            this.Active = XmlUtil.Read(node, "active", true);
			// AutomaticDelay has to be read before AutoPopDelay because its setter resets
			// AutoPopDelay. The same order lets the InitialDelay and ReshowDelay resets below
			// derive from the loaded AutomaticDelay.
			this.AutomaticDelay = XmlUtil.Read(node, "automaticDelay", 900);
			this.AutoPopDelay = XmlUtil.Read(node, "autoPopDelay", 1000000);
            this.ShowAlways = XmlUtil.Read(node, "showAlways", false);
            
            // An empty string stands for a missing attribute; InitialDelay then resets to
            // AutomaticDelay, for example 900.
            string val = XmlUtil.Read(node, "initialDelay", string.Empty);
            if (val.Length > 0) this.InitialDelay = int.Parse(val);
            else this.ResetInitialDelay();
            
            // The reset value is AutomaticDelay / 5 with integer division, so 900 gives 180 and
            // 1001 gives 200.
            val = XmlUtil.Read(node, "reshowDelay", string.Empty);
            if (val.Length > 0) this.ReshowDelay = int.Parse(val);
            else this.ResetReshowDelay();
            
            // Enum.Parse expects the member name that Save writes with ToString.
            val = XmlUtil.Read(node, "backgroundGradient", string.Empty);
            if (val.Length > 0) this.BackgroundGradient = (ToolTipGradient)Enum.Parse(typeof(ToolTipGradient), val);
            else this.ResetBackgroundGradient();
            
            // The hex attribute written by Save is checked first, and the decimal backColor
            // attribute is read only when it is absent. With AllowHexSpecifier, FFFFFFFF parses to
            // -1, the ARGB of opaque white, so negative ARGB values round-trip.
            val = XmlUtil.Read(node, "backColor0x", string.Empty);
            if (val.Length > 0) this.BackColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, System.Globalization.NumberStyles.AllowHexSpecifier));
            else
            {
                val = XmlUtil.Read(node, "backColor", string.Empty);
                if (val.Length > 0) this.BackColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
                else this.ResetBackColor();
            }
            
            // Same hex-first, decimal-fallback order as the back color.
            val = XmlUtil.Read(node, "foreColor0x", string.Empty);
            if (val.Length > 0) this.ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, System.Globalization.NumberStyles.AllowHexSpecifier));
            else
            {
                val = XmlUtil.Read(node, "foreColor", string.Empty);
                if (val.Length > 0) this.ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
                else this.ResetForeColor();
            }
            
            // The font text is parsed with the invariant culture, matching Save, so the stored
            // text does not depend on the current culture.
            val = XmlUtil.Read(node, "font", string.Empty);
            if (val.Length > 0)
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                this.Font = (Font)fontConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, val);
            }
            else this.ResetFont();
            
            // These flag-tracked properties read the raw attribute so that its presence decides:
            // if present, the value and its flag are set; if absent, both are reset.
            XmlAttribute attr = node.Attributes["shadow"];
            if (attr != null) this.Shadow = bool.Parse(attr.Value);
            else this.ResetShadow();
            
            attr = node.Attributes["border"];
            if (attr != null) this.Border = bool.Parse(attr.Value);
            else this.ResetBorder();
            
            // Same hex-first, decimal-fallback order as the other colors.
            val = XmlUtil.Read(node, "borderColor0x", string.Empty);
            if (val.Length > 0) this.BorderColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, System.Globalization.NumberStyles.AllowHexSpecifier));
            else
            {
                val = XmlUtil.Read(node, "borderColor", string.Empty);
                if (val.Length > 0) this.BorderColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
                else this.ResetBorderColor();
            }
            
            this.BackgroundImage = XmlUtil.ReadImage(node, "backgroundImage");

            // TileStretch is both the fallback here and the value Save omits, which keeps the two
            // in step.
            val = XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
            if (val.Length > 0) this.BackgroundImageLayout = (C1.Win.Ribbon.BackgroundImageLayout)Enum.Parse(typeof(C1.Win.Ribbon.BackgroundImageLayout), val);
            else this.BackgroundImageLayout = C1.Win.Ribbon.BackgroundImageLayout.TileStretch;

            this.IsBalloon = XmlUtil.Read(node, "isBalloon", false);
            
            attr = node.Attributes["roundedCorners"];
            if (attr != null) this.RoundedCorners = bool.Parse(attr.Value);
            else this.ResetRoundedCorners();
            
            this.StripAmpersands = XmlUtil.Read(node, "stripAmpersands", false);

            attr = node.Attributes["useFading"];
            if (attr != null) this.UseFading = bool.Parse(attr.Value);
            else this.ResetUseFading();
            
            // These use the same defaults that Save passes: 1.0, false and 0.
            this.Opacity = XmlUtil.Read(node, "opacity", 1.0);
            this.HitTestVisible = XmlUtil.Read(node, "hitTestVisible", false);
            this.MaximumWidth = XmlUtil.Read(node, "maximumWidth", 0);
            
            // Default is the fallback here and the value Save leaves out.
            val = XmlUtil.Read(node, "placementMode", string.Empty);
            if (val.Length > 0) this.PlacementMode = (C1.Win.Ribbon.PlacementMode)Enum.Parse(typeof(C1.Win.Ribbon.PlacementMode), val);
            else this.PlacementMode = PlacementMode.Default;

            // The collection is cleared first, so loading replaces images rather than appending.
            // After this line node refers to the images child, so no attribute of the settings
            // element can be read below it.
            this.Images.Clear();
            node = node.SelectSingleNode("images");
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Whitespace and comment nodes are skipped. Element names are not checked, so
                    // any element child with a key and an image is accepted.
                    if (child.NodeType != XmlNodeType.Element) continue;
                    ImageEntry entry = new ImageEntry();
                    entry.Key = XmlUtil.Read(child, "key", string.Empty);
                    entry.Image = XmlUtil.ReadImage(child, "image");
                    // Entries lacking a key or an image are dropped without error, like the
                    // entries Save skips.
                    if (entry.Key.Length > 0 && entry.Image != null) this.Images.Add(entry);
                }
            }
        }
        
        /// <summary>
        /// Writes one toolTipSettings element. The defaults given to XmlUtil.Write and the
        /// ShouldSerialize checks mirror the fallbacks in Load, so each value left out comes back
        /// through its Reset method or default when loaded.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("toolTipSettings");
            
            XmlUtil.Write(writer, "active", this.Active, true);
            XmlUtil.Write(writer, "automaticDelay", this.AutomaticDelay, 900);
			XmlUtil.Write(writer, "autoPopDelay", this.AutoPopDelay, 1000000);
            XmlUtil.Write(writer, "showAlways", this.ShowAlways, false);
            
            // InitialDelay and ReshowDelay are written only when they differ from the values
            // derived from AutomaticDelay.
            if (this.ShouldSerializeInitialDelay())
                writer.WriteAttributeString("initialDelay", this.InitialDelay.ToString());
            
            if (this.ShouldSerializeReshowDelay())
                writer.WriteAttributeString("reshowDelay", this.ReshowDelay.ToString());
            if (this.ShouldSerializeBackgroundGradient())
                writer.WriteAttributeString("backgroundGradient", this.BackgroundGradient.ToString());
            
            // Colors are written as eight hex digits of the ARGB value, for example opaque white
            // as FFFFFFFF, under the 0x-suffixed names that Load checks first.
            if (this.ShouldSerializeBackColor())
                writer.WriteAttributeString("backColor0x", this.BackColor.ToArgb().ToString("X8"));
            
            if (this.ShouldSerializeForeColor())
                writer.WriteAttributeString("foreColor0x", this.ForeColor.ToArgb().ToString("X8"));
            
            if (this.ShouldSerializeFont())
            {
                // The invariant culture matches the parse in Load.
                string val = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", val);
            }
            
            // bool.ToString writes True or False, and bool.Parse in Load accepts either case.
            if (this.ShouldSerializeShadow())
                writer.WriteAttributeString("shadow", this.Shadow.ToString());
            
            if (this.ShouldSerializeBorder())
                writer.WriteAttributeString("border", this.Border.ToString());
            
            if (this.ShouldSerializeBorderColor())
                writer.WriteAttributeString("borderColor0x", this.BorderColor.ToArgb().ToString("X8"));
            
            if (this.BackgroundImage != null)
                XmlUtil.WriteImage(writer, "backgroundImage", this.BackgroundImage);
            
            if (this.BackgroundImageLayout != C1.Win.Ribbon.BackgroundImageLayout.TileStretch)
                writer.WriteAttributeString("backgroundImageLayout", this.BackgroundImageLayout.ToString());

            XmlUtil.Write(writer, "isBalloon", this.IsBalloon, false);
            
            if (this.ShouldSerializeRoundedCorners())
                writer.WriteAttributeString("roundedCorners", this.RoundedCorners.ToString());
            
            XmlUtil.Write(writer, "stripAmpersands", this.StripAmpersands, false);
            
            if (this.ShouldSerializeUseFading())
                writer.WriteAttributeString("useFading", this.UseFading.ToString());
            
            XmlUtil.Write(writer, "opacity", this.Opacity, 1.0);
            XmlUtil.Write(writer, "hitTestVisible", this.HitTestVisible, false);
            XmlUtil.Write(writer, "maximumWidth", this.MaximumWidth, 0);
            
            if (this.PlacementMode != PlacementMode.Default)
                writer.WriteAttributeString("placementMode", this.PlacementMode.ToString());
            
            // The images element is written whenever the collection is non-empty, even if every
            // entry is then skipped; Load reads such an empty element as no images.
            if (this.Images.Count > 0)
            {
                writer.WriteStartElement("images");
                foreach (ImageEntry entry in this.Images)
                {
                    if (string.IsNullOrEmpty(entry.Key) || entry.Image == null) continue;
                    // Load accepts any element child, so this element name only matters to other
                    // readers of the XML.
                    writer.WriteStartElement("imageEntry");
                    writer.WriteAttributeString("key", entry.Key);
                    XmlUtil.WriteImage(writer, "image", entry.Image);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            
            // Closes the toolTipSettings element opened at the start.
            writer.WriteEndElement();
        }

        #endregion

        #region Default properties ---

        /// <summary>
        /// The tooltip follows a new default only while its current font still equals the old
        /// default, meaning the user has not picked another. The check must run before _defaultFont
        /// is replaced, or it would compare against the new value.
        /// </summary>
        internal Font DefaultFont
        {
            get { return _defaultFont; }
            set
            {
                if (!this.ShouldSerializeFont())
                {
                    _toolTip.Font = value;
                }
                _defaultFont = value;
            }
        }

        /// <summary>
        /// For the gradient, the serialize flag decides instead of a value comparison: while it is
        /// unset, the tooltip follows each new default.
        /// </summary>
        internal ToolTipGradient DefaultGradient
        {
            get { return _defaultGradient; }
            set
            {
                if (!this.ShouldSerializeBackgroundGradient())
                {
                    _toolTip.BackgroundGradient = (C1.Win.SuperTooltip.BackgroundGradient)value;
                }
                _defaultGradient = value;
            }
        }

        /// <summary>
        /// For example, if BackColor is still White and the default becomes Beige, BackColor moves
        /// to Beige. If the user had chosen Blue, it stays Blue and only the stored default
        /// changes.
        /// </summary>
        internal Color DefaultBackColor
        {
            get { return _defaultBackColor; }
            set
            {
                if (!this.ShouldSerializeBackColor())
                {
                    _toolTip.BackColor = value;
                }
                _defaultBackColor = value;
            }
        }

        /// <summary>
        /// Goes through the setter, so the tooltip is updated under the same rule.
        /// </summary>
        internal void ResetDefaultBackColor()
        {
            this.DefaultBackColor = s_defaultBackColor;
        }

        internal Color DefaultForeColor
        {
            get { return _defaultForeColor; }
            set
            {
                if (!this.ShouldSerializeForeColor())
                {
                    _toolTip.ForeColor = value;
                }
                _defaultForeColor = value;
            }
        }

        internal void ResetDefaultForeColor()
        {
            this.DefaultForeColor = s_defaultForeColor;
        }

        internal Color DefaultBorderColor
        {
            get { return _defaultBorderColor; }
            set
            {
                if (!this.ShouldSerializeBorderColor())
                {
                    _toolTip.BorderColor = value;
                }
                _defaultBorderColor = value;
            }
        }

        internal void ResetDefaultBorderColor()
        {
            this.DefaultBorderColor = s_defaultBorderColor;
        }

        internal bool DefaultBorder
        {
            get { return _defaultBorder; }
            set
            {
                if (!this.ShouldSerializeBorder())
                {
                    _toolTip.Border = value;
                }
                _defaultBorder = value;
            }
        }

        internal void ResetDefaultBorder()
        {
            this.DefaultBorder = s_defaultBorder;
        }

        internal bool DefaultShadow
        {
            get { return _defaultShadow; }
            set
            {
                if (!this.ShouldSerializeShadow())
                {
                    _toolTip.Shadow = value;
                }
                _defaultShadow = value;
            }
        }

        internal void ResetDefaultShadow()
        {
            this.DefaultShadow = s_defaultShadow;
        }

        /// <summary>
        /// Reads _serializeRoundedCorners directly, which gives the same answer as
        /// ShouldSerializeRoundedCorners.
        /// </summary>
        internal bool DefaultRoundedCorners
        {
            get { return _defaultRoundedCorners; }
            set
            {
                if (!_serializeRoundedCorners)
                {
                    _toolTip.RoundedCorners = value;
                }
                _defaultRoundedCorners = value;
            }
        }

        internal void ResetDefaultRoundedCorners()
        {
            this.DefaultRoundedCorners = s_defaultRoundedCorners;
        }

        /// <summary>
        /// Like DefaultRoundedCorners, this reads the flag field directly.
        /// </summary>
        internal bool DefaultUseFading
        {
            get { return _defaultUseFading; }
            set
            {
                if (!_serializeUseFading)
                {
                    _toolTip.UseFading = value;
                }
                _defaultUseFading = value;
            }
        }

        internal void ResetDefaultUseFading()
        {
            this.DefaultUseFading = s_defaultUseFading;
        }

        #endregion

        #region Public properties ---

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is currently active.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Active", "Gets or sets a value indicating whether the tooltip is currently active.")]
        [DefaultValue(true)]
        public bool Active
        {
            get { return _toolTip.Active; }
            set { _toolTip.Active = value; }
        }
        
        /// <summary>
        /// The automatic delay for the rich tooltip.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutomaticDelay", "The automatic delay for the rich tooltip.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(900)]
        public int AutomaticDelay
        {
            get { return _toolTip.AutomaticDelay; }
            set
            {
                // A negative value falls back to 900 instead of throwing.
                if (value < 0) value = 900;
                _toolTip.AutomaticDelay = value;
                // Passing -1 makes the AutoPopDelay setter substitute 1000000, so every
                // AutomaticDelay change also resets AutoPopDelay to its default.
                this.AutoPopDelay = -1;
            }
        }
        
        /// <summary>
        /// The period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutoPopDelay", "The period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.")]
        [DefaultValue(1000000)]
        public int AutoPopDelay
        {
            get { return _toolTip.AutoPopDelay; }
            set
            {
                // Negative values become 1000000; the AutomaticDelay setter relies on this by
                // passing -1.
                if (value < 0) value = 1000000;
                _toolTip.AutoPopDelay = value;
            }
        }
        
        /// <summary>
        /// Indicates whether a tooltip window is displayed even when its parent control is not active.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ShowAlways", "Indicates whether a tooltip window is displayed even when its parent control is not active.")]
        [DefaultValue(false)]
        public bool ShowAlways
        {
            get { return _toolTip.ShowAlways; }
            set { _toolTip.ShowAlways = value; }
        }
        
        /// <summary>
        /// The time that passes before the tooltip appears.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.InitialDelay", "The time that passes before the tooltip appears.")]
        public int InitialDelay
        {
            get { return _toolTip.InitialDelay; }
            set
            {
                // A negative value resets the delay to AutomaticDelay instead of being stored.
                if (value < 0)
                {
                    this.ResetInitialDelay();
                    return;
                }
                
                _toolTip.InitialDelay = value;
            }
        }

        /// <summary>
        /// ShouldSerializeX and ResetX follow the naming pattern that WinForms designers use to
        /// decide whether to persist a property and to offer Reset; Save calls them too. The
        /// default here is AutomaticDelay itself, so an InitialDelay equal to it is not saved.
        /// </summary>
        protected bool ShouldSerializeInitialDelay()
        {
            return this.InitialDelay != this.AutomaticDelay;
        }

        protected void ResetInitialDelay()
        {
            this.InitialDelay = this.AutomaticDelay;
        }
        
        /// <summary>
        /// The length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ReshowDelay", "The length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.")]
        public int ReshowDelay
        {
            get { return _toolTip.ReshowDelay; }
            set
            {
                if (value < 0)
                {
                    this.ResetReshowDelay();
                    return;
                }
                _toolTip.ReshowDelay = value;
            }
        }

        protected bool ShouldSerializeReshowDelay()
        {
            // With AutomaticDelay 900, a ReshowDelay of 180 is treated as the default and 200 is
            // saved.
            return this.ReshowDelay != this.AutomaticDelay / 5;
        }

        protected void ResetReshowDelay()
        {
            this.ReshowDelay = this.AutomaticDelay / 5;
        }
        
        /// <summary>
        /// Specifies a background gradient for the tooltips.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundGradient", "Specifies a background gradient for the tooltips.")]
        public ToolTipGradient BackgroundGradient
        {
            get { return (ToolTipGradient)_toolTip.BackgroundGradient; }
            set
            {
                _toolTip.BackgroundGradient = (C1.Win.SuperTooltip.BackgroundGradient)value;
                // Marks the gradient as user-set even if the value equals the default.
                _serializeBackgroundGradient = true;
            }
        }

        protected bool ShouldSerializeBackgroundGradient()
        {
            return _serializeBackgroundGradient;
        }

        protected void ResetBackgroundGradient()
        {
            // Restores the current default gradient, not a built-in one, and clears the flag so
            // Save omits it.
            _toolTip.BackgroundGradient = (C1.Win.SuperTooltip.BackgroundGradient)_defaultGradient;
            _serializeBackgroundGradient = false;
        }
        
        /// <summary>
        /// The background color of the tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackColor", "The background color of the tooltip window.")]
        public Color BackColor
        {
            get { return _toolTip.BackColor; }
            set
            {
                // Any color that is not fully opaque, such as Color.Transparent with alpha 0, is
                // replaced by the current default back color, so a translucent background cannot
                // be set through this property.
                if (value.A < 255) value = _defaultBackColor;
                _toolTip.BackColor = value;
            }
        }

        protected bool ShouldSerializeBackColor()
        {
            // Color equality also compares how a color was created. Color.White and
            // Color.FromArgb(255, 255, 255, 255) are unequal here, so the latter would be saved.
            return this.BackColor != _defaultBackColor;
        }

        protected void ResetBackColor()
        {
            this.BackColor = _defaultBackColor;
        }
        
        /// <summary>
        /// The foreground color of the tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.ForeColor", "The foreground color of the tooltip window.")]
        public Color ForeColor
        {
            get { return _toolTip.ForeColor; }
            set
            {
                _toolTip.ForeColor = value;
            }
        }

        protected bool ShouldSerializeForeColor()
        {
            // Value comparison against the current default, with the same Color equality rules as
            // BackColor.
            return this.ForeColor != _defaultForeColor;
        }

        protected void ResetForeColor()
        {
            this.ForeColor = _defaultForeColor;
        }
        
        /// <summary>
        /// The default font used to display the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Font", "The default font used to display the tooltip.")]
        public Font Font
        {
            get { return _toolTip.Font; }
            set
            {
                _toolTip.Font = value;
            }
        }

        protected bool ShouldSerializeFont()
        {
            // Font.Equals compares family, size, style and unit, so a separate but equal Font
            // object counts as the default.
            return !_defaultFont.Equals(this.Font);
        }

        protected void ResetFont()
        {
            this.Font = _defaultFont;
        }
        
        /// <summary>
        /// Indicates whether the tooltip window should display a shadow.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Shadow", "Indicates whether the tooltip window should display a shadow.")]
        public bool Shadow
        {
            get { return _toolTip.Shadow; }
            set
            {
                _toolTip.Shadow = value;
                // Marks shadow as user-set, so Save writes it even when it equals the default.
                _serializeShadow = true;
            }
        }
        
        protected bool ShouldSerializeShadow()
        {
            return _serializeShadow;
        }
        
        protected void ResetShadow()
        {
            // Restores the current default and clears the flag.
            _toolTip.Shadow = _defaultShadow;
            _serializeShadow = false;
        }
        
        /// <summary>
        /// Indicates whether the tooltip window should display a solid border.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Border", "Indicates whether the tooltip window should display a solid border.")]
        public bool Border
        {
            get { return _toolTip.Border; }
            set
            {
                _toolTip.Border = value;
                // Marks border as user-set, so Save writes it even when it equals the default.
                _serializeBorder = true;
            }
        }
        
        protected bool ShouldSerializeBorder()
        {
            return _serializeBorder;
        }
        
        protected void ResetBorder()
        {
            _toolTip.Border = _defaultBorder;
            _serializeBorder = false;
        }
        
        /// <summary>
        /// The color of the border drawn around the tooltip when the Border property is set to true.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BorderColor", "The color of the border drawn around the tooltip when the Border property is set to true.")]
        public Color BorderColor
        {
            get { return _toolTip.BorderColor; }
            set
            {
                _toolTip.BorderColor = value;
            }
        }

        protected bool ShouldSerializeBorderColor()
        {
            // Value comparison against the current default border color.
            return this.BorderColor != _defaultBorderColor;
        }

        protected void ResetBorderColor()
        {
            this.BorderColor = _defaultBorderColor;
        }
        
        /// <summary>
        /// The background image displayed in tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImage", "The background image displayed in tooltip window.")]
        [DefaultValue(null)]
        public Image BackgroundImage
        {
            get { return _toolTip.BackgroundImage; }
            set
            {
                // Save writes the image only when it is not null, matching the DefaultValue of
                // null.
                _toolTip.BackgroundImage = value;
            }
        }
        
        /// <summary>
        /// The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImageLayout", "The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.")]
        [DefaultValue(C1.Win.Ribbon.BackgroundImageLayout.TileStretch)]
        public C1.Win.Ribbon.BackgroundImageLayout BackgroundImageLayout
        {
            get { return (BackgroundImageLayout)_toolTip.BackgroundImageLayout; }
            // Converts between the Ribbon enum and ImageLayout by underlying number, so those
            // numbers must correspond.
            set { _toolTip.BackgroundImageLayout = (ImageLayout)value; }
        }
        
        /// <summary>
        /// Indicates whether the tooltip is shown in a balloon shape.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.IsBalloon", "Indicates whether the tooltip is shown in a balloon shape.")]
        [DefaultValue(false)]
        public bool IsBalloon
        {
            get { return _toolTip.IsBalloon; }
            set { _toolTip.IsBalloon = value; }
        }
        
        /// <summary>
        /// Indicates whether the tooltip window has rounded corners.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.RoundedCorners", "Indicates whether the tooltip window has rounded corners.")]
        public bool RoundedCorners
        {
            get { return _toolTip.RoundedCorners; }
            set
            {
                _toolTip.RoundedCorners = value;
                // Marks rounded corners as user-set for Save and the designer.
                _serializeRoundedCorners = true;
            }
        }
        
        protected bool ShouldSerializeRoundedCorners()
        {
            return _serializeRoundedCorners;
        }
        
        protected void ResetRoundedCorners()
        {
            _toolTip.RoundedCorners = _defaultRoundedCorners;
            _serializeRoundedCorners = false;
        }
        
        /// <summary>
        /// Indicates whether ampersands in the text should be hidden.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.StripAmpersands", "Indicates whether ampersands in the text should be hidden.")]
        [DefaultValue(false)]
        public bool StripAmpersands
        {
            get { return _toolTip.StripAmpersands; }
            set { _toolTip.StripAmpersands = value; }
        }
        
        /// <summary>
        /// Indicates whether a fade effect should be used when displaying the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.UseFading", "Indicates whether a fade effect should be used when displaying the tooltip.")]
        public bool UseFading
        {
            get { return _toolTip.UseFading; }
            set
            {
                _toolTip.UseFading = value;
                // Marks fading as user-set, so DefaultUseFading stops changing the tooltip.
                _serializeUseFading = true;
            }
        }
        
        protected bool ShouldSerializeUseFading()
        {
            return _serializeUseFading;
        }
        
        protected void ResetUseFading()
        {
            _toolTip.UseFading = _defaultUseFading;
            _serializeUseFading = false;
        }
        
        /// <summary>
        /// Gets or sets the opacity of the tooltips.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Opacity", "Gets or sets the opacity of the tooltips.")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1.0)]
        public double Opacity
        {
            get { return _toolTip.Opacity; }
            // OpacityConverter is the WinForms converter that shows this value as a percentage in
            // the property grid.
            set { _toolTip.Opacity = value; }
        }
        
        /// <summary>
        /// Specifies whether the tooltip is visible to the mouse.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.HitTestVisible", "Specifies whether the tooltip is visible to the mouse.")]
        [DefaultValue(false)]
        public bool HitTestVisible
        {
            get { return _toolTip.HitTestVisible; }
            set { _toolTip.HitTestVisible = value; }
        }
        
        /// <summary>
        /// The maximum width of the tooltips.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.MaximumWidth", "The maximum width of the tooltips.")]
        [DefaultValue(0)]
        public int MaximumWidth
        {
            get { return _toolTip.MaximumWidth; }
            set { _toolTip.MaximumWidth = value; }
        }

        /// <summary>
        /// Collection of images that may be shown in the tooltips.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Images", "Collection of images that may be shown in the tooltips.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageCollection Images
        {
            // Returns the tooltip's own collection, so changes here go straight to the tooltip.
            // With no setter, the Content visibility makes the designer serialize the items rather
            // than the collection object.
            get { return _toolTip.Images; }
        }

        protected bool ShouldSerializeImages()
        {
            // Images are persisted only when there is at least one.
            return this.Images.Count > 0;
        }

        /// <summary>
        /// The placement of where a tooltip appears on the screen.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.PlacementMode", "The placement of where a tooltip appears on the screen.")]
        [DefaultValue(PlacementMode.Default)]
        public PlacementMode PlacementMode
        {
            // Kept only on this object, not on the wrapped tooltip; Load and Save treat
            // PlacementMode.Default as the value to omit.
            get;
            set;
        }

        #endregion
    }
}
