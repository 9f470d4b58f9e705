/*
 * ExportOptions keeps one ExporterOptions per usable registered export provider and names the
 * default provider by its format key. The constructor fills the list once; after that, lookups go
 * by position, provider instance, provider type or format key. For designer persistence only
 * Content is written: it returns the items whose ShouldSerialize is true, and on load those saved
 * entries are matched by format key and copied into the items already in the list. The nested
 * TypeConverter gives the property grid one entry for the default provider plus one expandable
 * entry per exporter. DefaultProviderTypeConverter turns the default provider into a dropdown of
 * format keys.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using C1.FenleVel.Export;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Represents export options.
    /// </summary>
    [TypeConverter(typeof(ExportOptions.TypeConverter))]
    public class ExportOptions
    {
        /// <summary>
        /// Holds ExporterOptions items in the order the registered providers are enumerated. Only
        /// the constructor adds to it, so the indexers cast each element back to ExporterOptions.
        /// </summary>
        private ArrayList _options = new ArrayList();
        /// <summary>
        /// The default provider is kept only as a format key string, and DefaultProvider resolves
        /// it against the list each time it is read.
        /// </summary>
        private string _defaultFormatKey = string.Empty;

        public ExportOptions()
        {
            // Null providers and providers with a negative PreferredOrdinal get no entry, so Count
            // can be lower than the number registered. For example, with three registered
            // providers where one has PreferredOrdinal -1, Count is 2.
            foreach( ExportProvider ep in ExportProviders.RegisteredProviders )
            {
                ExportProvider exportProvider = ep;
                if( ep != null && ep.PreferredOrdinal >= 0 )
                    _options.Add( new ExporterOptions( exportProvider ) );
            }
        }

        //-------------------------------------------------------------------------------------
        #region Serialization support
        
        private ExporterOptions[] SaveToSerializableArray()
        {
            // This method makes two passes so the array is sized exactly: the first pass counts,
            // the second fills in list order. For example, with 5 items of which items 1 and 3
            // need serializing, it returns an array of length 2 holding items 1 and 3.
            int countToSerialize = 0;
            for( int i = 0; i < Count; ++i )
                if( this[ i ].ShouldSerialize() )
                    ++countToSerialize;

            ExporterOptions[] res = new ExporterOptions[ countToSerialize ];
            int k = 0;
            for( int i = 0; i < Count; ++i )
                if( this[ i ].ShouldSerialize() )
                    res[ k++ ] = this[ i ];

            return res;
        }

        private void RestoreFromSerializableArray( ExporterOptions[] value )
        {
            // Saved entries are never stored in the list. Each one is handed to AssignFrom on the
            // matching existing item, so the list keeps its own instances and its Count. A saved
            // entry whose format key matches no current item is dropped.
            foreach( ExporterOptions exporterOptions in value )
            {
                if( exporterOptions.ExportProvider != null ) // we've been saving unknown nameless options...
                {
                    int index = IndexByExportProviderFormatKey( exporterOptions.ExportProvider.FormatKey );
                    if( index != -1 )
                        this[ index ].AssignFrom( exporterOptions );
                }
            }
        }

        /// <summary>
        /// Checks if options should be serialized.
        /// </summary>
        /// <returns><b>true</b> if options should be serialized, otherwise <b>false</b>.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal bool ShouldSerialize()
        {
            // A non-empty default key is enough to persist the object, even when every exporter
            // still needs no serializing.
            if( !string.IsNullOrEmpty( DefaultFormatKey ) )
                return true;

            // This stops at the first exporter that reports it needs serializing.
            foreach (ExporterOptions exporterOptions in _options)
                if( exporterOptions.ShouldSerialize() )
                    return true;

            return false;
        }

        #endregion
        //-------------------------------------------------------------------------------------


        /// <summary>
        /// Resets options.
        /// </summary>
        public void Reset()
        {
            // Only the per-exporter options are reset; DefaultFormatKey keeps its value.
            foreach ( ExporterOptions exporterOptions in _options )
                exporterOptions.Reset();
        }

        /// <summary>
        /// This compares provider references and returns the first matching position, or -1 when
        /// none match.
        /// </summary>
        public int IndexByExportProvider( ExportProvider exportProvider )
        {
            for( int i = 0; i < Count; ++i )
                if( this[ i ].ExportProvider == exportProvider )
                    return i;
            return -1;
        }

        /// <summary>
        /// This compares format keys with the string == operator, which is case-sensitive. It
        /// returns the first match or -1, and the string indexer and the Content setter rely on
        /// that -1.
        /// </summary>
        public int IndexByExportProviderFormatKey( string exportProviderFormatKey )
        {
            for( int i = 0; i < Count; ++i )
                if( this[ i ].ExportProvider.FormatKey == exportProviderFormatKey )
                    return i;
            return -1;
        }

        /// <summary>
        /// Gets or sets default format key.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DefaultValue( "" )]
        public string DefaultFormatKey
        {
            get{ return _defaultFormatKey; }
            // The setter does not check the key against the list. A key that matches no item makes
            // DefaultProvider return null.
            set{ _defaultFormatKey = value; }
        }

        /// <summary>
        /// Gets or sets default provider.
        /// </summary>
        [TypeConverter( typeof(DefaultProviderTypeConverter) )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )] // nothing to serialize...
        public ExportProvider DefaultProvider
        {
            get
            {
                // The lookup goes through the string indexer, so a key with no matching item
                // yields null rather than throwing.
                ExporterOptions exporterOptions = this[ DefaultFormatKey ];
                return exporterOptions == null ? null : exporterOptions.ExportProvider;
            }
            set
            {
                // Assigning null clears the key to string.Empty, which is also how ResetValue on
                // the grid clears it.
                if( value != null )
                    DefaultFormatKey = value.FormatKey;
                else
                    DefaultFormatKey = string.Empty;
            }
        }

        /// <summary>
        /// Gets count of items.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public int Count
        {
            get{ return _options.Count; }
        }

        /// <summary>
        /// Gets the item at a specified index.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ExporterOptions this[ int index ]
        {
            // An index outside 0..Count-1 makes the ArrayList throw ArgumentOutOfRangeException.
            get{ return (ExporterOptions)_options[ index ]; }
        }

        /// <summary>
        /// Gets the item at a specified index.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ExporterOptions this[ Type exportProviderType ]
        {
            get
            {
                // IsInstanceOfType lets a base type or interface match a derived provider, and the
                // first match in list order wins.
                for( int i = 0; i < Count; ++i )
                    if( exportProviderType.IsInstanceOfType( this[ i ].ExportProvider ) )
                        return this[ i ];
                return null;
            }
        }

        /// <summary>
        /// Gets the item at a specified index.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ExporterOptions this[ string exportProviderFormatKey ]
        {
            get
            {
                int index = IndexByExportProviderFormatKey( exportProviderFormatKey );
                return index == -1 ? null : this[ index ];
            }
        }

        /// <summary>
        /// For internal use only: do not call
        /// </summary>
        [Browsable( false )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Description( "Used for serialization." )]
        public ExporterOptions[] Content
        {
            // The getter builds a new array on every read, but its elements are the live items.
            // The setter merges saved values into existing items rather than replacing the list.
            get{ return SaveToSerializableArray(); }
            set{ RestoreFromSerializableArray( value ); }
        }
        
        //-------------------------------------------------------------------------------------
        #region TypeConverter
        
        /// <summary>
        /// TypeConverter to use.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public class TypeConverter : System.ComponentModel.TypeConverter
        {
            [EditorBrowsable( EditorBrowsableState.Never )]
            public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type type )
            {
                return base.ConvertTo(context, culture, value, type);
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributeFilter )
            {
                // The value is cast without a check, so this converter assumes it is given an
                // ExportOptions.
                ExportOptions exporterOptions = (ExportOptions)value;
                // The array has Count + 1 slots. Slot 0 holds the default-provider entry and slots
                // 1..Count hold the exporters in list order.
                PropertyDescriptor[] res = new PropertyDescriptor[ exporterOptions.Count + 1 ];
                Attribute[] attrs = new Attribute[] {
                    new TypeConverterAttribute(typeof(DefaultProviderTypeConverter)),
                    new DescriptionAttribute( Strings.Export.DefaultProviderDesc )
                };
                // The attrs array attaches the dropdown converter and a description to this
                // pseudo-property.
                res[ 0 ] = new DefaultProviderPropertyDescriptor( attrs, context );
                int k = 1;
                for( int i = 0; i < exporterOptions.Count; ++i ) 
                {
                    // RefreshProperties.All tells the grid to query every property again after an
                    // exporter's options change.
                    Attribute[] attrsEx = new Attribute[] {
                        new DescriptionAttribute( string.Format( Strings.Export.OptionsForExporterFmt, exporterOptions[ i ].ExportProvider.FormatName ) ),
                        new RefreshPropertiesAttribute(RefreshProperties.All)
                    };
                    // The k counter always equals i + 1, which keeps each exporter entry one slot
                    // after the default-provider entry.
                    res[ k++ ] = new ExporterOptionsPropertyDescriptor( exporterOptions[ i ], attrsEx, context );
                }
                return new PropertyDescriptorCollection( res );
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool GetPropertiesSupported( ITypeDescriptorContext context )
            {
                return true;
            }

            #region DefaultProviderPropertyDescriptor
            [EditorBrowsable( EditorBrowsableState.Never )]
            protected class DefaultProviderPropertyDescriptor : SimplePropertyDescriptor
            {
                /// <summary>
                /// In the base constructor call, the tab that starts the name "\tDefaultProvider"
                /// sorts before any letter. That puts this entry first when the grid orders
                /// properties alphabetically.
                /// </summary>
                [EditorBrowsable( EditorBrowsableState.Never )]
                public DefaultProviderPropertyDescriptor( Attribute[] attributes, ITypeDescriptorContext context ) :
                    base( typeof( ExportOptions ), "\tDefaultProvider", typeof( ExportProvider ), attributes ) { }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override bool CanResetValue( object component )
                {
                    return true;
                }

                /// <summary>
                /// Resetting stores an empty format key through the DefaultProvider setter.
                /// </summary>
                [EditorBrowsable( EditorBrowsableState.Never )]
                public override void ResetValue( object component )
                {
                    ( (ExportOptions)component ).DefaultProvider = null;
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override bool ShouldSerializeValue( object component )
                {
                    // The default is persisted only when its key resolves to an item in the list;
                    // an unknown key reads as null and is skipped.
                    return ( (ExportOptions)component ).DefaultProvider != null;
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override object GetValue( object component )
                {
                    return ( (ExportOptions)component ).DefaultProvider;
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override void SetValue( object component, object value )
                {
                    ( (ExportOptions)component ).DefaultProvider = (ExportProvider)value;
                }
            }
            #endregion

            #region ExporterOptionsPropertyDescriptor
            [EditorBrowsable( EditorBrowsableState.Never )]
            protected class ExporterOptionsPropertyDescriptor : SimplePropertyDescriptor
            {
                /// <summary>
                /// Each descriptor is bound to one ExporterOptions when it is built. The component
                /// argument is ignored by the get, reset and serialize overrides.
                /// </summary>
                private ExporterOptions _exporterOptions;

                /// <summary>
                /// The property is named by the exporter's FormatKey, so the names are distinct
                /// only as long as the format keys are.
                /// </summary>
                [EditorBrowsable( EditorBrowsableState.Never )]
                public ExporterOptionsPropertyDescriptor( ExporterOptions exporterOptions,
                    Attribute[] attributes, ITypeDescriptorContext context ) :
                    base( typeof( ExportOptions ), exporterOptions.ExportProvider.FormatKey,
                          typeof( ExporterOptions ), attributes ) { _exporterOptions = exporterOptions; }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override bool CanResetValue( object component )
                {
                    return true;
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override void ResetValue( object component )
                {
                    _exporterOptions.Reset();
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override bool ShouldSerializeValue( object component )
                {
                    // This delegates to the exporter's own ShouldSerialize, the same check
                    // SaveToSerializableArray uses.
                    return _exporterOptions.ShouldSerialize();
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override object GetValue( object component )
                {
                    return _exporterOptions;
                }

                [EditorBrowsable( EditorBrowsableState.Never )]
                public override void SetValue( object component, object value )
                {
                    // no setting - always editing instance of the exporterOptions
                }
            }
            #endregion
        }

        /// <summary>
        /// Type converter used at design time for the default provider; this property is not serialized.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected class DefaultProviderTypeConverter : TypeConverter
        {
            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool IsValid( ITypeDescriptorContext context, object o )
            {
                // Only an ExportProvider instance is valid, so null is rejected.
                return o is ExportProvider;
            }
            
            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool CanConvertFrom( ITypeDescriptorContext context, Type type )
            {
                // Strings are accepted so the grid can turn a typed or selected key back into a
                // provider.
                if( type == typeof(string) )
                    return true;
                return base.CanConvertFrom( context, type );
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool CanConvertTo( ITypeDescriptorContext context, Type type )
            {
                if( type == typeof( string ) )
                    return true;
                return base.CanConvertTo( context, type );
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object o )
            {
                // The key is looked up among all registered providers, including ones the
                // constructor skipped for a negative PreferredOrdinal.
                if( o.GetType() == typeof( string ) )
                {
                    string s = (string)o;
                    return ExportProviders.RegisteredProviders.FindExportProviderByFormatKey( s );
                }
                return base.ConvertFrom( context, culture, o );
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object o, Type type )
            {
                // A null provider converts to string.Empty, and any other provider converts to its
                // FormatKey.
                if( type == typeof( string ) )
                {
                    ExportProvider exportProvider = o as ExportProvider;
                    if( exportProvider == null )
                        return string.Empty;
                    return exportProvider.FormatKey;
                }
                return base.ConvertTo(context, culture, o, type);
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
            {
                // This applies the same filter as the constructor, so the dropdown offers only
                // providers that have an item in the list.
                List<ExportProvider> providers = new List<ExportProvider>();
                foreach( ExportProvider exportProvider in ExportProviders.RegisteredProviders )
                    if( exportProvider != null && exportProvider.PreferredOrdinal >= 0 )
                        providers.Add( exportProvider );
                return new StandardValuesCollection( providers );
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
            {
                // Because the values are exclusive, the grid shows a fixed dropdown and does not
                // accept free text.
                return true;
            }

            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
            {
                return true;
            }

            /// <summary>
            /// Inside ExportOptions the base name TypeConverter means the nested
            /// ExportOptions.TypeConverter, which reports properties as supported. Returning false
            /// here stops the grid from trying to expand the provider value into sub-properties.
            /// </summary>
            [EditorBrowsable( EditorBrowsableState.Never )]
            public override bool GetPropertiesSupported( ITypeDescriptorContext context )
            {
                return false;
            }
        }

        #endregion
        //-------------------------------------------------------------------------------------
    }
}
