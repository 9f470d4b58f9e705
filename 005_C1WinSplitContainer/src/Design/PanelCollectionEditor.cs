using System;
using System.Reflection;
using System.ComponentModel.Design;
using C1.Win.SplitContainer.Localization;

namespace C1.Win.SplitContainer.Design
{
	/// <summary>
	/// Collection editor for the <b>PanelCollection</b> type.
	/// </summary>
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class PanelCollectionEditor : BaseCollectionEditor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PanelCollectionEditor"/> class using the specified
		/// collection type.
		/// </summary>
		/// <param name="type">An array of <see cref="Type"/> objects that indicate the kinds of new items the collection can
		/// contain.</param>
		public PanelCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override Type[] CreateNewItemTypes()
		{
			return new Type[] { typeof(C1SplitterPanel) };
		}

		/// <summary>
		/// The default text numbers the new panel after the current count; for example, with 2
		/// panels the new one is titled "Panel 3".
		/// </summary>
		protected override object CreateInstance(Type itemType)
		{
			C1SplitterPanel c = (C1SplitterPanel)base.CreateInstance(itemType);
			if (c != null)
			{
				if (Context != null)
				{
					C1SplitContainer sc = Context.Instance as C1SplitContainer;
					if (sc != null)
						c.Text = string.Format(DesignStrings.PanelName, sc.Panels.Count + 1);
				}
			}

			return c;
		}

		protected override string GetDisplayText(object value)
		{
			if (value != null)
			{
				C1SplitterPanel c = (C1SplitterPanel)value;
				return string.Format("{0} [{1}]", c.Name, c.Text);
			}
			else
				return base.GetDisplayText(value);
		}

		/// <summary>
		/// The rebuild is wrapped in BeginUpdate/EndUpdate so the collection handles the
		/// remove-and-add sequence as one batch. The finally block ends the update even if SetItems
		/// throws.
		/// </summary>
		protected override object SetItems(object editValue, object[] value)
		{
			object obj = null;
			PanelCollection pc = editValue as PanelCollection;
			if (pc == null)
			{
				obj = base.SetItems(editValue, value);
			}
			else
			{
				pc.BeginUpdate();
				try
				{
					obj = base.SetItems(editValue, value);
				}
				finally
				{
					pc.EndUpdate();
				}
			}
			return obj;
		}
	}
}
