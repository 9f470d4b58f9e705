/*
 * Gives C1SuperLabel verbs to edit its text and show the about box, removes resize handles while
 * AutoSize is true, and adds baseline snap lines for the text inside the label. To run
 * C1SuperLabelEditor outside a property grid, the designer itself acts as the editor's context,
 * service provider and editor service, answering for the label's Text property. Initialize must
 * cache the label and its Text descriptor before any verb runs, since EditLabel and the context
 * members read them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Collections;
using System.Drawing.Design;
using C1.Win.SuperTooltip;
using C1.Framework;

namespace C1.Win.C1SuperTooltip.Design
{
    internal class C1SuperLabelDesigner : ControlDesigner, IServiceProvider, 
        ITypeDescriptorContext, IWindowsFormsEditorService
    {
        private C1SuperLabel _label;
        private PropertyDescriptor _pd;
        
        public C1SuperLabelDesigner()
		{
			// Makes resize handles follow AutoSize; SelectionRules also strips the sizing rules
			// while AutoSize is true.
			AutoResizeHandles = true;
		}

        public override void Initialize(IComponent component)
        {
            _label = (C1SuperLabel)component;
            // Read before base.Initialize and kept for the designer's lifetime; if the label has
            // no Text property it is null and EditLabel does nothing.
            _pd = TypeDescriptor.GetProperties(_label)["Text"];

            base.Initialize(component);

            Verbs.Add(new DesignerVerb(Localization.DesignStrings.EditLabel,
                new EventHandler(EditLabel)));
            Verbs.Add(new DesignerVerb(Localization.DesignStrings.AboutLabel,
                new EventHandler(ShowAboutBox)));
        }

        private void ShowAboutBox(object sender, EventArgs e)
        {
            ((C1SuperLabel)Component).ShowAboutBox();
        }
        private void EditLabel(object sender, EventArgs e)
        {
            // The designer passes itself to EditValue as both context and provider, so the
            // editor's request for IWindowsFormsEditorService returns this designer and its dialog
            // opens through ShowDialog below.
            if (_pd != null)
            {
                DesignerActionUIService actionUI = 
                    (DesignerActionUIService)GetService(typeof(DesignerActionUIService));
                // Hide associated panel if already open.
                if (actionUI != null)
                    actionUI.HideUI(_label);

                // Invoke the UITypeEditor to edit the label text.
                string value = (string)(_pd.GetEditor(typeof(UITypeEditor)) as C1SuperLabelEditor)
                    .EditValue(this, this, _label.Text);
                // Only a changed string is written back, so cancelling raises no change
                // notification.
                if (value != _label.Text)
                    _pd.SetValue(_label, value);
            }
        }

        // Disallow resizing when AutoSize is on.
        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules selectionRules = base.SelectionRules;
                object component = Component;
                PropertyDescriptor p = TypeDescriptor.GetProperties(component)["AutoSize"];
                // true.Equals treats a null or non-bool AutoSize value as off, leaving the base
                // rules untouched.
                if (p != null && true.Equals(p.GetValue(component)))
                    selectionRules &= ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable |
                                        SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
                return selectionRules;
            }
        }

        public override IList SnapLines
        {
            get
            {
                IList snapLines = base.SnapLines;
                C1SuperLabel label = Component as C1SuperLabel;
                if (label != null)
                {
                    // Each distinct baseline found in the label's element tree becomes a
                    // medium-priority baseline snap line appended to the base snap lines.
                    ArrayList bls = GetBaseLines((object)label.GetInnerElement(), null);
                    foreach (int baseline in bls)
                    {
                        SnapLine line = new SnapLine(SnapLineType.Baseline, baseline, SnapLinePriority.Medium);
                        snapLines.Add(line);
                    }
                }
                return snapLines;
            }
        }

        /// <summary>
        /// Depth-first walk that threads one list through the recursion, so a baseline shared by
        /// several text elements is added once; a non-Element input returns the list as it came,
        /// new and empty on the first call.
        /// </summary>
        private ArrayList GetBaseLines(object obj, ArrayList list)
        {
            if (list == null)
                list = new ArrayList();
            Element e = obj as Element;
            TextElement te = e as TextElement;
            if (te != null)
            {
                int baseLine = GetBaseLine(te);
                if (!list.Contains(baseLine))
                    list.Add(baseLine);
            }
            if (e != null && e.HasChildren)
            {
                foreach (Element child in e.Children)
                {
                    list = GetBaseLines(child, list);
                }
            }
            return list;
        }

        private int GetBaseLine(TextElement te)
        {
            // The loop treats each Bounds as relative to its parent and adds every ancestor's Y.
            // Example: Bottom 20, LineDescent 4 and one parent at Y 10 give 20 - 4 + 1 + 10 = 27.
            int baseline = te.Bounds.Bottom - te.LineDescent + 1;
            for (Element elem = te.Parent; elem != null; elem = elem.Parent)
            {
                baseline += elem.Bounds.Y;
            }
            return baseline;
        }

        #region Implementation of IServiceProvider.

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;
            // Every other service comes from the label's site, or is null when the label is not
            // sited.
            ISite site = _label.Site;
            if (site != null)
                return site.GetService(serviceType);
            return null;
        }

        #endregion

        #region Implementation of ITypeDescriptorContext.

        IContainer ITypeDescriptorContext.Container
        {
            get
            {
                ISite site = _label.Site;
                if (site == null)
                    return null;
                return site.Container;
            }
        }
        object ITypeDescriptorContext.Instance
        {
            get { return _label; }
        }
        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return _pd; }
        }
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            IComponentChangeService componentChangeService = (IComponentChangeService)
                GetService(typeof(IComponentChangeService));
            // An InvalidOperationException from the change service is displayed and turned into
            // false, telling the caller not to make the change; other exceptions propagate.
            try
            {
                componentChangeService.OnComponentChanging(_label, _pd);
            }
            catch (InvalidOperationException ex)
            {
                this.DisplayError(ex);
                return false;
            }
            return true;
        }
        void ITypeDescriptorContext.OnComponentChanged()
        {
            IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            // Old and new values are passed as null, so listeners learn only that the label's Text
            // changed.
            componentChangeService.OnComponentChanged(_label, _pd, null, null);
        }

        #endregion

        #region Implementation of IWindowsFormsEditorService.

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
        }
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            return dialog.ShowDialog();
        }

        #endregion
    }
}
