/*
 * Supplies a designer smart-tag list that holds a single About action for a component. The action
 * text is built from a format string and the product object's type name, and invoking the action
 * opens the about box through ProviderInfo.
 */
using SmartAssembly.Attributes;
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using C1.Util.Licensing;

namespace C1.Util.Design
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[DoNotObfuscateType]
	internal class C1AboutActionList : DesignerActionList
	{
		private object _c1product;
		private static readonly string s_display = "About {0}";
		private string _display;

		public C1AboutActionList(IComponent component, object c1product)
			: base(component)
		{
			_c1product = c1product;
		}

		public C1AboutActionList(IComponent component, object c1product, string display)
			: base(component)
		{
			_c1product = c1product;
			_display = display;
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			if (_c1product == null) 
				return null;
			// A null or empty custom format falls back to "About {0}", and {0} receives the short
			// type name of the product object, not of the designed component.
			var content = string.Format(string.IsNullOrEmpty(_display) ? s_display : _display, _c1product.GetType().Name);
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			// The action is bound to ShowAboutBox by name, so renaming that method breaks the
			// item.
			items.Add(new DesignerActionMethodItem(this, "ShowAboutBox", content, "About", true));
			return items;
		}

		public void ShowAboutBoxEventHandler(object sender, EventArgs e)
		{
			ShowAboutBox();
		}

		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(_c1product);
		}
	}
}
