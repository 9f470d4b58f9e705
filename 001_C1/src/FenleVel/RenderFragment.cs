/*
 * Holds one laid-out piece of a render object: its bounds, spacing, border and padding offsets,
 * corner radii, edge flags and child fragments, all in document units. Layout runs through
 * ResolveLayout and Resolve. These fill the render object's FragmentResolvedInfo via
 * ResolveLength, which handles absolute, auto, reference and expression lengths and is guarded
 * against cycles by the document part's ResolvingStack; PrepareLayout then copies the result into
 * the fields. Page breaking uses FindSplitPos to choose a position and Split to move the part
 * before it into a fresh fragment of the same class, while PrepareForReresolving and
 * RestoreAfterReresolving swap resolved info around a re-layout. Drawing turns the offsets into
 * pixel rectangles in GetDrawRects, clips them, then paints background, content and per-side or
 * rounded borders in an order set by the borders compatibility mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using C1.FenleVel.DataBinding;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using C1.FenleVel.Util;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	// RenderFragment final state is after resolving positions.
	/// <summary>
	/// This is a base class for all render fragments.
	/// </summary>
	[C1ClassSerialization(true)]
	public abstract partial class RenderFragment : IDocumentTreeNode, LengthExp.IExecuteContext, IDocumentLocation, IScriptContext, IC1NativeSerializable
	{
		#region Render fragment flags, internal constants
		/// <summary>
		/// Bit masks kept in _flags and read through GetFlag and SetFlag; each is a distinct power
		/// of two, so they combine with |. The RenderObject constructor sets the four edge bits
		/// (2|4|8|16 = 30) but leaves c_flgVisible clear. c_flgMax, 32, is the bit just above the
		/// defined ones.
		/// </summary>
		internal const int c_flgVisible = 1;
		internal const int c_flgLeftEdge = 2;
		internal const int c_flgTopEdge = 4;
		internal const int c_flgRightEdge = 8;
		internal const int c_flgBottomEdge = 16;
		internal const int c_flgMax = 32;
		#endregion

		#region Attributes
		// RenderObject owner of this RenderFragment.
		[C1Reference]
		[XmlAttribute("RenderObject")]
		private RenderObject _renderObject;

		// Parent fragment. On the top for document fragments this property is the page area (column or textWrap).
		[C1Reference]
		[XmlAttribute("Parent")]
		private RenderFragment _parent;

		// Page area of the parent fragment. For document fragments this property is the page area (column or textWrap).
		[C1Reference]
		[XmlAttribute("PageArea")]
		private PageAreaBase _pageArea;

		// Fragment bounds.
		[XmlAttribute("Bounds")]
		private RectangleD _bounds;

		// Spacing offsets (margins).
		[XmlAttribute("Spacing")]
		private OffsetsD _spacing;

		// Border widths.
		[XmlAttribute("Borders")]
		private OffsetsD _borders;

		// Content offsets (paddings).
		[XmlAttribute("Padding")]
		private OffsetsD _padding;

		// Content offsets.
		[XmlAttribute("DrawInner")]
		private OffsetsD _drawInner;

		// Border radius x.
		[XmlAttribute("BorderRadiusX")]
		[DefaultValue(0.0)]
		private double _borderRadiusX;

		// Border radius y.
		[XmlAttribute("BorderRadiusY")]
		[DefaultValue(0.0)]
		private double _borderRadiusY;

		// Render fragment flags.
		[XmlAttribute("Flags")]
		private int _flags = 0;

		// Children.
		[C1CollectionSerialization(false, true)]
		[XmlElement("Children")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private RenderFragmentCollection _children;
		#endregion

		#region Native serialization


		/// <summary>
		/// Hidden from editors; its value equals the first property id below, c_pidRenderObject.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		/// <summary>
		/// Property ids written by NS_Serialize and matched by NS_DeserializeProp; both sides must
		/// use the same constant for a field, so an id cannot be reassigned once data has been
		/// written with it.
		/// </summary>
		private const int c_pidRenderObject = 1;
		private const int c_pidParent = 2;
		private const int c_pidPageArea = 3;
		private const int c_pidBounds = 4;
		private const int c_pidSpacing = 5;
		private const int c_pidBorders = 6;
		private const int c_pidPadding = 7;
		private const int c_pidDrawInner = 8;
		private const int c_pidBorderRadiusX = 9;
		private const int c_pidBorderRadiusY = 10;
		private const int c_pidFlags = 11;
		private const int c_pidChildren = 12;


		/// <summary>
		/// Leaves every field at its default, including _flags 0 (no edges, not visible) and a null
		/// RenderObject. Document, DocumentPart and FC all go through _renderObject, so it must be
		/// set, for example by deserialization, before they are used.
		/// </summary>
		internal RenderFragment()
		{ }


		/// <summary>
		/// CreateSame invokes this signature through reflection, so a subclass relying on the base
		/// CreateSame needs a non-public instance constructor with exactly this single RenderObject
		/// parameter.
		/// </summary>
		internal RenderFragment(RenderObject ro)
		{
			_renderObject = ro;
			// A new fragment starts out touching its area on all four sides. Split later clears
			// the edge flag on each side where a cut is made, and GetRoundBorderParams reads these
			// flags to decide which corners are rounded.
			_flags = c_flgLeftEdge | c_flgTopEdge | c_flgRightEdge | c_flgBottomEdge;
		}


		/// <summary>
		/// Writes each field under its property id. Rectangles and offset sets are written only
		/// when not empty, and the children list only when it has items, so a reader must accept
		/// any of those ids being absent. References go through WriteRefProp rather than being
		/// written inline.
		/// </summary>
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteRefProp(c_pidRenderObject, _renderObject);
			writer.WriteRefProp(c_pidParent, _parent);
			writer.WriteRefProp(c_pidPageArea, _pageArea);
			writer.WriteRectangleDPropIfNotEmpty(c_pidBounds, _bounds);
			writer.WriteOffsetsDPropIfNotEmpty(c_pidSpacing, _spacing);
			writer.WriteOffsetsDPropIfNotEmpty(c_pidBorders, _borders);
			writer.WriteOffsetsDPropIfNotEmpty(c_pidPadding, _padding);
			writer.WriteOffsetsDPropIfNotEmpty(c_pidDrawInner, _drawInner);
			writer.WriteDoubleProp(c_pidBorderRadiusX, _borderRadiusX, 0);
			writer.WriteDoubleProp(c_pidBorderRadiusY, _borderRadiusY, 0);
			writer.WriteIntProp(c_pidFlags, _flags);
			writer.WriteListPropIfNotEmpty(c_pidChildren, _children, OwnedCollectionBaseSerializer.Instance, false);
		}

		/// <summary>
		/// Reads properties until ReadProp returns false, handing each one to the virtual
		/// NS_DeserializeProp so that an override can handle further ids.
		/// </summary>
		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			// Ids not listed fall through the switch and are ignored. Reference fields are
			// assigned inside the delegate given to ReadRef rather than from a return value. The
			// existing children collection is passed to ReadObject together with the
			// owned-collection serializer.
			switch (reader.PropId)
			{
				case c_pidRenderObject:
					reader.ReadRef(delegate(object v) { _renderObject = (RenderObject)v; });
					break;

				case c_pidParent:
					reader.ReadRef(delegate(object v) { _parent = (RenderFragment)v; });
					break;

				case c_pidPageArea:
					reader.ReadRef(delegate(object v) { _pageArea = (PageAreaBase)v; });
					break;

				case c_pidBounds:
					_bounds = reader.ReadRectangleD();
					break;

				case c_pidSpacing:
					_spacing = reader.ReadOffsetsD();
					break;

				case c_pidBorders:
					_borders = reader.ReadOffsetsD();
					break;

				case c_pidPadding:
					_padding = reader.ReadOffsetsD();
					break;

				case c_pidDrawInner:
					_drawInner = reader.ReadOffsetsD();
					break;

				case c_pidBorderRadiusX:
					_borderRadiusX = reader.ReadDouble();
					break;

				case c_pidBorderRadiusY:
					_borderRadiusY = reader.ReadDouble();
					break;

				case c_pidFlags:
					_flags = reader.ReadInt();
					break;

				case c_pidChildren:
					_children = (RenderFragmentCollection)reader.ReadObject(_children, OwnedCollectionBaseSerializer.Instance, typeof(RenderFragmentCollection));
					break;
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// These follow the ShouldSerialize&lt;Name&gt; naming pattern; each reports whether the
		/// matching offsets are non-empty, mirroring the IfNotEmpty writes in NS_Serialize.
		/// </summary>
		protected bool ShouldSerializeSpacing()
		{
			return !_spacing.IsEmpty;
		}

		protected bool ShouldSerializeBorders()
		{
			return !_borders.IsEmpty;
		}

		protected bool ShouldSerializePadding()
		{
			return !_padding.IsEmpty;
		}
		protected bool ShouldSerializeDrawInner()
		{
			return !_drawInner.IsEmpty;
		}
		#endregion

		#region Anchors, flags
		/// <summary>
		/// Writes one hyperlink anchor into the metafile for each anchor of the render object that
		/// GetAnchorRect reports as visible. The anchor rectangle is in this fragment's local
		/// coordinates, so it is first moved to page coordinates and then converted to pixels at
		/// the graphics DPI.
		/// </summary>
		private void WriteAnchors(Graphics graphics)
		{
			C1AnchorCollection anchors = RenderObject.GetAnchors();
			if (anchors == null) return;
			foreach (C1Anchor anchor in anchors)
			{
				RectangleD anchorRect = RectangleD.Empty;
				bool anchorVisible = false;
				GetAnchorRect(anchor, ref anchorRect, ref anchorVisible);
				if (anchorVisible)
				{
					RenderFragment fragment = this;
					do
					{
						// Each level adds its bounds origin plus its InnerLeft/InnerTop, up to the
						// top parent. Example: an anchor at (0,0) in a fragment at (10,5) with
						// inner (1,1), inside a parent at (20,30) with inner (2,2), ends at
						// (33,38).
						anchorRect.Offset(fragment.Bounds.Left + fragment.InnerLeft, fragment.Bounds.Top + fragment.InnerTop);
						fragment = fragment.Parent;
					} while (fragment != null);

					Rectangle rcPx = Document.FromRU(anchorRect, graphics.DpiX, graphics.DpiY, true);
					HyperlinksHelper.WriteAnchorToMetafile(graphics, GetAnchorName(anchor), rcPx);
				}
			}
		}

		/// <summary>
		/// Builds an empty fragment of the runtime type by reflection, passing this fragment's
		/// RenderObject to the non-public (RenderObject) instance constructor. Clone and Split both
		/// start from it. The call requires that constructor to exist on the concrete type;
		/// GetConstructor returns null when it does not.
		/// </summary>
		protected virtual RenderFragment CreateSame()
		{
			// Create another fragment of the same class using non public constructor.
			// Overriden in internal fragments that have own constructors.
			return (RenderFragment)GetType().GetConstructor(
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
				null, new Type[] { typeof(RenderObject) }, null).Invoke(new object[] { RenderObject });
		}

		/// <summary>
		/// Thin wrappers over Utils.GetFlag and Utils.SetFlag on _flags; the Visible and edge
		/// properties are built on them.
		/// </summary>
		protected bool GetFlag(int flagMask)
		{
			return Utils.GetFlag(_flags, flagMask);
		}

		protected void SetFlag(int flagMask, bool value)
		{
			Utils.SetFlag(ref _flags, flagMask, value);
		}
		#endregion

		#region Resolving functions
		/// <summary>
		/// Lays the object out again at a given relative position and size. The layout dimensions
		/// are reset before the four values are set, so those values are what ResolveLength's
		/// HasDim check finds when ResolveLayout runs. That check leaves RelLeft, RelTop, Width and
		/// Height as given.
		/// </summary>
		protected internal virtual void ChangeResolvedDimensions(double x, double y,
			double width, double height)
		{
			this.RenderObject.ResetLayoutDimensions();
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			info.SetDim(RefDim.RelLeft, x);
			info.SetDim(RefDim.RelTop, y);
			info.SetDim(RefDim.Width, width);
			info.SetDim(RefDim.Height, height);
			ResolveLayout();
		}

		/// <summary>
		/// The base fragment never asks to be re-resolved; overrides decide when a page area and
		/// rectangle require it.
		/// </summary>
		protected internal virtual bool IsReresolvingNeeded(PageAreaBase pageArea,
			double left, double top, double width, double height)
		{
			return false;
		}

		/// <summary>
		/// Calculate absolute length
		/// </summary>
		/// <param name="dim">Dimension of length to calculate</param>
		/// <param name="length">Absolute length</param>
		/// <param name="customObjectDimension">Flag if we calculate custom object dimension</param>
		/// <param name="pageArea">Output page area</param>
		/// <param name="value">Output length value</param>
		protected virtual void CalcLengthAbs(RefDim dim, LengthAbs length, bool customObjectDimension, out PageAreaBase pageArea, out double value)
		{
			// A custom object dimension is measured against this object's own style. Otherwise it
			// uses the parent object's style, or the document style for a top-level object.
			if (customObjectDimension)
				value = Document.GetLengthAbsValue(length, RenderObject.Style, this);
			else
				value = RenderObject.Parent != null ?
					Document.GetLengthAbsValue(length, RenderObject.Parent.Style, this) : Document.GetLengthAbsValue(length, Document.Style, this);
			// Only Left and Top are tied to a page area, the document part's current column; every
			// other dimension carries a null page area.
			switch (dim)
			{
				case RefDim.Left:
				case RefDim.Top:
					pageArea = DocumentPart.CurrentColumn;
					break;
				default:
					pageArea = null;
					break;
			}
			return;
		}

		/// <summary>
		/// Get referenced object (fragment or page area) for reference length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Length for referenced object</param>
		/// <returns>Referenced object</returns>
		private object GetReferencedColumn(RefDim dim, LengthRef length, int colNo, ResolvedPage page)
		{
			// A colNo of 0 or below means the current column; when there is none, a warning is
			// added and the page's page part is used instead. A positive colNo counts from 1.
			// Example with 2 columns: colNo 2 returns pa[1], and colNo 3 warns and returns the
			// last column, pa[1].
			if (colNo <= 0)
			{
				object referencedObject = DocumentPart.CurrentColumn;
				if (referencedObject == null)
				{
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.CurrentColumnIsNull, dim, length));
					referencedObject = DocumentPart.GetPagePart(page);
				}
				return referencedObject;
			}
			else
			{
				PageArea pa = DocumentPart.GetPagePart(page);
				if (colNo > pa.ColumnCount)
				{
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.ColumnNoIsInvalid, dim, length));
					return pa[pa.ColumnCount - 1];
				}
				return pa[colNo - 1];
			}
		}

		/// <summary>
		/// Depth-first search, case-insensitive because String.Compare is called with ignoreCase
		/// true. Each object is checked before its children, so the first match in pre-order wins.
		/// </summary>
		private RenderObject FindRenderObjectByName(RenderObjectList rol, string name)
		{
			foreach (RenderObject ro in rol)
			{
				if (String.Compare(ro.Name, name, true) == 0)
					return ro;
				if (ro.HasChildren)
				{
					RenderObject res = FindRenderObjectByName(ro.Children, name);
					if (res != null)
						return res;
				}
			}
			return null;
		}

		/// <summary>
		/// Tries the collection's own FindByName first. It then descends into each object's
		/// children and after them its Copies list, returning the first hit.
		/// </summary>
		private RenderObject FindRenderObjectByName(RenderObjectCollection roc, string name)
		{
			RenderObject ro;
			ro = roc.FindByName(name);
			if (ro != null)
				return ro;
			foreach (RenderObject r in roc)
			{
				if (r.HasChildren)
				{
					ro = FindRenderObjectByName(r.Children, name);
					if (ro != null)
						return ro;
				}
				if (r.Copies != null && r.Copies.Count > 0)
				{
					ro = FindRenderObjectByName(r.Copies, name);
					if (ro != null)
						return ro;
				}
			}
			return null;
		}
		/// <summary>
		/// Get referenced object (fragment or page area) for reference length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Length for referenced object</param>
		/// <returns>Referenced object</returns>
		protected virtual object GetReferencedObject(RefDim dim, LengthRef length)
		{
			// Only the first element decides between column, page, page-index and tree navigation.
			// Page numbers count from 1, so a SourceNo of 0 or below means the current page; page
			// indices count from 0, so only a negative SourceNo does. An unknown page warns and
			// falls back to the current page. A second element's SourceNo then picks a column on
			// the chosen page.
			if (length.Elements[0].Source == ReferenceEnum.Column)
				return GetReferencedColumn(dim, length, length.Elements[0].SourceNo, DocumentPart.CurrentPage);
			else if (length.Elements[0].Source == ReferenceEnum.Page)
			{
				ResolvedPage page = null;
				if (length.Elements[0].SourceNo <= 0)
					return DocumentPart.CurrentPage;
				else
					page = DocumentPart.GetPageByPageNo(length.Elements[0].SourceNo);

				if (page == null)
				{
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.PageNoIsInvalid, dim, length));
					return DocumentPart.CurrentPage;
				}
				if (length.Elements.Length == 1)
					return page;
				return GetReferencedColumn(dim, length, length.Elements[1].SourceNo, page);
			}
			else if (length.Elements[0].Source == ReferenceEnum.PageIndex)
			{
				ResolvedPage page = null;
				if (length.Elements[0].SourceNo < 0)
					return DocumentPart.CurrentPage;
				else
					page = DocumentPart.GetPageByPageIndex(length.Elements[0].SourceNo);

				if (page == null)
				{
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.PageIndexIsInvalid, dim, length));
					return DocumentPart.CurrentPage;
				}
				if (length.Elements.Length == 1)
					return page;
				return GetReferencedColumn(dim, length, length.Elements[1].SourceNo, page);
			}
			else
			{
				// Tree navigation processes the reference elements in order, starting from this
				// fragment. Each step updates f and jumps to the Self case, which stops with a
				// warning once f is null. Any warning leaves through _exit with f at its last
				// value, which may be null.
				IDocumentTreeNode f = this, f1 = null;
				for (int i = 0; i < length.Elements.Length; i++)
				{
					LengthRef.UnitRefElem urelem = length.Elements[i];
					switch (urelem.Source)
					{
						case ReferenceEnum.Self:
							if (f == null)
							{
								Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.InvalidReference, dim, length));
								goto _exit;
							}
							break;

						// Id lookup tries siblings (children of the current node's parent) first,
						// then the node's own children, then the grandparent's children.
						case ReferenceEnum.Id:
							f1 = null;
							if (f.Parent != null)
								f1 = f.Parent.GetChildById(urelem.SourceNo);
							if (f1 == null)
								f1 = f.GetChildById(urelem.SourceNo);
							if (f1 == null && f.Parent != null && f.Parent.Parent != null)
								f1 = f.Parent.Parent.GetChildById(urelem.SourceNo);
							f = f1;
							goto case ReferenceEnum.Self;

						// Name lookup tries siblings, then own children; only for the first
						// element does it fall back to searching the whole document body. If the
						// found object's top-level ancestor comes after this object's top-level
						// ancestor by IndexInOwner, its data binding is resolved first. When it
						// has Copies, the first copy's main fragment stands for it.
						case ReferenceEnum.Name:
							f1 = null;
							if (f.Parent != null)
								f1 = f.Parent.GetChildByName(urelem.SourceName);
							if (f1 == null)
								f1 = f.GetChildByName(urelem.SourceName);
							if (f1 == null && i == 0)
							{
								//search all document children
								RenderObject ro = FindRenderObjectByName(Document.Body.Children, urelem.SourceName);
								if (ro == null)
								{
									Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.NameNotFound, dim, length, urelem.SourceName));
									goto _exit;
								}
								RenderObject roCurTop = ro.TopParent;
								RenderObject roRefTop = RenderObject.TopParent;
								if (roCurTop != roRefTop && roRefTop.IndexInOwner < roCurTop.IndexInOwner)
								{
									// force data binding resolving (and add copies if data source list)
									roCurTop.ResolveDataBinding(null, null);
								}
								if (ro.Copies != null && ro.Copies.Count > 0)
									f1 = ro.Copies[0].MainFragment;
								else
									f1 = ro.MainFragment;
							}
							if (f1 == null)
							{
								Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.NameNotFound, dim, length, urelem.SourceName));
								goto _exit;
							}
							f = f1;
							goto case ReferenceEnum.Self;

						case ReferenceEnum.Parent:
							f = f.Parent;
							goto case ReferenceEnum.Self;

						case ReferenceEnum.Next:
							f = f.Next;
							goto case ReferenceEnum.Self;

						case ReferenceEnum.Prev:
							f = f.Prev;
							goto case ReferenceEnum.Self;

						default:
							Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.InvalidReference, dim, length));
							goto _exit;
					}
				}
			// A document part, for example one reached through the Parent of a top-level fragment,
			// is replaced by its current column, so callers receive a page area.
			_exit:
				if (f is IDocumentPart)
					return ((IDocumentPart)f).CurrentColumn;

				return f;
			}
		}

		/// <summary>
		/// Get which coordinate (if any) of a render fragment will be calculated when you
		/// calculate coordinate of this RenderFragment
		/// </summary>
		/// <param name="refFragment">Parent referenced fragment</param>
		/// <param name="normal">Normal coordinate</param>
		/// <param name="rel">Relative coordinate</param>
		/// <param name="child">Child coordinate</param>
		/// <param name="customObjectDimension">Custom object dimension</param>
		/// <returns>Required coordinate to calculate ((RefDim)(-2) if no coordinate will be calculated, (RefDim)(-1) if we are referencing into wrong fragment)</returns>
		private RefDim GetCoord(RenderFragment refFragment, RefDim normal, RefDim rel, RefDim child, bool customObjectDimension)
		{
			// Picks which of the referenced fragment's dimensions to read. A self reference gives
			// the child coordinate for custom object dimensions, the absolute one at top level and
			// the relative one otherwise. A parent gives the child coordinate and a sibling the
			// relative one. A fragment whose object shares this object's parent gives -2, meaning
			// leave the value 0. Anything else gives -1, which the caller reports; at top level, a
			// non-descendant gets the absolute coordinate.
			if (refFragment == this)
			{
				if (customObjectDimension)
					return child;
				if (Parent == null)
					return normal;
				return rel;
			}

			if (Parent == null)
			{
				if (!IsParentFor(refFragment))
					return normal;
			}
			else
			{
				if (Parent == refFragment)
					return child;
				if (refFragment.Parent == Parent)
					return rel;
				if (refFragment.RenderObject.Parent == RenderObject.Parent)
					return (RefDim)(-2);
			}
			return (RefDim)(-1);
		}

		/// <summary>
		/// Get which size of a render fragment will be calculated when you
		/// calculate size of this RenderFragment
		/// </summary>
		/// <param name="refFragment">Referenced fragment</param>
		/// <param name="normal">Normal size</param>
		/// <param name="child">Child size</param>
		/// <param name="customObjectDimension">Custom object dimension</param>
		/// <returns>Required size to calculate</returns>
		private RefDim GetSize(RenderFragment refFragment, RefDim normal, RefDim child, bool customObjectDimension)
		{
			// A size is read as the child extent (ChildRight or ChildBottom) when referring to an
			// ancestor, or to itself for a custom object dimension; otherwise the plain Width or
			// Height is used.
			if (refFragment == this)
			{
				if (customObjectDimension)
					return child;
				return normal;
			}
			else if (refFragment.IsParentFor(this))
				return child;
			else
				return normal;
		}

		/// <summary>
		/// Calculate reference length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Reference length</param>
		/// <param name="customObjectDimension">Custom object dimension</param>
		/// <param name="pageArea">Output page area</param>
		/// <param name="value">Output length value</param>
		protected virtual void CalcLengthRef(RefDim dim, LengthRef length, bool customObjectDimension, out PageAreaBase pageArea, out double value)
		{
			// Computes without storing; ResolveLengthRef stores the result. The out values start
			// at null and 0, so every early return below yields 0 unless they are set first.
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;

			pageArea = null;
			value = 0;

			object referencedObject = GetReferencedObject(dim, length);

			// No referencing object? Reference it to current column.
			if (referencedObject == null)
			{
				// An unresolvable reference yields 0 in the column of the body's current document
				// point.
				pageArea = RenderObject.Document.Body.CurDocPoint.Column;
				value = 0;
				return;
			}

			// Reference into page area (column or text wrap) dimensions
			if (referencedObject is PageAreaBase)
			{
				pageArea = (PageAreaBase)referencedObject;
				value = 0;

				DimensionEnum dime = length.Dimension;

				// A default dimension takes the same side as the one being resolved, with
				// ChildRight and ChildBottom mapping to width and height. Any other RefDim, such
				// as RelLeft, returns 0. Example: a column at Left 10 with Width 100 gives Right =
				// 110.
				if (dime == DimensionEnum.Default)
				{
					switch (dim)
					{
						case RefDim.Left: dime = DimensionEnum.Left; break;
						case RefDim.Top: dime = DimensionEnum.Top; break;
						case RefDim.Right: dime = DimensionEnum.Right; break;
						case RefDim.Bottom: dime = DimensionEnum.Bottom; break;
						case RefDim.Width:
						case RefDim.ChildRight: dime = DimensionEnum.Width; break;
						case RefDim.Height:
						case RefDim.ChildBottom: dime = DimensionEnum.Height; break;
						default: return;
					}
				}
				switch (dime)
				{
					case DimensionEnum.Left: value = pageArea.Bounds.Left; break;
					case DimensionEnum.Top: value = pageArea.Bounds.Top; break;
					case DimensionEnum.Right: value = pageArea.Bounds.Left + pageArea.Bounds.Width; break;
					case DimensionEnum.Bottom: value = pageArea.Bounds.Top + pageArea.Bounds.Height; break;
					case DimensionEnum.Width: value = pageArea.Bounds.Width; break;
					case DimensionEnum.Height: value = pageArea.Bounds.Height; break;
				}

				return;
			}

			// Referencing into render fragment dimensions.
			if (referencedObject is RenderFragment)
			{
				// compDim stays -1 for any dimension combination not handled below, which leads to
				// the warning after the switch.
				RenderFragment rfc = (RenderFragment)referencedObject;
				RefDim compDim = (RefDim)(-1);

				switch (length.Dimension)
				{
					case DimensionEnum.Default:
						switch (dim)
						{
							case RefDim.Left:
							case RefDim.RelLeft:
								compDim = GetCoord(rfc, RefDim.Left, RefDim.RelLeft, RefDim.None, customObjectDimension);
								break;

							case RefDim.Top:
							case RefDim.RelTop:
								compDim = GetCoord(rfc, RefDim.Top, RefDim.RelTop, RefDim.None, customObjectDimension);
								break;

							case RefDim.Right:
								compDim = GetCoord(rfc, RefDim.Right, RefDim.RelRight, RefDim.ChildRight, customObjectDimension);
								break;

							case RefDim.Bottom:
								compDim = GetCoord(rfc, RefDim.Bottom, RefDim.RelBottom, RefDim.ChildBottom, customObjectDimension);
								break;

							case RefDim.Width:
								compDim = GetSize(rfc, RefDim.Width, RefDim.ChildRight, customObjectDimension);
								break;

							case RefDim.Height:
								compDim = GetSize(rfc, RefDim.Height, RefDim.ChildBottom, customObjectDimension);
								break;
						}
						break;
					case DimensionEnum.Left:
						compDim = GetCoord(rfc, RefDim.Left, RefDim.RelLeft, RefDim.None, customObjectDimension);
						break;
					case DimensionEnum.Top: compDim = GetCoord(rfc, RefDim.Top, RefDim.RelTop, RefDim.None, customObjectDimension);
						break;
					case DimensionEnum.Right: compDim = GetCoord(rfc, RefDim.Right, RefDim.RelRight, RefDim.ChildRight, customObjectDimension);
						break;
					case DimensionEnum.Bottom: compDim = GetCoord(rfc, RefDim.Bottom, RefDim.RelBottom, RefDim.ChildBottom, customObjectDimension);
						break;
					case DimensionEnum.Width: compDim = GetSize(rfc, RefDim.Width, RefDim.ChildRight, customObjectDimension);
						break;
					case DimensionEnum.Height: compDim = GetSize(rfc, RefDim.Height, RefDim.ChildBottom, customObjectDimension);
						break;
				}

				if (compDim == (RefDim)(-1))
				{
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.DimensionCantBeReferenced, dim, length, length.Dimension, rfc));
					return;
				}
				if (compDim == (RefDim)(-2))
					return;

				// CalcLength(compDim) resolves the referenced fragment on demand if that dimension
				// is still missing, through Resolve or ResolveChildrenLayout. The value and its
				// page area are then read from that fragment's resolved info. Cycles are caught
				// inside ResolveLength through the shared ResolvingStack.
				rfc.CalcLength(compDim);
				rfc.RenderObject.ResolvedInfo.GetDim(compDim, out pageArea, out value);
				return;
			}
		}

		/// <summary>
		/// Calculate expression length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Expression length</param>
		/// <param name="customObjectDimension">Custom object dimension</param>
		/// <param name="pageArea">Output page area</param>
		/// <param name="value">Output length value</param>
		protected virtual void CalcLengthExp(RefDim dim, LengthExp length, bool customObjectDimension, out PageAreaBase pageArea, out double value)
		{
			// Runs the compiled expression with this fragment as its LengthExp.IExecuteContext.
			// The LengthExpCalllback object carries the dimension and custom flag into the
			// TranslateLength, NumberToCoord and GetDefaultPercentCoord callbacks further down. On
			// failure a warning with the compiler's error text is added, and the out values are
			// whatever Execute produced.
			string errText;
			if (!LengthExp.Compiler.Execute(this, length.Elements, new LengthExpCalllback(dim, customObjectDimension), out pageArea, out value, out errText))
			{
				Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, String.Format(Strings.RenderFragment.Errors.InvalidExpression, dim, length, errText));
			}
			return;
		}

		/// <summary>
		/// Resolve absolute length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Absolute length</param>
		protected virtual void ResolveLengthAbs(RefDim dim, LengthAbs length)
		{
			// The Resolve* variants compute through the matching Calc* method and always store the
			// result with its page area via SetDim; the Calc* variants only compute.
			PageAreaBase pa; double val;
			CalcLengthAbs(dim, length, false, out pa, out val);
			RenderObject.ResolvedInfo.SetDim(dim, pa, val);
		}

		/// <summary>
		/// Resolve auto length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Auto length</param>
		protected virtual void ResolveLengthAuto(RefDim dim, LengthAuto length)
		{
			PageAreaBase pa;
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;

			// For coordinates an auto length means placement in the flow; for sizes it means
			// measuring the content.
			switch (dim)
			{
				case RefDim.Left:
				case RefDim.Top:
					bool pbChanged = false;
					bool positionChanged = false;

					// Page actions queued before the object run only once per resolved info,
					// guarded by PageActionsBeforeProcessed, since both Left and Top can reach
					// this branch.
					if (!info.PageActionsBeforeProcessed)
					{
						info.PageActionsBeforeProcessed = true;
						if (info.PageActionsBefore != null && info.PageActionsBefore.Count > 0)
							DocumentPart.DoPageActions(info.PageActionsBefore, null, out pa, out pbChanged);
					}

					double ax = 0;
					double ay = 0;
					pa = null;
					bool autoPosPbChanged;
					// The document part supplies the auto position and reports whether a page
					// break or a position change happened. In that case the layout dimensions are
					// reset and the subtree is laid out again before the position is stored.
					DocumentPart.GetChildAutoPos(this, ref pa, ref ax, ref ay, out autoPosPbChanged, out positionChanged);
					if (pbChanged || autoPosPbChanged || positionChanged)
					{
						RenderObject.ResetLayoutDimensions();
						ResolveLayout();
					}

					// Resolving one auto coordinate also fills the other from the same position
					// when that one is auto and not yet known, so both share one flow slot and one
					// page area.
					if (dim == RefDim.Left)
					{
						info.SetDim(dim, pa, ax);
						info.IsAutoLeft = true;
						if (!info.HasDim(RefDim.Top) && RenderObject.Y.AsUnit.IsAuto)
						{
							info.SetDim(RefDim.Top, pa, ay);
							info.IsAutoTop = true;
						}
					}
					else
					{
						info.SetDim(dim, pa, ay);
						info.IsAutoTop = true;
						if (!info.HasDim(RefDim.Left) && RenderObject.X.AsUnit.IsAuto)
						{
							info.SetDim(RefDim.Left, pa, ax);
							info.IsAutoLeft = true;
						}
					}
					break;

				case RefDim.RelLeft:
				case RefDim.RelTop:
					// For a child, a pending new-line layout change before this object is applied
					// to the parent's cursor first. The parent's current point then gives the
					// relative auto position.
					Parent.DoLayoutChange(RenderObject.LayoutChangeBefore, this);
					double ax1 = 0; double ay1 = 0;
					Parent.GetChildAutoPos(this, ref ax1, ref ay1);
					if (dim == RefDim.RelLeft)
					{
						info.SetDim(dim, ax1);
						info.IsAutoLeft = true;
						if (!info.HasDim(RefDim.RelTop) && RenderObject.Y.AsUnit.IsAuto)
						{
							info.SetDim(RefDim.RelTop, ay1);
							info.IsAutoTop = true;
						}
					}
					else
					{
						info.SetDim(dim, ay1);
						info.IsAutoTop = true;
						if (!info.HasDim(RefDim.RelLeft) && RenderObject.X.AsUnit.IsAuto)
						{
							info.SetDim(RefDim.RelLeft, ax1);
							info.IsAutoLeft = true;
						}
					}
					break;

				case RefDim.Width:
				case RefDim.Height:
					// Offsets are resolved first because the measured content size is turned into
					// the outer size by adding LeftOffset+RightOffset or TopOffset+BottomOffset.
					ResolveOffsets();

					// An axis counts as auto when it is the one requested, when
					// ResolveChildrenLayout marked it as auto-resolving, or when its unit is auto
					// and no value exists yet.
					var width = dim == RefDim.Width || info.IsAutoWidthResolving || (RenderObject.ActualWidth.AsUnit.IsAuto && !info.HasDim(RefDim.Width));
					var height = dim == RefDim.Height || info.IsAutoHeightResolving || (RenderObject.ActualHeight.AsUnit.IsAuto && !info.HasDim(RefDim.Height));

					if (width && height)
					{
						// Both the axes is auto length.
						// First we need to measure content (text) and then set the width and height by the content.
						double autoContentWidth = 0, autoContentHeight = 0;
						// Example: content measuring 80 by 20, with left/right offsets 5+5 and
						// top/bottom offsets 2+2, gives Width 90 and Height 24.
						GetContentAutoSize(ref autoContentWidth, ref autoContentHeight);
						autoContentWidth += info.LeftOffset + info.RightOffset;
						autoContentHeight += info.TopOffset + info.BottomOffset;
						info.SetDim(RefDim.Width, autoContentWidth);
						info.SetDim(RefDim.Height, autoContentHeight);
					}
					else if (width)
					{
						// Height already resolved.
						// Need to resolve width, and calculate the text width using the known height.
						ResolveLength(RefDim.Height, RenderObject.ActualHeight.AsUnit);
						// Height was resolved from its own unit just above, so the content width
						// can be measured for the height actually available: Height minus the top
						// and bottom offsets minus the draw-inner top and bottom insets.
						double height1 = info.Height - info.TopOffset - info.BottomOffset - _drawInner.Top - _drawInner.Bottom;
						double autoContentWidth = 0;
						GetContentAutoWidth(height1, ref autoContentWidth);
						autoContentWidth += info.LeftOffset + info.RightOffset;
						info.SetDim(RefDim.Width, autoContentWidth);
					}
					else if (height)
					{
						// Width already resolved.
						// Need to resolve height, and calculate the text height using the known width.
						ResolveLength(RefDim.Width, RenderObject.ActualWidth.AsUnit);
						// Mirror of the width case: Width is resolved first, and the content
						// height is measured for the inner width less the draw-inner left and
						// right insets.
						double width1 = info.Width - info.LeftOffset - info.RightOffset - _drawInner.Left - _drawInner.Right;
						double autoContentHeight = 0;
						GetContentAutoHeight(width1, ref autoContentHeight);
						autoContentHeight += info.TopOffset + info.BottomOffset;
						info.SetDim(RefDim.Height, autoContentHeight);
					}
					break;
			}
		}

		/// <summary>
		/// Resolve reference length
		/// </summary>
		/// <param name="dim">Dimension to calculate.</param>
		/// <param name="length">Reference length.</param>
		protected virtual void ResolveLengthRef(RefDim dim, LengthRef length)
		{
			PageAreaBase pa; double val;
			CalcLengthRef(dim, length, false, out pa, out val);
			RenderObject.ResolvedInfo.SetDim(dim, pa, val);
		}

		/// <summary>
		/// Resolve expression length
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Expression length</param>
		protected virtual void ResolveLengthExp(RefDim dim, LengthExp length)
		{
			PageAreaBase pa; double val;
			CalcLengthExp(dim, length, false, out pa, out val);
			RenderObject.ResolvedInfo.SetDim(dim, pa, val);
		}

		/// <summary>
		/// Resolve length according to dimension
		/// </summary>
		/// <param name="dim">Dimension to resolve</param>
		/// <param name="length">Length to resolve</param>
		protected internal virtual void ResolveLength(RefDim dim, LengthBase length)
		{
			// Entry point for a single dimension. A value that is already known is kept, so
			// callers may request dimensions in any order.
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			if (info.HasDim(dim)) return;
			// The stack lives on the document part and is created on first use. If this fragment
			// and dimension are already on it, the request is cyclic. A warning is added and a
			// fallback is stored so the outer resolution can finish: the current column's left or
			// top for top-level Left/Top, otherwise 0 with no page area.
			ResolvingStack resolvingStack = DocumentPart.ResolvingStack;
			if (resolvingStack == null)
			{
				resolvingStack = new ResolvingStack();
				DocumentPart.ResolvingStack = resolvingStack;
			}
			else if (resolvingStack.HasDim(this, dim))
			{
				Document.AddWarning(GenerateErrorEnum.CyclicReference, this, String.Format(Strings.RenderFragment.Errors.CyclicReference, dim, length));
				if (RenderObject.Parent == null && dim == RefDim.Left)
					info.SetDim(dim, DocumentPart.CurrentColumn, DocumentPart.CurrentColumn.Bounds.Left);
				else if (RenderObject.Parent == null && dim == RefDim.Top)
					info.SetDim(dim, DocumentPart.CurrentColumn, DocumentPart.CurrentColumn.Bounds.Top);
				else
					info.SetDim(dim, null, 0);
				return;
			}
			// PopDim in finally keeps the stack balanced even when a resolver throws. A length of
			// any other type leaves the dimension unset.
			resolvingStack.PushDim(this, dim);
			try
			{
				if (length is LengthAbs)
				{
					ResolveLengthAbs(dim, (LengthAbs)length);
				}
				else if (length is LengthAuto)
				{
					ResolveLengthAuto(dim, (LengthAuto)length);
				}
				else if (length is LengthRef)
				{
					ResolveLengthRef(dim, (LengthRef)length);
				}
				else if (length is LengthExp)
				{
					ResolveLengthExp(dim, (LengthExp)length);
				}
			}
			finally
			{
				resolvingStack.PopDim();
			}
		}
		#endregion

		/// <summary>
		/// Calculate dimension.
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		/// <param name="length">Length to resolve.</param>
		/// <param name="customObjectDimension">Custom object dimension to determine whether to calculate relative coordinates</param>
		/// <param name="pageArea">Out page area to store page area for this calculated length.</param>
		/// <param name="value">Out value to store calculated value.</param>
		protected internal virtual void CalcLength(RefDim dim, LengthBase length, bool customObjectDimension, out PageAreaBase pageArea, out double value)
		{
			// Dispatches on the concrete length type without touching resolved info; a LengthAuto
			// or any other type yields 0 with no page area.
			LengthAbs la = length as LengthAbs;
			if (la != null)
			{
				CalcLengthAbs(dim, la, customObjectDimension, out pageArea, out value);
				return;
			}

			LengthRef lr = length as LengthRef;
			if (lr != null)
			{
				CalcLengthRef(dim, lr, customObjectDimension, out pageArea, out value);
				return;
			}

			LengthExp lx = length as LengthExp;
			if (lx != null)
			{
				CalcLengthExp(dim, lx, customObjectDimension, out pageArea, out value);
				return;
			}
			pageArea = null;
			value = 0;
		}

		/// <summary>
		/// Calculate dimension (if it is not calculated yet).
		/// </summary>
		/// <param name="dim">Dimension to calculate</param>
		protected internal virtual void CalcLength(RefDim dim)
		{
			// Resolution on demand: a position dimension triggers the full Resolve of this
			// fragment, while size and child-extent dimensions need only ResolveChildrenLayout.
			// RefDim.None, which GetCoord returns when a child coordinate of Left or Top is asked
			// for, has no value and is reported.
			if (RenderObject.ResolvedInfo.HasDim(dim)) return;

			switch (dim)
			{
				case RefDim.Left:
				case RefDim.Top:
				case RefDim.Right:
				case RefDim.Bottom:
				case RefDim.RelLeft:
				case RefDim.RelTop:
				case RefDim.RelRight:
				case RefDim.RelBottom:
					Resolve();
					break;
				case RefDim.Width:
				case RefDim.Height:
				case RefDim.ChildRight:
				case RefDim.ChildBottom:
					ResolveChildrenLayout();
					break;
				case RefDim.None:
					Document.AddWarning(GenerateErrorEnum.CyclicReference, this, string.Format(Strings.RenderFragment.Errors.ChildCoordOrSizeRequested, dim));
					break;
			}
		}

		/// <summary>
		/// For derived fragments to make own processing after re-resolving is prepared
		/// </summary>
		/// <param name="newResolvedInfo">New resolved info</param>
		/// <param name="oldResolvedInfo">Old resolved info</param>
		/// <param name="p">Split params</param>
		/// <param name="forceChildrenReresolving">Need force children re-resolving flag</param>
		protected virtual void InternalPrepareForReresolving(FragmentResolvedInfo newResolvedInfo, FragmentResolvedInfo oldResolvedInfo,
			SplitParams p, ref bool forceChildrenReresolving)
		{
		}

		#region Drawing
		/// <summary>
		/// Checks if rect is visible in cb and if so calculate new visible rect.
		/// </summary>
		/// <param name="rect">Rectangle to check visibility for.</param>
		/// <param name="pcb">Parent content bounds.</param>
		/// <param name="parentContentBoundsPx">The parent bounds on page.</param>
		/// <param name="clipRect">Output clip rectangle.</param>
		/// <returns>true if rectangle is completely visible or its part computed in <b>rectVisible</b>, false if rectangle is invisible.</returns>
		private static bool IntersectClipRects(Rectangle rect, Rectangle pcb, Rectangle parentContentBoundsPx, out Rectangle clipRect)
		{
			// An empty parent box means no clipping at all. Example with parent (0,0,100,100)
			// inflated to (-1,-1,102,102): rect (0,0,50,50) is contained and needs no clip. Rect
			// (80,0,50,50) only intersects, so its clip is the intersection with the uninflated
			// parent box, (80,0,20,50).
			if (pcb.IsEmpty || pcb.Contains(rect))
			{
				clipRect = Rectangle.Empty;
				return true;
			}
			else if (pcb.IntersectsWith(rect))
			{
				clipRect = Rectangle.Intersect(rect, parentContentBoundsPx);
				return true;
			}
			clipRect = Rectangle.Empty;
			return false;
		}

		// get fragment rectangles.
		private void GetDrawClipRects(ref DrawParams dp)
		{
			// The parent box is grown by one pixel on each side for the containment and
			// intersection tests only, tolerating a one-pixel overhang; the clip itself uses the
			// exact parent box.
			Rectangle temp = dp.ParentContentBoundsPx;
			if (!temp.IsEmpty) temp.Inflate(1, 1);

			dp.BackgroundVisible = IntersectClipRects(dp.BackgroundPx, temp, dp.ParentContentBoundsPx, out dp.BackgroundClip);
			dp.BordersVisible = IntersectClipRects(dp.BordersPx, temp, dp.ParentContentBoundsPx, out dp.BorderClip);
			// Content visibility and its clip come from DrawParams.CalcContentClip, asked to clip
			// when the object clips or when the fragment is split as a picture.
			dp.ContentVisible = dp.CalcContentClip(RenderObject.Clip || dp.SplitAsPicture, out dp.ContentClip);
			// Children of a clipping object are clipped to this fragment's inner pixel box,
			// intersected with the parent box when they overhang it. Otherwise they inherit the
			// parent box and are always treated as visible.
			if (RenderObject.Clip)
			{
				if (temp.IsEmpty || temp.Contains(dp.InnerPx))
				{
					dp.ChildrenClip = dp.InnerPx;
					dp.ChildrenVisible = true;
					return;
				}
				if (temp.IntersectsWith(dp.InnerPx))
				{
					dp.ChildrenClip = Rectangle.Intersect(dp.InnerPx, dp.ParentContentBoundsPx);
					dp.ChildrenVisible = true;
					return;
				}
				dp.ChildrenClip = Rectangle.Empty;
				dp.ChildrenVisible = false;
				return;
			}
			dp.ChildrenClip = dp.ParentContentBoundsPx;
			dp.ChildrenVisible = true;
		}

		internal void GetDrawRects(Graphics graphics, ref DrawParams dp)
		{
			GetDrawRects(graphics.DpiX, graphics.DpiY, ref dp);
		}

		/// <summary>
		/// Converts the document-unit offsets to pixels and derives the nested rectangles from
		/// BoundsPx: spacing, borders, padding, background, inner and draw-inner. The BordersMode
		/// decides whether the border is centred on an edge or lies inside the spacing box, and
		/// where the background sits.
		/// </summary>
		internal void GetDrawRects(float dpiX, float dpiY,  ref DrawParams dp)
		{
			OffsetsI borders = Document.FromRU(Borders, dpiX, dpiY, true);
			OffsetsI spacing = Document.FromRU(Spacing, dpiX, dpiY, true);
			OffsetsI padding = Document.FromRU(Padding, dpiX, dpiY, true);
			OffsetsI drawInner = Document.FromRU(_drawInner, dpiX, dpiY, false);

			// BordersOffsetsPx, the width passed to border drawing, comes from
			// Document.GetDrawBorderWidth, while the rectangles below use the separately converted
			// borders.
			dp.BordersOffsetsPx = Document.GetDrawBorderWidth(Borders, dpiX, dpiY);
			dp.SpacingPx = dp.BoundsPx;

			switch (Document.CompatibilityOptions.BordersMode)
			{
				// C1Report mode centres each border on the background edge, with an odd width's
				// extra pixel on the outside. Example: BoundsPx (0,0,100,50) with spacing 2 and
				// borders 3 on every side gives BackgroundPx (2,2,96,46), BordersPx (0,0,100,50)
				// and PaddingPx (3,3,94,44).
				case BordersModeEnum.C1Report:
					dp.BackgroundPx = new Rectangle(dp.BoundsPx.Left + spacing.Left, dp.BoundsPx.Top + spacing.Top, dp.BoundsPx.Width - spacing.Left - spacing.Right, dp.BoundsPx.Height - spacing.Top - spacing.Bottom);
					dp.BordersPx = new Rectangle(dp.BackgroundPx.Left - borders.Left / 2 - borders.Left % 2, dp.BackgroundPx.Top - borders.Top / 2 - borders.Top % 2, dp.BackgroundPx.Width + borders.Left / 2 + borders.Left % 2 + borders.Right / 2 + borders.Right % 2, dp.BackgroundPx.Height + borders.Top / 2 + borders.Top % 2 + borders.Bottom / 2 + borders.Bottom % 2);
					dp.PaddingPx = new Rectangle(dp.BackgroundPx.Left + borders.Left / 2, dp.BackgroundPx.Top + borders.Top / 2, dp.BackgroundPx.Width - borders.Left / 2 - borders.Right / 2, dp.BackgroundPx.Height - borders.Top / 2 - borders.Bottom / 2);
					break;
				// Rdl mode makes the background the same as the padding box and centres the border
				// on its edge in the same way, so the padding box is not reduced by the border
				// width.
				case BordersModeEnum.Rdl:
					dp.PaddingPx = new Rectangle(dp.BoundsPx.Left + spacing.Left, dp.BoundsPx.Top + spacing.Top, dp.BoundsPx.Width - spacing.Left - spacing.Right, dp.BoundsPx.Height - spacing.Top - spacing.Bottom);
					dp.BackgroundPx = dp.PaddingPx;
					dp.BordersPx = new Rectangle(dp.PaddingPx.Left - borders.Left / 2 - borders.Left % 2, dp.PaddingPx.Top - borders.Top / 2 - borders.Top % 2, dp.PaddingPx.Width + borders.Left / 2 + borders.Right / 2 + borders.Left % 2 + borders.Right % 2, dp.PaddingPx.Height + borders.Top / 2 + borders.Bottom / 2 + borders.Top % 2 + borders.Bottom % 2);
					break;
				// Default mode puts the border fully inside the spacing box, with the background
				// starting at its inner half. With the same inputs this gives BordersPx
				// (2,2,96,46), PaddingPx (5,5,90,40) and BackgroundPx (3,3,94,44).
				default:
					dp.BordersPx = new Rectangle(dp.BoundsPx.Left + spacing.Left, dp.BoundsPx.Top + spacing.Top, dp.BoundsPx.Width - spacing.Left - spacing.Right, dp.BoundsPx.Height - spacing.Top - spacing.Bottom);
					dp.PaddingPx = new Rectangle(dp.BordersPx.Left + borders.Left, dp.BordersPx.Top + borders.Top, dp.BordersPx.Width - borders.Left - borders.Right, dp.BordersPx.Height - borders.Top - borders.Bottom);
					dp.BackgroundPx = new Rectangle(dp.BordersPx.Left + borders.Left / 2, dp.BordersPx.Top + borders.Top / 2, dp.BordersPx.Width - borders.Right / 2 - borders.Left / 2, dp.BordersPx.Height - borders.Bottom / 2 - borders.Top / 2);
					break;
			}
			// The inner and draw-inner boxes are derived the same way in every mode; drawInner is
			// converted with false as its last argument, unlike the other offsets.
			dp.InnerPx = new Rectangle(dp.PaddingPx.Left + padding.Left, dp.PaddingPx.Top + padding.Top, dp.PaddingPx.Width - padding.Left - padding.Right, dp.PaddingPx.Height - padding.Top - padding.Bottom);
			dp.DrawInnerPx = new Rectangle(dp.InnerPx.Left + drawInner.Left, dp.InnerPx.Top + drawInner.Top, dp.InnerPx.Width - drawInner.Left - drawInner.Right, dp.InnerPx.Height - drawInner.Top - drawInner.Bottom);

			GetDrawClipRects(ref dp);
		}

		/// <summary>
		/// Builds DrawParams for drawing only the content into a box the caller gives; PaintContent
		/// uses it. Background, border and padding rectangles are not set here; only the draw-inner
		/// box and the clips are filled in.
		/// </summary>
		internal DrawParams GetContentDrawRects(Rectangle contentBounds, Rectangle parentContentBounds, float dpiX, float dpiY, bool renderInputControls, bool renderChildren, IntPtr borderClipRegion)
		{
			DrawParams dp = new DrawParams();
			dp.DrawingFlags = GetDrawingFlags(renderInputControls);
			dp.InnerPx = contentBounds;
			dp.ParentContentBoundsPx = parentContentBounds;
			dp.RenderInputControls = renderInputControls;
			dp.RenderChildren = renderChildren;
			dp.BorderClipRegion = borderClipRegion;
			OffsetsI drawInner = Document.FromRU(_drawInner, dpiX, dpiY, false);
			dp.DrawInnerPx = new Rectangle(dp.InnerPx.Left + drawInner.Left, dp.InnerPx.Top + drawInner.Top,
				dp.InnerPx.Width - drawInner.Left - drawInner.Right, dp.InnerPx.Height - drawInner.Top - drawInner.Bottom);
			GetDrawClipRects(ref dp);
			return dp;
		}
		#endregion

		#region Fragment metrics get functions
		/// <summary>
		/// Calculate auto width.
		/// </summary>
		/// <param name="height">Height to calculate width.</param>
		/// <param name="width">Content auto width to return.</param>
		protected internal virtual void GetContentAutoWidth(double height, ref double width)
		{
			// A base fragment cannot size itself from content, so this adds a warning and leaves
			// the ref value unchanged. ResolveLengthAuto starts it at 0, so the auto size becomes
			// just the offsets. GetContentAutoHeight and GetContentAutoSize below do the same.
			Document.AddWarning(GenerateErrorEnum.AutoWidthNotSupproted, this, string.Empty);
		}

		/// <summary>
		/// Calculate auto height.
		/// </summary>
		/// <param name="width">Width to calculate height.</param>
		/// <param name="height">Content auto height to return.</param>
		protected internal virtual void GetContentAutoHeight(double width, ref double height)
		{
			Document.AddWarning(GenerateErrorEnum.AutoHeightNotSupproted, this, string.Empty);
		}

		/// <summary>
		/// Callculate both width and height.
		/// </summary>
		protected internal virtual void GetContentAutoSize(ref double width, ref double height)
		{
			Document.AddWarning(GenerateErrorEnum.AutoSizeNotSupported, this, string.Empty);
		}

		#endregion

		/// <summary>
		/// Resolve children layout.
		/// </summary>
		internal void ResolveChildrenLayout()
		{
			// Uses two passes when width or height depends on auto. The first pass resolves those
			// axes as Auto, flagged through IsAutoWidthResolving and IsAutoHeightResolving, which
			// ResolveLengthAuto reads. The flags are then cleared, the affected layout dimensions
			// reset, and the second pass runs with the object's real units.
			ResolveOffsets();

			LengthBase w = RenderObject.ActualWidth.AsUnit;
			LengthBase h = RenderObject.ActualHeight.AsUnit;
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			bool hasWidth = info.HasDim(RefDim.Width);
			bool hasHeight = info.HasDim(RefDim.Height);
			bool autoWidth = w.DependsOnAuto && !hasWidth;
			bool autoHeight = h.DependsOnAuto && !hasHeight;
			if (autoWidth || autoHeight)
			{
				if (autoWidth)
				{
					w = LengthBase.Auto;
					info.IsAutoWidthResolving = true;
				}
				if (autoHeight)
				{
					h = LengthBase.Auto;
					info.IsAutoHeightResolving = true;
				}
				ResolveChildrenLayout(w, h);
				info.IsAutoWidthResolving = false;
				info.IsAutoHeightResolving = false;
				w = RenderObject.ActualWidth.AsUnit;
				h = RenderObject.ActualHeight.AsUnit;

				// An axis is reset when it was auto, when the object is not a table cell, or when
				// it had no value before. Outside tables both axes are therefore cleared, while a
				// table cell keeps a preset size on an axis that was not auto.
				RefDim refDim = RefDim.None;
				if (autoHeight ||
					RenderObject.TableCell == null ||
					!hasHeight)
					refDim |= RefDim.Height;
				if (autoWidth ||
					RenderObject.TableCell == null ||
					!hasWidth)
					refDim |= RefDim.Width;

				RenderObject.ResetLayoutDimensions(refDim);
			}
			ResolveChildrenLayout(w, h);
		}

		protected virtual void ResolveChildrenLayout(LengthBase width, LengthBase height)
		{
			// The size is resolved before the children. The cursor (CurPoint) and row height
			// (MaxHeight) are zeroed so auto-placed children flow from the inner top-left, and
			// each child's ResolveLayout advances them through AcceptFragment.
			ResolveLength(RefDim.Width, width);
			ResolveLength(RefDim.Height, height);
			if (HasChildren)
			{
				FragmentResolvedInfo info = RenderObject.ResolvedInfo;
				info.CurPoint.X = 0;
				info.CurPoint.Y = 0;
				info.MaxHeight = 0;
				foreach (RenderFragment rf in Children)
					rf.ResolveLayout(); // move all coordinates also
			}
		}

		/// <summary>
		/// Base flags are just BeginHyperlink, whatever renderInputControls says.
		/// </summary>
		protected virtual DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
		{
			return DrawingFlagsEnum.BeginHyperlink;
		}

		/// <summary>
		/// Fill rectangle with style.
		/// </summary>
		/// <param name="graphics">The graphics object to fill rectangle on.</param>
		/// <param name="left">The left rectangle coordinate.</param>
		/// <param name="top">The top rectangle coordinate.</param>
		/// <param name="right">The right rectangle coordinate.</param>
		/// <param name="bottom">The bottom rectangle coordinate.</param>
		/// <param name="style">Style applied to the point.</param>
		/// <param name="context">The object's context.</param>
		protected virtual void FillRect(Graphics graphics, int left, int top, int right, int bottom, Style style, IScriptContext context)
		{
			// Turns the right and bottom edges into a width and height for GraphicsUtils.FillRect;
			// the style and script context decide the fill.
			GraphicsUtils.FillRect(graphics, style, context, left, top, right - left, bottom - top);
		}

		/// <summary>
		/// Fill rectangle with style.
		/// </summary>
		/// <param name="graphics">The graphics object to fill rectangle on.</param>
		/// <param name="rect">The rectangle which to fill.</param>
		/// <param name="style">Style applied to the filled rectangle.</param>
		/// <param name="context">The object's context.</param>
		protected virtual void FillRect(Graphics graphics, Rectangle rect, Style style, IScriptContext context)
		{
			GraphicsUtils.FillRect(graphics, style, context, rect.Left, rect.Top, rect.Width, rect.Height);
		}

		/// <summary>
		/// Paint background.
		/// </summary>
		/// <param name="graphics">Graphics object to draw.</param>
		/// <param name="backgroundRect">Background rectangle.</param>
		protected virtual void DrawBackground(Graphics graphics, Rectangle backgroundRect)
		{
			// Paint background.
			FillRect(graphics, backgroundRect, this.RenderObject.Style, this);
		}

		/// <summary>
		/// One side of the border outline. Prev and Next link the four sides into a ring, Processed
		/// marks sides already stroked as part of a run, and IsSameStyle groups adjacent sides that
		/// can be stroked as one path. Each subclass adds its side and its share of the corner arcs
		/// to either a GDI+ path or a GDI path.
		/// </summary>
		private abstract class Border
		{
			public void Init(Border prev, Border next, LineDef line, int width)
			{
				Prev = prev;
				Next = next;
				Line = line;
				Width = width;
			}

			public Border Next;
			public Border Prev;
			public bool Processed;
			public LineDef Line;
			public int Width;

			public bool IsSameStyle(Border brd)
			{
				// Same style needs equal widths and either matching LineDefs or both sides empty,
				// where a null line and an empty LineDef both count as empty.
				if (Width != brd.Width)
					return false;
				if (Line != null && brd.Line != null)
					return Line.IsSameStyle(brd.Line);
				return IsEmpty() && brd.IsEmpty();
			}

			public bool IsEmpty()
			{
				return (Line == null || Line.IsEmpty());
			}

			/// <summary>
			/// A side is drawn once, and only when it has a positive width and a non-empty line.
			/// </summary>
			public bool NeedDraw()
			{
				return (!Processed && Width > 0 && !IsEmpty());
			}

			public abstract void AddPath(GraphicsPath gp, Rectangle r, GraphicsUtils.RoundRectangle rr);
			public abstract void AddPath(GraphicsUtils.GdiDc dc, Rectangle r, GraphicsUtils.RoundRectangle rr, bool start);
		}

		private class LeftBorder : Border
		{
			/// <summary>
			/// In the GDI+ ring, Left's Prev is the bottom and Next the top, so this side runs
			/// bottom to top. Against a differently styled square corner the line stops short by
			/// that neighbour's width, leaving the corner to the horizontal side. At rounded
			/// corners it adds only its 45° halves of the bottom-left and top-left arcs.
			/// </summary>
			public override void AddPath(GraphicsPath gp, Rectangle r, GraphicsUtils.RoundRectangle rr)
			{
				Point ptb;
				if (IsSameStyle(Prev) || rr.P7 != rr.P8)
					ptb = rr.P8;
				else
					ptb = new Point(rr.P8.X, r.Bottom - Prev.Width);

				Point pte;
				if (IsSameStyle(Next) || rr.P1 != rr.P2)
					pte = rr.P1;
				else
					pte = new Point(rr.P1.X, r.Top + Next.Width);

				if (rr.P7 != rr.P8)
					gp.AddArc(rr.BLE, 135, 45);
				gp.AddLine(ptb, pte);
				if (rr.P1 != rr.P2)
					gp.AddArc(rr.TLE, 180, 45);
			}

			/// <summary>
			/// The GDI ring runs Top, Left, Bottom, Right, so here the side is traced top to
			/// bottom. The first side of a run starts with Arc and MoveTo, while later sides
			/// continue the path with ArcTo. It then draws from P1 down to P8, followed by the
			/// bottom-left arc.
			/// </summary>
			public override void AddPath(GraphicsUtils.GdiDc dc, Rectangle r, GraphicsUtils.RoundRectangle rr, bool start)
			{
				if (start)
				{
					if (rr.P1 != rr.P2)
						C1.Util.Win.Win32.Arc(dc.Dc,
							rr.P1.X, rr.P2.Y, rr.P2.X + (rr.P2.X - rr.P1.X), rr.P1.Y + (rr.P1.Y - rr.P2.Y), rr.P1.X, rr.P2.Y, rr.P1.X, rr.P1.Y);
					C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P1.X, rr.P1.Y);
				}
				else if (rr.P1 != rr.P2)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P1.X, rr.P2.Y, rr.P2.X + (rr.P2.X - rr.P1.X), rr.P1.Y + (rr.P1.Y - rr.P2.Y), rr.P1.X, rr.P2.Y, rr.P1.X, rr.P1.Y);
				C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P1.X, rr.P1.Y);
				C1.Util.Win.Win32.LineTo(dc.Dc, rr.P8.X, rr.P8.Y);
				if (rr.P7 != rr.P8)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P8.X, rr.P8.Y - (rr.P7.Y - rr.P8.Y), rr.P7.X + (rr.P7.X - rr.P8.X) + 1, rr.P7.Y + 1, rr.P8.X, rr.P8.Y, rr.P8.X, rr.P7.Y);
			}
		}

		private class TopBorder : Border
		{
			/// <summary>
			/// Top runs left to right in the GDI+ ring. Against a differently styled square corner
			/// it extends to r.Left or r.Right, covering the corner. At a rounded corner it adds
			/// 45° when the neighbour matches or is empty, and the full 90° otherwise.
			/// </summary>
			public override void AddPath(GraphicsPath gp, Rectangle r, GraphicsUtils.RoundRectangle rr)
			{
				Point ptb;
				if (IsSameStyle(Prev) || rr.P1 != rr.P2)
					ptb = rr.P2;
				else
					ptb = new Point(r.Left, rr.P2.Y);

				Point pte;
				if (IsSameStyle(Next) || rr.P3 != rr.P4)
					pte = rr.P3;
				else
					pte = new Point(r.Right, rr.P3.Y);

				if (rr.P1 != rr.P2)
				{
					if (IsSameStyle(Prev) || Prev.IsEmpty())
						gp.AddArc(rr.TLE, 225, 45);
					else
						gp.AddArc(rr.TLE, 180, 90);
				}

				gp.AddLine(ptb, pte);

				if (rr.P3 != rr.P4)
				{
					if (IsSameStyle(Next) || Next.IsEmpty())
						gp.AddArc(rr.TRE, 270, 45);
					else
						gp.AddArc(rr.TRE, 270, 90);
				}
			}

			/// <summary>
			/// Traced right to left for GDI: the top-right arc, a line from P3 to P2, then the
			/// top-left arc.
			/// </summary>
			public override void AddPath(GraphicsUtils.GdiDc dc, Rectangle r, GraphicsUtils.RoundRectangle rr, bool start)
			{
				if (start)
				{
					if (rr.P3 != rr.P4)
						C1.Util.Win.Win32.Arc(dc.Dc,
							rr.P3.X - (rr.P4.X - rr.P3.X), rr.P3.Y, rr.P4.X + 1, rr.P4.Y + (rr.P4.Y - rr.P3.Y) + 1, rr.P4.X, rr.P3.Y, rr.P3.X, rr.P3.Y);
					C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P3.X, rr.P3.Y);
				}
				else if (rr.P3 != rr.P4)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P3.X - (rr.P4.X - rr.P3.X), rr.P3.Y, rr.P4.X + 1, rr.P4.Y + (rr.P4.Y - rr.P3.Y) + 1, rr.P4.X, rr.P3.Y, rr.P3.X, rr.P3.Y);
				C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P3.X, rr.P3.Y);
				C1.Util.Win.Win32.LineTo(dc.Dc, rr.P2.X, rr.P2.Y);
				if (rr.P1 != rr.P2)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P1.X, rr.P2.Y, rr.P2.X + (rr.P2.X - rr.P1.X), rr.P1.Y + (rr.P1.Y - rr.P2.Y), rr.P2.X, rr.P2.Y, rr.P1.X, rr.P2.Y);
			}
		}

		private class RightBorder : Border
		{
			/// <summary>
			/// Right runs top to bottom. It is shortened below the top side's width at a square,
			/// differently styled corner. It adds the lower half of the top-right arc, and at the
			/// bottom-right either 45° or the whole 90° arc, with the same rule as Top.
			/// </summary>
			public override void AddPath(GraphicsPath gp, Rectangle r, GraphicsUtils.RoundRectangle rr)
			{
				Point ptb;
				if (IsSameStyle(Prev) || rr.P3 != rr.P4)
					ptb = rr.P4;
				else
					ptb = new Point(rr.P4.X, r.Top + Prev.Width);

				Point pte;
				if (IsSameStyle(Next) || rr.P5 != rr.P6)
					pte = rr.P5;
				else
					pte = new Point(rr.P5.X, r.Bottom - Next.Width);

				if (rr.P3 != rr.P4)
					gp.AddArc(rr.TRE, 315, 45);
				gp.AddLine(ptb, pte);
				if (rr.P5 != rr.P6)
				{
					if (IsSameStyle(Next) || Next.IsEmpty())
						gp.AddArc(rr.BRE, 0, 45);
					else
						gp.AddArc(rr.BRE, 0, 90);
				}
			}

			/// <summary>
			/// Traced bottom to top for GDI: the bottom-right arc, a line from P5 up to P4, then
			/// the top-right arc.
			/// </summary>
			public override void AddPath(GraphicsUtils.GdiDc dc, Rectangle r, GraphicsUtils.RoundRectangle rr, bool start)
			{
				if (start)
				{
					if (rr.P5 != rr.P6)
						C1.Util.Win.Win32.Arc(dc.Dc,
							rr.P6.X - (rr.P5.X - rr.P6.X), rr.P5.Y - (rr.P6.Y - rr.P5.Y), rr.P5.X + 1, rr.P6.Y + 1, rr.P5.X, rr.P6.Y, rr.P5.X, rr.P5.Y);
					C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P5.X, rr.P5.Y);
				}
				else if (rr.P5 != rr.P6)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P6.X - (rr.P5.X - rr.P6.X), rr.P5.Y - (rr.P6.Y - rr.P5.Y), rr.P5.X + 1, rr.P6.Y + 1, rr.P5.X, rr.P6.Y, rr.P5.X, rr.P5.Y);
				C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P5.X, rr.P5.Y);
				C1.Util.Win.Win32.LineTo(dc.Dc, rr.P4.X, rr.P4.Y);
				if (rr.P3 != rr.P4)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P3.X - (rr.P4.X - rr.P3.X), rr.P3.Y, rr.P4.X + 1, rr.P4.Y + (rr.P4.Y - rr.P3.Y) + 1, rr.P4.X, rr.P4.Y, rr.P4.X, rr.P3.Y);
			}
		}

		private class BottomBorder : Border
		{
			/// <summary>
			/// Bottom runs right to left, extending to r.Right and r.Left at differently styled
			/// square corners. Together the four classes split each rounded corner into two 45°
			/// halves. When neighbouring styles differ, the whole top-left, top-right, bottom-right
			/// and bottom-left corners go to Top, Top, Right and Bottom respectively.
			/// </summary>
			public override void AddPath(GraphicsPath gp, Rectangle r, GraphicsUtils.RoundRectangle rr)
			{
				Point ptb;
				if (IsSameStyle(Prev) || rr.P5 != rr.P6)
					ptb = rr.P6;
				else
					ptb = new Point(r.Right, rr.P6.Y);

				Point pte;
				if (IsSameStyle(Next) || rr.P7 != rr.P8)
					pte = rr.P7;
				else
					pte = new Point(r.Left, rr.P7.Y);

				if (rr.P5 != rr.P6)
					gp.AddArc(rr.BRE, 45, 45);
				gp.AddLine(ptb, pte);
				if (rr.P7 != rr.P8)
				{
					if (IsSameStyle(Next) || Next.IsEmpty())
						gp.AddArc(rr.BLE, 90, 45);
					else
						gp.AddArc(rr.BLE, 90, 90);
				}
			}

			/// <summary>
			/// Traced left to right for GDI: the bottom-left arc, a line from P7 to P6, then the
			/// bottom-right arc.
			/// </summary>
			public override void AddPath(GraphicsUtils.GdiDc dc, Rectangle r, GraphicsUtils.RoundRectangle rr, bool start)
			{
				if (start)
				{
					if (rr.P7 != rr.P8)
						C1.Util.Win.Win32.Arc(dc.Dc,
							rr.P8.X, rr.P8.Y - (rr.P7.Y - rr.P8.Y), rr.P7.X + (rr.P7.X - rr.P8.X) + 1, rr.P7.Y + 1, rr.P8.X, rr.P7.Y, rr.P7.X, rr.P7.Y);
					C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P7.X, rr.P7.Y);
				}
				else if (rr.P7 != rr.P8)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P8.X, rr.P8.Y - (rr.P7.Y - rr.P8.Y), rr.P7.X + (rr.P7.X - rr.P8.X) + 1, rr.P7.Y + 1, rr.P8.X, rr.P7.Y, rr.P7.X, rr.P7.Y);
				C1.Util.Win.Win32.MoveTo(dc.Dc, rr.P7.X, rr.P7.Y);
				C1.Util.Win.Win32.LineTo(dc.Dc, rr.P6.X, rr.P6.Y);
				if (rr.P5 != rr.P6)
					C1.Util.Win.Win32.ArcTo(dc.Dc,
						rr.P6.X - (rr.P5.X - rr.P6.X), rr.P5.Y - (rr.P6.Y - rr.P5.Y), rr.P5.X + 1, rr.P6.Y + 1, rr.P6.X, rr.P6.Y, rr.P5.X, rr.P6.Y);
			}
		}

		// page area and dimension value
		internal class ResItem
		{
			/// <summary>
			/// A page area paired with a value in document units.
			/// </summary>
			public PageAreaBase PageArea;
			public double Value;

			public ResItem(PageAreaBase pageArea, double value)
			{
				PageArea = pageArea;
				Value = value;
			}
		}

		// dimension and flag passed to the length expression callbacks
		private class LengthExpCalllback
		{
			/// <summary>
			/// Callback data for LengthExp.Compiler.Execute; the IExecuteContext members cast the
			/// opaque callbackData back to this type.
			/// </summary>
			public RefDim Dimension;
			public bool CustomObjectDimension;

			public LengthExpCalllback(RefDim dimension, bool customObjectDimension)
			{
				Dimension = dimension;
				CustomObjectDimension = customObjectDimension;
			}
		}

		/// <summary>
		/// Find the chain of not yet processed neighbour borders having the same style.
		/// </summary>
		private void GetFirstLastBorders(Border brd, out Border first, out Border last)
		{
			// Extends a run forward along Next, then backward along Prev, over unprocessed sides
			// of the same style. The forward scan stops before returning to brd and the backward
			// scan stops before reaching last. So when all four sides match, first is brd and last
			// is brd.Prev, and the whole ring is covered once.
			last = brd;
			while (last.Next != brd && !last.Next.Processed && last.IsSameStyle(last.Next))
				last = last.Next;

			first = brd;
			while (first.Prev != last && !first.Prev.Processed && first.IsSameStyle(first.Prev))
				first = first.Prev;
		}

		private void DrawBorder(GraphicsUtils.GdiDc dc, Border brd, Rectangle r, GraphicsUtils.RoundRectangle rr)
		{
			// Builds one GDI path over the run, marking each side Processed so later NeedDraw
			// calls skip it. The path is stroked with the last side's LineDef and width, which are
			// the same across the run because IsSameStyle requires equal widths.
			Border first, last;
			GetFirstLastBorders(brd, out first, out last);
			C1.Util.Win.Win32.BeginPath(dc.Dc);
			for (Border b = first; ; b = b.Next)
			{
				b.AddPath(dc, r, rr, b == first);
				b.Processed = true;
				if (b == last)
					break;
			}
			C1.Util.Win.Win32.EndPath(dc.Dc);
			last.Line.DrawPath(dc, last.Width);
		}

		private void DrawBorder(Graphics graphics, Border brd, Rectangle r, GraphicsUtils.RoundRectangle rr)
		{
			// GDI+ counterpart: the run's sides are added to one GraphicsPath, marked Processed,
			// and stroked with the last side's line and width.
			Border first, last;
			GetFirstLastBorders(brd, out first, out last);
			using (GraphicsPath gp = new GraphicsPath())
			{
				for (Border b = first; ; b = b.Next)
				{
					b.AddPath(gp, r, rr);
					b.Processed = true;
					if (b == last)
						break;
				}
				// A run that wraps all the way round is closed, so the outline has no open ends at
				// its starting corner.
				if (last.Next == first)
					gp.CloseFigure();
				last.Line.DrawPath(graphics, last.Width, gp);
			}
		}

		/// <summary>
		/// Draw border(s) of fragment.
		/// </summary>
		/// <param name="graphics">Graphics object to draw.</param>
		/// <param name="outerRect">Outer rectangle value to draw border.</param>
		/// <param name="borders">Border value to draw border.</param>
		/// <param name="radiusX">Denotes radiusX of bordeline round corner.</param>
		/// <param name="radiusY">Denotes radiusY of bordeline round corner.</param>
		/// <param name="roundTopLeft">True if top left corner round.</param>
		/// <param name="roundTopRight">True if top right corner round.</param>
		/// <param name="roundBottomLeft">True if bottom left corner round.</param>
		/// <param name="roundBottomRight">True if bottom right corner round.</param>
		/// <param name="left">Border line for left border.</param>
		/// <param name="top">Border line for top border.</param>
		/// <param name="right">Border line for right border.</param>
		/// <param name="bottom">Border line for bottom border.</param>
		private void DrawBorders(Graphics graphics, Rectangle outerRect, OffsetsI borders,
			int radiusX, int radiusY, bool roundTopLeft, bool roundTopRight, bool roundBottomRight,
			bool roundBottomLeft, LineDef left, LineDef top, LineDef right, LineDef bottom, PageDrawParams pdp)
		{
			// 1. Draw rect by DrawRectangle
			if (borders.Top > 0 && top.Equals(left) && top.Equals(right) && top.Equals(bottom) &&
				borders.Top == borders.Left && borders.Top == borders.Right && borders.Top == borders.Bottom &&
				!(roundTopLeft | roundTopRight | roundBottomLeft | roundBottomRight))
			{
				// Fast path for four identical sides of equal positive width with no rounded
				// corner. One rectangle is stroked along the border's centre line, or a single
				// line when the box is no wider or no taller than the pen. Example: width 3 on a
				// 100 by 50 box gives halfw 1 and a 97 by 47 rectangle at (X+1, Y+1).
				int w = borders.Top;
				int halfw = w / 2;
				// UseGdiToDrawLinesWhenPossible chooses a GDI device context over GDI+; the same
				// geometry is drawn either way.
				if (pdp.UseGdiToDrawLinesWhenPossible)
				{
					using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, false))
					{
						if (outerRect.Width > w)
						{
							if (outerRect.Height > w)
								top.DrawRectangle(dc, w, outerRect.X + halfw, outerRect.Y + halfw, outerRect.Width - w, outerRect.Height - w);
							else
								top.DrawLine(dc, w, outerRect.X, outerRect.Y + halfw, outerRect.Right, outerRect.Y + halfw);
						}
						else if (outerRect.Height > w)
							top.DrawLine(dc, w, outerRect.X + halfw, outerRect.Y, outerRect.X + halfw, outerRect.Bottom);
					}
				}
				else
				{
					if (outerRect.Width > w)
					{
						if (outerRect.Height > w)
							top.DrawRectangle(graphics, w, outerRect.X + halfw, outerRect.Y + halfw, outerRect.Width - w, outerRect.Height - w);
						else
							top.DrawLine(graphics, w, outerRect.X, outerRect.Y + halfw, outerRect.Right, outerRect.Y + halfw);
					}
					else if (outerRect.Height > w)
						top.DrawLine(graphics, w, outerRect.X + halfw, outerRect.Y, outerRect.X + halfw, outerRect.Bottom);
				}
				return;
			}
			// 2. Draw border(s) using GraphicsPath.
			GraphicsUtils.RoundRectangle rr;
			// Get round rect by parameters.
			GraphicsUtils.GetRoundRectanglePoints(outerRect, borders.Left, borders.Top, borders.Right, borders.Bottom, radiusX, radiusY, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft, out rr);
			// Create borders.
			Border bl = new LeftBorder();
			Border bt = new TopBorder();
			Border br = new RightBorder();
			Border bb = new BottomBorder();
			// The general path links the sides into a ring in the direction each API's AddPath
			// traces them: GDI as Top, Left, Bottom, Right and GDI+ as Top, Right, Bottom, Left.
			// Sides are then tried in the order top, right, bottom, left. Each call draws a whole
			// run of matching neighbours, so later sides already processed are skipped.
			if (pdp.UseGdiToDrawLinesWhenPossible)
			{
				bl.Init(bt, bb, left, borders.Left);
				bt.Init(br, bl, top, borders.Top);
				br.Init(bb, bt, right, borders.Right);
				bb.Init(bl, br, bottom, borders.Bottom);

				using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, false))
				{
					if (bt.NeedDraw())
						DrawBorder(dc, bt, outerRect, rr);
					if (br.NeedDraw())
						DrawBorder(dc, br, outerRect, rr);
					if (bb.NeedDraw())
						DrawBorder(dc, bb, outerRect, rr);
					if (bl.NeedDraw())
						DrawBorder(dc, bl, outerRect, rr);
				}
			}
			else
			{
				bl.Init(bb, bt, left, borders.Left);
				bt.Init(bl, br, top, borders.Top);
				br.Init(bt, bb, right, borders.Right);
				bb.Init(br, bl, bottom, borders.Bottom);

				if (bt.NeedDraw())
					DrawBorder(graphics, bt, outerRect, rr);
				if (br.NeedDraw())
					DrawBorder(graphics, br, outerRect, rr);
				if (bb.NeedDraw())
					DrawBorder(graphics, bb, outerRect, rr);
				if (bl.NeedDraw())
					DrawBorder(graphics, bl, outerRect, rr);
			}
		}

		private void GetRoundBorderParams(Graphics graphics, OffsetsI borders,
			out int radiusX, out int radiusY, out bool roundTopLeft, out bool roundTopRight, out bool roundBottomRight, out bool roundBottomLeft)
		{
			// Get radius
			double d = DrawInnerWidth / 2;
			// Radii are capped at half the draw-inner width and height before conversion to
			// pixels. Example: DrawInnerWidth 40 and _borderRadiusX 30 give d = 20; FC.G(30, 20)
			// then selects 20.
			radiusX = Document.FromRU(FC.G(_borderRadiusX, d) ? d : _borderRadiusX, graphics.DpiX, true);
			d = DrawInnerHeight / 2;
			radiusY = Document.FromRU(FC.G(_borderRadiusY, d) ? d : _borderRadiusY, graphics.DpiY, true);
			// A corner is rounded only when both radii are positive and both sides meeting there
			// are edges or are split with BordersSplitMode.Round. A cut side that is not in Round
			// mode keeps its corners square.
			if (radiusX > 0 && radiusY > 0)
			{
				bool roundBorderLeft = LeftEdge || RenderObject.BordersSplitHorzMode == BordersSplitMode.Round;
				bool roundBorderTop = TopEdge || RenderObject.BordersSplitVertMode == BordersSplitMode.Round;
				bool roundBorderBottom = BottomEdge || RenderObject.BordersSplitVertMode == BordersSplitMode.Round;
				bool roundBorderRight = RightEdge || RenderObject.BordersSplitHorzMode == BordersSplitMode.Round;
				roundTopLeft = (roundBorderLeft && roundBorderTop);
				roundTopRight = (roundBorderRight && roundBorderTop);
				roundBottomRight = (roundBorderRight && roundBorderBottom);
				roundBottomLeft = (roundBorderLeft && roundBorderBottom);

			}
			else
			{
				roundTopLeft = false;
				roundTopRight = false;
				roundBottomRight = false;
				roundBottomLeft = false;
			}
		}

		protected void GetRoundBorderClipping(Graphics graphics, Rectangle outerRect, OffsetsI borders, DrawingFlagsEnum drawingFlags, out GraphicsPath clipPath, out IntPtr clipRegion)
		{
			int radiusX; int radiusY; bool roundTopLeft; bool roundTopRight; bool roundBottomRight; bool roundBottomLeft;
			GetRoundBorderParams(graphics, borders, out radiusX, out radiusY, out roundTopLeft, out roundTopRight, out roundBottomRight, out roundBottomLeft);
			// With no rounded corner there is nothing to clip, and both outputs are null or zero.
			// Otherwise a GDI+ clip path is always created, while a GDI region is created only
			// when UseGdiDrawing is set. The device context from GetHdc is released in finally.
			if (!roundTopLeft && !roundTopRight && !roundBottomRight && !roundBottomLeft)
			{
				clipPath = null;
				clipRegion = IntPtr.Zero;
				return;
			}
			clipPath = GraphicsUtils.CreateRoundClipPath(outerRect, new Size(radiusX, radiusY), borders.Left, borders.Top, borders.Right, borders.Bottom, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft);
			if ((drawingFlags & DrawingFlagsEnum.UseGdiDrawing) != 0)
			{
				IntPtr hdc = graphics.GetHdc();
				try
				{
					clipRegion = GraphicsUtils.CreateRoundClipRegion(hdc, outerRect, new Size(radiusX, radiusY), borders.Left, borders.Top, borders.Right, borders.Bottom, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft);
				}
				finally
				{
					graphics.ReleaseHdc();
				}
			}
			else
			{
				clipRegion = IntPtr.Zero;
			}
		}

		protected virtual void DrawBorders(Graphics graphics, Rectangle outerRect, OffsetsI borders, PageDrawParams pdp)
		{
			// Reads the four side LineDefs from the style with this fragment as context, computes
			// the corner settings, and passes everything to the private overload.
			LineDef left = (LineDef)RenderObject.Style.GetPropValue((int)StyleElementEnum.LeftBorder, this);
			LineDef top = (LineDef)RenderObject.Style.GetPropValue((int)StyleElementEnum.TopBorder, this);

			LineDef right = (LineDef)RenderObject.Style.GetPropValue((int)StyleElementEnum.RightBorder, this);
			LineDef bottom = (LineDef)RenderObject.Style.GetPropValue((int)StyleElementEnum.BottomBorder, this);

			int radiusX; int radiusY; bool roundTopLeft; bool roundTopRight; bool roundBottomRight; bool roundBottomLeft;
			GetRoundBorderParams(graphics, borders, out radiusX, out radiusY, out roundTopLeft, out roundTopRight, out roundBottomRight, out roundBottomLeft);
			DrawBorders(graphics, outerRect, borders, radiusX, radiusY, roundTopLeft, roundTopRight, roundBottomRight, roundBottomLeft, left, top, right, bottom, pdp);
		}
		#region Drawing methods
		/// <summary>
		/// This method may be called only if DrawContentDefaultOrder is false
		/// </summary>
		protected virtual void InternalDraw(Graphics graphics, DrawParams drawParams)
		{
		}

		/// <summary>
		/// This method may be called only if DrawContentDefaultOrder is false (used by table fragment only)
		/// </summary>
		protected virtual void InternalDraw(GraphicsUtils.GdiDc dc, DrawParams drawParams)
		{
		}

		/// <summary>
		/// Gets fragment rectangle by children info.
		/// </summary>
		/// <param name="rfc">The render fragment object to get rectangle.</param>
		/// <param name="graphics">The graphics object to fill rectangle on.</param>
		/// <param name="dp">Draw parameters container structure.</param>
		protected virtual Rectangle GetChildrenDrawBounds(RenderFragment rfc, Graphics graphics, DrawParams dp)
		{
			// Child bounds are relative to the parent's inner box, so they are converted to pixels
			// and shifted by InnerPx.
			Rectangle r = Document.FromRU(rfc._bounds, graphics.DpiX, graphics.DpiY, false);
			r.Offset(dp.InnerPx.Left, dp.InnerPx.Top);
			return r;
		}

		/// <summary>
		/// Draw children.
		/// </summary>
		/// <param name="graphics">The graphics object to fill rectangle on.</param>
		/// <param name="dp">Draw parameters container structure.</param>
		protected virtual void DrawChildren(Graphics graphics, DrawParams dp)
		{
			// Children are drawn only when they exist, the caller asked for them, and
			// GetDrawClipRects found them visible. A child outside ChildrenClip is skipped only
			// when this object clips; otherwise every child is drawn with ChildrenClip as its
			// parent box.
			if (!HasChildren || !dp.RenderChildren || !dp.ChildrenVisible)
				return;

			foreach (RenderFragment rf1 in Children)
			{
				// Draw children.
				Rectangle r = Document.FromRU(rf1._bounds, graphics.DpiX, graphics.DpiY, false);
				r.Offset(dp.InnerPx.Left, dp.InnerPx.Top);
				if (r.IntersectsWith(dp.ChildrenClip) || !RenderObject.Clip)
				{
					rf1.Draw(graphics, r, dp.ChildrenClip, dp.RenderInputControls, dp.RenderChildren, dp.WriteMetafileComments);
				}
			}
		}
		#endregion

		#region Splitting
		internal virtual void CheckVertChildrenSplits(SplitCollection splits)
		{ }

		internal virtual void CheckHorzChildrenSplits(SplitCollection splits)
		{ }

		/// <summary>
		/// Get horizontal splits coordinates.
		/// </summary>
		/// <param name="splits">Collection to store all split coordinates.</param>
		protected virtual void GetHorzSplits(System.Collections.Generic.List<double> splits)
		{ }

		/// <summary>
		/// Get vertical splits coordinates.
		/// </summary>
		/// <param name="splits">Collection to store all split coordinates.</param>
		protected virtual void GetVertSplits(System.Collections.Generic.List<double> splits)
		{ }

		protected virtual SplitParams CreateSplitParams()
		{
			return new SplitParams();
		}

		/// <summary>
		/// Seeds split parameters for one axis from this fragment's fields. The Min values are the
		/// leading side (top or left) and the Max values the trailing side. SplitDimensionSize is
		/// the size along the split axis and NonSplitDimensionContentSize the inner size across it.
		/// Reprint sizes and the children offset start at 0, and CreateSplitParams lets a derived
		/// fragment supply its own type.
		/// </summary>
		protected virtual SplitParams InitializeSplitParams(bool splitVert, SplitPos pos, SplitContext splitContext)
		{
			SplitParams p = CreateSplitParams();
			p.SplitContext = splitContext;
			p.SplitPos = pos;
			p.SplitVert = splitVert;
			p.ReprintHeaderSize = 0;
			p.ReprintFooterSize = 0;
			p.ChildrenSplitPosOffset = 0;
			if (splitVert)
			{
				p.SpacingMin = _spacing.Top;
				p.SpacingMax = _spacing.Bottom;
				p.PaddingMin = _padding.Top;
				p.PaddingMax = _padding.Bottom;
				p.BorderMin = Document.GetBorder(_borders.Top);
				p.BorderMax = Document.GetBorder(_borders.Bottom);
				p.SplitDimensionSize = _bounds.Height;
				p.NonSplitDimensionContentSize = _bounds.Width - InnerLeft - InnerRight;
				p.BordersSplitMode = RenderObject.BordersSplitVertMode;
				p.ChildrenAlwaysCanSplit = ChildrenAlwaysCanSplitVert;
				p.ChildrenSplitMode = GetVertChildrenSplitMode();
			}
			else
			{
				p.SpacingMin = _spacing.Left;
				p.SpacingMax = _spacing.Right;
				p.PaddingMin = _padding.Left;
				p.PaddingMax = _padding.Right;
				p.BorderMin = Document.GetBorder(_borders.Left);
				p.BorderMax = Document.GetBorder(_borders.Right);
				p.SplitDimensionSize = _bounds.Width;
				p.NonSplitDimensionContentSize = _bounds.Height - InnerTop - InnerBottom;
				p.BordersSplitMode = RenderObject.BordersSplitHorzMode;
				p.ChildrenAlwaysCanSplit = ChildrenAlwaysCanSplitHorz;
				p.ChildrenSplitMode = GetHorzChildrenSplitMode();
			}
			return p;
		}

		/// <summary>
		/// Find split position without children. This function will be ovverriden for different fragments.
		/// </summary>
		/// <param name="p">Split params</param>
		/// <returns></returns>
		protected virtual bool FindVertSplitPosContent(SplitParams p)
		{
			// Base content has no preferred break, so any position is accepted unchanged. An
			// override may move ContentRealSplitPos, and FindSplitPos compares the old and new
			// positions after the call.
			return true;
		}


		protected virtual void SplitVertContent(RenderFragment newFragment, SplitParams p)
		{
			// Both pieces show the same content by adjusting draw-inner insets instead of moving
			// it. Example: inner height 200 cut at ContentRealSplitPos 120. The leading new
			// fragment's drawInner.Bottom drops by 80, so its draw area reaches 80 past its inner
			// box. This fragment's drawInner.Top drops by 120, shifting the content up so the part
			// beyond 120 starts at its top.
			newFragment._drawInner.Left = _drawInner.Left;
			newFragment._drawInner.Right = _drawInner.Right;
			newFragment._drawInner.Top = _drawInner.Top;
			newFragment._drawInner.Bottom = _drawInner.Bottom - (_bounds.Height - InnerTop - InnerBottom - p.ContentRealSplitPos);
			_drawInner.Top = _drawInner.Top - p.ContentRealSplitPos;
		}

		protected virtual bool FindHorzSplitPosContent(SplitParams p)
		{
			return true;
		}

		protected virtual void SplitHorzContent(RenderFragment newFragment, SplitParams p)
		{
			// Horizontal counterpart: the new fragment's right inset drops by the inner width
			// beyond the cut, and this fragment's left inset drops by ContentRealSplitPos.
			newFragment._drawInner.Top = _drawInner.Top;
			newFragment._drawInner.Bottom = _drawInner.Bottom;
			newFragment._drawInner.Left = _drawInner.Left;
			newFragment._drawInner.Right = _drawInner.Right - (_bounds.Width - InnerLeft - InnerRight - p.ContentRealSplitPos);
			_drawInner.Left = _drawInner.Left - p.ContentRealSplitPos;
		}

		protected void SplitChildren(RenderFragment newFragment, SplitParams p, double splitPos, double nonSplitOffset, double splitOffset)
		{
			// Divides children between the leading new fragment and this fragment. Children ending
			// at or before splitPos move to newFragment unchanged, and those starting at or after
			// it stay and shift back by nonSplitOffset. Those crossing it follow their table cell
			// split behaviour. i advances only when a child stays, because RemoveAt moves the next
			// child into slot i.
			int i = 0;
			while (i < Children.Count)
			{
				RenderFragment rfChild = Children[i];
				double childStart, childEnd;
				CellSplitBehaviorEnum behavior = CellSplitBehaviorEnum.Split;
				if (p.SplitVert)
				{
					childStart = rfChild._bounds.Top;
					childEnd = rfChild._bounds.Bottom;
					if (rfChild.RenderObject.TableCellInt != null) behavior = rfChild.RenderObject.TableCellInt.VertSplitBehavior;
				}
				else
				{
					childStart = rfChild._bounds.Left;
					childEnd = rfChild._bounds.Right;
					if (rfChild.RenderObject.TableCellInt != null) behavior = rfChild.RenderObject.TableCellInt.HorzSplitBehavior;
				}

				if (Document.FC.LEQ(childEnd, splitPos))
				{
					// Childs stay in the same place.
					rfChild.ParentInt = newFragment;
					newFragment.Children.Add(rfChild);
					Children.RemoveAt(i);
				}
				else if (Document.FC.GEQ(childStart, splitPos))
				{
					// Childs move to new place.
					if (p.SplitVert)
						rfChild._bounds.Offset(0, -nonSplitOffset);
					else
						rfChild._bounds.Offset(-nonSplitOffset, 0);
					++i;
				}
				else
				{
					// Childs split.
					if (behavior == CellSplitBehaviorEnum.Cut)
					{
						// Cut: the whole child moves to the leading piece, truncated at the split,
						// and nothing of it remains here. Example: top 80 and splitPos 100 give
						// height 20.
						rfChild.ParentInt = newFragment;
						if (p.SplitVert)
							rfChild._bounds.Height = splitPos - rfChild._bounds.Top;
						else
							rfChild._bounds.Width = splitPos - rfChild._bounds.Left;

						newFragment.Children.Add(rfChild);
						Children.RemoveAt(i);
						continue;
					}
					else if (behavior == CellSplitBehaviorEnum.Copy)
					{
						// Copy: a clone truncated at the split goes to the leading piece, and the
						// original keeps the rest starting at splitOffset. Example: top 80, height
						// 40, splitPos 100 give the clone height 20 and the original Y =
						// splitOffset with height 20.
						RenderFragment newChild = rfChild.Clone();
						newChild.ParentInt = newFragment;
						newFragment.Children.Add(newChild);
						if (p.SplitVert)
						{
							newChild._bounds.Height = splitPos - rfChild._bounds.Top;
							rfChild._bounds.Y = splitOffset;
							rfChild._bounds.Height = rfChild._bounds.Height - newChild._bounds.Height;
						}
						else
						{
							newChild._bounds.Width = splitPos - rfChild._bounds.Left;
							rfChild._bounds.X = splitOffset;
							rfChild._bounds.Width = rfChild._bounds.Width - newChild._bounds.Width;
						}
					}
					else
					{
						// Split: the child splits itself using the parameters FindSplitPos stored
						// for it. The returned piece starts at 0,0, so it is moved to the child's
						// old position, and the part left here starts at splitOffset.
						RenderFragment newChild = rfChild.Split(p.ChildrenSplitParams[rfChild]);
						newChild._bounds.Offset(rfChild._bounds.Left, rfChild._bounds.Top);
						newChild.ParentInt = newFragment;
						newFragment.Children.Add(newChild);

						if (p.SplitVert)
							rfChild._bounds.Y = splitOffset;
						else
							rfChild._bounds.X = splitOffset;
					}
					++i;
				}
			}
		}

		private void CalcNeedReresolving(SplitParams p)
		{
			// Decides whether the pieces must be laid out again. With no split children they need
			// not. Any split child forces it when it reprints a header or needs it itself, or,
			// outside Rdl borders mode with borders carried over, keeps a leading border or
			// padding. Otherwise children splitting at one place need nothing, and mixed positions
			// need it unless one shared position was required.
			if (p.ChildrenSplitParams == null || p.ChildrenSplitParams.Count == 0)
			{
				p.NeedReresolving = false;
				return;
			}

			// 1. All child fragments need re-resolving.
			foreach (SplitParams param in p.ChildrenSplitParams.Values)
			{
				if (Document.CompatibilityOptions.BordersMode != BordersModeEnum.Rdl && param.BordersSplitMode != BordersSplitMode.None)
				{
					if (!FC.EQ(param.BorderMin, 0) || !FC.EQ(param.PaddingMin, 0))
					{
						p.NeedReresolving = true;
						return;
					}
				}
				if (!FC.EQ(param.ReprintHeaderSize, 0))
				{
					p.NeedReresolving = true;
					return;
				}
				if (param.NeedReresolving)
				{
					p.NeedReresolving = true;
					return;
				}
			}
			// 2. All children split in same place.
			if (p.AllChildrenSplitInSamePlace)
			{
				p.NeedReresolving = false;
				return;
			}
			// 3. Children have ChildrenSplitMode = AllChildrenShouldSplitAtSamePos.
			p.NeedReresolving = (p.ChildrenSplitMode != ChildrenSplitModeEnum.AllChildrenShouldSplitAtSamePos);
		}

		/// <summary>
		/// Create new render fragment form current at split position.
		/// </summary>
		/// <param name="newFragment">New fragment to store info.</param>
		/// <param name="p">params to split</param>
		protected virtual void Split(RenderFragment newFragment, SplitParams p)
		{
			// borders radius
			newFragment._borderRadiusY = _borderRadiusY;
			// Cuts this fragment in two along p.SplitVert. newFragment becomes the leading piece
			// at 0,0 with size p.NewFragmentSize, and this fragment keeps the remainder. Radii,
			// leading-side offsets and the sides parallel to the cut are copied. Spacing at the
			// cut is dropped; border and padding at the cut are duplicated when a BordersSplitMode
			// is set and removed otherwise.
			newFragment._borderRadiusX = _borderRadiusX;

			// Copy position.
			newFragment._bounds.X = 0;
			newFragment._bounds.Y = 0;

			// Copy all left part, right part is copied in split functions.
			newFragment._spacing.Left = _spacing.Left;
			newFragment._borders.Left = _borders.Left;
			newFragment._padding.Left = _padding.Left;
			// Copy all top part, left & right copied in split functions, bottom cleared.
			newFragment._spacing.Top = _spacing.Top;
			newFragment._borders.Top = _borders.Top;
			newFragment._padding.Top = _padding.Top;

			if (p.SplitVert)
			{
				newFragment._bounds.Width = _bounds.Width;
				// Copy right.
				newFragment._spacing.Right = _spacing.Right;
				newFragment._borders.Right = _borders.Right;
				newFragment._padding.Right = _padding.Right;
				// Copy or clear bottom.
				if (p.BordersSplitMode != BordersSplitMode.None)
				{
					// With a borders split mode, the leading piece gets a closing bottom border
					// and padding while this piece keeps its opening top border and padding, so
					// both appear closed. Without one, the cut sides lose spacing, border and
					// padding entirely.
					newFragment._spacing.Bottom = 0;
					newFragment._borders.Bottom = _borders.Bottom;
					newFragment._padding.Bottom = _padding.Bottom;
					// Clear top
					_spacing.Top = 0;
				}
				else
				{
					newFragment._spacing.Bottom = 0;
					newFragment._borders.Bottom = 0;
					newFragment._padding.Bottom = 0;
					_spacing.Top = 0;
					_borders.Top = 0;
					_padding.Top = 0;
				}
				// Copy edge flags.
				newFragment.TopEdge = TopEdge;
				// Edge flags record which sides still lie on the object's outline. Clearing them
				// on the cut sides squares those corners in GetRoundBorderParams unless the split
				// mode is Round.
				newFragment.LeftEdge = LeftEdge;
				newFragment.RightEdge = RightEdge;
				// Clear flags.
				newFragment.BottomEdge = false;
				TopEdge = false;
				SplitVertContent(newFragment, p);
				newFragment._bounds.Height = p.NewFragmentSize;
				// The remaining height is the old height, less the new piece's leading inset and
				// the content consumed up to the cut, plus this piece's own, possibly reduced,
				// leading inset and any reprinted header.
				_bounds.Height = _bounds.Height - newFragment.InnerTop - p.ContentRealSplitPos + InnerTop + p.ReprintHeaderSize;
			}
			else
			{
				// Copy bottom.
				newFragment._bounds.Height = _bounds.Height;

				newFragment._spacing.Bottom = _spacing.Bottom;
				newFragment._borders.Bottom = _borders.Bottom;
				newFragment._padding.Bottom = _padding.Bottom;
				// Copy or clear right.
				if (p.BordersSplitMode != BordersSplitMode.None)
				{
					newFragment._spacing.Right = 0;
					newFragment._borders.Right = _borders.Right;
					newFragment._padding.Right = _padding.Right;
					// Clear left
					_spacing.Left = 0;
				}
				else
				{
					newFragment._spacing.Right = 0;
					newFragment._borders.Right = 0;
					newFragment._padding.Right = 0;
					_spacing.Left = 0;
					_borders.Left = 0;
					_padding.Left = 0;
				}

				// Copy edge flags.
				newFragment.TopEdge = TopEdge;
				newFragment.LeftEdge = LeftEdge;
				newFragment.BottomEdge = BottomEdge;
				// Clear flags.
				newFragment.RightEdge = false;
				LeftEdge = false;
				SplitHorzContent(newFragment, p);
				newFragment._bounds.Width = p.NewFragmentSize;
				// Horizontal counterpart of the height calculation, using the left insets.
				_bounds.Width = _bounds.Width - newFragment.InnerLeft - p.ContentRealSplitPos + InnerLeft + p.ReprintHeaderSize;
			}

			if (HasChildren)
			{
				// Children are split at the content position plus the children offset. Those after
				// the cut shift back by the consumed content minus the reprinted header, so they
				// land just after the header. Example: ContentRealSplitPos 120 and
				// ReprintHeaderSize 15 shift later children back by 105 and start split remainders
				// at 15.
				SplitChildren(newFragment, p, p.ContentRealSplitPos + p.ChildrenSplitPosOffset, p.ContentRealSplitPos - p.ReprintHeaderSize, p.ReprintHeaderSize);
			}
			// Update owner's split all splits after split position.
			if (p.SplitContext.Splits != null)
			{
				// This fragment's pending splits beyond the cut move back by the same amount, so
				// they stay relative to the remaining content. At top level their top-parent
				// positions are recalculated too.
				foreach (Split split in p.SplitContext.Splits)
					if (split.Owner == this && FC.GEQ(split.Position, p.ContentRealSplitPos))
						split.Position -= (p.ContentRealSplitPos - p.ReprintHeaderSize);
				if (Parent == null)
				{
					if (p.SplitVert) p.SplitContext.Splits.UpdatePositionInTopParentVert();
					else p.SplitContext.Splits.UpdatePositionInTopParentHorz();
				}
			}

			CalcNeedReresolving(p);
		}
		#endregion

		/// <summary>
		/// Base fragments let each child's own split behaviour decide; an override can report that
		/// children may always be split.
		/// </summary>
		protected virtual bool ChildrenAlwaysCanSplitHorz
		{
			get { return false; }
		}

		protected virtual bool ChildrenAlwaysCanSplitVert
		{
			get { return false; }
		}

		internal virtual ChildrenSplitModeEnum GetHorzChildrenSplitMode()
		{
			return ChildrenSplitModeEnum.Default;
		}

		internal virtual ChildrenSplitModeEnum GetVertChildrenSplitMode()
		{
			return ChildrenSplitModeEnum.Default;
		}

		/// <summary>
		/// The anchor name comes from the render object, with this fragment passed as context.
		/// </summary>
		internal string GetAnchorName(C1Anchor anchor)
		{
			return RenderObject.GetAnchorName(anchor, this);
		}

		/// <summary>
		/// Removes this fragment and, recursively, its children from their render objects' fragment
		/// lists; parent and child links are left untouched.
		/// </summary>
		internal void DetachFromRenderObject()
		{
			if (RenderObject != null && RenderObject.HasFragments)
				RenderObject.Fragments.Remove(this);
			if (HasChildren)
			{
				foreach (RenderFragment fragment in Children)
					fragment.DetachFromRenderObject();
			}
		}

		/// <summary>
		/// Non-virtual entry that forwards to the overridable DrawBackground.
		/// </summary>
		internal void PaintBackground(Graphics graphics, Rectangle backgroundRect)
		{
			DrawBackground(graphics, backgroundRect);
		}

		/// <summary>
		/// Draws borders outside page drawing with fixed settings: GDI+ lines, input controls and
		/// metafile comments on, and whitening enabled.
		/// </summary>
		internal void PaintBorders(Graphics graphics, Rectangle outerRect, OffsetsI borders)
		{
			PageDrawParams pdp = new PageDrawParams();
			pdp.RenderInputControls = true;
			pdp.WriteMetafileComments = true;
			pdp.EmfType = null;
			pdp.UseGdiToDrawLinesWhenPossible = false;
			pdp.SmoothingMode = null;
			pdp.Whiten = true;
			DrawBorders(graphics, outerRect, borders, pdp);
		}

		/// <summary>
		/// Draws only the content into a given inner box, using the rectangles from
		/// GetContentDrawRects.
		/// </summary>
		internal void PaintContent(Graphics graphics, Rectangle innerBoundsPx, Rectangle parentContentBoundsPx, bool renderInputControls, bool renderChildren, IntPtr borderClipRegion)
		{
			DrawParams dp = GetContentDrawRects(innerBoundsPx, parentContentBoundsPx, graphics.DpiX, graphics.DpiY, renderInputControls, renderChildren, borderClipRegion);
			DrawContent(graphics, dp);
		}

		internal void DoFlowAlignment(ref double coord, double objectSize, double parentAreaSize)
		{
			// Moves coord within the available space by the object's flow alignment; when it has
			// none, the parent's (or document's) alignment for children is used. Center adds half
			// the slack and Far adds all of it, and only when the object is smaller. Example: area
			// 100 and object 40 give Center +30 and Far +60.
			FlowAlignEnum halign = RenderObject.Style.GetFlowAlign(this);
			if (halign == FlowAlignEnum.None)
				halign = (RenderObject.Parent == null ? Document.Style : RenderObject.Parent.Style).GetFlowAlignChildren(this);
			switch (halign)
			{
				case FlowAlignEnum.Center:
					if (!FC.GEQ(objectSize, parentAreaSize))
						coord += (parentAreaSize - objectSize) / 2;
					break;
				case FlowAlignEnum.Far:
					if (!FC.GEQ(objectSize, parentAreaSize))
						coord += parentAreaSize - objectSize;
					break;
			}
		}
		#region Re-resolving
		/// <summary>
		/// Prepare fragment for re-resolving (if needed).
		/// </summary>
		/// <param name="p">Split params</param>
		/// <param name="forceReresolving">Flag for force re-resolving (e.g. child has Borders != 0 in table)</param>
		internal Hashtable PrepareForReresolving(SplitParams p, bool forceReresolving)
		{
			// Saves this subtree's resolved info in a Hashtable keyed by RenderObject and installs
			// fresh info seeded from the laid-out fields, so a new layout pass starts from the
			// split pieces. RestoreAfterReresolving must then be given the same table.
			Hashtable list = new Hashtable();
			PrepareForReresolving(list, p, forceReresolving, p.SplitVert);
			return list;
		}

		internal void PrepareForReresolving(Hashtable list, SplitParams p, bool forceReresolving, bool splitVert)
		{
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			// Hashtable.Add throws if the same RenderObject is reached twice in the subtree.
			list.Add(RenderObject, info);
			RenderObject.ResolvedInfoInt = RenderObject.CreateResolvedInfo();
			FragmentResolvedInfo newInfo = RenderObject.ResolvedInfoInt;
			newInfo.SetDim(RefDim.SpacingLeft, _spacing.Left);
			newInfo.SetDim(RefDim.SpacingTop, _spacing.Top);
			newInfo.SetDim(RefDim.SpacingRight, _spacing.Right);
			newInfo.SetDim(RefDim.SpacingBottom, _spacing.Bottom);
			newInfo.SetDim(RefDim.BorderLeft, _borders.Left);
			newInfo.SetDim(RefDim.BorderTop, _borders.Top);
			newInfo.SetDim(RefDim.BorderRight, _borders.Right);
			newInfo.SetDim(RefDim.BorderBottom, _borders.Bottom);
			newInfo.SetDim(RefDim.PaddingLeft, _padding.Left);
			newInfo.SetDim(RefDim.PaddingTop, _padding.Top);
			newInfo.SetDim(RefDim.PaddingRight, _padding.Right);
			newInfo.SetDim(RefDim.PaddingBottom, _padding.Bottom);
			newInfo.SetDim(RefDim.RadiusX, _borderRadiusX);
			newInfo.SetDim(RefDim.RadiusY, _borderRadiusY);
			// Without split parameters and without forcing, both sizes are kept. Otherwise a size
			// is kept when its unit is absolute, or when it is not auto and lies along the split
			// axis. A non-absolute size across the split is calculated again.
			if (p == null && !forceReresolving)
			{
				newInfo.SetDim(RefDim.Width, _bounds.Width);
				newInfo.SetDim(RefDim.Height, _bounds.Height);
			}
			else
			{
				if (RenderObject.ActualWidth.IsAbs || (!RenderObject.ActualWidth.IsAuto && !splitVert))
					newInfo.SetDim(RefDim.Width, _bounds.Width);
				if (RenderObject.ActualHeight.IsAbs || (!RenderObject.ActualHeight.IsAuto & splitVert))
					newInfo.SetDim(RefDim.Height, _bounds.Height);
			}
			// Relative positions are kept only for children, only when split parameters exist, and
			// only when they were not auto-placed; auto-placed children flow again.
			if (Parent != null)
			{
				if (!info.IsAutoLeft && p != null) newInfo.SetDim(RefDim.RelLeft, _bounds.Left);
				if (!info.IsAutoTop && p != null) newInfo.SetDim(RefDim.RelTop, _bounds.Top);
			}

			bool ff = false;
			// A derived fragment may adjust the new info and set ff, which forces re-resolving for
			// every child below.
			InternalPrepareForReresolving(newInfo, info, p, ref ff);
			if (HasChildren)
			{
				forceReresolving |= ff;
				if (p == null || p.ChildrenSplitParams == null)
				{
					// Each child receives its own split parameters when the parent has a map, or
					// null when that child did not split.
					foreach (RenderFragment rfc in _children)
						rfc.PrepareForReresolving(list, null, forceReresolving, splitVert);
				}
				else
				{
					foreach (RenderFragment rfc in _children)
					{
						SplitParams pp;
						if (!p.ChildrenSplitParams.TryGetValue(rfc, out pp))
							pp = null;
						rfc.PrepareForReresolving(list, pp, forceReresolving, splitVert);
					}
				}
			}
		}

		internal void RestoreAfterReresolving(Hashtable saveList)
		{
			// When the re-resolved info has both coordinates of a corner pair, they are copied
			// into the saved info. The saved info is then reinstated and its entry removed, and
			// children follow recursively. A missing entry yields null, which is installed as it
			// is.
			FragmentResolvedInfo info = (FragmentResolvedInfo)saveList[RenderObject];
			saveList.Remove(RenderObject);
			if (RenderObject.ResolvedInfoInt != null)
			{
				FragmentResolvedInfo newInfo = RenderObject.ResolvedInfoInt;
				PageAreaBase pa;
				double x, y;
				if (newInfo.HasDim(RefDim.Right) && newInfo.HasDim(RefDim.Bottom))
				{
					newInfo.GetRightBottom(out pa, out x, out y);
					if (info != null)
						info.SetRightBottom(pa, x, y);
				}
				if (newInfo.HasDim(RefDim.Left) && newInfo.HasDim(RefDim.Top))
				{
					newInfo.GetLeftTop(out pa, out x, out y);
					if (info != null)
						info.SetLeftTop(pa, x, y);
				}
			}
			RenderObject.ResolvedInfoInt = info;
			if (HasChildren)
			{
				foreach (RenderFragment rfc in _children)
					rfc.RestoreAfterReresolving(saveList);
			}
		}
		#endregion

		/// <summary>
		/// Tests ancestry by walking rfc's parent chain. It returns false for rfc itself and
		/// whenever this fragment has no children.
		/// </summary>
		internal bool IsParentFor(RenderFragment rfc)
		{
			if (!HasChildren)
				return false;
			while (rfc.Parent != null)
			{
				if (this == rfc.Parent)
					return true;
				rfc = rfc.Parent;
			}
			return false;
		}

		#region Layouting

		internal void ClearTemporaryInfo()
		{
			if (HasChildren)
			{
				foreach (RenderFragment rfc in _children)
					rfc.ClearTemporaryInfo();
			}
		}

		internal void PrepareLayout(double boundsLeft, double boundsTop)
		{
			// Copies the resolved size, offsets and radii into the fields, and places each child
			// at its resolved RelLeft and RelTop. It must run after resolution, because everything
			// is read from ResolvedInfo.
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			_bounds.X = boundsLeft;
			_bounds.Y = boundsTop;
			_bounds.Width = info.Width;
			_bounds.Height = info.Height;
			_spacing = new OffsetsD(info.GetDim(RefDim.SpacingLeft), info.GetDim(RefDim.SpacingTop), info.GetDim(RefDim.SpacingRight), info.GetDim(RefDim.SpacingBottom));
			_borders = new OffsetsD(info.GetDim(RefDim.BorderLeft), info.GetDim(RefDim.BorderTop), info.GetDim(RefDim.BorderRight), info.GetDim(RefDim.BorderBottom));
			_padding = new OffsetsD(info.GetDim(RefDim.PaddingLeft), info.GetDim(RefDim.PaddingTop), info.GetDim(RefDim.PaddingRight), info.GetDim(RefDim.PaddingBottom));
			_borderRadiusX = info.GetDim(RefDim.RadiusX);
			_borderRadiusY = info.GetDim(RefDim.RadiusY);
			if (HasChildren)
			{
				foreach (RenderFragment rfc in _children)
				{
					FragmentResolvedInfo ii = rfc.RenderObject.ResolvedInfo;
					rfc.PrepareLayout(ii.RelLeft, ii.RelTop);
				}
			}
		}

		internal void GetChildAutoPos(RenderFragment rfc, ref double x, ref double y)
		{
			// Gives the next auto position for rfc from this fragment's cursor. Inline
			// left-to-right stacking wraps first when the child would pass the width less the
			// right offset: X returns to 0 and Y moves down by the tallest item in the row.
			// Example: cursor X 80, child width 30, width 100, right offset 0; 110 exceeds 100, so
			// the child starts a new row.
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			if (RenderObject.Stacking == StackingRulesEnum.InlineLeftToRight &&
				info.HasDim(RefDim.Width) && Document.FC.G(info.CurPoint.X + rfc.RenderObject.ResolvedInfo.Width, info.Width - info.RightOffset))
			{
				info.CurPoint.X = 0;
				info.CurPoint.Y += info.MaxHeight;
				info.MaxHeight = 0;
			}
			x = info.CurPoint.X;
			y = info.CurPoint.Y;
			// Block stacking then aligns the child across the flow, once this fragment's own size
			// is known. Top-to-bottom aligns it horizontally within ChildWidth, and left-to-right
			// aligns it vertically within ChildHeight.
			switch (RenderObject.Stacking)
			{
				case StackingRulesEnum.None:
				case StackingRulesEnum.BlockTopToBottom:
					CalcLength(RefDim.Width);
					rfc.DoFlowAlignment(ref x, rfc.RenderObject.ResolvedInfo.Width, info.ChildWidth);
					break;
				case StackingRulesEnum.BlockLeftToRight:
					CalcLength(RefDim.Height);
					rfc.DoFlowAlignment(ref y, rfc.RenderObject.ResolvedInfo.Height, info.ChildHeight);
					break;
			}
		}

		internal void ResolveOffset(RefDim dim, int stylePropIndex)
		{
			// Offsets come from style properties by index; a missing value is stored as 0 with no
			// page area.
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			if (info.HasDim(dim))
				return;
			LengthAbs length = (LengthAbs)RenderObject.Style.GetPropValue(stylePropIndex, this);
			if (length == null)
			{
				info.SetDim(dim, null, 0);
				return;
			}
			ResolveLengthAbs(dim, length);
		}

		internal void ResolveBorder(RefDim dim, int stylePropIndex)
		{
			if (RenderObject.ResolvedInfo.HasDim(dim))
				return;
			LineDef line = (LineDef)RenderObject.Style.GetPropValue(stylePropIndex, this);
			// A border's width comes from its LineDef; with no line the predefined empty length is
			// used.
			LengthAbs length = line == null ? LengthAbs.Predefined.Empty : (LengthAbs)line.Width.AsUnit;
			ResolveLengthAbs(dim, length);
		}

		internal void ResolveRound(RefDim dim, int stylePropIndex)
		{
			if (RenderObject.ResolvedInfo.HasDim(dim))
				return;
			LengthAbs length = (LengthAbs)RenderObject.Style.GetPropValue(stylePropIndex, this);
			if (length == null)
				length = LengthAbs.Predefined.Empty;
			ResolveLengthAbs(dim, length);
		}

		internal void ResolveOffsets()
		{
			// Resolves spacing (style properties 0 to 3), padding (8 to 11), then radii (66, 67)
			// and borders (4 to 7). When every bit of 0xC0F000 is set in info.Flags, the radii and
			// borders are skipped. Radii survive only when both are non-zero; otherwise both
			// become 0.
			ResolveOffset(RefDim.SpacingLeft, 0);
			ResolveOffset(RefDim.SpacingTop, 1);
			ResolveOffset(RefDim.SpacingRight, 2);
			ResolveOffset(RefDim.SpacingBottom, 3);
			ResolveOffset(RefDim.PaddingLeft, 8);
			ResolveOffset(RefDim.PaddingTop, 9);
			ResolveOffset(RefDim.PaddingRight, 10);
			ResolveOffset(RefDim.PaddingBottom, 11);

			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			if ((info.Flags & 0xC0F000L) == 0xC0F000L)
				return;

			ResolveRound(RefDim.RadiusX, 66);
			ResolveRound(RefDim.RadiusY, 67);
			bool round = !FC.EQ(info.GetDim(RefDim.RadiusX), 0) && !FC.EQ(info.GetDim(RefDim.RadiusY), 0);
			if (!round)
			{
				info.SetDim(RefDim.RadiusX, 0);
				info.SetDim(RefDim.RadiusY, 0);
			}
			ResolveBorder(RefDim.BorderTop, 5);
			ResolveBorder(RefDim.BorderLeft, 4);
			ResolveBorder(RefDim.BorderRight, 6);
			ResolveBorder(RefDim.BorderBottom, 7);
			// With rounded corners each radius is raised to at least the widest border. Example:
			// borders 1, 3, 1, 1 and radii 2 and 5 give maxBorder 3, so the radii become 3 and 5.
			if (round)
			{
				// Round borders use the widest border for all sides and as a minimal radius.
				double maxBorder = Math.Max(Math.Max(Math.Max(info.GetDim(RefDim.BorderTop), info.GetDim(RefDim.BorderRight)), info.GetDim(RefDim.BorderBottom)), info.GetDim(RefDim.BorderLeft));
				if (!info.HasDim(RefDim.BorderLeft))
					info.SetDim(RefDim.BorderLeft, maxBorder);
				if (!info.HasDim(RefDim.BorderRight))
					info.SetDim(RefDim.BorderRight, maxBorder);
				if (!info.HasDim(RefDim.BorderBottom))
					info.SetDim(RefDim.BorderBottom, maxBorder);
				if (FC.G(maxBorder, info.GetDim(RefDim.RadiusX)))
					info.SetDim(RefDim.RadiusX, maxBorder);
				if (FC.G(maxBorder, info.GetDim(RefDim.RadiusY)))
					info.SetDim(RefDim.RadiusY, maxBorder);
			}
		}

		private PageActions GetSplit(SplitCollection splits, RenderFragment owner, // fragment used to find split
			double position, RefDim coordDim, RefDim spacingDim, RefDim borderDim, RefDim paddingDim)
		{
			// Finds or creates the split at a position in owner's content. The position is moved
			// into the top parent's content coordinates: first owner's leading offset is added,
			// then for each level the fragment's relative coordinate and its parent's leading
			// offset. An existing split there is reused; otherwise a new one is inserted at the
			// index the search returned. The split's page actions are returned for the caller to
			// extend.
			RenderFragment fragment = owner;
			double pos = position + fragment.RenderObject.ResolvedInfo.GetOffset(spacingDim, borderDim, paddingDim);
			while (fragment.Parent != null)
			{
				pos += fragment.RenderObject.ResolvedInfo.GetDim(coordDim);
				fragment = fragment.Parent;
				pos += fragment.RenderObject.ResolvedInfo.GetOffset(spacingDim, borderDim, paddingDim);
			}

			Split split;
			int i;
			if (splits.FindSplitByPositionInTopParent(FC, pos, out i))
				split = splits[i];
			else
			{
				split = new Split(owner, position, pos);
				splits.Insert(i, split);
			}
			return split.PageActions;
		}

		private PageActions GetSplitPositionUp(
			ref RenderFragment owner, ref double position, RefDim coordDim)
		{
			// At or before owner's start, a break belongs before it, so the position climbs using
			// owner's relative coordinate until it lies inside some ancestor. At the top parent,
			// still at its start, PageActionsBefore is returned and the break happens at page
			// level. Null means a split inside the final owner at the final position.
			if (FC.LEQ(position, 0))
			{
				if (owner.Parent == null)
					return owner.RenderObject.ResolvedInfo.PageActionsBefore;

				do
				{
					position = owner.RenderObject.ResolvedInfo.GetDim(coordDim);
					owner = owner.Parent;
				}
				while (owner.Parent != null && FC.LEQ(position, 0));
				if (owner.Parent == null && FC.LEQ(position, 0))
					return owner.RenderObject.ResolvedInfo.PageActionsBefore;
			}
			return null;
		}

		private PageActions GetSplitPositionDown(
			ref RenderFragment owner, ref double position, RefDim coordDim, RefDim widthDim)
		{
			// Mirror for the far end: at or past the child extent the position climbs using the
			// far relative coordinate. Past the top parent's end, the break goes to
			// PageActionsAfter.
			if (FC.GEQ(position, owner.RenderObject.ResolvedInfo.GetDim(widthDim)))
			{
				if (owner.Parent == null)
					return owner.RenderObject.ResolvedInfo.PageActionsAfter;

				do
				{
					position = owner.RenderObject.ResolvedInfo.GetDim(coordDim);
					owner = owner.Parent;
				}
				while (owner.Parent != null && FC.GEQ(position, owner.RenderObject.ResolvedInfo.GetDim(widthDim)));
				if (owner.Parent == null && FC.GEQ(position, owner.RenderObject.ResolvedInfo.GetDim(widthDim)))
					return owner.RenderObject.ResolvedInfo.PageActionsAfter; // return actions
			}
			return null;
		}

		private void AddSplitVert(SplitCollection splits, RenderFragment owner, // fragment used to find split
		double position, PageActionBase pageAction, bool goUp)
		{
			// CheckSplit lets a derived fragment adjust a vertical position first; the horizontal
			// path has no such hook.
			owner.CheckSplit(ref position, true);
			PageActions pas;
			if (goUp)
				pas = GetSplitPositionUp(ref owner, ref position, RefDim.RelTop);
			else
				pas = GetSplitPositionDown(ref owner, ref position, RefDim.RelBottom, RefDim.ChildBottom);
			if (pas != null)
			{
				// Split on page area level.
				// Check if restore page layout with using text wrap position.
				PageActionRestorePageLayoutAndNewPage prplanpa = pageAction as PageActionRestorePageLayoutAndNewPage;
				// For a page-level break after the last body child, restore-and-new-page becomes a
				// plain restore, so no new page follows the document's last object.
				if (prplanpa != null && ReferenceEquals(owner.RenderObject, owner.Document.Body.Children[owner.Document.Body.Children.Count - 1]))
					pageAction = new PageActionRestorePageLayout(prplanpa.PageLayoutKey);
			}
			else
				pas = GetSplit(splits, owner, position, RefDim.RelTop, RefDim.SpacingTop, RefDim.BorderTop, RefDim.PaddingTop);

			// A break before an object goes to the front of the action list, and a break after it
			// is appended.
			if (goUp)
				pas.Insert(0, pageAction);
			else
				pas.Add(pageAction);
		}

		private void AddSplitHorz(SplitCollection splits, RenderFragment owner, // fragment used to find split
			double position, PageActionBase pageAction, bool goUp)
		{
			PageActions pas;
			if (goUp)
				pas = GetSplitPositionUp(ref owner, ref position, RefDim.RelLeft);
			else
				pas = GetSplitPositionDown(ref owner, ref position, RefDim.RelRight, RefDim.ChildRight);
			if (pas != null)
			{
				// Split on page area level.
				// Check if restore page layout with using text wrap position.
				PageActionRestorePageLayoutAndNewPage prplanpa = pageAction as PageActionRestorePageLayoutAndNewPage;
				if (prplanpa != null && ReferenceEquals(owner.RenderObject, owner.Document.Body.Children[owner.Document.Body.Children.Count - 1]))
					pageAction = new PageActionRestorePageLayout(prplanpa.PageLayoutKey);
			}
			else
				pas = GetSplit(splits, owner, position, RefDim.RelLeft, RefDim.SpacingLeft, RefDim.BorderLeft, RefDim.PaddingLeft);

			if (goUp)
				pas.Insert(0, pageAction);
			else
				pas.Add(pageAction);
		}

		private void AddInternalSplitsHorz(SplitCollection splits, RenderFragment owner, System.Collections.Generic.List<double> internalSplits)
		{
			for (int i = 0; i < internalSplits.Count; i++)
			{
				// Internal break positions become horizontal new-page actions here and new-column
				// actions in the vertical case. A position below the fragment's size is looked up
				// upward (before it at 0, otherwise inside); one at or past the end is looked up
				// downward.
				AddSplitHorz(splits, owner, internalSplits[i], new PageActionNewPage(PageDirectionEnum.Horizontal, null), FC.L(internalSplits[i], owner.RenderObject.ResolvedInfo.Width));
			}
		}

		private void AddInternalSplitsVert(SplitCollection splits, RenderFragment owner, System.Collections.Generic.List<double> internalSplits)
		{
			for (int i = 0; i < internalSplits.Count; i++)
			{
				AddSplitVert(splits, owner, internalSplits[i], new PageActionNewColumn(), FC.L(internalSplits[i], owner.RenderObject.ResolvedInfo.Height));
			}
		}

		private void DeleteDuplicates(System.Collections.Generic.List<double> list)
		{
			// Removes only adjacent equal values, so duplicates collapse fully when the list is
			// sorted. Example: 0, 0, 50, 50, 80 becomes 0, 50, 80.
			int i = 0;
			while (i < list.Count - 1)
			{
				if (FC.EQ(list[i], list[i + 1]))
					list.RemoveAt(i);
				else
					i++;
			}
		}

		private void ResolveInternalSplits(SplitCollection vertSplits, SplitCollection horzSplits)
		{
			// Collects break positions depth-first. Children first register theirs along with
			// their layout-change breaks, then this fragment's own content splits are added. A
			// break at 0 in both directions keeps only the vertical one.
			if (HasChildren)
			{
				foreach (RenderFragment child in Children)
					child.ResolveChildrenSplits(vertSplits, horzSplits);
			}

			System.Collections.Generic.List<double> vertSplitList = new System.Collections.Generic.List<double>();
			GetVertSplits(vertSplitList);

			System.Collections.Generic.List<double> horzSplitList = new System.Collections.Generic.List<double>();
			GetHorzSplits(horzSplitList);

			DeleteDuplicates(vertSplitList);
			DeleteDuplicates(horzSplitList);
			if (vertSplitList.Count > 0 && horzSplitList.Count > 0 && FC.EQ(vertSplitList[0], 0) && FC.EQ(horzSplitList[0], 0))
				horzSplitList.RemoveAt(0);

			AddInternalSplitsVert(vertSplits, this, vertSplitList);
			AddInternalSplitsHorz(horzSplits, this, horzSplitList);
		}

		private void ResolveChildrenSplits(SplitCollection vertsplits, SplitCollection horzSplits)
		{
			// Turns a child's layout changes into splits in its parent; only child fragments reach
			// this method through ResolveInternalSplits, so Parent is set. Breaks before the
			// object are added only for its first fragment, or when FirstFragment is null. A new
			// page in the stacking direction becomes a vertical split, otherwise a horizontal one.
			// A nested new page saves the layout before the object and restores it after.
			ResolveInternalSplits(vertsplits, horzSplits);

			LayoutChangeNewPage npl = RenderObject.LayoutChangeBefore as LayoutChangeNewPage;
			if (RenderObject.FirstFragment == null || RenderObject.FirstFragment == this)
			{
				if (npl != null)
				{
					if (LayoutChangeNewPage.IsVerticalPage(npl.Direction, Parent.RenderObject.Stacking))
					{
						if (npl.Nested)
						{
							AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelTop, new PageActionSaveAndNewPage(PageDirectionEnum.Vertical, npl.PageLayout, RenderObject), true);
							AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelBottom, new PageActionRestorePageLayoutAndNewPage(RenderObject, PageDirectionEnum.Vertical), false);
						}
						else
						{
							AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelTop, new PageActionNewPage(PageDirectionEnum.Vertical, npl.PageLayout), true);
						}
					}
					else
					{
						if (npl.Nested)
						{
							AddSplitHorz(horzSplits, Parent, RenderObject.ResolvedInfo.RelLeft, new PageActionSaveAndNewPage(PageDirectionEnum.Horizontal, npl.PageLayout, RenderObject), true);
							AddSplitHorz(horzSplits, Parent, RenderObject.ResolvedInfo.RelRight, new PageActionRestorePageLayoutAndNewPage(RenderObject, PageDirectionEnum.Horizontal), false);
						}
						else
						{
							AddSplitHorz(horzSplits, Parent, RenderObject.ResolvedInfo.RelLeft, new PageActionNewPage(PageDirectionEnum.Horizontal, npl.PageLayout), true);
						}
					}
				}
				else if (RenderObject.LayoutChangeBefore is LayoutChangeNewColumn)
				{
					AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelTop, new PageActionNewColumn(), true);
				}
			}
			npl = RenderObject.LayoutChangeAfter as LayoutChangeNewPage;
			if (npl != null)
			{
				if (LayoutChangeNewPage.IsVerticalPage(npl.Direction, Parent.RenderObject.Stacking))
				{
					if (npl.Nested)
					{
						AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelBottom, new PageActionNewPage(PageDirectionEnum.Vertical, npl.PageLayout), false);
					}
					else
					{
						AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelBottom, new PageActionNewPage(PageDirectionEnum.Vertical, npl.PageLayout), false);
					}
				}
				else
				{
					if (npl.Nested)
					{
						AddSplitHorz(horzSplits, Parent, RenderObject.ResolvedInfo.RelRight, new PageActionNewPage(PageDirectionEnum.Horizontal, npl.PageLayout), false);
					}
					else
					{
						AddSplitHorz(horzSplits, Parent, RenderObject.ResolvedInfo.RelRight, new PageActionNewPage(PageDirectionEnum.Horizontal, npl.PageLayout), false);
					}
				}
			}
			else if (RenderObject.LayoutChangeAfter is LayoutChangeNewColumn)
			{
				AddSplitVert(vertsplits, Parent, RenderObject.ResolvedInfo.RelBottom, new PageActionNewColumn(), false);
			}
		}

		private void ResolveSplits()
		{
			// Top-level split resolution. Fresh action lists and split collections are built,
			// internal splits gathered, and the object's own layout changes turned into page
			// actions before and after it. A nested new page saves the layout first and restores
			// it afterwards, with a new page unless the object is the body's last. Empty lists and
			// collections are stored as null, so readers check for null.
			RenderObject.ResolvedInfo.PageActionsBefore = new PageActions();
			RenderObject.ResolvedInfo.PageActionsAfter = new PageActions();
			RenderObject.ResolvedInfo.VertSplits = new SplitCollection();
			RenderObject.ResolvedInfo.HorzSplits = new SplitCollection();
			ResolveInternalSplits(RenderObject.ResolvedInfo.VertSplits, RenderObject.ResolvedInfo.HorzSplits);
			LayoutChangeNewPage npl = RenderObject.LayoutChangeBefore as LayoutChangeNewPage;
			if (npl != null)
			{
				PageDirectionEnum dir = LayoutChangeNewPage.IsVerticalPage(npl.Direction, Document.Stacking) ? PageDirectionEnum.Vertical : PageDirectionEnum.Horizontal;
				if (npl.Nested)
				{
					RenderObject.ResolvedInfo.PageActionsBefore.Add(new PageActionSaveAndNewPage(dir, npl.PageLayout, RenderObject));
					if (ReferenceEquals(Document.Body.Children[Document.Body.Children.Count - 1], RenderObject))
						RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionRestorePageLayout(RenderObject));
					else
						RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionRestorePageLayoutAndNewPage(RenderObject, dir));
				}
				else
				{
					RenderObject.ResolvedInfo.PageActionsBefore.Add(new PageActionNewPage(dir, npl.PageLayout));
				}
			}
			else if (RenderObject.LayoutChangeBefore is LayoutChangeNewColumn)
			{
				RenderObject.ResolvedInfo.PageActionsBefore.Add(new PageActionNewColumn());
			}
			else if (RenderObject.LayoutChangeBefore is LayoutChangeNewLine)
			{
				RenderObject.ResolvedInfo.PageActionsBefore.Add(new PageActionNewLine());
			}
			else if (RenderObject.LayoutChangeBefore is LayoutChangeNoBreak)
			{
				RenderObject.ResolvedInfo.PageActionsBefore.Add(new PageActionChangePageLayout(((LayoutChangeNoBreak)RenderObject.LayoutChangeBefore).PageLayout));
			}

			npl = RenderObject.LayoutChangeAfter as LayoutChangeNewPage;
			if (npl != null)
			{
				PageDirectionEnum dir = LayoutChangeNewPage.IsVerticalPage(npl.Direction, Document.Stacking) ? PageDirectionEnum.Vertical : PageDirectionEnum.Horizontal;
				if (npl.Nested)
				{
					RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionNewPage(dir, npl.PageLayout));
				}
				else
				{
					RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionNewPage(dir, npl.PageLayout));
				}
			}
			else if (RenderObject.LayoutChangeAfter is LayoutChangeNewColumn)
			{
				RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionNewColumn());
			}
			else if (RenderObject.LayoutChangeAfter is LayoutChangeNewLine)
			{
				RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionNewLine());
			}
			else if (RenderObject.LayoutChangeAfter is LayoutChangeNoBreak)
			{
				RenderObject.ResolvedInfo.PageActionsAfter.Add(new PageActionChangePageLayout(((LayoutChangeNoBreak)RenderObject.LayoutChangeAfter).PageLayout));
			}
			if (RenderObject.ResolvedInfo.PageActionsBefore.Count <= 0) RenderObject.ResolvedInfo.PageActionsBefore = null;
			if (RenderObject.ResolvedInfo.PageActionsAfter.Count <= 0) RenderObject.ResolvedInfo.PageActionsAfter = null;
			if (RenderObject.ResolvedInfo.VertSplits.Count <= 0) RenderObject.ResolvedInfo.VertSplits = null;
			if (RenderObject.ResolvedInfo.HorzSplits.Count <= 0) RenderObject.ResolvedInfo.HorzSplits = null;
		}
		#region Resolving functions
		internal void ResolveLayout()
		{
			// Lays out the subtree, then positions it. A child gets its relative position and is
			// accepted into the parent's flow, while a top-level fragment resolves its page
			// actions and splits instead.
			ResolveChildrenLayout();
			if (Parent != null)
			{
				ResolveLength(RefDim.RelLeft, RenderObject.X.AsUnit);
				ResolveLength(RefDim.RelTop, RenderObject.Y.AsUnit);
				Parent.AcceptFragment(this);
			}
			else
				ResolveSplits();
		}

		internal void Resolve()
		{
			// Full resolution: after ResolveLayout, a top-level fragment also resolves its
			// absolute Left and Top; children stop after layout.
			ResolveLayout();
			if (Parent != null)
				return;
			ResolveLength(RefDim.Left, RenderObject.X.AsUnit);
			ResolveLength(RefDim.Top, RenderObject.Y.AsUnit);

			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			// With this option, absolute coordinates are shifted by the page area's origin. For
			// example, X 10 in a page area whose left is 72 becomes 82.
			if (Document.CompatibilityOptions.TopLevelPositionRelativeToPageMargins)
			{
				if (RenderObject.X.IsAbs)
				{
					info.SetDim(RefDim.Left, info.LeftTopPageArea, info.Left + info.LeftTopPageArea.Bounds.Left);
				}
				if (RenderObject.Y.IsAbs)
				{
					info.SetDim(RefDim.Top, info.LeftTopPageArea, info.Top + info.LeftTopPageArea.Bounds.Top);
				}
			}

			// No need to do a page change for fragments that are already resolved
			// (which means it's been positioned already, so they're simply being resized)
			if (PageArea == null || Page.Fragments.IndexOf(this) == -1)
			{
				// Accept fragment to page (page break processing).
				var ii = RenderObject.ResolvedInfo;
				// For an absolutely placed body object with pending before-actions, those actions
				// run here, since auto-placed ones ran in ResolveLengthAuto. The left-top is then
				// moved to the matching column, body or page of the page produced, keeping the
				// coordinates.
				if (!ii.IsAutoPos && RenderObject.DocumentPart is DocumentBody && RenderObject.ResolvedInfo.PageActionsBefore != null && RenderObject.ResolvedInfo.PageActionsBefore.Count > 0)
				{
					PageAreaBase pab;
					PageAreaBase pa = ii.LeftTopPageArea;
					bool pbChanged;
					DocumentPart.DoPageActions(RenderObject.ResolvedInfo.PageActionsBefore, pa, out pab, out pbChanged);
					C1Page page = pab.Page;
					PageColumn pc = pa as PageColumn;
					if (pc != null && pc.Index < page.ResolvedPage.Body.ColumnCount)
						ii.SetLeftTop(page.ResolvedPage.Body[pc.Index], ii.Left, ii.Top);
					else if (pa is PageAreaBody)
						ii.SetLeftTop(page.ResolvedPage.Body, ii.Left, ii.Top);
					else
						ii.SetLeftTop(page.ResolvedPage, ii.Left, ii.Top);
				}
				// Hands the fragment to its document part for placement on a page.
				DocumentPart.AcceptFragment(this);
			}
		}

		internal void DoLayoutChange(LayoutChangeBase layoutChange, RenderFragment rfChild)
		{
			// Only a new-line change acts here: the cursor returns to X 0 and moves down by the
			// row's tallest item, which starts a new row.
			if (layoutChange is LayoutChangeNewLine)
			{
				FragmentResolvedInfo info = RenderObject.ResolvedInfo;
				info.CurPoint.X = 0;
				info.CurPoint.Y += info.MaxHeight;
				info.MaxHeight = 0;
			}
		}

		internal void AcceptFragment(RenderFragment rf) // Accept auto (inline and block) fragments only
		{
			// Moves the flow cursor past an auto-placed child; absolutely placed children are
			// ignored. Inline and block left-to-right stacking advance X by the child's width,
			// top-to-bottom advances Y by its height, and MaxHeight tracks the tallest child for
			// row wrapping. Any layout change after the child is then applied.
			if (!rf.RenderObject.ResolvedInfo.IsAutoPos) return;
			FragmentResolvedInfo info = RenderObject.ResolvedInfo;
			FragmentResolvedInfo rinfo = rf.RenderObject.ResolvedInfo;
			if (info.MaxHeight < rinfo.Height)
				info.MaxHeight = rinfo.Height;
			switch (RenderObject.Stacking)
			{
				case StackingRulesEnum.InlineLeftToRight:
					info.CurPoint.X += rinfo.Width;
					break;
				case StackingRulesEnum.BlockLeftToRight:
					info.CurPoint.X += rinfo.Width;
					break;
				case StackingRulesEnum.BlockTopToBottom:
					info.CurPoint.Y += rinfo.Height;
					break;
			}
			DoLayoutChange(rf.RenderObject.LayoutChangeAfter, rf);
		}
		#endregion

		internal bool FindSplitPos(bool splitVert, SplitPos pos, SplitContext splitContext, out SplitParams p)
		{
			// Entry for finding a split on one axis. For a hard break owned by a descendant, the
			// break position (the owner's split position plus its leading inset) is carried
			// upward. Each level below this fragment finds its own split, and the position moves
			// by the difference between the found size and the request. It is then mapped into the
			// parent's coordinates, and SpaceForHardBreak is reduced. Any level failing aborts.
			p = null;
			// Find and set split position
			if (pos.HardBreak && splitContext.CurSplit != null && !ReferenceEquals(splitContext.CurSplit.Owner, this))
			{
				RenderFragment owner = splitContext.CurSplit.Owner;
				if (splitVert)
					pos.Pos = splitContext.CurSplit.Position + splitContext.CurSplit.Owner.InnerTop;
				else
					pos.Pos = splitContext.CurSplit.Position + splitContext.CurSplit.Owner.InnerLeft;
				while (!ReferenceEquals(owner.RenderObject, RenderObject))
				{
					SplitParams pp = owner.InitializeSplitParams(splitVert, pos, splitContext);
					pp.TopParentHardBreak = pos.HardBreak;
					if (!owner.FindSplitPos(pp))
						return false;
					double d = pp.NewFragmentSize - pos.Pos;
					pos.Pos += d;
					if (splitVert)
						pos.Pos += owner.Bounds.Top;
					else
						pos.Pos += owner.Bounds.Left;
					pos.SpaceForHardBreak -= d;
					owner = owner.Parent;
					if (splitVert)
						pos.Pos += owner.InnerTop;
					else
						pos.Pos += owner.InnerLeft;
				}
			}
			p = InitializeSplitParams(splitVert, pos, splitContext);
			p.TopParentHardBreak = pos.HardBreak;
			return FindSplitPos(p);
		}
		#region Find split position
		private void AddAllChildrenWithSplitNewPage(int startIndex, SplitParams p)
		{
			// Registers for new-page splitting each later child that crosses the split position,
			// has SplitNewPage behaviour, and, if it is a table cell, uses the Split cell
			// behaviour.
			for (int i = startIndex; i < Children.Count; i++)
			{
				RenderFragment rfc = Children[i];
				if (p.SplitVert)
				{
					if (rfc.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitNewPage &&
						(rfc.RenderObject.TableCellInt == null || rfc.RenderObject.TableCellInt.VertSplitBehavior == CellSplitBehaviorEnum.Split) &&
						!Document.FC.GEQ(rfc._bounds.Top, p.ContentRealSplitPos) &&
						!Document.FC.LEQ(rfc._bounds.Bottom, p.ContentRealSplitPos))
					{
						p.SplitContext.AddAsSplitNewPage(rfc.RenderObject);
					}
				}
				else if (rfc.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitNewPage &&
					(rfc.RenderObject.TableCellInt == null || rfc.RenderObject.TableCellInt.HorzSplitBehavior == CellSplitBehaviorEnum.Split) &&
					!(Document.FC.GEQ(rfc._bounds.Left, p.ContentRealSplitPos) || Document.FC.LEQ(rfc._bounds.Right, p.ContentRealSplitPos)))
				{
					p.SplitContext.AddAsSplitNewPage(rfc.RenderObject);
				}
			}
		}

		/// <summary>
		/// Find split position with specified size.
		/// </summary>
		/// <param name="p">Parameters for spliting in in out format</param>
		/// <returns></returns>
		internal bool FindSplitPos(SplitParams p)
		{
			// Split search for one fragment. Under a top-parent hard break the object is simply
			// marked processed. Otherwise SplitIfLarge and SplitNewPage objects are registered in
			// the context and refused with false until the context has them as processed.
			if (p.TopParentHardBreak)
				p.SplitContext.AddAsProcessed(RenderObject);
			else
			{
				SplitBehaviorEnum behavior = p.SplitVert ? RenderObject.SplitVertBehavior : RenderObject.SplitHorzBehavior;
				if (behavior == SplitBehaviorEnum.SplitIfLarge && !p.SplitContext.IsProcessed(RenderObject))
				{
					p.SplitContext.AddAsSplitIfLarge(RenderObject);
					return false;
				}
				if (behavior == SplitBehaviorEnum.SplitNewPage && !p.SplitContext.IsProcessed(RenderObject))
				{
					p.SplitContext.AddAsSplitNewPage(RenderObject);
					return false;
				}
			}
			double nAdd;
			// The starting size is the requested position; nAdd is what lies outside the content
			// on the leading piece. With a borders split mode the piece needs room for its leading
			// inset plus the closing padding and border, and a hard break also needs that closing
			// space within SpaceForHardBreak. Without one, a size reaching into the trailing inset
			// is pulled back by one MinResolvedUnit, which a hard break cannot accept.
			p.NewFragmentSize = p.SplitPos.Pos;
			if (p.BordersSplitMode != BordersSplitMode.None)
			{
				if (Document.FC.LEQ(p.NewFragmentSize, p.InnerMin + p.PaddingMax + p.BorderMax))
					return false;
				if (p.SplitPos.HardBreak)
				{
					if (Document.FC.G(p.PaddingMax + p.BorderMax, p.SplitPos.SpaceForHardBreak))
						return false;
					nAdd = p.InnerMin;
				}
				else
				{
					nAdd = p.InnerMin + p.PaddingMax + p.BorderMax;
				}
			}
			else
			{
				if (Document.FC.LEQ(p.NewFragmentSize, p.InnerMin))
					return false;
				if (Document.FC.GEQ(p.NewFragmentSize, p.SplitDimensionSize - p.InnerMax))
				{
					if (p.SplitPos.HardBreak)
						return false;
					p.NewFragmentSize = p.SplitDimensionSize - p.InnerMax - Document.MinResolvedUnit;
				}
				nAdd = p.InnerMin;
			}
			// Example without a borders split mode: position 100 and InnerMin 10 give nAdd 10 and
			// ContentRealSplitPos 90, and the final NewFragmentSize is 90 + 10 +
			// ReprintFooterSize.
			p.ContentRealSplitPos = p.NewFragmentSize - nAdd;
			if (Document.FC.LEQ(p.ContentRealSplitPos, 0))
				return false;
		// Retry point: whenever a child or keep-together rule lowers ContentRealSplitPos, the
		// content check and the child scan run again. A hard break cannot move, so any change of
		// position there fails.
		_01:
			double oldPosition = p.ContentRealSplitPos;
			bool fOK;
			if (p.SplitVert)
				fOK = FindVertSplitPosContent(p);
			else
				fOK = FindHorzSplitPosContent(p);

			if (!fOK)
				return false;

			if (p.SplitPos.HardBreak && !FC.EQ(oldPosition, p.ContentRealSplitPos))
				return false;

			if (HasChildren)
			{
				// Have children - try to split them.
				Dictionary<RenderFragment, SplitParams> dic = new Dictionary<RenderFragment, SplitParams>();
				double maxSplitPos = double.MinValue,
					maxFooterPos = double.MinValue,
					minSplitPos = double.MaxValue;
				// Scans the children. Table cells with Copy or Cut behaviour are skipped here.
				// Children clear of the split matter only for keep-together, while children
				// crossing it must split themselves or push the split back to their start.
				p.AllChildrenSplitInSamePlace = true;
				for (int i = 0; i < Children.Count; ++i)
				{
					// Find child with maximum split position.
					RenderFragment rfChild = Children[i];
					double childStart, childEnd;
					CellSplitBehaviorEnum behavior = CellSplitBehaviorEnum.Split;
					if (p.SplitVert)
					{
						childStart = rfChild._bounds.Top;
						childEnd = rfChild._bounds.Bottom;
						if (rfChild.RenderObject.TableCellInt != null) behavior = rfChild.RenderObject.TableCellInt.VertSplitBehavior;
					}
					else
					{
						childStart = rfChild._bounds.Left;
						childEnd = rfChild._bounds.Right;
						if (rfChild.RenderObject.TableCellInt != null) behavior = rfChild.RenderObject.TableCellInt.HorzSplitBehavior;
					}
					if (behavior == CellSplitBehaviorEnum.Split)
					{
						if (FC.GEQ(childStart, p.ContentRealSplitPos) || FC.LEQ(childEnd, p.ContentRealSplitPos))
						{
							// maxFooterPos records the furthest end of the children before the
							// split, used after the scan so the piece does not end before them.
							if (FC.LEQ(childEnd, p.ContentRealSplitPos))
								maxFooterPos = Math.Max(maxFooterPos, childEnd);
							// Keep-together: when the partner fragment does not overlap this child
							// and the split falls in the gap between them, the split moves to the
							// start of the earlier of the two. Example: a child at 100 to 150 kept
							// with a partner at 160 to 200, split at 155, moves to 100.
							if (rfChild.RenderObject.KeepTogether != null)
							{
								RenderFragment fragKt = Children.FindByObject(rfChild.RenderObject.KeepTogether);
								if (fragKt != null)
								{
									double fragKtStart, fragKtEnd;
									if (p.SplitVert)
									{
										fragKtStart = fragKt._bounds.Top;
										fragKtEnd = fragKt._bounds.Bottom;
									}
									else
									{
										fragKtStart = fragKt._bounds.Left;
										fragKtEnd = fragKt._bounds.Right;
									}
									if (!(FC.G(fragKtEnd, childStart) && FC.L(fragKtStart, childEnd)))
									{
										double newSplitPos;
										if (FC.L(childStart, fragKtStart))
										{
											if (!(FC.GEQ(p.ContentRealSplitPos, childEnd) && FC.LEQ(p.ContentRealSplitPos, fragKtStart)))
												continue;
											newSplitPos = childStart;
										}
										else
										{
											if (!(FC.GEQ(p.ContentRealSplitPos, fragKtEnd) && FC.LEQ(p.ContentRealSplitPos, childStart)))
												continue;
											newSplitPos = fragKtStart;
										}
										if (p.SplitPos.HardBreak)
											return false;
										if (Document.FC.LEQ(newSplitPos, p.ContentSplitOffset))
											return false;
										p.ContentRealSplitPos = newSplitPos + p.ReprintFooterSize;
										goto _01;
									}
								}
							}
						}
						else
						{
							// 1. Position < 0 (child split position in child less then in parent)<=>LEQ.
							// 2. Position > MaxSplitPos (child split position in child more than max split position).
							bool childAlwaysCanSplit;
							// A crossing child splits only when its own behaviour allows it
							// (SplitIfLarge, SplitIfNeeded or SplitNewPage) or the parent says
							// children always can. It is asked at the parent's split position
							// converted into its own coordinates.
							if (p.SplitVert)
								childAlwaysCanSplit = (rfChild.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfLarge ||
									rfChild.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitIfNeeded ||
									rfChild.RenderObject.SplitVertBehavior == SplitBehaviorEnum.SplitNewPage || p.ChildrenAlwaysCanSplit);
							else
								childAlwaysCanSplit = (rfChild.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfLarge ||
									rfChild.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitIfNeeded ||
									rfChild.RenderObject.SplitHorzBehavior == SplitBehaviorEnum.SplitNewPage || p.ChildrenAlwaysCanSplit);
							SplitParams pChild;
							if (childAlwaysCanSplit)
							{
								pChild = rfChild.InitializeSplitParams(p.SplitVert, new SplitPos(p.ContentRealSplitPos - childStart + p.ChildrenSplitPosOffset, false, 0), p.SplitContext);
								pChild.TopParentHardBreak = p.TopParentHardBreak;
								// Comparing the count before and after shows whether the child
								// registered a SplitNewPage object; in that case later crossing
								// siblings with that behaviour are registered as well.
								int countOfSplitNewPage = p.SplitContext.CountOfSplitNewPage();
								childAlwaysCanSplit = rfChild.FindSplitPos(pChild);
								// do lazy split new page
								if (!childAlwaysCanSplit && countOfSplitNewPage != p.SplitContext.CountOfSplitNewPage())
									AddAllChildrenWithSplitNewPage(i + 1, p);
							}
							else
								pChild = null;
							if (childAlwaysCanSplit)
							{
								double childSplitPos = childStart + pChild.NewFragmentSize + p.ChildrenSplitPosOffset;

								// When all children must split at one position, the first result
								// sets minSplitPos, and a later different result restarts the
								// search at the smaller of the two.
								if (p.ChildrenSplitMode == ChildrenSplitModeEnum.AllChildrenShouldSplitAtSamePos)
								{
									if (FC.EQ(minSplitPos, double.MaxValue)) minSplitPos = childSplitPos;
									else
										if (!FC.EQ(minSplitPos, childSplitPos))
									{
										childSplitPos = Math.Min(childSplitPos, minSplitPos);
										if (Document.FC.LEQ(childSplitPos, p.ContentSplitOffset))
											return false;
										p.ContentRealSplitPos = childSplitPos + p.ReprintFooterSize;
										goto _01;
									}
								}
								// AllChildrenSplitInSamePlace stays true only while each split
								// child lands at the same position as the running maximum.
								if (p.AllChildrenSplitInSamePlace && !FC.EQ(maxSplitPos, double.MinValue))
									p.AllChildrenSplitInSamePlace = FC.EQ(maxSplitPos, childSplitPos);
								maxSplitPos = Math.Max(maxSplitPos, childSplitPos);
								dic.Add(rfChild, pChild);
							}
							else
							{
								// A child that cannot split pushes the split back to its start
								// plus the footer reprint. This fails for a hard break, when the
								// child's start is within the content split offset, or when the
								// content check has just moved the position forward past the
								// child's start.
								if (p.SplitPos.HardBreak)
									return false;
								if (Document.FC.LEQ(childStart, p.ContentSplitOffset))
									return false;
								if (FC.L(oldPosition, p.ContentRealSplitPos) && FC.G(p.ContentRealSplitPos, childStart))
									return false;
								p.ContentRealSplitPos = childStart + p.ReprintFooterSize;
								goto _01;
							}
						}
					}
				}
				// After the scan, the split goes to the furthest child split, or to the furthest
				// child end before it if that is later. The content check runs on a clone, and its
				// result is adopted only if the content accepts that exact position.
				if (!p.SplitPos.HardBreak && !FC.EQ(maxSplitPos, double.MinValue))
				{
					if (!FC.EQ(maxFooterPos, double.MinValue) && FC.G(maxFooterPos, maxSplitPos))
					{
						maxSplitPos = maxFooterPos;
						p.AllChildrenSplitInSamePlace = false;
					}
					// All children or some children should split
					// Recalculate split positions for fragment with maximum split position.
					// Maximum split position recalculated with splitting flags false (we don't need to check children).
					SplitParams pNew = p.Clone();
					pNew.ContentRealSplitPos = maxSplitPos + p.ReprintFooterSize;
					bool bTR; // if return true
					if (p.SplitVert)
						bTR = FindVertSplitPosContent(pNew);
					else
						bTR = FindHorzSplitPosContent(pNew);
					// No split this object (because of bottom or right border, padding etc.).
					if (bTR && FC.EQ(maxSplitPos, pNew.ContentRealSplitPos))
						// Success, assign result to it.
						p.AssignFrom(pNew);
				}
				p.ChildrenSplitParams = dic;
			}
			// The leading piece's final size is the content up to the split, plus the leading
			// inset and the footer reprint. A hard break with a borders split mode also adds the
			// closing padding and border.
			p.NewFragmentSize = p.ContentRealSplitPos + nAdd + p.ReprintFooterSize;
			if (p.SplitPos.HardBreak && p.BordersSplitMode != BordersSplitMode.None)
				p.NewFragmentSize += p.PaddingMax + p.BorderMax;
			return true;
		}
		#endregion

		internal RenderFragment Split(SplitParams p)
		{
			// Creates an empty fragment of the same type and moves the leading part into it; the
			// returned fragment comes before this one.
			RenderFragment rf = CreateSame();
			this.Split(rf, p);
			return rf;
		}

		/// <summary>
		/// Hook for adjusting a vertical split position; the base leaves it unchanged.
		/// </summary>
		internal virtual void CheckSplit(ref double position, bool isVert)
		{
		}

		#endregion

		#region Internal properties
		/// <summary>
		/// Internal setter for the parent link, used when children move between fragments; the
		/// child collections are updated separately.
		/// </summary>
		internal RenderFragment ParentInt
		{
			get { return _parent; }
			set { _parent = value; }
		}

		internal IDocumentPart DocumentPart
		{
			get { return _renderObject.DocumentPart; }
		}

		internal OffsetsD DrawInner
		{
			get { return _drawInner; }
			set { _drawInner = value; }
		}

		internal OffsetsD Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		internal OffsetsD Borders
		{
			get { return _borders; }
			set { _borders = value; }
		}

		internal OffsetsD Spacing
		{
			get { return _spacing; }
		}

		internal OffsetsD Inner
		{
			// Inner offsets on every side, each combining spacing, border and padding through
			// Document.GetOffset.
			get { return new OffsetsD(InnerLeft, InnerTop, InnerRight, InnerBottom); }
		}

		internal double InnerLeft
		{
			get
			{
				return Document.GetOffset(_spacing.Left, _borders.Left, _padding.Left);
			}
		}

		internal double InnerTop
		{
			get
			{
				return Document.GetOffset(_spacing.Top, _borders.Top, _padding.Top);
			}
		}

		internal double InnerRight
		{
			get
			{
				return Document.GetOffset(_spacing.Right, _borders.Right, _padding.Right);
			}
		}

		internal double InnerBottom
		{
			get
			{
				return Document.GetOffset(_spacing.Bottom, _borders.Bottom, _padding.Bottom);
			}
		}

		/// <summary>
		/// Bounds minus the inner offsets. DrawInnerWidth and DrawInnerHeight subtract the
		/// draw-inner insets too, which Split can make negative so that a piece's draw area is
		/// larger than its inner box.
		/// </summary>
		internal double InnerWidth
		{
			get
			{
				return _bounds.Width - InnerLeft - InnerRight;
			}
		}

		internal double InnerHeight
		{
			get
			{
				return _bounds.Height - InnerTop - InnerBottom;
			}
		}

		internal double DrawInnerWidth
		{
			get
			{
				return InnerWidth - _drawInner.Left - _drawInner.Right;
			}
		}

		internal double DrawInnerHeight
		{
			get
			{
				return InnerHeight - _drawInner.Top - _drawInner.Bottom;
			}
		}

		/// <summary>
		/// Flag indicates if this fragment has left edge (it means - the edge of parent page area or text wrap).
		/// The edge is used to resolve round corners. The splitting algorithm determines edge flags when split.
		/// </summary>
		internal bool LeftEdge
		{
			get { return GetFlag(c_flgLeftEdge); }
			set { SetFlag(c_flgLeftEdge, value); }
		}

		/// <summary>
		/// Flag indicates if this fragment has top edge (it means - the edge of parent page area or text wrap).
		/// The edge is used to resolve round corners. The splitting algorithm determines edge flags when split.
		/// </summary>
		internal bool TopEdge
		{
			get { return GetFlag(c_flgTopEdge); }
			set { SetFlag(c_flgTopEdge, value); }
		}

		/// <summary>
		/// Flag indicates if this fragment has right edge (it means - the edge of parent page area or text wrap).
		/// The edge is used to resolve round corners. The splitting algorithm determines edge flags when split.
		/// </summary>
		internal bool RightEdge
		{
			get { return GetFlag(c_flgRightEdge); }
			set { SetFlag(c_flgRightEdge, value); }
		}

		/// <summary>
		/// Flag indicates if this fragment has bottom edge (it means - the edge of parent page area or text wrap).
		/// The edge is used to resolve round corners. The splitting algorithm determines edge flags when split.
		/// </summary>
		internal bool BottomEdge
		{
			get { return GetFlag(c_flgBottomEdge); }
			set { SetFlag(c_flgBottomEdge, value); }
		}
		#endregion

		#region Public methods
		public bool IsShadowVisible()
		{
			// Delegates to the style, with this fragment as evaluation context.
			return RenderObject.Style.IsShadowVisible(this);
		}
		/// <summary>
		/// Clone fragment
		/// </summary>
		/// <returns></returns>
		public RenderFragment Clone()
		{
			// A same-type copy of geometry and flags with deep-copied children; parent and page
			// area are shared, not cloned.
			RenderFragment rfNew = CreateSame();
			rfNew.AssignFrom(this);
			return rfNew;
		}

		/// <summary>
		/// Copy dimentions from source fragment
		/// </summary>
		/// <param name="source"></param>
		public virtual void AssignFrom(RenderFragment source)
		{
			// Copies the source's fields by value. The RenderObject is not copied, so the target
			// keeps the one it was constructed with. Children are replaced by clones reparented to
			// this fragment, and a source without children leaves this fragment with none.
			_parent = source._parent;

			// Rectangles.
			_pageArea = source._pageArea;
			_bounds = source._bounds;
			_spacing = source._spacing;
			_borders = source._borders;
			_padding = source._padding;
			_drawInner = source._drawInner;
			_flags = source._flags;
			_borderRadiusY = source._borderRadiusY;
			_borderRadiusX = source._borderRadiusX;

			if (source.HasChildren)
			{
				Children.Clear();
				foreach (RenderFragment rfSource in source.Children)
				{
					RenderFragment rf = rfSource.Clone();
					rf.ParentInt = this;
					Children.Add(rf);
				}
			}
			else _children = null;
		}

		public virtual void ResolvingFinished()
		{
			// Runs the fragment-resolved script with this fragment as context; when the object has
			// no script, its Original's script is used.
			string script = RenderObject.FragmentResolvedScript;
			if (string.IsNullOrEmpty(script)) // try get from original
			{
				if (RenderObject.Original != null)
					script = RenderObject.Original.FragmentResolvedScript;
			}
			if (!string.IsNullOrEmpty(script))
			{
				Document.ScriptEngine.Execute(script, this);
			}
		}
		/// <summary>
		/// Draw shadow.
		/// </summary>
		/// <param name="graphics">The graphics object to draw the border on.</param>
		/// <param name="dp">
		/// Draw parameters container structure.
		/// </param>
		private void DrawShadow(Graphics graphics, DrawParams dp)
		{
			InternalDrawShadow(graphics, dp);
		}

		/// <summary>
		/// Draw new image with default order.
		/// </summary>
		/// <param name="graphics">The graphics object to draw the border on.</param>
		/// <param name="dp">
		/// Draw parameters container structure.
		/// </param>
		private void DrawDefault(Graphics graphics, DrawParams dp)
		{
			// Default order draws borders last, on top of the content. The background is clipped
			// to its clip rectangle and to dp.BorderPath.
			if (dp.BackgroundVisible)
				using (GraphicsUtils.ClipRec clipd = new GraphicsUtils.ClipRec(graphics, dp.BackgroundClip, dp.BorderPath))
					DrawBackground(graphics, dp.BackgroundPx);
			DrawContent(graphics, dp);
			if (!_borders.IsEmpty && dp.BordersVisible)
				using (new GraphicsUtils.ClipRec(graphics, dp.BorderClip))
					DrawBorders(graphics, dp.BordersPx, dp.BordersOffsetsPx, dp.PageDrawParams);
		}

		/// <summary>
		/// Draw new image in RDL order.
		/// </summary>
		/// <param name="graphics">The graphics object to draw the border on.</param>
		/// <param name="dp">
		/// Draw parameters container structure.
		/// </param> 
		private void DrawRdl(Graphics graphics, DrawParams dp)
		{
			// draw background
			if (dp.BackgroundVisible)
				using (new GraphicsUtils.ClipRec(graphics, dp.BackgroundClip, dp.BorderPath))
					DrawBackground(graphics, dp.BackgroundPx);
			// draw border
			if (!_borders.IsEmpty && dp.BordersVisible)
				using (new GraphicsUtils.ClipRec(graphics, dp.BorderClip))
					DrawBorders(graphics, dp.BordersPx, dp.BordersOffsetsPx, dp.PageDrawParams);
			// draw content
			DrawContent(graphics, dp);
		}

		// Calculate bounds in pixels from document units according to dpi and start drawing.
		// parentContentBoundsPx - which has areas that are visible now
		public void Draw(Graphics graphics, Rectangle boundsPx, Rectangle parentContentBoundsPx, bool renderInputControls, bool renderChildren, bool writeMetafileComments)
		{
			// These convenience overloads build PageDrawParams from the flags, or take bounds from
			// Bounds at the graphics DPI, and forward to the full Draw. The form taking only a
			// bool passes an empty parent box, which means no clipping by a parent.
			PageDrawParams pdp = new PageDrawParams();
			pdp.RenderInputControls = renderInputControls;
			pdp.WriteMetafileComments = writeMetafileComments;
			Draw(graphics, boundsPx, parentContentBoundsPx, renderChildren, pdp);
		}

		public void Draw(Graphics graphics, Rectangle parentContentBoundsPx, bool renderInputControls)
		{
			Draw(graphics, Document.FromRU(Bounds, graphics.DpiX, graphics.DpiY, false), parentContentBoundsPx, renderInputControls, true, true);
		}

		public void Draw(Graphics graphics, Rectangle parentContentBoundsPx, bool renderInputControls, bool writeMetafileComments)
		{
			Draw(graphics, Document.FromRU(Bounds, graphics.DpiX, graphics.DpiY, false), parentContentBoundsPx, renderInputControls, true, writeMetafileComments);
		}

		public void Draw(Graphics graphics, bool renderInputControls)
		{
			Draw(graphics, Document.FromRU(Bounds, graphics.DpiX, graphics.DpiY, false), Rectangle.Empty, renderInputControls, true, true);
		}

		public virtual void GetAnchorRect(C1Anchor anchor, ref RectangleD anchorRect, ref bool anchorVisible)
		{
			// By default an anchor covers the whole fragment in local coordinates and is always
			// visible; WriteAnchors moves it to page coordinates.
			anchorVisible = true;
			anchorRect = new RectangleD(0, 0, Bounds.Width, Bounds.Height);
		}

		/// <summary>
		/// Detect if mouse pointer is over fragment with hyperlink.
		/// </summary>
		/// <param name="pt">Mouse pointer.</param>
		/// <returns>
		/// <see cref="C1HyperlinkInfo"/> the hyperlink info if pointer is over in fragment or null.
		/// </returns>
		public virtual C1HyperlinkInfo FindHyperlink(PointD pt)
		{
			// Builds link info covering every fragment of the render object, each area given as
			// its page index and its size at origin 0,0.
			if (RenderObject.Hyperlink == null)
				return null;
			C1LinkTarget lt = RenderObject.GetLinkTarget(this);
			C1HyperlinkInfo hyperlinkInfo = new C1HyperlinkInfo(RenderObject.Hyperlink, lt);
			foreach (RenderFragment fg in RenderObject.Fragments)
				hyperlinkInfo.Areas.Add(new C1HyperlinkInfo.Area(fg.PageArea.Page.Index, new RectangleD(0, 0, fg.Bounds.Width, fg.Bounds.Height)));
			return hyperlinkInfo;
		}

		public virtual void GetHyperlinks(C1HyperlinkInfoCollection hyperlinks)
		{
			if (RenderObject.Hyperlink != null)
			{
				C1LinkTarget lt = RenderObject.GetLinkTarget(this);
				C1HyperlinkInfo hyperlinkInfo = new C1HyperlinkInfo(RenderObject.Hyperlink, lt);
				foreach (RenderFragment fg in RenderObject.Fragments)
				{
					// Each area starts at the fragment's bounds, and its region is translated by
					// every ancestor's position plus inner offset to reach page coordinates, as
					// BoundsOnPage does.
					C1HyperlinkInfo.Area ha = new C1HyperlinkInfo.Area(fg.PageArea.Page.Index, fg.Bounds);
					if (fg.Parent != null)
					{
						RenderFragment pf = fg.Parent;
						do
						{
							ha.Region.Translate((float)(pf.Bounds.Left + pf.InnerLeft), (float)(pf.Bounds.Top + pf.InnerTop));
							pf = pf.Parent;
						}
						while (pf != null);
					}
					hyperlinkInfo.Areas.Add(ha);
				}
				hyperlinks.Add(hyperlinkInfo);
			}
			// Children are visited after this object, so ancestors appear in the collection before
			// their descendants.
			if (this.HasChildren)
				foreach (RenderFragment rf in Children)
					rf.GetHyperlinks(hyperlinks);
		}

		public bool HasClippedChildren(bool recursive)
		{
			if (!HasChildren)
				return false;
			// Child bounds are relative to the inner box, so containment is tested against
			// (0,0,InnerWidth,InnerHeight). The first child found overflowing answers true, at any
			// depth when recursive.
			RectangleD rc = new RectangleD(0, 0, InnerWidth, InnerHeight);
			foreach (RenderFragment rfc in Children)
			{
				if (!rc.Contains(rfc.Bounds))
					return true;
				if (recursive && rfc.HasClippedChildren(true))
					return true;
			}
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal List<TextWordsRunInfo> GetTextRunInfos(float targetDpi, bool recurse, char[] separators)
        {
			var runs = new List<TextWordsRunInfo>();

			// Only text fragments contribute runs of their own; children are still visited when
			// recurse is true.
			IRenderTextFragment rtf = this as IRenderTextFragment;

			if (rtf != null)
			{
				using (C1TextBase t = rtf.BuildC1Text(true))
				{
					// The text is measured at the inner size. Each run's rectangle is moved from
					// content to page coordinates via ContentBoundsOnPage and converted to pixels
					// at targetDpi.
					t.Measure(Document, InnerWidth, InnerHeight, false, false);

					for (var lidx = 0; lidx < t.Lines.Count; lidx++)
					{
						var line = t.Lines[lidx];

						for (var rng = 0; rng < line.Count; rng++)
						{
							var range = line[rng];

							if (range.Length == 0)
								continue;

							string text;
							t.GetLineFragmentText(lidx, rng, out text);

							PointD pos;
							double width, height;
							t.GetLineFragmentPos(lidx, rng, out pos, out width, out height);

							RectangleD r = new RectangleD(pos.X, pos.Y, width, height);

							// offset
							r.Offset(ContentBoundsOnPage.TopLeft);
							// convert 
							r = Utils.ConvertUnits(r, Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, Document.CreationDpi, targetDpi, targetDpi);

							// The fragment's first range gets a zero-width marker run in front: a
							// tab for a table cell in any but the first column on the page, a
							// newline otherwise.
							if (lidx == 0 && rng == 0)
							{
								// add a new start info
								string istart;

								if (TableColOnPage >= 0)
								{
									if (TableColOnPage > 0)
										istart = "\t";
									else
										istart = "\n";
								}
								else
								{
									istart = "\n";
								}

								TextWordsRunInfo irunStart = new TextWordsRunInfo(istart, new RectangleD(r.Location, new SizeD(0, r.Height)));
								runs.Add(irunStart);
							}

							// The last range on a line gets a newline when the line has CR/LF
							// characters, or otherwise a space when it has trailing spaces.
							if (rng == line.Count - 1)
							{
								// append space for last range on line
								if (line.LengthNoCrLf < line.Length)
									text += "\n";
								else if (line.LengthNoSpaces < line.Length)
									text += " ";
							}

							var run = new TextWordsRunInfo(text, r);

							// break down run into words
							if (separators != null && separators.Length > 0)
							{
								// Each word starts at pos1, and the next separator is searched
								// from pos1+1, so a leading separator stays with its word. Example
								// with separator space and text "ab cd": words start at 0 and 3. A
								// word's offset is its first character's X from GetCharPoints
								// minus the range's X, in pixels.
								var pos1 = 0;

								do
								{
									var pos2 = text.IndexOfAny(separators, pos1 + 1);

									if (pos2 == -1)
										pos2 = text.Length - 1;

									var pts = t.GetCharPoints(line.From + range.From + pos1);

									var info = new TextWordsRunInfo.WordInfo();
									info.Position = pos1;
									info.Offset = Utils.ConvertUnits(pts[0].X - pos.X, Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, targetDpi);

									run.Words.Add(info);

									pos1 = pos2 + 1;
								} while (pos1 < text.Length);
							}

							runs.Add(run);
						}
					}
				}
			}
			
			if (recurse)
			{
				foreach (RenderFragment child in Children)
					runs.AddRange(child.GetTextRunInfos(targetDpi, true, separators));
			}

			return runs;
        }

		// measure text of the fragment to get the position of the texts which the specified index are indicated
        public RectangleD GetTextRunPosition(int lineIdx, int lineRangeIdx, int startPos, int len, float targetDpi)
		{
			// Requires a text fragment; the cast throws otherwise. Width is pts2[1].X - pts[0].X
			// and height is pts[2].Y - pts[0].Y. The rectangle is then offset to the page and
			// converted to pixels as in GetTextRunInfos.
			using (C1TextBase t = ((IRenderTextFragment)this).BuildC1Text(true))
			{
				t.Measure(Document, InnerWidth, InnerHeight, false, false);

				var line = t.Lines[lineIdx];
				C1TextBase.LineRangeBase range = line[lineRangeIdx];
				PointD[] pts = t.GetCharPoints(line.From + range.From + startPos);
				PointD[] pts2 = t.GetCharPoints(line.From + range.From + startPos + len - 1);

				RectangleD rcc = new RectangleD(pts[0].X, pts[0].Y, pts2[1].X - pts[0].X, pts[2].Y - pts[0].Y);
				RectangleD rcb = ContentBoundsOnPage;
				rcc.Offset(rcb.TopLeft);

				rcc = Utils.ConvertUnits(rcc, Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, Document.CreationDpi, targetDpi, targetDpi);

				return rcc;
			}
		}

		internal List<TextLineFragInfo> GetTextLineFragInfos()
        {
			var infos = new List<TextLineFragInfo>();

			IRenderTextFragment rtf = this as IRenderTextFragment;

			if (rtf != null)
			{
				using (C1TextBase t = rtf.BuildC1Text(true))
				{
					t.Measure(Document, InnerWidth, InnerHeight, false, false);

					for (var lidx = 0; lidx < t.Lines.Count; lidx++)
					{
						var line = t.Lines[lidx];

						for (var rng = 0; rng < line.Count; rng++)
						{
							var range = line[rng];

							if (range.Length == 0)
								continue;

							string text;
							t.GetLineFragmentText(lidx, rng, out text);

							// merge marks the last range of a line that is followed by another
							// line and has neither a line break nor trailing spaces.
							bool merge = (rng == line.Count - 1 && lidx < t.Lines.Count - 1 &&
								line.Length == line.LengthNoCrLf && line.Length == line.LengthNoSpaces);

							var info = new TextLineFragInfo(rtf, lidx, rng, text, merge);

							infos.Add(info);
						}
					}
				}
			}

			// Unlike GetTextRunInfos, children are always included; reading Children creates an
			// empty collection when there is none.
			foreach (RenderFragment child in Children)
				infos.AddRange(child.GetTextLineFragInfos());

			return infos;
		}

		#endregion

		#region Public properties
		public RenderTableFragment TableFragment
		{
			get
			{
				// Nearest enclosing table fragment, or null.
				for (var f = Parent; f != null; f = f.Parent)
					if (f is RenderTableFragment)
						return (RenderTableFragment)f;
				return null;
			}
		}

		public int TableRowOnPage
		{
			get
			{
				// Maps the object's table row ordinal to its position in the table fragment's
				// RowsOrdinals. It returns -1 outside a table, without a row ordinal, or when the
				// ordinal is not listed. Example: RowsOrdinals {4, 5, 7} with TableRow 5 gives 1.
				var tf = TableFragment;

				if (tf == null)
					return -1;

				var rOrd = RenderObject.TableRow;

				if (rOrd == -1)
					return -1;

				for (var i = 0; i < tf.RowsOrdinals.Length; i++)
					if (tf.RowsOrdinals[i] == rOrd)
						return i;

				return -1;
			}
		}

		public int TableColOnPage
		{
			get
			{
				// Same mapping for columns through ColsOrdinals; GetTextRunInfos uses it to choose
				// its start marker.
				var tf = TableFragment;

				if (tf == null)
					return -1;

				var cOrd = RenderObject.TableCol;

				if (cOrd == -1)
					return -1;

				for (var i = 0; i < tf.ColsOrdinals.Length; i++)
					if (tf.ColsOrdinals[i] == cOrd)
						return i;

				return -1;
			}
		}

		public C1Page Page
		{
			// Page and PageIndex are null and -1 until the fragment has a page area.
			get { return (PageArea != null) ? PageArea.Page : null; } 
		}

		public int PageIndex
		{
			get { return (Page != null) ? Page.Index : -1; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PageAreaBase PageArea
		{
			get { return _pageArea; }
			internal set { _pageArea = value; }
		}

		public int ColumnIndex
		{
			get
			{
				// A column index is available only for fragments placed directly in a PageColumn;
				// any other page area gives -1.
				PageColumn pg = PageArea as PageColumn;
				return pg == null ? -1 : pg.Index;
			}
		}

		public bool IsInPageHeader
		{
			get
			{
				ChildPageArea cpa = PageArea as ChildPageArea;
				return ReferenceEquals(cpa, cpa.ResolvedPage.Header);
			}
		}

		public bool IsInPageFooter
		{
			get
			{
				ChildPageArea cpa = PageArea as ChildPageArea;
				return ReferenceEquals(cpa, cpa.ResolvedPage.Footer);
			}
		}

		public RectangleD Bounds
		{
			get { return _bounds; }
			internal set { _bounds = value; }
		}

		public RectangleD InnerBounds
		{
			get
			{
				// Bounds reduced by the inner offsets, still in the parent's content coordinates.
				RectangleD r = Bounds;
				r.X += InnerLeft;
				r.Y += InnerTop;
				r.Width -= InnerLeft + InnerRight;
				r.Height -= InnerTop + InnerBottom;
				return r;
			}
		}

		public RectangleD BoundsOnPage
		{
			get
			{
				// Adds each ancestor's position and inner offset to reach page coordinates.
				// Example: bounds at (5,5) in a parent at (10,20) with inner offsets (2,3) give
				// (17,28).
				RectangleD r = _bounds;
				for (RenderFragment rfc = Parent; rfc != null; rfc = rfc.Parent)
					r.Offset(rfc.Bounds.Left + rfc.InnerLeft, rfc.Bounds.Top + rfc.InnerTop);
				return r;
			}
		}

		public RectangleD InnerBoundsOnPage
		{
			get
			{
				RectangleD r = BoundsOnPage;
				r.X += InnerLeft;
				r.Y += InnerTop;
				r.Width -= InnerLeft + InnerRight;
				r.Height -= InnerTop + InnerBottom;
				return r;
			}
		}

		public TelviLor Document
		{
			get { return _renderObject.Document; }
		}

		public RenderObject RenderObject
		{
			get { return _renderObject; }
		}

		public RenderFragment Parent
		{
			get { return _parent; }
		}

		public RenderFragment TopParent
		{
			get
			{
				RenderFragment pf = this;
				while (pf.Parent != null)
					pf = pf.Parent;
				return pf;
			}
		}

		public bool Visible
		{
			get { return GetFlag(c_flgVisible); }
			internal set { SetFlag(c_flgVisible, value); }
		}

		public int IndexInRenderObject
		{
			get { return RenderObject.IndexOfFragment(this); }
		}

		public int IndexInParent
		{
			get { return (_parent != null && _parent.HasChildren) ? _parent.Children.IndexOf(this) : -1; }
		}

		public int Level
		{
			get
			{
				// 1 for a top-level fragment plus one per ancestor; a fragment with a parent and a
				// grandparent has level 3.
				RenderFragment rfc = _parent;
				int n1 = 1;
				for (rfc = _parent; rfc != null; rfc = rfc.Parent)
					++n1;
				return n1;
			}
		}

		public bool HasChildren
		{
			// HasChildren never creates the collection, whereas the Children getter creates an
			// empty one on first access.
			get { return _children != null && _children.Count > 0; }
		}

		public RenderFragmentCollection Children
		{
			get
			{
				if (_children == null)
					_children = new RenderFragmentCollection(this);
				return _children;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Utils.FC FC
		{
			get { return RenderObject.Document.FC; }
		}

		public bool ClipParent
		{
			get
			{
				// Whether the container clips this fragment: the document's ClipPage at top level,
				// otherwise the parent object's Clip.
				return (Parent == null) ? Document.ClipPage : Parent.RenderObject.Clip;
			}
		}

		public RectangleD ContentBoundsOnPage
		{
			get
			{
				RectangleD r = BoundsOnPage;
				r.X += InnerLeft;
				r.Y += InnerTop;
				r.Width -= InnerLeft + InnerRight;
				r.Height -= InnerTop + InnerBottom;
				return r;
			}
		}

		public RectangleD DrawBoundsOnPage
		{
			get
			{
				// Content bounds on the page, further reduced by the draw-inner insets.
				RectangleD r = ContentBoundsOnPage;
				r.X += _drawInner.Left;
				r.Y += _drawInner.Top;
				r.Width -= _drawInner.Left + _drawInner.Right;
				r.Height -= _drawInner.Top + _drawInner.Bottom;
				return r;
			}
		}
		#endregion

		#region IDocumentTreeNode members
		IDocumentTreeNode IDocumentTreeNode.Parent
		{
			get
			{
				// A top-level fragment reports its document part as its parent;
				// GetReferencedObject turns that into the current column.
				if (_parent != null)
				{
					return _parent;
				}
				return DocumentPart as IDocumentTreeNode;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.Next
		{
			get
			{
				// Next sibling in the owner's object order, using the Original when the object has
				// no owner. An unparented sibling has its data binding resolved first. When it has
				// Copies, the first copy's main fragment stands for it, and an empty Copies list
				// gives null.
				RenderObject ro;
				if (RenderObject.OwnerInt != null)
					ro = RenderObject;
				else if (RenderObject.Original != null)
					ro = RenderObject.Original;
				else
					return null;
				var n = ro.IndexInOwner;
				if (n == -1 || n == ro.OwnerInt.RenderObjectCount - 1)
					return null;
				var ro1 = ro.OwnerInt[n + 1];
				if (ro1.Parent == null) // force databinding
					ro1.ResolveDataBinding(null, null);
				if (ro1.Copies != null)
				{
					if (ro1.Copies.Count <= 0)
						return null;
					return ro1.Copies[0].MainFragment;
				}
				return ro1.MainFragment;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.Prev
		{
			get
			{
				// Same walk as Next but one step back, using the last copy when the sibling has
				// Copies.
				RenderObject ro;
				if (RenderObject.OwnerInt != null)
					ro = RenderObject;
				else if (RenderObject.Original != null)
					ro = RenderObject.Original;
				else
					return null;
				var n = ro.IndexInOwner;
				if (n == -1 || n == 0)
					return null;
				var ro1 = ro.OwnerInt[n - 1];
				if (ro1.Parent == null) // force databinding 
					ro1.ResolveDataBinding(null, null);
				if (ro1.Copies != null)
				{
					if (ro1.Copies.Count <= 0)
						return null;
					return ro1.Copies[ro1.Copies.Count - 1].MainFragment;
				}
				return ro1.MainFragment;
			}
		}

		IDocumentTreeNode IDocumentTreeNode.GetChildByName(string childName)
		{
			// Name and id lookups cover direct children only; the wider search happens in
			// GetReferencedObject.
			if (!HasChildren)
				return null;
			return _children.FindByObjectName(childName);
		}

		IDocumentTreeNode IDocumentTreeNode.GetChildById(int childId)
		{
			if (!HasChildren)
				return null;
			return _children.FindByObjectId(childId);
		}
		#endregion

		#region LengthExp.IExecuteContext members
		RefDim LengthExp.IExecuteContext.GetDim(object callbackData)
		{
			// Returns the dimension stored in the callback data by CalcLengthExp.
			return ((LengthExpCalllback)callbackData).Dimension;
		}

		object LengthExp.IExecuteContext.TranslateLength(LengthBase length, object callbackData)
		{
			PageAreaBase pa;
			double val;
			LengthExpCalllback data = (LengthExpCalllback)callbackData;

			// An auto length inside an expression uses the resolved AutoWidth or AutoHeight for
			// sizes and 0 for any other dimension; other lengths go through CalcLength.
			if (length.IsAuto)
			{
				FragmentResolvedInfo info = RenderObject.ResolvedInfo;
				switch (data.Dimension)
				{
					case RefDim.Width:
						val = info.GetDim(RefDim.AutoWidth);
						break;
					case RefDim.Height:
						val = info.GetDim(RefDim.AutoHeight);
						break;
					default:
						val = 0;
						break;
				}
				pa = null;
			}
			else
				CalcLength(data.Dimension, length, data.CustomObjectDimension, out pa, out val);
			return new LengthExp.Coord(pa, val);
		}

		object LengthExp.IExecuteContext.TranslateIdent(string ident, object callbackData)
		{
			// Identifiers are parsed as lengths, with false as the second argument, and then
			// translated like any other length.
			return ((LengthExp.IExecuteContext)this).TranslateLength(LengthBase.Parse(ident, false), callbackData);
		}

		LengthExp.Coord LengthExp.IExecuteContext.NumberToCoord(double number, object callbackData)
		{
			PageAreaBase pa;
			double val;
			LengthExpCalllback data = (LengthExpCalllback)callbackData;
			// Plain numbers are taken in the document's default unit.
			CalcLength(data.Dimension, new LengthAbs(number, Document.DefaultUnit), data.CustomObjectDimension, out pa, out val);
			return new LengthExp.Coord(pa, val);
		}

		LengthExp.Coord LengthExp.IExecuteContext.GetDefaultPercentCoord(object callbackData)
		{
			LengthExpCalllback data = (LengthExpCalllback)callbackData; // % treated as value of "parent" in usual context
			// For custom object dimensions the percentage reference is the fragment itself rather
			// than its parent.
			LengthRef parentReference = data.CustomObjectDimension ? LengthRef.Predefined.Self : LengthRef.Predefined.Parent;
			PageAreaBase pa;
			double val;
			CalcLength(data.Dimension, parentReference, data.CustomObjectDimension, out pa, out val);
			return new LengthExp.Coord(pa, val);
		}
		#endregion

		#region IDocumentLocation members
		int IDocumentLocation.PageIndex
		{
			get
			{
				// Page index and page number stay -1 until the fragment has a page area on a page.
				return (PageArea != null && PageArea.Page != null) ? PageArea.Page.Index : -1;
			}
		}
		int IDocumentLocation.PageNo
		{
			get
			{
				return (PageArea != null && PageArea.Page != null) ? PageArea.Page.PageNo : -1;
			}
		}
		RectangleD IDocumentLocation.Location
		{
			// Location is the bounds relative to the parent, in the document's resolved unit at
			// its creation DPI.
			get { return _bounds; }
		}
		UnitTypeEnum IDocumentLocation.LocationUnit
		{
			get { return Document.ResolvedUnit; }
		}
		float IDocumentLocation.LocationDpi
		{
			get { return Document.CreationDpi; }
		}
		#endregion

		#region IScriptContext members
		TelviLor IScriptContext.Document
		{
			get { return Document; }
		}
		C1Page IScriptContext.Page
		{
			get { return (PageArea != null ? PageArea.Page : null); }
		}
		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			// Fragments provide no active data binding to scripts; hyperlink and link target come
			// from the render object and are null when it is absent.
			return null;
		}

		C1Hyperlink IScriptContext.Hyperlink
        {
            get { return _renderObject?.Hyperlink; }
        }

		C1LinkTarget IScriptContext.LinkTarget
    	{
            get { return _renderObject?.GetLinkTarget(this); }
        }
        #endregion

        #region NativeSerialization
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            // The IC1NativeSerializable members forward to the virtual NS_ methods, so derived
            // fragments extend serialization by overriding those.
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
        #endregion

    }
}
