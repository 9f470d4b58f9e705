using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// An event that provides data for User Action events.
	/// </summary>
	public class UserRibbonPreviewActionEventArgs : CancelEventArgs
	{
		private RibbonPreviewAction _action;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserRibbonPreviewActionEventArgs"/> class.
		/// </summary>
		public UserRibbonPreviewActionEventArgs(RibbonPreviewAction action)
		{
			_action = action;
		}

		/// <summary>
		/// Gets Action of Preview.
		/// </summary>
		public RibbonPreviewAction Action
		{
			get { return _action; }
		}
	}
}
