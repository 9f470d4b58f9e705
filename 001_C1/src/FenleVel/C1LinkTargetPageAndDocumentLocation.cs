using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;

#region Obfuscation
[assembly: Obfuscation(Feature = "short tagged enum names", Exclude = false, ApplyToMembers = true)]
#endregion

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the target of a PageJump link in a <see cref="TelviLor"/>.
	/// </summary>
	public class C1LinkTargetPage : C1LinkTarget
	{
		// members

		/// <summary>
		/// The default value of <see cref="PageJumpType"/> property.
		/// </summary>
		private const PageJumpTypeEnum c_DefaultPageJumpTypeValue = PageJumpTypeEnum.First;
		[XmlAttribute("PageJumpType")]
		[DefaultValue(PageJumpTypeEnum.First)]
		private PageJumpTypeEnum _pageJumpType;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;

		private const int c_pidPageJumpType = 1001;


		/// <summary>
		/// The default index for the property <see cref="PageNo"/> is one.
		/// This field is constant.
		/// </summary>
		private const int c_DefaultPageNoValue = 1;
		[XmlAttribute("PageNo")]
		[DefaultValue(1)]
		private int _pageNo = 1;
		private const int c_pidPageNo = 1002;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetPage"/>
		/// class with PageJumpType.First and PageNo 1 values.
		/// </summary>
		public C1LinkTargetPage()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetPage"/> 
		/// class with the given page number and a PageJumpType.Absolute value.
		/// </summary>
		/// <param name="pageNo">The number of the page in the document to move to (one-based).</param>
		public C1LinkTargetPage(int pageNo)
			: this(PageJumpTypeEnum.Absolute, pageNo)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetPage"/> 
		/// class with the given PageJumpType value and a PageNo value of 1.
		/// </summary>
		/// <param name="pageJumpType">The type of jump.</param>
		public C1LinkTargetPage(PageJumpTypeEnum pageJumpType)
		{
			_pageJumpType = pageJumpType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetPage"/>
		/// class with specified target page type and page number.
		/// </summary>
		/// <param name="pageNo">The number of the page in the document to move to (one-based), or the page offset for a relative jump.</param>
		/// <param name="pageJumpType">The type of jump.</param>
		public C1LinkTargetPage(PageJumpTypeEnum pageJumpType, int pageNo)
		{
			_pageJumpType = pageJumpType;
			_pageNo = pageNo;
		}

		#region NativeSerialization

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			// Values equal to the defaults passed here are the ones the writer may omit;
			// NS_DeserializeProp then leaves the field initializers (First, 1) in place, so these
			// defaults must match them.
			writer.WriteEnumProp(c_pidPageJumpType, (long)_pageJumpType, (long)c_DefaultPageJumpTypeValue);
			writer.WriteIntProp(c_pidPageNo, _pageNo, 1);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidPageJumpType:
					_pageJumpType = (PageJumpTypeEnum)reader.ReadEnum();
					break;

				case c_pidPageNo:
					_pageNo = reader.ReadInt();
					break;

				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}

		#endregion

		/// <summary>
		/// Gets the type of page jump.
		/// </summary>
		public PageJumpTypeEnum PageJumpType
		{
			get 
			{
				return _pageJumpType; 
			}
		}

		/// <summary>
		/// Gets the number of the page in the document to move to (one-based), or the page offset for a relative jump.
		/// </summary>
		public int PageNo
		{
			get
			{
				return _pageNo;
			}
		}

		#region Metafile tag

		internal override void FromMetafileTag(string[] items)
		{
			base.FromMetafileTag(items);

			// A tag with only the type field falls back to a relative jump, not to the First
			// default used by the constructors.
			if (items.Length >= 2)
				_pageJumpType = (PageJumpTypeEnum)Enum.Parse(typeof(PageJumpTypeEnum), items[1]);
			else
				_pageJumpType = PageJumpTypeEnum.Relative;

			// A missing or unparsable third field leaves the page number at 0, which for a
			// relative jump means staying on the current page.
			if (items.Length < 3 || !int.TryParse(items[2], out _pageNo))
				_pageNo = 0;
		}

		internal override void ToMetafileTag(StringBuilder sb)
		{
			base.ToMetafileTag(sb);
			AppendField(sb, _pageJumpType.ToString());
			AppendField(sb, _pageNo.ToString());
		}

		#endregion

		#region Private Members

		internal override DocumentLocation GetDocumentLocationInternal(int currentPageIndex, IC1Document document)
		{
			switch (_pageJumpType)
			{
				case PageJumpTypeEnum.Absolute:
					{
						// PageNo is one-based but page indexes are zero-based, so a target past
						// the end, e.g. PageNo 5 in a 4-page document (index 4), yields no
						// location rather than a clamped one.
						if (document.PageCount <= _pageNo - 1)
							return null;
						return document.GetPageDocumentLocation(_pageNo - 1);
					}
				case PageJumpTypeEnum.First:
					{
						if (document.PageCount <= 0) return null;
						return document.GetPageDocumentLocation(0);
					}
				case PageJumpTypeEnum.Last:
					{
						if (document.PageCount <= 0) return null;
						return document.GetPageDocumentLocation(document.PageCount - 1);
					}
				case PageJumpTypeEnum.Next:
					{
						// An index of -1 means there is no current page, so page-relative jumps
						// have nothing to move from.
						if (currentPageIndex == -1) return null;
						// On the last page a Next jump stays on that page instead of returning no
						// location.
						return document.GetPageDocumentLocation(currentPageIndex == document.PageCount - 1 ? currentPageIndex : currentPageIndex + 1);
					}
				case PageJumpTypeEnum.Previous:
					{
						if (currentPageIndex == -1) return null;
						// On the first page a Previous jump stays on page index 0.
						return document.GetPageDocumentLocation(currentPageIndex == 0 ? currentPageIndex : currentPageIndex - 1);
					}
				case PageJumpTypeEnum.Relative:
					{
						if (currentPageIndex == -1) return null;
						// The sum is clamped into the page range, e.g. current index 2 with offset
						// -5 gives index 0, and offset +10 in a 4-page document gives index 3.
						var newPageIndex = currentPageIndex + _pageNo;
						if (newPageIndex < 0)
							newPageIndex = 0;
						else if (newPageIndex >= document.PageCount)
							newPageIndex = document.PageCount - 1;
						return document.GetPageDocumentLocation(newPageIndex);
					}
				default:
					return base.GetDocumentLocationInternal(currentPageIndex, document);
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents the target of a DocumentLocation link in a <see cref="TelviLor"/>.
	/// </summary>
	public class C1LinkTargetDocumentLocation : C1LinkTarget
	{
		private IDocumentLocation _documentLocation;
		private DocLocation _location;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;

		private const int c_pidDocumentLocation = 1001;
		private const int c_pidIDocumentLocation = 1002;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetDocumentLocation"/> class.
		/// </summary>
		public C1LinkTargetDocumentLocation()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1LinkTargetDocumentLocation"/>
		/// class with the given DocumentLocation.
		/// </summary>
		/// <param name="documentLocation">An <see cref="IDocumentLocation"/> associated with a linktarget object.</param>
		public C1LinkTargetDocumentLocation(IDocumentLocation documentLocation)
		{
			_documentLocation = documentLocation;
		}

		#region NativeSerialization

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);

			// A concrete DocumentLocation is written inline as an object, while any other
			// IDocumentLocation is written as a reference, so it is restored only if the
			// referenced object is read too; NS_DeserializeProp tells the two apart by property
			// id.
			if (_documentLocation is DocumentLocation)
				writer.WriteObjectPropIfNotNull(c_pidDocumentLocation, (DocumentLocation)_documentLocation, false, false);
			else
				writer.WriteRefProp(c_pidIDocumentLocation, _documentLocation);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidDocumentLocation:
					_documentLocation = (DocumentLocation)reader.ReadObject(_documentLocation, null, typeof(DocumentLocation));
					break;

				case c_pidIDocumentLocation:
					// The reference may be resolved after this call returns, so the field is set
					// from the callback rather than from a return value.
					reader.ReadRef(delegate(object v) { _documentLocation = (IDocumentLocation)v; });
					break;

				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}

		#endregion

		#region Serialization support

		[XmlAttribute("DocumentLocation")]
		[Serialization.C1Reference]
		private IDocumentLocation SerializeDocumentLocation
		{
			get { return _documentLocation; }
			set { _documentLocation = value; }
		}

		/// <summary>
		/// The XML serializer finds ShouldSerialize methods by name, so these names must keep their
		/// exact form.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = false)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		private bool ShouldSerializeDocumentLocation()
		{
			// Exactly one of DocumentLocation and DocLocation is written for a given value, the
			// attribute form for references and the element form for concrete locations.
			return (!(_documentLocation is DocumentLocation));
		}

		[XmlElement("DocLocation")]
		private DocumentLocation SerializeDocLocation
		{
			// This cast throws for any other IDocumentLocation, so it relies on
			// ShouldSerializeDocLocation returning false in that case.
			get { return (DocumentLocation)_documentLocation; }
			set { _documentLocation = value; }
		}

		[Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		private bool ShouldSerializeDocLocation()
		{
			return (_documentLocation is DocumentLocation);
		}

		#endregion

		/// <summary>
		/// Gets or sets the <see cref="IDocumentLocation"/> describing the destination of a link.
		/// </summary>
		public IDocumentLocation DocumentLocation
		{
			get { return _documentLocation; }
			set { _documentLocation = value; }
		}

		#region Metafile tag

		internal override void FromMetafileTag(string[] items)
		{
			base.FromMetafileTag(items);

			// A tag with only the base fields leaves both locations unset; with more fields, all
			// of items[1] to items[5] must be present and parse, or this throws.
			if (items.Length <= 1) return;

			// This is necessary solely for obsolete code that used to create those links
			_location = new DocLocation();
			_location.PageIndex = int.Parse(items[1]);
			_location.BoundsOnPage.X = float.Parse(items[2], Utils.FloatFormatInfo);
			_location.BoundsOnPage.Y = float.Parse(items[3], Utils.FloatFormatInfo);
			_location.BoundsOnPage.Width = float.Parse(items[4], Utils.FloatFormatInfo);
			_location.BoundsOnPage.Height = float.Parse(items[5], Utils.FloatFormatInfo);
		}

		internal override void ToMetafileTag(StringBuilder sb)
		{
			base.ToMetafileTag(sb);

			int pageIndex;
			RectangleF locRect;
			
			// A location read from a tag takes precedence and is written back unchanged, so its
			// values survive a round trip without unit conversion.
			if (_location != null)
			{
				pageIndex = _location.PageIndex;
				locRect = _location.BoundsOnPage;
			}
			else
			{
				// Without a usable page index and area nothing is appended, so the tag carries
				// only the base fields and FromMetafileTag reads it back with no location.
				if (_documentLocation == null || _documentLocation.PageIndex < 0 || _documentLocation.Location.IsEmpty) return;
				pageIndex = _documentLocation.PageIndex;
				// The area is written in millimetres regardless of its own unit, using its own DPI
				// for both axes.
				locRect = Utils.ConvertUnits(_documentLocation.Location,
					_documentLocation.LocationUnit, UnitTypeEnum.Mm, _documentLocation.LocationDpi, _documentLocation.LocationDpi, 0, 0)
					.ToRectangleF();
			}

			AppendField(sb, pageIndex.ToString());
			AppendField(sb, locRect.X.ToString(Utils.FloatFormatInfo));
			AppendField(sb, locRect.Y.ToString(Utils.FloatFormatInfo));
			AppendField(sb, locRect.Width.ToString(Utils.FloatFormatInfo));
			AppendField(sb, locRect.Height.ToString(Utils.FloatFormatInfo));
		}

		#endregion

		#region Protected/Private Members

		internal override DocumentLocation GetDocumentLocationInternal(int currentPageIndex, IC1Document document)
		{
			// A target with no page (e.g. an object never added to the document) has no location.
			if (_documentLocation == null || _documentLocation.PageIndex < 0)
				return null;

			// A new DocumentLocation is built on each call, so the stored IDocumentLocation is
			// never handed out directly.
			return new DocumentLocation(_documentLocation.PageNo, _documentLocation.PageIndex, _documentLocation.Location, _documentLocation.LocationUnit, _documentLocation.LocationDpi);
		}

		#endregion

		#region Obsolete

		internal DocLocation Location
		{
			get { return _location; }
		}

		internal class DocLocation
		{
			public int PageIndex;
			public RectangleF BoundsOnPage;
		}

		#endregion
	}
}
