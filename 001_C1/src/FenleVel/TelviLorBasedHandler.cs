/*
 * Shared base for handlers whose content is a TelviLor. It keeps a page count, anchors, outlines
 * and rendering options from the last generation as serialized fields. Page metafiles, page
 * numbers, hyperlinks and page settings are read from the subclass's Doc, which must be loaded
 * first. Outline and hyperlink targets are copied or rewritten so item page indices become
 * multi-document indices. GenerationNeeded decides on regeneration from the stored page count and
 * the multi-document's text rendering setting.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Reflection;
using System.Xml.Serialization;

using SmartAssembly.Attributes;

using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
		/// <summary>
		/// Base for item handlers whose generated content is a TelviLor; keeps the page
		/// count, anchors and outlines of the last generation so they can be served without
		/// reloading the document.
		/// </summary>
		internal abstract class TelviLorBasedHandler : DocHandlerBase, ICollectionOwner
		{
				/// <summary>
				/// The fractions of a generation's progress range set aside for loading and for
				/// saving the document.
				/// </summary>
				internal const double c_DeserializeProgressPercent = 0.2;
				internal const double c_SerializeProgressPercent = 0.2;

				[XmlAttribute("DocPageCount")]
				protected int m_DocPageCount;
				[XmlAttribute("ParametersExist")]
				protected bool m_ParametersExist;
				[XmlElement("Anchors")]
				[C1TypeSerialization(C1TypeSerializationEnum.None)]
				protected C1AnchorInfoCollection m_Anchors = new C1AnchorInfoCollection();
				[XmlElement("Outlines")]
				[C1TypeSerialization(C1TypeSerializationEnum.Content)]
				[C1CollectionSerialization(false, false)]
				protected OutlineNodeCollection m_Outlines;
				[XmlAttribute("UseGdiPlusTextRendering")]
				protected bool m_UseGdiPlusTextRendering;
				[XmlAttribute("EmfType")]
				protected EmfType m_EmfType;

				#region Properties:

				protected abstract TelviLor Doc { get; }

				#endregion

				#region Serialization:

				/// <summary>
				/// The getter returns a constant and the setter discards its value, so this
				/// attribute never affects the handler.
				/// </summary>
				[XmlAttribute("DocResolvedUnit")]
				private UnitTypeEnum SerializeDocResolvedUnit
				{
					get { return UnitTypeEnum.Default; }
					set { }
				}

				[Obfuscation(Exclude = true)]
				[DoNotObfuscate]
				private bool ShouldSerializeDocResolvedUnit()
				{
					return false;
				}

				/// <summary>
				/// Works like the unit attribute above: a fixed value is returned and any value
				/// read is ignored.
				/// </summary>
				[XmlAttribute("DocResolvedDpi")]
				private float SerializeDocResolvedDpi
				{
					get { return 0; }
					set { }
				}

				[Obfuscation(Exclude = true)]
				[DoNotObfuscate]
				private bool ShouldSerializeDocResolvedDpi()
				{
					return false;
				}

				#endregion

				internal TelviLorBasedHandler()
				{
						m_Outlines = new OutlineNodeCollection(this);
				}
				public TelviLorBasedHandler(C1MultiDocumentItem owner)
						: base(owner)
				{
						m_Outlines = new OutlineNodeCollection(this);
				}
				#region Helpers:

				/// <summary>
				/// Deep-copies outline nodes, resolving each link target against doc. A copied node
				/// gets a link only if the target resolves to a page index of zero or more.
				/// </summary>
				private void BuildOutlines(TelviLor doc, OutlineNodeCollection src, OutlineNodeCollection dst)
				{
						foreach (OutlineNode s in src)
						{
								OutlineNode d = new OutlineNode();
								d.Caption = s.Caption;
								d.Icon = s.Icon;
								DocumentLocation dl = s.LinkTarget.GetDocumentLocation(-1, doc);
								if (dl != null && dl.PageIndex >= 0)
								{
										d.LinkTarget = new C1LinkTargetDocumentLocation(dl);
								}
								dst.Add(d);
								if (s.HasChildren)
								{
										BuildOutlines(doc, s.Children, d.Children);
								}
						}
				}
				protected void BuildOutlines(TelviLor doc)
				{
						// An empty source leaves the existing outlines as they are rather than
						// clearing them.
						if (doc.Outlines.Count <= 0)
						{
								return;
						}
						m_Outlines.Clear();
						BuildOutlines(doc, doc.Outlines, m_Outlines);
				}

				#endregion

				#region DocHandlerBase overrides:

				protected override int DocPageCount
				{
						get
						{
								return m_DocPageCount;
						}
				}

				protected override bool GenerationNeeded
				{
						get
						{
								// An item with no pages always needs generation.
								if (DocPageCount <= 0)
								{
										return true;
								}
								bool? useGdiPlusTextRendering = MultiDocument.UseGdiPlusTextRendering;
								if (useGdiPlusTextRendering != null)
								{
										// In effect, regenerates when the stored GDI+ text flag
										// differs from the multi-document's setting. When the
										// multi-document has no setting, the stored result is
										// kept.
										return !(m_UseGdiPlusTextRendering == useGdiPlusTextRendering.GetValueOrDefault() && useGdiPlusTextRendering != null);
								}
								return false;
						}
				}

				public override void ClearGeneratedInfo()
				{
						base.ClearGeneratedInfo();

						m_DocPageCount = 0;
						m_Anchors.Clear();
						m_Outlines.Clear();
				}

				public override Metafile PageAsMetafile(int itemPageIndex, PageDrawParams pdp)
				{
						// Page accessors index Doc directly, so the document must be loaded
						// (prepared) before they are called.
						return Doc.Pages[itemPageIndex].AsMetafile(Doc.CreationGraphics, pdp);
				}

				public override int GetPageNo(int itemPageIndex)
				{
						C1Page p = Doc.Pages[itemPageIndex];
						int handlerPageNo = GetPageNo(p);
						// Int32.MinValue from the handler means no override, so the page's own
						// number is used.
						if (handlerPageNo != Int32.MinValue)
						{
								return handlerPageNo;
						}
						return p.PageNoInt;
				}

				public override ResolvedPage GetResolvedPage(int itemPageIndex)
				{
						return Doc.Pages[itemPageIndex].ResolvedPage;
				}

				public override C1HyperlinkInfoCollection GetPageHyperlinks(int itemPageIndex, float dpiX, float dpiY)
				{
						C1HyperlinkInfoCollection hyperlinks = Doc.Pages[itemPageIndex].GetHyperlinks();
						// Returns null rather than an empty collection when the page has no links.
						if (hyperlinks == null || hyperlinks.Count == 0)
						{
								return null;
						}
						foreach (C1HyperlinkInfo hl in hyperlinks)
						{
								// The Hyperlink object is cleared on each info, so only the link
								// target and the areas are passed on.
								hl.Hyperlink = null;
								C1LinkTargetDocumentLocation ltdl = hl.LinkTarget as C1LinkTargetDocumentLocation;
								// A location of any other type is replaced by a plain
								// DocumentLocation copy.
								if (ltdl != null && ltdl.DocumentLocation != null && !(ltdl.DocumentLocation is DocumentLocation))
								{
										DocumentLocation dl = new DocumentLocation(ltdl.DocumentLocation);
										ltdl.DocumentLocation = dl;
								}
								foreach (C1HyperlinkInfo.Area a in hl.Areas)
								{
										// Area page indices become multi-document indices, and
										// Doc.FromRU converts each region to pixels at the given
										// dpi.
										a.PageIndex += Owner.FirstPageIndex;
										Doc.FromRU(a.Region, UnitTypeEnum.Pixel, dpiX, dpiY);
								}
						}
						return hyperlinks;
				}

				public override C1AnchorInfo FindAnchor(string anchorName)
				{
						C1AnchorInfo ai = m_Anchors.FindByName(anchorName);
						if (ai == null)
						{
								return null;
						}
						// Stored anchors hold item-relative locations. A new info is returned with
						// a global location, and m_Anchors is left unchanged.
						return new C1AnchorInfo(ai.Anchor, ItemDocumentLocationToGlobal(ai.DocumentLocation));
				}

				public override PageSettings GetPageSettings(int itemPageIndex, PrinterSettings printerSettings)
				{
						return Doc.PageLayout.PageSettings.ToPageSettings(Doc, printerSettings);
				}

				private void UpdateOutlines(OutlineNodeCollection outlines)
				{
						foreach (OutlineNode outline in outlines)
						{
								C1LinkTargetDocumentLocation ltdl = outline.LinkTarget as C1LinkTargetDocumentLocation;
								if (ltdl != null)
								{
										DocumentLocation dl = ltdl.DocumentLocation as DocumentLocation;
										if (dl != null)
										{
												outline.LinkTarget = new C1LinkTargetDocumentLocation(ItemDocumentLocationToGlobal(dl));
										}
								}
								if (outline.HasChildren)
								{
										UpdateOutlines(outline.Children);
								}
						}
				}

				public override void UpdateOutlines()
				{
						UpdateOutlines(m_Outlines);
				}

				public override int GetPageNo(C1Page page)
				{
						// Int32.MinValue is the marker for no handler-specific number. Callers
						// then fall back to the page's own value.
						return Int32.MinValue;
				}

				public override int GetPageCount(C1Page page)
				{
						return Int32.MinValue;
				}

				public override System.Nullable<EmfType> EmfType
				{
						get
						{
								return m_EmfType;
						}
				}
				public override System.Nullable<bool> UseGdiPlusTextRendering
				{
						get
						{
								return m_UseGdiPlusTextRendering;
						}
				}
				public override OutlineNodeCollection Outlines
				{
						get
						{
								return m_Outlines;
						}
				}
				#endregion

				#region ICollectionOwner implementation

				/// <summary>
				/// Change notifications from m_Outlines are accepted and ignored.
				/// </summary>
				void ICollectionOwner.OnClear(object sender)
				{
				}

				void ICollectionOwner.OnClearComplete(object sender)
				{
				}

				void ICollectionOwner.OnInsert(object sender, int index, object item)
				{
				}

				void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
				{
				}

				void ICollectionOwner.OnRemove(object sender, int index, object item)
				{
				}

				void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
				{
				}

				void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
				{
				}

				void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
				{
				}

				#endregion
		}
}
