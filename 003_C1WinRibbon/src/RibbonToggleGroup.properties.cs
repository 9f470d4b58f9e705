using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	partial class RibbonToggleGroup
	{
		#region AllowAllButtonsUp
		/// <summary>
		/// Gets or sets whether the second click will depress the button in this toggle group.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleGroup.AllowAllButtonsUp")]
		[DefaultValue(true)]
		public bool AllowAllButtonsUp
		{
			get
			{
				return this.SharedToggleGroup.AllowAllButtonsUp;
			}
			set
			{
				this.SharedToggleGroup.AllowAllButtonsUp = value;
			}
		}
		#endregion AllowAllButtonsUp

		#region PressedButton
		/// <summary>
		/// Gets or sets the pressed toggle button in this toggle group.
		/// </summary>
		/// <remarks>
		/// This property always returns the pressed toggle button from the toggle group.
		/// When the value is set to <c>null</c> reference, all children of this toggle group become depressed.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonToggleButton PressedButton
		{
			get
			{
				// The first pressed child in order wins; non-toggle children are skipped.
				foreach (object o in this.Items)
				{
					RibbonToggleButton button = o as RibbonToggleButton;
					if (button != null && button.Pressed)
						return button;
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					value.Pressed = true;
				}
				else
				{
					// Null releases the currently pressed child, so every child ends up unpressed.
					RibbonToggleButton button = PressedButton;
					if (button != null)
						button.Pressed = false;
				}
			}
		}
		#endregion PressedButton

		#region Items
		/// <summary>
		/// Gets the collection of child items of this RibbonToggleGroup.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleGroup.Items")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			get
			{
				return this._items;
			}
		}
		/// <summary>
		/// Returns <c>true</c> if the <see cref="Items" /> property value should be serialized to XML.
		/// </summary>
		/// <returns><c>true</c> if the <see cref="Items" /> property value should be serialized to XML.</returns>
		protected bool ShouldSerializeItems()
		{
			// An empty items collection is not serialized.
			return this._items.Count > 0;
		}
		#endregion Items

		#region PressedButtonChanged
		/// <summary>
		/// Occurs when the <see cref="RibbonToggleButton.Pressed" /> property of some button belonging to this toggle group is changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleGroup.PressedButtonChanged")]
		public event EventHandler PressedButtonChanged
		{
			add
			{
				this.SharedToggleGroup.PressedButtonChanged += value;
			}
			remove
			{
				if (this.SharedToggleGroup != null)
					this.SharedToggleGroup.PressedButtonChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PressedButtonChanged" /> event. 
		/// Inheriting classes should call base class's implementation of this method when overriding it.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected virtual void OnPressedButtonChanged(EventArgs e)
		{
			EventHandler handler = this.SharedToggleGroup.GetPressedButtonChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		internal void RaisePressedButtonChanged()
		{
			if (!this.IsDisposed)
			{
				OnPressedButtonChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.PressedButtonChanged);
			}
		}
		#endregion PressedButtonChanged

		private XRibbonToggleGroup XRibbonToggleGroup
		{
			get
			{
				return (XRibbonToggleGroup)this.XRibbonElement;
			}
		}
		private SharedToggleGroup SharedToggleGroup
		{
			get
			{
				return (SharedToggleGroup)this.SharedItem;
			}
		}
	}
}
