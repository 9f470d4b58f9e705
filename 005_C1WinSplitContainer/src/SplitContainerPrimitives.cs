using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// Provides data for the <see cref="C1SplitContainer.DrawHeader"/> event.
	/// </summary>
	public class DrawHeaderEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor fixes graphics and bounds. Only Finished can change, which lets one
		/// handler tell later handlers to stop painting.
		/// </summary>
		Graphics _graphics;
		Rectangle _bounds;
		bool _finished;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.SplitContainer.DrawHeaderEventArgs"/> class.
		/// </summary>
		/// <param name="graphics">The System.Drawing.Graphics to draw with.</param>
		/// <param name="bounds">The bounds of the header.</param>
		public DrawHeaderEventArgs(Graphics graphics, Rectangle bounds)
		{
			_graphics = graphics;
			_bounds = bounds;
		}

		/// <summary>
		/// The graphics context used to draw with.
		/// </summary>
		public Graphics Graphics
		{
			get { return _graphics; }
		}
		
		/// <summary>
		/// The bounds of the header being drawn.
		/// </summary>
		public Rectangle Bounds
		{
			get { return _bounds; }
		}

		/// <summary>
		/// If false, all remaining customer painting event handlers are called.
		/// If true, all remaining customer painting event handlers are ignored.
		/// </summary>
		public bool Finished
		{
			get { return _finished; }
			set { _finished = value; }
		}
	}

	/// <summary>
	/// Provides data for the <see cref="C1SplitContainer.DrawSplitter"/> event.
	/// </summary>
	public class DrawSplitterEventArgs : EventArgs
	{
		/// <summary>
		/// Unlike the header arguments there is no Finished flag, and all three values are fixed at
		/// construction.
		/// </summary>
		Graphics _graphics;
		Rectangle _bounds;
		bool _vertical;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.SplitContainer.DrawSplitterEventArgs"/> class.
		/// </summary>
		/// <param name="graphics">The System.Drawing.Graphics to draw with.</param>
		/// <param name="bounds">The bounds of the splitter.</param>
		/// <param name="vertical">If true, the splitter is vertical.</param>
		public DrawSplitterEventArgs(Graphics graphics, Rectangle bounds, bool vertical)
		{
			_graphics = graphics;
			_bounds = bounds;
			// Vertical lets a handler orient its drawing inside Bounds without inferring it from
			// the rectangle's shape.
			_vertical = vertical;
		}

		/// <summary>
		/// The graphics context used to draw with.
		/// </summary>
		public Graphics Graphics
		{
			get { return _graphics; }
		}
		
		/// <summary>
		/// The bounds of the splitter being drawn.
		/// </summary>
		public Rectangle Bounds
		{
			get { return _bounds; }
		}
		
		/// <summary>
		/// Specifies whether the visual style is vertical or horizontal.
		/// </summary>
		public bool Vertical
		{
			get { return _vertical; }
		}
	}
}
