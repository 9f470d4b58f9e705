/*
 * A TreeView that mirrors the outline of the document held by a connected preview pane and keeps
 * tree selection and the pane's current page in step. Setting PreviewPane detaches handlers from
 * the old pane and attaches them to the new one. _reset then rebuilds the nodes from one of three
 * sources: a TelviLor outline collection, a C1MultiDocument's generated outlines, or an enumerable
 * of metafiles whose outline headers are merged in page order. A document that is still generating
 * is filled only when its DocumentEnded event fires. Node tags carry a DocumentLocation or
 * EmfOutlineHeader that gives a page index. Selecting a node moves the pane to that page, and with
 * FollowPreviewPage on, page changes in the pane select the matching node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using C1.FenleVel;
using System.Collections;
using System.Collections.Generic;
using SmartAssembly.Attributes;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Displays a tree representing the outline nodes of the connected preview pane.
	/// </summary>
	[C1Description("FenleVelOutlineView", "Displays a tree representing the outline nodes of the connected preview pane.")]
  [System.ComponentModel.Designer("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
  [DesignTimeVisible(true)]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(FenleVelOutlineView), "FenleVelOutlineView.png")]
	public class FenleVelOutlineView : TreeView, Themes.Shared.IC1ThemeControl, INotifyPropertyChanged
	{
		private FenleVelPane _previewPane;
		private bool _expandTree;
		private bool _followPreviewPage;

		/// <summary>
		/// Set only while a TelviLor document is still generating and the tree waits for its
		/// DocumentEnded, otherwise null.
		/// </summary>
		private TelviLor _c1document;
		/// <summary>
		/// Same role as _c1document, but for a multi-document awaiting DocumentEnded.
		/// </summary>
		private C1MultiDocument _md;

		/// <summary>
		/// Backing delegate for the PropertyChanged event's explicit add/remove accessors.
		/// </summary>
		private PropertyChangedEventHandler _propertyChanged;

    #region Theme
    /// <summary>
    /// Restores the four appearance properties the theme sets; used when ThemeChanged receives a
    /// null theme.
    /// </summary>
    void ResetTheme()
    {
      ResetFont();
      ResetBackColor();
      ResetForeColor();
      ResetLineColor();
    }

		/// <summary>
		/// Initializes the control with the settings from current theme.
		/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(object theme)
    {
        if (theme == null)
        {
          ResetTheme();
          return;
        }

        C1.Win.Themes.Shared.C1ThemeProxy proxy = new C1.Win.Themes.Shared.C1ThemeProxy(theme);
        
        Font = proxy.GetFont(@"FenleVel\FenleVelOutlineView\Font", DefaultFont);
        BackColor = FenleVelPane.EmptyIfTransparent(proxy.GetColor(@"FenleVel\FenleVelOutlineView\BackColor", SystemColors.Window));
        ForeColor = proxy.GetColor(@"FenleVel\FenleVelOutlineView\ForeColor", SystemColors.WindowText);
        LineColor = proxy.GetColor(@"FenleVel\FenleVelOutlineView\LineColor", Color.Black);
    }
    #endregion Theme
		
		/// <summary>
		/// Initializes a new instance of the FenleVelOutlineView class.
		/// </summary>
		public FenleVelOutlineView()
		{
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="FenleVelOutlineView"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
        // Unhooking here stops the pane from keeping this disposed control subscribed to its
        // events, and empties the tree.
        _detachFromPane();
			}
			base.Dispose(disposing);
		}
		#region class internals
		private void _attachToPane()
		{
			if (PreviewPane == null)
			{
				return;
			}
      
			// Handlers are attached before _reset, so a Reset or Document change that arrives
			// afterwards still rebuilds the tree.
			PreviewPane.PropertyChanged += new PropertyChangedEventHandler(PreviewPane_PropertyChanged);
      PreviewPane.Pages.PagesChanging += new PagesChangeEventHandler(Pages_PagesChanging);
      PreviewPane.Pages.PagesChanged += new PagesChangeEventHandler(Pages_PagesChanged);

			_reset();
		}
		private void _detachFromPane()
		{
			if (PreviewPane == null)
			{
				return;
			}
			// Removing a freshly created delegate works because delegate removal matches on target
			// and method, not on instance.
			PreviewPane.PropertyChanged -= new PropertyChangedEventHandler(PreviewPane_PropertyChanged);
      PreviewPane.Pages.PagesChanging -= new PagesChangeEventHandler(Pages_PagesChanging);
			PreviewPane.Pages.PagesChanged -= new PagesChangeEventHandler(Pages_PagesChanged);

			_clear();
		}
		private void _clear()
		{
			Nodes.Clear();
		}
		/// <summary>
		/// Recursively turns each outline node into a tree node; the tag is the link target's
		/// location resolved against md, and recursion happens only when the node reports children.
		/// </summary>
		private void AddMultiDocumentOutlines(C1MultiDocument md, OutlineNodeCollection onc, TreeNodeCollection nodes)
		{
			foreach (OutlineNode node in onc)
			{
				var tn = new TreeNode(node.Caption);
				if (node.LinkTarget != null)
					tn.Tag = node.LinkTarget.GetDocumentLocation(-1, md);
				nodes.Add(tn);
				if (node.HasChildren)
					AddMultiDocumentOutlines(md, node.Children, tn.Nodes);
			}
		}
		private void AddMultiDocumentOutlines(C1MultiDocument md)
		{
			OutlineNodeCollection onc = md.MakeOutlines();
			AddMultiDocumentOutlines(md, onc, this.Nodes);
		}
		private void _reset()
		{
			// Clearing first means a null pane or an unrecognised document still leaves an empty
			// tree, not stale nodes.
			_clear();
			
			if (PreviewPane == null)
			{
				return;
			}

			TelviLor doc = Utils.AsTelviLor(PreviewPane.Document);
			if (doc != null)
			{
				// Drops any subscription to a previously pending document so an old document's
				// DocumentEnded can't refill the tree.
				if (_c1document != null)
				{
					_c1document.DocumentEnded -= new EventHandler(c1document_DocumentEnded);
					_c1document = null;
				}

				// A generating document's outline is not complete yet, so filling is deferred to
				// c1document_DocumentEnded.
				if (doc.IsGenerating)
				{
					_c1document = doc;
					_c1document.DocumentEnded += new EventHandler(c1document_DocumentEnded);
				}
				else
				{
					_fillNodes(Nodes, doc.Outlines, doc);
				}
			}
			else if (PreviewPane.Document is C1MultiDocument)
			{
				C1MultiDocument md = (C1MultiDocument)PreviewPane.Document;
				
				if (_md != null)
				{
					_md.DocumentEnded -= new EventHandler(_md_DocumentEnded);
					_md = null;
				}

        if (md.BusyState == C1.FenleVel.BusyStateEnum.Generating)
				{
					_md = md;
					_md.DocumentEnded += new EventHandler(_md_DocumentEnded);
				}
				else
        {
          AddMultiDocumentOutlines(md);
				}
			}
			else if (PreviewPane.Document is IEnumerable)
			{
				_fillNodes((IEnumerable)PreviewPane.Document);
			}
			// Deferred fills skip this, so each DocumentEnded handler applies ExpandTree itself.
			if (ExpandTree)
			{
				ExpandAll();
			}
		}
		/// <summary>
		/// Handles MD DocumentEnded.
		/// </summary>
		private void _md_DocumentEnded(object sender, EventArgs e)
		{
			// Unsubscribing first makes the handler run once; _md is cleared only after the fill
			// because the fill reads it.
			_md.DocumentEnded -= new EventHandler(_md_DocumentEnded);
			this._clear();
      AddMultiDocumentOutlines(_md);
			_md = null;
			
			if (ExpandTree)
			{
				ExpandAll();
			}
		}
		/// <summary>
		/// Handles C1Document DocumentEnded.
		/// </summary>
		private void c1document_DocumentEnded(object sender, EventArgs e)
		{
			// Mirrors _md_DocumentEnded for a single TelviLor document.
			_c1document.DocumentEnded -= new EventHandler(c1document_DocumentEnded);
			_clear();
			_fillNodes(Nodes, _c1document.Outlines, _c1document);
			_c1document = null;
			if (ExpandTree)
			{
				ExpandAll();
			}
		}
		/// <summary>
		/// Unlike the multi-document version, this always recurses into Children and reaches the
		/// new node through nodes[nodes.Count - 1].
		/// </summary>
		private void _fillNodes(TreeNodeCollection nodes, OutlineNodeCollection outlines, TelviLor doc)
		{
			foreach (OutlineNode outline in outlines)
			{
				nodes.Add(new TreeNode(outline.Caption));
				if (outline.LinkTarget != null)
				{
					nodes[nodes.Count - 1].Tag = outline.LinkTarget.GetDocumentLocation(-1, doc);
				}
				_fillNodes(nodes[nodes.Count - 1].Nodes, outline.Children, doc);
			}
		}
		private void _fillNodes(IEnumerable metafiles)
		{
			// The counter advances for every item, metafile or not, so page numbers match
			// enumeration position; items [Metafile, other, Metafile] are read as pages 0 and 2.
			int page = 0;
			foreach (object obj in metafiles)
			{
				if (obj is Metafile)
				{
					var file = (Metafile)obj;
					var hyperlinks = new MetafileHyperlinksHelper();
					List<EmfOutlineHeader> items = hyperlinks.GetOutlines(file, page, PreviewPane.DpiX, PreviewPane.DpiY);

					foreach (EmfOutlineHeader emfOutlineHeader in items)
					{
						_addOutlineNode(emfOutlineHeader);
					}
				}

				page++;
			}
		}
		/// <summary>
		/// Wraps a node's page index; Empty uses -1 to mean the node has no page, and the == and !=
		/// operators compare only PageIndex.
		/// </summary>
		private struct EntryInfo
		{
			public static EntryInfo Empty = new EntryInfo(-1);

			public int PageIndex;

			public EntryInfo(int pageIndex)
			{
				PageIndex = pageIndex;
			}

      public override bool Equals(object obj)
      {
        return base.Equals(obj);
      }
			public static bool operator == (EntryInfo left, EntryInfo right)
			{
				return left.PageIndex == right.PageIndex;
			}
			public static bool operator != (EntryInfo left, EntryInfo right)
			{
				return left.PageIndex != right.PageIndex;
			}
			public override int GetHashCode()
			{
				return PageIndex.GetHashCode();
			}
		}
		private static EntryInfo _getEntryInfo(TreeNode node)
		{
			// EntryInfo is a struct, so res is a copy and setting its PageIndex leaves Empty
			// unchanged.
			EntryInfo res = EntryInfo.Empty;
			if (node != null)
			{
				if (node.Tag is DocumentLocation)
				{
					res.PageIndex = ((DocumentLocation)node.Tag).PageIndex;
				}
				else if (node.Tag is EmfOutlineHeader)
				{
					res.PageIndex = ((EmfOutlineHeader)node.Tag).PageIdx;
				}
			}
			return res;
		}
		/// <summary>
		/// Depth-first pre-order search, checking a node before its children, so the first match in
		/// display order wins.
		/// </summary>
		private static TreeNode _findNode(TreeNodeCollection nodes, int pageIndex)
		{
			foreach (TreeNode node in nodes)
			{
				if (_getEntryInfo(node).PageIndex == pageIndex)
				{
					return node;
				}
				TreeNode current = _findNode(node.Nodes, pageIndex);
				if (current != null)
				{
					return current;
				}
			}
			return null;
		}
		private void _selectPreviewPage()
		{
			if (PreviewPane == null)
			{
				return;
			}
			EntryInfo selEntry = _getEntryInfo(SelectedNode);
			// Searches only when the selection doesn't already point at the pane's page, so a
			// later node the user picked for page 3 isn't replaced by an earlier page-3 node.
			if (selEntry == EntryInfo.Empty || selEntry.PageIndex != PreviewPane.StartPageIdx)
			{
				TreeNode foundNode = _findNode(Nodes, PreviewPane.StartPageIdx);
				if (foundNode != null)
				{
					// Setting SelectedNode runs OnAfterSelect, which writes the same page back to
					// the pane.
					SelectedNode = foundNode;
				}
			}
		}
		#endregion
		#region event handling
		void PreviewPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            switch (e.PropertyName)
            {
                case "Document":
                    _reset();
                    break;

                case "StartPageIdx":
                    // Page tracking is skipped while hidden; OnVisibleChanged catches up when the
                    // control is shown again.
                    if (FollowPreviewPage && Visible)
                    {
                        _selectPreviewPage();
                    }
                    break;
        }
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && FollowPreviewPage)
			{
				_selectPreviewPage();
			}
		}
		#endregion
		#region Document Events
		private void Pages_PagesChanging(object sender, PagesChangeEventArgs e)
		{
		}

		private void Pages_PagesChanged(object sender, PagesChangeEventArgs e)
		{
			// Only a full Reset rebuilds the tree; incremental page changes leave the existing
			// nodes untouched.
			switch (e.PagesChangeType)
			{
				case PagesChangeTypeEnum.PageAppended:
				case PagesChangeTypeEnum.PageAdded:
				case PagesChangeTypeEnum.PageChanged:
				case PagesChangeTypeEnum.PageDeleted:
				case PagesChangeTypeEnum.PageMoved:
					break;
				case PagesChangeTypeEnum.Reset:
					SuspendLayout();
					_reset();
					ResumeLayout(true);
					break;
			}
		}
		#endregion Preview pane events
		#region Overrides
		/// <summary>
		/// Raises the <see cref="TreeView.AfterSelect"/> event.
		/// </summary>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (PreviewPane == null)
			{
				return;
			}

			EntryInfo ei = _getEntryInfo(e.Node);
			// Nodes without a page tag leave the pane where it is.
			if (ei != EntryInfo.Empty)
			{
				PreviewPane.StartPageIdx = ei.PageIndex;
			}
		}
		#endregion
		#region TreeView from EMF support
		/// <summary>
		/// Merges one metafile outline header into the tree. A match with the same page, depth and
		/// text is not inserted again when it sits at the tree's tail. Otherwise the header goes
		/// where _findPlaceForOutlineEntry says, and it is dropped if no place is found.
		/// </summary>
		private void _addOutlineNode(EmfOutlineHeader header)
		{
			var existingNode = _findOutlineEntry(Nodes, 1, header);
			bool isOnEnd = false;
			if (existingNode != null)
			{
				var node = existingNode;
				isOnEnd = node.NextNode == null;
				// traverse first parent for next nodes
				for (; isOnEnd && node.Parent != null; node = node.Parent, isOnEnd = node.NextNode == null)
				{ }
			}

			if (existingNode != null && isOnEnd)
			{
				var existingOutlineHeader = existingNode.Tag as EmfOutlineHeader;
				if (existingOutlineHeader != null)
				{
					existingOutlineHeader.PageIdx = Math.Max(header.PageIdx, existingOutlineHeader.PageIdx);
				}
			}
			else
			{
				TreeNodeCollection collectionToInsertTo;
				int insertIndex;

				if (_findPlaceForOutlineEntry(header.PageIdx, header.Level, out collectionToInsertTo, out insertIndex))
				{
					var node = new TreeNode(header.Text);
					node.Tag = header;

					collectionToInsertTo.Insert(insertIndex, node);
				}
			}
		}
		/// <summary>
		/// nodesLevel is the tree depth, starting at 1 for roots, compared with the header's Level;
		/// the search descends only through header-tagged nodes.
		/// </summary>
		private TreeNode _findOutlineEntry(TreeNodeCollection nodes, int nodesLevel, EmfOutlineHeader header)
		{
			foreach (TreeNode node in nodes)
			{
				var nodeHeader = node.Tag as EmfOutlineHeader;

				if (nodeHeader != null)
				{
					if (nodeHeader.PageIdx == header.PageIdx && nodesLevel == header.Level && node.Text == header.Text)
					{
						return node;
					}

					TreeNode childResult = _findOutlineEntry(node.Nodes, nodesLevel + 1, header);

					if (childResult != null)
					{
						return childResult;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a pre-order list of header-tagged nodes; subtrees under nodes with any other tag
		/// are skipped.
		/// </summary>
		private void _flattenTree(TreeNodeCollection nodes, List<TreeNode> list)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag is EmfOutlineHeader)
				{
					list.Add(node);
					_flattenTree(node.Nodes, list);
				}
			}
		}

		/// <summary>
		/// Places the new entry after the last node (in pre-order) whose page is at or before
		/// pageIdx, and chooses parent and index from that node's Level compared with the new
		/// level.
		/// </summary>
		private bool _findPlaceForOutlineEntry(int pageIdx, int level, out TreeNodeCollection nodes, out int indexInNodes)
		{
			List<TreeNode> flattenedTree = new List<TreeNode>();
			_flattenTree(Nodes, flattenedTree);

			int nodeIdx = 0;
			while (nodeIdx < flattenedTree.Count && ((EmfOutlineHeader)flattenedTree[nodeIdx].Tag).PageIdx <= pageIdx)
			{
				nodeIdx++;
			}

			// Reached when the tree is empty or every existing node is on a later page, so the
			// entry becomes the first root.
			if (nodeIdx == 0)
			{
				nodes = Nodes;
				indexInNodes = 0;
				return true;
			}

			int prevNodeIdx = nodeIdx - 1;
			var prevNodeHeader = (EmfOutlineHeader)flattenedTree[prevNodeIdx].Tag;
			int nodeLevel = prevNodeHeader.Level;

			if (nodeLevel == level)  // new outline will be on the same level as previous one
			{
				// but where — on the same parent level
				nodes = flattenedTree[prevNodeIdx].Parent == null ? Nodes : flattenedTree[prevNodeIdx].Parent.Nodes; 
				// E.g. a previous level-2 node at index 4 in its parent's collection puts the new
				// entry at index 5.
				indexInNodes = flattenedTree[prevNodeIdx].Index + 1;
				return true;
			}

			if (nodeLevel < level)  // previous outline node is on the upper level
			{
				// new outline will be last child of previous outline
				nodes = flattenedTree[prevNodeIdx].Nodes;
				indexInNodes = nodes.Count;
				return true;
			}

			// nodeLevel > level, for example
			// 0
			//  1
			//   2
			//    3
			//     4
			//      5
			//       6
			// prevNodeLevel = 6
			// level = 3
			int curNodeIdx = prevNodeIdx;

			// Walks back to the nearest earlier node on the requested level; the new entry becomes
			// its next sibling.
			while (curNodeIdx >= 0 && ((EmfOutlineHeader)flattenedTree[curNodeIdx].Tag).Level != level)
			{
				curNodeIdx--;
			}

			// No earlier node on that level exists, so no place is reported and the caller skips
			// the header.
			if (curNodeIdx < 0)
			{
				// something's wrong
				nodes = null;
				indexInNodes = -1;
				return false;
			}

			nodes = flattenedTree[curNodeIdx].Parent == null ? Nodes : flattenedTree[curNodeIdx].Parent.Nodes;
			indexInNodes = flattenedTree[curNodeIdx].Index + 1;
			return true;
		}
		#endregion TreeView from EMF support
		#region Events and Event Handlers
		/// <summary>
		/// Occurs when a property of the outline view that is
		/// not inherited from the base class changes.
		/// </summary>
		[C1Description("FenleVelOutlineView.PropertyChanged", "Occurs when a property of the outline view that is not inherited from the base class changes.")]
		[C1Category("PropertyChanged")]
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				_propertyChanged += value;
			}
			remove
			{
				_propertyChanged -= value;
			}
		}
		/// <summary>
		/// Raises the <see cref = "PropertyChanged"/> event.
		/// </summary>
		/// <param name="propertyName">Name of changed property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets  collection of the root nodes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new TreeNodeCollection Nodes
		{
			// Hidden from the designer and not serialized; the collection is built from the pane's
			// document at run time.
			get { return base.Nodes; }
		}

		/// <summary>
		/// Gets or sets the preview pane to which this outline view is connected.
		/// </summary>
		[C1Description("FenleVelOutlineView.PreviewPane", "Gets or sets the preview pane to which this outline view is connected.")]
		[C1Category("Preview")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public FenleVelPane PreviewPane
		{
			get
			{
				return _previewPane;
			}
			set
			{
				// Assigning the same pane again does nothing, avoiding a needless detach and
				// rebuild.
				if (_previewPane == value)
				{
					return;
				}

				// Detach must run while _previewPane still holds the old pane, or its handlers
				// would stay attached.
				this._detachFromPane();

				_previewPane = value;

				this._attachToPane();

				OnPropertyChanged("PreviewPane");
			}
		}
		protected internal bool ShouldSerializePreviewPane()
		{
			// The pane is written to designer code only when one is set and
			// Util.GetParentPreviewControl returns null for this control.
			return (PreviewPane != null && Util.GetParentPreviewControl(this) == null);
		}
		protected internal void ResetPreviewPane()
		{
			PreviewPane = null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to expand the tree when the outline is displayed for the first time.
		/// </summary>
		[C1Description("FenleVelOutlineView.ExpandTree", "Gets or sets a value indicating whether to expand the tree when the outline is displayed for the first time.")]
		[C1Category("Preview")]
		[DefaultValue(false)]
		public bool ExpandTree
		{
			get
			{
				return _expandTree;
			}
			set
			{
				if (_expandTree == value)
				{
					return;
				}
				_expandTree = value;

				// Applied at once to the current nodes; later rebuilds reapply it after filling.
				if (_expandTree)
				{
					ExpandAll();
				}
				else
				{
					CollapseAll();
				}

				OnPropertyChanged("ExpandTree");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether selection follows the current preview page (StartPageIdx).
		/// </summary>
		[C1Description("FenleVelOutlineView.FollowPreviewPage", "Gets or sets a value indicating whether selection follows the current preview page (StartPageIdx).")]
		[C1Category("Preview")]
		[DefaultValue(false)]
		public bool FollowPreviewPage
		{
			get
			{
				return _followPreviewPage;
			}
			set
			{
				if (_followPreviewPage == value)
				{
          return;
				}
        _followPreviewPage = value;

				// Turning tracking on syncs at once, without the Visible check the StartPageIdx
				// handler applies.
				if (_followPreviewPage)
				{
					_selectPreviewPage();
				}

        OnPropertyChanged("FollowPreviewPage");
				
			}
		}
		#region Serialization.
		/// <summary>
		/// The designer finds ShouldSerialize and Reset methods by name through reflection, so
		/// these names must stay as written.
		/// </summary>
		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal bool ShouldSerializeItemHeight()
		{
			// The default row height is the font height plus 3, e.g. 13 gives 16.
			return (ItemHeight != (FontHeight + 3));
		}
		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal void ResetItemHeight()
		{
			ItemHeight = FontHeight + 3;
		}
		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal bool ShouldSerializeIndent()
		{
			// 19 is the indent treated as default here; only other values are serialized.
			return (Indent != 19);
		}
		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal void ResetIndent()
		{
			Indent = 19;
		}

		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal bool ShouldSerializeForeColor()
		{
			return (ForeColor != SystemColors.WindowText);
		}

		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal bool ShouldSerializeBackColor()
		{
			return (BackColor != SystemColors.Window);
		}

		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal bool ShouldSerializeLineColor()
		{
			// Black is the line color used as default both here and by ResetLineColor and
			// ThemeChanged.
			return (LineColor != Color.Black);
		}
		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal void ResetLineColor()
		{
			LineColor = Color.Black;
		}

		#endregion Serialization.
		#endregion Properties
	}
}
