/*
 * Exposes the toggle button's state through its SharedToggleButton and applies the group rules
 * when that state changes. Pressing a button releases every other pressed member found by
 * GetButtonsInGroup. Setting CanDepress copies the value to the named group's other members, and
 * joining a group adopts the members' CanDepress value. Inside a RibbonToggleGroup, CanDepress and
 * ToggleGroupName come from the group, and their setters do nothing. When a client designer is
 * present, each change to another button is announced to it first, so the design surface can
 * record the change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	public partial class RibbonToggleButton
	{
        #region PressedIconSet

        /// <summary>
        /// Gets the icon set for the Pressed state.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonToggleButton.PressedIconSet")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("C1.Win.Ribbon.Design.IconSetEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
        public IconSet PressedIconSet
        {
            get
            {
                // The icon set lives on the shared item, so every element of the logical button
                // shows the same pressed images.
                return this.SharedToggleButton.PressedIconSet;
            }
        }


        #endregion PressedIconSet

        #region Pressed

        /// <summary>
        /// Indicates whether the button is pressed.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonToggleButton.Pressed")]
        [DefaultValue(false)]
        public bool Pressed
        {
            get
            {
                return this.SharedToggleButton.Pressed;
            }
            set
            {
                // Assigning the current value does nothing and raises no events.
                if (this.SharedToggleButton.Pressed != value)
                {
                    this.SharedToggleButton.Pressed = value;
                    ArrayList list = this.GetButtonsInGroup();
                    ArrayList listChanged = new ArrayList();
                    listChanged.Add(this);

                    // Only pressing a button affects its peers, and unpressing changes this button
                    // alone. Example: in group A, B, C with B pressed, setting A.Pressed to true
                    // clears B, and listChanged becomes [A, B].
                    if (value && list.Count > 1)
                    {
                        IRibbonClientDesigner designer = null;
                        if (this.RibbonControl != null)
                            designer = this.RibbonControl.ClientDesigner;

                        // With a designer, a peer is changed only if Changing agrees.
                        // OnComponentChanged then reports the change from true to false.
                        if (designer == null)
                        {
                            foreach (RibbonToggleButton b in list)
                            {
                                if (b.SharedItem != this.SharedItem && b.SharedToggleButton.Pressed)
                                {
                                    b.SharedToggleButton.Pressed = false;
                                    listChanged.Add(b);
                                }
                            }
                        }
                        else
                        {
                            foreach (RibbonToggleButton b in list)
                            {
                                if (b.SharedItem != this.SharedItem && 
									b.SharedToggleButton.Pressed && 
									designer.Changing(b, _pd_Pressed))
                                {
                                    b.SharedToggleButton.Pressed = false;
                                    designer.ChangeService.OnComponentChanged(b, _pd_Pressed, true, false);
                                    listChanged.Add(b);
                                }
                            }
                        }
                    }

                    // Events fire only after all state has changed, so handlers see the final
                    // group state. PressedChanged fires for each changed button, then the owning
                    // toggle group's PressedButtonChanged, then PressedButtonChanged for every
                    // member.
                    foreach (RibbonToggleButton b in listChanged)
                        b.RaisePressedChanged();
                    RibbonToggleGroup group = this.GetToggleGroup();
                    if (group != null)
                        group.RaisePressedButtonChanged();
                    foreach (RibbonToggleButton b in list)
                        b.RaisePressedButtonChanged();
                }
            }
        }
        #endregion Pressed

        #region CanDepress

        /// <summary>
        /// Indicates whether the second click depresses the button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonToggleButton.CanDepress")]
        public bool CanDepress
        {
            get
            {
                // In a toggle group, the group's AllowAllButtonsUp takes the place of the button's
                // own value.
                RibbonToggleGroup group = this.GetToggleGroup();
                if (group != null)
                    return group.AllowAllButtonsUp;
                return this.SharedToggleButton.CanDepress;
            }
            set
            {
                // The value is ignored while the button is hosted in a toggle group, or when it is
                // unchanged.
                if (!this.HostedInToggleGroup && this.SharedToggleButton.CanDepress != value)
                {
                    this.SharedToggleButton.CanDepress = value;
                    ArrayList list = this.GetButtonsInGroup();
                    if (list.Count > 1)
                    {
                        IRibbonClientDesigner designer = null;
                        if (this.RibbonControl != null)
                            designer = this.RibbonControl.ClientDesigner;
                        if (designer == null)
                        {
                            // Every other member of the named group receives the same value, so
                            // they stay consistent.
                            foreach (RibbonToggleButton b in list)
                                if (b.SharedItem != this.SharedItem)
                                    b.SharedToggleButton.CanDepress = value;
                        }
                        else
                        {
                            foreach (RibbonToggleButton b in list)
                            {
                                // This button also appears in the list but already holds the
                                // value, so the inequality test skips it.
                                if (b.SharedToggleButton.CanDepress != value && 
									designer.Changing(b, _pd_CanDepress))
                                {
                                    b.SharedToggleButton.CanDepress = value;
                                    designer.ChangeService.OnComponentChanged(b, _pd_CanDepress, !value, value);
                                }
                            }
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Returns <c>true</c> if the CanDepress should be serialized to XML.
		/// </summary>
		/// <returns><c>true</c> if the CanDepress should be serialized to XML.</returns>
		protected bool ShouldSerializeCanDepress()
		{
			// Only false is serialized outside a toggle group, because true is the value
			// ResetCanDepress restores.
			return !this.HostedInToggleGroup && !this.SharedToggleButton.CanDepress;
		}
		/// <summary>
		/// Resets <see cref="CanDepress" /> to <c>true</c>.
		/// </summary>
		protected void ResetCanDepress()
		{
			this.CanDepress = true;
		}
		#endregion CanDepress

		#region ToggleGroupName

		/// <summary>
		/// Allows to create a group of mutually exclusive toggle buttons.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonToggleButton.ToggleGroupName")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string ToggleGroupName
		{
			get
			{
				// Inside a toggle group, the group's Name is reported as the group name.
				RibbonToggleGroup group = this.GetToggleGroup();
				if (group != null)
					return group.Name;
				return this.SharedToggleButton.ToggleGroupName;
			}
			set
			{
				// Null is stored as an empty string, which means no group.
				if (value == null)
					value = String.Empty;

				if (!this.HostedInToggleGroup && this.SharedToggleButton.ToggleGroupName != value)
				{
					this.SharedToggleButton.ToggleGroupName = value;
					ArrayList list = this.GetButtonsInGroup();
					if (list.Count > 1)
					{
						// When any member's CanDepress differs from this button's, the button
						// takes the opposite of its own value, which is that member's value.
						// Example: this is true and a member is false, so this becomes false. Only
						// this button changes.
						bool bCanDepress = this.SharedToggleButton.CanDepress;
						bool bUpdate = false;
						foreach (RibbonToggleButton button in list)
						{
							if (button.SharedToggleButton.CanDepress != bCanDepress)
							{
								bCanDepress = !bCanDepress;
								bUpdate = true;
								break;
							}
						}
						if (bUpdate)
						{
							IRibbonClientDesigner designer = null;
							if (this.RibbonControl != null)
								designer = this.RibbonControl.ClientDesigner;
							if (designer == null)
							{
								this.SharedToggleButton.CanDepress = bCanDepress;
							}
							else
							{
								if (designer.Changing(this, _pd_CanDepress))
								{
									this.SharedToggleButton.CanDepress = bCanDepress;
									designer.ChangeService.OnComponentChanged(this, _pd_CanDepress, !bCanDepress, bCanDepress);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns <c>true</c> if the ToggleGroupName should be serialized to XML.
		/// </summary>
		/// <returns><c>true</c> if the ToggleGroupName should be serialized to XML.</returns>
		protected bool ShouldSerializeToggleGroupName()
		{
			// The name is written only when it is non-empty and the button is not inside a toggle
			// group.
			return !this.HostedInToggleGroup && this.SharedToggleButton.ToggleGroupName.Length > 0; 
		}
		/// <summary>
		/// Resets <see cref="ToggleGroupName" /> to <see cref="String.Empty"/>.
		/// </summary>
		protected void ResetToggleGroupName()
		{
			// This goes through the setter, so it has no effect while the button is hosted in a
			// toggle group.
			this.ToggleGroupName = String.Empty; 
		}
		#endregion ToggleGroupName
	}
}
