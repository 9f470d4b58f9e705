/*
 * Exposes ribbon elements, drop-down popups, the ribbon control and the status bar to
 * accessibility clients. ElementAccessibleObject forwards name, value, role, state, default action
 * and focus to the wrapped IRibbonAccessibleElement. It works out screen bounds, parent and
 * sibling navigation from the element tree. The three ControlAccessibleObject subclasses act as
 * roots: each takes its children from a GetAccChildren list (the drop-down pane, the XRibbon or
 * the XStatusBar) and hit-tests those children before itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Framework;

namespace C1.Win.Ribbon
{
	#region ElementAccessibleObject

	internal class ElementAccessibleObject : AccessibleObject
	{
		/// <summary>
		/// Every override dereferences this element without a null check.
		/// </summary>
		protected IRibbonAccessibleElement _rae = null;

		public ElementAccessibleObject( IRibbonAccessibleElement rae )
		{
			_rae = rae;
		}

		public override string Name
		{
			get 
			{
				return _rae.Name;
			}
			// Assigned names are ignored; the getter always reports the element's own name.
			set
			{
			}
		}

		public override string Value
		{
			get 
			{
				return _rae.Value;
			}
			set
			{
				_rae.Value = value;
			}
		}

		public override AccessibleRole Role
		{
			get 
			{
				return _rae.Role;
			}
		}

		public override AccessibleStates State
		{
			get 
			{
				return _rae.State;
			}
		}

		public override Rectangle Bounds
		{
			get 
			{
				Element elem = _rae.Element;
				// A hidden element, or one with no host, reports an empty rectangle. GetBounds
				// gives coordinates in the host XView's client area, which RectangleToScreen
				// converts to screen space.
				if (elem.IsVisible)
				{
					XView xview = (XView)elem.HostControl;
					if (xview != null)
						return xview.RectangleToScreen(xview.GetBounds(elem));
				}
				return Rectangle.Empty;
			}
		}

		public override AccessibleObject Parent
		{
			get 
			{
				Element elem;
                // Toolbars and toggle groups are skipped, so their items report the next
                // accessible ancestor as parent. With no such ancestor, the host control's
                // accessibility object is the parent.
                for (elem = _rae.Element.Parent; elem != null; elem = elem.Parent)
                {
                    IRibbonAccessibleElement r;
					if ((r = elem as IRibbonAccessibleElement) != null && !(r is XRibbonToolBar) && !(r is XRibbonToggleGroup))
						return r.AccessibleObject;
				}
				Control c = _rae.Element.HostControl;
				if (c != null)
					return c.AccessibilityObject;
				return null;
			}
		}

		public override string DefaultAction
		{
			get 
			{
				return _rae.DefaultAction;
			}
		}

		public override void DoDefaultAction()
		{
			_rae.DoDefaultAction();
		}

		/// <summary>
		/// An index outside 0..Count-1 returns null; for example, with 3 children, index 3 gives
		/// null.
		/// </summary>
		public override AccessibleObject GetChild(int index)
		{
			ArrayList children = _rae.Children;
			if (children != null)
			{
				if (index >= 0 &&
					index < children.Count)
					return ((IRibbonAccessibleElement)children[index]).AccessibleObject;
			}
			return null;
		}

		public override int GetChildCount()
		{
			ArrayList children = _rae.Children;
			if (children == null)
				return 0;
			return children.Count;
		}

		/// <summary>
		/// Children are tested before this element, so the deepest element containing the point
		/// wins. Both x and y and Bounds are in screen coordinates.
		/// </summary>
		public override AccessibleObject HitTest(int x, int y)
		{
			ArrayList children = _rae.Children;
			if (children != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					AccessibleObject hitObj = (((IRibbonAccessibleElement)children[i]).AccessibleObject).HitTest(x, y);
					if (hitObj != null)
						return hitObj;
				}
			}

			if (Bounds.Contains(x, y))
				return this;

			return null;
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			AccessibleObject navAccObj = null;

			if (navdir == AccessibleNavigation.FirstChild ||
				navdir == AccessibleNavigation.LastChild)
			{
				// Get child element and return its AccessibleObject.
				ArrayList children = _rae.Children;
				if (children != null && children.Count > 0)
				{
					if (navdir == AccessibleNavigation.FirstChild)
						navAccObj = ((IRibbonAccessibleElement)children[0]).AccessibleObject;
					else
						navAccObj = ((IRibbonAccessibleElement)children[children.Count-1]).AccessibleObject;
				}
			}
			else
			{
				// Get parent's children and find this object in the list, return sibling AccessibleObject
				ArrayList siblings = null;
				// The parent's type decides which list holds the siblings. Any other parent type
				// leaves siblings null, so sibling navigation returns null.
				AccessibleObject parent = Parent;
				if (parent is ElementAccessibleObject)
					siblings = (((ElementAccessibleObject)parent)._rae).Children;
				else if (parent is RibbonAccessibleObject)
					siblings = ((RibbonAccessibleObject)parent).XRibbon.GetAccChildren();
				else if (parent is StatusBarAccessibleObject)
					siblings = ((StatusBarAccessibleObject)parent).XStatusBar.GetAccChildren();
				else if (parent is PopupAccessibleObject)
					siblings = ((PopupAccessibleObject)parent).XPane.GetAccChildren();
				
			
				if (siblings != null)
				{
					if (siblings != null)
					{
						// find own index in children list.
						int rootIdx = -1;
						// The match is by reference, so this object is found only if the sibling's
						// AccessibleObject returns this same instance.
						for (int i = 0; i < siblings.Count; i++)
						{
							if (this == ((IRibbonAccessibleElement)siblings[i]).AccessibleObject)
							{
								rootIdx = i;
								break;
							}
						}
						// Try to find previous or next sibling.
						if (rootIdx >= 0)
						{
							// Previous, Left and Up step back; every other direction steps
							// forward. With 4 siblings, index 0 with Previous gives null, and
							// index 3 with Next gives null.
							if (navdir == AccessibleNavigation.Previous ||
								navdir == AccessibleNavigation.Left ||
								navdir == AccessibleNavigation.Up )
							{
								if (rootIdx > 0)
									navAccObj = ((IRibbonAccessibleElement)siblings[rootIdx-1]).AccessibleObject;
							}
							else
							{
								if (rootIdx < siblings.Count - 1)
									navAccObj = ((IRibbonAccessibleElement)siblings[rootIdx+1]).AccessibleObject;
							}
						}
					}
				}
			}
			

			return navAccObj;
		}

		public override void Select(AccessibleSelection flags)
		{
			// Only TakeFocus is handled here, by focusing the element; all other flag combinations
			// go to the base implementation.
			if ((flags & AccessibleSelection.TakeFocus) == AccessibleSelection.TakeFocus)
			{
				_rae.Focus();
			}
			else
				base.Select(flags);
		}

	}

	#endregion

	#region PopupAccessibleObject

	/// <summary>
	/// Root accessibility object for a drop-down popup form, built on the popup's XView. Its
	/// children come from the owner drop-down's pane.
	/// </summary>
	internal class PopupAccessibleObject : Control.ControlAccessibleObject
	{
		private BasePopupForm _popupForm;

		public PopupAccessibleObject(BasePopupForm popupForm) : base(popupForm.XView)
		{
			_popupForm = popupForm;
		}

		internal XRibbonDropDownPane XPane
		{
			get
			{
				return _popupForm.OwnerDropDown.DropDownPane;
			}
		}

		public override Rectangle Bounds
		{
			get
			{
				// XView.Bounds is relative to the popup form, so it is converted to screen
				// coordinates through the form.
				return _popupForm.RectangleToScreen(_popupForm.XView.Bounds);
			}
		}

		public override AccessibleRole Role
		{
			get
			{
				return _popupForm.PopupRole;
			}
		}

		public override string Name
		{
			get 
			{
				// Every popup reports this fixed name, and the setter discards new names.
				return "PopupXView";
			}
			set
			{
			}
		}

		public override AccessibleObject GetChild(int index)
		{
			ArrayList ls = XPane.GetAccChildren();
			if (index >= 0 && index < ls.Count)
				return ((IRibbonAccessibleElement)ls[index]).AccessibleObject;
			return null;
		}

		public override int GetChildCount()
		{
			return XPane.GetAccChildren().Count;
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			ArrayList ls = XPane.GetAccChildren();
			for (int i = 0; i < ls.Count; i++)
			{
				AccessibleObject hitObj = (((IRibbonAccessibleElement)ls[i]).AccessibleObject).HitTest(x, y);
				if (hitObj != null)
					return hitObj;
			}
			if (Bounds.Contains(x, y))
				return this;
			return null;
		}
	}

	#endregion

	#region RibbonAccessibleObject

	/// <summary>
	/// Root accessibility object for the ribbon control; its children are the XRibbon's accessible
	/// children.
	/// </summary>
	internal class RibbonAccessibleObject : Control.ControlAccessibleObject
	{
		public RibbonAccessibleObject(C1Ribbon ribbon) : base(ribbon)
		{
		}

		internal XRibbon XRibbon
		{
			get
			{
				return ((C1Ribbon)Owner).XRibbon;
			}
		}

		public override Rectangle Bounds
		{
			get
			{
				// Owner.Bounds is in the parent's client coordinates, so the parent is needed for
				// the conversion. An unparented ribbon reports empty bounds, so HitTest can then
				// match only its children.
				Control p = Owner.Parent;
				if (p != null)
					return p.RectangleToScreen(Owner.Bounds);
				return Rectangle.Empty;
			}
		}

		public override AccessibleRole Role
		{
			get
			{
				// An explicit AccessibleRole on the control wins; the Default role falls back to
				// PropertyPage.
				var role = Owner.AccessibleRole;
				if (role != AccessibleRole.Default)
					return role;
				return AccessibleRole.PropertyPage;
			}
		}

		public override string Name
		{
			get 
			{
				// The name is chosen in order: the control's AccessibleName, then its Name, then
				// the literal "Ribbon".
				string ownerAccName = Owner.AccessibleName;
				if (string.IsNullOrEmpty(ownerAccName))
					ownerAccName = ((C1Ribbon)Owner).Name;

				if (!string.IsNullOrEmpty(ownerAccName))
					return ownerAccName;

				return "Ribbon";
			}
			set
			{
				// Writing to the owner makes the assigned name the first choice for the getter.
				Owner.AccessibleName = value;
			}
		}

		public override AccessibleObject GetChild(int index)
		{
			ArrayList ls = XRibbon.GetAccChildren();
			if (index >= 0 && index < ls.Count)
				return ((IRibbonAccessibleElement)ls[index]).AccessibleObject;
			return null;
		}

		public override int GetChildCount()
		{
			return XRibbon.GetAccChildren().Count;
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			ArrayList ls = XRibbon.GetAccChildren();
			for (int i = 0; i < ls.Count; i++)
			{
				AccessibleObject hitObj = (((IRibbonAccessibleElement)ls[i]).AccessibleObject).HitTest(x, y);
				if (hitObj != null)
					return hitObj;
			}
			if (Bounds.Contains(x, y))
				return this;
			return null;
		}
	}

	#endregion

	#region StatusBarAccessibleObject

	/// <summary>
	/// Root accessibility object for the status bar. It follows the ribbon's scheme for bounds,
	/// role, name and children, with "Status Bar" as the last fallback name.
	/// </summary>
	internal class StatusBarAccessibleObject : Control.ControlAccessibleObject
	{
		public StatusBarAccessibleObject(C1StatusBar statusBar) : base(statusBar)
		{
		}

		internal XStatusBar XStatusBar
		{
			get
			{
				return ((C1StatusBar)Owner).XStatusBar;
			}
		}

		public override Rectangle Bounds
		{
			get
			{
				Control p = Owner.Parent;
				if (p != null)
					return p.RectangleToScreen(Owner.Bounds);
				return Rectangle.Empty;
			}
		}

		public override AccessibleRole Role
		{
			get
			{
				var role = Owner.AccessibleRole;
				if (role != AccessibleRole.Default)
					return role;
				return AccessibleRole.PropertyPage;
			}
		}

		public override string Name
		{
			get 
			{
				string ownerAccName = Owner.AccessibleName;
				if (string.IsNullOrEmpty(ownerAccName))
					ownerAccName = ((C1StatusBar)Owner).Name;

				if (!string.IsNullOrEmpty(ownerAccName))
					return ownerAccName;

				return "Status Bar";
			}
			set
			{
				Owner.AccessibleName = value;
			}
		}

		public override AccessibleObject GetChild(int index)
		{
			ArrayList ls = XStatusBar.GetAccChildren();
			if (index >= 0 && index < ls.Count)
				return ((IRibbonAccessibleElement)ls[index]).AccessibleObject;
			return null;
		}

		public override int GetChildCount()
		{
			return XStatusBar.GetAccChildren().Count;
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			// The children list is read again on each call, so results follow the status bar's
			// current content.
			ArrayList ls = XStatusBar.GetAccChildren();
			for (int i = 0; i < ls.Count; i++)
			{
				AccessibleObject hitObj = (((IRibbonAccessibleElement)ls[i]).AccessibleObject).HitTest(x, y);
				if (hitObj != null)
					return hitObj;
			}
			if (Bounds.Contains(x, y))
				return this;
			return null;
		}
	}

	#endregion

}
