using System;
using System.Drawing.Printing;
using C1.FenleVel.Export;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	/// <summary>
	/// Provides data for PageConfiguringHandler event.
	/// </summary>
	public class PageEventArgs : EventArgs
	{
		private C1Page _page;
		internal PageEventArgs(C1Page page)
		{
			_page = page;
		}
		/// <summary>
		/// Gets the page.
		/// </summary>
		public C1Page Page
		{
			get { return _page; }
		}
	}

	/// <summary>
	/// Provides data for <see cref="PageConfiguringHandler"/>.
	/// </summary>
	public class PageConfigureEventArgs : PageEventArgs
	{
		private PageLayout _pageLayout;

		/// <summary>
		/// PageLayout is writable so a handler can substitute the layout used to configure the
		/// page.
		/// </summary>
		internal PageConfigureEventArgs(C1Page page, PageLayout pageLayout) : base(page)
		{
			_pageLayout = pageLayout;
		}
		/// <summary>
		/// Gets or sets the page layout.
		/// </summary>
		public PageLayout PageLayout
		{
			get { return _pageLayout; }
			set { _pageLayout = value; }
		}
	}


	/// <summary>
	/// Provides data for <see cref="InputValueChangedEventHandler"/>.
	/// </summary>
	public class InputValueChangedEventArgs : EventArgs
	{
		private RenderInputBase _renderObject;

		/// <summary>
		/// Constructs an instance of <see cref="T:InputValueChangedEventArgs"/> with specified parameters.
		/// </summary>
		/// <param name="renderObject">The input value has been changed by.</param>
		public InputValueChangedEventArgs(RenderInputBase renderObject)
		{
			_renderObject = renderObject;
		}

		/// <summary>
		/// Gets RenderObject.
		/// </summary>
		public RenderInputBase RenderObject
		{
			get { return _renderObject; }		
		}
	}
}
