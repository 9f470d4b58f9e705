/*
 * Customizes the design-time collection editor dialog. When the form is created it is resized and
 * given the dialog font. The property grid inside the framework's form is located by control name,
 * gets a context menu for reset, sort order and help toggle, and has its toolbar hidden. The
 * caption is then built from the edited object and property. Sort and help choices live in static
 * fields, so every later dialog in the process reopens with them. The menu is disposed when the
 * form is hidden. List entries show a shortened type name plus the item's Name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.SplitContainer.Localization;

namespace C1.Win.SplitContainer.Design
{
	/// <summary>
	/// Base class for collection editors.
	/// </summary>
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class BaseCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Static, so the last choice carries over to every editor instance and every dialog opened
		/// later.
		/// </summary>
		private static PropertySort _lastUsedPropertySort = PropertySort.Categorized;
		private static bool _lastUsedHelpVisible = true;
		/// <summary>
		/// Set by CreateCollectionForm; the menu and grid handlers below depend on it having run
		/// first.
		/// </summary>
		private CollectionForm _cf = null;
		/// <summary>
		/// Stays null when the grid can't be found by name, and then no menu or remembered settings
		/// are applied.
		/// </summary>
		private PropertyGrid _pg = null;
		private ToolStripMenuItem _resetMenuItem = null;
		private ToolStripMenuItem _categorizedMenuItem = null;
		private ToolStripMenuItem _alphabeticMenuItem = null;
		private ToolStripMenuItem _descriptionMenuItem = null;
		private ContextMenuStrip _menuStrip = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseCollectionEditor"/> class using the specified
		/// collection type.
		/// </summary>
		/// <param name="type">An array of <see cref="Type"/> objects that indicate the kinds of new items the collection can
		/// contain.</param>
		public BaseCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override CollectionForm CreateCollectionForm()
		{
			_cf = base.CreateCollectionForm();

			_cf.Size = new Size(560, 405);
			// Keeps the form's current size and style and swaps only the font face.
			_cf.Font = new Font(SystemFonts.DialogFont.Name, _cf.Font.Size, _cf.Font.Style);
			UpdateControls();
			UpdateFormCaption(_cf);
			// Hiding the form releases the context menu.
			_cf.VisibleChanged += new EventHandler(FormVisibleChanged);
			return _cf;
		}

		private void FormVisibleChanged(object sender, EventArgs e)
		{
			Form f = (Form)sender;
			if (!f.Visible && _menuStrip != null)
			{
				_menuStrip.Dispose();
				_menuStrip = null;
			}
		}

		/// <summary>
		/// Only the top-level TableLayoutPanel named "overArchingTableLayoutPanel" and its direct
		/// children are searched for "propertyBrowser". If either name differs, _pg stays null.
		/// </summary>
		private void UpdateControls()
		{
			_pg = null;
			foreach (Control c in _cf.Controls)
			{
				TableLayoutPanel tlp = c as TableLayoutPanel;
				if (tlp != null && tlp.Name == "overArchingTableLayoutPanel")
				{
					foreach (Control cc in tlp.Controls)
					{
						if (cc.Name == "propertyBrowser")
						{
							_pg = (PropertyGrid)cc;
							break;
						}
					}
					break;
				}
			}
			if (_pg != null)
			{
				_menuStrip = CreateMenuStrip();
				_pg.ContextMenuStrip = _menuStrip;
				_pg.PropertySort = _lastUsedPropertySort;
				_pg.HelpVisible = _lastUsedHelpVisible;
				_pg.ToolbarVisible = false;
			}
		}

		private ContextMenuStrip CreateMenuStrip()
		{
			ContextMenuStrip cms = new ContextMenuStrip();
			ToolStripSeparator tss1 = new ToolStripSeparator();
			ToolStripSeparator tss2 = new ToolStripSeparator();
			_resetMenuItem = new ToolStripMenuItem();
			_descriptionMenuItem = new ToolStripMenuItem();
			_categorizedMenuItem = new ToolStripMenuItem();
			_alphabeticMenuItem = new ToolStripMenuItem();

			cms.Items.AddRange(new ToolStripItem[] { _resetMenuItem, tss1, _categorizedMenuItem, _alphabeticMenuItem, tss2, _descriptionMenuItem });

			_resetMenuItem.Text = DesignStrings.Reset;
			_categorizedMenuItem.Text = DesignStrings.Categorized;
			_alphabeticMenuItem.Text = DesignStrings.Alphabetic;
			_descriptionMenuItem.Text = DesignStrings.Description;
			
			cms.Opening += new CancelEventHandler(contextMenu_Opening);
			_resetMenuItem.Click += new EventHandler(resetMenuItem_Click);
			_categorizedMenuItem.Click += new EventHandler(categorizedMenuItem_Click);
			_alphabeticMenuItem.Click += new EventHandler(alphabeticMenuItem_Click);
			_descriptionMenuItem.Click += new EventHandler(descriptionMenuItem_Click);
			
			return cms;
		}

		/// <summary>
		/// Reset is enabled only on a property row. If its parent is a category or the root, the
		/// owner is the selected object. If the parent is an expanded property, the owner is that
		/// parent row's value. Any other parent kind leaves reset disabled.
		/// </summary>
		private void PrepareMenu()
		{
			bool canReset = false;
			GridItem gi = _pg.SelectedGridItem;
			if (gi != null && gi.GridItemType == GridItemType.Property)
			{
				GridItem pi = gi.Parent;
				PropertyDescriptor pd = gi.PropertyDescriptor;
				if (pi.GridItemType == GridItemType.Category || pi.GridItemType == GridItemType.Root)
					canReset = pd.CanResetValue(_pg.SelectedObject);
				else if (pi.GridItemType == GridItemType.Property)
					canReset = pd.CanResetValue(pi.Value);
			}
			_resetMenuItem.Enabled = canReset;
			_categorizedMenuItem.Checked = _pg.PropertySort == PropertySort.Categorized;
			_alphabeticMenuItem.Checked = _pg.PropertySort == PropertySort.Alphabetical;
			_descriptionMenuItem.Checked = _pg.HelpVisible;
		}

		private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			PrepareMenu();
		}

		/// <summary>
		/// For a nested property the change is reported on the selected object against the parent
		/// property, so the designer records the outer property as changed. For a top-level
		/// property the old and new values are passed. Without a change service nothing is reset,
		/// but the grid is still refreshed.
		/// </summary>
		private void resetMenuItem_Click(object sender, EventArgs e)
		{
			GridItem gi = _pg.SelectedGridItem;
			if (gi != null && gi.GridItemType == GridItemType.Property)
			{  
				GridItem pi = gi.Parent;
				PropertyDescriptor pd = gi.PropertyDescriptor;
				object o = _pg.SelectedObject;
				PropertyDescriptor ppd = null;
				object target = null;
				if (pi.GridItemType == GridItemType.Category || pi.GridItemType == GridItemType.Root)
				{
					// general reset property
					target = o;
				}
				else if (pi.GridItemType == GridItemType.Property)
				{
					// some reset value
					ppd = pi.PropertyDescriptor;
					target = pi.Value;
				}

				// change the value
				if (target != null)
				{
					IComponentChangeService cs = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					if (cs != null)
					{
						if (ppd != null)
						{
							cs.OnComponentChanging(o, ppd);
							pd.ResetValue(target);
							cs.OnComponentChanged(o, ppd, null, null);
						}
						else
						{
							cs.OnComponentChanging(target, pd);
							object oldValue = pd.GetValue(target);
							pd.ResetValue(target);
							cs.OnComponentChanged(target, pd, oldValue, pd.GetValue(target));
						}
					}
				}
				_pg.Refresh();
			}
		}

		private void categorizedMenuItem_Click(object sender, EventArgs e)
		{
			_pg.PropertySort = PropertySort.Categorized;
			// Remembered so the next dialog opens with the same sort order.
			_lastUsedPropertySort = _pg.PropertySort;
		}

		private void alphabeticMenuItem_Click(object sender, EventArgs e)
		{
			_pg.PropertySort = PropertySort.Alphabetical;
			_lastUsedPropertySort = _pg.PropertySort;
		}

		private void descriptionMenuItem_Click(object sender, EventArgs e)
		{
			_pg.HelpVisible = !_pg.HelpVisible;
			_lastUsedHelpVisible = _pg.HelpVisible;
		}

		/// <summary>
		/// Restricts the item list to a single selection.
		/// </summary>
		protected override bool CanSelectMultipleInstances()
		{
			return false;
		}

		/// <summary>
		/// Uses the type name after its last dot. For example,
		/// C1.Win.SplitContainer.C1SplitContainer with property Panels yields
		/// "C1SplitContainer.Panels Collection Editor" with the default text.
		/// </summary>
		protected virtual void UpdateFormCaption(Form cf)
		{
			if (Context != null)
			{
				object instance = Context.Instance;
				PropertyDescriptor pd = Context.PropertyDescriptor;
				if (instance != null && pd != null)
				{
					string instanceName = instance.GetType().ToString();
					instanceName = instanceName.Substring(instanceName.LastIndexOf('.') + 1);
					cf.Text = string.Format(DesignStrings.CollectionEditorTitle, instanceName, pd.Name);
				}
			}
		}

		protected override string GetDisplayText(object value)
		{
			if (value != null)
			{
				string valueName = value.GetType().ToString();
				// Skips the last dot and the next two characters. For example,
				// "C1.Win.SplitContainer.C1SplitterPanel" gives "SplitterPanel". A name with no
				// dot loses its first two characters.
				valueName = valueName.Substring(valueName.LastIndexOf('.') + 3);
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value);
				// Case-sensitive lookup; a non-empty Name gives "SplitterPanel [panel1]".
				PropertyDescriptor pd = pdc.Find("Name", false);
				if (pd != null)
				{
					string name = (string)pd.GetValue(value);
					if (!string.IsNullOrEmpty(name))
						valueName = string.Format("{0} [{1}]", valueName, name);
				}
				return valueName;
			}
			else
				return base.GetDisplayText(value);
		}
	}
}
