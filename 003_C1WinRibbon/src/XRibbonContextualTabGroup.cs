/*
 * Draws a contextual tab group's caption and behaves like a push button. A click unhides a hidden
 * ribbon, selects the group's first visible, clickable tab and raises the group's Click. The
 * caption lives in a text child, and the tab area is a separate element. GetTabGroupBounds spans
 * both so the background brush covers title and tabs together. The color, font and text setters
 * notify the owning ribbon control through Update. UpdateStyle maps RibbonTabColor to matching
 * brushes and text colors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonContextualTabGroup : StackPanel, IRibbonElement , IToolTipElement, IRibbonAccessibleElement
	{
		private IRibbonItem _ribbonItem;
		private ElementAccessibleObject _accObject;

		private RibbonTextElement _textElement;
		/// <summary>
		/// Created with this group as owner but not added to Children here; GetTabGroupBounds only
		/// reads its bounds.
		/// </summary>
		private XRibbonContextualTabPlace _tabArea;

		private Font _font;
		private RibbonTabColor _tabColor = RibbonTabColor.Orange;
		/// <summary>
		/// Transparent means no explicit color, so UpdateStyle uses the theme text color for
		/// TabColor.
		/// </summary>
		private Color _foreColor = Color.Transparent;		
		
		public string _toolTipText = string.Empty;
		private bool _visibleComponent = true;


		internal XRibbonContextualTabGroup(IRibbonItem ribbonItem)
		{
			this.HitTestable = true;
			_ribbonItem = ribbonItem;

			_textElement = new RibbonTextElement(null);
			_tabArea = new XRibbonContextualTabPlace(this);

			this.Children.Add(_textElement);
		}

		#region IRibbonAccessibleElement Members

		Element IRibbonAccessibleElement.Element
		{
			get { return this; }
		}

		AccessibleObject IRibbonAccessibleElement.AccessibleObject
		{
			get
			{
				// Created on first request and reused afterwards.
				if (_accObject == null)
				{
					_accObject = new ElementAccessibleObject(this);
				}

				return _accObject;
			}
		}

		AccessibleRole IRibbonAccessibleElement.Role
		{
			get { return AccessibleRole.PushButton; }
		}

		string IRibbonAccessibleElement.Name
		{
			get
			{
				// Falls back to the caption with its hotkey prefix removed when the item has no
				// name.
				string name = _ribbonItem.Name;

				if (string.IsNullOrEmpty(name))
				{
					name = Util.RemoveHotKeyPrefix(this.Text);
				}

				return name;
			}
		}

		string IRibbonAccessibleElement.Value
		{
			get
			{
				return string.Empty;
			}
			set { }
		}

		AccessibleStates IRibbonAccessibleElement.State
		{
			get { return AccessibleStates.None; }
		}

		/// <summary>
		/// Reports no accessible children.
		/// </summary>
		ArrayList IRibbonAccessibleElement.Children
		{
			get
			{
				return null;
			}
		}

		string IRibbonAccessibleElement.DefaultAction
		{
			get { return "Press"; }
		}

		void IRibbonAccessibleElement.DoDefaultAction()
		{
			this.Click();
		}

		void IRibbonAccessibleElement.Focus()
		{
		}

		#endregion

        internal bool VisibleComponent
		{
			get 
			{
				return _visibleComponent;
			}
			set
			{
				_visibleComponent = value;
			}
		}

		internal TextElement TextElement
		{
			get
			{
				return _textElement;
			}
		}

		internal XRibbonContextualTabPlace TabArea
		{
			get
			{
				return _tabArea;
			}
		}

		internal RibbonTabColor TabColor
		{
			get
			{
				return _tabColor;
			}
			set
			{
				if (_tabColor != value)
				{
					_tabColor = value;
					// A color change only needs restyling, so the theme is reapplied without a
					// layout update.
					this.ReapplyTheme();
				}
			}
		}

		internal Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				if (_font != value)
				{
					_font = value;
					// A new font can change the caption size, so layout is refreshed instead of
					// only restyling.
					this.UpdateLayoutIfNecessary();
				}
			}
		}

		internal Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					this.ReapplyTheme();
				}
			}
		}

		#region IRibbonElement 멤버

		public IRibbonItem RibbonItem
		{
			get { return _ribbonItem; }
		}

		#endregion
		
		#region IRibbonObject 멤버

		internal string Text
		{
			get
			{
				return _textElement.Text;
			}
			set
			{
				// Null is stored as empty, so the comparison and the stored text never deal with
				// null.
				if (value == null)
				{
					value = string.Empty;
				}

				if (_textElement.Text != value)
				{
					_textElement.Text = value;

					IRibbonControl ribbonControl = _ribbonItem.RibbonControl;
					// The control is asked to update only while the group is visible.
					if (ribbonControl != null && this.Visible)
					{
						ribbonControl.Update(false, true);
					}
				}
			}
		}
		#endregion

		#region IToolTipElement Members
		public string ToolTipText
		{
			get { return _toolTipText; }
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				_toolTipText = value;
			}
		}
		#endregion

		internal bool IsDesignMode()
		{
			IRibbonControl ribbonControl = _ribbonItem.RibbonControl;
			return ribbonControl != null && ribbonControl.DesignMode;
		}

		internal RibbonStyle RibbonStyle
		{
			get
			{
				IRibbonControl ribbonControl = _ribbonItem.RibbonControl;
				if (ribbonControl == null)
				{
					return null;
				}

				return ribbonControl.RibbonStyle;
			}
		}

		internal Rectangle GetTabGroupBounds(RibbonStyle rs)
		{
			Rectangle titleBounds = this.GetBounds(null);
			Rectangle tabsBounds = _tabArea.GetBounds(null);
			int topLineHeight = rs.ConstSet[StyleConst.TabGroupTopLineHeight];

			int minX = Math.Min(titleBounds.X, tabsBounds.X);
			int maxX = Math.Max(titleBounds.Right, tabsBounds.Right);

			return new Rectangle(
				minX,
				titleBounds.Y + topLineHeight,
				maxX - minX,
				titleBounds.Height - topLineHeight + tabsBounds.Height - 1);
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet cs = rs.ColorSet;

			switch (ds.Name)
			{
				case nameof(XRibbonStyles.ContextTabGroup):
					// Only the top border has thickness, equal to the top line height, and it is
					// drawn with the line color chosen below.
					ds.Border = new Thickness(0, rs.ConstSet[StyleConst.TabGroupTopLineHeight], 0, 0);

					StyleBrush backBrush = StyleBrush.None;
					StyleColor borderColor = StyleColor.None;
					// Each color maps to a brush and a line color of the same name. An unlisted
					// value leaves both as None.
					switch (((XRibbonContextualTabGroup)te).TabColor)
					{
						case RibbonTabColor.Blue:
							backBrush = StyleBrush.TabGroup_Blue;
							borderColor = StyleColor.TabGroupLine_Blue;
							break;
						case RibbonTabColor.Cyan:
							backBrush = StyleBrush.TabGroup_Cyan;
							borderColor = StyleColor.TabGroupLine_Cyan;
							break;
						case RibbonTabColor.Green:
							backBrush = StyleBrush.TabGroup_Green;
							borderColor = StyleColor.TabGroupLine_Green;
							break;
						case RibbonTabColor.Orange:
							backBrush = StyleBrush.TabGroup_Orange;
							borderColor = StyleColor.TabGroupLine_Orange;
							break;
						case RibbonTabColor.Red:
							backBrush = StyleBrush.TabGroup_Red;
							borderColor = StyleColor.TabGroupLine_Red;
							break;
						case RibbonTabColor.Violet:
							backBrush = StyleBrush.TabGroup_Violet;
							borderColor = StyleColor.TabGroupLine_Violet;
							break;
						case RibbonTabColor.Yellow:
							backBrush = StyleBrush.TabGroup_Yellow;
							borderColor = StyleColor.TabGroupLine_Yellow;
							break;
					}
					// The provider gets the combined title-and-tabs rectangle, so the fill is laid
					// out over the whole group.
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(backBrush, GetTabGroupBounds(rs));
					ds.BorderBrush = cs.GetBrush(borderColor);
					break;

				case nameof(XRibbonStyles.TabGroupText):
					// An explicit ForeColor wins over both the disabled color and the theme color.
					if (this.ForeColor != Color.Transparent)
					{
						ds.ForeColor = this.ForeColor;
					}
					else
					{
                        if (!te.IsEnabled)
                        {
                            ds.ForeColor = cs[StyleColor.DisabledText];
                        }
                        else
                        {
                            // Here te is the caption text element, so its parent is the group
                            // whose TabColor decides the text color.
                            switch (((XRibbonContextualTabGroup) te.Parent).TabColor)
                            {
                                case RibbonTabColor.Blue:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Blue];
                                    break;
                                case RibbonTabColor.Cyan:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Cyan];
                                    break;
                                case RibbonTabColor.Green:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Green];
                                    break;
                                case RibbonTabColor.Orange:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Orange];
                                    break;
                                case RibbonTabColor.Red:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Red];
                                    break;
                                case RibbonTabColor.Violet:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Violet];
                                    break;
                                case RibbonTabColor.Yellow:
                                    ds.ForeColor = cs[StyleColor.TabGroupText_Yellow];
                                    break;
                            }
                        }
					}
					break;

				default:
					// Style names other than these two are not handled here, and false reports
					// that.
					return false;
			}

			return true;
		}

		internal void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			this.Style = xss[XRibbonStyles.ContextTabGroup];
			this.Height = rs.ConstSet[StyleConst.FormTitleHeight];

			Style textStyle = xss[XRibbonStyles.TabGroupText];
			if (Font != null)
			{
				// The style is cloned before its Font is set, so the style held by the set stays
				// unchanged.
				textStyle = textStyle.Clone();
				textStyle.Font = Font;
			}
			_textElement.Style = textStyle;
			_textElement.Height = -1;
		}

		private void UpdateLayoutIfNecessary()
		{
			IRibbonControl ribbonControl = _ribbonItem.RibbonControl;
			if (ribbonControl != null)
			{
				if (this.Visible)
				{
				    // A visible group gets Update(true, true), a hidden one Update(false).
				    ribbonControl.Update(true, true);
				}
				else
				{
					ribbonControl.Update(false);
				}
			}
		}

		private void ReapplyTheme()
		{
			IRibbonControl ribbonControl = _ribbonItem.RibbonControl;
			// Skipped while the control is initializing; otherwise the control updates and this
			// element is marked dirty.
			if (ribbonControl != null && !ribbonControl.Initializing)
			{
				ribbonControl.Update(false);
                this.SetDirty();
			}
		}

		#region Events
		internal void Click()
		{
			// The cast requires the item to be a RibbonContextualTabGroup.
			RibbonContextualTabGroup tabGroup = (RibbonContextualTabGroup)_ribbonItem;

			C1Ribbon ribbon = tabGroup.Ribbon;
			if (ribbon != null)
			{
				XRibbon xRibbon = ribbon.XRibbon;
				// A hidden ribbon is shown first so the tab selection below takes effect on a
				// visible ribbon.
				if (xRibbon.IsHidden)
				{
					xRibbon.ToggleRibbon();
				}

				// Only the first visible, clickable tab is selected. If none qualifies, the
				// selection is left unchanged.
				foreach (RibbonTab tab in tabGroup.Tabs)
				{
					if (tab.Visible && tab.Clickable)
					{
						ribbon.SelectedTab = tab;
						break;
					}
				}
			}

			// Raised even when the group has no ribbon.
			tabGroup.RaiseClick();
		}

		public override Element HitTest(Point pt)
		{
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}

			// In design mode a point inside the bounds but within the margins still misses.
			if (!this.Visible || !this.Bounds.Contains(pt))
			{
				return null;
			}

			Rectangle bounds = this.RenderStyle.MarginsRtl.Deflate(this.Bounds);
			if (bounds.Contains(pt))
			{
				return this;
			}

			return null;
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// Same XOR test: it fires only when the hot state actually changed.
			if (((oldFlags & ElementFlags.HotHitTest) != 0) ^ IsHot)
			{
				RaiseMouseEnterLeave();
			}
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			// Mouse down acts only while the element is hot. A right press prepares the tab area's
			// right click, and the matching mouse up performs it.
			if (IsHot)
			{
				base.OnMouseDown(e);

				switch (e.Button)
				{
					case MouseButtons.Left:
						Click();
						break;

					case MouseButtons.Right:
						C1Ribbon ribbon = _ribbonItem.RibbonControl as C1Ribbon;
						if (ribbon != null)
						{
							ribbon.XRibbon.TabArea.PrepareRightClick(e);
						}
						break;
				}
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// A mouse up while not hot makes the element hot at run time. In design mode a left
			// button up clicks instead.
			if (!IsHot)
			{
				if (!IsDesignMode())
				{
					IsHot = true;
				}
				else
				{
					if (e.Button == MouseButtons.Left)
					{
						Click();
					}
				}
			}
			else
			{
				if (e.Button == MouseButtons.Right)
				{
					C1Ribbon ribbon = _ribbonItem.RibbonControl as C1Ribbon;
					if (ribbon != null)
					{
						ribbon.XRibbon.TabArea.PerformRightClick(e);
					}
				}
			}
		}

		internal void RaiseMouseEnterLeave()
		{
			// Nothing is raised unless the ribbon item is a RibbonTab.
			RibbonTab tab = _ribbonItem as RibbonTab;
			if (tab != null)
			{
				if (IsHot)
				{
					tab.RaiseMouseEnter();
				}
				else
				{
					tab.RaiseMouseLeave();
				}
			}
		}
		#endregion
	}
}
