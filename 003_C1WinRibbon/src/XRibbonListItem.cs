using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Ribbon element shown as one entry of a list; it gives key tips from its stored tip and its
	/// first label's text, and passes clicks on to the owning RibbonListItem.
	/// </summary>
	internal class XRibbonListItem : XRibbonElement, IKeyTipOwner
	{
		private string _keyTip;

		internal XRibbonListItem( IRibbonItem ribbonItem ) : base( ribbonItem )
		{
			_keyTip = string.Empty;
		}

		#region IKeyTipOwner Members

		string IKeyTipOwner.GetKeyTip()
		{
			return GetFinalKeyTip();
		}

		Point IKeyTipOwner.GetLocation( Size size, Rectangle rc )
		{
			// The key tip sits 9 pixels in from the leading edge (the right edge when Rtl) and is
			// raised by a third of the row height, e.g. a row at Y=30 with height 24 gives y=22.
			int x = ( Rtl ) ? rc.Right - size.Width - 9 : rc.X + 9;
			int y = rc.Y - ( rc.Height / 3 );
			return new Point( x, y );
		}

		IKeyTipGenerator IKeyTipOwner.PerformAction()
		{
			DoClick();

			// Returning null means a click through the key tip opens no further key tip level.
			return null;
		}

		#endregion

		internal string KeyTip
		{
			get{ return _keyTip; }
			set{ _keyTip = value; }
		}

		internal override string GetItemKeyTip()
		{
			return _keyTip;
		}

		internal override string GetItemKeyLabel()
		{
			string keyTip = string.Empty;
			// Only a first child that is an XRibbonLabel supplies the key label; in every other
			// case the result is an empty string.
			if ( HasChildren )
			{
				XRibbonLabel label = Children[0] as XRibbonLabel;
				if ( label != null )
				{
					keyTip = label.Text;
				}
			}
			return keyTip;
		}

		internal void EnumerateButtons( List< IKeyTipOwner > list )
		{
			foreach ( Element e in this.Children )
			{
				XRibbonButton btn = e as XRibbonButton;
				// Only visible buttons that have HotHitTest set are added, appended to the
				// caller's list in child order.
				if ( btn != null && btn.Visible && btn.GetFlags( ElementFlags.HotHitTest ) )
				{
					list.Add( btn );
				}
			}
		}

		protected override AccessibleRole AccRole
		{
			get{ return AccessibleRole.ListItem; }
		}

		protected override string AccName
		{
			get
			{
				// The index among the parent's children is appended, so the third child is named
				// "List Item 2"; with no parent, only the prefix is returned.
				string strName = "List Item ";
				Element parent = Parent;
				if ( parent != null )
				{
					int nIndex = parent.Children.IndexOf( this );
					if ( nIndex >= 0 )
						strName += nIndex.ToString();
				}
				return strName;
			}
		}

		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList children = new ArrayList();
				RibbonUtil.EnumAccItems( children, this.Children );
				return children;
			}
		}

		internal override void DoClick()
		{
			ClickElement();
			RaiseClick();
		}

		public override void OnClick( EventArgs e )
		{
			// Hot is cleared before the click and set again only if the element is still hot after
			// it.
			IsHot = false;
			DoClick();
			if ( RibbonUtil.IsElementHot( this ) )
				IsHot = true;
		}

		protected override bool UpdateStyle( DynamicStyle ds, Element te )
		{
			RibbonStyle rs = ( ( XStyleSet )ds.Owner ).RibbonStyle;

			if ( ds.Name == "ListItem" )
			{
				// The hot brush and scaled border apply only when the item is hit-testable and
				// hot; other styles return false.
				if ( HitTestable && IsHot )
				{
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider( StyleBrush.DropDownHotItem );
					ds.Border = Util.ThickScale( 1 );
				}
				return true;
			}
			return false;
		}

		internal override void ApplyStyleSet( XStyleSet xss )
		{
			this.Style = xss[XAppMenuStyles.ListItem];
			if ( !HasChildren )
				return;

			foreach ( Element e in this.Children )
			{
				// A single separator child makes the whole item not hit-testable.
				if ( e is XRibbonSeparator )
				{
					this.HitTestable = false;
					break;
				}
			}

			foreach ( Element e in this.Children )
			{
				XRibbonElement childElement = e as XRibbonElement;
				if ( childElement != null )
				{
					childElement.ApplyStyleSet( xss );
				}
			}
		}

		protected override void LayoutChildren( Graphics g )
		{
			base.LayoutChildren( g );
			if ( HasChildren )
			{
				XRibbonLabel label = Children[0] as XRibbonLabel;
				if ( label != null )
					label.TextElement.UpdateListItemText( g );
			}
		}

		protected override void OnStateChanged( ElementFlags oldFlags )
		{
			base.OnStateChanged( oldFlags );
			// OnHotChanged runs only when the Hot flag really changed.
			if ( IsHot != ( ( oldFlags & ElementFlags.Hot ) == ElementFlags.Hot ) )
				OnHotChanged();
		}

        private void RaiseClick()
        {
            RibbonListItem ribbonItem = RibbonItem as RibbonListItem;
            if ( ribbonItem != null )
            {
                ribbonItem.RaiseClick();
            }
        }
    }

}
