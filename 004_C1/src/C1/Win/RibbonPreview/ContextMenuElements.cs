using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a collection of elements of the context menu.
	/// </summary>
	[TypeConverter(typeof(UnsortedExpandableConverter))]
	public class ContextMenuElements
	{
		private ButtonPreviewElement _copyText;
		private ButtonPreviewElement _selectTool;
		private ButtonPreviewElement _zoomIn;
		private ButtonPreviewElement _zoomOut;
		private ButtonPreviewElement _searchText;
		private ButtonPreviewElement _deselectAll;
		private ButtonPreviewElement _selectAll;

		/// <summary>
		/// Each element registers itself with rpc in the base constructor. Creating this object
		/// twice registers duplicate elements.
		/// </summary>
		internal ContextMenuElements(C1RibbonPreview rpc)
		{
			// Each element wraps a context-menu button that rpc has already created. Those fields
			// must be non-null before this runs.
			_copyText = new ButtonPreviewElement(rpc, rpc._ctxCopyButton, RibbonPreviewAction.CopyText);
			_selectTool = new ButtonPreviewElement(rpc, rpc._ctxSelectToolButton, RibbonPreviewAction.SelectTextTool);
			_zoomIn = new ButtonPreviewElement(rpc, rpc._ctxZoomInButton, RibbonPreviewAction.ZoomIn);
			_zoomOut = new ButtonPreviewElement(rpc, rpc._ctxZoomOutButton, RibbonPreviewAction.ZoomOut);
			_searchText = new ButtonPreviewElement(rpc, rpc._ctxTextSearchButton, RibbonPreviewAction.SearchText);
			_deselectAll = new ButtonPreviewElement(rpc, rpc._ctxDeselectAllButton, RibbonPreviewAction.DeselectAll);
			_selectAll = new ButtonPreviewElement(rpc, rpc._ctxSelectAllButton, RibbonPreviewAction.SelectAll);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.CopyTextAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.CopyText", "Gets the element for the CopyText action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement CopyText
		{
			get { return _copyText; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.CopyText"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeCopyText()
		{
			// The element is written only when at least one of its own properties differs from its
			// default.
			return Util.ShouldSerializeObject(_copyText);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.SelectTextToolAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.SelectTextTool", "Gets the element for the SelectTextTool action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement SelectTextTool
		{
			get { return _selectTool; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.SelectTextTool"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeSelectTextTool()
		{
			// Same rule as CopyText: serialized only when a property of the element is
			// non-default.
			return Util.ShouldSerializeObject(_selectTool);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.ZoomInAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.ZoomIn", "Gets the element for the ZoomIn action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement ZoomIn
		{
			get { return _zoomIn; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.ZoomIn"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeZoomIn()
		{
			// Serialized only when a property of the zoom-in element is non-default.
			return Util.ShouldSerializeObject(_zoomIn);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.ZoomOutAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.ZoomOut", "Gets the element for the ZoomOut action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement ZoomOut
		{
			get { return _zoomOut; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.ZoomOut"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeZoomOut()
		{
			// Serialized only when a property of the zoom-out element is non-default.
			return Util.ShouldSerializeObject(_zoomOut);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.SearchTextAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.SearchText", "Gets the element for the SearchText action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement SearchText
		{
			get { return _searchText; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.SearchText"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeSearchText()
		{
			// Serialized only when a property of the search element is non-default.
			return Util.ShouldSerializeObject(_searchText);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.DeselectAllAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.DeselectAll", "Gets the element for the DeselectAll action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement DeselectAll
		{
			get { return _deselectAll; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.DeselectAll"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeDeselectAll()
		{
			// Serialized only when a property of the deselect-all element is non-default.
			return Util.ShouldSerializeObject(_deselectAll);
		}

		/// <summary>
		/// Gets the element for the <see cref="C1RibbonPreview.SelectAllAction"/> action.
		/// </summary>
		[C1Description("ContextMenuElements.SelectAll", "Gets the element for the SelectAll action.")]
		[TypeConverter(typeof(GenericExpandableConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonPreviewElement SelectAll
		{
			get { return _selectAll; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ContextMenuElements.SelectAll"/> property should be serialized.
		/// </summary>
		protected bool ShouldSerializeSelectAll()
		{
			// Serialized only when a property of the select-all element is non-default.
			return Util.ShouldSerializeObject(_selectAll);
		}
	}
}
