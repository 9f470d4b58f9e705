using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// SizingGrip lets resize form by dragging (similar to the sizing box) though couldn't be hit in order to leave the space 
	/// for moving while dragging.
	/// </summary>
	internal class XSizingGrip : RowPanel, IRibbonAccessibleElement
	{
		/// <summary>
		/// Created lazily and then reused for the lifetime of the grip.
		/// </summary>
		private ElementAccessibleObject _accObject;

		internal XSizingGrip()
		{
		}

		#region IRibbonAccessibleElement

		Element IRibbonAccessibleElement.Element
		{
			get { return this; }
		}

		AccessibleObject IRibbonAccessibleElement.AccessibleObject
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

		AccessibleRole IRibbonAccessibleElement.Role
		{
			get { return AccessibleRole.Grip; }
		}

		string IRibbonAccessibleElement.Name
		{
			// This fixed accessible name is not localized.
			get { return "Sizing Grip"; }
		}

		string IRibbonAccessibleElement.Value
		{
			get { return string.Empty; }
			set { }
		}

		AccessibleStates IRibbonAccessibleElement.State
		{
			get { return AccessibleStates.None; }
		}

		System.Collections.ArrayList IRibbonAccessibleElement.Children
		{
			get { return null; }
		}

		string IRibbonAccessibleElement.DefaultAction
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The grip has no default action and cannot take focus.
		/// </summary>
		void IRibbonAccessibleElement.DoDefaultAction()
		{
		}

		void IRibbonAccessibleElement.Focus()
		{
		}

		#endregion
	}
}
