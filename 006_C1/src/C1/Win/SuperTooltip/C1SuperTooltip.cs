using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using C1.Framework;
using C1.Win.SuperTooltip;
using C1.Win.SuperTooltip.Localization;

[assembly: AssemblyInfo(ProductInfo.ProductName, ProductInfo.Version, ProductInfo.VerDev, ProductInfo.VerInt, ProductInfo.GitInt, ProductInfo.ProductCode, ProductInfo.DownloadCode)]

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// Represents a tooltip control with different visual options and rich HTML content.
    /// </summary>
    [Designer("C1.Win.Design.C1ComponentDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1SuperTooltip), "C1SuperTooltip.png")]
    [ProvideProperty("ToolTip", typeof(Control))]
    [C1Description("ST.C1SuperTooltip", "Represents a tooltip control with different visual options and rich HTML content.")]
    public class C1SuperTooltip : C1SuperTooltipBase, IExtenderProvider, C1.Win.Themes.Shared.IC1ThemeControl
    {
    /// <summary>
    /// Private member for a RightToLeft property.
    /// </summary>
        #region C1SuperTooltip private member

        private RightToLeft _rightToLeft = RightToLeft.Inherit;

        #endregion

        #region Constructors

        /// <summary>
        /// Main constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public C1SuperTooltip()
        {
            // Same licence rule as the label: validation runs unless the calling assembly passes
            // the signature check.
            if (!Utils.SameSignature(Assembly.GetCallingAssembly()))
            {
                C1.Util.Licensing.ProviderInfo.Validate(typeof(C1SuperTooltip), this);
            }
        }

        /// <summary>
        /// Constructor that supports the Container property.
        /// </summary>
        /// <param name="container">Container for the component.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public C1SuperTooltip(IContainer container)
        {
            // The licence check runs before the component joins the container, so a failed
            // validation throws before it is added.
            if (!Utils.SameSignature(Assembly.GetCallingAssembly()))
            {
                C1.Util.Licensing.ProviderInfo.Validate(typeof(C1SuperTooltip), this);
            }
            // A null container is not guarded and fails here.
            container.Add(this);
        }
        #endregion

        #region [ExportABAttribute]
        /// <summary>
        /// Shows about box.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the text for the <see cref="Control"/>.
        /// </summary>
        /// <param name="control">The control whose text to retrieve.</param>
        /// <returns>The text for the specified <see cref="Control"/>.</returns>
        [DefaultValue("")]
        [Localizable(true)]
        public string GetToolTip(Control control)
        {
            return GetToolTipInt(control);
        }

        /// <summary>
        /// Gets the text for the <see cref="ToolStripItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="ToolStripItem"/> whose text to retrieve.</param>
        /// <returns>The text for the specified <see cref="ToolStripItem"/>.</returns>
        public string GetToolTip(ToolStripItem item)
        {
            return GetToolTipInt(item);
        }

        /// <summary>
        /// Sets the text for a specified <see cref="Control"/>.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> for which to set the text.</param>
        /// <param name="text">The HTML text to add.</param>
        public void SetToolTip(Control control, string text)
        {
            SetToolTipInt(control, text);
        }

        /// <summary>
        /// Sets the text for a specified <see cref="ToolStripItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="ToolStripItem"/> for which to set the text.</param>
        /// <param name="text">The HTML text to add.</param>
        public void SetToolTip(ToolStripItem item, string text)
        {
            SetToolTipInt(item, text);
        } 

        #endregion

        #region RightToLeft

        /// <summary>
        /// Gets or sets a value indicating whether control's elements are
        /// aligned to support locales using right-to-left fonts.
        /// </summary> 
        [C1Category("Appearance")]
        [C1Description("ST.RightToLeft", "Gets or sets a value indicating whether control's elements are aligned to support locales using right-to-left fonts.")]
        [AmbientValue(RightToLeft.Inherit)]
        public RightToLeft RightToLeft
        {
            get
            {
                return _rightToLeft;
            }
            set
            {
                if (this._rightToLeft != value)
                {
                    this._rightToLeft = value;
                    // Inherit only records the user's choice and leaves the base Rtl flag at its
                    // last explicit value.
                    if (value != RightToLeft.Inherit)
                    {
                        base.Rtl = value == RightToLeft.Yes;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the RightToLeft value as defined by the user, ignoring possible automated change.
        /// </summary>
        /// <returns>RightToLeft value</returns>
        protected override RightToLeft GetPublicRtl()
        {
            // Returns the stored user value, which may be Inherit even when the base Rtl flag has
            // been set.
            return _rightToLeft;
        } 
        #endregion

        #region IExtenderProvider Members

        bool IExtenderProvider.CanExtend(object extendee)
        {
            // Only controls get the designer's ToolTip property; toolstrip items are reached
            // through the SetToolTip overload instead.
            return extendee is Control;
        }

        #endregion

        #region ThemeChanged
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            // A null theme leaves all current settings as they are.
            if (newTheme == null)
                return;

            var proxy = new C1.Win.Themes.Shared.C1ThemeProxy(newTheme);

            // previously set properties that require supplemental treatment
            BackgroundGradient gradient = proxy.GetEnum<BackgroundGradient>("C1SuperTooltip\\C1SuperTooltip\\BackgroundGradient", BackgroundGradient.Flat);
            // These values are read before ApplyStyle, which does not carry them, so they can be
            // reapplied afterwards.
            bool balloon = proxy.GetBool("C1SuperTooltip\\C1SuperTooltip\\IsBalloon");
            bool shadow = proxy.GetBool("C1SuperTooltip\\C1SuperTooltip\\Shadow", true);
            bool cornered = proxy.GetBool("C1SuperTooltip\\C1SuperTooltip\\RoundedCorners");
            Color color = proxy.GetColor("C1SuperTooltip\\C1SuperTooltip\\TooltipStyle\\Border\\Color", SystemColors.InfoText);
            bool border = proxy.GetBool("C1SuperTooltip\\C1SuperTooltip\\Border", true);

            // theming information is taken by copy unto local style
            BackgroundGradient = gradient;
            // The flag is set to the opposite of the theme value so that the assignment after
            // ApplyStyle is always a change and takes effect.
            IsBalloon = !balloon;
            var style = GetOrCreateStyle();
            C1.Win.Themes.Shared.C1FrameworkHelper.ApplyStyle(proxy, style, "C1SuperTooltip\\C1SuperTooltip\\TooltipStyle\\");
            
            // expressly checking that the theme really defines the font, because 
            // every style has the Font property
            var prefix = "C1SuperTooltip\\C1SuperTooltip\\TooltipStyle\\Font";
            // Every style has a Font, so a missing theme font is replaced with the component's
            // font rather than a default.
            if (!proxy.HasValue(prefix))
                style.Font = this.Font;
            
            ApplyStyle(style);

            // ApplyStyle doesn't handle BackgroundGradient (the derived
            // class does); so the element still needs processing
            if (gradient != BackgroundGradient.Flat)
            {
                // force-update BackgroundGradient
                BackgroundGradient = BackgroundGradient.Flat;
                // Setting Flat first turns this into a real change, so the derived class processes
                // the gradient again even when it already held this value.
                BackgroundGradient = gradient;
            }

            // those properties are being consumed by the derived class
            // but ApplyStyle doesn't know about them, so they need to
            // be restored
            IsBalloon = balloon;
            // Shadow defaults to true when the theme does not define it.
            Shadow = shadow;
            RoundedCorners = cornered;
            
            // while "Border" is detected by ApplyStyle, "BorderColor"
            // is not; so in that case both have to be processed
            Border = border;
            // The border colour defaults to SystemColors.InfoText when the theme gives none.
            BorderColor = color;
        }
        #endregion
    }

}
