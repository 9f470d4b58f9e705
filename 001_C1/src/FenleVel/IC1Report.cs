using System;

using C1.Win;

namespace C1.FenleVel
{
	/// <summary>
	/// A report that renders into a <see cref="TelviLor"/> and can be an item of a
	/// <see cref="C1MultiDocument"/>. The report is rendered in two passes: the first builds the
	/// pages, the second runs once the page count of the whole multi-document is known.
	/// </summary>
	public interface IC1Report : IDisposable
	{
		/// <summary>Gets or sets the document the report renders into.</summary>
		TelviLor C1DocumentInternal { get; set; }

		/// <summary>Gets a value indicating whether the report has been rendered.</summary>
		bool IsGenerated { get; }

		/// <summary>Gets or sets the number of the first page of the report.</summary>
		int StartPageNo { get; set; }

		/// <summary>Gets or sets the total page count the second pass prints in page numbers.</summary>
		int PageCount { get; set; }

		/// <summary>Occurs during a long operation; reports progress and allows cancelling.</summary>
		event LongOperationEventHandler LongOperation;

		/// <summary>Occurs when pages were added to the report's document.</summary>
		event ReportPagesAddedEventHandler PagesAdded;

		/// <summary>Prepares the report parameters; returns false if they could not be prepared.</summary>
		bool PrepareParameters();

		/// <summary>Gets a value indicating whether the report has parameters asked for in a dialog.</summary>
		bool HasDialogParameters();

		/// <summary>Renders the first pass.</summary>
		void RenderFirstPass();

		/// <summary>Renders the second pass.</summary>
		void RenderSecondPass();

		/// <summary>Releases what the rendering kept.</summary>
		void Cleanup();
	}
}
