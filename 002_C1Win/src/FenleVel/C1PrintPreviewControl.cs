using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Reflection;
using System.Collections;
using C1.Win.Localization;
using C1.Win.Themes.Shared;

namespace C1.Win.FenleVel
{
	#region C1PrintPreviewControl
	/// <summary>
	/// Represents an integrated preview control, containing
	/// a preview pane, a navigation panel, toolbars and a status bar.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	[System.ComponentModel.DesignTimeVisible(true)]
	[System.Drawing.ToolboxBitmap(typeof(C1PrintPreviewControl), "C1PrintPreviewControl.png")]
	[System.Windows.Forms.Docking(DockingBehavior.Ask)]
	[C1Description("C1PrintPreviewControl", "Represents an integrated preview control, containing a preview pane, a navigation panel, toolbars and a status bar.")]
	[System.ComponentModel.Designer("C1.Win.Design.C1ParentControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
	public class C1PrintPreviewControl : System.Windows.Forms.ToolStripContainer, System.ComponentModel.ISupportInitialize,
		IC1ThemeControl
	{
		#region fields
		private bool _initializing, _afterInit;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripProgressBar progressBar;
		private System.Windows.Forms.ToolStripStatusLabel statusText;
		private System.Windows.Forms.Splitter leftSplitter;
		private System.Windows.Forms.TabControl navigationPane;
		private System.Windows.Forms.TabPage thumbnailPage;
		private FenleVelThumbnailView thumbnails;
		private C1.Win.FenleVel.FenleVelPane m_previewPane;
		private System.Windows.Forms.TabPage outlinePage;
		private FenleVelOutlineView outline;
		private System.Windows.Forms.Splitter rightSplitter;
		private FenleVelTextSearchPanel textSearchPanel;
		#endregion

		#region ** public strip controls
		private System.Windows.Forms.ToolStrip textStrip;
		private System.Windows.Forms.ToolStripButton btnHandTool;
		private System.Windows.Forms.ToolStripButton btnSelectTextTool;
		private System.Windows.Forms.ToolStripButton btnFind;

		private System.Windows.Forms.ToolStrip zoomStrip;
		private System.Windows.Forms.ToolStripSplitButton btnZoomTool;
		private System.Windows.Forms.ToolStripMenuItem itemZoomInTool;
		private System.Windows.Forms.ToolStripMenuItem itemZoomOutTool;
		private System.Windows.Forms.ToolStripButton btnZoomOut;
		private System.Windows.Forms.ToolStripTextBox txtZoomFactor;
		private System.Windows.Forms.ToolStripDropDownButton dropZoomFactor;
		private System.Windows.Forms.ToolStripButton btnZoomIn;

		private System.Windows.Forms.ToolStrip navigationStrip;
		private System.Windows.Forms.ToolStripButton btnGoFirst;
		private System.Windows.Forms.ToolStripButton btnGoPrev;
		private System.Windows.Forms.ToolStripLabel lblPage;
		private System.Windows.Forms.ToolStripTextBox txtPageNo;
		private System.Windows.Forms.ToolStripLabel lblOfPages;
		private System.Windows.Forms.ToolStripButton btnGoNext;
		private System.Windows.Forms.ToolStripButton btnGoLast;
		private System.Windows.Forms.ToolStripSeparator sepNav2;
		private System.Windows.Forms.ToolStripSplitButton btnHistoryPrev;
		private System.Windows.Forms.ToolStripSplitButton btnHistoryNext;

		private System.Windows.Forms.ToolStrip pageStrip;
		private System.Windows.Forms.ToolStripButton btnPageSingle;
		private System.Windows.Forms.ToolStripButton btnPageContinuous;
		private System.Windows.Forms.ToolStripButton btnPageFacing;
		private System.Windows.Forms.ToolStripButton btnPageFacingContinuous;

		private System.Windows.Forms.ToolStrip fileStrip;
		private System.Windows.Forms.ToolStripSplitButton btnFileOpen;
		private System.Windows.Forms.ToolStripButton btnFileSave;
		private System.Windows.Forms.ToolStripButton btnPageSetup;
		private System.Windows.Forms.ToolStripButton btnPrint;
		private System.Windows.Forms.ToolStripButton btnReflow;

		private System.Windows.Forms.ToolStrip searchStrip;
		private System.Windows.Forms.ToolStripLabel lblSearch;
		private System.Windows.Forms.ToolStripTextBox txtSearchText;
		private System.Windows.Forms.ToolStripButton btnSearchNext;
		private System.Windows.Forms.ToolStripButton btnSearchPrevious;
		private System.Windows.Forms.ToolStripSeparator sepSearch1;
		private System.Windows.Forms.ToolStripButton btnMatchCase;
		private System.Windows.Forms.ToolStripButton btnMatchWholeWord;
		private System.Windows.Forms.ToolStripButton btnCloseSearch;
		#endregion

		#region C1PrintPreviewControl.ctor
		public C1PrintPreviewControl()
		{

			if (System.Reflection.Assembly.GetCallingAssembly().FullName !=
				System.Reflection.Assembly.GetExecutingAssembly().FullName)
			{
				C1.Util.Licensing.ProviderInfo.Validate(typeof(FenleVelPane), this);
			}

			Init();
		}

		/// <summary>
		/// Consumes the string used to validate trial version.
		/// Necessary for applications that send C1 dlls into GAC.
		/// </summary>
		/// <param name="info">String that validates trial version</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1PrintPreviewControl(string info)
		{
			C1.Util.Licensing.ProviderInfo.Validate(typeof(C1PrintPreviewControl), this);
			Init();
		}

		private void Init()
		{
			// page view				
			this.m_previewPane = new FenleVelPane();

			this.InitializeComponent();

			if (System.Environment.OSVersion.Platform == PlatformID.Win32NT
					 && System.Environment.OSVersion.Version.Major >= 6)
			{
				//have to pass WS_EX_COMPOSITED style to the OS to enable double buffering of the child controls
				navigationPane.HandleCreated += ((s, e) => C1.Util.Win.Win32.SetWindowLong(navigationPane.Handle, C1.Util.Win.Win32.GWL_EXSTYLE, 0x02000000/*WS_EX_COMPOSITED*/));
			}
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.fileStrip);
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.pageStrip);
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.navigationStrip);
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.zoomStrip);
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.textStrip);
			ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this.searchStrip);

			this._toolBars = new PreviewToolBars(this);

			if (m_previewPane != null)
			{
				if (ToolsIntegrator.PreviewProgressBar != null)
					ToolsIntegrator.PreviewProgressBar.Visible = false;
				if (ToolsIntegrator.PreviewTextSearchPanel != null)
				{
					ToolsIntegrator.PreviewTextSearchPanel.DesiredVisible = false;
				}
			}
		}
		private FenleVelToolsIntegrator ToolsIntegrator
		{
			get
			{
				if (m_previewPane != null)
					return m_previewPane.ToolsIntegrator;
				return null;
			}
		}

		#endregion

		#region C1PrintPreviewControl pane and strip ctrls

		// backward compatibility 
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TopToolStripPanelVisible
		{
			get { return base.TopToolStripPanelVisible; }
			set { base.TopToolStripPanelVisible = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BottomToolStripPanelVisible
		{
			get { return base.BottomToolStripPanelVisible; }
			set { base.BottomToolStripPanelVisible = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LeftToolStripPanelVisible
		{
			get { return base.LeftToolStripPanelVisible; }
			set { base.LeftToolStripPanelVisible = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RightToolStripPanelVisible
		{
			get { return base.RightToolStripPanelVisible; }
			set { base.RightToolStripPanelVisible = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolStripContentPanel ContentPanel
		{
			get { return base.ContentPanel; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolStripPanel LeftToolStripPanel
		{
			get { return base.LeftToolStripPanel; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolStripPanel TopToolStripPanel
		{
			get { return base.TopToolStripPanel; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolStripPanel RightToolStripPanel
		{
			get { return base.RightToolStripPanel; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolStripPanel BottomToolStripPanel
		{
			get { return base.BottomToolStripPanel; }
		}
		#endregion

		static internal readonly Size DefaultControlSize = new Size(730, 500);
		protected override Size DefaultSize
		{
			get { return DefaultControlSize; }
		}

		#region effective properties using PreviewPage
		internal System.ComponentModel.Design.IDesignerHost DesignerHost
		{
			get { return (System.ComponentModel.Design.IDesignerHost)this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)); }
		}

		/// <summary>
		/// Gets options controlling the behavior of export modules.
		/// </summary>
		[C1Description("C1PrintPreviewControl.ExportOptions", "Gets options controlling the behavior of export modules.")]
		[C1Category("Preview")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1.Win.FenleVel.ExportOptions ExportOptions
		{
			get { return PreviewPane.ExportOptions; }
		}

		/// <summary>
		/// Gets the preview pane.
		/// </summary>
		[C1Description("C1PrintPreviewControl.PreviewPane", "Gets the preview pane.")]
		[C1Category("Preview")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public C1.Win.FenleVel.FenleVelPane PreviewPane
		{
			get { return m_previewPane; }
		}

		/// <summary>
		/// Gets or sets the document shown by the preview.
		/// </summary>
		[C1Description("C1PrintPreviewControl.Document", "Gets or sets the document shown by the preview.")]
		[C1Category("Preview")]
		[TypeConverter(typeof(FenleVelPane.DocumentTypeConverter))]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Document
		{
			get { return PreviewPane.Document; }
			set { PreviewPane.Document = value; }
		}

		/// <summary>
		/// Gets or sets flags indicating which tools should be available in the preview.
		/// </summary>
		[C1Description("C1PrintPreviewControl.AvailablePreviewActions", "Gets or sets flags indicating which tools should be available in the preview.")]
		[DefaultValue(FenleVelActionFlags.All)]
		[C1Category("Preview")]
		[Browsable(true)]
		[Editor(typeof(C1.FenleVel.Design.FlagsEnumEditor), typeof(UITypeEditor))]
		public FenleVelActionFlags AvailablePreviewActions
		{
			get { return this.ToolsIntegrator.AvailablePreviewActions; }
			set { this.ToolsIntegrator.AvailablePreviewActions = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the navigation panel should be visible in the preview.
		/// </summary>
		[C1Description("C1PrintPreviewControl.NavigationPanelVisible", "Gets or sets a value indicating whether the navigation panel should be visible in the preview.")]
		[DefaultValue(true)]
		[C1Category("Preview")]
		[Browsable(true)]
		public bool NavigationPanelVisible
		{
			get { return this.ToolsIntegrator.NavigationPanelVisible; }
			set { this.ToolsIntegrator.NavigationPanelVisible = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the status bar should be visible in the preview.
		/// </summary>
		[C1Description("C1PrintPreviewControl.StatusBarVisible", "Gets or sets a value indicating whether the status bar should be visible in the preview.")]
		[DefaultValue(true)]
		[C1Category("Preview")]
		[Browsable(true)]
		public bool StatusBarVisible
		{
			get { return this.ToolsIntegrator.StatusBarVisible; }
			set { this.ToolsIntegrator.StatusBarVisible = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text search panel should be visible in the preview.
		/// </summary>
		[Browsable(true)]
		[C1Description("C1PrintPreviewControl.TextSearchPanelVisible", "Gets or sets a value indicating whether the text search panel should be visible in the preview.")]
		[DefaultValue(false)]
		[C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TextSearchPanelVisible
		{
			get
			{
				FenleVelToolsIntegrator ti = ToolsIntegrator;
				if (ti == null)
					return false;

				if (ti.TextSearchUIStyle == TextSearchUIStyle.Panel)
					return ti.PreviewTextSearchPanel.DesiredVisible;
				else
					return !this.DesignMode && ti.SearchToolBarVisible;
			}
			set
			{
				FenleVelToolsIntegrator ti = ToolsIntegrator;
				if (ti != null)
					if (ti.TextSearchUIStyle == TextSearchUIStyle.Panel)
						ti.PreviewTextSearchPanel.DesiredVisible = value;
					else if (!this.DesignMode)
						ti.SearchToolBarVisible = value;
			}
		}

		/// <summary>
		/// Specifies the type of UI used for text search.
		/// </summary>
		[C1Description("C1PrintPreviewControl.TextSearchUIStyle", "Specifies the type of UI used for text search.")]
		[DefaultValue(TextSearchUIStyle.Panel)]
		[C1Category("Preview")]
		[Browsable(true)]
		public TextSearchUIStyle TextSearchUIStyle
		{
			get { return ToolsIntegrator.TextSearchUIStyle; }
			set { ToolsIntegrator.TextSearchUIStyle = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating which set of predefined images is used by the preview.
		/// </summary>
		[C1Description("C1PrintPreviewControl.ImageSet", "Gets or sets a value indicating which set of predefined images is used by the preview.")]
		[DefaultValue(ImageSetEnum.Flat)]
		[C1Category("Preview")]
		[Browsable(true)]
		public ImageSetEnum ImageSet
		{
			get { return ToolsIntegrator.ImageSet; }
			set 
			{ 
				if (ToolsIntegrator.ImageSet == value)
					return;
				if (PreviewPane == null || PreviewPane.Initializing)
				{
					ToolsIntegrator.SetImageSetInit(value);
				}
				else if (this.Site != null && this.Site.DesignMode)
				{ 
					IDesignerHost host = (IDesignerHost) this.Site.GetService(
						typeof(IDesignerHost));
					if (host != null)
					{
						IComponentChangeService cs = (IComponentChangeService)
							host.GetService(typeof(IComponentChangeService));
						if (cs != null)
						{
							// suspend (at this level) to keep collbacks from happening...
							// but since they are tree, suspend layout at a higher level
							this.SuspendLayout();
							// update the designer state
							ToolsIntegrator.SetImageSetDesign(value, cs);
							this.ResumeLayout(true);
							return;
						}
					}
				}
				else
				{
					this.SuspendLayout();
					// runtime is simple
					ToolsIntegrator.ImageSet = value;
					this.ResumeLayout(true);
					return;
				}
				if (PreviewPane == null || PreviewPane.Initializing)
					return;
				this.SuspendLayout();
				ToolsIntegrator.ImageSet = value;
				this.ResumeLayout(true);
			}
		}

		/// <summary>
		/// Gets or sets the thumbnail view caption.
		/// </summary>
		[C1Description("C1PrintPreviewControl.ThumbnailViewCaption", "Gets or sets the thumbnail view caption.")]
		[C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ThumbnailViewCaption
		{
			get { return thumbnailPage.Text; }
			set { thumbnailPage.Text = value; }
		}

		protected internal bool ShouldSerializeThumbnailViewCaption()
		{
			return thumbnailPage.Text != Strings.PrintPreviewControl.ThumbnailViewCaption;
		}

		protected internal void ResetThumbnailViewCaption()
		{
			thumbnailPage.Text = Strings.PrintPreviewControl.ThumbnailViewCaption;
		}

		/// <summary>
		/// Gets or sets the outline view caption.
		/// </summary>
		[C1Description("C1PrintPreviewControl.OutlineViewCaption", "Gets or sets the outline view caption.")]
		[C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string OutlineViewCaption
		{
			get { return outlinePage.Text; }
			set { outlinePage.Text = value; }
		}

		protected internal bool ShouldSerializeOutlineViewCaption()
		{
			return outlinePage.Text != Strings.PrintPreviewControl.OutlineViewCaption;
		}

		protected internal void ResetOutlineViewCaption()
		{
			outlinePage.Text = Strings.PrintPreviewControl.OutlineViewCaption;
		}

		[C1Category("Preview")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FenleVelThumbnailView PreviewThumbnailView
		{
			get { return ToolsIntegrator.PreviewThumbnailView; }
		}

		[C1Category("Preview")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FenleVelOutlineView PreviewOutlineView
		{
			get { return ToolsIntegrator.PreviewOutlineView; }
		}

		[C1Category("Preview")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FenleVelTextSearchPanel PreviewTextSearchPanel
		{
			get { return ToolsIntegrator.PreviewTextSearchPanel; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.ToolStripProgressBar PreviewProgressBar
		{
			get { return ToolsIntegrator.PreviewProgressBar; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.ToolStripStatusLabel PreviewStatusText
		{
			get { return ToolsIntegrator.PreviewStatusText; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Control PreviewNavigationPanel
		{
			get { return ToolsIntegrator.PreviewNavigationPanel; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Control PreviewStatusBar
		{
			get { return ToolsIntegrator.PreviewStatusBar; }
		}
		#endregion


		#region visible
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// hack to force correct dimensions
			if (_initializing || _afterInit)
				if (m_previewPane != null)
				{
					ToolsIntegrator.UpdateToolStripVisibilities();
					_afterInit = false;
				}
		}
		#endregion

		#region designer support

		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		private void CheckToolTip(ToolStripItem item, Type type, string propertyName)
		{
			PropertyInfo pi = type.GetProperty(propertyName, BindingFlags.Static | BindingFlags.Public);
			StringsManager.SkipUserResources = true;
			string v;
			try
			{
				v = (string)pi.GetValue(null, null);
			}
			finally
			{
				StringsManager.SkipUserResources = false;
			}
			if (item.ToolTipText == v)
				item.ToolTipText = (string)pi.GetValue(null, null);
		}

		private void CheckText(ToolStripItem item, Type type, string propertyName)
		{
			PropertyInfo pi = type.GetProperty(propertyName, BindingFlags.Static | BindingFlags.Public);
			StringsManager.SkipUserResources = true;
			string v;
			try
			{
				v = (string)pi.GetValue(null, null);
			}
			finally
			{
				StringsManager.SkipUserResources = false;
			}
			if (item.Text == v)
				item.Text = (string)pi.GetValue(null, null);
		}
		/// <summary>
		/// Re-evaluates the localized texts and tooltips of the tool strip items.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			_initializing = false;

			// do the resx correct
			CheckToolTip(btnHandTool, typeof(Strings.PreviewAction), "ToolTipToolHand");
			CheckToolTip(btnSelectTextTool, typeof(Strings.PreviewAction), "ToolTipToolTextSelect");
			CheckToolTip(btnFind, typeof(Strings.PreviewAction), "ToolTipFind");

			CheckToolTip(btnZoomTool, typeof(Strings.PreviewAction), "ToolTipToolZoomIn");
			CheckToolTip(itemZoomInTool, typeof(Strings.PreviewAction), "ToolTipToolZoomIn");
			CheckText(itemZoomInTool, typeof(Strings.PreviewAction), "ToolTipToolZoomIn");
			CheckToolTip(itemZoomOutTool, typeof(Strings.PreviewAction), "ToolTipToolZoomOut");
			CheckText(itemZoomOutTool, typeof(Strings.PreviewAction), "ToolTipToolZoomOut");
			CheckToolTip(btnZoomOut, typeof(Strings.PreviewAction), "ToolTipZoomOut");
			CheckToolTip(btnZoomIn, typeof(Strings.PreviewAction), "ToolTipZoomIn");

			CheckToolTip(btnGoFirst, typeof(Strings.PreviewAction), "ToolTipGoToFirstPage");
			CheckToolTip(btnGoPrev, typeof(Strings.PreviewAction), "ToolTipGoToPrevPage");
			CheckText(lblPage, typeof(Strings.ToolsIntegrator), "LabelPage");
			CheckToolTip(btnGoNext, typeof(Strings.PreviewAction), "ToolTipGoToNextPage");
			CheckToolTip(btnGoLast, typeof(Strings.PreviewAction), "ToolTipGotoLastPage");
			CheckToolTip(btnHistoryPrev, typeof(Strings.PreviewAction), "ToolTipHistoryPrev");
			CheckToolTip(btnHistoryNext, typeof(Strings.PreviewAction), "ToolTipHistoryNext");

			CheckToolTip(btnPageSingle, typeof(Strings.PreviewAction), "ToolTipViewSinglePage");
			CheckToolTip(btnPageContinuous, typeof(Strings.PreviewAction), "ToolTipViewContinuous");
			CheckToolTip(btnPageFacing, typeof(Strings.PreviewAction), "ToolTipViewFacing");
			CheckToolTip(btnPageFacingContinuous, typeof(Strings.PreviewAction), "ToolTipViewFacingContinuous");

			CheckToolTip(btnFileOpen, typeof(Strings.PreviewAction), "ToolTipFileOpen");
			CheckToolTip(btnFileSave, typeof(Strings.PreviewAction), "ToolTipFileSave");
			CheckToolTip(btnPageSetup, typeof(Strings.PreviewAction), "ToolTipPageSetup");
			CheckToolTip(btnPrint, typeof(Strings.PreviewAction), "ToolTipPrint");
			CheckToolTip(btnReflow, typeof(Strings.PreviewAction), "ToolTipReflow");

			CheckToolTip(btnSearchNext, typeof(Strings.PreviewAction), "ToolTipSearchNext");
			CheckToolTip(btnSearchPrevious, typeof(Strings.PreviewAction), "ToolTipSearchPrevious");
			CheckToolTip(btnMatchCase, typeof(Strings.PreviewAction), "ToolTipMatchCase");
			CheckToolTip(btnMatchWholeWord, typeof(Strings.PreviewAction), "ToolTipMatchWholeWord");
			CheckToolTip(btnCloseSearch, typeof(Strings.PreviewAction), "ToolTipCloseSearch");
			_afterInit = true;
		}
		#endregion

		#region ** designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C1PrintPreviewControl));
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.statusText = new System.Windows.Forms.ToolStripStatusLabel();
			this.leftSplitter = new System.Windows.Forms.Splitter();
			this.navigationPane = new NoScaleTabControl();
			this.thumbnailPage = new System.Windows.Forms.TabPage();
			this.thumbnails = new C1.Win.FenleVel.FenleVelThumbnailView();
			this.outlinePage = new System.Windows.Forms.TabPage();
			this.outline = new C1.Win.FenleVel.FenleVelOutlineView();
			this.rightSplitter = new System.Windows.Forms.Splitter();
			this.textSearchPanel = new C1.Win.FenleVel.FenleVelTextSearchPanel();
			this.textStrip = new System.Windows.Forms.ToolStrip();
			this.btnHandTool = new System.Windows.Forms.ToolStripButton();
			this.btnSelectTextTool = new System.Windows.Forms.ToolStripButton();
			this.btnFind = new System.Windows.Forms.ToolStripButton();
			this.zoomStrip = new System.Windows.Forms.ToolStrip();
			this.btnZoomTool = new System.Windows.Forms.ToolStripSplitButton();
			this.itemZoomInTool = new System.Windows.Forms.ToolStripMenuItem();
			this.itemZoomOutTool = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomOut = new System.Windows.Forms.ToolStripButton();
			this.txtZoomFactor = new System.Windows.Forms.ToolStripTextBox();
			this.dropZoomFactor = new System.Windows.Forms.ToolStripDropDownButton();
			this.btnZoomIn = new System.Windows.Forms.ToolStripButton();
			this.navigationStrip = new System.Windows.Forms.ToolStrip();
			this.btnGoFirst = new System.Windows.Forms.ToolStripButton();
			this.btnGoPrev = new System.Windows.Forms.ToolStripButton();
			this.lblPage = new System.Windows.Forms.ToolStripLabel();
			this.txtPageNo = new System.Windows.Forms.ToolStripTextBox();
			this.lblOfPages = new System.Windows.Forms.ToolStripLabel();
			this.btnGoNext = new System.Windows.Forms.ToolStripButton();
			this.btnGoLast = new System.Windows.Forms.ToolStripButton();
			this.sepNav2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnHistoryPrev = new System.Windows.Forms.ToolStripSplitButton();
			this.btnHistoryNext = new System.Windows.Forms.ToolStripSplitButton();
			this.pageStrip = new System.Windows.Forms.ToolStrip();
			this.btnPageSingle = new System.Windows.Forms.ToolStripButton();
			this.btnPageContinuous = new System.Windows.Forms.ToolStripButton();
			this.btnPageFacing = new System.Windows.Forms.ToolStripButton();
			this.btnPageFacingContinuous = new System.Windows.Forms.ToolStripButton();
			this.fileStrip = new System.Windows.Forms.ToolStrip();
			this.btnFileOpen = new System.Windows.Forms.ToolStripSplitButton();
			this.btnFileSave = new System.Windows.Forms.ToolStripButton();
			this.btnPageSetup = new System.Windows.Forms.ToolStripButton();
			this.btnPrint = new System.Windows.Forms.ToolStripButton();
			this.btnReflow = new System.Windows.Forms.ToolStripButton();
			this.searchStrip = new System.Windows.Forms.ToolStrip();
			this.lblSearch = new System.Windows.Forms.ToolStripLabel();
			this.txtSearchText = new System.Windows.Forms.ToolStripTextBox();
			this.btnSearchNext = new System.Windows.Forms.ToolStripButton();
			this.btnSearchPrevious = new System.Windows.Forms.ToolStripButton();
			this.sepSearch1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnMatchCase = new System.Windows.Forms.ToolStripButton();
			this.btnMatchWholeWord = new System.Windows.Forms.ToolStripButton();
			this.btnCloseSearch = new System.Windows.Forms.ToolStripButton();
			((System.Windows.Forms.Control)(this.statusStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.navigationPane)).SuspendLayout();
			((System.Windows.Forms.Control)(this.thumbnailPage)).SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_previewPane)).BeginInit();
			((System.Windows.Forms.Control)(this.outlinePage)).SuspendLayout();
			((System.Windows.Forms.Control)(this.searchStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.textStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.zoomStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.navigationStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.pageStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.fileStrip)).SuspendLayout();
			((System.Windows.Forms.Control)(this.ContentPanel)).SuspendLayout();
			this.SuspendLayout();
			//       
			// statusStrip
			// 
			((System.Windows.Forms.Control)(this.statusStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																						this.progressBar,
																						this.statusText});
			this.statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			((System.Windows.Forms.Control)(this.statusStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.statusStrip)).Name = "statusStrip";
			((System.Windows.Forms.Control)(this.statusStrip)).Size = new System.Drawing.Size(730, 22);
			((System.Windows.Forms.Control)(this.statusStrip)).TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Alignment = ToolStripItemAlignment.Right;
			((System.Windows.Forms.ToolStripItem)(this.progressBar)).Name = "progressBar";
			((System.Windows.Forms.ToolStripItem)(this.progressBar)).Size = new System.Drawing.Size(100, 16);
			((System.Windows.Forms.ToolStripItem)(this.progressBar)).Tag = "FenleVelProgressBar";
			// 
			// statusText
			// 
			this.statusText.Alignment = ToolStripItemAlignment.Left;
			((System.Windows.Forms.ToolStripItem)(this.statusText)).Name = "statusText";
			((System.Windows.Forms.ToolStripItem)(this.statusText)).Size = new System.Drawing.Size(0, 17);
			((System.Windows.Forms.ToolStripItem)(this.statusText)).Tag = "FenleVelStatusLabel";
			// 
			// leftSplitter
			// 
			this.leftSplitter.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftSplitter.Location = new System.Drawing.Point(173, 0);
			this.leftSplitter.Name = "leftSplitter";
			this.leftSplitter.Size = new System.Drawing.Size(4, 490);
			this.leftSplitter.TabIndex = 0;
			this.leftSplitter.TabStop = false;
			// 
			// navigationPane
			// 
			this.navigationPane.Multiline = true;
			((System.Windows.Forms.Control)(this.navigationPane)).Controls.Add(this.thumbnailPage);
			((System.Windows.Forms.Control)(this.navigationPane)).Controls.Add(this.outlinePage);
			((System.Windows.Forms.Control)(this.navigationPane)).Dock = System.Windows.Forms.DockStyle.Left;
			((System.Windows.Forms.Control)(this.navigationPane)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.navigationPane)).MinimumSize = new System.Drawing.Size(80, 100);
			((System.Windows.Forms.Control)(this.navigationPane)).Name = "navigationPane";
			this.navigationPane.SelectedIndex = 0;
			((System.Windows.Forms.Control)(this.navigationPane)).Size = new System.Drawing.Size(173, 490);
			((System.Windows.Forms.Control)(this.navigationPane)).TabIndex = 0;
			((System.Windows.Forms.Control)(this.thumbnailPage)).Controls.Add(this.thumbnails);
			this.thumbnailPage.Location = new System.Drawing.Point(4, 22);
			((System.Windows.Forms.Control)(this.thumbnailPage)).Name = "thumbnailPage";
			((System.Windows.Forms.Control)(this.thumbnailPage)).Size = new System.Drawing.Size(165, 464);
			this.thumbnailPage.TabIndex = 0;
			((System.Windows.Forms.Control)(this.thumbnailPage)).Text = Strings.PrintPreviewControl.ThumbnailViewCaption;
			// 
			// thumbnails
			// 
			((System.Windows.Forms.Control)(this.thumbnails)).Dock = System.Windows.Forms.DockStyle.Fill;
			((System.Windows.Forms.Control)(this.thumbnails)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.thumbnails)).Name = "thumbnails";
			this.thumbnails.OwnerDraw = true;
			this.thumbnails.PreviewPane = this.m_previewPane;
			((System.Windows.Forms.Control)(this.thumbnails)).Size = new System.Drawing.Size(165, 464);
			((System.Windows.Forms.Control)(this.thumbnails)).TabIndex = 0;
			this.thumbnails.ThumbnailNavigation = true;
			this.thumbnails.ThumbnailSize = new System.Drawing.Size(96, 96);
			this.thumbnails.UseImageAsThumbnail = false;
			// 
			// preview
			// 
			((System.Windows.Forms.Control)(this.m_previewPane)).Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_previewPane.Document = null;
			this.m_previewPane.IntegrateExternalTools = true;
			((System.Windows.Forms.Control)(this.m_previewPane)).Location = new System.Drawing.Point(176, 0);
			((System.Windows.Forms.Control)(this.m_previewPane)).Name = "previewPane";
			((System.Windows.Forms.Control)(this.m_previewPane)).Size = new System.Drawing.Size(343, 490);
			((System.Windows.Forms.Control)(this.m_previewPane)).TabIndex = 0;
			// 
			// outlinePage
			// 
			((System.Windows.Forms.Control)(this.outlinePage)).Controls.Add(this.outline);
			this.outlinePage.Location = new System.Drawing.Point(4, 22);
			((System.Windows.Forms.Control)(this.outlinePage)).Name = "outlinePage";
			((System.Windows.Forms.Control)(this.outlinePage)).Size = new System.Drawing.Size(162, 527);
			this.outlinePage.TabIndex = 1;
			((System.Windows.Forms.Control)(this.outlinePage)).Text = Strings.PrintPreviewControl.OutlineViewCaption;
			// 
			// outline
			// 
			((System.Windows.Forms.Control)(this.outline)).Dock = System.Windows.Forms.DockStyle.Fill;
			this.outline.LineColor = System.Drawing.Color.Empty;
			((System.Windows.Forms.Control)(this.outline)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.outline)).Name = "outline";
			this.outline.PreviewPane = this.m_previewPane;
			((System.Windows.Forms.Control)(this.outline)).Size = new System.Drawing.Size(162, 527);
			((System.Windows.Forms.Control)(this.outline)).TabIndex = 0;
			// 
			// rightSplitter
			// 
			this.rightSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightSplitter.Location = new System.Drawing.Point(490, 0);
			this.rightSplitter.Name = "rightSplitter";
			this.rightSplitter.Size = new System.Drawing.Size(4, 490);
			this.rightSplitter.TabIndex = 1;
			this.rightSplitter.TabStop = false;
			// 
			// textSearchPanel
			// 
			((System.Windows.Forms.Control)(this.textSearchPanel)).Dock = System.Windows.Forms.DockStyle.Right;
			((System.Windows.Forms.Control)(this.textSearchPanel)).Location = new System.Drawing.Point(493, 0);
			((System.Windows.Forms.Control)(this.textSearchPanel)).MinimumSize = new System.Drawing.Size(200, 240);
			((System.Windows.Forms.Control)(this.textSearchPanel)).Name = "textSearchPanel";
			this.textSearchPanel.PreviewPane = this.m_previewPane;
			((System.Windows.Forms.Control)(this.textSearchPanel)).Size = new System.Drawing.Size(200, 240);
			((System.Windows.Forms.Control)(this.textSearchPanel)).TabIndex = 0;
			// 
			// fileStrip
			// 
			((System.Windows.Forms.Control)(this.fileStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.fileStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																					   this.btnFileOpen,
																					   this.btnFileSave,
																					   this.btnPageSetup,
																					   this.btnPrint,
																					   this.btnReflow});
			((System.Windows.Forms.Control)(this.fileStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.fileStrip)).Name = "fileStrip";
			((System.Windows.Forms.Control)(this.fileStrip)).TabIndex = 0;
			// 
			// btnFileOpen
			// 
			this.btnFileOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnFileOpen.Image")));
			this.btnFileOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnFileOpen)).Name = "btnFileOpen";
			((System.Windows.Forms.ToolStripItem)(this.btnFileOpen)).Size = new System.Drawing.Size(32, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnFileOpen)).Tag = "FenleVelActionEnum.FileOpen";
			((System.Windows.Forms.ToolStripItem)(this.btnFileOpen)).ToolTipText = Strings.PreviewAction.ToolTipFileOpen;
			// 
			// btnFileSave
			// 
			this.btnFileSave.Image = ((System.Drawing.Image)(resources.GetObject("btnFileSave.Image")));
			this.btnFileSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnFileSave)).Name = "btnFileSave";
			((System.Windows.Forms.ToolStripItem)(this.btnFileSave)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnFileSave)).Tag = "FenleVelActionEnum.FileSave";
			((System.Windows.Forms.ToolStripItem)(this.btnFileSave)).ToolTipText = Strings.PreviewAction.ToolTipFileSave;
			// 
			// btnPageSetup
			// 
			this.btnPageSetup.Image = ((System.Drawing.Image)(resources.GetObject("btnPageSetup.Image")));
			this.btnPageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPageSetup)).Name = "btnPageSetup";
			((System.Windows.Forms.ToolStripItem)(this.btnPageSetup)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPageSetup)).Tag = "FenleVelActionEnum.PageSetup";
			((System.Windows.Forms.ToolStripItem)(this.btnPageSetup)).ToolTipText = Strings.PreviewAction.ToolTipPageSetup;
			// 
			// btnPrint
			// 
			this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
			this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPrint)).Name = "btnPrint";
			((System.Windows.Forms.ToolStripItem)(this.btnPrint)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPrint)).Tag = "FenleVelActionEnum.Print";
			((System.Windows.Forms.ToolStripItem)(this.btnPrint)).ToolTipText = Strings.PreviewAction.ToolTipPrint;
			// 
			// btnReflow
			// 
			this.btnReflow.Image = ((System.Drawing.Image)(resources.GetObject("btnReflow.Image")));
			this.btnReflow.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnReflow)).Name = "btnReflow";
			((System.Windows.Forms.ToolStripItem)(this.btnReflow)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnReflow)).Tag = "FenleVelActionEnum.Reflow";
			((System.Windows.Forms.ToolStripItem)(this.btnReflow)).ToolTipText = Strings.PreviewAction.ToolTipReflow;
			// 
			// zoomStrip
			// 
			((System.Windows.Forms.Control)(this.zoomStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.zoomStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																					   this.btnZoomTool,
																					   this.btnZoomOut,
																					   this.txtZoomFactor,
																					   this.dropZoomFactor,
																					   this.btnZoomIn});
			((System.Windows.Forms.Control)(this.zoomStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.zoomStrip)).Name = "zoomStrip";
			((System.Windows.Forms.Control)(this.zoomStrip)).TabIndex = 1;
			// 
			// btnZoomTool
			// 
			this.btnZoomTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
																								 this.itemZoomInTool,
																								 this.itemZoomOutTool});
			this.btnZoomTool.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomTool.Image")));
			this.btnZoomTool.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnZoomTool)).Name = "btnZoomTool";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomTool)).Size = new System.Drawing.Size(32, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnZoomTool)).Tag = "FenleVelActionEnum.ZoomInTool";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomTool)).ToolTipText = Strings.PreviewAction.ToolTipToolZoomIn;
			// 
			// itemZoomInTool
			// 
			this.itemZoomInTool.Image = ((System.Drawing.Image)(resources.GetObject("itemZoomInTool.Image")));
			this.itemZoomInTool.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.itemZoomInTool)).Name = "itemZoomInTool";
			((System.Windows.Forms.ToolStripItem)(this.itemZoomInTool)).Size = new System.Drawing.Size(144, 22);
			((System.Windows.Forms.ToolStripItem)(this.itemZoomInTool)).Tag = "FenleVelActionEnum.ZoomInTool";
			((System.Windows.Forms.ToolStripItem)(this.itemZoomInTool)).Text = Strings.PreviewAction.ToolTipToolZoomIn;
			((System.Windows.Forms.ToolStripItem)(this.itemZoomInTool)).ToolTipText = Strings.PreviewAction.ToolTipToolZoomIn;
			// 
			// itemZoomOutTool
			// 
			this.itemZoomOutTool.Image = ((System.Drawing.Image)(resources.GetObject("itemZoomOutTool.Image")));
			this.itemZoomOutTool.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.itemZoomOutTool)).Name = "itemZoomOutTool";
			((System.Windows.Forms.ToolStripItem)(this.itemZoomOutTool)).Size = new System.Drawing.Size(144, 22);
			((System.Windows.Forms.ToolStripItem)(this.itemZoomOutTool)).Tag = "FenleVelActionEnum.ZoomOutTool";
			((System.Windows.Forms.ToolStripItem)(this.itemZoomOutTool)).Text = Strings.PreviewAction.ToolTipToolZoomOut;
			((System.Windows.Forms.ToolStripItem)(this.itemZoomOutTool)).ToolTipText = Strings.PreviewAction.ToolTipToolZoomOut;
			// 
			// btnZoomOut
			// 
			this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
			this.btnZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnZoomOut)).Name = "btnZoomOut";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomOut)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnZoomOut)).Tag = "FenleVelActionEnum.ZoomOut";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomOut)).ToolTipText = Strings.PreviewAction.ToolTipZoomOut;
			// 
			// txtZoomFactor
			// 
			((System.Windows.Forms.ToolStripItem)(this.txtZoomFactor)).Name = "txtZoomFactor";
			((System.Windows.Forms.ToolStripItem)(this.txtZoomFactor)).Size = new System.Drawing.Size(48, 25);
			((System.Windows.Forms.ToolStripItem)(this.txtZoomFactor)).Tag = "FenleVelActionEnum.ZoomFactor";
			// 
			// dropZoomFactor
			// 
			((System.Windows.Forms.ToolStripItem)(this.dropZoomFactor)).Name = "dropZoomFactor";
			((System.Windows.Forms.ToolStripItem)(this.dropZoomFactor)).Size = new System.Drawing.Size(13, 22);
			((System.Windows.Forms.ToolStripItem)(this.dropZoomFactor)).Tag = "FenleVelActionEnum.ZoomFactor";
			// 
			// btnZoomIn
			// 
			this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
			this.btnZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnZoomIn)).Name = "btnZoomIn";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomIn)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnZoomIn)).Tag = "FenleVelActionEnum.ZoomIn";
			((System.Windows.Forms.ToolStripItem)(this.btnZoomIn)).ToolTipText = Strings.PreviewAction.ToolTipZoomIn;
			// 
			// navigationStrip
			// 
			((System.Windows.Forms.Control)(this.navigationStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.navigationStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																							 this.btnGoFirst,
																							 this.btnGoPrev,
																							 this.lblPage,
																							 this.txtPageNo,
																							 this.lblOfPages,
																							 this.btnGoNext,
																							 this.btnGoLast,
																							 this.sepNav2,
																							 this.btnHistoryPrev,
																							 this.btnHistoryNext});
			((System.Windows.Forms.Control)(this.navigationStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.navigationStrip)).Name = "navigationStrip";
			((System.Windows.Forms.Control)(this.navigationStrip)).TabIndex = 2;
			// 
			// btnGoFirst
			// 
			this.btnGoFirst.Image = ((System.Drawing.Image)(resources.GetObject("btnGoFirst.Image")));
			this.btnGoFirst.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnGoFirst)).Name = "btnGoFirst";
			((System.Windows.Forms.ToolStripItem)(this.btnGoFirst)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnGoFirst)).Tag = "FenleVelActionEnum.GoFirst";
			((System.Windows.Forms.ToolStripItem)(this.btnGoFirst)).ToolTipText = Strings.PreviewAction.ToolTipGoToFirstPage;
			// 
			// btnGoPrev
			// 
			this.btnGoPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnGoPrev.Image")));
			this.btnGoPrev.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnGoPrev)).Name = "btnGoPrev";
			((System.Windows.Forms.ToolStripItem)(this.btnGoPrev)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnGoPrev)).Tag = "FenleVelActionEnum.GoPrev";
			((System.Windows.Forms.ToolStripItem)(this.btnGoPrev)).ToolTipText = Strings.PreviewAction.ToolTipGoToPrevPage;
			// 
			// lblPage
			// 
			((System.Windows.Forms.ToolStripItem)(this.lblPage)).Name = "lblPage";
			((System.Windows.Forms.ToolStripItem)(this.lblPage)).Size = new System.Drawing.Size(31, 22);
			((System.Windows.Forms.ToolStripItem)(this.lblPage)).Tag = "FenleVelActionEnum.GoPageLabel";
			((System.Windows.Forms.ToolStripItem)(this.lblPage)).Text = Strings.ToolsIntegrator.LabelPage;
			// 
			// txtPageNo
			// 
			((System.Windows.Forms.ToolStripItem)(this.txtPageNo)).Name = "txtPageNo";
			((System.Windows.Forms.ToolStripItem)(this.txtPageNo)).Size = new System.Drawing.Size(34, 25);
			((System.Windows.Forms.ToolStripItem)(this.txtPageNo)).Tag = "FenleVelActionEnum.GoPageNumber";
			// 
			// lblOfPages
			// 
			((System.Windows.Forms.ToolStripItem)(this.lblOfPages)).Name = "lblOfPages";
			((System.Windows.Forms.ToolStripItem)(this.lblOfPages)).Size = new System.Drawing.Size(26, 22);
			((System.Windows.Forms.ToolStripItem)(this.lblOfPages)).Tag = "FenleVelActionEnum.GoPageCount";
			((System.Windows.Forms.ToolStripItem)(this.lblOfPages)).Text = string.Format(Strings.ToolsIntegrator.OfPagesFmt, 0);
			// 
			// btnGoNext
			// 
			this.btnGoNext.Image = ((System.Drawing.Image)(resources.GetObject("btnGoNext.Image")));
			this.btnGoNext.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnGoNext)).Name = "btnGoNext";
			((System.Windows.Forms.ToolStripItem)(this.btnGoNext)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnGoNext)).Tag = "FenleVelActionEnum.GoNext";
			((System.Windows.Forms.ToolStripItem)(this.btnGoNext)).ToolTipText = Strings.PreviewAction.ToolTipGoToNextPage;
			// 
			// btnGoLast
			// 
			this.btnGoLast.Image = ((System.Drawing.Image)(resources.GetObject("btnGoLast.Image")));
			this.btnGoLast.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnGoLast)).Name = "btnGoLast";
			((System.Windows.Forms.ToolStripItem)(this.btnGoLast)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnGoLast)).Tag = "FenleVelActionEnum.GoLast";
			((System.Windows.Forms.ToolStripItem)(this.btnGoLast)).ToolTipText = Strings.PreviewAction.ToolTipGotoLastPage;
			// 
			// sepNav2
			// 
			((System.Windows.Forms.ToolStripItem)(this.sepNav2)).Name = "sepNav2";
			((System.Windows.Forms.ToolStripItem)(this.sepNav2)).Size = new System.Drawing.Size(6, 25);
			((System.Windows.Forms.ToolStripItem)(this.sepNav2)).Tag = "FenleVelActionEnum.None";
			// 
			// btnHistoryPrev
			// 
			this.btnHistoryPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnHistoryPrev.Image")));
			this.btnHistoryPrev.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryPrev)).Name = "btnHistoryPrev";
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryPrev)).Size = new System.Drawing.Size(32, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryPrev)).Tag = "FenleVelActionEnum.HistoryPrev";
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryPrev)).ToolTipText = Strings.PreviewAction.ToolTipHistoryPrev;
			// 
			// btnHistoryNext
			// 
			this.btnHistoryNext.Image = ((System.Drawing.Image)(resources.GetObject("btnHistoryNext.Image")));
			this.btnHistoryNext.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryNext)).Name = "btnHistoryNext";
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryNext)).Size = new System.Drawing.Size(32, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryNext)).Tag = "FenleVelActionEnum.HistoryNext";
			((System.Windows.Forms.ToolStripItem)(this.btnHistoryNext)).ToolTipText = Strings.PreviewAction.ToolTipHistoryNext;
			// 
			// pageStrip
			// 
			((System.Windows.Forms.Control)(this.pageStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.pageStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																					   this.btnPageSingle,
																					   this.btnPageContinuous,
																					   this.btnPageFacing,
																					   this.btnPageFacingContinuous});
			((System.Windows.Forms.Control)(this.pageStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.pageStrip)).Name = "pageStrip";
			((System.Windows.Forms.Control)(this.pageStrip)).TabIndex = 3;
			// 
			// btnPageSingle
			// 
			this.btnPageSingle.Image = ((System.Drawing.Image)(resources.GetObject("btnPageSingle.Image")));
			this.btnPageSingle.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPageSingle)).Name = "btnPageSingle";
			((System.Windows.Forms.ToolStripItem)(this.btnPageSingle)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPageSingle)).Tag = "FenleVelActionEnum.PageSingle";
			((System.Windows.Forms.ToolStripItem)(this.btnPageSingle)).ToolTipText = Strings.PreviewAction.ToolTipViewSinglePage;
			// 
			// btnPageContinuous
			// 
			this.btnPageContinuous.Image = ((System.Drawing.Image)(resources.GetObject("btnPageContinuous.Image")));
			this.btnPageContinuous.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPageContinuous)).Name = "btnPageContinuous";
			((System.Windows.Forms.ToolStripItem)(this.btnPageContinuous)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPageContinuous)).Tag = "FenleVelActionEnum.PageContinuous";
			((System.Windows.Forms.ToolStripItem)(this.btnPageContinuous)).ToolTipText = Strings.PreviewAction.ToolTipViewContinuous;
			// 
			// btnPageFacing
			// 
			this.btnPageFacing.Image = ((System.Drawing.Image)(resources.GetObject("btnPageFacing.Image")));
			this.btnPageFacing.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacing)).Name = "btnPageFacing";
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacing)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacing)).Tag = "FenleVelActionEnum.PageFacing";
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacing)).ToolTipText = Strings.PreviewAction.ToolTipViewFacing;
			// 
			// btnPageFacingContinuous
			// 
			this.btnPageFacingContinuous.Image = ((System.Drawing.Image)(resources.GetObject("btnPageFacingContinuous.Image")));
			this.btnPageFacingContinuous.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacingContinuous)).Name = "btnPageFacingContinuous";
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacingContinuous)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacingContinuous)).Tag = "FenleVelActionEnum.PageFacingContinuous";
			((System.Windows.Forms.ToolStripItem)(this.btnPageFacingContinuous)).ToolTipText = Strings.PreviewAction.ToolTipViewFacingContinuous;
			// 
			// textStrip
			// 
			((System.Windows.Forms.Control)(this.textStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.textStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																					   this.btnHandTool,
																					   this.btnSelectTextTool,
																					   this.btnFind});
			((System.Windows.Forms.Control)(this.textStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.textStrip)).Name = "textStrip";
			((System.Windows.Forms.Control)(this.textStrip)).TabIndex = 4;
			// 
			// btnHandTool
			// 
			this.btnHandTool.Image = ((System.Drawing.Image)(resources.GetObject("btnHandTool.Image")));
			this.btnHandTool.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnHandTool)).Name = "btnHandTool";
			((System.Windows.Forms.ToolStripItem)(this.btnHandTool)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnHandTool)).Tag = "FenleVelActionEnum.HandTool";
			((System.Windows.Forms.ToolStripItem)(this.btnHandTool)).ToolTipText = Strings.PreviewAction.ToolTipToolHand;
			// 
			// btnSelectTextTool
			// 
			this.btnSelectTextTool.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectTextTool.Image")));
			this.btnSelectTextTool.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnSelectTextTool)).Name = "btnSelectTextTool";
			((System.Windows.Forms.ToolStripItem)(this.btnSelectTextTool)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnSelectTextTool)).Tag = "FenleVelActionEnum.SelectTextTool";
			((System.Windows.Forms.ToolStripItem)(this.btnSelectTextTool)).ToolTipText = Strings.PreviewAction.ToolTipToolTextSelect;
			// 
			// btnFind
			// 
			this.btnFind.Image = ((System.Drawing.Image)(resources.GetObject("btnFind.Image")));
			this.btnFind.ImageTransparentColor = System.Drawing.Color.Magenta;
			((System.Windows.Forms.ToolStripItem)(this.btnFind)).Name = "btnFind";
			((System.Windows.Forms.ToolStripItem)(this.btnFind)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnFind)).Tag = "FenleVelActionEnum.Find";
			((System.Windows.Forms.ToolStripItem)(this.btnFind)).ToolTipText = Strings.PreviewAction.ToolTipFind;
			// 
			// searchStrip
			// 
			((System.Windows.Forms.Control)(this.searchStrip)).Dock = System.Windows.Forms.DockStyle.None;
			this.searchStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																						 this.lblSearch,
																						 this.txtSearchText,
																						 this.btnSearchNext,
																						 this.btnSearchPrevious,
																						 this.sepSearch1,
																						 this.btnMatchCase,
																						 this.btnMatchWholeWord,
																						 this.btnCloseSearch});
			((System.Windows.Forms.Control)(this.searchStrip)).Location = new System.Drawing.Point(0, 0);
			((System.Windows.Forms.Control)(this.searchStrip)).Name = "searchStrip";
			((System.Windows.Forms.Control)(this.searchStrip)).Size = new System.Drawing.Size(444, 25);
			((System.Windows.Forms.Control)(this.searchStrip)).Tag = "FenleVelSearchToolStrip";
			((System.Windows.Forms.Control)(this.searchStrip)).TabIndex = 6;
			((System.Windows.Forms.Control)(this.searchStrip)).Visible = false;
			// 
			// lblSearch
			// 
			((System.Windows.Forms.ToolStripItem)(this.lblSearch)).Name = "lblSearch";
			((System.Windows.Forms.ToolStripItem)(this.lblSearch)).Size = new System.Drawing.Size(33, 22);
			((System.Windows.Forms.ToolStripItem)(this.lblSearch)).Tag = "FenleVelActionEnum.SearchLabel";
			((System.Windows.Forms.ToolStripItem)(this.lblSearch)).Text = Strings.ToolsIntegrator.LabelFind;
			// 
			// txtSearchText
			// 
			((System.Windows.Forms.ToolStripItem)(this.txtSearchText)).Name = "txtSearchText";
			((System.Windows.Forms.ToolStripItem)(this.txtSearchText)).Size = new System.Drawing.Size(200, 25);
			((System.Windows.Forms.ToolStripItem)(this.txtSearchText)).Tag = "FenleVelActionEnum.SearchText";
			// 
			// btnSearchNext
			// 
			this.btnSearchNext.Image = ((System.Drawing.Image)(resources.GetObject("btnSearchNext.Image")));
			((System.Windows.Forms.ToolStripItem)(this.btnSearchNext)).Name = "btnSearchNext";
			((System.Windows.Forms.ToolStripItem)(this.btnSearchNext)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnSearchNext)).Tag = "FenleVelActionEnum.SearchNext";
			((System.Windows.Forms.ToolStripItem)(this.btnSearchNext)).ToolTipText = Strings.PreviewAction.ToolTipSearchNext;
			// 
			// btnSearchPrevious
			// 
			this.btnSearchPrevious.Image = ((System.Drawing.Image)(resources.GetObject("btnSearchPrevious.Image")));
			((System.Windows.Forms.ToolStripItem)(this.btnSearchPrevious)).Name = "btnSearchPrevious";
			((System.Windows.Forms.ToolStripItem)(this.btnSearchPrevious)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnSearchPrevious)).Tag = "FenleVelActionEnum.SearchPrevious";
			((System.Windows.Forms.ToolStripItem)(this.btnSearchPrevious)).ToolTipText = Strings.PreviewAction.ToolTipSearchPrevious;
			// 
			// sepSearch1
			// 
			((System.Windows.Forms.ToolStripItem)(this.sepSearch1)).Name = "sepSearch1";
			((System.Windows.Forms.ToolStripItem)(this.sepSearch1)).Size = new System.Drawing.Size(6, 25);
			// 
			// btnMatchCase
			// 
			((System.Windows.Forms.ToolStripItem)(this.btnMatchCase)).Name = "btnMatchCase";
			((System.Windows.Forms.ToolStripItem)(this.btnMatchCase)).Size = new System.Drawing.Size(73, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnMatchCase)).Tag = "FenleVelActionEnum.MatchCase";
			((System.Windows.Forms.ToolStripItem)(this.btnMatchCase)).Text = Strings.ToolsIntegrator.LabelMatchCase;
			((System.Windows.Forms.ToolStripItem)(this.btnMatchCase)).ToolTipText = Strings.PreviewAction.ToolTipMatchCase;
			// 
			// btnMatchWholeWord
			// 
			((System.Windows.Forms.ToolStripItem)(this.btnMatchWholeWord)).Name = "btnMatchWholeWord";
			((System.Windows.Forms.ToolStripItem)(this.btnMatchWholeWord)).Size = new System.Drawing.Size(77, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnMatchWholeWord)).Tag = "FenleVelActionEnum.MatchWholeWord";
			((System.Windows.Forms.ToolStripItem)(this.btnMatchWholeWord)).Text = Strings.ToolsIntegrator.LabelMatchWholeWord;
			((System.Windows.Forms.ToolStripItem)(this.btnMatchWholeWord)).ToolTipText = Strings.PreviewAction.ToolTipMatchWholeWord;
			// 
			// btnCloseSearch
			// 
			this.btnCloseSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseSearch.Image")));
			((System.Windows.Forms.ToolStripItem)(this.btnCloseSearch)).Name = "btnCloseSearch";
			((System.Windows.Forms.ToolStripItem)(this.btnCloseSearch)).Size = new System.Drawing.Size(23, 22);
			((System.Windows.Forms.ToolStripItem)(this.btnCloseSearch)).Tag = "FenleVelActionEnum.CloseSearch";
			((System.Windows.Forms.ToolStripItem)(this.btnCloseSearch)).ToolTipText = Strings.PreviewAction.ToolTipCloseSearch;
			// 
			// C1PrintPreviewControl
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			// 
			// C1PrintPreviewControl.ContentPanel
			// 
			((System.Windows.Forms.Control)(this.ContentPanel)).Controls.Add(this.m_previewPane);
			((System.Windows.Forms.Control)(this.ContentPanel)).Controls.Add(this.leftSplitter);
			((System.Windows.Forms.Control)(this.ContentPanel)).Controls.Add(this.navigationPane);
			((System.Windows.Forms.Control)(this.ContentPanel)).Controls.Add(this.rightSplitter);
			((System.Windows.Forms.Control)(this.ContentPanel)).Controls.Add(this.textSearchPanel);
			((System.Windows.Forms.Control)(this.ContentPanel)).Size = new System.Drawing.Size(730, 490);
			// 
			// C1PrintPreviewControl.BottomToolStripPanel
			// 
			((System.Windows.Forms.Control)(this.BottomToolStripPanel)).RightToLeft = System.Windows.Forms.RightToLeft.No;
			((System.Windows.Forms.Control)(this.BottomToolStripPanel)).Controls.Add(this.statusStrip);
			((System.Windows.Forms.Control)(this.BottomToolStripPanel)).Controls.Add(this.searchStrip);
			// 
			// C1PrintPreviewControl.TopToolStripPanel
			// 
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).RightToLeft = System.Windows.Forms.RightToLeft.No;
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).Controls.Add(this.textStrip);
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).Controls.Add(this.pageStrip);
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).Controls.Add(this.navigationStrip);
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).Controls.Add(this.zoomStrip);
			((System.Windows.Forms.Control)(this.TopToolStripPanel)).Controls.Add(this.fileStrip);
			((System.ComponentModel.ISupportInitialize)(this.m_previewPane)).EndInit();
			((System.Windows.Forms.Control)(this.textStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.textStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.pageStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.pageStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.navigationStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.navigationStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.zoomStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.zoomStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.fileStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.fileStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.searchStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.searchStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.statusStrip)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.statusStrip)).PerformLayout();
			((System.Windows.Forms.Control)(this.navigationPane)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.thumbnailPage)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.outlinePage)).ResumeLayout(false);
			((System.Windows.Forms.Control)(this.ContentPanel)).ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		#region IC1ThemeControl Members

		/// <summary>
		/// Applies the specified theme to the control and its parts.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(object theme)
		{
			if (theme == null) return;
			Themes.Shared.C1ThemeProxy proxy = new Themes.Shared.C1ThemeProxy(theme);
			foreach (Control c in this.Controls)
			{
				if (! (c is IC1ThemeControl))
				{
					proxy.ApplyThemeToControlTree(c);
				}
			}
			Color backColor = proxy.GetColor("FenleVel\\FenleVelPane\\BackColor", Control.DefaultBackColor);
			if (backColor.A == 255)
			{
				this.BackColor = backColor;
				this.ContentPanel.BackColor = backColor;
				this.TopToolStripPanel.BackColor = backColor;
				this.BottomToolStripPanel.BackColor = backColor;
				this.LeftToolStripPanel.BackColor = backColor;
				this.RightToolStripPanel.BackColor = backColor;
			}
			this.Font = proxy.GetFont("FenleVel\\C1PrintPreviewControl\\Font", Control.DefaultFont);
			this.ImageSet = proxy.GetEnum("FenleVel\\C1PrintPreviewControl\\ToolBar\\ImageSet", ImageSetEnum.Flat);
			this.PreviewPane.ThemeChanged(theme);
			this.PreviewOutlineView.ThemeChanged(theme);
			this.PreviewThumbnailView.ThemeChanged(theme);
			this.PreviewTextSearchPanel.ThemeChanged(theme);
		}

		#endregion

		private C1PrintPreviewControl.PreviewToolBars _toolBars;

		#region Toolbars support
		protected bool ShouldSerializeToolBars()
		{
			return (_toolBars != null && _toolBars.ShouldSerialize());
		}

		protected void ResetToolBars()
		{
			if (_toolBars == null) return;
			_toolBars.Reset();
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PreviewToolBars ToolBars
		{
			get { return _toolBars; }
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public class PreviewToolBars
		{
			private C1PrintPreviewControl _owner;
			private FileToolBar _file;
			private PageToolBar _page;
			private NavigationToolBar _navigation;
			private ZoomToolBar _zoom;
			private TextToolBar _text;
			private SearchToolBar _search;

			#region Operations
			internal PreviewToolBars(C1PrintPreviewControl owner)
			{
				_owner = owner;
				_file = new FileToolBar(this, _owner.fileStrip);
				_page = new PageToolBar(this, _owner.pageStrip);
				_navigation = new NavigationToolBar(this, _owner.navigationStrip);
				_zoom = new ZoomToolBar(this, _owner.zoomStrip);
				_text = new TextToolBar(this, _owner.textStrip);
				_search = new SearchToolBar(this, _owner.searchStrip);
			}
			internal bool ShouldSerialize()
			{
				return (ShouldSerializeFile()
					   || ShouldSerializePage()
					   || ShouldSerializeNavigation()
					   || ShouldSerializeZoom()
					   || ShouldSerializeText()
					   || ShouldSerializeSearch());
			}
			internal void Reset()
			{
				ResetFile();
				ResetPage();
				ResetNavigation();
				ResetZoom();
				ResetText();
				ResetSearch();
			}


			#region ** subobjects support
			protected bool ShouldSerializeFile()
			{
				return _file.ShouldSerialize();
			}
			protected void ResetFile()
			{
				_file.Reset();
			}

			protected bool ShouldSerializePage()
			{
				return _page.ShouldSerialize();
			}
			protected void ResetPage()
			{
				_page.Reset();
			}

			protected bool ShouldSerializeNavigation()
			{
				return _navigation.ShouldSerialize();
			}
			protected void ResetNavigation()
			{
				_navigation.Reset();
			}

			protected bool ShouldSerializeZoom()
			{
				return _zoom.ShouldSerialize();
			}
			protected void ResetZoom()
			{
				_zoom.Reset();
			}

			protected bool ShouldSerializeText()
			{
				return _text.ShouldSerialize();
			}
			protected void ResetText()
			{
				_text.Reset();
			}

			protected bool ShouldSerializeSearch()
			{
				return _search.ShouldSerialize();
			}
			protected void ResetSearch()
			{
				_search.Reset();
			}
			#endregion


			internal IDesignerHost DesignerHost
			{
				get
				{
					if (_owner != null)
						return _owner.DesignerHost;
					return null;
				}
			}
			#endregion

			[Browsable(false)]
			public C1PrintPreviewControl Owner
			{
				get { return _owner; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public FileToolBar File
			{
				get { return _file; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public PageToolBar Page
			{
				get { return _page; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public NavigationToolBar Navigation
			{
				get { return _navigation; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public ZoomToolBar Zoom
			{
				get { return _zoom; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public TextToolBar Text
			{
				get { return _text; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public SearchToolBar Search
			{
				get { return _search; }
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		[System.ComponentModel.TypeConverter(typeof(C1.Win.FenleVel.C1PrintPreviewControl.PreviewToolBar.TypeConverter))]
		public abstract class PreviewToolBar
		{
			private C1PrintPreviewControl.PreviewToolBars _owner;
			private System.Windows.Forms.ToolStrip _toolStrip;
			private ObjectState _toolStripState;
			private ToolStripItemInfoCollection _toolStripItems;

			#region Operations
			internal PreviewToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
			{
				this._owner = owner;
				this._toolStrip = toolStrip;
				_toolStripState = ObjectState.Create(_toolStrip, null);
				_toolStripItems = new ToolStripItemInfoCollection();
				foreach (System.Windows.Forms.ToolStripItem tsi in _toolStrip.Items)
				{
					if (! (tsi is System.Windows.Forms.ToolStripSeparator))
					{
						_toolStripItems.Add(new ToolStripItemInfo(
							this, tsi, GetToolStripItemPropertyName(tsi)));
						System.Windows.Forms.ToolStripSplitButton tssb = tsi as System.Windows.Forms.ToolStripSplitButton;
						if (tssb != null)
							foreach (System.Windows.Forms.ToolStripItem tsi1 in tssb.DropDownItems)
								_toolStripItems.Add(new ToolStripItemInfo(
									this, tsi1, GetToolStripItemPropertyName(tsi1)));
					}
				}
				#region ** update default visibility in property holders
				foreach (ToolStripItemInfo tsii in _toolStripItems)
				{
					foreach (ObjectState.PropValueBase pv in tsii.State.PropValues)
					{
						if (pv.Info.Name == "Visible")
							pv.Value = (PreviewControl.AvailablePreviewActions & tsii.PreviewAction) != 0;
					}
				}
				#endregion
			}

			#region ** serialization support
			protected internal bool ShouldSerialize()
			{
				if (ShouldSerializeToolStrip())
					return true;
				foreach (ToolStripItemInfo tsii in _toolStripItems)
				{
					if (! tsii.State.IsEqual())
						return true;
				}
				return false;
			}
			protected internal void Reset()
			{
				ResetToolStrip();
				foreach (ToolStripItemInfo tsii in _toolStripItems)
				{
					tsii.State.Reset(this.DesignerHost);
				}
			}
			protected virtual bool ShouldSerializeToolStrip()
			{
				return ! _toolStripState.IsEqual();
			}
			protected virtual void ResetToolStrip()
			{
				_toolStripState.Reset(this.DesignerHost);
			}
			protected virtual string GetToolStripItemPropertyName(System.Windows.Forms.ToolStripItem toolStripItem)
			{
				foreach (PropertyInfo pi in this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					if (pi.CanRead)
					{
						ParameterInfo[] ar = pi.GetIndexParameters();
						if (ar == null || ar.Length == 0)
						{
							if (pi.GetValue(this, null) == (object)toolStripItem)
								return pi.Name;
						}
					}
				}
				throw new WinPreviewException(Strings.PrintPreviewControl.UnknownToolStripItem);
			}
			#endregion

			internal IDesignerHost DesignerHost
			{
				get
				{
					if (Owner != null)
						return Owner.DesignerHost;
					return null;
				}
			}

			internal ToolStripItemInfoCollection ToolStripItems
			{
				get { return _toolStripItems; }
			}
			#endregion

			#region effective properties
			[Browsable(false)]
			public PreviewToolBars Owner
			{
				get { return _owner; }
			}
			[Browsable(false)]
			public C1PrintPreviewControl PreviewControl
			{
				get { return _owner.Owner; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStrip ToolStrip
			{
				get { return _toolStrip; }
			}
			[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public bool Visible
			{
				get
				{
					return (Owner.Owner.AvailablePreviewActions & PreviewAction) != 0;
				}
				set
				{
					if (value)
						Owner.Owner.AvailablePreviewActions |= PreviewAction;
					else
						Owner.Owner.AvailablePreviewActions &= ~PreviewAction;
				}
			}
			public abstract C1.Win.FenleVel.FenleVelActionFlags PreviewAction { get; }
			#endregion

			#region helper
			internal class ToolStripItemInfo
			{
				public C1PrintPreviewControl.PreviewToolBar ToolBar;
				public System.Windows.Forms.ToolStripItem Item;
				public string PropertyName;
				public ObjectState State;
				public ToolStripItemInfo(
					C1PrintPreviewControl.PreviewToolBar toolBar,
					System.Windows.Forms.ToolStripItem item,
					string propertyName)
				{
					ToolBar = toolBar;
					Item = item;
					PropertyName = propertyName;
					State = C1PrintPreviewControl.ObjectState.Create(
						item, this);
				}
				/// <summary>
				/// PreviewAction flags
				/// </summary>
				public FenleVelActionFlags PreviewAction
				{
					get
					{
						return FenleVelAction.ActionFlags(
							FenleVelAction.ActionFromTag(
							Item.Tag as string));
					}
				}
				/// <summary>
				/// PreviewAction
				/// </summary>
				public FenleVelActionEnum Action
				{
					get
					{
						return FenleVelAction.ActionFromTag(
							Item.Tag as string
							);
					}
				}
			}

			internal class ToolStripItemInfoCollection : System.Collections.CollectionBase
			{
				public int Add(ToolStripItemInfo tsii)
				{
					return InnerList.Add(tsii);
				}
				public ToolStripItemInfo this[int index]
				{
					get { return (ToolStripItemInfo)InnerList[index]; }
				}
				public ToolStripItemInfo this[System.Windows.Forms.ToolStripItem tsi]
				{
					get
					{
						foreach (ToolStripItemInfo tsii in this)
						{
							if (tsii.Item == tsi)
								return tsii;
						}
						return null;
					}
				}
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public class TypeConverter : System.ComponentModel.TypeConverter
			{
				#region TypeConverter overrides

				public override bool GetPropertiesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
				{
					PreviewToolBar pbar = (PreviewToolBar)value;
					PropertyDescriptor[] props = new PropertyDescriptor[2 + pbar._toolStripItems.Count];
					props[0] = new ToolStripProperty(pbar);
					props[1] = new ToolBarVisibleProperty(pbar);
					for (int i = 0; i < pbar._toolStripItems.Count; i++)
						props[i + 2] = new ToolStripItemProperty(pbar, pbar._toolStripItems[i]);
					return new PropertyDescriptorCollection(props);
				}
				#endregion

				#region Nested types
				private class ToolBarVisibleProperty : PropertyDescriptor
				{
					private PreviewToolBar _owner;
					public ToolBarVisibleProperty(PreviewToolBar owner)
						: base("Visible", new Attribute[] { new BrowsableAttribute(true) })
					{
						_owner = owner;
					}

					#region PropertyDescriptor override
					public override bool CanResetValue(object component)
					{
						return ShouldSerializeValue(component);
					}

					public override Type ComponentType
					{
						get { return this._owner.GetType(); }
					}

					public override object GetValue(object component)
					{
						return _owner.Visible;
					}

					public override bool IsReadOnly
					{
						get { return false; }
					}

					public override Type PropertyType
					{
						get { return typeof(bool); }
					}

					public override void ResetValue(object component)
					{
						_owner.Visible = true;
					}

					public override void SetValue(object component, object value)
					{
						_owner.Visible = (bool)value;
					}

					public override bool ShouldSerializeValue(object component)
					{
						return (!_owner.Visible);
					}
					#endregion

					public override string Description
					{
						get { return Strings.PrintPreviewControl.DescriptionToolbarVisible; }
					}

					public override bool DesignTimeOnly
					{
						get { return true; }
					}
				}

				[EditorBrowsable(EditorBrowsableState.Never)]
				public class ToolStripPropTypeConverter : System.ComponentModel.TypeConverter
				{
					public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
					{
						if (destinationType == typeof(string))
							return value.GetType().Name;
						return base.ConvertTo (context, culture, value, destinationType);
					}

					public override bool GetPropertiesSupported(ITypeDescriptorContext context)
					{
						return true;
					}

					public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
					{
						PropertyDescriptorCollection baseProps =
							TypeDescriptor.GetProperties(value, attributes);
						C1PrintPreviewControl.ObjectState state = 
							(((C1PrintPreviewControl.PreviewToolBar)context.Instance)._toolStripState);
						System.Collections.ArrayList list = new System.Collections.ArrayList();
						foreach (PropertyDescriptor pd in baseProps)
						{
							if (state == null || state.StoreProperty(pd.Name))
								list.Add(pd);
						}
						return new PropertyDescriptorCollection(
							(PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
					}
				}

				[EditorBrowsable(EditorBrowsableState.Never)]
				public class ToolStripItemPropTypeConverter : System.ComponentModel.TypeConverter
				{
					#region Visible property
					private class ToolStripItemVisibleProperty : PropertyDescriptor
					{
						private ToolStripItemInfo _toolStripItemInfo;
						public ToolStripItemVisibleProperty(ToolStripItemInfo toolStripItemInfo)
							: base("Visible", new Attribute[] { new BrowsableAttribute(true) })
						{
							_toolStripItemInfo = toolStripItemInfo;
						}

						#region PropertyDescriptor override
						public override bool CanResetValue(object component)
						{
							return ShouldSerializeValue(component);
						}

						public override object GetValue(object component)
						{
							return ((_toolStripItemInfo.ToolBar.PreviewControl.AvailablePreviewActions & _toolStripItemInfo.PreviewAction) != 0);
						}

						public override bool IsReadOnly
						{
							get { return false; }
						}

						public override Type PropertyType
						{
							get { return typeof(bool); }
						}

						public override void ResetValue(object component)
						{
							_toolStripItemInfo.ToolBar.PreviewControl.AvailablePreviewActions |= _toolStripItemInfo.PreviewAction;
						}

						public override void SetValue(object component, object value)
						{
							if ((bool)value)
								_toolStripItemInfo.ToolBar.PreviewControl.AvailablePreviewActions |= _toolStripItemInfo.PreviewAction;
							else
								_toolStripItemInfo.ToolBar.PreviewControl.AvailablePreviewActions &= ~_toolStripItemInfo.PreviewAction;
						}

						public override bool ShouldSerializeValue(object component)
						{
							return
								(_toolStripItemInfo.ToolBar.PreviewControl.AvailablePreviewActions & _toolStripItemInfo.PreviewAction) == 0;
						}
						#endregion

						public override string Description
						{
							get { return Strings.PrintPreviewControl.DescriptionItemVisible; }
						}

						public override Type ComponentType
						{
							get { return _toolStripItemInfo.State.Obj.GetType(); }
						}

						public override bool DesignTimeOnly
						{
							get { return true; }
						}
					}
					#endregion

					public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
					{
						if (destinationType == typeof(string))
							return value.GetType().Name;
						return base.ConvertTo (context, culture, value, destinationType);
					}

					public override bool GetPropertiesSupported(ITypeDescriptorContext context)
					{
						return true;
					}

					public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
					{
						PropertyDescriptorCollection baseProps =
							TypeDescriptor.GetProperties(value, attributes);
						ToolStripItemInfo tii = ((C1PrintPreviewControl.PreviewToolBar)context.Instance).
							_toolStripItems[(System.Windows.Forms.ToolStripItem)value];
						System.Collections.ArrayList list = new System.Collections.ArrayList();
						foreach (PropertyDescriptor pd in baseProps)
						{
							if (pd.Name == "Visible")
								list.Add(new ToolStripItemVisibleProperty(tii));
							else if (tii.State.StoreProperty(pd.Name))
								list.Add(pd);
						}
						return new PropertyDescriptorCollection(
							(PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
					}
				}


				/// <summary>
				/// ToolStrip property of the toolbar
				/// (readonly)
				/// </summary>
				private class ToolStripProperty : PropertyDescriptor
				{
					private PreviewToolBar _owner;

					public ToolStripProperty(PreviewToolBar owner)
						: base("ToolStrip", new Attribute[] { new BrowsableAttribute(true), new TypeConverterAttribute(typeof(ToolStripPropTypeConverter)) })
					{
						_owner = owner;
					}

					#region PropertyDescriptor override
					public override bool CanResetValue(object component)
					{
						return (! _owner._toolStripState.IsEqual());
					}

					public override Type ComponentType
					{
						get { return _owner.GetType(); }
					}

					public override object GetValue(object component)
					{
						return _owner._toolStrip;
					}

					public override bool IsReadOnly
					{
						get { return true; }
					}

					public override Type PropertyType
					{
						get { return _owner._toolStrip.GetType(); }
					}

					public override void ResetValue(object component)
					{
						_owner._toolStripState.Reset(_owner.DesignerHost);
					}

					public override void SetValue(object component, object value)
					{
					}

					public override bool ShouldSerializeValue(object component)
					{
						return (! _owner._toolStripState.IsEqual());
					}
					#endregion

					public override bool DesignTimeOnly { get { return true; } }

				}
				/// <summary>
				/// Item property of the toolbar
				/// (readonly)
				/// </summary>
				private class ToolStripItemProperty : PropertyDescriptor
				{
					private ToolStripItemInfo _toolStripItemInfo;
					private PreviewToolBar _owner;
					public ToolStripItemProperty(PreviewToolBar owner, ToolStripItemInfo toolStripItemInfo)
						: base(toolStripItemInfo.PropertyName,
							new Attribute[] { new BrowsableAttribute(true), 
												new TypeConverterAttribute(typeof(ToolStripItemPropTypeConverter)) })
					{
						_owner = owner;
						_toolStripItemInfo = toolStripItemInfo;
					}

					#region PropertyDescriptor override
					public override bool CanResetValue(object component)
					{
						return (! _toolStripItemInfo.State.IsEqual());
					}

					public override Type ComponentType
					{
						get { return _owner.GetType(); }
					}

					public override object GetValue(object component)
					{
						return _toolStripItemInfo.Item;
					}

					public override bool IsReadOnly
					{
						get { return true; }
					}

					public override Type PropertyType
					{
						get { return _toolStripItemInfo.Item.GetType(); }
					}

					public override void ResetValue(object component)
					{
						_toolStripItemInfo.State.Reset(_owner.DesignerHost);
					}

					public override void SetValue(object component, object value)
					{
					}

					public override bool ShouldSerializeValue(object component)
					{
						return (! _toolStripItemInfo.State.IsEqual());
					}
					#endregion

					public override bool DesignTimeOnly { get { return true; } }
				}
				#endregion
			}
			#endregion
		}


		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class FileToolBar : PreviewToolBar
		{
			internal FileToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipFileOpen
			{
				get { return this.Open.ToolTipText; }
				set { this.Open.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipFileOpen()
			{
				return this.Open.ToolTipText != Strings.PreviewAction.ToolTipFileOpen
					&& String.IsNullOrEmpty(this.Open.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipFileSave
			{
				get { return this.Save.ToolTipText; }
				set { this.Save.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipFileSave()
			{
				return this.Save.ToolTipText != Strings.PreviewAction.ToolTipFileSave
					&& String.IsNullOrEmpty(this.Save.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipPageSetup
			{
				get { return this.PageSetup.ToolTipText; }
				set { this.PageSetup.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipPageSetup()
			{
				return this.PageSetup.ToolTipText != Strings.PreviewAction.ToolTipPageSetup
					&& String.IsNullOrEmpty(this.PageSetup.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipPrint
			{
				get { return this.Print.ToolTipText; }
				set { this.Print.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipPrint()
			{
				return this.Print.ToolTipText != Strings.PreviewAction.ToolTipPrint
					&& String.IsNullOrEmpty(this.Print.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipReflow
			{
				get { return this.Reflow.ToolTipText; }
				set { this.Reflow.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipReflow()
			{
				return this.Reflow.ToolTipText != Strings.PreviewAction.ToolTipReflow
					&& String.IsNullOrEmpty(this.Reflow.ToolTipText);
			}
			#endregion

			#region Designer/Serializer support
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeOpen()
			{
				return ! ToolStripItems[Open].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSave()
			{
				return ! ToolStripItems[Save].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializePageSetup()
			{
				return ! ToolStripItems[PageSetup].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializePrint()
			{
				return ! ToolStripItems[Print].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeReflow()
			{
				return ! ToolStripItems[Reflow].State.IsEqual();
			}
			#endregion

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.File; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripSplitButton Open
			{
				get { return PreviewControl.btnFileOpen; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Save
			{
				get { return PreviewControl.btnFileSave; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton PageSetup
			{
				get { return PreviewControl.btnPageSetup; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Print
			{
				get { return PreviewControl.btnPrint; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Reflow
			{
				get { return PreviewControl.btnReflow; }
			}
			#endregion
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class PageToolBar : PreviewToolBar
		{
			internal PageToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipViewSinglePage
			{
				get { return this.Single.ToolTipText; }
				set { this.Single.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipViewSinglePage()
			{
				return this.Single.ToolTipText != Strings.PreviewAction.ToolTipViewSinglePage
					&& String.IsNullOrEmpty(this.Single.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipViewContinuous
			{
				get { return this.Continuous.ToolTipText; }
				set { this.Continuous.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipViewContinuous()
			{
				return this.Continuous.ToolTipText != Strings.PreviewAction.ToolTipViewContinuous
					&& String.IsNullOrEmpty(this.Continuous.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipViewFacing
			{
				get { return this.Facing.ToolTipText; }
				set { this.Facing.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipViewFacing()
			{
				return this.Facing.ToolTipText != Strings.PreviewAction.ToolTipViewFacing
					&& String.IsNullOrEmpty(this.Facing.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipViewFacingContinuous
			{
				get { return this.FacingContinuous.ToolTipText; }
				set { this.FacingContinuous.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipViewFacingContinuous()
			{
				return this.FacingContinuous.ToolTipText != Strings.PreviewAction.ToolTipViewFacingContinuous
					&& String.IsNullOrEmpty(this.FacingContinuous.ToolTipText);
			}
			#endregion

			#region Designer/Serializer support
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSingle()
			{
				return ! ToolStripItems[Single].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeContinuous()
			{
				return ! ToolStripItems[Continuous].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeFacing()
			{
				return ! ToolStripItems[Facing].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeFacingContinuous()
			{
				return ! ToolStripItems[FacingContinuous].State.IsEqual();
			}
			#endregion

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.PageView; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Single
			{
				get { return PreviewControl.btnPageSingle; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Continuous
			{
				get { return PreviewControl.btnPageContinuous; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Facing
			{
				get { return PreviewControl.btnPageFacing; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton FacingContinuous
			{
				get { return PreviewControl.btnPageFacingContinuous; }
			}
			#endregion
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class NavigationToolBar : PreviewToolBar
		{
			internal NavigationToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipGoToFirstPage
			{
				get { return this.GoFirst.ToolTipText; }
				set { this.GoFirst.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipGoToFirstPage()
			{
				return this.GoFirst.ToolTipText != Strings.PreviewAction.ToolTipGoToFirstPage
					&& String.IsNullOrEmpty(this.GoFirst.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipGoToPrevPage
			{
				get { return this.GoPrev.ToolTipText; }
				set { this.GoPrev.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipGoToPrevPage()
			{
				return this.GoPrev.ToolTipText != Strings.PreviewAction.ToolTipGoToPrevPage
					&& String.IsNullOrEmpty(this.GoPrev.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipPageNo
			{
				get { return this.PageNo.ToolTipText; }
				set { this.PageNo.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipPageNo()
			{
				return this.PageNo.ToolTipText != Strings.PreviewAction.ToolTipPageNo
					&& String.IsNullOrEmpty(this.PageNo.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipGoToNextPage
			{
				get { return this.GoNext.ToolTipText; }
				set { this.GoNext.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipGoToNextPage()
			{
				return this.GoNext.ToolTipText != Strings.PreviewAction.ToolTipGoToNextPage
					&& String.IsNullOrEmpty(this.GoNext.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipGoToLastPage
			{
				get { return this.GoLast.ToolTipText; }
				set { this.GoLast.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipGoToLastPage()
			{
				return this.GoLast.ToolTipText != Strings.PreviewAction.ToolTipGotoLastPage
					&& String.IsNullOrEmpty(this.GoLast.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipHistoryPrev
			{
				get { return this.HistoryPrev.ToolTipText; }
				set { this.HistoryPrev.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipHistoryPrev()
			{
				return this.HistoryPrev.ToolTipText != Strings.PreviewAction.ToolTipHistoryPrev
					&& String.IsNullOrEmpty(this.HistoryPrev.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipHistoryNext
			{
				get { return this.HistoryNext.ToolTipText; }
				set { this.HistoryNext.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipHistoryNext()
			{
				return this.HistoryNext.ToolTipText != Strings.PreviewAction.ToolTipHistoryNext
					&& String.IsNullOrEmpty(this.HistoryNext.ToolTipText);
			}
			#endregion

			#region Designer/Serializer support
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeGoFirst()
			{
				return ! ToolStripItems[GoFirst].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeGoPrev()
			{
				return ! ToolStripItems[GoPrev].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeLblPage()
			{
				return ! ToolStripItems[LblPage].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializePageNo()
			{
				return ! ToolStripItems[PageNo].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeLblOfPages()
			{
				return ! ToolStripItems[LblOfPages].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeGoNext()
			{
				return ! ToolStripItems[GoNext].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeGoLast()
			{
				return ! ToolStripItems[GoLast].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeHistoryPrev()
			{
				return ! ToolStripItems[HistoryPrev].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeHistoryNext()
			{
				return ! ToolStripItems[HistoryNext].State.IsEqual();
			}
			#endregion

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.Navigation; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton GoFirst
			{
				get { return PreviewControl.btnGoFirst; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton GoPrev
			{
				get { return PreviewControl.btnGoPrev; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripLabel LblPage
			{
				get { return PreviewControl.lblPage; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripTextBox PageNo
			{
				get { return PreviewControl.txtPageNo; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripLabel LblOfPages
			{
				get { return PreviewControl.lblOfPages; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton GoNext
			{
				get { return PreviewControl.btnGoNext; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton GoLast
			{
				get { return PreviewControl.btnGoLast; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripSplitButton HistoryPrev
			{
				get { return PreviewControl.btnHistoryPrev; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripSplitButton HistoryNext
			{
				get { return PreviewControl.btnHistoryNext; }
			}
			#endregion
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class ZoomToolBar : PreviewToolBar
		{
			internal ZoomToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipZoomTool
			{
				get { return this.ZoomTool.ToolTipText; }
				set { this.ZoomTool.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipZoomTool()
			{
				return this.ZoomTool.ToolTipText != Strings.PreviewAction.ToolTipToolZoomIn
					&& String.IsNullOrEmpty(this.ZoomTool.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipZoomIn
			{
				get { return this.ZoomIn.ToolTipText; }
				set { this.ZoomIn.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipZoomIn()
			{
				return this.ZoomIn.ToolTipText != Strings.PreviewAction.ToolTipZoomIn
					&& String.IsNullOrEmpty(this.ZoomIn.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipZoomOut
			{
				get { return this.ZoomOut.ToolTipText; }
				set { this.ZoomOut.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipZoomOut()
			{
				return this.ZoomOut.ToolTipText != Strings.PreviewAction.ToolTipZoomOut
					&& String.IsNullOrEmpty(this.ZoomOut.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipToolZoomIn
			{
				get { return this.ZoomInTool.ToolTipText; }
				set { this.ZoomInTool.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipToolZoomIn()
			{
				return this.ZoomInTool.ToolTipText != Strings.PreviewAction.ToolTipToolZoomIn
					&& String.IsNullOrEmpty(this.ZoomInTool.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipToolZoomOut
			{
				get { return this.ZoomOutTool.ToolTipText; }
				set { this.ZoomOutTool.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipToolZoomOut()
			{
				return this.ZoomOutTool.ToolTipText != Strings.PreviewAction.ToolTipToolZoomOut
					&& String.IsNullOrEmpty(this.ZoomOutTool.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipZoomFactor
			{
				get { return this.ZoomFactor.ToolTipText; }
				set { this.ZoomFactor.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipZoomFactor()
			{
				return this.ZoomFactor.ToolTipText != Strings.PreviewAction.ToolTipZoomFactor
					&& String.IsNullOrEmpty(this.ZoomFactor.ToolTipText);
			}
			#endregion

			#region Designer/Serializer support
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomTool()
			{
				return ! ToolStripItems[ZoomTool].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomInTool()
			{
				return ! ToolStripItems[ZoomInTool].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomOutTool()
			{
				return ! ToolStripItems[ZoomOutTool].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomOut()
			{
				return ! ToolStripItems[ZoomOut].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomFactor()
			{
				return ! ToolStripItems[ZoomFactor].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeDropZoomFactor()
			{
				return ! ToolStripItems[DropZoomFactor].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeZoomIn()
			{
				return ! ToolStripItems[ZoomIn].State.IsEqual();
			}
			#endregion

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.Zoom; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripSplitButton ZoomTool
			{
				get { return PreviewControl.btnZoomTool; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripMenuItem ZoomInTool
			{
				get { return PreviewControl.itemZoomInTool; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripMenuItem ZoomOutTool
			{
				get { return PreviewControl.itemZoomOutTool; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton ZoomOut
			{
				get { return PreviewControl.btnZoomOut; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripTextBox ZoomFactor
			{
				get { return PreviewControl.txtZoomFactor; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripDropDownButton DropZoomFactor
			{
				get { return PreviewControl.dropZoomFactor; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton ZoomIn
			{
				get { return PreviewControl.btnZoomIn; }
			}
			#endregion
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class TextToolBar : PreviewToolBar
		{
			internal TextToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipToolHand
			{
				get { return this.Hand.ToolTipText; }
				set { this.Hand.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipToolHand()
			{
				return this.Hand.ToolTipText != Strings.PreviewAction.ToolTipToolHand
					&& String.IsNullOrEmpty(this.Hand.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipToolTextSelect
			{
				get { return this.SelectText.ToolTipText; }
				set { this.SelectText.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipToolTextSelect()
			{
				return this.SelectText.ToolTipText != Strings.PreviewAction.ToolTipToolTextSelect
					&& String.IsNullOrEmpty(this.SelectText.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipFind
			{
				get { return this.Find.ToolTipText; }
				set { this.Find.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipFind()
			{
				return this.Find.ToolTipText != Strings.PreviewAction.ToolTipFind
					&& String.IsNullOrEmpty(this.Find.ToolTipText);
			}
			#endregion

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeHand()
			{
				return ! ToolStripItems[Hand].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSelectText()
			{
				return ! ToolStripItems[SelectText].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeFind()
			{
				return ! ToolStripItems[Find].State.IsEqual();
			}

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.Text; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Hand
			{
				get { return PreviewControl.btnHandTool; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton SelectText
			{
				get { return PreviewControl.btnSelectTextTool; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton Find
			{
				get { return PreviewControl.btnFind; }
			}
			#endregion
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		public class SearchToolBar : PreviewToolBar
		{
			internal SearchToolBar(PreviewToolBars owner, System.Windows.Forms.ToolStrip toolStrip)
				: base(owner, toolStrip)
			{
			}

			#region Tools ToolTipText short names
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipSearchNext
			{
				get { return this.SearchNext.ToolTipText; }
				set { this.SearchNext.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipSearchNext()
			{
				return this.SearchNext.ToolTipText != Strings.PreviewAction.ToolTipSearchNext
					&& String.IsNullOrEmpty(this.SearchNext.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipSearchPrevious
			{
				get { return this.SearchPrevious.ToolTipText; }
				set { this.SearchPrevious.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipSearchPrevious()
			{
				return this.SearchPrevious.ToolTipText != Strings.PreviewAction.ToolTipSearchPrevious
					&& String.IsNullOrEmpty(this.SearchPrevious.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipMatchCase
			{
				get { return this.MatchCase.ToolTipText; }
				set { this.MatchCase.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipMatchCase()
			{
				return this.MatchCase.ToolTipText != Strings.PreviewAction.ToolTipMatchCase
					&& String.IsNullOrEmpty(this.MatchCase.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipMatchWholeWord
			{
				get { return this.MatchWholeWord.ToolTipText; }
				set { this.MatchWholeWord.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipMatchWholeWord()
			{
				return this.MatchWholeWord.ToolTipText != Strings.PreviewAction.ToolTipMatchWholeWord
					&& String.IsNullOrEmpty(this.MatchWholeWord.ToolTipText);
			}
			[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string ToolTipCloseSearch
			{
				get { return this.CloseSearch.ToolTipText; }
				set { this.CloseSearch.ToolTipText = value; }
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected bool ShouldSerializeToolTipCloseSearch()
			{
				return this.CloseSearch.ToolTipText != Strings.PreviewAction.ToolTipCloseSearch
					&& String.IsNullOrEmpty(this.CloseSearch.ToolTipText);
			}
			#endregion

			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSearchLabel()
			{
				return ! ToolStripItems[SearchLabel].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSearchText()
			{
				return ! ToolStripItems[SearchText].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSearchNext()
			{
				return ! ToolStripItems[SearchNext].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeSearchPrevious()
			{
				return ! ToolStripItems[SearchPrevious].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeMatchCase()
			{
				return ! ToolStripItems[MatchCase].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeMatchWholeWord()
			{
				return ! ToolStripItems[MatchWholeWord].State.IsEqual();
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected virtual bool ShouldSerializeCloseSearch()
			{
				return ! ToolStripItems[CloseSearch].State.IsEqual();
			}

			public override FenleVelActionFlags PreviewAction
			{
				get { return FenleVelActionFlags.Search; }
			}

			#region Tools
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripLabel SearchLabel
			{
				get { return PreviewControl.lblSearch; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripTextBox SearchText
			{
				get { return PreviewControl.txtSearchText; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton SearchNext
			{
				get { return PreviewControl.btnSearchNext; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton SearchPrevious
			{
				get { return PreviewControl.btnSearchPrevious; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton MatchCase
			{
				get { return PreviewControl.btnMatchCase; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton MatchWholeWord
			{
				get { return PreviewControl.btnMatchWholeWord; }
			}
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public System.Windows.Forms.ToolStripButton CloseSearch
			{
				get { return PreviewControl.btnCloseSearch; }
			}
			#endregion
		}
		#endregion

		internal class NoScaleTabControl : TabControl
		{
			protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
			{
				if (specified == BoundsSpecified.All)
					base.ScaleControl (factor, specified);
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ObjectState
		{
			private object _obj;
			private System.Collections.ArrayList _propValues;

			public ObjectState(object obj)
			{
				_obj = obj;
				_propValues = new System.Collections.ArrayList();
				Init();
			}
			protected internal virtual bool StoreProperty(string propName)
			{
				return true;
			}
			protected virtual void Init()
			{
				foreach (System.Reflection.PropertyInfo pi in _obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					if (! StoreProperty(pi.Name))
						continue;
					PropValueBase propValue = PropValueBase.Create(pi, this);
					if (propValue != null)
						_propValues.Add(propValue);
				}
			}

			protected bool IsPropValuesEqual()
			{
				foreach (PropValueBase pv in _propValues)
				{
					if (! pv.IsEqual())
						return false;
				}
				return true;
			}
			protected void ResetPropValues(IDesignerHost designerHost)
			{
				foreach (PropValueBase pv in _propValues)
				{
					pv.Reset(designerHost);
				}
			}

			internal abstract class PropValueBase
			{
				public System.Reflection.PropertyInfo Info;
				public object Value;
				public ObjectState Owner;

				public PropValueBase(ObjectState owner, PropertyInfo info, object value)
				{
					Owner = owner;
					Info = info;
					Value = value;
					Init();
				}
				protected virtual void Init() { }

				public object OwnerObj
				{
					get { return Owner.Obj; }
				}


				public abstract bool IsEqual();
				public abstract void Reset(IDesignerHost designerHost);

				public static bool IsObjectsEqual(object o1, object o2)
				{
					if (o1 != null && o2 == null)
						return false;
					if (o1 == null && o2 != null)
						return false;
					if (o1 == null)
						return true;
					return o1.Equals(o2);
				}

				public static PropValueBase Create(PropertyInfo propertyInfo, ObjectState owner)
				{
					if (! propertyInfo.CanRead)
						return null;
					ParameterInfo[] ar = propertyInfo.GetIndexParameters();
					if (ar != null && ar.Length > 0)
						return null;
					bool bit = true;
					// peek attributes
					DesignerSerializationVisibility dsv = DesignerSerializationVisibility.Visible;
					foreach (Attribute a in propertyInfo.GetCustomAttributes(true))
					{
						DesignerSerializationVisibilityAttribute da = a as DesignerSerializationVisibilityAttribute;
						if (da != null)
							dsv = da.Visibility;
						BrowsableAttribute ba = a as BrowsableAttribute;
						if (ba != null)
							bit = ba.Browsable;
					}
					if (! bit)
						return null;
					if (! propertyInfo.CanWrite && dsv != DesignerSerializationVisibility.Content)
						return null;

					// simple case first
					object v = propertyInfo.GetValue(owner.Obj, null);
					if (propertyInfo.CanRead && propertyInfo.CanWrite)
					{
						if (v is System.Drawing.Image)
							return new ImagePropValue(owner, propertyInfo, v);
						else
							return new SimplePropValue(owner, propertyInfo, v);
					}
					else if (v is System.Collections.IEnumerable)
						return new EnumerablePropValue(owner, propertyInfo, v);
					else if (dsv == DesignerSerializationVisibility.Content)
						return new ContentPropValue(owner, propertyInfo, v);
					else
						return null;
				}
			}
			private class SimplePropValue : PropValueBase
			{
				public SimplePropValue(ObjectState owner, PropertyInfo info, object value)
					: base(owner, info, value)
				{
				}
				public override bool IsEqual()
				{
					return
						PropValueBase.IsObjectsEqual(
						Info.GetValue(OwnerObj, null), Value);
				}
				public override void Reset(System.ComponentModel.Design.IDesignerHost designerHost)
				{
					Info.SetValue(OwnerObj, Value, null);
				}
			}
			private class ContentPropValue : PropValueBase
			{
				public ObjectState Properties;
				public ContentPropValue(ObjectState owner, PropertyInfo info, object value)
					: base(owner, info, value)
				{
				}
				protected override void Init()
				{
					Properties = new ObjectState(Value);
				}
				public override bool IsEqual()
				{
					return Properties.IsEqual();
				}
				public override void Reset(System.ComponentModel.Design.IDesignerHost designerHost)
				{
					Properties.Reset(designerHost);
				}
			}
			private class EnumerablePropValue : PropValueBase
			{
				public System.Collections.ArrayList Items;
				public EnumerablePropValue(ObjectState owner, PropertyInfo info, object value)
					: base(owner, info, value)
				{
				}
				protected override void Init()
				{
					Items = new System.Collections.ArrayList();
					foreach (object o in (System.Collections.IEnumerable)Value)
					{
						Items.Add(o);
					}
				}
				public override bool IsEqual()
				{
					int i = 0;
					foreach (object o in (System.Collections.IEnumerable)Value)
					{
						i++;
					}
					if (i != Items.Count)
						return false;
					i = 0;
					foreach (object o in (System.Collections.IEnumerable)Value)
					{
						if (o != Items[i])
							return false;
						i++;
					}
					return true;
				}

				public override void Reset(System.ComponentModel.Design.IDesignerHost designerHost)
				{
					System.Collections.IList coll = Value as System.Collections.IList;
					if (coll == null)
						return;
					// remove extra items
					System.Collections.ArrayList extra = new System.Collections.ArrayList();
					foreach (object o in coll)
					{
						if (! Items.Contains(o))
							extra.Add(o);
					}
					foreach (object o in extra)
					{
						coll.Remove(o);
						IComponent comp = o as IComponent;
						if (designerHost != null && comp != null)
							designerHost.DestroyComponent(comp);
					}
					// replace values
					coll.Clear();
					for (int i = 0; i < Items.Count; i++)
						coll.Add(Items[i]);
				}
			}
			private class ImagePropValue : PropValueBase
			{
				public ImagePropValue(ObjectState owner, PropertyInfo info, object value)
					: base(owner, info, value)
				{
				}
				public override bool IsEqual()
				{
					object v = Info.GetValue(OwnerObj, null);
					if (v == null && Value == null)
						return true;
					if (v == null && Value != null)
						return false;
					if (v != null && Value == null)
						return false;
					ToolStripItem tsi = OwnerObj as ToolStripItem;
					if (tsi == null)
						return C1.FenleVel.GraphicsUtils.IsImagesContentEqual(
							(Image)v, (Image)Value, true);
					else
						return C1.FenleVel.GraphicsUtils.IsImageEqualToolStripItemImage(
							(Image)Value, tsi);
				}
				public override void Reset(System.ComponentModel.Design.IDesignerHost designerHost)
				{
					Info.SetValue(OwnerObj, Value, null);
				}
			}

			public static ObjectState Create(object obj, C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
			{
				if (obj is System.Windows.Forms.ToolStrip)
					return new ToolStripState(obj);
				else if (obj is System.Windows.Forms.ToolStripMenuItem)
					return new ToolStripMenuItemState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripLabel)
					return new ToolStripLabelState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripTextBox)
					return new ToolStripTextBoxState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripDropDownButton)
					return new ToolStripDropDownButtonState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripSplitButton)
					return new ToolStripSplitButtonState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripButton)
					return new ToolStripButtonState(obj, itemInfo);
				else if (obj is System.Windows.Forms.ToolStripItem)
					return new ToolStripItemState(obj, itemInfo);
				return new ObjectState(obj);
			}

			public object Obj
			{
				get { return _obj; }
			}

			public System.Collections.ArrayList PropValues
			{
				get { return _propValues; }
			}

			public virtual bool IsEqual()
			{
				return this.IsPropValuesEqual();
			}

			public void Reset(IDesignerHost designerHost)
			{
				ResetPropValues(designerHost);
			}


			public bool IsPropertyEqual(string propName)
			{
				foreach (PropValueBase pv in _propValues)
				{
					if (pv.Info.Name == propName)
						return pv.IsEqual();
				}
				return false;
			}
			public void ResetProperty(IDesignerHost designerHost, string propName)
			{
				foreach (PropValueBase pv in _propValues)
				{
					if (pv.Info.Name == propName)
					{
						pv.Reset(designerHost);
						return;
					}
				}
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripState : ObjectState
		{
			public ToolStripState(object obj)
				: base(obj)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				// restrict to child items
				return propName == "Items";
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripItemState : ObjectState
		{
			private C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo _itemInfo;
			public ToolStripItemState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj)
			{
				_itemInfo = itemInfo;
			}
			protected internal override bool StoreProperty(string propName)
			{
				return propName != "Enabled"
					&& propName != "CheckState"
					&& propName != "Size"
					&& propName != "Margin"
					&& propName != "Tag"
					&& propName != "Visible";
			}
			public override bool IsEqual()
			{
				if ((_itemInfo.ToolBar.PreviewControl.AvailablePreviewActions
					& _itemInfo.PreviewAction) == 0)
					return false;
				return base.IsEqual();
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripMenuItemState : ToolStripItemState
		{
			public ToolStripMenuItemState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				return base.StoreProperty(propName)
					&& propName != "DropDownItems";
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripButtonState : ToolStripItemState
		{
			public ToolStripButtonState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				return base.StoreProperty(propName)
					&& propName != "CheckState"
					&& propName != "Checked";
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripSplitButtonState : ToolStripItemState
		{
			public ToolStripSplitButtonState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				return base.StoreProperty(propName)
					&& propName != "DropDownItems";
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripDropDownButtonState : ToolStripItemState
		{
			public ToolStripDropDownButtonState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				return base.StoreProperty(propName)
					&& propName != "DropDownItems";
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripLabelState : ToolStripItemState
		{
			public ToolStripLabelState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
		}

		#region Obfuscate Attributes
		[System.Reflection.Obfuscation(Exclude = true
#if !CLR2
									   , ApplyToMembers = true
#endif
		)]
		[SmartAssembly.Attributes.DoNotObfuscateType]
		#endregion
		internal class ToolStripTextBoxState : ToolStripItemState
		{
			public ToolStripTextBoxState(object obj,
				C1PrintPreviewControl.PreviewToolBar.ToolStripItemInfo itemInfo)
				: base(obj, itemInfo)
			{
			}
			protected internal override bool StoreProperty(string propName)
			{
				return base.StoreProperty(propName)
					&& propName != "Text"
					&& propName != "Lines";
			}
		}
	}
	#endregion
}
