/*
 * Builds the ribbon's tab strip as a row panel that expects child 0 to be the common tab place for
 * ordinary tabs, and every later child to be a contextual tab place for one contextual tab group.
 * Style application and the accessibility child list both walk this layout by casting child 0 and
 * the later children to those two types. Each contextual place paints its background with a brush
 * picked from its group's tab color. A right click works in two steps: a mouse down while the area
 * is hot arms a flag, and the following mouse up uses up that flag and shows the ribbon context
 * menu.
 */
using C1.Framework;
using System.Drawing.Drawing2D;
using C1.Win.Localization;

namespace C1.Win.Ribbon
{
	class XRibbonCommonTabPlace : RowPanel
	{
		internal XRibbonCommonTabPlace()
		{
		}
	}

	class XRibbonContextualTabPlace : RowPanel
	{
		XRibbonContextualTabGroup _tabGroup;
		internal XRibbonContextualTabPlace(XRibbonContextualTabGroup tabGroup)
		{
			_tabGroup = tabGroup;
		}
		internal XRibbonContextualTabGroup TabGroup
		{
			get { return _tabGroup; }
		}

		/// <summary>
		/// Handles only the style named "ContextTabPlace" and returns true for it; any other style
		/// name returns false and is left unchanged.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			XStyleSet xss = (XStyleSet)ds.Owner;
			RibbonStyle rs = xss.RibbonStyle;
			if (ds.Name == "ContextTabPlace")
			{
				ds.Border = Util.ThickScale(0, 0, 0, 1);
				StyleBrush sb = StyleBrush.None;
				// A color with no case here leaves the brush at StyleBrush.None.
				switch (_tabGroup.TabColor)
				{
					case RibbonTabColor.Blue: sb = StyleBrush.TabGroup_Blue; break;
					case RibbonTabColor.Cyan: sb = StyleBrush.TabGroup_Cyan; break;
					case RibbonTabColor.Green: sb = StyleBrush.TabGroup_Green; break;
					case RibbonTabColor.Orange: sb = StyleBrush.TabGroup_Orange; break;
					case RibbonTabColor.Red: sb = StyleBrush.TabGroup_Red; break;
					case RibbonTabColor.Violet: sb = StyleBrush.TabGroup_Violet; break;
					case RibbonTabColor.Yellow: sb = StyleBrush.TabGroup_Yellow; break;					
				}
				// The brush provider is built from the group's bounds, not from this place's own
				// bounds.
				ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(sb, _tabGroup.GetTabGroupBounds(rs));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets this place's style, then restyles each contextual tab it holds, passing null as the
		/// second argument.
		/// </summary>
		internal void ApplyStyleSet(XStyleSet xss)
		{
			this.Style = xss[XRibbonStyles.ContextTabPlace];
			foreach (XRibbonTab tab in Children)
			{
				tab.ApplyStyleSet(xss, null);
			}
		}
	}

	class XRibbonTabArea : RowPanel, IRibbonAccessibleElement
	{
		C1Ribbon _ribbon;
		ElementAccessibleObject _accObject;
		
		XRibbonCommonTabPlace _commonTabPlace;		
		/// <summary>
		/// Set by PrepareRightClick and cleared by PerformRightClick, so a menu opens only for a
		/// right-button up that follows a right-button down handled here.
		/// </summary>
		bool _readyForRightClick;

		#region Accessibility

		Element IRibbonAccessibleElement.Element
		{
			get { return this; }
		}

		System.Windows.Forms.AccessibleObject IRibbonAccessibleElement.AccessibleObject
		{
			get
			{
				if (_accObject == null)
				{
					_accObject = new ElementAccessibleObject(this);
				}
				return _accObject;
			}
		}

		System.Windows.Forms.AccessibleRole IRibbonAccessibleElement.Role
		{
			get { return System.Windows.Forms.AccessibleRole.PageTabList; }
		}

		string IRibbonAccessibleElement.Name
		{
			get
			{
				return "Ribbon Tabs";
			}
		}

		string IRibbonAccessibleElement.Value
		{
			get { return string.Empty; }
			set { }
		}

		System.Windows.Forms.AccessibleStates IRibbonAccessibleElement.State
		{
			get { return System.Windows.Forms.AccessibleStates.None; }
		}

		/// <summary>
		/// Lists visible common tabs first, then the visible tabs of each visible contextual place.
		/// A hidden contextual place leaves out all of its tabs, even ones that are visible
		/// themselves.
		/// </summary>
		System.Collections.ArrayList IRibbonAccessibleElement.Children
		{
			get 
			{
				System.Collections.ArrayList al = new System.Collections.ArrayList();

				ElementList elms = Children;
				foreach (XRibbonTab tab in ((XRibbonCommonTabPlace) elms[0]).Children)
				{
					if (tab.Visible) al.Add(tab);
				}

				for (int i = 1; i < elms.Count; i ++)
				{
					XRibbonContextualTabPlace ctxTabPlace  = (XRibbonContextualTabPlace) elms[i];
					if (!ctxTabPlace.Visible) continue;
					foreach (XRibbonTab ctxTab in ctxTabPlace.Children)
					{
						if (ctxTab.Visible) al.Add(ctxTab);
					}
				}
				return al;
			}
		}

		string IRibbonAccessibleElement.DefaultAction
		{
			get { return string.Empty; }
		} 

		void IRibbonAccessibleElement.DoDefaultAction()
		{
		}

		void IRibbonAccessibleElement.Focus()
		{			
		}
		#endregion // Accessibility




		/// <summary>
		/// The common place is added as child 0, which ApplyStyleSet and the accessibility child
		/// list depend on.
		/// </summary>
		internal XRibbonTabArea(C1Ribbon ribbon)
		{
			_ribbon = ribbon;
			HitTestable = true;

			_commonTabPlace = new XRibbonCommonTabPlace();
			Children.Add(_commonTabPlace);
		}

		internal XRibbonCommonTabPlace CommonTabPlace
		{
			get { return _commonTabPlace; }			
		}

		internal void ApplyStyleSet(XStyleSet xss)
		{
			this.Style = xss[XRibbonStyles.TabArea];
			_commonTabPlace.Style = xss[XCommonStyles.SpreadContents];			
			foreach (XRibbonTab tab in _commonTabPlace.Children)
			{
				tab.ApplyStyleSet(xss, null);				
			}
			// Starts at 1 to skip the common place, which is styled above.
			for (int i = 1; i < Children.Count; i++)
			{
				((XRibbonContextualTabPlace)Children[i]).ApplyStyleSet(xss);
			}
		}


		/// <summary>
		/// Ignored unless the area is hot, so no right click gets armed then.
		/// </summary>
		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (IsHot)
			{
				base.OnMouseDown(e);
				if (e.Button == System.Windows.Forms.MouseButtons.Right) PrepareRightClick(e);
			}
		}

		/// <summary>
		/// While not hot, this up event only marks the area hot and is swallowed, so neither base
		/// handling nor the right click runs for it.
		/// </summary>
		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (!IsHot)
			{
				// Workaround for detecting click over Tab Header button 
				IsHot = true;
				return;
			}
			base.OnMouseUp(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Right) PerformRightClick(e);
		}

		internal void PrepareRightClick(System.Windows.Forms.MouseEventArgs e)
		{
			_readyForRightClick = true;
		}

		internal void PerformRightClick(System.Windows.Forms.MouseEventArgs e)
		{
			if (_readyForRightClick)
			{
				_readyForRightClick = false;
				if (_ribbon.AllowContextMenu)
				{
					// e.Location is converted with the ribbon's PointToScreen to place the menu on
					// screen.
					_ribbon.XRibbon.ContextMenuHolder.ShowRibbonContextMenu(_ribbon, false, true, _ribbon.PointToScreen(e.Location), _ribbon);
				}
			}
		}
	}
}
