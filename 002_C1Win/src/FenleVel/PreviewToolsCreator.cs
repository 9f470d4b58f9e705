/*
 * Builds, at design time, a full viewer layout around an existing FenleVelPane: a
 * ToolStripContainer holding the pane, a tab control on the left with thumbnail and outline views,
 * two splitters, a hidden text search panel, five toolbars and a status strip. Every piece is made
 * by _createComponent, which asks the designer host for a sited component named by _makeUniqueName
 * from the shared _prefix, or else creates a plain instance. Each collection change is wrapped in
 * OnComponentChanging and OnComponentChanged calls on the change service, when one exists, so the
 * designer records it. Properties are set by name through _setValue. CreatePreview drives the
 * whole sequence and calls CreateToolbars and CreateStatus, which can also be called on their own;
 * the prefix has to be settled before the first named component is created, because every later
 * name is built from it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Reflection;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Class intended to create the designer tools and control for FenleVelPane.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal class PreviewToolsCreator
    {
        #region fields

        /// <summary>
        /// Designer host that creates sited components and supplies the change service. The
        /// constructor calls GetService on it, so it must not be null when passed in.
        /// </summary>
        private IDesignerHost _host;
        /// <summary>
        /// May be null when the host offers no change service; every notification call below checks
        /// for that first.
        /// </summary>
        private System.ComponentModel.Design.IComponentChangeService _ccs;
        /// <summary>
        /// Put in front of every generated component name. It stays empty until it is assigned
        /// through Prefix or filled in by _setPrefix.
        /// </summary>
        private string _prefix = string.Empty;
        /// <summary>
        /// Searched by name in _makeUniqueName to avoid name clashes; when it is null, names are
        /// used without any uniqueness check.
        /// </summary>
        private System.ComponentModel.IContainer _container;

        #endregion
        
        #region constructor

        /// <summary>
        /// Initializes a new instance of the PreviewToolsCreator class.
        /// </summary>
        /// <param name="host">The IDesignerHost service.</param>
        /// <param name="container">The IContainer service.</param>
        public PreviewToolsCreator(IDesignerHost host, System.ComponentModel.IContainer container)
        {
            _host = host;
            _container = container;
            // The "as" cast gives null instead of throwing when the host returns no change service
            // or a service of another type.
            _ccs = _host.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
        }

        #endregion

        #region public

        /// <summary>
        /// Gets or sets prefix of the component names.
        /// </summary>
        public string Prefix
        {
            get 
            {
                return _prefix;
            }
            // Setting a non-empty value before CreatePreview stops CreatePreview from taking the
            // prefix from the container's site name.
            set
            {
                _prefix = value;
            }
        }

        /// <summary>
        /// Creates the preview control and tools.
        /// </summary>
        /// <param name="previewPane">FenleVelPane control.</param>
        public void CreatePreview(FenleVelPane previewPane)
        {
            // With no parent there is nowhere to insert the container, so the method returns
            // without creating anything.
            Control parent = previewPane.Parent;
            if (parent == null)
                return;

            // Declared outside the try so the outer finally can resume its layout; it stays null
            // if an exception comes before it is assigned.
            ToolStripContainer c = null;
            try
            {
                MemberDescriptor md;

                // Layout of the parent stays suspended for the whole rebuild; the outer finally
                // resumes it even after an exception.
                parent.SuspendLayout();
                // The pane is already the only control in a ToolStripContentPanel, so the
                // enclosing ToolStripContainer is reused instead of wrapping the pane a second
                // time.
                if (parent is ToolStripContentPanel && parent.Controls.Count == 1)
                {
                    c = ((ToolStripContentPanel)parent).Parent as ToolStripContainer;
                    if (string.IsNullOrEmpty(Prefix))                     
                        _setPrefix(c);
                }
                else
                {
                    // Prefix is usually still empty here, so this container is named
                    // "fenleVelControl" (or "fenleVelControl1" and so on if taken). _setPrefix
                    // then copies that site name, so every component created later is named after
                    // the container.
                    c = (ToolStripContainer)_createComponent(
                        typeof(ToolStripContainer),
                        "fenleVelControl");
                    if (string.IsNullOrEmpty(Prefix))
                        _setPrefix(c);

                    // Layout of the new container is suspended while the pane is moved into it,
                    // resumed after its bounds are copied, and then suspended again below for the
                    // inner controls.
                    c.SuspendLayout();


                    // The add is wrapped in changing and changed notifications on the parent's
                    // Controls property, so the designer registers the new child as a change to
                    // the parent.
                    md = TypeDescriptor.GetProperties(parent)["Controls"];
                    if (_ccs != null) _ccs.OnComponentChanging(parent, md);
                    parent.Controls.Add(c);
                    if (_ccs != null) _ccs.OnComponentChanged(parent, md, null, null);
                    
                    md = TypeDescriptor.GetProperties(c.ContentPanel)["Controls"];
                    if (_ccs != null) _ccs.OnComponentChanging(c.ContentPanel, md);
                    // A WinForms control has only one parent, so adding the pane here takes it out
                    // of its old parent's Controls.
                    c.ContentPanel.Controls.Add(previewPane);
                    if (_ccs != null) _ccs.OnComponentChanged(c.ContentPanel, md, null, null);

                    // The container takes over the pane's former place: location, size, dock and
                    // anchor are copied from the pane before the pane itself is set to fill.
                    _setValue(c, "Location", previewPane.Location);
                    // Each dimension is raised separately to at least DefaultControlSize. For
                    // example, with a default of 400x300, a 300x200 pane gives 400x300 and a
                    // 600x100 pane gives 600x300.
                    Size size = previewPane.Size;
                    if (size.Width < C1PrintPreviewControl.DefaultControlSize.Width)
                        size.Width = C1PrintPreviewControl.DefaultControlSize.Width;
                    if (size.Height < C1PrintPreviewControl.DefaultControlSize.Height)
                        size.Height = C1PrintPreviewControl.DefaultControlSize.Height;
                    _setValue(c, "Size", size);
                    _setValue(c, "Dock", previewPane.Dock);
                    _setValue(c, "Anchor", previewPane.Anchor);
                    
                    c.ResumeLayout(true);
                }

                // Both branches reach this point with c set; its layout is suspended again while
                // the side controls and bars are added.
                c.SuspendLayout();

                // The pane fills whatever space the controls docked left and right leave in the
                // content panel.
                _setValue(previewPane, "Dock", DockStyle.Fill);

                // The components are created first (named and sited) and only then added to the
                // content panel inside a single notified batch.
                TabControl tabControl = (TabControl)_createComponent(typeof(TabControl), "navigationPane");
                Splitter leftSplitter = (Splitter)_createComponent(typeof(Splitter), "leftSplitter");
                Splitter rightSplitter = (Splitter)_createComponent(typeof(Splitter), "rightSplitter");
                FenleVelTextSearchPanel textSearchPanel = (FenleVelTextSearchPanel)_createComponent(typeof(FenleVelTextSearchPanel), "textSearchPanel");

                // Each new control is suspended on its own and resumed in the inner finally.
                tabControl.SuspendLayout();
                leftSplitter.SuspendLayout();
                rightSplitter.SuspendLayout();
                textSearchPanel.SuspendLayout();
                try
                {
                    // One notification pair covers all four adds to the content panel.
                    md = TypeDescriptor.GetProperties(c.ContentPanel)["Controls"];
                    if (_ccs != null) _ccs.OnComponentChanging(c.ContentPanel, md);
                    c.ContentPanel.Controls.Add(tabControl);
                    c.ContentPanel.Controls.Add(leftSplitter);
                    c.ContentPanel.Controls.Add(rightSplitter);
                    c.ContentPanel.Controls.Add(textSearchPanel);
                    if (_ccs != null) _ccs.OnComponentChanged(c.ContentPanel, md, null, null);

                    //make splitter be the first control
                    leftSplitter.BringToFront();

                    // The tab control and the left splitter share the left edge; the right
                    // splitter and the search panel share the right edge and start hidden.
                    _setValue(tabControl, "Dock", DockStyle.Left);
                    _setValue(leftSplitter, "Dock", DockStyle.Left);
                    _setValue(rightSplitter, "Dock", DockStyle.Right);
                    _setValue(rightSplitter, "Visible", false);
                    _setValue(textSearchPanel, "Dock", DockStyle.Right);
                    // The search panel gets a reference to the same pane that the thumbnail and
                    // outline views receive below.
                    _setValue(textSearchPanel, "PreviewPane", previewPane);
                    _setValue(textSearchPanel, "Visible", false);
                    

                    // The tab pages are made through the host like every other piece, so they also
                    // get prefixed, unique names.
                    TabPage thumbnailPage = (TabPage)_createComponent(typeof(TabPage), "thumbnailPage");
                    TabPage outlinePage = (TabPage)_createComponent(typeof(TabPage), "outlinePage");

                    md = TypeDescriptor.GetProperties(tabControl)["TabPages"];
                    if (_ccs != null) _ccs.OnComponentChanging(tabControl, md);
                    tabControl.TabPages.Add(thumbnailPage);
                    tabControl.TabPages.Add(outlinePage);
                    if (_ccs != null) _ccs.OnComponentChanged(tabControl, md, null, null);

                    // The thumbnail page is selected at first, and both captions come from the
                    // Strings resources.
                    _setValue(tabControl, "SelectedTab", thumbnailPage);
                    _setValue(thumbnailPage, "Text", C1.Win.FenleVel.Strings.PrintPreviewControl.ThumbnailViewCaption);
                    _setValue(outlinePage, "Text", C1.Win.FenleVel.Strings.PrintPreviewControl.OutlineViewCaption);

                    // Each view is placed on its own page, fills that page and is bound to the
                    // same preview pane.
                    FenleVelThumbnailView thumbnailView = (FenleVelThumbnailView)_createComponent(typeof(FenleVelThumbnailView), "thumbnailView");
                    FenleVelOutlineView outlineView = (FenleVelOutlineView)_createComponent(typeof(FenleVelOutlineView), "outlineView");

                    md = TypeDescriptor.GetProperties(thumbnailPage)["Controls"];
                    if (_ccs != null) _ccs.OnComponentChanging(thumbnailPage, md);
                    thumbnailPage.Controls.Add(thumbnailView);
                    if (_ccs != null) _ccs.OnComponentChanged(thumbnailPage, md, null, null);

                    md = TypeDescriptor.GetProperties(outlinePage)["Controls"];
                    if (_ccs != null) _ccs.OnComponentChanging(outlinePage, md);
                    outlinePage.Controls.Add(outlineView);
                    if (_ccs != null) _ccs.OnComponentChanged(outlinePage, md, null, null);

                    _setValue(thumbnailView, "PreviewPane", previewPane);
                    _setValue(thumbnailView, "Dock", DockStyle.Fill);
                    _setValue(outlineView, "PreviewPane", previewPane);
                    _setValue(outlineView, "Dock", DockStyle.Fill);

                    //add toolbars
                    c.TopToolStripPanel.SuspendLayout();
                    // The top panel is a ToolStripPanel, so CreateToolbars uses its ToolStripPanel
                    // add order here.
                    CreateToolbars(c.TopToolStripPanel);
                    c.TopToolStripPanel.ResumeLayout(true);

                    //add status bar
                    c.BottomToolStripPanel.SuspendLayout();
                    // The status strip goes into the bottom panel, with that panel's layout
                    // suspended while it is built.
                    CreateStatus(c.BottomToolStripPanel);
                    c.BottomToolStripPanel.ResumeLayout(true);
                }
                finally//resume layout
                {
                    // Runs even if adding the pages, views or bars throws, so the four inner
                    // controls never stay suspended.
                    tabControl.ResumeLayout(true);
                    leftSplitter.ResumeLayout(true);
                    rightSplitter.ResumeLayout(true);
                    textSearchPanel.ResumeLayout(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while building is shown in a message box and not rethrown.
                // Components already created through the host stay in the designer.
                MessageBox.Show(ex.Message);
            }
            finally//resume layout
            {
                // c is still null when the failure came before a container was found or created.
                if (c != null) c.ResumeLayout(true);
                parent.ResumeLayout(true);
            }

        }//CreatePreview()

        /// <summary>
        /// Creates toolbars.
        /// </summary>
        /// <param name="container">Container for toolbars.</param>
        /// <returns>List of created toolbars.</returns>
        public List<ToolStrip> CreateToolbars(Control container)
        {
            // All five strips are created before the container is notified, so if the notification
            // fails they exist but have no parent, and the method returns null.
            ToolStrip fileStrip = (ToolStrip)_createComponent(typeof(ToolStrip), "fileStrip");
            ToolStrip pageStrip = (ToolStrip)_createComponent(typeof(ToolStrip), "pageStrip");
            ToolStrip navigationStrip = (ToolStrip)_createComponent(typeof(ToolStrip), "navigationStrip");
            ToolStrip zoomStrip = (ToolStrip)_createComponent(typeof(ToolStrip), "zoomStrip");
            ToolStrip textStrip = (ToolStrip)_createComponent(typeof(ToolStrip), "textStrip");

            MemberDescriptor md = TypeDescriptor.GetProperties(container)["Controls"];

            try
            {
                // If the change service throws here, the error is shown and null is returned
                // before the container is touched.
                if (_ccs != null) _ccs.OnComponentChanging(container, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }

            // The strips are added in a different order depending on whether the container is a
            // ToolStripPanel; the returned list has the same order in both cases.
            if (container is ToolStripPanel)
            {
                container.Controls.Add(pageStrip);
                container.Controls.Add(fileStrip);
                container.Controls.Add(navigationStrip);
                container.Controls.Add(textStrip);
                container.Controls.Add(zoomStrip);

            }
            else
            {
                container.Controls.Add(textStrip);
                container.Controls.Add(zoomStrip);
                container.Controls.Add(navigationStrip);
                container.Controls.Add(pageStrip);
                container.Controls.Add(fileStrip);
            }
            // A single notification pair covers all five adds.
            if (_ccs != null) _ccs.OnComponentChanged(container, md, null, null);


            // The strips are filled only after they have a parent. Each fill method returns early,
            // leaving its strip empty, if its own Items notification throws.
            _createFileStrip(fileStrip);
            _createPageStrip(pageStrip);
            _createNavigationStrip(navigationStrip);
            _createZoomStrip(zoomStrip);
            _createTextStrip(textStrip);

            // The list is always in the order file, page, navigation, zoom, text, whatever order
            // the strips were added in.
            return new System.Collections.Generic.List<ToolStrip>(5) { fileStrip, pageStrip, navigationStrip, zoomStrip, textStrip };
        }//CreateToolbars()

        /// <summary>
        /// Creates status.
        /// </summary>
        /// <param name="container">Container for status.</param>
        /// <returns>Created status.</returns>
        public StatusStrip CreateStatus(Control container)
        {
            // Unlike CreateToolbars, the notification comes before the status strip is created, so
            // a failure here returns null with nothing created.
            MemberDescriptor md = TypeDescriptor.GetProperties(container)["Controls"];
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(container, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }

            StatusStrip statusStrip = (StatusStrip)_createComponent(typeof(StatusStrip), "statusStrip");
            container.Controls.Add(statusStrip);

            if (_ccs != null) _ccs.OnComponentChanged(container, md, null, null);
            // Table layout is set only after the strip has been added to the container.
            _setValue(statusStrip, "LayoutStyle", ToolStripLayoutStyle.Table);
 
            // create and setup progress bar:
            ToolStripProgressBar progressBar = (ToolStripProgressBar)_createComponent(typeof(ToolStripProgressBar), "progressBar");
            // The progress bar and the label get fixed Tag strings, assigned directly, instead of
            // action tags as the toolbar items get.
            progressBar.Tag = "FenleVelProgressBar";
            
            // create and setup status label:
            ToolStripStatusLabel statusText = (ToolStripStatusLabel)_createComponent(typeof(ToolStripStatusLabel), "statusText");
            statusText.Tag = "FenleVelStatusLabel";
 
            // A second notification, this time on Items. If it fails, null is returned even though
            // the empty status strip is already in the container.
            md = TypeDescriptor.GetProperties(statusStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(statusStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
            
            // add the items:
            statusStrip.Items.Add(progressBar);
            // The progress bar is added before the label, and both are added under one
            // notification pair.
            statusStrip.Items.Add(statusText);
            if (_ccs != null) _ccs.OnComponentChanged(statusStrip, md, null, null);
            // The bar's range is 0 to 100. The bar is aligned right and the label left.
            _setValue(progressBar, "Minimum", 0);
            _setValue(progressBar, "Maximum", 100);
            _setValue(progressBar, "Alignment", ToolStripItemAlignment.Right);
            _setValue(statusText, "Alignment", ToolStripItemAlignment.Left);

            return statusStrip;
        }//CreateStatus()

        #endregion

        #region private

        /// <summary>
        /// Sets the name that will be used as prefix for all created components.
        /// Tries to get it from the given component, if failed uses default "fenleVel".
        /// </summary>
        /// <param name="c">Component.</param>
        private void _setPrefix(System.ComponentModel.Component c)
        {
            // The name is taken from the component's site, which exists only for components
            // created through the designer host. Otherwise "fenleVel" is used.
            if (c.Site != null && !string.IsNullOrEmpty(c.Site.Name))
                _prefix = c.Site.Name;
            else
                _prefix = "fenleVel";
        }//_setPrefix()

        /// <summary>
        /// Looks the property up by name on the component's descriptor set. An unknown name gives a
        /// null descriptor, so SetValue throws a NullReferenceException; inside CreatePreview that
        /// ends in the message box.
        /// </summary>
        private void _setValue(object component, string prop, object value)
        {
            PropertyDescriptor pd = System.ComponentModel.TypeDescriptor.GetProperties(component)[prop];
            // Setting the value through the PropertyDescriptor, rather than assigning the property
            // directly, lets the designer's change service see the change on a sited component.
            pd.SetValue(component, value);
        }

        /// <summary>
        /// With a host, the component is created sited under a unique name. Otherwise it is created
        /// unsited, and no name is worked out at all.
        /// </summary>
        private object _createComponent(Type type, string baseName)
        {
            if (_host != null)
                return _host.CreateComponent(type, _makeUniqueName(baseName));
            // Activator.CreateInstance needs a public parameterless constructor on the type.
            return System.Activator.CreateInstance(type);
        }//_createComponent()

        /// <summary>
        /// Names come out as prefix, underscore, base name, with dots turned into underscores. With
        /// prefix "fenleVelControl" and base "fileStrip" the first try is
        /// "fenleVelControl_fileStrip". If that name is taken, a counter is appended:
        /// "fenleVelControl_fileStrip1", then "…2", and so on until a free name is found.
        /// </summary>
        private string _makeUniqueName(string baseName)
        {
            // With an empty prefix, the base name is used on its own with no underscore in front.
            if (!string.IsNullOrEmpty(_prefix))
                baseName = _prefix + "_" + baseName;
            // Dots are replaced after the prefix is joined on, so dots in the prefix are turned
            // into underscores as well.
            baseName = baseName.Replace('.', '_');

            // Without a container no name can be checked, so the first candidate is returned as it
            // is.
            if (_container == null) return baseName;
            if (_container.Components[baseName] == null)
                return baseName;

            // The counter starts at 1, so no name ever ends in 0. The loop ends at the first free
            // name, which must exist because the container holds only finitely many components.
            int i = 1;
            while (true)
            {
                string s = baseName + i.ToString();
                if (_container.Components[s] == null)
                    return s;
                i++;
            }
        }//_makeUniqueName()

        /// <summary>
        /// Every visual setting comes from the action that FenleVelAction.FromAction builds: Tag,
        /// Image and ToolTipText always, and Text only when setText is true. Magenta pixels in the
        /// image are drawn as transparent. When setTooltipAsText is true, the tooltip is used as
        /// the text; the zoom tool's drop-down items use this.
        /// </summary>
        private void _setupToolStripItem(ToolStripItem item, FenleVelActionEnum actionEnum, bool setText, bool setTooltipAsText)
        {
            FenleVelAction action = FenleVelAction.FromAction(actionEnum);
            _setValue(item, "Tag", action.Tag);
            _setValue(item, "Image", action.Image);
            _setValue(item, "ImageTransparentColor", Color.Magenta);
            _setValue(item, "ToolTipText", action.ToolTip);

            if (setText)
                _setValue(item, "Text", setTooltipAsText ? action.ToolTip : action.Text);
        }//_setupToolStripItem()

        /// <summary>
        /// Shorthand that never uses the tooltip as text; the zoom split button calls it with
        /// setText false, so it shows only its image.
        /// </summary>
        private void _setupToolStripItem(ToolStripItem item, FenleVelActionEnum actionEnum, bool setText)
        {
            _setupToolStripItem(item, actionEnum, setText, false);
        }//_setupToolStripItem()

        /// <summary>
        /// Shorthand for the common case: set the text from action.Text.
        /// </summary>
        private void _setupToolStripItem(ToolStripItem item, FenleVelActionEnum actionEnum)
        {
            _setupToolStripItem(item, actionEnum, true, false);
        }//_setupToolStripItem()

        /// <summary>
        /// Three buttons, created first, added under one Items notification, and then given their
        /// action settings.
        /// </summary>
        private void _createTextStrip(ToolStrip textStrip)
        {
            ToolStripItem btnHand = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnHandTool");
            ToolStripItem btnSelect = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnSelectTextTool");
            ToolStripItem btnFind = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnFind");

            MemberDescriptor md = TypeDescriptor.GetProperties(textStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(textStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            textStrip.Items.Add(btnHand);
            textStrip.Items.Add(btnSelect);
            textStrip.Items.Add(btnFind);

            if (_ccs != null) _ccs.OnComponentChanged(textStrip, md, null, null);

            _setupToolStripItem(btnHand, FenleVelActionEnum.HandTool);
            _setupToolStripItem(btnSelect, FenleVelActionEnum.SelectTextTool);
            _setupToolStripItem(btnFind, FenleVelActionEnum.Find);
        }//_createTextStrip()

        /// <summary>
        /// Builds the zoom strip in this order: a split button with zoom-in and zoom-out tool
        /// entries, a zoom-out button, a zoom factor text box, a zoom factor drop-down and a
        /// zoom-in button.
        /// </summary>
        private void _createZoomStrip(ToolStrip zoomStrip)
        {
            ToolStripSplitButton btnZoomTool = (ToolStripSplitButton)_createComponent(typeof(ToolStripSplitButton), "btnZoomTool");
            ToolStripMenuItem itemZoomInTool = (ToolStripMenuItem)_createComponent(typeof(ToolStripMenuItem), "itemZoomInTool");
            ToolStripMenuItem itemZoomOutTool = (ToolStripMenuItem)_createComponent(typeof(ToolStripMenuItem), "itemZoomOutTool");
            ToolStripItem btnZoomOut = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnZoomOut");
            ToolStripTextBox txtZoomFactor = (ToolStripTextBox)_createComponent(typeof(ToolStripTextBox), "txtZoomFactor");
            ToolStripDropDownButton dropZoomFactor = (ToolStripDropDownButton)_createComponent(typeof(ToolStripDropDownButton), "dropZoomFactor");
            ToolStripItem btnZoomIn = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnZoomIn");

            MemberDescriptor md = TypeDescriptor.GetProperties(zoomStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(zoomStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            zoomStrip.Items.Add(btnZoomTool);
            zoomStrip.Items.Add(btnZoomOut);
            zoomStrip.Items.Add(txtZoomFactor);
            zoomStrip.Items.Add(dropZoomFactor);
            zoomStrip.Items.Add(btnZoomIn);
            if (_ccs != null) _ccs.OnComponentChanged(zoomStrip, md, null, null);

            // The split button takes the zoom-in tool's tag and image but no text.
            _setupToolStripItem(btnZoomTool, FenleVelActionEnum.ZoomInTool, false);

            // The split button's drop-down items need their own notification, on DropDownItems
            // rather than Items. A failure here leaves the strip's items already added.
            md = TypeDescriptor.GetProperties(btnZoomTool)["DropDownItems"];
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(btnZoomTool, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            btnZoomTool.DropDownItems.Add(itemZoomInTool);
            btnZoomTool.DropDownItems.Add(itemZoomOutTool);
            if (_ccs != null) _ccs.OnComponentChanged(btnZoomTool, md, null, null);

            _setupToolStripItem(itemZoomInTool, FenleVelActionEnum.ZoomInTool, true, true);
            _setupToolStripItem(itemZoomOutTool, FenleVelActionEnum.ZoomOutTool, true, true);

            _setupToolStripItem(btnZoomOut, FenleVelActionEnum.ZoomOut);

            //setup text box:
            using (GraphicsHolder gh = GraphicsHolder.FromScreen())
            {
                // The width is that of "99999" measured in the text box's own font, cut down to an
                // int; the height is kept. So five digits fit without scrolling.
                int w = (int)(gh.Graphics.MeasureString("99999", txtZoomFactor.Font).Width);
                _setValue(txtZoomFactor, "Size", new Size(w, txtZoomFactor.Height));
            }

            // The text box and the drop-down share the ZoomFactor action's Tag. Only the tag is
            // used; they get no image or tooltip.
            FenleVelAction action = FenleVelAction.FromAction(FenleVelActionEnum.ZoomFactor);
            _setValue(txtZoomFactor, "Tag", action.Tag);

            //setup drop-down list:
            _setValue(dropZoomFactor, "Tag", action.Tag);

            _setupToolStripItem(btnZoomIn, FenleVelActionEnum.ZoomIn);
        }//_createZoomStrip()

        /// <summary>
        /// Builds the navigation strip: first and previous buttons, a "page" label, a page number
        /// box, an "of pages" label, next and last buttons, and two history split buttons.
        /// </summary>
        private void _createNavigationStrip(ToolStrip navigationStrip)
        {
            ToolStripItem btnGoFirst = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnGoFirst");
            ToolStripItem btnGoPrev = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnGoPrev");
            ToolStripLabel lblPage = (ToolStripLabel)_createComponent(typeof(ToolStripLabel), "lblPage");
            ToolStripTextBox txtPageNo = (ToolStripTextBox)_createComponent(typeof(ToolStripTextBox), "txtPageNo");
            ToolStripLabel lblOfPages = (ToolStripLabel)_createComponent(typeof(ToolStripLabel), "lblOfPages");
            ToolStripItem btnGoNext = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnGoNext");
            ToolStripItem btnGoLast = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnGoLast");
            ToolStripItem btnHistoryPrev = (ToolStripItem)_createComponent(typeof(ToolStripSplitButton), "btnHistoryPrev");
            ToolStripItem btnHistoryNext = (ToolStripItem)_createComponent(typeof(ToolStripSplitButton), "btnHistoryNext");

            MemberDescriptor md = TypeDescriptor.GetProperties(navigationStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(navigationStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            navigationStrip.Items.Add(btnGoFirst);
            navigationStrip.Items.Add(btnGoPrev);
            navigationStrip.Items.Add(lblPage);
            navigationStrip.Items.Add(txtPageNo);
            navigationStrip.Items.Add(lblOfPages);
            navigationStrip.Items.Add(btnGoNext);
            navigationStrip.Items.Add(btnGoLast);
            navigationStrip.Items.Add(btnHistoryPrev);
            navigationStrip.Items.Add(btnHistoryNext);
            if (_ccs != null) _ccs.OnComponentChanged(navigationStrip, md, null, null);

            _setupToolStripItem(btnGoFirst, FenleVelActionEnum.GoFirst);
            _setupToolStripItem(btnGoPrev, FenleVelActionEnum.GoPrev);

            // The two labels take their Tag from an action but their Text from the Strings
            // resources, not from the action.
            FenleVelAction action = FenleVelAction.FromAction(FenleVelActionEnum.GoPageLabel);
            _setValue(lblPage, "Tag", action.Tag);
            _setValue(lblPage, "Text", Strings.ToolsIntegrator.LabelPage);

            action = FenleVelAction.FromAction(FenleVelActionEnum.GoPageNumber);
            _setValue(txtPageNo, "Tag", action.Tag);
            //setup text box:
            using (GraphicsHolder gh = GraphicsHolder.FromScreen())
            {
                // Same five-digit width rule as the zoom factor box.
                int w = (int)(gh.Graphics.MeasureString("99999", txtPageNo.Font).Width);
                _setValue(txtPageNo, "Size", new Size(w, txtPageNo.Height));
            }


            action = FenleVelAction.FromAction(FenleVelActionEnum.GoPageCount);
            _setValue(lblOfPages, "Tag", action.Tag);
            // OfPagesFmt is filled with 0 as the starting page count.
            _setValue(lblOfPages, "Text", string.Format(Strings.ToolsIntegrator.OfPagesFmt, 0));
            _setupToolStripItem(btnGoNext, FenleVelActionEnum.GoNext);
            _setupToolStripItem(btnGoLast, FenleVelActionEnum.GoLast);
            _setupToolStripItem(btnHistoryPrev, FenleVelActionEnum.HistoryPrev);
            _setupToolStripItem(btnHistoryNext, FenleVelActionEnum.HistoryNext);
        }//_createNavigationStrip()

        /// <summary>
        /// Four page layout buttons: single, continuous, facing and facing continuous. Each gets
        /// its text, image and tooltip from its action.
        /// </summary>
        private void _createPageStrip(ToolStrip pageStrip)
        {
            ToolStripItem btnPageSingle = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPageSingle");
            ToolStripItem btnPageContinuous = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPageContinuous");
            ToolStripItem btnPageFacing = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPageFacing");
            ToolStripItem btnPageFacingContinuous = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPageFacingContinuous");

            MemberDescriptor md = TypeDescriptor.GetProperties(pageStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(pageStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            pageStrip.Items.Add(btnPageSingle);
            pageStrip.Items.Add(btnPageContinuous);
            pageStrip.Items.Add(btnPageFacing);
            pageStrip.Items.Add(btnPageFacingContinuous);
            if (_ccs != null) _ccs.OnComponentChanged(pageStrip, md, null, null);

            _setupToolStripItem(btnPageSingle, FenleVelActionEnum.PageSingle);
            _setupToolStripItem(btnPageContinuous, FenleVelActionEnum.PageContinuous);
            _setupToolStripItem(btnPageFacing, FenleVelActionEnum.PageFacing);
            _setupToolStripItem(btnPageFacingContinuous, FenleVelActionEnum.PageFacingContinuous);
        }//_createPageStrip()

        /// <summary>
        /// btnFileOpen is created as a split button but gets no drop-down items here; it is set up
        /// like the plain buttons.
        /// </summary>
        private void _createFileStrip(ToolStrip fileStrip)
        {
            ToolStripItem btnFileOpen = (ToolStripItem)_createComponent(typeof(ToolStripSplitButton), "btnFileOpen");
            ToolStripItem btnFileSave = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnFileSave");
            ToolStripItem btnPageSetup = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPageSetup");
            ToolStripItem btnPrint = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnPrint");
            ToolStripItem btnReflow = (ToolStripItem)_createComponent(typeof(ToolStripButton), "btnReflow");

            MemberDescriptor md = TypeDescriptor.GetProperties(fileStrip)["Items"];
            
            try
            {
                if (_ccs != null) _ccs.OnComponentChanging(fileStrip, md);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            fileStrip.Items.Add(btnFileOpen);
            fileStrip.Items.Add(btnFileSave);
            fileStrip.Items.Add(btnPageSetup);
            fileStrip.Items.Add(btnPrint);
            fileStrip.Items.Add(btnReflow);
            if (_ccs != null) _ccs.OnComponentChanged(fileStrip, md, null, null);

            _setupToolStripItem(btnFileOpen, FenleVelActionEnum.FileOpen);
            _setupToolStripItem(btnFileSave, FenleVelActionEnum.FileSave);
            _setupToolStripItem(btnPageSetup, FenleVelActionEnum.PageSetup);
            _setupToolStripItem(btnPrint, FenleVelActionEnum.Print);
            _setupToolStripItem(btnReflow, FenleVelActionEnum.Reflow);
        }//_createFileStrip()

        #endregion eof private
    }//eof class.
}//eof ns.
