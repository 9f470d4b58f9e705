/*
 * Binds tool strip items, navigation views, a text search panel and status bar items to one
 * FenleVelPane, so that clicking tagged tools drives the pane and changes in the pane refresh the
 * tools. AttachTools walks the whole control tree from the top-level control. It registers every
 * ToolStrip and takes the first thumbnail view, outline view, search panel, tagged progress bar
 * and tagged status label that belong to the same print-preview control as the pane. An item of a
 * registered strip is tracked only when its string Tag maps to a known action; its handlers are
 * hooked when it is added and unhooked when it is removed. The pane's PropertyChanged and
 * LongOperation events feed StateUpdate and the progress bar. Clicks, text box keys and drop-downs
 * call back into the pane, and each built-in action is first offered to the pane's user-action
 * event, which can cancel it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Globalization;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Connects a set of tools (usually residing on a toolstrip) to a <see cref="FenleVelPane"/> control.
    /// </summary>
    public class FenleVelToolsIntegrator
    {
        #region object model

        /// <summary>
        /// Tag of a <see cref="ToolStrip"/> that is considered as the preview text search toolbar.
        /// </summary>
        public const string c_PreviewSearchToolStripTag = "FenleVelSearchToolStrip";

        /// <summary>
        /// Tag of a <see cref="ToolStripProgressBar"/> that can be used in status bar to indicate 
        /// <see cref="FenleVelPane"/> progress.
        /// </summary>
        public const string c_PreviewProgressBarTag = "FenleVelProgressBar";

        /// <summary>
        /// Tag of a <see cref="ToolStripStatusLabel"/> that can be used in status bar to display 
        /// <see cref="FenleVelPane.StatusText"/>.
        /// </summary>
        public const string c_PreviewStatusLabelTag = "FenleVelStatusLabel";

        /// <summary>
        /// Attaches supplied tools to the first <see cref="FenleVelPane"/> control found either in the
        /// specified container or its ancestors.
        /// </summary>
        /// <param name="control">A container probably possibly containing a preview pane.</param>
        /// <remarks>
        /// If a <see cref="PreviewPane"/> property is null and a <paramref name="control"/> is not, then a
        /// preview pane is searched in the specified container and its ancestors. When found it's set as the current
        /// preview pane of the current instance and also auto attach to some of its tool's like its toolstrips,
        /// thumbnail view, outline view, text search panel, progress bar and status text label.
        /// <note type="caution">If a current preview control is not null its descendants will not be searched.
        /// All search is by control type, except statusbar items that are searched by Tag,
        /// and case-insensitive comparison is applied.</note>
        /// </remarks>
        public void AttachTools(Control control)
        {
            // Detaching first means a repeated call starts from empty lists, so no strip or item
            // is subscribed twice. A null control therefore leaves the integrator fully detached,
            // while PreviewPane itself is kept.
            DetachTools();
            if (control == null)
                return;

            // search up for first preview pane:
            FenleVelPane pane = PreviewPane;
            // A PreviewPane that is already set wins. The control is adopted only when no pane is
            // set and the control is itself a pane. A pane that is still initializing aborts the
            // whole attach, which leaves everything detached by the call above.
            if (pane == null && control is FenleVelPane)
            {
                pane = (FenleVelPane)control;
                if (pane != null && pane.Initializing)
                    return;
                // The setter hooks the pane's events, pushes the pane into any current views
                // (DetachTools has just cleared them), rebuilds the zoom drop-downs and runs
                // StateUpdate.
                PreviewPane = pane;
            }

            // The search starts at the top of the tree rather than at the control, so tools in
            // sibling containers, such as a form's status strip, are found too. When there is no
            // top-level control, the loop climbs Parent until it reaches the outermost ancestor.
            Control root = control.TopLevelControl;
            if (root == null)
            { // search for root and search everywhere (re statusbar)
                root = control;
                while (root.Parent != null)
                    root = root.Parent;
            }
            // add all toolstrips found...
            // search for the items...
            foreach (ToolStrip toolstrip in Util.FindChildren(root, typeof(ToolStrip)))
            {
                // Every strip found is offered. AttachToolStrip itself ignores strips that are
                // already registered and strips that belong to a different print-preview control.
                AttachToolStrip(toolstrip);
            }
            // ...and preview thumbnail view
            foreach (FenleVelThumbnailView view in Util.FindChildren(root, typeof(FenleVelThumbnailView)))
            {
                // Only the first view that passes _isOkToAttach is taken. Its setter binds it to
                // the current PreviewPane and records its TabPage for navigation panel detection.
                if (_isOkToAttach(view))
                {
                    PreviewThumbnailView = view;
                    break;
                }
            }
            // ...and preview outline view
            foreach (FenleVelOutlineView view in Util.FindChildren(root, typeof(FenleVelOutlineView)))
            {
                // The same rule as for the thumbnail view: the first matching outline view is
                // bound, and its TabPage parent is recorded.
                if (_isOkToAttach(view))
                {
                    PreviewOutlineView = view;
                    break;
                }
            }
            // ...and preview text search panel
            foreach (FenleVelTextSearchPanel panel in Util.FindChildren(root, typeof(FenleVelTextSearchPanel)))
            {
                // The first matching search panel is taken. Its setter sets UsePanelForSearch from
                // the current TextSearchUIStyle and hooks its visibility events.
                if (_isOkToAttach(panel))
                {
                    PreviewTextSearchPanel = panel;
                    break;
                }
            }
            // ...and progress bar
            foreach (ToolStripProgressBar progress in Util.FindToolStripItems(root, typeof(ToolStripProgressBar)))
            {
                // Status items need two things: an owner strip inside the pane's print-preview
                // control and a Tag that exactly equals the constant. The `as string` makes a Tag
                // that is not a string compare unequal instead of throwing. The comparison is
                // ordinal and case-sensitive.
                if (_isOkToAttach(progress.Owner) &&
                    progress.Tag as string == c_PreviewProgressBarTag)
                {
                    PreviewProgressBar = progress;
                    break;
                }
            }
            // ...and statustext
            foreach (ToolStripStatusLabel text in Util.FindToolStripItems(root, typeof(ToolStripStatusLabel)))
            {
                // The status label is chosen by the same owner and exact-Tag test. Its setter
                // copies the pane's current StatusText into it at once.
                if (_isOkToAttach(text.Owner) &&
                    text.Tag as string == c_PreviewStatusLabelTag)
                {
                    PreviewStatusText = text;
                    break;
                }
            }
        }

        /// <summary>
        /// Detaches all tools attached so far.
        /// </summary>
        public void DetachTools()
        {
            // Strips are removed from the end. DetachToolStrip takes the strip out of _toolstrips,
            // so each pass shortens the list until it is empty. After that, any items still
            // tracked are removed one by one in the same way.
            while (_toolstrips.Count > 0)
            {
                DetachToolStrip(_toolstrips[_toolstrips.Count - 1]);
            }
            while (_items.Count > 0)
            {
                _removeItem(_items[_items.Count - 1]);
            }

            // Each setter runs its side effects. A view still bound to the pane is unbound and the
            // navigation panel is recomputed, and the search panel loses its visibility handlers.
            PreviewThumbnailView = null;
            PreviewOutlineView = null;
            PreviewTextSearchPanel = null;
            PreviewProgressBar = null;
            PreviewStatusText = null;
        }

        #endregion

        #region non-public stuff

        /// <summary>
        /// _toolstrips holds the strips whose events are hooked, and _items holds the tracked items
        /// whose events are hooked. Being in one of these lists is the only guard against
        /// subscribing the same handlers twice, so any add or remove must go through the matching
        /// methods.
        /// </summary>
        private List<ToolStrip> _toolstrips = new List<ToolStrip>();
        private List<ToolStripItem> _items = new List<ToolStripItem>();

        /// <summary>
        /// A candidate is accepted whenever the pane has no enclosing C1PrintPreviewControl.
        /// Otherwise the candidate must sit inside that same print-preview control instance.
        /// Example: with two print-preview controls on one form, a toolbar inside the second is
        /// rejected by the first control's integrator, and so is a loose toolbar outside both.
        /// </summary>
        private bool _isOkToAttach(Control ctrl)
        {
            C1PrintPreviewControl ppcPane = Util.GetParentPreviewControl(PreviewPane);
            if (ppcPane == null)
                return true;
            C1PrintPreviewControl ppcThis = Util.GetParentPreviewControl(ctrl);
            if (ppcThis == null)
                return false;
            return ppcPane == ppcThis;
        }

        #endregion

        #region ToolStrip, Items

        /// <summary>
        /// Attaches a toolstrip with preview tools if it is not already attached and 
        /// it has a parent control (either of <see cref="FenleVelPane"/> or 
        /// of <see cref="C1PrintPreviewControl"/> types or null).
        /// </summary>
        /// <param name="toolstrip">Tool strip to consider.</param>
        public void AttachToolStrip(ToolStrip toolstrip)
        {
            // Ignoring null and duplicates keeps the event subscriptions one per strip, even
            // though ParentChanged can call this again for a strip that is already registered.
            if (toolstrip == null || _toolstrips.Contains(toolstrip))
                return;
            if (!_isOkToAttach(toolstrip))
                return;

            // ParentChanged lets a strip detach itself when it is taken out of the tree and
            // re-attach when it gets a new parent. ItemAdded and ItemRemoved keep _items in step
            // with later edits of the strip. Items already present are scanned below.
            _toolstrips.Add(toolstrip);
            toolstrip.ParentChanged += new EventHandler(toolstrip_ParentChanged);
            toolstrip.Disposed += new EventHandler(toolstrip_Disposed);
            toolstrip.ItemAdded += new ToolStripItemEventHandler(toolstrip_ItemAdded);
            toolstrip.ItemRemoved += new ToolStripItemEventHandler(toolstrip_ItemRemoved);
            foreach (ToolStripItem item in toolstrip.Items)
            {
                // _addItem skips items whose Tag names no known action, so plain items on the same
                // strip are never touched.
                _addItem(item);
            }
        }

        private void toolstrip_ParentChanged(object sender, EventArgs e)
        {
            ToolStrip toolstrip = sender as ToolStrip;
            if (toolstrip != null)
            {
                // A null parent means the strip has left the tree, so its items must stop driving
                // the pane. A new parent re-runs attachment, which checks _isOkToAttach again and
                // does nothing if the strip is still registered.
                if (toolstrip.Parent == null)
                {
                    DetachToolStrip(toolstrip);
                }
                else
                {
                    AttachToolStrip(toolstrip);
                }
            }
        }

        /// <summary>
        /// Detaches a toolstrip with preview tools.
        /// </summary>
        /// <param name="toolstrip">Toolstrip control to detach from.</param>
        public void DetachToolStrip(ToolStrip toolstrip)
        {
            // Strips that were never registered are ignored, so this is safe to call from
            // Disposed, ParentChanged and DetachTools alike.
            if (toolstrip == null || !_toolstrips.Contains(toolstrip))
                return;

            _toolstrips.Remove(toolstrip);
            // Each `-=` with a new delegate removes the earlier subscription, because delegates
            // compare equal when they have the same target and method.
            toolstrip.ParentChanged -= new EventHandler(toolstrip_ParentChanged);
            toolstrip.Disposed -= new EventHandler(toolstrip_Disposed);
            toolstrip.ItemAdded -= new ToolStripItemEventHandler(toolstrip_ItemAdded);
            toolstrip.ItemRemoved -= new ToolStripItemEventHandler(toolstrip_ItemRemoved);
            foreach (ToolStripItem item in toolstrip.Items)
            {
                // Items are unhooked through _removeItem, which also clears _searchTextBox when a
                // SearchText box leaves.
                _removeItem(item);
            }
            // just in case of buggy clients (see disposal on setting of tags) 
            // remove all the items from disposed toolstrips
            for (int i = _items.Count - 1; i >= 0; --i)
                if (_items[i].IsDisposed)
                    _removeItem(_items[i]);
        }

        private void toolstrip_Disposed(object sender, EventArgs e)
        {
            // Disposal goes through DetachToolStrip, so the integrator holds no handler and no
            // list entry for a disposed strip.
            DetachToolStrip(sender as ToolStrip);
        }

        /// <summary>
        /// Attaches a tool item to the corresponding preview action. The item is determined  
        /// as a preview tool item based on its class and tag:
        /// available are <see cref="ToolStripButton"/>, <see cref="ToolStripSplitButton"/>,
        /// <see cref="ToolStripDropDownButton"/>, <see cref="ToolStripTextBox"/> and items 
        /// in these button's drop-down menus.
        /// The item type must be tagged with any known constant value of the <see cref="FenleVelActionEnum"/> type
        /// (like "FileOpenAction" or "HandTool" or "FindText").
        /// Available constants are defined in the <see cref="FenleVelAction"/> class.
        /// All other item properties (such as image, text, tooltip, etc.) can be arbitrary.
        /// </summary>
        /// <param name="item">A tool item to consider.</param>
        private void _addItem(ToolStripItem item)
        {
            // This check stops a second subscription when an item is reached both by the initial
            // scan and by ItemAdded.
            if (_items.Contains(item))
                return;
            // An item whose Tag maps to None is not tracked at all. StateUpdate, ImageSet and
            // AvailablePreviewActions therefore never change it.
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
            if (action == FenleVelActionEnum.None)
                return;

            _items.Add(item);

            // Click is hooked for every tracked item, including split buttons, which also get
            // ButtonClick. For that reason item_Click skips FileOpen split buttons and leaves
            // opening the file to splitButton_ButtonClick.
            item.Click += new EventHandler(item_Click);
            ToolStripSplitButton splitButton = item as ToolStripSplitButton;
            if (splitButton != null)
            {
                splitButton.ButtonClick += new EventHandler(splitButton_ButtonClick);
                splitButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(splitButton_DropDownItemClicked);
                splitButton.DropDownOpening += new EventHandler(splitButton_DropDownOpening);
            }
            ToolStripTextBox textbox = item as ToolStripTextBox;
            if (textbox != null)
            {
                // Text boxes commit their value on Enter or when they lose focus, and TextChanged
                // feeds the search text.
                textbox.LostFocus += new EventHandler(textBox_LostFocus);
                textbox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
                textbox.TextChanged += new EventHandler(textBox_TextChanged);
                if (action == FenleVelActionEnum.SearchText)
                {
                    // The SearchText box is remembered so that the toolbar can focus and clear it.
                    // A later SearchText box replaces an earlier one.
                    _searchTextBox = textbox;
                }
            }
            ToolStripDropDownButton dropdownButton = item as ToolStripDropDownButton;
            if (dropdownButton != null)
            {
                dropdownButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(dropdownButton_DropDownItemClicked);
                dropdownButton.DropDownOpening += new EventHandler(dropdownButton_DropDownOpening);
                // The zoom drop-down is filled at once from the pane's ZoomSteps. Without a pane
                // it is only cleared; the PreviewPane setter fills it later through
                // _updateZoomSteps.
                if (FenleVelAction.ActionFromTag(dropdownButton.Tag as string) == FenleVelActionEnum.ZoomFactor)
                {
                    _zoomStripFillZoomDropDown(dropdownButton);
                }
            }
        }

        /// <summary>
        /// Detaches an action item from its toolbar or menus; detaches event handlers.
        /// </summary>
        /// <param name="item">A tool item to consider.</param>
        private void _removeItem(ToolStripItem item)
        {
            // Items that are not tracked are ignored, so removing an item twice or removing an
            // untagged item does nothing.
            if (!_items.Contains(item))
                return;

            // The action is read before the item is dropped, so that a departing SearchText box
            // also clears _searchTextBox.
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);

            _items.Remove(item);

            item.Click -= new EventHandler(item_Click);
            ToolStripSplitButton splitButton = item as ToolStripSplitButton;
            if (splitButton != null)
            {
                splitButton.ButtonClick -= new EventHandler(splitButton_ButtonClick);
                splitButton.DropDownItemClicked -= new ToolStripItemClickedEventHandler(splitButton_DropDownItemClicked);
                splitButton.DropDownOpening -= new EventHandler(splitButton_DropDownOpening);
            }
            ToolStripTextBox textbox = item as ToolStripTextBox;
            if (textbox != null)
            {
                textbox.LostFocus -= new EventHandler(textBox_LostFocus);
                textbox.KeyPress -= new KeyPressEventHandler(textBox_KeyPress);
                textbox.TextChanged -= new EventHandler(textBox_TextChanged);
                if (action == FenleVelActionEnum.SearchText)
                    _searchTextBox = null;
            }
            ToolStripDropDownButton dropdownButton = item as ToolStripDropDownButton;
            if (dropdownButton != null)
            {
                dropdownButton.DropDownItemClicked -= new ToolStripItemClickedEventHandler(dropdownButton_DropDownItemClicked);
                dropdownButton.DropDownOpening -= new EventHandler(dropdownButton_DropDownOpening);
            }
        }

        /// <summary>
        /// This pairs with _resumeLayout around bulk changes to items, so each strip lays out once
        /// at the end instead of once per Visible or Image change.
        /// </summary>
        private void _suspendLayout()
        {
            foreach (ToolStrip strip in _toolstrips)
                strip.SuspendLayout();
        }

        private void _resumeLayout()
        {
            // The `true` argument asks each strip to perform any pending layout now.
            foreach (ToolStrip strip in _toolstrips)
                strip.ResumeLayout(true);
        }

        #endregion

        #region preview pane, view and navigation panels

        /// <summary>
        /// Gets or sets a <see cref="FenleVelPane"/> control the preview actions
        /// of which are to be controlled and queried.
        /// </summary>
        public FenleVelPane PreviewPane
        {
            get { return _previewPane; }
            set
            {
                // The old pane and every ancestor hooked by _previewPane_ParentChanged are
                // unhooked before the switch, so the old pane's events no longer reach this
                // instance.
                if (_previewPane != null)
                {
                    foreach (Control c in _parents)
                        c.ParentChanged -= new EventHandler(_previewPane_ParentChanged);
                    _parents.Clear();
                    _previewPane.ParentChanged -= new EventHandler(_previewPane_ParentChanged);
                    _previewPane.PropertyChanged -= new PropertyChangedEventHandler(_previewPane_PropertyChanged);
                    _previewPane.LongOperation -= new LongOperationEventHandler(_longOperationHandler);
                }
                _previewPane = value;
                if (_previewPane != null)
                {
                    // ParentChanged rebuilds the attachment when the pane moves. PropertyChanged
                    // drives StateUpdate, and LongOperation drives the progress bar.
                    _previewPane.ParentChanged += new EventHandler(_previewPane_ParentChanged);
                    _previewPane.PropertyChanged += new PropertyChangedEventHandler(_previewPane_PropertyChanged);
                    _previewPane.LongOperation += new LongOperationEventHandler(_longOperationHandler);
                }

                if (PreviewThumbnailView != null)
                {
                    // The views follow the new pane, which includes null when the pane is cleared.
                    PreviewThumbnailView.PreviewPane = _previewPane;
                }
                if (PreviewOutlineView != null)
                {
                    PreviewOutlineView.PreviewPane = _previewPane;
                }
                // The zoom drop-downs are rebuilt from the new pane's ZoomSteps. StateUpdate then
                // disables every tracked item if the pane is null.
                _updateZoomSteps();
                StateUpdate();
            }
        }
        private FenleVelPane _previewPane;

        /// <summary>
        /// _parents holds the pane's ancestors whose ParentChanged is hooked, so a re-parent
        /// anywhere up the chain causes a fresh attach. It is rebuilt on every such change.
        /// </summary>
        private List<Control> _parents = new List<Control>();
        private void _previewPane_ParentChanged(object sender, EventArgs e)
        {
            try
            {
                // Make sure we get any visibility notifications for an ancestor, to
                // support Windows Explorer "preview window" scenarios
                foreach (Control ctrl in _parents)
                    ctrl.ParentChanged -= new EventHandler(_previewPane_ParentChanged);

                // The old ancestor hooks are dropped first, because the chain may have changed.
                _parents.Clear();

                // DetachTools leaves PreviewPane set, so the AttachTools call below reuses it and
                // searches again from the pane's new top-level control.
                DetachTools();
                if (PreviewPane != null)
                {
                    for (Control ctrl = PreviewPane.Parent; ctrl != null; ctrl = ctrl.Parent)
                    {
                        // Each ancestor up to the root is hooked and listed, so that it can be
                        // unhooked on the next change or when the pane is replaced.
                        ctrl.ParentChanged += new EventHandler(_previewPane_ParentChanged);
                        _parents.Add(ctrl);
                    }

                    AttachTools(PreviewPane);
                }
            }
            catch { } // do nothing - this handler may be invoked at design-time
        }

        /// <summary>
        /// Gets or sets a <see cref="FenleVelThumbnailView"/> control the selected page
        /// index of which is to be controlled and queried.
        /// </summary>
        public FenleVelThumbnailView PreviewThumbnailView
        {
            get { return _previewThumbnailView; }
            set
            {
                // The old view is unbound only if it still points at this pane. A view that has
                // been rebound to another pane is left alone.
                if (_previewThumbnailView != null && _previewThumbnailView.PreviewPane == this.PreviewPane)
                {
                    _previewThumbnailView.PreviewPane = null; // detach...
                }
                _previewThumbnailView = value;
                if (_previewThumbnailView != null)
                {
                    // The TabPage parent, or null when the view is not directly on a tab page, is
                    // what UpdateNavigationPanel uses to find the tab control.
                    _thumbnailViewTabPage = _previewThumbnailView.Parent as TabPage;
                    _previewThumbnailView.PreviewPane = PreviewPane;
                }
                else
                    _thumbnailViewTabPage = null;
                UpdateNavigationPanel();
            }
        }
        private FenleVelThumbnailView _previewThumbnailView;
        private TabPage _thumbnailViewTabPage;

        /// <summary>
        /// Gets or sets a <see cref="FenleVelOutlineView"/> control the selected page
        /// index of which is to be controlled and queried.
        /// </summary>
        public FenleVelOutlineView PreviewOutlineView
        {
            get { return _previewOutlineView; }
            set
            {
                // The same rule as for the thumbnail view: the old outline view is unbound only if
                // it is still bound to this pane.
                if (_previewOutlineView != null && _previewOutlineView.PreviewPane == this.PreviewPane)
                {
                    _previewOutlineView.PreviewPane = null; // detach...
                }
                _previewOutlineView = value;
                if (_previewOutlineView != null)
                {
                    // The outline view's TabPage must share a TabControl with the thumbnail view's
                    // page for a navigation panel to be recognized.
                    _outlineViewTabPage = _previewOutlineView.Parent as TabPage;
                    _previewOutlineView.PreviewPane = PreviewPane;
                }
                else
                    _outlineViewTabPage = null;
                UpdateNavigationPanel();
            }
        }
        private FenleVelOutlineView _previewOutlineView;
        private TabPage _outlineViewTabPage;

        /// <summary>
        /// Defines the style of text search UI.
        /// </summary>
        public TextSearchUIStyle TextSearchUIStyle
        {
            get { return _textSearchUIStyle; }
            set
            {
                // Setting the current value again returns early, so nothing is shown or hidden.
                if (_textSearchUIStyle == value)
                    return;

                _textSearchUIStyle = value;
                // Panel style routes searching to the panel and hides the search toolbar, which
                // also resets the search state and clears the search text.
                if (value == TextSearchUIStyle.Panel)
                {
                    if(_previewTextSearchPanel != null)
                        _previewTextSearchPanel.UsePanelForSearch = true;

                    HideSearchToolbar();
                }
                else
                {
                    if (_previewTextSearchPanel != null)
                    {
                        // ToolBar style takes searching away from the panel and closes it if it is
                        // open.
                        _previewTextSearchPanel.UsePanelForSearch = false;

                        if (_previewTextSearchPanel.DesiredVisible) // in case in was closed in toolbar search mode 
                            _previewTextSearchPanel.DesiredVisible = false;
                    }
                    var pane = PreviewPane;
                    // In ToolBar style the toolbar is shown right away only in design mode. At run
                    // time it waits for the Find action.
                    if (pane != null && pane.IsDesignMode)
                        ShowSearchToolbar();
                }
            }
        }
        private TextSearchUIStyle _textSearchUIStyle;

        /// <summary>
        /// Gets or sets the value of whether a preview toolbar should be visible (true) or hidden (false).
        /// </summary>
        public bool SearchToolBarVisible
        {
            get { return _searchToolBarVisible; }
            set
            {
                // The setter acts only in ToolBar style and only on a real change. In Panel style,
                // setting it does nothing and the getter keeps its old value.
                if (_textSearchUIStyle == TextSearchUIStyle.ToolBar && _searchToolBarVisible != value)
                {
                    // this is to break an endless recursion: 
                    // HideSearch --> PreviewPane.MouseMode = MouseMode.Hand --> PreviewPane.SelectionClear() -->
                    // --> InvalidateVisibleColumns() --> SearchWasHidden() --> SearchClose() --> HideSeach().
                    if (value)
                        ShowSearchToolbar();
                    else
                        HideSearchToolbar();
                }
            }
        }
        private bool _searchToolBarVisible;

        /// <summary> Gets or sets a <see cref="FenleVelTextSearchPanel"/> to use with preview tools. </summary>
        public FenleVelTextSearchPanel PreviewTextSearchPanel
        {
            get { return _previewTextSearchPanel; }
            set
            {
                if (_previewTextSearchPanel != null)
                {
                    // The old panel's handlers are removed, so it stops calling StateUpdate after
                    // it is replaced.
                    _previewTextSearchPanel.VisibleChanged -= new EventHandler(_previewTextSearchPanel_VisibleChanged);
                    _previewTextSearchPanel.DesiredVisibleChanged -= new EventHandler(_previewTextSearchPanel_DesiredVisibleChanged);
                }
                _previewTextSearchPanel = value;
                if(_previewTextSearchPanel != null)
                {
                    // The panel's mode follows the style in force when it is attached. Later style
                    // changes are pushed by the TextSearchUIStyle setter.
                    _previewTextSearchPanel.UsePanelForSearch = TextSearchUIStyle == TextSearchUIStyle.Panel;
                    _previewTextSearchPanel.VisibleChanged += new EventHandler(_previewTextSearchPanel_VisibleChanged);
                    _previewTextSearchPanel.DesiredVisibleChanged += new EventHandler(_previewTextSearchPanel_DesiredVisibleChanged);
                }
            }
        }
        private FenleVelTextSearchPanel _previewTextSearchPanel;
        /// <summary>
        /// These flags are toggled by the MatchCase and MatchWholeWord buttons. Each toggle resets
        /// the search, so stale results are never stepped through.
        /// </summary>
        private bool _matchWholeWord, _matchCase;

        /// <summary>
        /// _searchText mirrors the search box while the toolbar is visible, and _searchFrags holds
        /// every match of the last full search. _searchPosIndex points into _searchFrags; -1 means
        /// no usable search since the last reset, so the next step runs a fresh search.
        /// </summary>
        private string _searchText = string.Empty;
        private int _searchPosIndex = -1;
        private C1TextFragment[] _searchFrags;
        private ToolStripTextBox _searchTextBox;

        /// <summary>
        /// Gets or sets a <see cref="ToolStripProgressBar"/> control to use with an
        /// attached <see cref="FenleVelPane"/> as an indicator of operation progress.
        /// </summary>
        public ToolStripProgressBar PreviewProgressBar
        {
            get { return _previewProgress; }
            set
            {
                // No events are hooked here. The Busy property change and the LongOperation
                // handler write into the bar directly.
                _previewProgress = value;
            }
        }
        private ToolStripProgressBar _previewProgress;

        /// <summary>
        /// Gets or sets a <see cref="ToolStripStatusLabel"/> control to use with an
        /// attached <see cref="FenleVelPane"/> as a document status message holder.
        /// </summary>
        public ToolStripStatusLabel PreviewStatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                // The current text is copied at once, so the label is not blank until the next
                // StatusText change.
                if (_statusText != null && PreviewPane != null)
                    _statusText.Text = PreviewPane.StatusText;
            }
        }
        private ToolStripStatusLabel _statusText;

        /// <summary>
        /// Gets or sets which actions are available to the user. Such 
        /// actions present as individual tools (all corresponding tool items)
        /// become visible and available.
        /// </summary>
        public FenleVelActionFlags AvailablePreviewActions
        {
            get { return _availablePreviewActions; }
            set
            {
                // The new mask is stored even when no items are tracked, and later changes to the
                // strips do not re-apply it.
                _availablePreviewActions = value;
                _suspendLayout();
                foreach (ToolStripItem item in _items)
                {
                    FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
                    if (action != FenleVelActionEnum.None)
                    {
                        // An item is shown when its action's flags overlap the mask in any bit.
                        // Example: with the mask All every tracked item is shown; with a mask that
                        // holds only the navigation flags, file and zoom items are hidden.
                        bool enabled = (FenleVelAction.ActionFlags(action) & _availablePreviewActions) != 0;
                        item.Visible = enabled;
                    }
                }
                _resumeLayout();
                // Strips left with nothing visible are then hidden, and the rest are laid out
                // again.
                UpdateToolStripVisibilities();
            }
        }
        private FenleVelActionFlags _availablePreviewActions = FenleVelActionFlags.All;

        /// <summary>
        /// By exposing this member through an integrator, a <see cref="PreviewNavigationPanel"/>
        /// property can be implemented since it is read-only.
        /// </summary>
        public Control PreviewNavigationPanel { get { return _navigationPane; } }

        /// <summary>
        /// Identifies whether a preview navigation panel is visible or not.
        /// </summary>
        public bool NavigationPanelVisible
        {
            get { return _navPanelVisible; }
            set
            {
                // The flag is stored in any case. SetNavPanelVisible changes nothing when no
                // navigation pane has been found.
                _navPanelVisible = value; 
                SetNavPanelVisible(value);
            }
        }
        private bool _navPanelVisible = true;

        private void SetNavPanelVisible(bool value)
        {
            if (_navigationPane != null)
            {
                // The splitter found next to the tab control is shown and hidden together with it.
                _navigationPane.Visible = value;
                if (_navigationSplitter != null)
                {
                    _navigationSplitter.Visible = value;
                    if(value)
                        _navigationSplitter.BringToFront();
                }
            }
        }

        private TabControl _navigationPane;
        private Splitter _navigationSplitter;
        private void UpdateNavigationPanel()
        {
            // A navigation panel is recognized only when the thumbnail view and the outline view
            // sit directly on TabPages of one and the same TabControl. Otherwise it stays null.
            _navigationPane = null;
            if (_thumbnailViewTabPage != null && _outlineViewTabPage != null)
                _navigationPane = _thumbnailViewTabPage.Parent as TabControl;

            if (_navigationPane != null)
            {
                if (_outlineViewTabPage.Parent != _navigationPane)
                    _navigationPane = null;
            }

            _navigationSplitter = null;
            if (_navigationPane != null && _navigationPane.Parent != null)
            {
                // The splitter is taken to be the control just before the tab control in its
                // parent's Controls. Example: with Controls [splitter, tabControl], idx = 1 - 1 =
                // 0 gives the splitter. With the tab control at index 0, idx is -1 and there is no
                // splitter.
                int idx = _navigationPane.Parent.Controls.IndexOf(_navigationPane) - 1;
                if (idx >= 0)
                    _navigationSplitter = _navigationPane.Parent.Controls[idx] as Splitter;
            }
        }

        #endregion

        #region Status bar

        /// <summary>
        /// Gets preview status bar that contains <see cref="PreviewProgressBar"/> 
        /// and <see cref="PreviewStatusText"/> items.
        /// </summary>
        public Control PreviewStatusBar
        {
            get
            {
                // A status bar is reported only when both the progress bar and the label exist and
                // share one owner strip. Otherwise the result is null.
                if (PreviewProgressBar == null || PreviewProgressBar.Owner == null)
                    return null;
                if (PreviewStatusText == null || PreviewStatusText.Owner != PreviewProgressBar.Owner)
                    return null;
                return PreviewStatusText.Owner;
            }
        }

        /// <summary>
        /// Identifies whether a preview status bar is visible or not.
        /// </summary>
        public bool StatusBarVisible
        {
            get { return _statusBarVisible; }
            set
            {
                // When no status bar is found, the value is not stored and the getter keeps
                // returning the earlier one.
                Control statusbar = PreviewStatusBar;
                if (statusbar != null)
                {
                    _statusBarVisible = value;
                    statusbar.Visible = _statusBarVisible;
                }
            }
        }
        private bool _statusBarVisible = true;

        #endregion

        #region image set

        /// <summary>
        /// Gets or sets the image set that is used for preview tools and menus.
        /// </summary>
        public ImageSetEnum ImageSet
        {
            get { return _imageSet; }
            set
            {
                // Nothing happens unless the value changes. Each tracked item then gets the image
                // for its action from the new set.
                if (_imageSet != value)
                {
                    _imageSet = value;
                    _suspendLayout();
                    foreach (ToolStripItem item in _items)
                    {
                        FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
                        item.Image = FenleVelAction.GetImage(_imageSet, action);
                    }
                    _resumeLayout();
                    // The zoom tool sub-items and the pane's context menu are updated to the same
                    // image set.
                    _updateZoomInOutImages(value);
                    if (PreviewPane != null)
                     PreviewPane.UpdateContextMenuImages(value);
                }
            }
        }
        private ImageSetEnum _imageSet = ImageSetEnum.Flat;

        /// <summary>
        /// Directly sets value. Called at design-time to prevent expanding of all tool images.
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        internal void SetImageSetInit(ImageSetEnum imageSet)
        {
            // Only the field and the pane's context menu change. Tool images keep whatever they
            // already have.
            _imageSet = imageSet; // silently
            if (PreviewPane != null)
                PreviewPane.UpdateContextMenuImages(imageSet);
        }

        /// <summary>
        /// Directly sets value with notification of change. Called at design-time to reflect building catalog image changing 
        /// too.
        /// </summary>
        /// <param name="imageSet">New image set.</param>
        /// <param name="ccs">A <see cref="IComponentChangeService"/> service of a containing form.</param>
        internal void SetImageSetDesign(ImageSetEnum imageSet, IComponentChangeService ccs)
        {
            _imageSet = imageSet;
            if (_items.Count > 0)
            {
                // The Image descriptor is taken from the first item. Image is a ToolStripItem
                // property, so the same descriptor fits every tracked item.
                PropertyDescriptor prop = TypeDescriptor.GetProperties(_items[0])["Image"];
                _suspendLayout();
                foreach (ToolStripItem item in _items)
                {
                    // Each Image change is wrapped in OnComponentChanging and OnComponentChanged,
                    // so the designer records the change for every item.
                    ccs.OnComponentChanging(item, prop);
                    FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
                    item.Image = FenleVelAction.GetImage(_imageSet, action);
                    ccs.OnComponentChanged(item, prop, null, null);
                    // Zoom in and zoom out split buttons also carry tagged sub-items, whose images
                    // are updated with the same notifications.
                    if(action == FenleVelActionEnum.ZoomInTool || action == FenleVelActionEnum.ZoomOutTool)
                        if (item is ToolStripSplitButton)
                        {
                            foreach (ToolStripItem m in ((ToolStripSplitButton)item).DropDownItems)
                            {
                                FenleVelActionEnum mdAction = FenleVelAction.ActionFromTag(m.Tag as string);
                                if (mdAction == FenleVelActionEnum.ZoomInTool || mdAction == FenleVelActionEnum.ZoomOutTool)
                                {
                                    ccs.OnComponentChanging(m, prop);
                                    m.Image = FenleVelAction.GetImage(imageSet, mdAction);
                                    ccs.OnComponentChanged(m, prop, null, null);
                                }
                            }
                        }
                }
                _resumeLayout();
            }
        }


        #endregion

        #region actions

        /// <summary>
        /// Gets the first action item corresponding to the specified action.
        /// </summary>
        /// <param name="action">An action to search for.</param>
        /// <returns>A first item corresponding to the given action
        /// or null (Nothing in Basic) if not found</returns>
        public ToolStripItem ToolStripItemByAction(FenleVelActionEnum action)
        {
            // Items are searched in the order they were registered, so when several tools share an
            // action the earliest one wins.
            foreach (ToolStripItem item in _items)
            {
                if (FenleVelAction.ActionFromTag(item.Tag as string) == action)
                    return item;
            }
            return null;
        }

        #endregion

        #region state

        /// <summary>
        /// Updates all items according to the current state of the controlled preview pane.
        /// </summary>
        public void StateUpdate()
        {
            var pane = PreviewPane;
            // In design mode every tracked item is enabled and every button is unchecked, whatever
            // the pane's state.
            if (pane != null && pane.IsDesignMode)
            {
                foreach (ToolStripItem item in _items)
                {
                    item.Enabled = true;
                    var button = item as ToolStripButton;
                    if (button != null)
                        button.Checked = false;
                }
                return;
            }
            foreach (ToolStripItem item in _items)
            {
                FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
                // With no pane, every tracked item is disabled and skipped. This also keeps the
                // switch below from using a null pane.
                if (pane == null && action != FenleVelActionEnum.None)
                {
                    item.Enabled = false;
                    continue;
                }
                var itemButton = item as ToolStripButton;
                // Actions that are not listed here keep their current Enabled state.
                switch (action)
                {
                    case FenleVelActionEnum.FileOpen:
                        item.Enabled = !pane.Busy;
                        break;
                    case FenleVelActionEnum.FileSave:
                        item.Enabled = !pane.Busy && pane.Document != null;
                        break;
                    case FenleVelActionEnum.Print:
                        // Printing is off when printer access is None or the pane is busy.
                        // Otherwise it is allowed only when a document is loaded.
                        if (FenleVelPane.PrinterAccess == PrinterAccessEnum.None || pane.Busy)
                        {
                            item.Enabled = false;
                            break;
                        }
                        item.Enabled = pane.Document != null;
                        break;
                    case FenleVelActionEnum.PageSetup:
                        if (FenleVelPane.PrinterAccess == PrinterAccessEnum.None || pane.Busy)
                        {
                            item.Enabled = false;
                            break;
                        }
                        // Page setup also needs a reflowable document and a pane that can set page
                        // settings.
                        item.Enabled = pane.Document != null && pane.Reflowable && pane.CanSetPageSettings;
                        break;
                    case FenleVelActionEnum.Reflow:
                        item.Enabled = !pane.Busy && pane.Document != null && pane.Reflowable;
                        break;
                    case FenleVelActionEnum.PageSingle:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = !pane.Continuous && pane.PageLayout == PageLayoutEnum.Normal;
                        break;
                    case FenleVelActionEnum.PageContinuous:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = pane.Continuous && pane.PageLayout == PageLayoutEnum.Normal;
                        break;
                    case FenleVelActionEnum.PageFacing:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = !pane.Continuous && pane.PageLayout == PageLayoutEnum.Facing;
                        break;
                    case FenleVelActionEnum.PageFacingContinuous:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = pane.Continuous && pane.PageLayout == PageLayoutEnum.Facing;
                        break;
                    case FenleVelActionEnum.GoFirst:
                        // StartPageIdx is zero-based. Example: with 5 pages and StartPageIdx 4,
                        // GoNext and GoLast are disabled because 4 < 4 is false. With 0 pages,
                        // StartPageIdx < -1 disables them as well.
                        item.Enabled = pane.StartPageIdx > 0;
                        break;
                    case FenleVelActionEnum.GoPrev:
                        item.Enabled = pane.StartPageIdx > 0;
                        break;
                    case FenleVelActionEnum.GoNext:
                        item.Enabled = pane.StartPageIdx < pane.Pages.Count - 1;
                        break;
                    case FenleVelActionEnum.GoLast:
                        item.Enabled = pane.StartPageIdx < pane.Pages.Count - 1;
                        break;
                    case FenleVelActionEnum.GoPageLabel:
                        item.Enabled = pane.Pages.Count > 0;
                        break;
                    case FenleVelActionEnum.GoPageNumber:
                        item.Enabled = pane.Pages.Count > 0;
                        // The box shows the page number counting from one: StartPageIdx 0 shows
                        // "1".
                        item.Text = (pane.StartPageIdx + 1).ToString();
                        break;
                    case FenleVelActionEnum.GoPageCount:
                        item.Enabled = pane.Pages.Count > 0;
                        // The item's current text is turned into a format string by
                        // Util.StringWithNumberToFmt, and the page count is then formatted into
                        // it.
                        item.Text = string.Format(Util.StringWithNumberToFmt(item.Text), pane.Pages.Count);
                        break;
                    case FenleVelActionEnum.HistoryNext:
                        // Forward history needs an entry after the current one, and back history
                        // needs one before it. Both are off while the pane is busy.
                        item.Enabled = !pane.Busy && pane.CurrentHistoryEntryIndex < pane.ViewHistory.Count - 1;
                        break;
                    case FenleVelActionEnum.HistoryPrev:
                        item.Enabled = !pane.Busy && pane.CurrentHistoryEntryIndex > 0;
                        break;
                    case FenleVelActionEnum.ZoomInTool:
                    case FenleVelActionEnum.ZoomOutTool:
                        item.Enabled = !pane.Busy;
                        break;
                    case FenleVelActionEnum.ZoomOut:
                        // Both sides are rounded to two decimals, so floating-point noise does not
                        // keep a button enabled. Example: ZoomFactor 0.2500001 against a
                        // MinZoomFactor of 0.25 gives 0.25 > 0.25, which is false, so ZoomOut is
                        // disabled.
                        item.Enabled = Math.Round(pane.ZoomFactor, 2) > Math.Round(pane.MinZoomFactor, 2);
                        break;
                    case FenleVelActionEnum.ZoomIn:
                        item.Enabled = Math.Round(pane.ZoomFactor, 2) < Math.Round(pane.MaxZoomFactor, 2);
                        break;
                    case FenleVelActionEnum.ZoomFactor:
                        item.Enabled = !pane.Busy;
                        if (item is ToolStripTextBox)
                            item.Text = _formattedZoomFactor();
                        break;
                    case FenleVelActionEnum.HandTool:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = pane.MouseMode == MouseModeEnum.Hand;
                        break;
                    case FenleVelActionEnum.SelectTextTool:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = pane.MouseMode == MouseModeEnum.Select;
                        break;
                    case FenleVelActionEnum.Find:
                        // Find also needs a search panel, even in ToolBar style. The check mark
                        // follows the toolbar flag in ToolBar style and the panel's DesiredVisible
                        // otherwise.
                        item.Enabled = !pane.Busy && PreviewTextSearchPanel != null;
                        if (itemButton != null)
                        {
                            if (TextSearchUIStyle == TextSearchUIStyle.ToolBar)
                                itemButton.Checked = _searchToolBarVisible;
                            else
                                itemButton.Checked = PreviewTextSearchPanel != null && PreviewTextSearchPanel.DesiredVisible;
                        }
                        break;
                    case FenleVelActionEnum.MatchCase:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = _matchCase;
                        break;
                    case FenleVelActionEnum.MatchWholeWord:
                        item.Enabled = !pane.Busy;
                        if (itemButton != null)
                            itemButton.Checked = _matchWholeWord;
                        break;
                    case FenleVelActionEnum.SearchNext:
                    case FenleVelActionEnum.SearchPrevious:
                        // Stepping through results needs some search text. An empty box disables
                        // both directions.
                        item.Enabled = !pane.Busy && !string.IsNullOrEmpty(_searchText);
                        break;
                    case FenleVelActionEnum.CloseSearch:
                        item.Enabled = !pane.Busy;
                        break;
                }
            }
        }

        /// <summary>
        /// The flag, the strip visibility and the item states change only on a real show. The
        /// search box is focused even if the toolbar was already visible, which needs PreviewPane
        /// to be set while a search box exists.
        /// </summary>
        internal void ShowSearchToolbar()
        {
            if (!_searchToolBarVisible)
            {
                _searchToolBarVisible = true;
                UpdateSearchToolStripVisibility();
                StateUpdate();
            }
            if (_searchTextBox != null && !PreviewPane.IsDesignMode)
                _searchTextBox.Focus();
        }

        internal void HideSearchToolbar()
        {
            if (_searchToolBarVisible)
            {
                // The flag is cleared first, so emptying the search box below does not pass
                // textBox_TextChanged's visibility check. The search state is reset here instead.
                _searchToolBarVisible = false;
                UpdateSearchToolStripVisibility();
                ResetNonRplSearch();
                if (_searchTextBox != null)
                    _searchTextBox.Text = string.Empty;
                _searchText = string.Empty;
                // Focus goes back to the pane. This method therefore needs PreviewPane to be set.
                PreviewPane.Focus();
                StateUpdate();
            }

        }

        internal void HideSearch()
        {
            // Both search UIs are closed, and the pane is left in Hand mouse mode.
            HideSearchToolbar();
            var panel = PreviewTextSearchPanel;
            if (panel != null && panel.DesiredVisible)
                panel.DesiredVisible = false;
            PreviewPane.MouseMode = MouseModeEnum.Hand;
        }

        /// <summary>
        /// Search preview pane text.
        /// </summary>
        /// <param name="forward">Forward direction of search.</param>
        internal void SearchNext(bool forward)
        {
            // Both directions reuse the results of one full search in _searchFrags; the direction
            // only changes how the index moves.
            if (forward)
                SearchNextNonRpl();
            else
                SearchPreviousNonRpl();
        }

        private void ResetNonRplSearch()
        {
            _searchFrags = null;
            PreviewPane.SelectionClear();
            PreviewPane.StatusText = string.Empty;
            // -1 makes the next Next or Previous run a fresh full search.
            _searchPosIndex = -1;
        }

        private void SearchNonRpl(bool gotoSelection)
        {
            var args = new C1TextSearchArgs();
            // The search always covers the whole document from the top, going forward, and
            // collects every match at once. Direction is then handled by moving through
            // _searchFrags.
            args.FromTop = true;
            args.Text = _searchText;
            args.IgnoreCase = !_matchCase;
            args.WholeWord = _matchWholeWord;
            args.Forward = true;
            var pane = PreviewPane;
            _searchFrags = pane.TextSearchAll(args);
            if (_searchFrags != null && _searchFrags.Length != 0)
            {
                pane.StatusText = string.Format(Strings.TextSearch.InstancesFoundFmt, _searchFrags.Length);
                _searchPosIndex = 0;
                // With gotoSelection false the index is set to 0 and nothing is selected.
                // SearchPreviousNonRpl relies on this so that its first step lands on the last
                // match.
                if (gotoSelection)
                {
                    pane.SelectTextFragment(_searchFrags[0]);
                    pane.GoToSelection();
                }
            }
            else
            {
                // With no match the index stays -1, so the next step searches again instead of
                // indexing an empty array.
                _searchPosIndex = -1;
                pane.StatusText = Strings.TextSearch.NoInstancesFound;
            }
        }

        private void SearchNextNonRpl()
        {
            // Example with 3 matches: the first call runs the search and selects match 0, later
            // calls select 1 and 2, and then the index wraps to 0.
            if (_searchPosIndex < 0)
                SearchNonRpl(true);
            else
            {
                _searchPosIndex++;
                if (_searchPosIndex >= _searchFrags.Length)
                    _searchPosIndex = 0;
                PreviewPane.SelectTextFragment(_searchFrags[_searchPosIndex]);
                PreviewPane.GoToSelection();
            }
        }

        private void SearchPreviousNonRpl()
        {
            // After a fresh search the index is 0, so the decrement below wraps it to the last
            // match. Example with 3 matches: the steps select 2, 1, 0, then 2 again. With no match
            // the index stays -1 and nothing is selected.
            if (_searchPosIndex < 0)
                SearchNonRpl(false);
            if (_searchPosIndex >= 0)
            { // can be after a search without a selection
                _searchPosIndex--;
                if (_searchPosIndex < 0)
                    _searchPosIndex = _searchFrags.Length - 1;
                PreviewPane.SelectTextFragment(_searchFrags[_searchPosIndex]);
                PreviewPane.GoToSelection();
            }
        }

        /// <summary>
        /// Updates visibility of a search toolbar according to the private property value.
        /// </summary>
        private void UpdateSearchToolStripVisibility()
        {
            foreach (ToolStrip strip in _toolstrips)
            {
                // Only the first strip tagged as the search toolbar is toggled.
                if (strip.Tag as string == c_PreviewSearchToolStripTag)
                {
                    strip.Visible = _searchToolBarVisible;
                    break;
                }
            }
        }

        /// <summary>
        /// relayout toolstrips so they will occupy empty places 
        /// Needed in case of some tool items are hidden
        /// </summary>
        internal void UpdateToolStripVisibilities()
        {
            List<ToolStrip> visibleStrips = new List<ToolStrip>();
            foreach (ToolStrip strip in _toolstrips)
            { // skip statusstrips, and never change visibility of search toolbar
                // Status strips and the search toolbar keep their visibility here. The search
                // toolbar is governed only by SearchToolBarVisible.
                if (strip is StatusStrip || strip.Tag as string == c_PreviewSearchToolStripTag)
                    continue;

                bool anyVisible = false;
                foreach (ToolStripItem item in strip.Items) // detect if there's something to change
                {
                    if (item is ToolStripSeparator)
                        continue;
                    FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
                    // A strip counts as having content if any item other than a separator is
                    // either untagged or has an available action. A strip that holds only
                    // separators and hidden actions stays hidden.
                    if (action == FenleVelActionEnum.None || (FenleVelAction.ActionFlags(action) & _availablePreviewActions) != 0)
                    {
                        anyVisible = true;
                        break;
                    }
                }
                // Every candidate is hidden first, and those with content are shown again below
                // after their Location is set.
                strip.Visible = false; // always hide (and show later if there was a change)
                if (anyVisible)
                    visibleStrips.Add(strip);
            }
            // relayout visible toolstrips to occupy whole space
            var loc = new Point(3, 0);
            for (int i = 0; i < visibleStrips.Count; i++)
            {
                Control subject = visibleStrips[i];
                // Each visible strip gets loc, which is not changed inside the loop, and is then
                // shown again in list order.
                subject.Location = loc;
                subject.Visible = true;
            }
        }

        private bool UserHandled(FenleVelActionEnum action)
        {
            if (PreviewPane == null)
                return false;
            // The action goes to the pane's user-action event. A handler that sets Cancel takes
            // over, and the caller then skips its built-in behavior. Without a pane nothing is
            // raised and the result is false.
            UserActionEventArgs e = new UserActionEventArgs(action);
            PreviewPane.OnUserAction(e);
            return e.Cancel;
        }
        #endregion

        #region handlers

        private void _previewPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pane = PreviewPane;
            // This handler is hooked only while a pane is set, so PreviewPane is not null here;
            // events that arrive after disposal are ignored.
            if (pane.IsDisposed)
                return;
            switch (e.PropertyName)
            {
                case "Document":
                case "PageCountChanged":
                case "RplGenerateCompleted":
                case "RplMode":
                    StateUpdate();
                    break;
                case "Busy":
                    if (PreviewProgressBar != null)
                    {
                        // When busy starts, the bar is reset to Minimum and shown, and the wait
                        // cursor is turned on. When busy ends, the bar is filled to Maximum and
                        // hidden outside design mode.
                        if (pane.Busy)
                        {
                            PreviewProgressBar.Value = PreviewProgressBar.Minimum;
                            PreviewProgressBar.Visible = true;
                            pane.UseWaitCursor = true;
                        }
                        else
                        {
                            PreviewProgressBar.Value = PreviewProgressBar.Maximum;
                            if (!pane.IsDesignMode)
                                PreviewProgressBar.Visible = false;
                            pane.UseWaitCursor = false;
                        }
                    }
                    StateUpdate();
                    // Pending window messages are pumped so the UI repaints around the operation,
                    // but only for a visible pane, outside design mode, and when the pane's
                    // DoEvents allows it.
                    if (pane.Visible && !pane.IsDesignMode && pane.DoEvents)
                        Application.DoEvents();
                    break;
                case "ZoomSteps":
                    // New zoom steps mean the zoom drop-down must be rebuilt before the states are
                    // refreshed.
                    _updateZoomSteps();
                    StateUpdate();
                    break;
                case "StatusText":
                    if (PreviewStatusText != null)
                        PreviewStatusText.Text = pane.StatusText;
                    StateUpdate();
                    break;
                case "Continuous":
                case "PageLayout":
                case "StartPageIdx":
                case "ZoomFactor":
                case "MinZoomFactor":
                case "MaxZoomFactor":
                case "MouseMode":
                case "CurrentVisitedDocument":
                case "CurrentHistoryEntry":
                case "PreviewScrollPosition":
                    // Each of these changes can move a page bound, a zoom limit, a check mark or
                    // the history position, so all item states are recomputed.
                    StateUpdate();
                    break;
            }
        }

        private void _longOperationHandler(object sender, LongOperationEventArgs e)
        {
            var pane = PreviewPane;
            if (pane != null && !pane.IsDisposed)
            {
                if (PreviewProgressBar != null)
                    PreviewProgressBar.Value = (int)Math.Round(e.Complete * 100);
                if (pane.Visible && !pane.IsDesignMode && pane.DoEvents)
                    Application.DoEvents();
            }
        }

        private void _previewTextSearchPanel_DesiredVisibleChanged(object sender, EventArgs e)
        {
            // Nothing happens without a pane, or in design mode when the pane is not inside a
            // print-preview control.
            if (PreviewPane == null || 
                (PreviewPane.IsDesignMode && PreviewPane.PrintPreviewControl == null))
                return;
            FenleVelTextSearchPanel panel = sender as FenleVelTextSearchPanel;
            if (panel == null)
                return;
            // When the panel is the only child of a SplitterPanel, the whole side of the
            // SplitContainer is collapsed or restored instead of only the panel being hidden.
            if (panel.Parent is SplitterPanel && panel.Parent.Controls.Count == 1)
            {
                System.Windows.Forms.SplitContainer container = panel.Parent.Parent as System.Windows.Forms.SplitContainer;
                if (container != null)
                {
                    // Panel2 maps to Panel2Collapsed; any other splitter panel is treated as
                    // Panel1.
                    if (panel.Parent == container.Panel2) //Right
                        container.Panel2Collapsed = !panel.DesiredVisible;
                    else //Left
                        container.Panel1Collapsed = !panel.DesiredVisible;
                }
            }
            else
            {
                // Otherwise the panel itself is toggled, together with the first sibling Splitter
                // docked on the same side.
                panel.Visible = panel.DesiredVisible;
                if (panel.Parent != null)
                    foreach (Control c in panel.Parent.Controls)
                        if (c is Splitter && c.Dock == panel.Dock)
                        {
                            c.Visible = panel.DesiredVisible;
                            break;
                        }
            }
            StateUpdate();
        }

        private void _previewTextSearchPanel_VisibleChanged(object sender, EventArgs e)
        {
            // Visibility changes can alter the Find button's check mark and enabled state, so the
            // states are recomputed.
            StateUpdate();
        }

        #region Drop-down button's things

        private void dropdownButton_DropDownOpening(object sender, EventArgs e)
        {
            // The list of zoom choices is refreshed every time it opens: check marks are
            // recomputed and a temporary entry may be added for a zoom that is not in the list.
            ToolStripDropDownButton dropdownButton = sender as ToolStripDropDownButton;
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(dropdownButton.Tag as string);

            var pane = PreviewPane;
            if (action == FenleVelActionEnum.ZoomFactor)
            {
                // remove a fake item
                int idx = dropdownButton.DropDownItems.IndexOf(_transientZoomItem);
                // The temporary entry left from the last opening is removed first, so at most one
                // exists at a time.
                if(idx >= 0)
                    dropdownButton.DropDownItems.RemoveAt(idx);
                _transientZoomItem = null;
                // find and check custom zoom item
                string curZoomTextStr = _formattedZoomFactor();
                double curZoomTextVal = _parseZoomFactor(curZoomTextStr);
                bool found = false;
                for (int i = 0; i < dropdownButton.DropDownItems.Count; ++i)
                {
                    ToolStripMenuItem item = dropdownButton.DropDownItems[i] as ToolStripMenuItem;
                    if (item != null)
                    {
                        item.Checked = false;
                        item.Visible = true;
                        if (pane != null)
                        {
                            // The unboxing cast relies on every menu item in this drop-down
                            // carrying a ZoomModeEnum Tag. _zoomStripFillZoomDropDown and the
                            // temporary entry both set one.
                            switch ((ZoomModeEnum)item.Tag)
                            {
                                case ZoomModeEnum.Custom:
                                    if (!found)
                                    {
                                        // An item whose text equals the formatted current zoom is
                                        // checked, and the search ends there.
                                        if (item.Text == curZoomTextStr)
                                        {
                                            item.Checked = true;
                                            found = true;
                                        }
                                        else
                                        {
                                            double itemValue = _parseZoomFactor(item.Text);
                                            string nextItemStr = i + 1 < dropdownButton.DropDownItems.Count ?
                                                dropdownButton.DropDownItems[i + 1].Text : string.Empty;
                                            // Text that does not parse, such as an empty string,
                                            // counts as 0. A zoom below the last step therefore
                                            // falls between that step and 0 and gets its entry
                                            // after it.
                                            double nextItemVal = _parseZoomFactor(nextItemStr);
                                            if (_inIntervalExclusive(curZoomTextVal, itemValue, nextItemVal) &&
                                                curZoomTextStr != nextItemStr) // add intermediate item
                                            {
                                                _transientZoomItem = new ToolStripMenuItem();
                                                _transientZoomItem.Text = curZoomTextStr;
                                                _transientZoomItem.Checked = true;
                                                _transientZoomItem.Tag = ZoomModeEnum.Custom;
                                                // The temporary entry goes right after the
                                                // bracketing item, and ++i moves the loop past it.
                                                // Example: items 1.5 and 1.0 with a current zoom of
                                                // 1.25 get a checked 1.25 entry between them.
                                                dropdownButton.DropDownItems.Insert(++i, _transientZoomItem);
                                                found = true;
                                            }
                                        }
                                    }
                                    break;
                                case ZoomModeEnum.ActualSize:
                                    // Fixed-mode items are checked when the pane's current
                                    // ZoomMode matches them.
                                    item.Checked = pane.ZoomMode == ZoomModeEnum.ActualSize;
                                    break;
                                case ZoomModeEnum.PageWidth:
                                    item.Checked = pane.ZoomMode == ZoomModeEnum.PageWidth;
                                    break;
                                case ZoomModeEnum.TextWidth:
                                    item.Checked = pane.ZoomMode == ZoomModeEnum.TextWidth;
                                    break;
                                case ZoomModeEnum.WholePage:
                                    item.Checked = pane.ZoomMode == ZoomModeEnum.WholePage;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void dropdownButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripDropDownButton dropdownButton = sender as ToolStripDropDownButton;
            var pane = PreviewPane;
            if (pane == null)
                return;

            FenleVelActionEnum action = FenleVelAction.ActionFromTag(dropdownButton.Tag as string);
            if (action == FenleVelActionEnum.ZoomFactor)
            {
                // The event is offered to user handlers before any change to the zoom.
                if (UserHandled(action))
                    return;
                ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
                if (item != null)
                {
                    ZoomModeEnum mode = (ZoomModeEnum)item.Tag;
                    // A Custom item's text is parsed as the new zoom; any other item switches the
                    // pane's ZoomMode.
                    if (mode == ZoomModeEnum.Custom)
                        _setZoom(e.ClickedItem.Text);
                    else
                        pane.ZoomMode = mode;
                }
            }
        }

        /// <summary>
        /// This format builds the text of each zoom step item from a ZoomSteps value.
        /// </summary>
        private static readonly string _zoomPercentItemFmt = Strings.ToolsIntegrator.ZoomPercentItemFmt;

        private void _updateZoomInOutImages(ImageSetEnum imageSet)
        {
            // Sub-item images are refreshed only for the first zoom in or zoom out split button in
            // _items; the method returns after it.
            foreach (ToolStripItem item in _items)
            {
                if(item is ToolStripSplitButton)
                {
                    FenleVelActionEnum btAction = FenleVelAction.ActionFromTag(item.Tag as string);
                    if(btAction == FenleVelActionEnum.ZoomInTool || btAction == FenleVelActionEnum.ZoomOutTool)
                    {
                        foreach (ToolStripItem i in ((ToolStripSplitButton)item).DropDownItems)
                        {
                            FenleVelActionEnum action = FenleVelAction.ActionFromTag(i.Tag as string);
                            if (action == FenleVelActionEnum.ZoomInTool || action == FenleVelActionEnum.ZoomOutTool)
                                i.Image = FenleVelAction.GetImage(imageSet, action);
                        }
                        return;
                    }
                }


            }
        }

        private void _updateZoomSteps()
        {
            foreach (ToolStripItem item in _items)
            {
                // Every tracked zoom drop-down button is rebuilt. Other items are skipped.
                if (item is ToolStripDropDownButton && 
                    FenleVelAction.ActionFromTag(item.Tag as string) == FenleVelActionEnum.ZoomFactor)
                    _zoomStripFillZoomDropDown(item as ToolStripDropDownButton);
            }
        }

        private void _zoomStripFillZoomDropDown(ToolStripDropDownButton dropZoomFactor)
        {
            // The list is cleared before the pane check, so a drop-down stays empty while no pane
            // is set.
            dropZoomFactor.DropDownItems.Clear();
            if (PreviewPane == null)
                return;
        
            ToolStripMenuItem item;
            // Step items are added in reverse order of ZoomSteps, each tagged Custom, and are
            // followed by a separator and four fixed-mode items.
            for(int i = PreviewPane.ZoomSteps.Length - 1; i >= 0; --i)
            {
                item = new ToolStripMenuItem();
                item.Tag = ZoomModeEnum.Custom;
                item.Text = string.Format(_zoomPercentItemFmt, PreviewPane.ZoomSteps[i]);
                dropZoomFactor.DropDownItems.Add(item);
            }
            dropZoomFactor.DropDownItems.Add(new ToolStripSeparator());
            item = new ToolStripMenuItem();
            item.Tag = ZoomModeEnum.ActualSize;
            item.Text = Strings.ToolsIntegrator.ZoomItemActualSize;
            dropZoomFactor.DropDownItems.Add(item);
            item = new ToolStripMenuItem();
            item.Tag = ZoomModeEnum.PageWidth;
            item.Text = Strings.ToolsIntegrator.ZoomItemPageWidth;
            dropZoomFactor.DropDownItems.Add(item);
            item = new ToolStripMenuItem();
            item.Tag = ZoomModeEnum.TextWidth;
            item.Text = Strings.ToolsIntegrator.ZoomItemTextWidth;
            dropZoomFactor.DropDownItems.Add(item);
            item = new ToolStripMenuItem();
            item.Tag = ZoomModeEnum.WholePage;
            item.Text = Strings.ToolsIntegrator.ZoomItemWholePage;
            dropZoomFactor.DropDownItems.Add(item);
        }

        // Drop-down zoom things done.

        private double _parseZoomFactor(string text)
        {
            try
            {
                // Anything from the first '%' on is dropped before parsing. Example: "150 %"
                // becomes "150 ", which parses to 150 and is returned as 1.5.
                int signIndex = text.IndexOf('%');
                if (signIndex >= 0)
                    text = text.Substring(0, signIndex);

                return Double.Parse(text, _zoomParsingStyle) / 100;
            }
            catch
            {
                // Any failure returns 0, such as null text, "-50" (no sign is allowed) or text
                // that is not a number.
                return 0;
            }
        }
        /// <summary>
        /// Leading and trailing spaces and a decimal point are allowed. Signs, exponents and
        /// thousands separators are not, and the current culture decides the decimal point
        /// character.
        /// </summary>
        private NumberStyles _zoomParsingStyle = NumberStyles.AllowLeadingWhite | 
            NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;

        private void _setZoom(string text)
        {
            if (PreviewPane == null)
                return;

            // Text equal to the current formatted zoom is not assigned again, so leaving the box
            // without editing does not set the zoom a second time.
            if (text == _formattedZoomFactor())
                return;
            // The parsed fraction is assigned as it is; no range check is made here.
            PreviewPane.ZoomFactor = _parseZoomFactor(text);
        }

        private string _formattedZoomFactor()
        {
            // The current factor is formatted for the text box and the drop-down check. Without a
            // pane the result is empty.
            if (PreviewPane != null)
                return string.Format(_zoomPercentTextFmt, PreviewPane.ZoomFactor);
            return string.Empty;        
        }

        private static readonly string _zoomPercentTextFmt = Strings.ToolsIntegrator.ZoomPercentTextFmt;

        /// <summary>
        /// The test is strict at both ends and does not depend on the order of the bounds. Example:
        /// (1.25, 1.5, 1.0) is true, while (1.0, 1.5, 1.0) is false.
        /// </summary>
        private static bool _inIntervalExclusive(double value, double val1, double val2)
        {
            double min = Math.Min(val1, val2);
            double max = Math.Max(val1, val2);
            return value > min && value < max;
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (PreviewPane == null)
                return;

            ToolStripTextBox textBox = sender as ToolStripTextBox;
            // This control character closes the toolbar only when it is typed in the SearchText
            // box. In any other text box it passes through.
            if (e.KeyChar == (char)0x06)
            { // close: only for search text box
                if (FenleVelAction.ActionFromTag(textBox.Tag as string) == FenleVelActionEnum.SearchText)
                {
                    HideSearchToolbar();
                    PreviewPane.Focus();
                    e.Handled = true;
                }
            }
            else if (e.KeyChar == '\r')
            {
                FenleVelActionEnum action = FenleVelAction.ActionFromTag(textBox.Tag as string);
                switch (action)
                {
                    case FenleVelActionEnum.GoPageNumber:
                        if (UserHandled(action))
                            return;
                        // The flag is set while the value is applied and the pane is focused.
                        // Moving focus away raises textBox_LostFocus, which checks the flag and so
                        // does not apply the same value a second time.
                        _inTextBoxKeyPress = true;
                        try
                        {
                            _navigationGoToPageNo(textBox);
                            PreviewPane.Focus();
                        }
                        finally
                        {
                            _inTextBoxKeyPress = false;
                        }
                        e.Handled = true;
                        break;
                    case FenleVelActionEnum.ZoomFactor:
                        if (UserHandled(action))
                            return;
                        _inTextBoxKeyPress = true;
                        try
                        {
                            _setZoom(textBox.Text);
                            PreviewPane.Focus();
                        }
                        finally
                        {
                            _inTextBoxKeyPress = false;
                        }
                        e.Handled = true;
                        break;
                    case FenleVelActionEnum.SearchText:
                        if (UserHandled(action))
                            return;
                        // Enter always runs a fresh full search and selects the first match,
                        // unlike SearchNext, which continues from the current one. Empty text does
                        // nothing, but the key is still marked handled.
                        if (!string.IsNullOrEmpty(_searchText))
                        {
                            SearchNonRpl(true);
                            PreviewPane.Focus();
                        }
                        e.Handled = true;
                        break;
                }
            }
        }
        private bool _inTextBoxKeyPress;

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            ToolStripTextBox textBox = sender as ToolStripTextBox;
            // Edits count only while the search toolbar is visible. Each edit throws away the
            // earlier results, so the next step searches for the new text.
            if (FenleVelAction.ActionFromTag(textBox.Tag as string) == FenleVelActionEnum.SearchText && 
                _searchToolBarVisible)
            {
                _searchText = textBox.Text;
                ResetNonRplSearch();
                StateUpdate();
            }
        }

        private void textBox_LostFocus(object sender, EventArgs e)
        {
            ToolStripTextBox textBox = sender as ToolStripTextBox;
            // A page number or zoom box commits its text when it loses focus, unless a key press
            // is already committing it. The user-action event is raised on every such loss of
            // focus.
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(textBox.Tag as string);
            switch (action)
            {
                case FenleVelActionEnum.GoPageNumber:
                    if (UserHandled(action))
                        return;
                    if (!_inTextBoxKeyPress)
                        _navigationGoToPageNo(textBox);
                    break;
                case FenleVelActionEnum.ZoomFactor:
                    if (UserHandled(action))
                        return;
                    if (!_inTextBoxKeyPress)
                        _setZoom(textBox.Text);
                    break;
            }
        }
        /// <summary>
        /// This is the checked entry added by the zoom drop-down for a zoom between two steps. It
        /// is removed at the next opening.
        /// </summary>
        private ToolStripMenuItem _transientZoomItem;

        #endregion

        private void toolstrip_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Items added to a registered strip after attachment are tracked when their tag maps
            // to an action.
            _addItem(e.Item);
        }
        private void toolstrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            // Removed items are unhooked right away, so a detached item no longer drives the pane.
            _removeItem(e.Item);
        }

        private void item_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            var pane = PreviewPane;
            if (pane == null)
                return;

            // Each case first offers the action to user handlers; a cancel skips the built-in
            // behavior. Stop has no built-in behavior and only raises the event.
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(item.Tag as string);
            switch (action)
            {
                case FenleVelActionEnum.FileOpen:
                    // Opening from a split button is left to splitButton_ButtonClick.
                    if (item is ToolStripSplitButton)
                        break;
                    if (UserHandled(action))
                        return;
                    pane.FileOpen();
                    break;
                case FenleVelActionEnum.FileSave:
                    if (UserHandled(action))
                        return;
                    pane.FileSave();
                    break;
                case FenleVelActionEnum.PageSetup:
                    if (UserHandled(action))
                        return;
                    pane.PageSetup();
                    break;
                case FenleVelActionEnum.Print:
                    if (UserHandled(action))
                        return;
                    Print();
                    break;
                case FenleVelActionEnum.Reflow:
                    if (UserHandled(action))
                        return;
                    if (pane.Reflowable)
                        pane.Reflow();
                    break;
                case FenleVelActionEnum.Stop:
                    UserHandled(action);
                    break;
                case FenleVelActionEnum.PageSingle:
                    if (UserHandled(action))
                        return;
                    // Both properties are set inside one FenleVelPane.LayoutSection tagged
                    // PageLayout, which is disposed after both assignments.
                    using (new FenleVelPane.LayoutSection(PreviewPane, HistorySavedActionsEnum.PageLayout))
                    {
                        pane.Continuous = false;
                        pane.PageLayout = PageLayoutEnum.Normal;
                    }
                    break;
                case FenleVelActionEnum.PageContinuous:
                    if (UserHandled(action))
                        return;
                    using (new FenleVelPane.LayoutSection(PreviewPane, HistorySavedActionsEnum.PageLayout))
                    {
                        pane.Continuous = true;
                        pane.PageLayout = PageLayoutEnum.Normal;
                    }
                    break;
                case FenleVelActionEnum.PageFacing:
                    if (UserHandled(action))
                        return;
                    using (new FenleVelPane.LayoutSection(PreviewPane, HistorySavedActionsEnum.PageLayout))
                    {
                        pane.Continuous = false;
                        pane.PageLayout = PageLayoutEnum.Facing;
                    }
                    break;
                case FenleVelActionEnum.PageFacingContinuous:
                    if (UserHandled(action))
                        return;
                    using (new FenleVelPane.LayoutSection(PreviewPane, HistorySavedActionsEnum.PageLayout))
                    {
                        pane.Continuous = true;
                        pane.PageLayout = PageLayoutEnum.Facing;
                    }
                    break;
                case FenleVelActionEnum.GoFirst:
                    if (UserHandled(action))
                        return;   
                    pane.StartPageIdx = 0;
                    break;
                case FenleVelActionEnum.GoPrev:
                    if (UserHandled(action))
                        return;   
                    // Moving back and forward only changes StartPageIdx by one. StateUpdate
                    // disables these tools at the first and last page.
                    pane.StartPageIdx--;
                    break;
                case FenleVelActionEnum.GoNext:
                    if (UserHandled(action))
                        return;   
                    pane.StartPageIdx++;
                    break;
                case FenleVelActionEnum.GoLast:
                    if (UserHandled(action))
                        return;   
                    // GoLast assigns int.MaxValue instead of working out the last index.
                    pane.StartPageIdx = int.MaxValue;
                    break;
                case FenleVelActionEnum.ZoomIn:
                    if (UserHandled(action))
                        return;   
                    pane.DoZoomIn();
                    break;
                case FenleVelActionEnum.ZoomOut:
                    if (UserHandled(action))
                        return;   
                    pane.DoZoomOut();
                    break;
                case FenleVelActionEnum.HandTool:
                    if (UserHandled(action))
                        return;
                    // The Hand tool toggles between Hand and None. The select tool always sets
                    // Select.
                    if (pane.MouseMode == MouseModeEnum.Hand)
                        pane.MouseMode = MouseModeEnum.None;
                    else
                        pane.MouseMode = MouseModeEnum.Hand;
                    break;
                case FenleVelActionEnum.SelectTextTool:
                    if (UserHandled(action))
                        return;   
                    pane.MouseMode = MouseModeEnum.Select;
                    break;
                case FenleVelActionEnum.Find:
                    if (UserHandled(action))
                        return;

                    // In ToolBar style Find toggles the toolbar. Otherwise it flips the panel's
                    // DesiredVisible, whose change handler shows or hides the panel and its
                    // splitter.
                    if (TextSearchUIStyle == TextSearchUIStyle.ToolBar)
                    {
                        if (_searchToolBarVisible)
                            HideSearchToolbar();
                        else
                            ShowSearchToolbar();
                    }
                    else if (PreviewTextSearchPanel != null)
                        PreviewTextSearchPanel.DesiredVisible = !PreviewTextSearchPanel.DesiredVisible;
                    break;
                case FenleVelActionEnum.CloseSearch:
                    if (UserHandled(action))
                        return;

                    // Close prefers the toolbar. The panel is closed only when the toolbar is not
                    // visible.
                    if (_searchToolBarVisible)
                        HideSearchToolbar();
                    else if (PreviewTextSearchPanel != null && PreviewTextSearchPanel.DesiredVisible)
                        PreviewTextSearchPanel.DesiredVisible = false;
                    break;
                case FenleVelActionEnum.MatchCase:
                    if (UserHandled(action))
                        return;
                    // Toggling an option resets the search, so matches found under the old options
                    // are dropped.
                    _matchCase = !_matchCase;
                    ResetNonRplSearch();
                    StateUpdate();
                    break;
                case FenleVelActionEnum.MatchWholeWord:
                    if (UserHandled(action))
                        return;
                    _matchWholeWord = !_matchWholeWord;
                    ResetNonRplSearch();
                    StateUpdate();
                    break;
                case FenleVelActionEnum.SearchNext:
                    if (UserHandled(action))
                        return;   
                    // An empty search text does nothing. Otherwise the next match is selected and
                    // focus returns to the pane.
                    if (!string.IsNullOrEmpty(_searchText))
                    {
                        SearchNextNonRpl();
                        pane.Focus();
                    }
                    break;
                case FenleVelActionEnum.SearchPrevious:
                    if (UserHandled(action))
                        return;   
                    if (!string.IsNullOrEmpty(_searchText))
                    {
                        SearchPreviousNonRpl();
                        pane.Focus();
                    }
                    break;
            }
        }

        private void splitButton_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripSplitButton splitButton = sender as ToolStripSplitButton;
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(splitButton.Tag as string);
            switch (action)
            {
                case FenleVelActionEnum.FileOpen:
                case FenleVelActionEnum.HistoryNext:
                case FenleVelActionEnum.HistoryPrev:
                    // Document and history lists are rebuilt at each opening and cleared even
                    // without a pane, so old entries never stay.
                    splitButton.DropDownItems.Clear();
                    break;
            }

            var pane = PreviewPane;
            if (pane == null)
                return;

            switch (action)
            {
                case FenleVelActionEnum.FileOpen:
                    {
                        // At most 10 documents are listed, the latest first. Example: with 15
                        // visited documents, indices 14 down to 5 are shown, and the current one
                        // is checked.
                        int i = pane.VisitedDocuments.Count - 1;
                        for (int j = 0; i >= 0 && j < 10; i--, j++)
                        {
                            VisitedDocument doc = pane.VisitedDocuments[i];
                            ToolStripMenuItem item = new ToolStripMenuItem(doc.GetFullDocumentCaption());
                            item.Checked = doc == pane.CurrentVisitedDocument;
                            item.Tag = doc;
                            splitButton.DropDownItems.Add(item);
                        }
                    }
                    break;
                case FenleVelActionEnum.HistoryPrev:
                    {
                        // At most 10 entries before the current one are listed, nearest first.
                        // Example: current index 3 lists entries 2, 1 and 0.
                        int i = pane.CurrentHistoryEntryIndex - 1;
                        for (int j = 0; i >= 0 && j < 10; i--, j++)
                        {
                            ViewHistoryItem item = pane.ViewHistory[i];
                            ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption);
                            menuItem.Tag = item;
                            splitButton.DropDownItems.Add(menuItem);
                        }
                    }
                    break;
                case FenleVelActionEnum.HistoryNext:
                    {
                        // At most 10 entries after the current one are listed, nearest first,
                        // stopping at the end of the history.
                        int i = pane.CurrentHistoryEntryIndex + 1;
                        for (int j = 0; i < _previewPane.ViewHistory.Count && j < 10; i++, j++)
                        {
                            ViewHistoryItem item = pane.ViewHistory[i];
                            ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption);
                            menuItem.Tag = item;
                            splitButton.DropDownItems.Add(menuItem);
                        }
                    }
                    break;
                case FenleVelActionEnum.ZoomInTool:
                case FenleVelActionEnum.ZoomOutTool:
                    MouseModeEnum mm = PreviewPane.MouseMode;
                    // A sub-item is checked only while the pane is in a zoom mouse mode and the
                    // sub-item's Tag is the button's current Tag. The foreach cast expects every
                    // sub-item to be a ToolStripMenuItem.
                    bool zoomInOut = mm == MouseModeEnum.Zoom || mm == MouseModeEnum.ZoomOut;
                    foreach (ToolStripMenuItem item in splitButton.DropDown.Items)
                        item.Checked = zoomInOut && item.Tag == splitButton.Tag;
                    break;
            }
        }

        private void splitButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var pane = PreviewPane;
            // Choices made while the pane is busy are ignored.
            if (pane == null || pane.Busy)
                return;

            ToolStripSplitButton splitButton = sender as ToolStripSplitButton;
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(splitButton.Tag as string);
            switch (action)
            {
                case FenleVelActionEnum.FileOpen:
                    {
                        if (UserHandled(action))
                            return;

                        splitButton.HideDropDown();
                        // Entries carry their document or history item in Tag, and a Tag of any
                        // other type is ignored.
                        VisitedDocument doc = e.ClickedItem.Tag as VisitedDocument;
                        if (doc != null)
                            pane.CurrentVisitedDocument = doc;
                    }
                    break;
                case FenleVelActionEnum.HistoryPrev:
                case FenleVelActionEnum.HistoryNext:
                    {
                        if (UserHandled(action))
                            return;

                        splitButton.HideDropDown();
                        ViewHistoryItem historyItem = e.ClickedItem.Tag as ViewHistoryItem;
                        if (historyItem != null)
                            pane.CurrentHistoryEntry = historyItem;
                    }
                    break;
                case FenleVelActionEnum.ZoomInTool:
                case FenleVelActionEnum.ZoomOutTool:
                    {
                        if (UserHandled(action))
                            return;

                        splitButton.Owner.SuspendLayout();

                        // The button takes the chosen sub-item's Tag, image and tooltip, so its
                        // own action becomes that tool, and it is then run as if clicked. Layout
                        // of the owner strip is suspended across these changes.
                        splitButton.Tag = e.ClickedItem.Tag;
                        splitButton.Image = e.ClickedItem.Image;
                        splitButton.ToolTipText = e.ClickedItem.ToolTipText;
                        splitButton_ButtonClick(splitButton, EventArgs.Empty);

                        splitButton.Owner.ResumeLayout(true);
                    }
                    break;
            }
        }

        private void splitButton_ButtonClick(object sender, EventArgs e)
        {
            var pane = PreviewPane;
            if (pane == null)
                return;
            ToolStripSplitButton button = sender as ToolStripSplitButton;
            // The action comes from the button's current Tag, which for zoom tools was changed by
            // the last choice in the drop-down.
            FenleVelActionEnum action = FenleVelAction.ActionFromTag(button.Tag as string);
            switch (action)
            {
                case FenleVelActionEnum.FileOpen:
                    if (UserHandled(action))
                        return;
                    pane.FileOpen();
                    break;
                case FenleVelActionEnum.ZoomInTool:
                    if (UserHandled(action))
                        return;
                    pane.MouseMode = MouseModeEnum.Zoom;
                    break;
                case FenleVelActionEnum.ZoomOutTool:
                    if (UserHandled(action))
                        return;
                    pane.MouseMode = MouseModeEnum.ZoomOut;
                    break;
                case FenleVelActionEnum.HistoryPrev:
                    if (UserHandled(action))
                        return;
                    pane.HistoryBack();
                    break;
                case FenleVelActionEnum.HistoryNext:
                    if (UserHandled(action))
                        return;
                    pane.HistoryForward();
                    break;
            }
        }

        private void _navigationGoToPageNo(ToolStripTextBox textBox)
        {
            var pane = PreviewPane;
            if (pane != null && textBox != null)
            { // use rounded value from textBox
                try
                {
                    // The text is read as a page number counting from one and turned into a
                    // zero-based index. Text that does not parse is ignored.
                    int pageIdx = Int32.Parse(textBox.Text);
                    pane.StartPageIdx = pageIdx - 1;
                }
                catch { }
                // The box is rewritten from the pane's resulting StartPageIdx, so it shows the
                // page the pane actually accepted. Example: "7" sets index 6, and "abc" puts back
                // the current page number.
                textBox.Text = (pane.StartPageIdx + 1).ToString();
            }
        }

        #region deprecated methods

        /// <summary>Displays an open file dialog and loads a document.</summary>
        /// <returns>True if a command was executed false if it was canceled.</returns>
        [Obsolete("Use FenleVelPane.FileOpen() instead.")]
        public bool FileOpen()
        {
            // This forwards an empty file name to the overload below.
            return FileOpen(string.Empty);
        }

        /// <summary>Loads a document.</summary>
        /// <param name="filename">Name of the file to load.</param>
        /// <returns>True if a command was executed, false if it was canceled.</returns>
        [Obsolete("Use FenleVelPane.FileOpen() instead.")]
        public bool FileOpen(string filename)
        {
            if (PreviewPane == null)
                return false;
            // Without a pane the call returns false; otherwise the pane's own result is returned.
            return PreviewPane.FileOpen(filename);
        }

        /// <summary> Saves the document in the PrintPreview to a file of the specified format. If no
        /// file format is specified, the document is saved in C1prv format.</summary>
        /// <returns>True if a command was executed, false if it was canceled.</returns>
        [Obsolete("Use FenleVelPane.FileSave() instead.")]
        public bool FileSave()
        {
            if (PreviewPane == null)
                return false;
            // This forwards to the pane, returning false when there is none.
            return PreviewPane.FileSave();
        }

        /// <summary> Saves the document in the PrintPreview to a file of the specified format. If no
        /// file format is specified, the document is saved in C1prv format.</summary>
        /// <param name="fileName">The file to save document to.</param>
        /// <param name="exportProvider">Provider of exporting to be used during saving.</param>
        /// <returns>True if a command was executed, false if it was canceled.</returns>
        [Obsolete("Use FenleVelPane.FileSave() instead.")]
        public bool FileSave(string fileName, C1.FenleVel.Export.ExportProvider exportProvider)
        {
            if (PreviewPane == null)
                return false;
            // This forwards the file name and export provider to the pane, returning false when
            // there is none.
            return PreviewPane.FileSave(fileName, exportProvider);
        }
        #endregion

        #endregion

        #region Printing

        /// <summary>
        /// Sends a preview document to normal printer.
        /// </summary>
        /// <returns>True if a command was executed, false if it was canceled.</returns>
        public bool Print()
        {
            // A null printer name is passed on to the overload below.
            return Print(null);
        }

        /// <summary>
        /// Sends a preview document to the specified printer.
        /// </summary>
        /// <param name="printerName">Name of printer to send to.</param>
        /// <returns>True if a command was executed, false if it was canceled.</returns>
        public bool Print(string printerName)
        {
            // Nothing is printed without a pane, while the pane is busy, or when no document is
            // loaded; the result is then false.
            if (PreviewPane == null || PreviewPane.Busy || PreviewPane.Document == null)
                return false;

            List<int> selection = new List<int>();
            if (PreviewThumbnailView != null)
            {
                foreach (int idx in PreviewThumbnailView.SelectedIndices)
                    selection.Add(idx + 1);
            }

            return PreviewPane.Print(printerName, selection.ToArray());
        }

        #endregion
    }
}
