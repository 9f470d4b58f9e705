/*
 * Hosts a Windows Forms control inside the ribbon through a RibbonControlHostElement child created
 * in Initialize. Setting Control moves the ParentChanged handler to the new control. That handler
 * rebinds the control's tooltip to whichever XView now hosts it, and the ToolTip setter does the
 * same when the text changes. ApplyStyleSet shrinks the control for the simplified view and
 * restores the saved height afterwards. Dispose unsubscribes, detaches and disposes the control,
 * then disposes the host panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonControlHost : XRibbonElement
	{
	    private class RibbonControlHostElement : ControlHostElement
	    {
	        private Control _hostPanel;
	        private readonly XRibbonControlHost _owner;

	        public RibbonControlHostElement(XRibbonControlHost owner)
	        {
	            _owner = owner;
	        }

	        public override void ApplyStyle()
	        {
	            if (Control != null)
	            {
	                // Keeps the hosted control's Enabled in step with this element.
	                Control.Enabled = IsEnabled;
	            }
	        }

	        public void ClearHostPanel()
	        {
	            if (_hostPanel != null)
	            {
	                // The panel is detached from its parent before it is disposed.
	                _hostPanel.Parent = null;
	                _hostPanel.Dispose();
	            }
	        }

	        protected override Control HostPanel
	        {
	            get
	            {
	                // A panel is created lazily only for items owned by a RibbonGallery; otherwise
	                // this stays null.
	                if(_owner.RibbonItem.Owner is RibbonGallery && _hostPanel == null)
	                {
	                    _hostPanel = new Panel {Tag = this, Margin = Padding.Empty};
                    }
	                return _hostPanel;
	            }
	        }
	    }

		private RibbonControlHostElement _controlHostElement;
		private XView _toolTipHolder;
	    /// <summary>
	    /// -1 means no height has been saved for the simplified view.
	    /// </summary>
	    private int _defaultHeight = -1;

        internal XRibbonControlHost(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            ShowInMore = true;
        }

		protected override void Initialize()
		{
			base.Initialize();

			_controlHostElement = new RibbonControlHostElement(this);
			Children.Add(_controlHostElement);
		}
        internal override void Dispose()
        {
            Control control = this.Control;
            if (control != null)
            {
                // Subscribers are told to unsubscribe while the control is still hosted, before it
                // is cleared and disposed.
                RibbonControlHost.RaiseOnUnsubscribeControlEvents(control);

                // Going through the setter also removes the ParentChanged handler.
                this.Control = null;
                control.Parent = null;
                control.Dispose();
                _controlHostElement.ClearHostPanel();
            }

            base.Dispose();
        }

		internal override bool IsDraggable
		{
			get { return false; }
		}

        internal override bool AllowShowInMore
        {
            get { return true; }
        }

        protected override AccessibleObject AccObject
		{
			get
			{
			    return _controlHostElement.Control.AccessibilityObject;
			}
		}

        internal ControlHostElement ControlHostElement
        {
			get { return _controlHostElement; }
		}

		internal Control Control
        {
			get { return _controlHostElement.Control; }
			set
            {
				Control oldControl = _controlHostElement.Control;
				if (oldControl != null)
                {
					oldControl.ParentChanged -= Control_ParentChanged;
				}
				_controlHostElement.Control = value;
				if (value != null)
                {
					value.ParentChanged += Control_ParentChanged;
				}
			}
		}

        internal override string ToolTip
        {
			get { return base.ToolTip; }
			set
            {
				if (base.ToolTip != value)
                {
					base.ToolTip = value;
					XView newHolder = HostControl as XView;
					// When the hosting XView changed, the tooltip is cleared from the old one
					// first.
					if (newHolder != _toolTipHolder && _toolTipHolder != null)
                    {
						_toolTipHolder.EffectiveTooltip.SetToolTipInt(Control, null);
						_toolTipHolder = null;
					}

					if (newHolder != null)
                    {
						newHolder.EffectiveTooltip.SetToolTipInt(Control, value);

						// A holder is kept only for non-empty text, so there is nothing to clear
						// later otherwise.
						if (!string.IsNullOrEmpty(value))
                        {
							_toolTipHolder = newHolder;
						}
						else
                        {
							_toolTipHolder = null;
						}
					}
				}
			}
		}

        internal void UpdateSize(int height = -1)
        {
			// With AutoSize on, the element takes the control's current size for each auto
			// dimension.
			if (ControlHostElement.AutoSize)
            {
				Rectangle rc = ControlHostElement.ContentBounds;
				rc.Size = Control.Size;
				if (ControlHostElement.AutoHeight)
                {
					ControlHostElement.SetHeight(rc.Height);
				}
				if (ControlHostElement.AutoWidth)
                {
					ControlHostElement.SetWidth(rc.Width);
				}
			}
		    // An explicit height goes through SetHeight when AutoHeight is on, and through the
		    // Height property otherwise.
		    if (height != -1)
		    {
		        if (ControlHostElement.AutoHeight)
		        {
		            ControlHostElement.SetHeight(height);
		        }
		        else
		        {
                    ControlHostElement.Height = height;
                }

		    }
        }

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			Style = xss[XCommonStyles.SpreadContents];
			Height = -1;

		    if ((IsHostedInGroup || IsHostedInToolConfigBar) && !IsHostedInConfigBar && IsHostedInSimplifiedView)
		    {
		        if (_defaultHeight == -1)
		        {
		            // The height is captured only on the first pass in simplified view, so later
		            // passes don't overwrite it with the shrunken value.
		            _defaultHeight = ControlHostElement.AutoHeight ? ControlHostElement.Height : Control.Size.Height;
		        }
		        // For example, medium item height 22 and padding 2 give 22 - 4 = 18.
		        this.Height = rs.ConstSet[StyleConst.MediumItemHeight] - (2 * rs.ConstSet[StyleConst.SimplifiedEditPadding]);
		        UpdateSize();
                return;
            }
		    // On leaving the simplified view the saved height is put back, and the slot is then
		    // reset to -1.
		    if (_defaultHeight != -1)
		    {
		        UpdateSize(_defaultHeight);
		    }
		    _defaultHeight = -1;
		}

	    public override void OnGotFocus(EventArgs e)
	    {
	        // Focus on the element is forwarded to the hosted control.
	        Control.Focus();

	        base.OnGotFocus(e);
	    }

	    private void Control_ParentChanged(object sender, EventArgs e)
		{
			// Only a non-empty tooltip is rebound, from the old holder to the XView now hosting
			// the control.
			if (!string.IsNullOrEmpty(ToolTip))
			{
				if (_toolTipHolder != null)
                {
					_toolTipHolder.EffectiveTooltip.SetToolTipInt(Control, null);
					_toolTipHolder = null;
				}

				XView newHolder = HostControl as XView;
				if (newHolder != null)
                {
					newHolder.EffectiveTooltip.SetToolTipInt(Control, ToolTip);
					_toolTipHolder = newHolder;
				}
			}
		}

		private RibbonControlHost RibbonControlHost
		{
			get { return (RibbonControlHost)RibbonItem; }
		}
	}
}
