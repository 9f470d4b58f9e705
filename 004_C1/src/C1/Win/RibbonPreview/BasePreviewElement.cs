using System;
using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Win.RibbonPreview.Localization;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a component of the Ribbon displayed in the <see cref="C1RibbonPreview"/> control.
	/// </summary>
	public class BasePreviewElement
	{
		/// <summary>
		/// Wraps an existing ribbon item. Its current tooltip becomes the default used for
		/// serialization and reset.
		/// </summary>
		public BasePreviewElement(C1RibbonPreview rpc, RibbonItem ribbonItem, RibbonPreviewAction action, bool forMinimizedRibbon = false)
		{
			_rpc = rpc;
			_ribbonItem = ribbonItem;
			_action = action;
			_forMinimizedRibbon = forMinimizedRibbon;
			_toolTipDefault = ribbonItem.ToolTip;
			// The Tag links the ribbon item back to this wrapper. Any earlier Tag value is
			// overwritten.
			ribbonItem.Tag = this;
			// Registration happens before derived constructors run, so derived fields are still
			// unset at that moment.
			rpc.AddActionElement(this);
		}

		/// <summary>
		/// Gets the <see cref="C1RibbonPreview"/> control in that the element is placed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1RibbonPreview RibbonPreview
		{
			get { return _rpc; }
		}

		/// <summary>
		/// Link to another element, set by the owner control.
		/// </summary>
		internal BasePreviewElement NextElement
		{
			get { return _nextElement; }
			set { _nextElement = value; }
		}

		/// <summary>
		/// Gets the <see cref="RibbonItem"/> itself.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonItem RibbonItem
		{
			get { return _ribbonItem; }
		}

		/// <summary>
		/// Gets the element's action.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonPreviewAction Action
		{
			get { return _action; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is for the minimized Ribbon.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ForMinimizedRibbon
		{
			get { return _forMinimizedRibbon; }
		}

		/// <summary>
		/// Gets or sets the tooltip text.
		/// </summary>
		[C1Description("BasePreviewElement.ToolTip", "Gets or sets the tooltip text.")]
		public string ToolTip
		{
			get { return _ribbonItem.ToolTip; }
			set { _ribbonItem.ToolTip = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ToolTip"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeToolTip()
		{
			// Only a tooltip that differs from the captured default is written to designer code.
			return this.ToolTip != this.ToolTipDefault;
		}

		/// <summary>
		/// Reset the <see cref="ToolTip"/> property.
		/// </summary>
		protected internal void ResetToolTip()
		{
			this.ToolTip = this.ToolTipDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ToolTipDefault
		{
			// Setting a default also resets the live value. Null is stored as empty.
			get { return _toolTipDefault; }
			set
			{
				_toolTipDefault = value ?? string.Empty;
				ResetToolTip();
			}
		}

		/// <summary>
		/// Gets or sets whether the element can be enabled.
		/// </summary>
		[C1Description("BasePreviewElement.Enabled", "Gets or sets whether the element can be enabled.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return _rpc.GetUserEnabledState(_action); }
			set { _rpc.SetUserEnabledState(_action, value); }
		}

		/// <summary>
		/// Gets or sets whether the element can be shown.
		/// </summary>
		[C1Description("BasePreviewElement.Visible", "Gets or sets whether the element can be shown.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				// The control refreshes visibility only on a real change, which avoids needless
				// relayouts.
				if (_visible != value)
				{
					_visible = value;
					_rpc.UpdateAllVisible();
				}
			}
		}

		C1RibbonPreview _rpc;
		BasePreviewElement _nextElement;
		RibbonItem _ribbonItem;
		RibbonPreviewAction _action;
		string _toolTipDefault;
		bool _forMinimizedRibbon;
		bool _visible = true;
	}
}
