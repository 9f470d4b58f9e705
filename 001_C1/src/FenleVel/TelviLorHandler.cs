/*
 * Hosts an item stored as a serialized TelviLor. Only the first pass does any work. It loads the
 * document and, if it is reflowable, regenerates it with the multi-document's rendering options
 * and any parameter values gathered earlier. It then saves it back through SetDocument, which also
 * refreshes the page count, anchors, outlines and the own-numbering flag. When a document numbers
 * its pages other than 1..N of N, the multi-document numbers are imposed only if the owner defines
 * a numbering change. A non-reflowable document never needs generation.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using SmartAssembly.Attributes;

using C1.Win;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
		/// <summary>
		/// Handler for an item that is a stored TelviLor.
		/// </summary>
		internal class TelviLorHandler : TelviLorBasedHandler
		{
				/// <summary>
				/// Set when the document's pages are not numbered 1..N of N. In that case its own
				/// page numbers are kept.
				/// </summary>
				[XmlAttribute("DocPageNumberingChanged")]
				private bool _docPageNumberingChanged = false;
				[XmlAttribute("Reflowable")]
				private bool _reflowable = true;
				/// <summary>
				/// The range that DocLongOperation maps the document's progress into during
				/// Generate.
				/// </summary>
				private ProgressRange _docLongOperationProgressRange;
				private TelviLor _doc;
				/// <summary>
				/// Parameter values collected in the parameter stage and applied in the first pass.
				/// PrepareForGeneration clears them.
				/// </summary>
				private System.Collections.Generic.Dictionary<string, object> _parametersValues;

				internal TelviLorHandler()
				{
				}
				public TelviLorHandler(C1MultiDocumentItem owner)
						: base(owner)
				{
				}

				#region Logic

				protected bool ShouldSerializeLastPageNo()
				{
						return _docPageNumberingChanged;
				}

				#endregion

				#region Helpers

				private bool IsDocPageNumberingChanged(TelviLor doc)
				{
						int fpno = 1;
						for (int pi = 0; pi < doc.Pages.Count; pi++)
						{
								// Example: three pages numbered 1, 2, 3, each with a count of 3,
								// count as unchanged. Numbers 5, 6, 7, or a page count of 10,
								// count as changed. An empty document returns false.
								if (doc.Pages[pi].PageNoInt != fpno || doc.Pages[pi].PageCountInt != doc.Pages.Count)
								{
										return true;
								}
								fpno++;
						}
						return false;
				}
				private void DocLongOperation(object sender, LongOperationEventArgs e)
				{
						double complete = _docLongOperationProgressRange.ScaleComplete(e.Complete);
						MultiDocument.OnLongOperation(complete, e.CanCancel);
						if (e.CanCancel && MultiDocument.Cancel)
						{
								e.Cancel = true;
						}
				}

				private void DocPageAdded(object sender, PageEventArgs e)
				{
						// Each added page is reported at its multi-document index, which is the
						// item's start plus the page index.
						MultiDocument.OnPagesAddedInt(Owner.FirstPageIndex + e.Page.Index, 1);
				}

				private int GetMultiDocumentPageNo(int itemPageIndex)
				{
						if (Owner.PageNumberingChange != null)
						{
								// An explicit numbering change on the owner takes precedence over
								// the document's own numbering.
								return Owner.GetMultiDocumentPageNo(itemPageIndex);
						}
						if (_docPageNumberingChanged)
						{
								// Int32.MinValue tells callers to keep the document's own number.
								return Int32.MinValue;
						}
						return Owner.GetMultiDocumentPageNo(itemPageIndex);
				}
				private int GetMultiDocumentPageCount()
				{
						if (Owner.PageNumberingChange != null)
						{
								return Owner.GetMultiDocumentPageCount();
						}
						if (_docPageNumberingChanged)
						{
								return Int32.MinValue;
						}
						return Owner.GetMultiDocumentPageCount();
				}

				#endregion

				#region DocHandlerBase overrides:

				protected override void InternalPrepare()
				{
						// Loads the document once. A document already held from generation is
						// reused.
						if (_doc == null)
						{
								_doc = GetDocument(ProgressRange.Empty) as TelviLor;
						}
				}

				protected override void InternalUnprepare()
				{
						// During these stages the generation methods manage _doc themselves.
						if (GenerationState == GenerationStateEnum.PrepareParameters || GenerationState == GenerationStateEnum.FirstPass || GenerationState == GenerationStateEnum.SecondPass)
						{
								return;
						}

						if (_doc != null)
						{
								_doc.Dispose();
								_doc = null;
						}
				}

				public override void PrepareForGeneration()
				{
						base.PrepareForGeneration();

						_parametersValues = null;
				}

				protected override bool InternalGeneratePrepareParameters()
				{
						// With no parameters to collect, this stage succeeds immediately.
						if (!m_ParametersExist)
						{
								return true;
						}
						_doc = GetDocument(GenerateData.ProgressRange) as TelviLor;
						try
						{
								if (_doc == null)
								{
										return false;
								}
								_parametersValues = _doc.GetParameters();
								// The stage succeeds only if the document returned parameter
								// values.
								return _parametersValues != null;
						}
						finally
						{
								if (_doc != null)
								{
										// This loaded copy is needed only to read the parameters,
										// so it is disposed in every case.
										_doc.Dispose();
										_doc = null;
								}
						}
				}

				protected override void InternalGenerateFirstPass()
				{
						// Splits the progress range three ways: the first 20% of Delta for
						// loading, the last 20% for saving, and the middle for Generate. For a
						// range of 0 to 1, that gives 0–0.2, 0.2–0.8 and 0.8–1.
						_docLongOperationProgressRange = new ProgressRange(GenerateData.ProgressRange.Min + GenerateData.ProgressRange.Delta * c_DeserializeProgressPercent, GenerateData.ProgressRange.Max - GenerateData.ProgressRange.Delta * c_SerializeProgressPercent);
						_doc = GetDocument(new ProgressRange(GenerateData.ProgressRange.Min, _docLongOperationProgressRange.Min)) as TelviLor;
						try
						{
								if (_doc != null)
								{
										if (_doc.Reflowable)
										{
												MultiDocument.OnItemLoaded(Owner, _doc);
												if (MultiDocument.UseGdiPlusTextRendering.HasValue)
												{
														_doc.UseGdiPlusTextRendering = MultiDocument.UseGdiPlusTextRendering.Value;
												}
												if (MultiDocument.EmfType.HasValue)
												{
														_doc.EmfType = MultiDocument.EmfType.Value;
												}
												_doc.LongOperation += new LongOperationEventHandler(DocLongOperation);
												_doc.PageAdded += new PageEventHandler(DocPageAdded);
												bool showTagsInputDialog = _doc.ShowTagsInputDialog;
												try
												{
														if (_parametersValues != null)
														{
																_doc.SetParameters(_parametersValues);
														}
														// The input dialog is suppressed during Generate,
														// because parameters were gathered in the earlier
														// stage. The original flag is restored in finally.
														_doc.ShowTagsInputDialog = false;
														_doc.Generate();
												}
												finally
												{
														_doc.LongOperation -= new LongOperationEventHandler(DocLongOperation);
														_doc.PageAdded -= new PageEventHandler(DocPageAdded);
														_doc.ShowTagsInputDialog = showTagsInputDialog;
												}
												// Saving also refreshes m_DocPageCount, anchors and
												// outlines from the regenerated document.
												SetDocument(_doc, new ProgressRange(_docLongOperationProgressRange.Max, GenerateData.ProgressRange.Max));
										}
										// For a non-reflowable document, this is the page count
										// recorded when it was stored.
										Owner.PageCount = m_DocPageCount;
								}
						}
						finally
						{
								// The document is kept only when the item is prepared.
								if (_doc != null && !Prepared)
								{
										_doc.Dispose();
										_doc = null;
								}
						}
				}

				protected override void InternalGenerateSecondPass()
				{
						//NOP
				}

				protected override TelviLor Doc
				{
						get
						{
								return _doc;
						}
				}

				protected override bool GenerationNeeded
				{
						get
						{
								if (!_reflowable)
								{
										return false;
								}
								return base.GenerationNeeded;
						}
				}
				public override int GetPageNo(C1Page page)
				{
						if (GenerationState != GenerationStateEnum.None)
						{
								// While generation is running, page numbering is left to the
								// document.
								return Int32.MinValue;
						}
						return GetMultiDocumentPageNo(page.Index);
				}

				public override int GetPageCount(C1Page page)
				{
						if (GenerationState != GenerationStateEnum.None)
						{
								return Int32.MinValue;
						}
						return GetMultiDocumentPageCount();
				}
				public override void ClearGeneratedInfo()
				{
						base.ClearGeneratedInfo();

						_docPageNumberingChanged = false;
				}
				public override void SetDocument(object document, ProgressRange pr)
				{
						TelviLor pd = (TelviLor)document;
						Stream s = DocumentStorage.GetWriteStream();
						try
						{
								SaveTelviLor(pd, s, pr);
						}
						finally
						{
								DocumentStorage.CloseWriteStream(s);
						}
						m_DocPageCount = pd.Pages.Count;
						_reflowable = pd.Reflowable;
						// A document with pages is treated as generated. An empty one still needs
						// parameters if it shows the tags dialog and has editable tags.
						if (m_DocPageCount > 0)
						{
								m_ParametersExist = false;
								_docPageNumberingChanged = IsDocPageNumberingChanged(pd);
								m_EmfType = pd.EmfType;
								m_UseGdiPlusTextRendering = pd.UseGdiPlusTextRendering;
								BuildAnchors(pd, m_Anchors);
								BuildOutlines(pd);
						}
						else
						{
								m_ParametersExist = pd.ShowTagsInputDialog && pd.HasEditableTags();
								_docPageNumberingChanged = false;
								m_Anchors.Clear();
								m_Outlines.Clear();
						}
				}
				public override object GetDocument(ProgressRange pr)
				{
						Stream s = DocumentStorage.GetReadStream();
						if (s == null)
						{
								return null;
						}
						try
						{
								return LoadTelviLor(s, pr);
						}
						finally
						{
								DocumentStorage.CloseReadStream(s);
						}
				}
				public override Metafile PageAsMetafile(int itemPageIndex, PageDrawParams pdp)
				{
						// Uses _doc directly, so the item must be prepared before this is called.
						return _doc.Pages[itemPageIndex].AsMetafile(_doc.CreationGraphics, pdp);
				}
				public override DocumentLocation ItemDocumentLocationToGlobal(DocumentLocation documentLocation)
				{
						int pageNo = GetMultiDocumentPageNo(documentLocation.PageIndex);
						if (pageNo == Int32.MinValue)
						{
								// Falls back to the location's own page number when the
								// multi-document does not impose one.
								pageNo = documentLocation.PageNo;
						}
						// Example: a location on item page 2 of an item starting at index 10
						// becomes global page index 12.
						return new DocumentLocation(
								pageNo,
								documentLocation.PageIndex + Owner.FirstPageIndex,
								documentLocation.Bounds,
								documentLocation.Units,
								documentLocation.Dpi);
				}
				#endregion
		}
}
