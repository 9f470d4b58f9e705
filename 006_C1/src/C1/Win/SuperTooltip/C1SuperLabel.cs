using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using C1.Framework;
using C1.Win.SuperTooltip.Localization;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// Represents a label that displays HTML text with rich formatting.
    /// </summary>
    [Designer("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1SuperLabel), "C1SuperLabel.png")]
    [C1Description("SL.C1SuperLabel", "Represents a label that displays HTML text with rich formatting.")]
    public class C1SuperLabel : C1SuperLabelBase, C1.Win.Themes.Shared.IC1ThemeControl
    {
        /// <summary>
        /// Main constructor.
        /// </summary>
        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public C1SuperLabel()
        {
            // Validation is skipped only when the caller matches this assembly's version, carries
            // a product attribute and has the same public key; every other caller goes through
            // licence validation.
            if (!Utils.SameSignature(Assembly.GetCallingAssembly()))
            {
                C1.Util.Licensing.ProviderInfo.Validate(typeof(C1SuperLabel), this);
            }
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

        #region ThemeChanged
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            // A null theme leaves the current style untouched.
            if (newTheme == null)
                return;

            var style = GetOrCreateStyle();
            var proxy = new C1.Win.Themes.Shared.C1ThemeProxy(newTheme);
            // Theme values are copied into the label's own style under this key prefix before the
            // style is applied.
            C1.Win.Themes.Shared.C1FrameworkHelper.ApplyStyle(proxy, style, "C1SuperTooltip\\C1SuperLabel\\Style\\");

            // expressly checking that the theme really defines the font, because 
            // every style has the Font property
            var prefix = "C1SuperTooltip\\C1SuperLabel\\Style\\Font";
            // Without this check the style's font would always win, so an unthemed font falls back
            // to the control's own font.
            if (!proxy.HasValue(prefix))
                style.Font = this.Font;

            ApplyStyle(style);
        }
        #endregion

        // DESIGNER-ACCESSIBLE PROPERTIES
        #region Text
        /// <summary>
        /// Gets or sets the HTML text that is displayed in the control.
        /// </summary>
        [C1Category("Appearance")]
        [DefaultValue("")]
        [C1Description("SL.Text", "Gets or sets the HTML text that is displayed in the control.")]
        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        #endregion
    }
}
