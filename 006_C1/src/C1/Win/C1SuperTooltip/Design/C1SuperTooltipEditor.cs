/*
 * Edits tooltip values owned by a C1SuperTooltip or a C1SuperErrorProvider in a modal
 * C1SuperTooltipWizard bound to the owning tooltip. EditValue first finds that tooltip, from the
 * provider behind the property descriptor or else from the instance's container. It then shows the
 * wizard straight away when there is no designer host, or otherwise inside a designer transaction
 * that is committed on OK and cancelled in every other case. The wizard reads the editor's context
 * only while the dialog is open, and adds images to the tooltip's collection.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;

using C1.Win.Design;

namespace C1.Win.C1SuperTooltip.Design
{
    using C1.Win.SuperTooltip;

    internal class C1SuperTooltipEditor : UITypeEditor
    {
        /// <summary>
        /// Set just before the wizard is built and cleared after it closes.
        /// </summary>
        private ITypeDescriptorContext _context;
        internal ITypeDescriptorContext Context
        {
            get { return _context; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // GetSuperTooltip sets propName to "ToolTip" or "Error" depending on the owner kind;
            // it feeds the warning, the messages and the transaction name.
            string propName = string.Empty;
            C1SuperTooltip tooltip = GetSuperTooltip(context, provider, ref propName);

            if (tooltip == null)
            {
                // Only an error provider lacking a tooltip gets a warning; any other miss returns
                // the value silently.
                if (propName == "Error")
                    MessageBox.Show("Please associate a C1SuperTooltip with the C1SuperErrorProvider component before running the property editor.",
                        "C1SuperErrorProvider", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return value;
            }

            IComponent component = context.Instance as IComponent;

            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
                provider.GetService(typeof(IWindowsFormsEditorService));
            IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));

            string t = string.Empty;
            if (component != null && component.Site != null)
            {
                t = component.Site.Name;
                if (host == null)
                {
                    host = (IDesignerHost)
                        component.Site.GetService(typeof(IDesignerHost));
                }
            }

            // Without a designer host the wizard still runs if an editor service exists, but no
            // transaction wraps its changes.
            if (host == null && edSvc != null)
            {
                _context = context;
                using (C1SuperTooltipWizard _dlgTooltip = new C1SuperTooltipWizard(tooltip, this))
                {
                    _dlgTooltip.EditValue = value;
                    if (edSvc.ShowDialog(_dlgTooltip) == DialogResult.OK)
                    {
                        value = _dlgTooltip.EditValue;
                    }
                    _dlgTooltip.EditValue = null;
                }
                _context = null;
                return value;
            }

            if (edSvc == null)
                return value;

            // When DesignUtil.InDebugMode reports true for the host, a message names the property
            // and nothing is edited.
            if (DesignUtil.InDebugMode(host))
            {
                MessageBox.Show(string.Format(Localization.DesignStrings.CannotModifyPropFmt, propName), Localization.DesignStrings.TooltipEditorCaption);
                return value;
            }

            DesignerTransaction dt = null;
            try
            {
                // propName is appended to the localized format before formatting, so only
                // placeholders in the localized part receive the site name t.
                string transName = string.Format(Localization.DesignStrings.ModifyPropTransNameFmt + propName, t);
                dt = host.CreateTransaction(transName);
            }
            catch (CheckoutException cex)
            {
                // Only the shared CheckoutException.Canceled instance is absorbed, returning the
                // value unchanged; other checkout failures propagate.
                if (cex != CheckoutException.Canceled) throw;
                return value;
            }

            C1SuperTooltipWizard dlgTooltip = null;
            try
            {
                _context = context;
                dlgTooltip = new C1SuperTooltipWizard(tooltip, this);
                dlgTooltip.EditValue = value;
                if (edSvc.ShowDialog(dlgTooltip) == DialogResult.OK)
                {
                    value = dlgTooltip.EditValue;
                    // Clearing dt after Commit keeps the finally block from cancelling it; on
                    // Cancel or an exception dt is still set and is cancelled.
                    dt.Commit();
                    dt = null;
                }
            }
            finally
            {
                if (dlgTooltip != null)
                {
                    // Remove external reference.
                    dlgTooltip.EditValue = null;
                    dlgTooltip.Dispose();
                }
                _context = null;
                if (dt != null)
                    dt.Cancel();
            }
            return value;
        }

        /// <summary>
        /// Reads a field named provider from the descriptor's runtime type by reflection, public or
        /// not, ignoring case. A C1SuperTooltip there is the result; for a C1SuperErrorProvider its
        /// ToolTip is used, which can be null. A missing field or any other failure is swallowed,
        /// leaving only the container search.
        /// </summary>
        protected virtual C1SuperTooltip GetSuperTooltip(ITypeDescriptorContext context,
            IServiceProvider provider, ref string propName)
        {
            C1SuperTooltip tip = null;

            if (context != null && context.PropertyDescriptor != null && provider != null)
            {
                try
                {
                    object provObj =
                        context.PropertyDescriptor.GetType().InvokeMember("provider",
                            BindingFlags.IgnoreCase | BindingFlags.Public |
                            BindingFlags.NonPublic | BindingFlags.GetField |
                            BindingFlags.Instance, null, context.PropertyDescriptor, null);

                    if (provObj is C1SuperTooltip)
                    {
                        tip = (C1SuperTooltip)provObj;
                        propName = "ToolTip";
                    }

                    if (provObj is C1SuperErrorProvider)
                    {
                        tip = ((C1SuperErrorProvider)provObj).ToolTip;
                        propName = "Error";
                    }
                }
                catch
                {
                    // do nothing. we will not throw any exception into outer
                }

                // if nothing here, it may be from grid editor.
                Component instComp = context.Instance as Component;
                // This also runs when an error provider found by reflection has no tooltip, so
                // another tooltip in the container can still be used and propName may become
                // "ToolTip".
                if (tip == null && instComp != null && instComp.Container != null)
                {
                    // The container search stops at the first match of either type, so component
                    // order decides which one is used. It runs only when the instance is a
                    // Component with a container.
                    foreach (object obj in instComp.Container.Components)
                    {
                        if (obj is C1SuperTooltip)
                        {
                            tip = (C1SuperTooltip)obj;
                            propName = "ToolTip";
                            return tip;
                        }
                        if (obj is C1SuperErrorProvider)
                        {
                            // An error provider met first with no tooltip ends the search with
                            // null and "Error", so EditValue shows its warning.
                            tip = ((C1SuperErrorProvider)obj).ToolTip;
                            propName = "Error";
                            return tip;
                        }
                    }
                }
            }

            return tip;
        }
    }

    internal class C1SuperTooltipWizard : TooltipBaseEditorForm
    {
        private C1SuperTooltip _ownerTip;
        private C1SuperTooltipEditor _toolTipEditor;

        internal C1SuperTooltipWizard(C1SuperTooltip ownerTip, C1SuperTooltipEditor toolTipEditor)
        {
            _ownerTip = ownerTip;
            _toolTipEditor = toolTipEditor;
            InitializeTooltipForm();
        }

        public override C1SuperTooltipBase OwnerTip
        {
            get { return _ownerTip; }
        }
        public override ITypeDescriptorContext Context
        {
            get { return _toolTipEditor.Context; }
        }
        public override ImageCollection Images
        {
            get { return _ownerTip.Images; }
        }

        /// <summary>
        /// Returns null for a missing entry or one lacking a key or image, and returns the
        /// tooltip's existing entry when the key is already in Images. A new entry is added between
        /// changing and changed notifications on Images when a change service is available, and
        /// directly otherwise.
        /// </summary>
        public override ImageEntry GetNewImage()
        {
            ImageEntry item = ImageEntry.NewEntry();
            if (item != null)
            {
                if (string.IsNullOrEmpty(item.Key) || item.Image == null)
                    return null;

                int index = _ownerTip.Images.IndexOf(item.Key);
                if (index >= 0)
                {
                    item = _ownerTip.Images[index];
                }
                else
                {
                    // Context comes from the editor, which sets it for as long as EditValue keeps
                    // the dialog open.
                    IComponentChangeService componentChangeSvc = (IComponentChangeService)
                        Context.GetService(typeof(IComponentChangeService));
                    if (componentChangeSvc == null)
                        _ownerTip.Images.Add(item);
                    else
                    {
                        PropertyDescriptor _pd = TypeDescriptor.GetProperties(_ownerTip)["Images"];
                        componentChangeSvc.OnComponentChanging(_ownerTip, _pd);
                        _ownerTip.Images.Add(item);
                        componentChangeSvc.OnComponentChanged(_ownerTip, _pd, null, null);
                    }
                }
            }
            
            return item;
        }
    }
}
