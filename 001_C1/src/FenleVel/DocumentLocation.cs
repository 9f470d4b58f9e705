using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Provides location in the document.
	/// </summary>
    /// <remarks>
    /// Locations can be obtained with <see cref="C1DocumentSource.GetLocationAt"/> method
    /// or by calculations that represent document structure. E.g.:
	/// <example>
    /// <code>
    /// public void GetLocationSample(TelviLor doc, int pageNo)
    /// {
    ///     DocumentLocation loc = new DocumentLocation(doc.Pages[pageNo]);
    ///     UnitTypeEnum unit = loc.Units; // ResolvedUnit
    ///     // . . .
    /// }
    /// </code>
    /// </example>
    /// </remarks>
	[C1.FenleVel.Serialization.C1ClassSerialization(true)]
    public class DocumentLocation : IDocumentLocation, ICloneable, NativeSerialization.IC1NativeSerializable
	{
		#region ** properties
		/// <summary>
		/// Attribute names for the page fields are swapped relative to the field names; persisted
		/// data depends on these exact names, so keep them.
		/// </summary>
		[XmlAttribute("PageIndex")]	
		private int _pageNo;
		[XmlAttribute("Location")]
		private RectangleD _bounds;
		[XmlAttribute("LocationDpi")]
		private float _dpi;

        /// <summary>
        /// Serialization tag. Value assigned to this constant should be less or equal to the first constant in derived class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        /// <summary>
        /// Property ids are written to native streams; changing a value breaks reading existing
        /// data.
        /// </summary>
        const int c_pidPageNo   = 1;
        const int c_pidPageIndex = 2;
        const int c_pidBounds   = 3;
        const int c_pidUnits    = 4;
        const int c_pidDpi      = 5;

		#endregion

		#region ** constructors
        [XmlAttribute("PageNo")]	
        private int _pageIndex = -1;
        [XmlAttribute("LocationUnit")]	
        private UnitTypeEnum _units = UnitTypeEnum.Mm;

        internal DocumentLocation()
        {
        }

		/// <summary>
		/// Initialize a new instance of <see cref="DocumentLocation"/> class..
		/// </summary>
		/// <param name="pageIndex">A zero-based index of page.</param>
		public DocumentLocation(int pageIndex)
		{
			_pageIndex = pageIndex;
			// Page number is derived as index + 1, e.g. index 0 gives page 1.
			_pageNo = pageIndex + 1;
		}

		/// <summary>
		/// Initialize a new instance of <see cref="DocumentLocation"/> class..
		/// </summary>
		/// <param name="pageNo">A one-based page number.</param>
		/// <param name="pageIndex">A zero-based index of page.</param>
		/// <param name="bounds">Specifies the bounds of location on a page.</param>
		/// <param name="units">Specifies location metrics, are equal to <see cref="C1DocumentSource.Unit"/> document property.</param>
		/// <param name="dpi">Specifies location dpi, is equal to <see cref="C1DocumentSource.CreationDpi"/> document property.</param>
		public DocumentLocation(int pageNo, int pageIndex, RectangleD bounds, UnitTypeEnum units, float dpi)
		{
			_pageNo = pageNo;
			_pageIndex = pageIndex;
			_bounds = bounds;
			_units = units;
			_dpi = dpi;
		}

		/// <summary>
		/// Initialize a new instance of <see cref="DocumentLocation"/> class..
		/// </summary>
		/// <param name="page">Source <see cref="C1Page"/> object.</param>
		/// <param name="bounds">Location bounds.</param>
		public DocumentLocation(C1Page page, RectangleD bounds)
		{
			_pageNo = page.PageNo;
			_pageIndex = page.Index;
			_bounds = bounds;
			_units = page.Document.ResolvedUnit;
			_dpi = page.Document.CreationDpi;
		}

		/// <summary>
		/// Initialize a new instance of <see cref="DocumentLocation"/> class..
		/// </summary>
		/// <param name="page">Source <see cref="C1Page"/> object.</param>
		public DocumentLocation(C1Page page)
		{
			_pageNo = page.PageNo;
			_pageIndex = page.Index;
			// Without a resolved page, bounds keep their default value.
			if (page.ResolvedPage != null)
			{
				_bounds = page.ResolvedPage.Bounds;
			}
			_units = page.Document.ResolvedUnit;
			_dpi = page.Document.CreationDpi;
		}

		/// <summary>
		/// Initialize a new instance of <see cref="DocumentLocation"/> class..
		/// </summary>
		/// <param name="documentLocation">Source <see cref="IDocumentLocation"/> object.</param>
		public DocumentLocation(IDocumentLocation documentLocation)
		{
			_pageNo = documentLocation.PageNo;
			_pageIndex = documentLocation.PageIndex;
			_bounds = documentLocation.Location;
			_units = documentLocation.LocationUnit;
			_dpi = documentLocation.LocationDpi;
		}

        internal virtual void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            // Each property is written only when it differs from the given default, so a reader
            // must start from the same defaults.
            writer.WriteIntProp(c_pidPageNo, _pageNo, 0);
            writer.WriteIntProp(c_pidPageIndex, _pageIndex, -1);
            writer.WriteRectangleDPropIfNotEmpty(c_pidBounds, _bounds);
            writer.WriteEnumProp(c_pidUnits, (int)_units, 0L);
            writer.WriteFloatProp(c_pidDpi, _dpi, 0f);
        }

        internal virtual void NS_Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            // Reads until the stream has no more properties; unknown ids are ignored, so newer
            // data still loads.
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }

        internal virtual void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidPageNo:
                    _pageNo = reader.ReadInt();
                    break;
                case c_pidPageIndex:
                    _pageIndex = reader.ReadInt();
                    break;
                case c_pidBounds:
                    _bounds = reader.ReadRectangleD();
                    break;
                case c_pidUnits:
                    _units = (UnitTypeEnum)reader.ReadEnum();
                    break;
                case c_pidDpi:
                    _dpi = reader.ReadFloat();
                    break;
            }
        }
        #endregion

		#region ** properties

		/// <summary>
		/// Gets a zero-based index of page.
		/// </summary>
		public int PageIndex
		{
			get { return _pageIndex; }
		}

		/// <summary>
		/// Gets a one-based index of page.
		/// </summary>
		public int PageNo
		{
			get { return _pageNo; }
		}

		/// <summary>
		/// Gets a bounds of location.
		/// </summary>
		public RectangleD Bounds
		{
			get { return _bounds; }
		}

		/// <summary>
		/// Gets the metric unit.
		/// </summary>
		public UnitTypeEnum Units
		{
			get { return _units; }
		}

		/// <summary>
		/// Gets the dpi resolution.
		/// </summary>
		public float Dpi
		{
			get { return _dpi; }
		}

		#endregion

		#region  ** methods

		/// <summary>
		/// Creates a copy of the current object.
		/// </summary>
		/// <returns>A copy of the current object.</returns>
		public DocumentLocation Clone()
		{
			// Copies through the IDocumentLocation constructor, so every field including dpi is
			// copied.
			return new DocumentLocation(this);
		}

		#endregion

		#region ** IDocumentLocation

		int IDocumentLocation.PageIndex
		{
			get { return _pageIndex; }
		}

		int IDocumentLocation.PageNo
		{
			get { return _pageNo; }
		}

		RectangleD IDocumentLocation.Location
		{
			get { return _bounds; }
		}

		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get { return _units; }
		}

		float IDocumentLocation.LocationDpi
		{
			get { return _dpi; }
		}

		#endregion

		#region ** ICloneable

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

        #region C1NativeSerializable Members
        void NativeSerialization.IC1NativeSerializable.Serialize(NativeSerialization.C1WriterBase writer)
        {
            this.NS_Serialize(writer);
        }

        void NativeSerialization.IC1NativeSerializable.Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            this.NS_Deserialize(reader);
        }
        #endregion
    }
}
