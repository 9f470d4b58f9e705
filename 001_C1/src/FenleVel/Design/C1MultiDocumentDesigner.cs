/*
 * Builds the design-time smart-tag panel for a C1MultiDocument: a list of viewer components on the
 * same design surface, a localization list and an about entry. DocumentViewersActionList scans the
 * container each time its items are requested and keeps up to ten viewers whose Document property
 * accepts the document. It shows them as the boolean properties Viewer0 to Viewer9, which the
 * panel reads and writes by name. Checking a box assigns the document to that viewer, and clearing
 * it sets the viewer's Document to null. The shared _viewers list must be filled by
 * GetSortedActionItems before those properties return anything but false. A
 * PageColumnDefCollection editor also routes forms that close with a Cancel result through their
 * Cancel button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using C1.Win.Localization.Design;
using C1.Util.Design;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Design {
	/// <summary>
	/// Provides a design-time support for the <see cref="C1MultiDocument"/> control.
	/// </summary>
	public class C1MultiDocumentDesigner : ComponentDesigner {
		
		// ** fields
		private DesignerActionListCollection _actionLists;

		#region ** overrides
		/// <summary>
		/// Gets the primary set of action items associated with this designer.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				// The lists are built once, on first access, and the same cached collection is
				// returned afterwards.
				if (_actionLists == null) {
					_actionLists = new DesignerActionListCollection();
					_actionLists.Add(new DocumentViewersActionList(Component as C1MultiDocument));
					_actionLists.Add(new LocalizeActionList(Component, this));
					// The about caption is the localized format string filled with the control
					// name.
					string aboutStr = string.Format(Strings.About.AboutFmt, "C1MultiDocument");
					_actionLists.Add(new C1AboutActionList(Component, Component, aboutStr));
				}
				return _actionLists;
			}
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// 
		/// <param name="component">
		/// The <see cref="C1MultiDocument"/> instance to associate with the designer.
		/// </param>
		public override void Initialize(IComponent component) {
			base.Initialize(component);
		}
		#endregion
	}

	#region DocumentViewersActionList

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class DocumentViewersActionList : DesignerActionList {
		private const string viewerAssemblyName = "C1.Win.PrintPreview.5";
		private const int MaxViewers = 10;
		private const string c_category = "Viewers";

		private List<Viewer> _viewers = new List<Viewer>(); // control itself and assosicated property descriptor

		public DocumentViewersActionList(TelviLor document)
			: base(document) {
		}

		public DocumentViewersActionList(C1MultiDocument document)
			: base(document) {
		}

		/// <summary>
		/// Accepts any type that Utils.IsC1DocumentType recognizes, or plain object; any other
		/// property type rejects the component.
		/// </summary>
		private bool SupportedPropertyType(Type propertyType) {
			return (Utils.IsC1DocumentType(propertyType) || propertyType == typeof(object));
		}
		
		/// <summary>
		/// Returns true only for a component from the assembly named viewerAssemblyName that has a
		/// supported Document property. If the component's designer also exposes a supported
		/// Document property, that descriptor replaces the component's own.
		/// </summary>
		private bool FindDocumentProperty(object o, IDesignerHost host, out object viewer, out PropertyDescriptor pd) {
			viewer = null;
			pd = null;

			Type type = o.GetType();
			// The comparison uses only the simple assembly name, so components from every other
			// assembly are skipped.
			if (type.Assembly.GetName().Name != viewerAssemblyName)
				return false;

			pd = TypeDescriptor.GetProperties(type)["Document"];
			if (pd == null)
				return false;
			// normally we should have destination properties of type TelviLor only
			// however if C1MultiDocument has no child documents then all destination properties are of type object
			if (!SupportedPropertyType(pd.PropertyType))
				return false;

			viewer = o;

			IDesigner designer = host.GetDesigner(o as IComponent);
			if (designer != null) {
				PropertyDescriptor pd1 = TypeDescriptor.GetProperties(designer)["Document"];
				if (pd1 != null && SupportedPropertyType(pd1.PropertyType))
					pd = pd1;
			}
			return true;
		}

		public override DesignerActionItemCollection GetSortedActionItems() {
			try {
				// The list is rebuilt on every call so that the index in each ViewerN name matches
				// its position in _viewers.
				_viewers.Clear();
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

				// Any exception during the scan, for example a component without a site, is caught
				// below and yields an empty item list.
				ComponentCollection components = Component.Site.Container.Components;
				int idx = 0;
				foreach (IComponent component in components) {
					object viewer;
					PropertyDescriptor pd;

					if (FindDocumentProperty(component, host, out viewer, out pd)) {
						// A match found after ten viewers adds a notice instead and ends the scan;
						// with twelve viewers the panel shows Viewer0 to Viewer9 plus the notice.
						if (idx >= MaxViewers) {
							items.Add(new DesignerActionTextItem(DesignStrings.TelviLor.MoreViewersExist, c_category));
							break;
						}
						// The name must match one of the Viewer0 to Viewer9 properties, because
						// the panel binds the item to a property by name; the post-increment makes
						// the first one Viewer0.
						string propName = string.Format("Viewer{0}", idx++);
						_viewers.Add(new Viewer(viewer, pd));
						items.Add(new DesignerActionPropertyItem(propName, component.Site.Name, c_category, component.GetType().FullName));
					}
				}
				// The header is added only when something was found, and is inserted at the front
				// so that it appears first.
				if (items.Count > 0)
					items.Insert(0, new DesignerActionHeaderItem(DesignStrings.TelviLor.ViewersForDocumentCaption, c_category));
				return items;
			}
			catch  {
				return new DesignerActionItemCollection();
			}
		}

		// viewer0-viewer9 properties are inited and called dynamically by PropertyDescriptor.SetValue() and Getvalue()
		private bool _getViewer(int idx) {
			// An index with no matching viewer reads as unchecked.
			if (idx >= _viewers.Count)
				return false;
			// Checked only when the viewer's Document is this very document instance.
			return _viewers[idx].Pd.GetValue(_viewers[idx].ViewerControl) == Component;
		}

		private void _setViewer(int idx, bool value) {
			if (idx >= _viewers.Count)
				return;
			// Clearing sets Document to null, even if the viewer was showing a different document.
			_viewers[idx].Pd.SetValue(_viewers[idx].ViewerControl, value ? Component : null);
		}

		public bool Viewer0 { get { return _getViewer(0); } set { _setViewer(0, value); } }
		public bool Viewer1 { get { return _getViewer(1); } set { _setViewer(1, value); } }
		public bool Viewer2 { get { return _getViewer(2); } set { _setViewer(2, value); } }
		public bool Viewer3 { get { return _getViewer(3); } set { _setViewer(3, value); } }
		public bool Viewer4 { get { return _getViewer(4); } set { _setViewer(4, value); } }
		public bool Viewer5 { get { return _getViewer(5); } set { _setViewer(5, value); } }
		public bool Viewer6 { get { return _getViewer(6); } set { _setViewer(6, value); } }
		public bool Viewer7 { get { return _getViewer(7); } set { _setViewer(7, value); } }
		public bool Viewer8 { get { return _getViewer(8); } set { _setViewer(8, value); } }
		public bool Viewer9 { get { return _getViewer(9); } set { _setViewer(9, value); } }

		// helper structure
		private struct Viewer {
			public object ViewerControl;
			public PropertyDescriptor Pd;
			public Viewer(object viewer, PropertyDescriptor pd) {
				ViewerControl = viewer;
				Pd = pd;
			}
		}
	}

	#endregion DocumentViewersActionList

	#region CollectionEditor

	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class PageColumnDefCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public PageColumnDefCollectionEditor()
			: base(typeof(PageColumnDefCollection))
		{
		}

		protected override CollectionForm CreateCollectionForm()
		{
			CollectionForm form = base.CreateCollectionForm();
			// Each collection form the editor creates gets this closing handler.
			form.FormClosing += new FormClosingEventHandler(cf_FormClosing);
			return form;
		}

		private void cf_FormClosing(object sender, FormClosingEventArgs e)
		{
			Form f = sender as Form;
			// A form that closes with a Cancel result also runs the Cancel button's click
			// handling.
			if (f != null && f.DialogResult == DialogResult.Cancel)
			{
				f.CancelButton.PerformClick();
			}
		}
	}

	#endregion CollectionEditor
}
