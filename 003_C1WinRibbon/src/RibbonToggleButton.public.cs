using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Collections;

namespace C1.Win.Ribbon
{
	public partial class RibbonToggleButton
	{
		#region PressedButton

        /// <summary>
        /// Gets or sets the pressed toggle button in this toggle button's group.
        /// </summary>
        /// <remarks>
        /// This property always returns the pressed toggle button in current toggle button's group
        /// or the quick access toolbar where this toggle button is located.
        /// When the value is set to <c>null</c> reference, all children of this toggle group or quick access toolbar become depressed.
        /// </remarks>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonToggleButton PressedButton
		{
			// Returns the first pressed member in group order, or null when none is pressed.
			get
			{
				ArrayList list = this.GetButtonsInGroup();
				foreach (RibbonToggleButton button in list)
					if (button.Pressed)
						return button;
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
					// Null releases only the first pressed button; in a group where pressing is
					// exclusive that is the only one.
					RibbonToggleButton button = PressedButton;
					if (button != null)
						button.Pressed = false;
				}
			}
		}
		#endregion PressedButton

		#region RepeatPressDelay
		/// <summary>
		/// Gets or sets the initial delay (in milliseconds) of the button's repeatPress feature.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int RepeatPressDelay
		{
			// Repeat pressing is fixed for toggle buttons: reads give 0 and 150 and assignments
			// are discarded.
			get
			{
				return 0;
			}
			set
			{
			}
		}
		#endregion RepeatPressDelay


		#region RepeatPressInterval
		/// <summary>
		/// Gets or sets the interval (in milliseconds) between the button's repeatPress event raisings when the button is pressed until mouse button is released.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int RepeatPressInterval
		{
			get
			{
				return 150;
			}
			set
			{
			}
		}
		#endregion RepeatPressInterval


		#region PressedChanged
		/// <summary>
		/// Occurs whenever the <see cref="Pressed" /> property is changed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleButton.PressedChanged")]
		public event EventHandler PressedChanged
		{
			add
			{
				this.SharedToggleButton.PressedChanged += value;
			}
			// Removal tolerates a missing shared item, while adding requires one.
			remove
			{
				if (this.SharedToggleButton != null)
					this.SharedToggleButton.PressedChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PressedChanged" /> event. 
		/// Inheriting classes should call base class's implementation of this method when overriding it.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected virtual void OnPressedChanged(EventArgs e)
		{
			EventHandler handler = this.SharedToggleButton.GetPressedChangedHandler();
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Disposed buttons raise nothing, so handlers never see a disposed sender.
		/// </summary>
		internal void RaisePressedChanged()
		{
			if (!this.IsDisposed)
			{
				OnPressedChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.PressedChanged);
			}
		}
		#endregion PressedChanged

		#region PressedButtonChanged
		/// <summary>
		/// Occurs when the <see cref="Pressed" /> property is changed for some button that belongs to the same toggle group.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleButton.PressedButtonChanged")]
		public event EventHandler PressedButtonChanged
		{
			add
			{
				this.SharedToggleButton.PressedButtonChanged += value;
			}
			remove
			{
				if (this.SharedToggleButton != null)
					this.SharedToggleButton.PressedButtonChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PressedButtonChanged" /> event. 
		/// Inheriting classes should call base class's implementation of this method when overriding it.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected virtual void OnPressedButtonChanged(EventArgs e)
		{
			EventHandler handler = this.SharedToggleButton.GetPressedButtonChangedHandler();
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

		#region Unused
		/// <summary>
		/// Occurs when the button is double-clicked.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DoubleClick
		{
			// Handlers are discarded, so DoubleClick never reaches subscribers of a toggle button.
			add { }
			remove { }
		}
		#endregion Unused
	}
}
