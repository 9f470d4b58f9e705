using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Class that simplify the implementation of drop down control for property grid editor.
	/// </summary>
	internal class DropDownEditorControlBase : UserControl
	{
		#region ** fields

		private ITypeDescriptorContext _typeDescriptorContext;
		private IWindowsFormsEditorService _editorService;
		private IServiceProvider _serviceProvider;

		#region ** lock interface
		/// <summary>
		/// This is a nesting counter, so each BeginUpdate call must be paired with one EndUpdate
		/// call.
		/// </summary>
		private int _lockUpdate;
		#endregion
		#endregion fields
		
		#region **ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="DropDownEditorControlBase"/> class.
		/// </summary>
		public DropDownEditorControlBase()
		{
		}
	
		#endregion

		#region ** lock interface
		/// <summary>
		/// Initializes value modification tasks.
		/// Use EndUpdate method to unlock value modification.
		/// </summary>
		/// 
		/// <remarks>
		/// Recommended to use in overriding methods that modifies value with multiple modification (for optimization purposes).
		/// </remarks>
		protected void BeginUpdate()
		{
			_lockUpdate++;
		}

		/// <summary>
		/// Finalizes value modification tasks.
		/// Use BeginUpdate method before using this method.
		/// </summary>
		/// 
		/// <remarks>
		/// Recommended to use in overriding methods that modifies value with multiple modification (for optimization purposes).
		/// </remarks>
		protected void EndUpdate()
		{
			// The counter is not clamped, so an unmatched EndUpdate makes it negative, and
			// UpdateLocked then reports true.
			_lockUpdate--;
		}

		/// <summary>
		/// Gets if modification is locked by BeginUpdate method.
		/// </summary>
		protected bool UpdateLocked
		{
			get { return _lockUpdate != 0; }
		}
		#endregion

		/// <summary>
		/// Notification to the designer that the value has been changed. 
		/// </summary>
		/// <remarks>
		/// This method should be called after value is changed.
		/// </remarks>
		protected void PropertyChanged()
		{
			// Without a context instance or service provider, no change notification is raised.
			if (_typeDescriptorContext == null || _typeDescriptorContext.Instance == null || _serviceProvider == null)
				return;

			IComponentChangeService cs = (IComponentChangeService)_serviceProvider.GetService(typeof(IComponentChangeService));
			if (cs != null)
				cs.OnComponentChanged(_typeDescriptorContext.Instance, null, null, null);
		}

		/// <summary>
		/// Close drop down control.
		/// </summary>
		protected void CloseDropDown()
		{
			if(_editorService != null)
				_editorService.CloseDropDown();
		}
	
		#region ** Editor interface

		/// <summary>
		/// Gets/sets the <see cref="IServiceProvider"/> object.
		/// </summary>
		/// 
		/// <remarks>
		/// This property is automatically set by the editor. Use it to find designer objects.
		/// </remarks>
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IServiceProvider ServiceProvider
		{
			get{return _serviceProvider ;}
			set{_serviceProvider = value;}
		}

		/// <summary>
		/// Gets/sets <see cref="IWindowsFormsEditorService"/> interface
		/// </summary>
		/// <remarks>
		///  This property is automatically set by the editor.
		/// </remarks>
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWindowsFormsEditorService EditorService
		{
			get{return _editorService;}
			set{_editorService = value;}
		}

		/// <summary>
		/// Gets/sets <see cref="ITypeDescriptorContext"/> interface
		/// </summary>
		/// <remarks>
		///  This property is automatically set by the editor.
		/// </remarks>
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITypeDescriptorContext TypeDescriptorContext
		{
			get{return _typeDescriptorContext;}
			set{_typeDescriptorContext = value;}
		}

		/// <summary>
		/// Gets/sets the value associated to the control.
		/// </summary>
		/// 
		/// <remarks>
		/// Implement this property in inherited classes. 
		/// </remarks>
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Value
		{
			// The base implementation always returns null and ignores assignments, so derived
			// classes must override this property.
			get{return null;}
			set{;}
		}
		#endregion
	}
}
