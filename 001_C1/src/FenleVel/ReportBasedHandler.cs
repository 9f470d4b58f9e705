/*
 * Turns a stored report definition into a rendered TelviLor for one item of a multi-document,
 * keeping the definition in m_ReportStorage and the rendered document in DocumentStorage.
 * Generation runs in stages. InternalGeneratePrepareParameters loads the report. The first pass
 * renders it, records the page count and saves the result. The second pass reloads that document,
 * renders again knowing the multi-document page count, rebuilds anchors and outlines, and saves
 * again. Report progress is rescaled into the current stage's range and forwarded to the
 * multi-document, which may request cancellation. m_Report is created in the parameter stage and
 * disposed after the second pass or in InternalFinishGeneration.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using SmartAssembly.Attributes;

using C1.Win;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
		/// <summary>
		/// Base for items holding a report definition. The definition lives in m_ReportStorage and
		/// the rendered TelviLor in DocumentStorage.
		/// </summary>
		internal abstract class ReportBasedHandler : TelviLorBasedHandler
		{
				/// <summary>
				/// Holds the serialized report definition. The inherited DocumentStorage holds the
				/// rendered document.
				/// </summary>
				protected DataStorage m_ReportStorage;

				/// <summary>
				/// The range that ReportLongOperation maps the report's progress into. Each stage
				/// sets it before rendering.
				/// </summary>
				private ProgressRange _reportLongOperationRange;
				protected IC1Report m_Report;
				protected TelviLor m_Doc;

				protected abstract DocumentData CreateDocumentData(byte[] data, string fileName);
				protected abstract void PrepareReport(IC1Report report);
				protected abstract IC1Report ReportFromStream(Stream stream);
				protected abstract void ReportToStream(IC1Report report, Stream stream);

				internal ReportBasedHandler()
				{
						m_ReportStorage = new DataStorage(this);
				}
				public ReportBasedHandler(C1MultiDocumentItem owner)
						: base(owner)
				{
						m_ReportStorage = new DataStorage(this);
				}
				#region Serialization:

				[C1OpenXmlOnlySerializable]
				[C1OpenXmlSerialization(true, "reports")]
				[XmlElement("ReportData")]
				[C1TypeSerialization(C1TypeSerializationEnum.None)]
				private DocumentData SerializeReportData
				{
						get
						{
								// Reads go through the subclass to wrap the stored bytes and file
								// name. Writes hand the data straight back to the storage.
								return CreateDocumentData(m_ReportStorage.Data, m_ReportStorage.FileName);
						}
						set
						{
								m_ReportStorage.SetDocumentData(value);
						}
				}

				[Obfuscation(Exclude = true)]
				[DoNotObfuscate]
				private bool ShouldSerializeDocumentData()
				{
						return !m_ReportStorage.IsEmpty;
				}

				#endregion

				#region Helpers

				private IC1Report GetC1Report()
				{
						// A null stream means nothing is stored, so there is no report.
						Stream s = m_ReportStorage.GetReadStream();
						if (s == null)
						{
								return null;
						}
						try
						{
								IC1Report report = ReportFromStream(s);
								// Points the loaded report's document back at this handler before
								// any rendering happens.
								report.C1DocumentInternal.DocHandler = this;
								return report;
						}
						finally
						{
								// Closed in finally, so the storage stream is released even if
								// ReportFromStream throws.
								m_ReportStorage.CloseReadStream(s);
						}
				}
				private TelviLor GetTelviLor(ProgressRange pr)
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
				private void SetC1Report(IC1Report report)
				{
						Stream s = m_ReportStorage.GetWriteStream();
						try
						{
								ReportToStream(report, s);
						}
						finally
						{
								m_ReportStorage.CloseWriteStream(s);
						}
				}

				private void SetTelviLor(TelviLor doc, ProgressRange pr)
				{
						Stream s = DocumentStorage.GetWriteStream();
						try
						{
								SaveTelviLor(doc, s, pr);
						}
						finally
						{
								DocumentStorage.CloseWriteStream(s);
						}
				}

				private void ReportLongOperation(object sender, LongOperationEventArgs e)
				{
						// Rescales the report's own progress into this stage's share of the
						// overall generation progress.
						double complete = _reportLongOperationRange.ScaleComplete(e.Complete);
						MultiDocument.OnLongOperation(complete, e.CanCancel);
						// Cancellation is set only when the operation allows it and the
						// multi-document has requested a cancel.
						if (e.CanCancel && MultiDocument.Cancel)
						{
								e.Cancel = true;
						}
				}

				private void ReportPagesAdded(IC1Report sender, PagesEventArgs e)
				{
						// Report page indices are item-relative. Adding the item's first page
						// index turns them into multi-document indices: for an item starting at
						// 10, pages added from index 2 are reported from 12.
						MultiDocument.OnPagesAddedInt(Owner.FirstPageIndex + e.FirstPageIndex, e.PageCount);
				}

				#endregion

				#region DocHandlerBase overrides:

				protected override bool InternalGeneratePrepareParameters()
				{
						m_Report = GetC1Report();
						if (m_Report == null)
						{
								return false;
						}
						// A document still held from preparation is disposed and replaced by the
						// freshly loaded report's own document.
						if (m_Doc != null)
						{
								m_Doc.Dispose();
								m_Doc = m_Report.C1DocumentInternal;
						}
						_reportLongOperationRange = GenerateData.ProgressRange;
						m_Report.LongOperation += new LongOperationEventHandler(ReportLongOperation);
						try
						{
								// Any exception while preparing parameters counts as failure
								// (false). The progress handler is detached in finally either way.
								return m_Report.PrepareParameters();
						}
						catch
						{
								return false;
						}
						finally
						{
								m_Report.LongOperation -= new LongOperationEventHandler(ReportLongOperation);
						}
				}

				protected override void InternalGenerateFirstPass()
				{
						PrepareReport(m_Report);
						m_Report.LongOperation += new LongOperationEventHandler(ReportLongOperation);
						m_Report.PagesAdded += new ReportPagesAddedEventHandler(ReportPagesAdded);
						m_Report.StartPageNo = Owner.GetMultiDocumentPageNo(0);
						MultiDocument.OnItemLoaded(Owner, m_Report);
						// Reserves the last c_SerializeProgressPercent of the range for saving.
						// For a range of 0 to 1 with Delta 1, rendering reports into 0 to 0.8 and
						// SetTelviLor into 0.8 to 1.
						_reportLongOperationRange = new ProgressRange(GenerateData.ProgressRange.Min, GenerateData.ProgressRange.Max - GenerateData.ProgressRange.Delta * c_SerializeProgressPercent);
						try
						{
								// Rendering exceptions are swallowed. Whatever pages were produced
								// are still counted and saved in finally.
								m_Report.RenderFirstPass();
						}
						catch
						{
								//NOP
						}
						finally
						{
								m_Report.LongOperation -= new LongOperationEventHandler(ReportLongOperation);
								m_Report.PagesAdded -= new ReportPagesAddedEventHandler(ReportPagesAdded);
								// The first-pass page count lets the owner work out multi-document
								// page numbers before the second pass.
								Owner.PageCount = m_Report.C1DocumentInternal.Pages.Count;
								SetTelviLor(m_Report.C1DocumentInternal, new ProgressRange(_reportLongOperationRange.Max, GenerateData.ProgressRange.Max));
								// Detaches the saved document from the report, so the second pass
								// can attach the stored copy instead.
								m_Report.C1DocumentInternal = null;
						}
				}

				protected override void InternalGenerateSecondPass()
				{
						_reportLongOperationRange = new ProgressRange(GenerateData.ProgressRange.Min, GenerateData.ProgressRange.Max - GenerateData.ProgressRange.Delta * c_SerializeProgressPercent);
						if (m_Doc == null)
						{
								// Loads the first-pass result from storage unless a prepared
								// document is already held.
								m_Doc = GetTelviLor(ProgressRange.Empty);
						}
						m_Report.C1DocumentInternal = m_Doc;
						PrepareReport(m_Report);
						// The second pass is given the total multi-document page count, which the
						// first pass could not know.
						m_Report.PageCount = Owner.GetMultiDocumentPageCount();
						m_Report.LongOperation += new LongOperationEventHandler(ReportLongOperation);
						try
						{
								m_Report.RenderSecondPass();
						}
						catch
						{
								//NOP
						}
						finally
						{
								m_Report.LongOperation -= new LongOperationEventHandler(ReportLongOperation);

								m_DocPageCount = m_Report.C1DocumentInternal.Pages.Count;
								BuildAnchors(m_Report.C1DocumentInternal, m_Anchors);
								BuildOutlines(m_Report.C1DocumentInternal);
								SetTelviLor(m_Report.C1DocumentInternal, new ProgressRange(_reportLongOperationRange.Max, GenerateData.ProgressRange.Max));
								// The report is released after the second pass. m_Doc survives
								// only while the item is prepared.
								m_Report.Cleanup();
								m_Report.Dispose();
								m_Report = null;
								if (!Prepared)
								{
										if (m_Doc != null)
										{
												m_Doc.Dispose();
												m_Doc = null;
										}
								}
						}
				}

				protected override void InternalFinishGeneration()
				{
						// Releases the report when generation ended without the second pass having
						// disposed it.
						if (m_Report != null)
						{
								m_Report.Cleanup();
								m_Report.Dispose();
								m_Report = null;
								if (!Prepared)
								{
										if (m_Doc != null)
										{
												m_Doc.Dispose();
												m_Doc = null;
										}
								}
						}
				}

				protected override void InternalPrepare()
				{
						if (GenerationNeeded)
						{
								// While a pass is in progress, the report's live document is used
								// instead of reloading from storage.
								if (GenerationState == GenerationStateEnum.FirstPass || GenerationState == GenerationStateEnum.SecondPass)
								{
										m_Doc = m_Report.C1DocumentInternal;
										return;
								}
						}
						m_Doc = GetTelviLor(ProgressRange.Empty);
				}

				protected override void InternalUnprepare()
				{
						if (GenerationNeeded)
						{
								if (GenerationState == GenerationStateEnum.FirstPass || GenerationState == GenerationStateEnum.SecondPass)
								{
										// The document is kept during a pass because the report is
										// still rendering into it.
										return;
								}
						}

						if (m_Doc != null)
						{
								m_Doc.Dispose();
								m_Doc = null;
						}
				}

				public override void SetDocument(object document, ProgressRange pr)
				{
						IC1Report r = (IC1Report)document;
						SetC1Report(r);

						// A generated report stores its rendered document together with the page
						// count, anchors and outlines. An ungenerated one records only whether it
						// has dialog parameters and clears the rest.
						if (r.IsGenerated)
						{
								m_ParametersExist = false;

								SetTelviLor(r.C1DocumentInternal, pr);

								m_DocPageCount = r.C1DocumentInternal.Pages.Count;
								BuildAnchors(r.C1DocumentInternal, m_Anchors);
								BuildOutlines(r.C1DocumentInternal);
						}
						else
						{
								m_ParametersExist = r.HasDialogParameters();
								m_DocPageCount = 0;
								m_Anchors.Clear();
								m_Outlines.Clear();
						}
				}

				public override object GetDocument(ProgressRange pr)
				{
						IC1Report r = GetC1Report();
						if (r == null)
						{
								return null;
						}
						TelviLor pd = GetTelviLor(pr);
						// Attaches the stored rendered document when there is one. Otherwise the
						// report definition is returned alone.
						if (pd != null)
						{
								r.C1DocumentInternal = pd;
						}
						return r;
				}

				protected override TelviLor Doc
				{
						get
						{
								return m_Doc;
						}
				}
				#endregion
		}
}
