/*
 * A WinForms user control that searches the text of a connected FenleVelPane and lists every match
 * with its page number. The user enters text and picks the case, whole-word and direction options.
 * The search button (or Enter) fills the result list from the pane's TextSearchAll. Choosing a row
 * asks the pane to select that fragment and scroll to it. Assigning PreviewPane subscribes to the
 * pane's document and page changes, which clear the results, and pushes a key map binding F3,
 * Shift+F3 and Ctrl+F; reassigning undoes this for the old pane. Most public properties forward to
 * child controls and raise PropertyChanged.
 */
namespace C1.Win.FenleVel
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using C1.Win.Localization;
    using C1.Win.Themes.Shared;

    [C1Description("FenleVelTextSearchPanel", "Displays a text search panel allowing to find text in the connected preview pane.")]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	[System.Drawing.ToolboxBitmap(typeof(FenleVelTextSearchPanel), "FenleVelTextSearchPanel.png")]
	[Docking(DockingBehavior.Ask)]
	[EndUserLocalizeOptions]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    [Designer("C1.Win.Design.C1ParentControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
	public class FenleVelTextSearchPanel : System.Windows.Forms.UserControl, IC1ThemeControl, INotifyPropertyChanged
	{
		#region ** fields
		/// <summary>
		/// The connected pane. It is changed only through the PreviewPane setter, so the event
		/// subscriptions and the pushed key map always belong to the pane stored here.
		/// </summary>
		private FenleVelPane _pane;
		/// <summary>
		/// Backing value for DesiredVisible. The panel never applies it to its own Visible
		/// property; it only reports changes through DesiredVisibleChanged and PropertyChanged.
		/// </summary>
		private bool	_desiredVisible;
		private EventHandler _desiredVisibleChanged;
		/// <summary>
		/// Identity markers compared by reference. The first two tag the result columns so owner
		/// drawing can find the text column. The third tags the key map this panel pushes onto a
		/// pane, so it can be found and removed later.
		/// </summary>
		private static object s_tagText = new object();
		private static object s_tagPage = new object();
		private static object s_tagKeyMap = new object();
		#endregion

        #region ** localization
        /// <summary>
        /// Restores every themed property to its default. The font resets assign null, so those
        /// child controls take their font from their parent again.
        /// </summary>
        private void ResetTheme()
        {
            ResetFont();
            ResetBackColor();
            ResetForeColor();
            ResetResultListFont();
            ResetResultListBackColor();
            ResetResultListForeColor();
            ResetSearchTextFont();
            ResetSearchTextBackColor();
            ResetSearchTextForeColor();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object theme)
        {
            // A null theme means no theme, so all themed values return to their defaults instead
            // of being read from the theme.
            if (theme == null)
            {
                ResetTheme();
                return;
            }   
            // Wraps the theme object so values can be looked up by path key; each lookup below
            // falls back to the given system value.
            C1ThemeProxy info = new C1ThemeProxy(theme);
            // Each button and checkbox is switched to its visual-style background before the panel
            // colors are applied.
            m_btnHide.UseVisualStyleBackColor = true;
            m_btnSearch.UseVisualStyleBackColor = true;
            m_chkMatchCase.UseVisualStyleBackColor = true;
            m_chkMatchWholeWord.UseVisualStyleBackColor = true;
            m_chkSearchUp.UseVisualStyleBackColor = true;

            // The keys sit under the panel's own section, with ResultList and SearchText
            // subsections. Back colors pass through FenleVelPane.EmptyIfTransparent before being
            // assigned.
            Font = info.GetFont("FenleVel\\FenleVelTextSearchPanel\\Font", Control.DefaultFont);
            BackColor = FenleVelPane.EmptyIfTransparent(info.GetColor("FenleVel\\FenleVelTextSearchPanel\\BackColor", SystemColors.Control));
            ForeColor = info.GetColor("FenleVel\\FenleVelTextSearchPanel\\ForeColor", SystemColors.ControlText);
            ResultListFont = info.GetFont("FenleVel\\FenleVelTextSearchPanel\\ResultList\\Font", Control.DefaultFont);
            ResultListBackColor = FenleVelPane.EmptyIfTransparent(info.GetColor("FenleVel\\FenleVelTextSearchPanel\\ResultList\\BackColor", SystemColors.Window));
            ResultListForeColor = info.GetColor("FenleVel\\FenleVelTextSearchPanel\\ResultList\\ForeColor", SystemColors.WindowText);
            SearchTextFont = info.GetFont("FenleVel\\FenleVelTextSearchPanel\\SearchText\\Font", Control.DefaultFont);
            SearchTextBackColor = FenleVelPane.EmptyIfTransparent(info.GetColor("FenleVel\\FenleVelTextSearchPanel\\SearchText\\BackColor", SystemColors.Window));
            SearchTextForeColor = info.GetColor("FenleVel\\FenleVelTextSearchPanel\\SearchText\\ForeColor", SystemColors.WindowText);
        }
        #endregion

        #region ** ctor and ctor-related
        public FenleVelTextSearchPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Localization must run after InitializeComponent, because it rewrites the texts of
            // child controls that only exist from that point on.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(FenleVelTextSearchPanel));

			// Replaces the designer's string tags with the static marker objects.
			// m_searchResults_DrawSubItem compares tags by reference against s_tagText, so the
			// designer strings would never match.
			m_lviewSearchResults.Columns[0].Tag = s_tagText;
			m_lviewSearchResults.Columns[1].Tag = s_tagPage;
		}

        /// <summary>
        /// Returning false keeps the base class from scaling child controls automatically during
        /// DPI or font scaling.
        /// </summary>
        protected override bool ScaleChildren
        {
            get { return false; }
        }

        /// <summary>
        /// The column widths are rebuilt from base widths of 100 and 60 times the horizontal
        /// factor. For example, a factor of 1.5 gives widths of 150 and 90. The list view does not
        /// scale its own columns, because NoScaleListView ignores ScaleControl.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            m_lviewSearchResults.Columns[0].Width = (int)(factor.Width * 100);
            m_lviewSearchResults.Columns[1].Width = (int)(factor.Width * 60);
        }
        #endregion

        #region ** overrides
        /// <summary>
        /// A list view whose ScaleControl does nothing, so its own scaling cannot disturb the
        /// column widths set by the panel's ScaleControl.
        /// </summary>
        internal class NoScaleListView : System.Windows.Forms.ListView
        {
            protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
            {
            }
        }

        /// <summary>
        /// Enter pressed anywhere inside the panel runs the search button's click handler.
        /// Returning true marks the key as handled, so it is not passed on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Enter)
			{
				m_btnSearch.PerformClick();
				return true;
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}
		/// <summary>
		/// When the panel becomes hidden, ResetSearch clears the results and the search text and
		/// removes the pane's selection.
		/// </summary>
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged (e);
			if (!Visible)
				ResetSearch();
        }
        #endregion

        #region ** handlers
        /// <summary>
        /// Clears only the result rows and the status line. The search text and the pane selection
        /// stay untouched, unlike ResetSearch.
        /// </summary>
        void _reset()
		{
			m_lviewSearchResults.Items.Clear();
			m_lblSearchStatus.Text = string.Empty;
		}

		/// <summary>
		/// Acts only when a pane is connected and exactly one row is selected. The row's Tag holds
		/// the C1TextFragment stored by m_search_Click; rows without one are ignored.
		/// </summary>
		void _selectItem()
		{
			ListView.SelectedIndexCollection indices = m_lviewSearchResults.SelectedIndices;
			if (PreviewPane == null || indices.Count != 1)
				return;
			int idx = indices[0];
			// Scrolls the row into view first. This matters when the selection is moved in code by
			// SearchAgainForward or SearchAgainBackward.
			m_lviewSearchResults.EnsureVisible(idx);
			C1TextFragment fragment = m_lviewSearchResults.Items[idx].Tag as C1TextFragment;
			if (fragment == null)
				return;
			// The pane first selects the fragment and then scrolls to that selection, so the two
			// calls must stay in this order.
			PreviewPane.SelectTextFragment(fragment);
			PreviewPane.GoToSelection();
		}


		#region ** actions and controls
		/// <summary>
		/// One argument object is reused for every search. m_search_Click reassigns all the fields
		/// it uses before each call.
		/// </summary>
		private C1TextSearchArgs _tsa = new C1TextSearchArgs();
		private bool _usePanelForSearch = true;
		/// <summary>
		/// Clears the old results, runs a search over the whole connected pane and rebuilds the
		/// list. Focus then returns to the pane.
		/// </summary>
		private void m_search_Click(object sender, System.EventArgs e)
		{
			_reset();
			FenleVelPane pane = PreviewPane;
			// With no pane, a disposed pane or empty search text, the handler stops here. The list
			// is left empty and the status line blank.
			if (pane == null || pane.IsDisposed || m_txtSearchText.Text.Length == 0)
				return;
			// The "searching" status is set before the search runs. Application.DoEvents lets it
			// repaint first, but only while the panel is visible and the pane's DoEvents flag is
			// set.
			m_lblSearchStatus.Text = Strings.TextSearch.Searching;
			if (Visible && pane.DoEvents)
				Application.DoEvents();
            // FromTop is set on every search, so each search covers the whole document.
            _tsa.FromTop = true;
			_tsa.Text = m_txtSearchText.Text;
			// The checkbox meanings are inverted for the arguments: unchecked Match Case gives
			// IgnoreCase true, and checked Search Up gives Forward false.
			_tsa.IgnoreCase = !m_chkMatchCase.Checked;
			_tsa.WholeWord = m_chkMatchWholeWord.Checked;
			_tsa.Forward = !m_chkSearchUp.Checked;
			C1TextFragment[] fragments = PreviewPane.TextSearchAll(_tsa);
			for (int i = 0; i < fragments.Length; i++)
			{
				// Each row keeps its fragment in Tag. Both _selectItem and the owner drawing read
				// it back from there.
				ListViewItem lvi = new ListViewItem();
				lvi.Tag = fragments[i];
				lvi.SubItems[0].Text = fragments[i].Text;
				// Page indexes are zero-based, so they are shown plus one. For example, PageIdx 0
				// appears as "1".
				lvi.SubItems.Add((fragments[i].PageIdx + 1).ToString());
                m_lviewSearchResults.Items.Add(lvi);
            }
            // The status line shows either the no-results text or the count formatted into
            // InstancesFoundFmt. For example, 3 rows fill the format with 3.
            if (m_lviewSearchResults.Items.Count == 0)
                m_lblSearchStatus.Text = Strings.TextSearch.NoInstancesFound;
            else
                m_lblSearchStatus.Text = string.Format(Strings.TextSearch.InstancesFoundFmt, m_lviewSearchResults.Items.Count);
            // Focus goes back to the pane, where this panel's key map is installed, rather than
            // staying in the panel.
            pane.Focus();
		}

		/// <summary>
		/// Nothing is drawn here. In Details view with OwnerDraw on, each cell is painted by the
		/// DrawSubItem handler.
		/// </summary>
		private void m_searchResults_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// Only the column tagged with s_tagText gets custom drawing; the page column is drawn by
		/// the list view.
		/// </summary>
		private void m_searchResults_DrawSubItem(object sender, System.Windows.Forms.DrawListViewSubItemEventArgs e)
		{
			if (m_lviewSearchResults.Columns[e.ColumnIndex].Tag == s_tagText)
				DrawNonRpl(e);
			else
				e.DrawDefault = true;
		}

		/// <summary>
		/// Draws the fragment with its context in two passes. The first pass draws the whole string
		/// gray. The second redraws the same string clipped to the measured region of the match, so
		/// only the match shows in the normal or hot color.
		/// </summary>
		private void DrawNonRpl(DrawListViewSubItemEventArgs e)
		{
			C1TextFragment frag = e.Item.Tag as C1TextFragment;
			// A row without a fragment falls back to default drawing.
			if (frag == null)
			{
				e.DrawDefault = true;
				return;
			}
			// Clears the cell background before any selection fill or text is drawn.
			e.DrawBackground();
			Font textFont = e.Item.Font;
			// NoWrap keeps the string on one line, so the measured regions line up with what
			// DrawString paints.
			StringFormat fmt = (StringFormat)StringFormat.GenericDefault.Clone();
			fmt.FormatFlags |= StringFormatFlags.NoWrap;
			// The three ranges cover the prefix, the match and the suffix of the joined string.
			// For example, prefix "the ", text "cat" and suffix " sat" give ranges (0,4), (4,3)
			// and (7,4).
			CharacterRange[] ranges = new CharacterRange[] {
															   new CharacterRange(0, frag.Prefix.Length),
															   new CharacterRange(frag.Prefix.Length, frag.Text.Length),
															   new CharacterRange(frag.Prefix.Length+frag.Text.Length, frag.Suffix.Length)
														   };
			fmt.SetMeasurableCharacterRanges(ranges);
			string measuredText = frag.Prefix + frag.Text + frag.Suffix;
			// The regions are measured inside the cell bounds with the same font and format used
			// for drawing. Only regions[1], the match, is used below.
			Region[] regions = e.Graphics.MeasureCharacterRanges(measuredText, textFont, e.SubItem.Bounds, fmt);
			Brush preFixBrush = SystemBrushes.GrayText;
			Brush textBrush;
			bool deleteFont = false;
			// A selected row is filled with the highlight color when it has focus and with the
			// control color otherwise. Its text brush is ControlText in both cases.
			if (e.Item.Selected)
            {
                textBrush = SystemBrushes.ControlText;
                if ((e.ItemState & ListViewItemStates.Focused) != 0)
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                else
                    e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            }
			else if (m_lviewSearchResults.HotTracking && (e.ItemState & ListViewItemStates.Hot) != 0)
			{
				// A hot-tracked row under the mouse gets an underlined copy of the item font and
				// the HotTrack brush. The new font is marked for disposal at the end of this
				// method.
				textFont = new Font(textFont, FontStyle.Underline);
				deleteFont = true;
				textBrush = SystemBrushes.HotTrack;
			}
			else
				textBrush = SystemBrushes.ControlText;
			// First pass: the full string is drawn gray. Without this, the prefix and suffix would
			// not appear.
			e.Graphics.DrawString(measuredText, textFont, preFixBrush, e.Bounds, fmt);
			// The graphics state is saved before clipping and restored after, so the clip to the
			// match region does not affect later drawing on the shared Graphics.
			System.Drawing.Drawing2D.GraphicsState gs = e.Graphics.Save();
			e.Graphics.SetClip(regions[1], System.Drawing.Drawing2D.CombineMode.Replace);
			e.Graphics.DrawString(measuredText, textFont, textBrush, e.Bounds, fmt);
			e.Graphics.Restore(gs);
			// Only the underlined font created above is disposed; the item's own font belongs to
			// the item.
			if (deleteFont)
				textFont.Dispose();
		}

		/// <summary>
		/// Column headers keep the default drawing even though OwnerDraw is on.
		/// </summary>
		private void m_searchResults_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		/// <summary>
		/// With one-click activation, both activating a row and changing the selection route to
		/// _selectItem. A row chosen either way moves the pane.
		/// </summary>
		private void m_searchResults_ItemActivate(object sender, System.EventArgs e)
		{
			_selectItem();
		}

		private void m_searchResults_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_selectItem();
		}

		/// <summary>
		/// The hide button only clears DesiredVisible. Listeners to DesiredVisibleChanged decide
		/// whether the panel is actually hidden.
		/// </summary>
		private void m_hide_Click(object sender, System.EventArgs e)
		{
			DesiredVisible = false;
        }
        #endregion
        #region ** handling events on other objects
        /// <summary>
        /// Stored fragments refer to the pane's document, so replacing the document clears the
        /// list.
        /// </summary>
        private void _pane_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Document")
				_reset();
		}

		/// <summary>
		/// Any change to the pane's pages clears the list too, because row fragments and page
		/// numbers may be stale.
		/// </summary>
		private void Pages_PagesChanged(object sender, PagesChangeEventArgs e)
		{
			_reset();
		}
        #endregion

        /// <summary>
        /// When the panel becomes visible, the search box gets focus, except while the connected
        /// pane is in design mode.
        /// </summary>
        private void C1TextSearchPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (PreviewPane == null || !PreviewPane.IsDesignMode)
                    m_txtSearchText.Focus();
            }
        }
        #endregion

        #region ** designer-supported code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel m_tableLayout;
        private System.Windows.Forms.TextBox m_txtSearchText;
        private System.Windows.Forms.Button m_btnSearch;
        private System.Windows.Forms.CheckBox m_chkMatchCase;
        private System.Windows.Forms.CheckBox m_chkMatchWholeWord;
        private System.Windows.Forms.CheckBox m_chkSearchUp;
        private System.Windows.Forms.Label m_lblFindWhat;
        private System.Windows.Forms.ListView m_lviewSearchResults;
        private System.Windows.Forms.ColumnHeader m_colText;
        private System.Windows.Forms.ColumnHeader m_colPage;
        private System.Windows.Forms.Label m_lblSearchStatus;
        private System.Windows.Forms.Button m_btnHide;

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a two-column, seven-row table. Row 0 holds the hide button. Row 1 holds the label
		/// and the text box. Rows 2–4 hold the checkboxes spanning both columns, row 5 the search
		/// button, and row 6 the result list spanning both columns. The status label docks at the
		/// bottom outside the table. The texts set here are replaced by localization in the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
        {
            this.m_tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblFindWhat = new System.Windows.Forms.Label();
            this.m_lviewSearchResults = new NoScaleListView();
            this.m_colText = new System.Windows.Forms.ColumnHeader();
            this.m_colPage = new System.Windows.Forms.ColumnHeader();
            this.m_txtSearchText = new System.Windows.Forms.TextBox();
            this.m_btnSearch = new System.Windows.Forms.Button();
            this.m_btnHide = new System.Windows.Forms.Button();
            this.m_chkMatchCase = new System.Windows.Forms.CheckBox();
            this.m_chkMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.m_chkSearchUp = new System.Windows.Forms.CheckBox();
            this.m_lblSearchStatus = new System.Windows.Forms.Label();
            this.m_tableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayout
            // 
            this.m_tableLayout.AutoSize = true;
            this.m_tableLayout.ColumnCount = 2;
            this.m_tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tableLayout.Controls.Add(this.m_lblFindWhat, 0, 1);
            this.m_tableLayout.Controls.Add(this.m_lviewSearchResults, 0, 6);
            this.m_tableLayout.Controls.Add(this.m_txtSearchText, 1, 1);
            this.m_tableLayout.Controls.Add(this.m_btnSearch, 1, 5);
            this.m_tableLayout.Controls.Add(this.m_btnHide, 1, 0);
            this.m_tableLayout.Controls.Add(this.m_chkMatchCase, 0, 2);
            this.m_tableLayout.Controls.Add(this.m_chkMatchWholeWord, 0, 3);
            this.m_tableLayout.Controls.Add(this.m_chkSearchUp, 0, 4);
            this.m_tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayout.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayout.MinimumSize = new System.Drawing.Size(200, 220);
            this.m_tableLayout.Name = "m_tableLayout";
            this.m_tableLayout.RowCount = 7;
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tableLayout.Size = new System.Drawing.Size(200, 227);
            this.m_tableLayout.TabIndex = 0;
            // 
            // m_lblFindWhat
            // 
            this.m_lblFindWhat.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_lblFindWhat.AutoSize = true;
            this.m_lblFindWhat.Location = new System.Drawing.Point(3, 35);
            this.m_lblFindWhat.MinimumSize = new System.Drawing.Size(70, 0);
            this.m_lblFindWhat.Name = "m_lblFindWhat";
            this.m_lblFindWhat.Size = new System.Drawing.Size(70, 13);
            this.m_lblFindWhat.TabIndex = 1;
            this.m_lblFindWhat.Text = "Find What:";
            this.m_lblFindWhat.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lviewSearchResults
            // 
            this.m_lviewSearchResults.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_lviewSearchResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_colText,
            this.m_colPage});
            this.m_tableLayout.SetColumnSpan(this.m_lviewSearchResults, 2);
            this.m_lviewSearchResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lviewSearchResults.FullRowSelect = true;
            this.m_lviewSearchResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lviewSearchResults.HideSelection = false;
            this.m_lviewSearchResults.Location = new System.Drawing.Point(3, 156);
            this.m_lviewSearchResults.MultiSelect = false;
            this.m_lviewSearchResults.Name = "m_lviewSearchResults";
            this.m_lviewSearchResults.OwnerDraw = true;
            this.m_lviewSearchResults.Size = new System.Drawing.Size(194, 73);
            this.m_lviewSearchResults.TabIndex = 7;
            this.m_lviewSearchResults.TabStop = false;
            this.m_lviewSearchResults.UseCompatibleStateImageBehavior = false;
            this.m_lviewSearchResults.View = System.Windows.Forms.View.Details;
            this.m_lviewSearchResults.ItemActivate += new System.EventHandler(this.m_searchResults_ItemActivate);
            this.m_lviewSearchResults.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.m_searchResults_DrawItem);
            this.m_lviewSearchResults.SelectedIndexChanged += new System.EventHandler(this.m_searchResults_SelectedIndexChanged);
            this.m_lviewSearchResults.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.m_searchResults_DrawSubItem);
            this.m_lviewSearchResults.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.m_searchResults_DrawColumnHeader);
            // 
            // m_colText
            // 
            this.m_colText.Tag = "text";
            this.m_colText.Text = "Text";
            this.m_colText.Width = 128;
            // 
            // m_colPage
            // 
            this.m_colPage.Tag = "page";
            this.m_colPage.Text = "Page";
            this.m_colPage.Width = 46;
            // 
            // m_txtSearchText
            // 
            this.m_txtSearchText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtSearchText.Location = new System.Drawing.Point(79, 32);
            this.m_txtSearchText.Name = "m_txtSearchText";
            this.m_txtSearchText.Size = new System.Drawing.Size(118, 20);
            this.m_txtSearchText.TabIndex = 2;
            // 
            // m_btnSearch
            // 
            this.m_btnSearch.AutoSize = true;
            this.m_btnSearch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_btnSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_btnSearch.Location = new System.Drawing.Point(146, 127);
            this.m_btnSearch.Name = "m_btnSearch";
            this.m_btnSearch.Size = new System.Drawing.Size(51, 23);
            this.m_btnSearch.TabIndex = 6;
            this.m_btnSearch.Text = "Search";
            this.m_btnSearch.Click += new System.EventHandler(this.m_search_Click);
            // 
            // m_btnHide
            // 
            this.m_btnHide.AutoSize = true;
            this.m_btnHide.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_btnHide.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_btnHide.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.m_btnHide.Location = new System.Drawing.Point(158, 3);
            this.m_btnHide.Name = "m_btnHide";
            this.m_btnHide.Size = new System.Drawing.Size(39, 23);
            this.m_btnHide.TabIndex = 0;
            this.m_btnHide.Text = "Hide";
            this.m_btnHide.Click += new System.EventHandler(this.m_hide_Click);
            // 
            // m_chkMatchCase
            // 
            this.m_chkMatchCase.AutoSize = true;
            this.m_tableLayout.SetColumnSpan(this.m_chkMatchCase, 2);
            this.m_chkMatchCase.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_chkMatchCase.Location = new System.Drawing.Point(3, 58);
            this.m_chkMatchCase.Name = "m_chkMatchCase";
            this.m_chkMatchCase.Size = new System.Drawing.Size(83, 17);
            this.m_chkMatchCase.TabIndex = 3;
            this.m_chkMatchCase.Text = "Match Case";
            // 
            // m_chkMatchWholeWord
            // 
            this.m_chkMatchWholeWord.AutoSize = true;
            this.m_tableLayout.SetColumnSpan(this.m_chkMatchWholeWord, 2);
            this.m_chkMatchWholeWord.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_chkMatchWholeWord.Location = new System.Drawing.Point(3, 81);
            this.m_chkMatchWholeWord.Name = "m_chkMatchWholeWord";
            this.m_chkMatchWholeWord.Size = new System.Drawing.Size(119, 17);
            this.m_chkMatchWholeWord.TabIndex = 4;
            this.m_chkMatchWholeWord.Text = "Match Whole Word";
            // 
            // m_chkSearchUp
            // 
            this.m_chkSearchUp.AutoSize = true;
            this.m_tableLayout.SetColumnSpan(this.m_chkSearchUp, 2);
            this.m_chkSearchUp.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_chkSearchUp.Location = new System.Drawing.Point(3, 104);
            this.m_chkSearchUp.Name = "m_chkSearchUp";
            this.m_chkSearchUp.Size = new System.Drawing.Size(77, 17);
            this.m_chkSearchUp.TabIndex = 5;
            this.m_chkSearchUp.Text = "Search Up";
            // 
            // m_lblSearchStatus
            // 
            this.m_lblSearchStatus.AutoSize = true;
            this.m_lblSearchStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_lblSearchStatus.Location = new System.Drawing.Point(0, 227);
            this.m_lblSearchStatus.Name = "m_lblSearchStatus";
            this.m_lblSearchStatus.Size = new System.Drawing.Size(0, 13);
            this.m_lblSearchStatus.TabIndex = 1;
            // 
            // FenleVelTextSearchPanel
            // 
            this.Controls.Add(this.m_tableLayout);
            this.Controls.Add(this.m_lblSearchStatus);
            this.MinimumSize = new System.Drawing.Size(200, 240);
            this.Name = "FenleVelTextSearchPanel";
            this.Size = new System.Drawing.Size(200, 240);
            this.VisibleChanged += new System.EventHandler(this.C1TextSearchPanel_VisibleChanged);
            this.m_tableLayout.ResumeLayout(false);
            this.m_tableLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region ** properties
        /// <summary>
        /// Occurs when a property of the text search panel that is not inherited from the base class changes.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.PropertyChanged", "Occurs when a property of the text search panel that is not inherited from the base class changes."), C1Category("PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            // The event is stored in a private delegate field so that OnPropertyChanged can invoke
            // it.
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }
        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when there are no subscribers.
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private PropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Gets or sets a value indicating whether the text search panel should be shown.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.DesiredVisible", "Gets or sets a value indicating whether the text search panel should be shown."), C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool DesiredVisible
		{
			get { return _desiredVisible; }
			set 
			{ 
				// The setter raises DesiredVisibleChanged and then PropertyChanged on every
				// assignment, even when the value is unchanged.
				_desiredVisible = value; 
				if (_desiredVisibleChanged != null)
					_desiredVisibleChanged(this, EventArgs.Empty);
				OnPropertyChanged("DesiredVisible");
			}
		}
		public event EventHandler DesiredVisibleChanged
		{
			add { _desiredVisibleChanged += value; }
			remove { _desiredVisibleChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UsePanelForSearch
		{
			get { return _usePanelForSearch; }
			set { _usePanelForSearch = value; }
        }
        /// <summary>
        /// Gets or sets the preview pane to which this text search panel is connected.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.PreviewPane", "Gets or sets the preview pane to which this text search panel is connected."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public FenleVelPane PreviewPane
		{
			get { return _pane; }
			set 
			{
				// The results are cleared first, because their fragments belong to the pane being
				// replaced. Assigning the same pane again detaches and reattaches it, which also
				// clears the list.
				_reset();
				if (_pane != null)
				{
					// Detaches from the old pane by clearing its back reference, removing both
					// event handlers and removing the key map marked with s_tagKeyMap.
					_pane.TextSearchPanel = null;
					_pane.PropertyChanged -= new PropertyChangedEventHandler(_pane_PropertyChanged);
					_pane.Pages.PagesChanged -= new PagesChangeEventHandler(Pages_PagesChanged);
					KeyMap keyMap = _pane.KeyMapStack.FindByTag(s_tagKeyMap);
					if (keyMap != null)
						_pane.KeyMapStack.Remove(keyMap);
				}
				_pane = value;
				if (_pane != null)
				{
					// The new pane gets a back reference to this panel and is watched for document
					// and page changes.
					_pane.TextSearchPanel = this;
					_pane.PropertyChanged += new PropertyChangedEventHandler(_pane_PropertyChanged);
					_pane.Pages.PagesChanged += new PagesChangeEventHandler(Pages_PagesChanged);
					// F3 moves to the next result, Shift+F3 to the previous one, and Ctrl+F opens
					// the search UI. The map is tagged so the detach code above can find it again.
					KeyMap keyMap = new KeyMap();
					keyMap.Tag = s_tagKeyMap;
                    keyMap.AddHandler(Keys.F3, new KeyMap.DoAction(SearchAgainForward));
					keyMap.AddHandler(Keys.F3 | Keys.Shift, new KeyMap.DoAction(SearchAgainBackward));
					keyMap.AddHandler(Keys.F | Keys.Control, new KeyMap.DoAction(DoSearch));
					_pane.KeyMapStack.Push(keyMap);
				}
				// PropertyChanged is raised after both detach and attach, including when the pane
				// is set to null.
				OnPropertyChanged("PreviewPane");
				
			}
        }
        /// <summary>
        /// The pane reference is saved only when one is set and Util.GetParentPreviewControl finds
        /// no parent preview control for this panel.
        /// </summary>
        protected internal bool ShouldSerializePreviewPane()
        {
            return PreviewPane != null && Util.GetParentPreviewControl(this) == null;
        }
        protected internal void ResetPreviewPane()
        {
            PreviewPane = null;
        }
        /// <summary>
        /// Gets the text box for entering the search text.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchTextBox", "Gets the text box for entering the search text."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox SearchTextBox { get { return m_txtSearchText; } }
		/// <summary>
		/// Gets the button that hides the text search panel.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.HideButton", "Gets the button that hides the text search panel."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button HideButton { get { return m_btnHide; } }
		/// <summary>
		/// Gets the button that starts the search.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.SearchButton", "Gets the button that starts the search."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Button SearchButton { get { return m_btnSearch; } }
		/// <summary>
		/// Gets the label containing the "Find What" label.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.FindWhatLabel", "Gets the label containing the \"Find What\" label."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Label FindWhatLabel { get { return m_lblFindWhat; } }
		/// <summary>
		/// Gets the "Match Case" checkbox.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.MatchCaseCheckBox", "Gets the \"Match Case\" checkbox."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckBox MatchCaseCheckBox { get { return m_chkMatchCase; } }
		/// <summary>
		/// Gets the "Match Whole Word" checkbox.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.MatchWordCheckBox", "Gets the \"Match Whole Word\" checkbox."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckBox MatchWordCheckBox { get { return m_chkMatchWholeWord; } }
		/// <summary>
		/// Gets the "Search Up" checkbox.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.SearchUpCheckBox", "Gets the \"Search Up\" checkbox."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckBox SearchUpCheckBox { get { return m_chkSearchUp; } }
		/// <summary>
		/// Gets the search results list view.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.SearchResultsListView", "Gets the search results list view."), C1Category("Preview")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView SearchResultsListView { get { return m_lviewSearchResults; } }
			/// <summary>
		/// Gets or sets the text of the hide button.
		/// </summary>
		[C1Description("FenleVelTextSearchPanel.HideButtonText", "Gets or sets the text of the hide button."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string HideButtonText
        {
            get { return m_btnHide.Text; }
            set
            {
                m_btnHide.Text = value;
                OnPropertyChanged("HideButtonText");
            }
        }
        /// <summary>
        /// Each caption is saved only when it differs from the localized default.
        /// StringsManager.GetCustomString supplies that default, falling back to the built-in
        /// English text; the matching Reset method restores the same value.
        /// </summary>
        protected internal bool ShouldSerializeHideButtonText()
        {
            return m_btnHide.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.btnHide.Text", "Hide");
        }
        protected internal void ResetHideButtonText()
        {
            m_btnHide.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.btnHide.Text", "Hide");
        }
        /// <summary>
        /// Gets or sets the text of the search button.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchButtonText", "Gets or sets the text of the search button."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SearchButtonText
        {
            get { return m_btnSearch.Text; }
            set
            {
                m_btnSearch.Text = value;
                OnPropertyChanged("SearchButtonText");
            }
        }
        protected internal bool ShouldSerializeSearchButtonText()
        {
            return m_btnSearch.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.btnSearch.Text", "Search");
        }
        protected internal void ResetSearchButtonText()
        {
            m_btnSearch.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.btnSearch.Text", "Search");
        }
        /// <summary>
        /// Gets or sets the text of the "Find What:" label.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.FindWhatText", "Gets or sets the text of the \"Find What:\" label."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string FindWhatText
        {
            get { return m_lblFindWhat.Text; }
            set
            {
                m_lblFindWhat.Text = value;
                OnPropertyChanged("FindWhatText");
            }
        }
        protected internal bool ShouldSerializeFindWhatText()
        {
            return m_lblFindWhat.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.lblFindWhat.Text", "Find What:");
        }
        protected internal void ResetFindWhatText()
        {
            m_lblFindWhat.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.lblFindWhat.Text", "Find What:");
        }
        /// <summary>
        /// Gets or sets the text of the "Match Case" checkbox.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.MatchCaseText", "Gets or sets the text of the \"Match Case\" checkbox."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MatchCaseText
        {
            get { return m_chkMatchCase.Text; }
            set
            {
                m_chkMatchCase.Text = value;
                OnPropertyChanged("MatchCaseText");
            }
        }
        protected internal bool ShouldSerializeMatchCaseText()
        {
            return m_chkMatchCase.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkMatchCase.Text", "Match Case");
        }
        protected internal void ResetMatchCaseText()
        {
            m_chkMatchCase.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkMatchCase.Text", "Match Case");
        }
        /// <summary>
        /// Gets or sets the text of the "Math Whole Word" checkbox.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.MatchWordText", "Gets or sets the text of the \"Math Whole Word\" checkbox."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string MatchWordText
        {
            get { return m_chkMatchWholeWord.Text; }
            set
            {
                m_chkMatchWholeWord.Text = value;
                OnPropertyChanged("MatchWordText");
            }
        }
        protected internal bool ShouldSerializeMatchWordText()
        {
            return m_chkMatchWholeWord.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkMatchWholeWord.Text", "Match Whole Word");
        }
        protected internal void ResetMatchWordText()
        {
            m_chkMatchWholeWord.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkMatchWholeWord.Text", "Match Whole Word");
        }
        /// <summary>
        /// Gets or sets the text of the "Search Up" checkbox.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchUpText", "Gets or sets the text of the \"Search Up\" checkbox."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SearchUpText
        {
            get { return m_chkSearchUp.Text; }
            set
            {
                m_chkSearchUp.Text = value;
                OnPropertyChanged("SearchUpText");
            }
        }
        protected internal bool ShouldSerializeSearchUpText()
        {
            return m_chkSearchUp.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkSearchUp.Text", "Search Up");
        }
        protected internal void ResetSearchUpText()
        {
            m_chkSearchUp.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.chkSearchUp.Text", "Search Up");
        }
        /// <summary>
        /// Gets or sets the text of the caption of the "Text" column in the result list.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.TextCaptionText", "Gets or sets the text of the caption of the \"Text\" column in the result list."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TextCaptionText
        {
            get { return m_colText.Text; }
            set
            {
                m_colText.Text = value;
                OnPropertyChanged("TextCaptionText");
            }
        }
        protected internal bool ShouldSerializeTextCaptionText()
        {
            return m_colText.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.colText.Text", "Text");
        }
        protected internal void ResetTextCaptionText()
        {
            m_colText.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.colText.Text", "Text");
        }
        /// <summary>
        /// Gets or sets the text of the caption of the "Page" column in the result list.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.PageCaptionText", "Gets or sets the text of the caption of the \"Page\" column in the result list."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string PageCaptionText
        {
            get { return m_colPage.Text; }
            set
            {
                m_colPage.Text = value;
                OnPropertyChanged("PageCaptionText");
            }
        }
        protected internal bool ShouldSerializePageCaptionText()
        {
            return m_colPage.Text != StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.colPage.Text", "Page");
        }
        protected internal void ResetPageCaptionText()
        {
            m_colPage.Text = StringsManager.GetCustomString(typeof(Strings), "Forms.FenleVelTextSearchPanel.colPage.Text", "Page");
        }
        /// <summary>
        /// Gets or sets the FlatStyle of buttons and checkboxes on the text search panel.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.FlatStyle", "Gets or sets the FlatStyle of buttons and checkboxes on the text search panel."), C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle FlatStyle
		{
			// Reports the hide button's style only when all five buttons and checkboxes share it.
			// Any mismatch reports Standard. For example, a Flat hide button with a Popup search
			// button gives Standard.
			get
			{
				FlatStyle rtn = m_btnHide.FlatStyle;
				if (m_btnSearch.FlatStyle != rtn)
					return FlatStyle.Standard;
				if (m_chkMatchCase.FlatStyle != rtn)
					return FlatStyle.Standard;
				if (m_chkMatchWholeWord.FlatStyle != rtn)
					return FlatStyle.Standard;
				if (m_chkSearchUp.FlatStyle != rtn)
					return FlatStyle.Standard;
				return rtn;
			}
			set 
			{ 
				// Setting the style applies one value to all five controls, so the getter reports
				// it back unchanged.
				m_btnHide.FlatStyle = value;
				m_btnSearch.FlatStyle = value;
				m_chkMatchCase.FlatStyle = value;
				m_chkMatchWholeWord.FlatStyle = value;
				m_chkSearchUp.FlatStyle = value;
				OnPropertyChanged("FlatStyle");
			}
		}
        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchText", "Gets or sets the search text."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public string SearchText
        {
            get { return m_txtSearchText.Text; }
            set
            {
                m_txtSearchText.Text = value;
                OnPropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Gets or sets the search text font.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchTextFont", "Gets or sets the search text font."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font SearchTextFont
        {
            get { return m_txtSearchText.Font; }
            set
            {
                m_txtSearchText.Font = value;
                OnPropertyChanged("SearchTextFont");
            }
        }
        /// <summary>
        /// The font is saved when the text box has no parent or its font differs from its parent's
        /// font.
        /// </summary>
        protected internal bool ShouldSerializeSearchTextFont()
        {
            return m_txtSearchText.Parent == null || m_txtSearchText.Font != m_txtSearchText.Parent.Font;
        }
        protected internal void ResetSearchTextFont()
        {
            // Assigning null lets the text box take its font from its parent again.
            SearchTextFont = null;
        }
        /// <summary>
        /// Gets or sets the search text color.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchTextForeColor", "Gets or sets the search text color."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color SearchTextForeColor
        {
            get { return m_txtSearchText.ForeColor; }
            set
            {
                m_txtSearchText.ForeColor = value;
                OnPropertyChanged("SearchTextForeColor");
            }
        }
        /// <summary>
        /// Colors are saved only when they differ from the system color that ThemeChanged and the
        /// Reset methods use as the default.
        /// </summary>
        protected internal bool ShouldSerializeSearchTextForeColor()
        {
            return SearchTextForeColor != SystemColors.WindowText;
        }
        protected internal void ResetSearchTextForeColor()
        {
            SearchTextForeColor = SystemColors.WindowText;
        }
        /// <summary>
        /// Gets or sets the search text background color.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchTextBackColor", "Gets or sets the search text background color."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color SearchTextBackColor
        {
            get { return m_txtSearchText.BackColor; }
            set
            {
                m_txtSearchText.BackColor = value;
                OnPropertyChanged("SearchTextBackColor");
            }
        }
        protected internal bool ShouldSerializeSearchTextBackColor()
        {
            return SearchTextBackColor != SystemColors.Window;
        }
        protected internal void ResetSearchTextBackColor()
        {
            SearchTextBackColor = SystemColors.Window;
        }
        /// <summary>
        /// Gets or sets the search text border style.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.SearchTextBorderStyle", "Gets or sets the search text border style."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle SearchTextBorderStyle
        {
            get { return m_txtSearchText.BorderStyle; }
            set
            {
                m_txtSearchText.BorderStyle = value;
                OnPropertyChanged("SearchTextBorderStyle");
            }
        }
        /// <summary>
        /// Gets or sets the search result list font.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListFont", "Gets or sets the search result list font."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font ResultListFont
        {
            get { return m_lviewSearchResults.Font; }
            set
            {
                m_lviewSearchResults.Font = value;
                OnPropertyChanged("ResultListFont");
            }
        }
        protected internal bool ShouldSerializeResultListFont()
        {
            return m_lviewSearchResults.Parent == null || m_lviewSearchResults.Font != m_lviewSearchResults.Parent.Font;
        }
        /// <summary>
        /// As with the search box, a null font makes the list inherit its parent's font.
        /// </summary>
        protected internal void ResetResultListFont()
        {
            ResultListFont = null;
        }
        /// <summary>
        /// Gets or sets the search result list text color.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListForeColor", "Gets or sets the search result list text color."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ResultListForeColor
        {
            get { return m_lviewSearchResults.ForeColor; }
            set
            {
                m_lviewSearchResults.ForeColor = value;
                OnPropertyChanged("ResultListForeColor");
            }
        }
        protected internal bool ShouldSerializeResultListForeColor()
        {
            return ResultListForeColor != SystemColors.WindowText;
        }
        protected internal void ResetResultListForeColor()
        {
            ResultListForeColor = SystemColors.WindowText;
        }
        /// <summary>
        /// Gets or sets the search result list background color.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListBackColor", "Gets or sets the search result list background color."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ResultListBackColor
        {
            get { return m_lviewSearchResults.BackColor; }
            set
            {
                m_lviewSearchResults.BackColor = value;
                OnPropertyChanged("ResultListBackColor");
            }
        }
        protected internal bool ShouldSerializeResultListBackColor()
        {
            return ResultListBackColor != SystemColors.Window;
        }
        protected internal void ResetResultListBackColor()
        {
            ResultListBackColor = SystemColors.Window;
        }
        /// <summary>
        /// Gets or sets a value indicating whether the search result list items appear as links when the mouse hovers over them.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListHotTracking", "Gets or sets a value indicating whether the search result list items appear as links when the mouse hovers over them."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool ResultListHotTracking
        {
            get { return m_lviewSearchResults.HotTracking; }
            set
            {
                m_lviewSearchResults.HotTracking = value;
                OnPropertyChanged("ResultListHotTracking");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a search result list item is selected when the mouse hovers over it.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListHoverSelection", "Gets or sets a value indicating whether a search result list item is selected when the mouse hovers over it."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool ResultListHoverSelection
        {
            get { return m_lviewSearchResults.HoverSelection; }
            set
            {
                m_lviewSearchResults.HoverSelection = value;
                OnPropertyChanged("ResultListHoverSelection");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the search result list selection is removed when the control loses focus.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListHideSelection", "Gets or sets a value indicating whether the search result list selection is removed when the control loses focus."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool ResultListHideSelection
        {
            get { return m_lviewSearchResults.HideSelection; }
            set
            {
                m_lviewSearchResults.HideSelection = value;
                OnPropertyChanged("ResultListHideSelection");
            }
        }
        /// <summary>
        /// Gets or sets the border style of the search result list.
        /// </summary>
        [C1Description("FenleVelTextSearchPanel.ResultListBorderStyle", "Gets or sets the border style of the search result list."), C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle ResultListBorderStyle
        {
            get { return m_lviewSearchResults.BorderStyle; }
            set
            {
                m_lviewSearchResults.BorderStyle = value;
                OnPropertyChanged("ResultListBorderStyle");
            }
        }
        /// <summary>
        /// Gives internal code access to the status label that shows "searching", "none found" or
        /// the result count.
        /// </summary>
        internal Label SearchStatus { get { return m_lblSearchStatus; } } 
        #endregion

        #region ** interface & public implementation
        /// <summary>
        /// Resets the the text and results.
        /// </summary>
        public void ResetSearch()
		{
			// Unlike _reset, this also empties the search text and clears the selection in the
			// connected pane.
			_reset();
			m_txtSearchText.Text = string.Empty;
            if (PreviewPane != null)
                PreviewPane.SelectionClear();
		}
        /// <summary>
        /// Public entry points for the same forward and backward stepping that F3 and Shift+F3
        /// trigger.
        /// </summary>
        public bool DoSearchAgain()
        {
            return this.SearchAgainForward();
        }
        public bool DoSearchAgainBackward()
        {
            return this.SearchAgainBackward();
        }
		/// <summary>
		/// Bound to Ctrl+F. The panel itself is used when there is no parent preview control, no
		/// tools integrator, or the integrator's style is Panel. It is then flagged as desired
		/// visible and its search box gets focus; otherwise the integrator shows its search
		/// toolbar. It always returns true.
		/// </summary>
		public bool DoSearch()
		{
			FenleVelPane pane = PreviewPane;
			if (pane != null)
			{      
                FenleVelToolsIntegrator toolsIntegrator =  pane.ToolsIntegrator;
				if (Util.GetParentPreviewControl(this) == null || toolsIntegrator == null || toolsIntegrator.TextSearchUIStyle == C1.Win.FenleVel.TextSearchUIStyle.Panel)
				{
					DesiredVisible = true;
					m_txtSearchText.Focus();
				}
				else
                {
					toolsIntegrator.ShowSearchToolbar();
                }
			}
			return true;
		}

  		/// <summary>
  		/// Steps the selection to the next result and wraps at the end. With none selected, row 0
  		/// is chosen. For example, with 3 rows and row 2 selected, the next row is 0. The selection
  		/// change fires SelectedIndexChanged, and _selectItem moves the pane.
  		/// </summary>
  		private bool SearchAgainForward()
		{
			FenleVelPane pane = PreviewPane;
			if (pane != null)
			{
                FenleVelToolsIntegrator toolsIntegrator = pane.ToolsIntegrator;
                if (Util.GetParentPreviewControl(this) == null || toolsIntegrator == null || toolsIntegrator.TextSearchUIStyle == C1.Win.FenleVel.TextSearchUIStyle.Panel)
                {
                    int cnt = m_lviewSearchResults.Items.Count;
                    if (cnt > 0)
                    {
                        ListView.SelectedIndexCollection sic = m_lviewSearchResults.SelectedIndices;
                        if (sic.Count == 0)
                            sic.Add(0);
                        else
                        {
                            int idx = sic[0] + 1;
                            // The clear briefly leaves no row selected; _selectItem ignores that
                            // state because it needs exactly one selected row.
                            sic.Clear();
                            if (idx >= cnt)
                                idx = 0;
                            sic.Add(idx);
                        }
                    }
                }
                else
                {
                    // When the integrator's toolbar is in use, the forward search is delegated to
                    // it.
                    toolsIntegrator.SearchNext(true);
                }
			}
			return true;
		}
  		/// <summary>
  		/// Steps the selection to the previous result and wraps at the start. With none selected,
  		/// the last row is chosen. For example, with 3 rows and row 0 selected, index -1 wraps to
  		/// 2.
  		/// </summary>
  		private bool SearchAgainBackward()
		{
			FenleVelPane pane = PreviewPane;
			if (pane != null)
			{       
                FenleVelToolsIntegrator toolsIntegrator = pane.ToolsIntegrator;
                if (Util.GetParentPreviewControl(this) == null || toolsIntegrator == null || toolsIntegrator.TextSearchUIStyle == C1.Win.FenleVel.TextSearchUIStyle.Panel)
                {
                    int cnt = m_lviewSearchResults.Items.Count;
                    if (cnt > 0)
                    {
                        ListView.SelectedIndexCollection sic = m_lviewSearchResults.SelectedIndices;
                        if (sic.Count == 0)
                            sic.Add(cnt - 1);
                        else
                        {
                            int idx = sic[0] - 1;
                            sic.Clear();
                            if (idx < 0)
                                idx = cnt - 1;
                            sic.Add(idx);
                        }
                    }
                }
                else
                {
                    // Delegates the backward search to the tools integrator when its toolbar is in
                    // use. Like the forward step, this method always returns true.
                    toolsIntegrator.SearchNext(false);
                }
			}
			return true;
        }
        #endregion
    }
}
