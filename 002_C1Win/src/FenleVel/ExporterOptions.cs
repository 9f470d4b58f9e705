using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.Export;
using C1.Win.FenleVel.Design;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Options for exporting and previewing a document.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExporterOptions.TypeConverter))]
	public class ExporterOptions
	{
		internal const bool c_DefShowOptions = true;
		internal const bool c_DefEnabled = true;
		private ExportProvider _exportProvider;
		private string _optionsDialogClassName;
		private bool _showOptions;
		private bool _preview;		
		private bool _enabled;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExporterOptions"/> with specified <see cref="ExportProvider"/>.
		/// </summary>
		/// <param name="exportProvider">The <see cref="ExportProvider"/> object instance that this ExporterOptions will represent.</param>
		public ExporterOptions(ExportProvider exportProvider)
		{
			// A null provider is rejected here because every default and every getter reads from
			// the provider.
			if (exportProvider == null) throw new ArgumentException();
			this._exportProvider = exportProvider;
			this._enabled = c_DefEnabled;
			// ShowOptions defaults to whatever the provider supports, not to c_DefShowOptions, so
			// ShouldSerialize compares against CanShowOptions.
			this._showOptions = this._exportProvider.CanShowOptions;
			this.ResetPreview();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExporterOptions"/> with specified <see cref="ExportProvider"/> and options values.
		/// </summary>
		/// <param name="exportProvider">The <see cref="ExportProvider"/> object instance that this ExporterOptions will represent.</param>
		/// <param name="optionsDialogClassName">The class name of the export options dialog form.</param>
		/// <param name="enabled">A value indicating whether the ExporterOptions is enabled.</param>
		/// <param name="showOptions">A value indicating whether to show the export options dialog to the user.</param>
		/// <param name="preview">A value indicating whether to preview the exported document.</param>
		public ExporterOptions(ExportProvider exportProvider, string optionsDialogClassName, bool enabled, bool showOptions, bool preview)
		{
			if (exportProvider == null) throw new ArgumentException();
			this._exportProvider = exportProvider;
			// The provider must be able to show options before showOptions may be true, or before
			// preview may be true when the provider does not preview by default; this constructor
			// is the one the designer serializes to, so saved values must satisfy the same rule on load.
			if (showOptions && !this._exportProvider.CanShowOptions) throw new ArgumentException();
			if (preview && !this._exportProvider.PreviewOutputFileByDefault && !this._exportProvider.CanShowOptions) throw new ArgumentException();
			this._optionsDialogClassName = optionsDialogClassName;
			this._enabled = enabled;
			this._showOptions = showOptions;
			this._preview = preview;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExporterOptions"/> with the registered
		/// <see cref="ExportProvider"/> identified by its format key, and options values.
		/// </summary>
		/// <param name="exportProviderFormatKey">The <see cref="ExportProvider.FormatKey"/> string
		/// of the <see cref="ExportProvider"/> object instance that this ExporterOptions will represent.</param>
		/// <param name="optionsDialogClassName">The class name of the export options dialog form.</param>
		/// <param name="enabled">A value indicating whether the ExporterOptions is enabled.</param>
		/// <param name="showOptions">A value indicating whether to show the export options dialog to the user.</param>
		/// <param name="preview">A value indicating whether to preview the exported document.</param>
		public ExporterOptions(string exportProviderFormatKey, string optionsDialogClassName, bool enabled, bool showOptions, bool preview)
			: this(ExportProviders.RegisteredProviders.FindExportProviderByFormatKey(exportProviderFormatKey), optionsDialogClassName, enabled, showOptions, preview)
		{
		}

		/// <summary>
		/// Reset the OptionsDialogClassName property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal void ResetOptionsDialogClassName()
		{
			_optionsDialogClassName = null;
		}

		/// <summary>
		/// Determines if the OptionsDialogClassName property is not using its default value.
		/// </summary>
		/// <returns>Returns true if the OptionsDialogClassName property is not using its default value.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool ShouldSerializeOptionsDialogClassName()
		{
			// An empty name, a provider without a default form or one that cannot show options all
			// count as default, and so does a name equal to the default form's full name; only a
			// different, usable name is kept when saving.
			return _optionsDialogClassName != null && _optionsDialogClassName.Length > 0 
				&& _exportProvider.DefaultOptionsFormClass != null 
				&& _exportProvider.CanShowOptions 
				&& _optionsDialogClassName != _exportProvider.DefaultOptionsFormClass.FullName;
		}

		/// <summary>
		/// Determines if the ExporterOptions property is not using the defaults.
		/// </summary>
		/// <returns>Returns true if the ExporterOptions property is not using the defaults.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal bool ShouldSerialize()
		{
			// Any one property off its default is enough for the whole object to be written by the
			// designer.
			if (this.ShouldSerializeOptionsDialogClassName()) return true;
			if (_enabled != c_DefEnabled) return true;
			if (this.ShouldSerializePreview()) return true;	
			// This compares against the provider's capability rather than the DefaultValue
			// attribute on ShowOptions, which can differ when the provider cannot show options.
			if (_showOptions != _exportProvider.CanShowOptions) return true;
			return false;
		}

		/// <summary>
		/// Resets all properties to their defaults.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal void Reset()
		{
			this._enabled = c_DefEnabled;
			this._showOptions = this._exportProvider.CanShowOptions;
			this.ResetPreview();
			// The dialog name is cleared last so OptionsDialogClassName falls back to the
			// provider's default form.
			this._optionsDialogClassName = null;
		}

		/// <summary>
		/// Performs a deep copy of properties from the specified source object to this object.
		/// </summary>
		/// <param name="source">Source object.</param>
		public virtual void AssignFrom(ExporterOptions source)
		{
			// The getters are read, not the fields, so a cleared dialog name on the source is
			// copied as the default form's full name or an empty string.
			this._optionsDialogClassName = source.OptionsDialogClassName;
			this._enabled = source.Enabled;
			this._showOptions = source.ShowOptions;
			this._preview = source.Preview;
		}

		/// <summary>
		/// Gets or sets the class name of the export options dialog form.
		/// </summary>
		[C1Description("ExporterOptions.OptionsDialogClassName", "Gets or sets the class name of the export options dialog form.")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(ExporterOptionsDialogClassNameDropDownEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string OptionsDialogClassName
		{
			get
			{
				// When the stored name is not worth serializing, the getter reports the provider's
				// default form name or an empty string, so a caller never sees null even after a
				// reset.
				return ShouldSerializeOptionsDialogClassName() 
					? _optionsDialogClassName
					: _exportProvider.DefaultOptionsFormClass != null 
						? _exportProvider.DefaultOptionsFormClass.FullName 
						: string.Empty;
			}
			set
			{
				// Only a non-empty name is refused for a provider without options; null or empty
				// is always accepted, which lets the designer clear the value.
				if (value != null && value.Length > 0 && !this._exportProvider.CanShowOptions) throw new ArgumentException();
				_optionsDialogClassName = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the exporter appears in the default "file save" dialog of a C1PrintPreviewControl.
		/// </summary>
		[DefaultValue(c_DefEnabled)]
		[C1Description("ExporterOptions.Enabled", "Gets or sets a value indicating whether the exporter appears in the default \"file save\" dialog of a C1PrintPreviewControl.")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the export options dialog to the user.
		/// </summary>
		[C1Description("ExporterOptions.ShowOptions", "Gets or sets a value indicating whether to show the export options dialog to the user.")]
		[DefaultValue(c_DefShowOptions)]
		[RefreshProperties(RefreshProperties.All)]
		public bool ShowOptions
		{
			get {return this._showOptions;}
			set
			{
				// Turning ShowOptions off is always allowed; only turning it on needs provider
				// support.
				if (value && !this._exportProvider.CanShowOptions) throw new ArgumentException();
				_showOptions = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to preview the exported document.
		/// </summary>
		[C1Description("ExporterOptions.Preview", "Gets or sets a value indicating whether to preview the exported document.")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Preview
		{
			get {return this._preview;}
			set {this._preview = value;}
		}

		/// <summary>
		/// Preview has no DefaultValue attribute because its default depends on the provider; this
		/// method and ResetPreview supply it instead.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializePreview()
		{
			// Preview is written only when it differs from what the provider previews by default.
			return !(this.Preview == this._exportProvider.PreviewOutputFileByDefault);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void ResetPreview()
		{
			this.Preview = this._exportProvider.PreviewOutputFileByDefault;
		}

		/// <summary>
		/// Gets the <see cref="ExportProvider"/> object associated with this ExporterOptions.
		/// </summary>
		[C1Description("ExporterOptions.ExportProvider", "Gets the ExportProvider object associated with this ExporterOptions.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ExportProvider ExportProvider
		{
			get {return _exportProvider;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class TypeConverter : ExpandableObjectConverter
		{
			/// <summary>
			/// The three options-dialog properties are hidden unless the provider can show options
			/// and has a default form, since they have nothing to act on otherwise.
			/// </summary>
			private bool PropertyIsVisible(PropertyDescriptor property, ExporterOptions options)
			{
				string name = property.Name;
				if(name == "Preview"
					|| name == "ShowOptions"
					|| name == "OptionsDialogClassName")
					return options.ExportProvider.CanShowOptions && options.ExportProvider.DefaultOptionsFormClass != null;
				else
					return true;
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
			{
				if (type == typeof(string))
				{
					// The string form is the provider's format name, which is what the property
					// grid shows as the collapsed value.
					return ((ExporterOptions)value).ExportProvider.FormatName;
				}
				if (type == typeof(InstanceDescriptor) && value is ExporterOptions)
				{
					ExporterOptions x = (ExporterOptions)value;
					// Code generation uses the format-key constructor, so the generated code finds
					// the provider again through the registered providers rather than storing the
					// provider object.
					ConstructorInfo ctor = typeof(ExporterOptions).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(bool) });
					if (ctor != null)
					{
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, 
							new object[] { x.ExportProvider.FormatKey, x.OptionsDialogClassName, x.Enabled, x.ShowOptions, x.Preview });
					}						
				}
				return base.ConvertTo(context, culture, value, type);
			}			

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributeFilter)
			{
				// get the original collection
				PropertyDescriptorCollection originalCollection = base.GetProperties(context, value, attributeFilter);
				// Visible properties are counted first so the result array is sized exactly, then
				// filled in a second pass in the original order.
				ExporterOptions exporterOptions = (ExporterOptions)value;
				// filtering:
				// first, count the visible properties
				int num = 0;
				for (int i = 0; i < originalCollection.Count; i++)
				{
					if (PropertyIsVisible(originalCollection[i], exporterOptions)) num++;
				}
				// create a new collection
				PropertyDescriptor[] propertiesCollection = new PropertyDescriptor[num];
				// iterate through the property values collection     
				int j = 0;
				for (int i = 0; i < originalCollection.Count; i++)
				{
					// check property visibility condition
					if (PropertyIsVisible(originalCollection[i], exporterOptions))
					{
						// add visible property to a new collection
						propertiesCollection[j++] = originalCollection[i];
					}
				}
				// return a new collection
				return new PropertyDescriptorCollection(propertiesCollection);
			}
		}
	}
}
