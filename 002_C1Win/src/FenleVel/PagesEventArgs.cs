using System;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// The enumeration contains pane pages change (add/insert/remove) types.
	/// </summary>
	public enum PagesChangeTypeEnum
	{
		/// <summary>
		/// Pane has been cleared (new document loading begins).
		/// </summary>
		Reset,
		/// <summary>
		/// Pane has inserted pages (new document loading begins).
		/// </summary>
		PageAdded,
		/// <summary>
		/// Pane has appended pages (a part of some document is loaded).
		/// </summary>
		PageAppended,
		/// <summary>
		/// A page of the pane has been replaced.
		/// </summary>
		PageChanged,
		/// <summary>
		/// A page has been removed from the pane.
		/// </summary>
		PageDeleted,
		/// <summary>
		/// A page has been moved within the pane.
		/// </summary>
		PageMoved,
	}

	/// <summary>
	/// Provides data for PagesChange event.
	/// </summary>
	public class PagesChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Create a new <see cref="PagesChangeEventArgs"/> object with a change type.
		/// </summary>
		/// <param name="changeType">Type of affected change.</param>
		public PagesChangeEventArgs(PagesChangeTypeEnum changeType)
		{
			PagesChangeType = changeType;
		}
		/// <summary>
		/// Create a new <see cref="PagesChangeEventArgs"/> object with a change type.
		/// </summary>
		/// <param name="changeType">Type of affected change.</param>
		/// <param name="newIndex">New index.</param>
		public PagesChangeEventArgs(PagesChangeTypeEnum changeType, int newIndex)
		{
			PagesChangeType = changeType;
			NewIndex = newIndex;
		}
		/// <summary>
		/// Create a new <see cref="PagesChangeEventArgs"/> object with a change type.
		/// </summary>
		/// <param name="changeType">Type of affected change.</param>
		/// <param name="newIndex">New index.</param>
		/// <param name="oldIndex">Old index.</param>
		public PagesChangeEventArgs(PagesChangeTypeEnum changeType, int newIndex, int oldIndex)
		{
			PagesChangeType = changeType;
			NewIndex = newIndex;
			OldIndex = oldIndex;
		}

		/// <summary>
		/// The field contains type of affected change.
		/// </summary>
		public PagesChangeTypeEnum PagesChangeType = PagesChangeTypeEnum.Reset;
		/// <summary>
		/// The field contains new index.
		/// </summary>
		public int NewIndex = -1;
		/// <summary>
		/// The field contains old index.
		/// </summary>
		public int OldIndex = -1;
	}

	/// <summary>
	/// Provides data for PrintClick event.
	/// </summary>
	public class PreviewPrintEventArgs : System.ComponentModel.CancelEventArgs
	{
		private System.Windows.Forms.PrintDialog _printDialog;

		/// <summary>
		/// Create a new <see cref="PreviewPrintEventArgs"/> object.
		/// </summary>
		/// <param name="printDialog">PrintDialog component.</param>
		public PreviewPrintEventArgs(System.Windows.Forms.PrintDialog printDialog)
		{
			_printDialog = printDialog;
		}

		/// <summary>
		/// Indicates PrintDialog component.
		/// </summary>
		public System.Windows.Forms.PrintDialog PrintDialog
		{
			get {return _printDialog;}
		}
	}

	/// <summary>
	/// Provides data for UserAction event.
	/// </summary>
	public class UserActionEventArgs : System.ComponentModel.CancelEventArgs
	{
		private FenleVelActionEnum _previewAction;

		/// <summary>
		/// Create a new <see cref="UserActionEventArgs"/> object.
		/// </summary>
		/// <param name="previewAction">Type of preview action.</param>
		public UserActionEventArgs(FenleVelActionEnum previewAction)
		{
			_previewAction = previewAction;
		}

		/// <summary>
		/// Indicates the type of an action to be performed.
		/// </summary>
		public FenleVelActionEnum PreviewAction
		{
			get { return _previewAction; }
		}
	}
}
