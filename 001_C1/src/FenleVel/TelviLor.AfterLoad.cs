using System;

namespace C1.FenleVel
{
	public partial class TelviLor
	{
		#region Creation graphics after deserialization

		/// <summary>
		/// Called once a document has been read (native or XML): the creation graphics are rebuilt
		/// for the creation device and printer stored with the document. A document stored without
		/// creation settings (no creation dpi read) takes the process-wide measurement device, as
		/// a new document does. A stored printer that cannot be opened here is replaced by the best
		/// printer, or by the screen; the stored device and printer name are kept, so they are
		/// written back unchanged.
		/// </summary>
		private void InitCreationGraphicsAfterDeserialization()
		{
			if (_creationGraphicsHolder != null)
			{
				_creationGraphicsHolder.Dispose();
				_creationGraphicsHolder = null;
			}

			if (_deserializedCreationDpi <= 0)
			{
				_creationPropertiesChanged = false;
				InitCreationGraphics();
				return;
			}

			EnsureMeasurementDeviceCreated();
			_creationGraphicsHolder = CreateCreationGraphicsHolder(_creationDevice, _creationPrinterName,
				out _actualCreationDevice, out _actualCreationPrinterName);
			_creationPropertiesChanged = true;
		}

		/// <summary>
		/// Called when the designer has finished setting the creation properties (EndInit) and by
		/// SetCreationDevice: when the creation device or printer were set, the creation graphics
		/// are rebuilt for them; otherwise they stay as they are (made on first use from the
		/// process-wide measurement device). A printer that cannot be opened falls back to the
		/// best printer or the screen instead of failing the load of the form.
		/// </summary>
		private void InitCreationGraphicsAfterDesignTimeDeserialization()
		{
			if (!_creationPropertiesChanged)
				return;

			EnsureMeasurementDeviceCreated();
			MeasurementDeviceEnum actualDevice;
			string actualPrinterName;
			GraphicsHolder holder = CreateCreationGraphicsHolder(_creationDevice, _creationPrinterName,
				out actualDevice, out actualPrinterName);
			if (_creationGraphicsHolder != null)
				_creationGraphicsHolder.Dispose();
			_creationGraphicsHolder = holder;
			_actualCreationDevice = actualDevice;
			_actualCreationPrinterName = actualPrinterName;
		}

		/// <summary>
		/// Makes the reference graphics for the creation device <paramref name="device"/> and
		/// printer <paramref name="printerName"/>: a named printer by its information context, the
		/// best printer when no name is given (or the named one can't be opened), the screen for
		/// <see cref="MeasurementDeviceEnum.Screen"/> or when no printer fits. Never throws for a
		/// missing printer.
		/// </summary>
		private static GraphicsHolder CreateCreationGraphicsHolder(MeasurementDeviceEnum device, string printerName,
			out MeasurementDeviceEnum actualDevice, out string actualPrinterName)
		{
			GraphicsHolder holder = null;
			if (device == MeasurementDeviceEnum.Printer)
			{
				if (!string.IsNullOrEmpty(printerName))
				{
					IntPtr dc = IntPtr.Zero;
					try
					{
						dc = PrinterUtil.CreatePrinterIC(printerName);
					}
					catch (Exception)
					{
						dc = IntPtr.Zero;
					}
					if (dc != IntPtr.Zero)
					{
						actualDevice = MeasurementDeviceEnum.Printer;
						actualPrinterName = printerName;
						return GraphicsHolder.FromDC(dc);
					}
				}
				try
				{
					SelectBestMeasurementDevice(false, out actualDevice, out actualPrinterName, out holder);
					if (holder != null)
						return holder;
				}
				catch (Exception)
				{
					holder = null;
				}
			}
			actualDevice = MeasurementDeviceEnum.Screen;
			actualPrinterName = null;
			return GraphicsHolder.FromScreen();
		}

		/// <summary>
		/// After an XML load (.c1d/.c1dx): the render objects of the body and of the page layouts
		/// were added to their collections before their document part knew the document, so the
		/// document is given to them (and through them to their children) here. The native loader
		/// gives it while reading.
		/// </summary>
		private void SetDocumentOfLoadedObjects()
		{

			if (Body != null && Body.Children != null)
			{
				foreach (RenderObject ro in Body.Children)
					ro.SetDocument(this);
			}
			if (PageLayouts != null)
			{
				foreach (PageLayoutKindEnum kind in new PageLayoutKindEnum[] { PageLayoutKindEnum.Default,
					PageLayoutKindEnum.FirstPage, PageLayoutKindEnum.LastPage, PageLayoutKindEnum.EvenPages, PageLayoutKindEnum.OddPages })
				{
					PageLayout pl = PageLayouts[kind];
					if (pl != null)
						pl.SetDocument(this);
				}
			}
		}

		/// <summary>
		/// Called when a load has finished (references resolved): the fragments read with the
		/// pages are put in the fragments of their objects where they are not yet (an XML load
		/// doesn't; the native loader adds them while reading).
		/// </summary>
		internal void AfterLoad()
		{
			if (Body != null && Body.Children != null)
			{
				foreach (RenderObject ro in Body.Children)
					SetCellsOfLoadedObjects(ro);
			}
			if (Pages == null)
				return;
			foreach (C1Page page in Pages)
			{
				if (!page.HasFragments)
					continue;
				foreach (RenderFragment rf in page.Fragments)
					AddLoadedFragmentToObject(rf);
			}
		}

		/// <summary>
		/// The objects of the cells of loaded tables know their cells again (an XML load sets the
		/// cell's object by reference, past the setter that tells the object its cell).
		/// </summary>
		private static void SetCellsOfLoadedObjects(RenderObject ro)
		{
			RenderTable table = ro as RenderTable;
			if (table != null && table.Cells != null)
			{
				foreach (TableCell cell in table.Cells)
				{
					RenderObject cellObject = cell.RenderObject;
					if (cellObject != null && cellObject.TableCellInt == null)
						cellObject.TableCellInt = cell;
				}
			}
			if (ro.HasChildren)
			{
				foreach (RenderObject child in ro.Children)
					SetCellsOfLoadedObjects(child);
			}
		}

		private static TelviLor AfterLoad(TelviLor doc)
		{
			if (doc != null)
				doc.AfterLoad();
			return doc;
		}

		private static void AddLoadedFragmentToObject(RenderFragment rf)
		{
			RenderObject ro = rf.RenderObject;
			if (ro != null && ro.Fragments.IndexOf(rf) < 0)
				ro.Fragments.AddWhenDeserialize(rf);
			if (rf.HasChildren)
			{
				foreach (RenderFragment child in rf.Children)
					AddLoadedFragmentToObject(child);
			}
		}

		#endregion
	}
}
