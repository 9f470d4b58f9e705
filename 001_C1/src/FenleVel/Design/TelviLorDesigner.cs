using C1.Win.Localization.Design;
using C1.Util.Design;
using C1.FenleVel.Localization;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// TelviLorDesigner class, implements design-time support for FenleVel component.
	/// </summary>
	public class TelviLorDesigner : ComponentDesigner
	{
		DesignerActionListCollection _actionLists;

		/// <summary>
		/// The action lists are built once on first access and cached, so the same instances are
		/// returned afterwards.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// create actionLists if not already created
				if (_actionLists == null)
				{
					_actionLists = new DesignerActionListCollection();
					// The cast yields null if the component is not a TelviLor; that null is
					// passed on as is.
					_actionLists.Add(new DocumentViewersActionList(base.Component as TelviLor));
					_actionLists.Add(new LocalizeActionList((IComponent)base.Component, this));
					string ahdr = string.Format(Strings.About.AboutFmt, "TelviLor");
					_actionLists.Add(new C1AboutActionList(Component, Component, ahdr));
				}
				return _actionLists;
			}
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
		}
	}
}
