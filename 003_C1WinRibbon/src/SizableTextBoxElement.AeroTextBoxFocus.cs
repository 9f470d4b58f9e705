using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal partial class SizableTextBoxElement
	{
		private partial class AeroTextBox
		{
			/// <summary>
			/// The ribbon remembers the control that had the focus before one of its editors took
			/// it, so that Util.RestoreFocus can give it back when editing ends.
			/// </summary>
			protected override void WmSetFocus(ref Message m)
			{
				ITextBoxHolder owner = Owner;
				if (owner == null || owner.RibbonItem == null)
					return;
				IRibbonControl rc = ((IRibbonItem)owner.RibbonItem).RibbonControl;
				Control previous = Control.FromChildHandle(m.WParam);
				if (rc != null && previous != null && !(previous is AeroTextBox) && rc.PreviousFocus == null)
					rc.PreviousFocus = previous;
			}
		}
	}
}
