using System;
using System.Drawing.Printing;

namespace C1.FenleVel
{
	/// <summary>Represents a method that handles an event about a page.</summary>
	public delegate void PageEventHandler(TelviLor sender, PageEventArgs e);

	/// <summary>Represents a method that handles the PageConfigure event.</summary>
	public delegate void PageConfigureEventHandler(object sender, PageConfigureEventArgs e);

	/// <summary>Represents a method that handles an event about a range of pages.</summary>
	public delegate void PagesEventHandler(object sender, PagesEventArgs e);

	/// <summary>Represents a method that handles the PagesAdded event of a report.</summary>
	public delegate void ReportPagesAddedEventHandler(IC1Report sender, PagesEventArgs e);

	/// <summary>Represents a method that handles an event about an item of a <see cref="C1MultiDocument"/>.</summary>
	public delegate void MultiDocumentItemEventHandler(object sender, MultiDocumentItemEventArgs e);

	/// <summary>Represents a method that handles the ItemLoaded event of a <see cref="C1MultiDocument"/>.</summary>
	public delegate void MultiDocumentItemLoadedEventHandler(object sender, MultiDocumentItemLoadedEventArgs e);

	/// <summary>Represents a method that handles the InputValueChanged event.</summary>
	public delegate void InputValueChangedEventHandler(object sender, InputValueChangedEventArgs e);

	/// <summary>Represents a method that handles the AdjustPrintPage event of <see cref="C1PrintManager"/>.</summary>
	public delegate void AdjustPrintPageEventHandler(object sender, AdjustPrintPageEventArgs e);

	/// <summary>Represents a method that handles the QueryPageSettings event of <see cref="C1PrintManager"/>.</summary>
	public delegate void PrintQueryPageSettingsEventHandler(object sender, QueryPageSettingsEventArgs e);
}

namespace C1.Win
{
	/// <summary>Represents a method that handles the LongOperation event.</summary>
	public delegate void LongOperationEventHandler(object sender, LongOperationEventArgs e);

	/// <summary>
	/// Provides data for the LongOperation event, raised during lengthy operations
	/// (generating, loading, saving, exporting, printing a document).
	/// </summary>
	public class LongOperationEventArgs : EventArgs
	{
		private double _complete;
		private bool _canCancel;
		private bool _cancel;

		/// <summary>Initializes a new instance that cannot be cancelled.</summary>
		/// <param name="complete">The part of the operation done, from 0 to 1.</param>
		public LongOperationEventArgs(double complete) : this(complete, false)
		{
		}

		/// <summary>Initializes a new instance.</summary>
		/// <param name="complete">The part of the operation done, from 0 to 1.</param>
		/// <param name="canCancel">Whether the operation can be cancelled.</param>
		public LongOperationEventArgs(double complete, bool canCancel)
		{
			_complete = complete;
			_canCancel = canCancel;
		}

		/// <summary>Gets the part of the operation done, from 0 to 1.</summary>
		public double Complete
		{
			get { return _complete; }
		}

		/// <summary>Gets whether the operation can be cancelled.</summary>
		public bool CanCancel
		{
			get { return _canCancel; }
		}

		/// <summary>Gets or sets whether to cancel the operation (used only if <see cref="CanCancel"/> is true).</summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
	}
}
