namespace C1.FenleVel
{
    using System;
    using System.Reflection;
    using System.Xml;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Xml.Serialization;
    using C1.FenleVel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
#if WPF
    using System.Linq;
    using C1.WPF;
#endif
#if MAUI
    using C1.Maui.Core;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
#endif

    using C1.FenleVel.NativeSerialization;

    /// <summary>
    /// Represents a single column-related paging setting as used by the <see cref="PageLayout"/>.
    /// </summary>
    [C1.FenleVel.Serialization.C1ClassSerialization(true, true)]
    [Serializable]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
#if !MONO
    #if !NUM1
    [SmartAssembly.Attributes.DoNotObfuscateType]
    #endif
#endif
    [TypeConverter(typeof(PageColumnDef.TypeConverter2))]
    public class PageColumnDef : ICloneable, IC1NativeSerializable
    {
        internal static LengthAuto c_DefWidth = LengthBase.Auto;
        internal static LengthAbs c_DefSpacing = new LengthAbs(5, UnitTypeEnum.Mm);

        #region Native serialization consts
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        private const int c_pidWidth = 1;
        private const int c_pidSpacing = 2;
        #endregion

        #region Native serialization

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteStructProp(c_pidWidth, _width, c_DefWidth);
            writer.WriteStructProp(c_pidSpacing, _spacing, c_DefSpacing);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidWidth:
                    reader.ReadStruct(ref _width);
                    break;
                case c_pidSpacing:
                    reader.ReadStruct(ref _spacing);
                    break;
            }
        }
        #endregion

        private Unit _width = c_DefWidth;
        private Unit _spacing = c_DefSpacing;

#region Public interface
        /// <summary>
        /// Initializes a new instance of the <see cref="PageColumnDef"/> class with the default settings.
        /// </summary>
        public PageColumnDef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageColumnDef"/> class with specified column width and spacing.
        /// </summary>
        /// <param name="width">The column width.</param>
        /// <param name="spacing">The column spacing. </param>
        public PageColumnDef(string width, string spacing)
        {
            _width = new Unit(width);
            _spacing = new Unit(spacing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageColumnDef"/> class with specified column width and spacing.
        /// </summary>
        /// <param name="width">The column width.</param>
        /// <param name="spacing">The column spacing. </param>
        public PageColumnDef(Unit width, Unit spacing)
        {
            _width = width;
            _spacing = spacing;
        }

        /// <summary>
        /// Gets or sets the column width.  
        /// </summary>
        /// <remarks>
        /// Allowed values are absolute measurements and Auto. Default value is Auto.
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Value is not absolute measurement or Auto.
        /// </exception>
        [System.Xml.Serialization.XmlAttribute("Width")]
        public Unit Width
        {
            get { return _width; }
            set 
            {
                if (!(value.IsAbs || value.IsAuto))
                    throw new ArgumentException(Localization.Strings.PageColumnDef.Errors.InvalidWidth);
                _width = value; 
            }
        }

        /// <summary>
        /// Gets or sets column spacing. 
        /// </summary>
        /// <remarks>
        /// Allowed values are absolute measurements. Default value is 5mm. 
        /// </remarks>
        /// <exception cref="System.ArgumentException">
        /// Value is not absolute measurement.
        /// </exception>
        [System.Xml.Serialization.XmlAttribute("Spacing")]
        public Unit Spacing
        {
            get { return _spacing; }
            set
            {
                if (!(value.IsAbs))
                    throw new ArgumentException(Localization.Strings.PageColumnDef.Errors.InvalidSpacing);
                _spacing = value;
            }
        }

        /// <summary>
        /// Returns a copy of this <see cref="PageColumnDef"/> object.
        /// </summary>
        /// <returns>An object that is a copy of this <see cref="PageColumnDef"/> object.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>A clone of the current instance.</returns>
        public PageColumnDef Clone()
        {
            PageColumnDef pageColumnDef = new PageColumnDef();
            pageColumnDef.AssignFrom(this);
            return pageColumnDef;
        }

        /// <summary>
        /// Assigns all settings from another <see cref="PageColumnDef"/> instance to the current one.
        /// </summary>
        /// <param name="source">The source <see cref="PageColumnDef"/> instance.</param>
        public void AssignFrom(PageColumnDef source)
        {
            _width = source._width;
            _spacing = source._spacing;
        }

        /// <summary>
        /// Compares the current <see cref="PageColumnDef"/> with another <see cref="PageColumnDef"/> instance.
        /// </summary>
        /// <param name="other">The <see cref="PageColumnDef"/> instance to compare with.</param>
        /// <returns>true if all page column settings are identical in both objects, otherwise false.</returns>
        public bool Compare(PageColumnDef other)
        {
            return (_width == other._width) && (_spacing == other._spacing);
        }

        [Obfuscation(Exclude=true)]
        #if !MONO
        #if !NUM1
        [SmartAssembly.Attributes.DoNotObfuscate]
        #endif
        #endif
        protected bool ShouldSerializeWidth()
        {
            return !_width.Equals(c_DefWidth);
        }

        [Obfuscation(Exclude=true)]
        #if !MONO
        #if !NUM1
        [SmartAssembly.Attributes.DoNotObfuscate]
        #endif
        #endif
        protected bool ShouldSerializeSpacing()
        {
            return !_spacing.Equals(c_DefSpacing);
        }

#endregion

#region Implicit INativeSerializable implementation
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
#endregion

        #region PageColumnDef TypeConverter
        public class TypeConverter2 : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
            {
                if (type == typeof(InstanceDescriptor))
                {
                    return true;
                }

                return base.CanConvertTo(context, type);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
            {
                if (type == typeof(InstanceDescriptor))
                {
                    PageColumnDef temp = (PageColumnDef)value;
                    ConstructorInfo ci = typeof(PageColumnDef).GetConstructor(new Type[] { typeof(string), typeof(string)});
                    if (ci != null)
                    {
                        return new InstanceDescriptor(ci, new object[] { temp.Width.ToString(), temp.Spacing.ToString() });
                    }
                }

                return base.ConvertTo(context, culture, value, type);
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection of <see cref="PageColumnDef"/> objects.
    /// </summary>
    [Serializable]
    [Editor(typeof(Design.PageColumnDefCollectionEditor), typeof(UITypeEditor))]
    public class PageColumnDefCollection  : CollectionBase
    {
        #region Implicit Public Interface

        internal PageColumnDefCollection()
        {
        }

#endregion

#region Public Interface

        /// <summary>
        /// Adds a new item to the end of the collection.
        /// </summary>
        /// <param name="pageColumnDef">A <see cref="PageColumnDef"/> object. </param>
        /// <returns>The position into which the new element was inserted. </returns>
        public int Add(PageColumnDef pageColumnDef)
        {
            this.InnerList.Add(pageColumnDef);
            return this.InnerList.Count - 1;
        }

        /// <summary>
        /// Adds a new item to the end of the collection.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="columnSpacing">The spacing between column.</param>
        /// <returns>The position into which the new element was inserted. </returns>
        public int Add(Unit columnWidth, Unit columnSpacing)
        {
            return this.Add(new PageColumnDef(columnWidth, columnSpacing));
        }

        /// <summary>
        /// Adds a new empty item to the end of the collection.
        /// </summary>
        /// <returns>The position into which the new element was inserted. </returns>
        public int Add()
        {
            return this.Add(new PageColumnDef());
        }

        /// <summary>
        /// Inserts an element into the collection at the specified index.
        /// </summary>
        /// <param name="index">Index at which the element is to be inserted. </param>
        /// <param name="pageColumnDef">The <see cref="PageColumnDef"></see> object to insert.</param>
        public void Insert(int index, PageColumnDef pageColumnDef)
        {
            InnerList.Insert(index, pageColumnDef);
        }

        /// <summary>
        /// Removes a specified item from the collection.
        /// </summary>
        /// <param name="pageColumnDef">The <see cref="PageColumnDef"/> object to remove.</param>
        public void Remove(PageColumnDef pageColumnDef)
        {
            InnerList.Remove(pageColumnDef);
        }

        /// <summary>
        /// Indicates the index of an item in the collection.
        /// </summary>
        /// <param name="pageColumnDef">The <see cref="PageColumnDef"/> object to find in the collection.</param>
        /// <returns>The index of the specified <see cref="PageColumnDef"/> object.</returns>
        public int IndexOf(PageColumnDef pageColumnDef)
        {
            return InnerList.IndexOf(pageColumnDef);
        }

        /// <summary>
        /// Compares the current instance with another <see cref="PageColumnDefCollection"/> object.
        /// </summary>
        /// <param name="other">The <see cref="PageColumnDefCollection"/> object to compare with.</param>
        /// <returns>true if the properties contained in both objects are identical.</returns>
        public bool Compare(PageColumnDefCollection other)
        {
            if (Count != other.Count)
                return false;
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Compare(other[i]))
                    return false;
            }
            return true;
        }

#endregion

#region Public Indexer

        /// <summary>
        /// Indexer returning <see cref="PageColumnDef"/> object at the specified position.
        /// </summary>
        public PageColumnDef this[int index]
        {        
            get
            {
                return (PageColumnDef)InnerList[index];
            }

            set
            {
                InnerList[index] = value;
            }
        }
#endregion
    }

    /// <summary>
    /// Represents a collection of settings, such as the render objects and page columns,
    /// that can be applied to a document page or several pages.
    /// </summary>
    [C1.FenleVel.Serialization.C1ClassSerialization(true)]
    public class PageLayout : ICloneable, IC1NativeSerializable
    {
        #region Private Fields

        private TelviLor _document;
        private C1PageSettings _pageSettings;
        private PageColumnDefCollection _columns;
        private RenderObject _pageHeader;
        private RenderObject _pageFooter;
        private RenderObject _overlay;
        private RenderObject _watermark;

        #endregion

        #region Native serialization consts
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        private const int c_pidPageSettings = 1;
        private const int c_pidColumns = 2;
        private const int c_pidPageHeader = 3;
        private const int c_pidPageFooter = 4;
        private const int c_pidOverlay = 5;
        private const int c_pidWatermark = 6;
        #endregion

        #region Native serialization
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteObjectPropIfNotNull(c_pidPageSettings, _pageSettings, false, false);
            writer.WriteListPropIfNotEmpty(c_pidColumns, _columns, ListItemsNoReferencedSerializer.Instance, false);
            writer.WriteObjectPropIfNotNull(c_pidPageHeader, _pageHeader, true, true);
            writer.WriteObjectPropIfNotNull(c_pidPageFooter, _pageFooter, true, true);
            writer.WriteObjectPropIfNotNull(c_pidOverlay, _overlay, true, true);
            writer.WriteObjectPropIfNotNull(c_pidWatermark, _watermark, true, true);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidPageSettings:
                    PageSettings = (C1PageSettings)reader.ReadObject(_pageSettings, null, typeof(C1PageSettings));
                    break;
                case c_pidColumns:
                    _columns = (PageColumnDefCollection)reader.ReadObject(_columns, ListItemsNoReferencedSerializer.Instance, typeof(PageColumnDefCollection));
                    break;
                case c_pidPageHeader:
                    {
                        var ro = (RenderObject)reader.ReadObject(null, null, null);
                        if (ro != null)
                        {
                            var doc = ro.Document;
                            PageHeader = ro;
                            ro.SetDocument(doc);
                        }
                    }
                    break;
                case c_pidPageFooter:
                    {
                        var ro = (RenderObject)reader.ReadObject(null, null, null);
                        if (ro != null)
                        {
                            var doc = ro.Document;
                            PageFooter = ro;
                            ro.SetDocument(doc);
                        }
                    }
                    break;
                case c_pidOverlay:
                    {
                        var ro = (RenderObject)reader.ReadObject(null, null, null);
                        if (ro != null)
                        {
                            var doc = ro.Document;
                            Overlay = ro;
                            ro.SetDocument(doc);
                        }
                    }
                    break;
                case c_pidWatermark:
                    {
                        var ro = (RenderObject)reader.ReadObject(null, null, null);
                        if (ro != null)
                        {
                            var doc = ro.Document;
                            Watermark = ro;
                            ro.SetDocument(doc);
                        }                    
                    }
                    break;
            }
        }

        #endregion

        #region Private & internal

        private void CheckRenderObject(RenderObject curValue, RenderObject newValue)
        {
            if (ReferenceEquals(curValue, newValue))
                return;

            // Throw exception if value is being changed to the RenderObject
            // that already has a placegolder.
            if ((newValue != null) && (newValue.OwnerInt != null))
                throw new ArgumentException(Localization.Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);

            if (newValue != null
                && (ReferenceEquals(newValue, _pageHeader) 
                    || ReferenceEquals(newValue, _pageFooter)
                    || ReferenceEquals(newValue, _overlay)
                    || ReferenceEquals(newValue, _watermark)))
            {
                throw new ArgumentException(Localization.Strings.PageLayout.Errors.ObjectAlreadyAddedToDocument);
            }
        }

        [Obfuscation(Exclude=true)]
        #if !MONO
        #if !NUM1
        [SmartAssembly.Attributes.DoNotObfuscate]
        #endif
        #endif
        protected bool ShouldSerializeColumns()
        {
            return HasColumns;
        }

        internal void AssignFrom(PageLayout source, bool checkRenderObjects, bool cloneNestedObjects)
        {
            if(cloneNestedObjects)
            {
                PageHeader = (source._pageHeader != null) ? source._pageHeader.Clone() : null;
                PageFooter = (source._pageFooter != null) ? source._pageFooter.Clone() : null;
                Watermark = (source._watermark != null) ? source._watermark.Clone() : null;
                Overlay = (source._overlay != null) ? source._overlay.Clone() : null;
            }
            else
            {
                if (checkRenderObjects)
                {
                    PageHeader = source._pageHeader;
                    PageFooter = source._pageFooter;
                    Watermark = source._watermark;
                    Overlay = source._overlay;
                }
                else
                {
                    SetPageHeader(source._pageHeader);
                    SetPageFooter(source._pageFooter);
                    SetWatermark(source._watermark);
                    SetOverlay(source._overlay);
                }
            }

            PageSettings = (source._pageSettings != null) ? source._pageSettings.Clone() : null;
            if (source.HasColumns)
            {
                Columns.Clear();
                foreach(PageColumnDef column in source.Columns)
                {
                    Columns.Add(column.Clone());
                }
            }
            else
            {
                _columns = null;
            }
        }

        internal void MixWith(PageLayout pageLayout)
        {
            if(pageLayout == null)
                return;

            if (pageLayout.PageFooter != null && !ReferenceEquals(PageFooter, pageLayout.PageFooter))
            {
                SetPageFooter(pageLayout.PageFooter);
            }

            if (pageLayout.PageHeader != null && !ReferenceEquals(PageHeader, pageLayout.PageHeader))
            {
                SetPageHeader(pageLayout.PageHeader);
            }

            if (pageLayout.Watermark != null && !ReferenceEquals(Watermark, pageLayout.Watermark))
            {
                SetWatermark(pageLayout.Watermark);
            }

            if (pageLayout.Overlay != null && !ReferenceEquals(Overlay, pageLayout.Overlay))
            {
                SetOverlay(pageLayout.Overlay);
            }

            if (pageLayout.PageSettings != null)
            {
                PageSettings = pageLayout.PageSettings;
            }

            if (pageLayout.HasColumns)
            {
                Columns.Clear();
                foreach(PageColumnDef column in pageLayout.Columns)
                {
                    Columns.Add(column);
                }
            }
        }

        internal bool IsEmpty()
        {
            return null == _pageHeader
                   && null == _pageFooter
                   && null == _watermark
                   && null == _overlay
                   && null == _pageSettings
                   && !HasColumns;
        }

        internal bool Compare(PageLayout other)
        {
            if (other == null)
                return false;

            if (!C1PageSettings.Compare(PageSettings, other.PageSettings))
                return false;

            if (!ReferenceEquals(_overlay, other._overlay)
                || !ReferenceEquals(_watermark, other._watermark)
                || !ReferenceEquals(_pageHeader, other._pageHeader)
                || !ReferenceEquals(_pageFooter, other._pageFooter))
                return false;

            if (HasColumns ^ other.HasColumns)
                return false;
            if (HasColumns)
                return Columns.Compare(other.Columns);
            return true;
        }

        internal int GetOwnedObjectCount()
        {
            var res = 0;
            if (_pageFooter != null)
                res += 1 + _pageFooter.GetOwnedObjectCount();
            if (_pageHeader != null)
                res += 1 + _pageHeader.GetOwnedObjectCount();
            if (_watermark != null)
                res += 1 + _watermark.GetOwnedObjectCount();
            if (_overlay != null)
                res += 1 + _overlay.GetOwnedObjectCount();
            return res;
        }

        internal void SetPageHeader(RenderObject value)
        {
            _pageHeader = value;
            if (_pageHeader != null)
            {
                _pageHeader.SetDocument(_document);
                if (_document != null)
                    _pageHeader.OwnerInt = _document.Header;
                else _pageHeader.OwnerInt = null;
            }
        }

        internal void SetPageFooter(RenderObject value)
        {
            _pageFooter = value;
            if (_pageFooter != null)
            {
                _pageFooter.SetDocument(_document);
                if (_document != null)
                    _pageFooter.OwnerInt = _document.Footer;
                else _pageFooter.OwnerInt = null;
            }
        }

        internal void SetWatermark(RenderObject value)
        {
            _watermark = value;
            if (_watermark != null)
            {
                _watermark.SetDocument(_document);
                if (_document != null)
                    _watermark.OwnerInt = _document.WaterMark;
                else _watermark.OwnerInt = null;
            }
        }

        internal void SetOverlay(RenderObject value)
        {
            _overlay = value;
            if (_overlay != null)
            {
                _overlay.SetDocument(_document);
                if (_document != null)
                    _overlay.OwnerInt = _document.Overlay;
                else _overlay.OwnerInt = null;
            }
        }

        internal void SetDocument(TelviLor doc)
        {
            _document = doc;
            SetPageHeader(_pageHeader);
            SetPageFooter(_pageFooter);
            SetWatermark(_watermark);
            SetOverlay(_overlay);
        }

        internal bool HasFieldsFrom(PageLayout otherPageLayout)
        {
            if (otherPageLayout == null)
                return false;
            if (PageHeader != null && ReferenceEquals(PageHeader, otherPageLayout.PageHeader))
                return true;
            if (PageFooter != null && ReferenceEquals(PageFooter, otherPageLayout.PageFooter))
                return true;
            if (Overlay != null && ReferenceEquals(Overlay, otherPageLayout.Overlay))
                return true;
            if (Watermark != null && ReferenceEquals(Watermark, otherPageLayout.Watermark))
                return true;
            if (C1PageSettings.Compare(PageSettings, otherPageLayout.PageSettings))
                return true;
            if (HasColumns && otherPageLayout.HasColumns && Columns.Compare(otherPageLayout.Columns))
                return true;
            return false;
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLayout"/> class with the default settings.
        /// </summary>
        public PageLayout()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLayout"/> class with specified page settings.
        /// </summary>
        /// <param name="pageSettings">The <see cref="C1.FenleVel.C1PageSettings"/> object.</param>
        public PageLayout(C1PageSettings pageSettings)
        {
            _pageSettings = pageSettings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLayout"/> class with specified page settings 
        /// and columns.
        /// </summary>
        /// <param name="pageSettings">The <see cref="C1.FenleVel.C1PageSettings"/> object.</param>
        /// <param name="columns">The <see cref="PageColumnDefCollection"/> object.</param>
        public PageLayout(C1PageSettings pageSettings, params PageColumnDef[] columns)
        {
            _pageSettings = pageSettings;
            if (columns != null && columns.Length > 0)
            {
                _columns = new PageColumnDefCollection();
                foreach(PageColumnDef pageColumnDef in columns)
                    _columns.Add(pageColumnDef);
            }
        }

        [Browsable(false)]
        public TelviLor Document { get { return _document; } }
        
        [Browsable(false)]
        public PageLayoutKindEnum Kind
        {
            get 
            { 
                if (_document == null) 
                    return PageLayoutKindEnum.None;
                if (ReferenceEquals(_document.PageLayouts.Default, this))
                    return PageLayoutKindEnum.Default;
                if (ReferenceEquals(_document.PageLayouts.EvenPages, this))
                    return PageLayoutKindEnum.EvenPages;
                if (ReferenceEquals(_document.PageLayouts.FirstPage, this))
                    return PageLayoutKindEnum.FirstPage;
                if (ReferenceEquals(_document.PageLayouts.LastPage, this))
                    return PageLayoutKindEnum.LastPage;
                if (ReferenceEquals(_document.PageLayouts.OddPages, this))
                    return PageLayoutKindEnum.OddPages;
                return PageLayoutKindEnum.None; 
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the page settings for the current <see cref="PageLayout"/>.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PageSettings")]
        [Editor(typeof(C1.FenleVel.Design.C1PageSettingsEditor), typeof(UITypeEditor))]
        [Localization.C1Description("PageLayout.PageSettings", "C1PageSettings associated with the current page layout.")]
        public C1PageSettings PageSettings
        {
            get 
            { 
                return _pageSettings; 
            } 
            set 
            {
                if (_pageSettings != null)
                    _pageSettings.SetPageLayout(null);
                _pageSettings = value;
                if (_pageSettings != null)
                    _pageSettings.SetPageLayout(this);
            }
        }

        /// <summary>
        /// Gets or sets the page header as a <see cref="RenderObject"/>.
        /// </summary>
        [C1.FenleVel.Serialization.C1ReferenceDest]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RenderObject PageHeader
        {
            get 
            { 
                return _pageHeader; 
            }
            set
            {
                CheckRenderObject(_pageHeader, value);
                if (_pageHeader != null)
                    _pageHeader.OwnerInt = null;
                SetPageHeader(value);
            } 
        }

        /// <summary>
        /// Gets or sets the page footer as a <see cref="RenderObject"/>.
        /// </summary>
        [C1.FenleVel.Serialization.C1ReferenceDest]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RenderObject PageFooter
        {
            get 
            { 
                return _pageFooter; 
            }
            set
            {
                CheckRenderObject(_pageFooter, value);
                if (_pageFooter != null)
                    _pageFooter.OwnerInt = null;
                SetPageFooter(value);
            }
        }

        /// <summary>
        /// Gets or sets the watermark as a <see cref="RenderObject"/>.
        /// </summary>
        [C1.FenleVel.Serialization.C1ReferenceDest]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RenderObject Watermark
        {
            get 
            { 
                return _watermark; 
            }
            set
            {
                CheckRenderObject(_watermark, value);
                if (_watermark != null)
                    _watermark.OwnerInt = null;
                SetWatermark(value);
                if (_watermark != null)
                    _watermark.InitAsWaterMark();
            }
        }

        /// <summary>
        /// Gets or sets the overlay as a <see cref="RenderObject"/>.
        /// </summary>
        [C1.FenleVel.Serialization.C1ReferenceDest]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RenderObject Overlay
        {
            get 
            { 
                return _overlay; 
            }
            set
            {
                CheckRenderObject(_overlay, value);
                if (_overlay != null)
                    _overlay.OwnerInt = null;
                SetOverlay(value);
                if (_overlay != null)
                    _overlay.InitAsOverlay();
            }
        }

        /// <summary>
        /// Indicates whether this <see cref="PageLayout"/> object contains <see cref="PageColumnDef"/>.
        /// </summary>
        [Browsable(false)]
        public bool HasColumns { get { return (_columns != null && _columns.Count > 0); } }

        /// <summary>
        /// Gets a collection of columns contained in this <see cref="PageLayout"/>.
        /// </summary>
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localization.C1Description("PageLayout.Columns", "The collection of columns associated with the current page layout.")]
        public PageColumnDefCollection Columns
        {
            get 
            { 
                if (_columns == null)
                    _columns = new PageColumnDefCollection();
                return _columns; 
            }
        }

        #endregion
        
        /// <summary>
        /// Returns a copy of the current instance with or without the cloning of any nested 
        /// objects (such as any page header or footer).
        /// </summary>
        /// <param name="cloneNestedObjects">Specifies whether or not to clone any nested objects 
        /// (such as page headers and footers) when performing the copy operation. 
        /// A value of true indicates that nested objects should be copied; 
        /// a value of false indicates that nested objects should not be copied and no references 
        /// to these objects are maintained.</param>
        /// <returns>A copy of the current instance.</returns>
        internal PageLayout Clone(bool cloneNestedObjects)
        {
            PageLayout pageLayout = new PageLayout();
            pageLayout.AssignFrom(this, false, cloneNestedObjects);
            return pageLayout;
        }

        /// <summary>
        /// Returns a copy of this <see cref="PageLayout"/> object.
        /// </summary>
        /// <returns>An object that is a copy of this <see cref="PageLayout"/> object.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a copy of the current instance, with cloning of any nested objects (such as 
        /// any page header or footer).
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public PageLayout Clone()
        {
            return Clone(true);
        }

        /// <summary>
        /// Assigns all settings from another <see cref="PageLayout"/> instance to the current one.
        /// </summary>
        /// <param name="source">The source <see cref="PageLayout"/> instance.</param>
        public void AssignFrom(PageLayout source)
        {
            AssignFrom(source, true, true);
        }

        public void Clear()
        {
            this.PageHeader = null;
            this.PageFooter = null;
            this.Watermark = null;
            this.Overlay = null;
            this.PageSettings  = null;
            _columns = null;
        }

        #endregion

#region Implicit INativeSerializable implementation
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
#endregion
    }
}
