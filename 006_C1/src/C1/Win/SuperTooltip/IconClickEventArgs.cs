using System;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// Provides data for the <see cref="C1SuperErrorProvider.IconClick"/> event.  
    /// </summary>
    public class IconClickEventArgs : EventArgs
    {
        /// <summary>
        /// Values are captured once in the constructor and exposed read-only, so handlers all see
        /// the same click data.
        /// </summary>
        private Control _control;
        private string _error;
        private MouseButtons _button;
        private int _clicks;
        private Point _location;
	
	    /// <summary>
	    /// Initializes a new instance of the <see cref="IconClickEventArgs"/> class. 
	    /// </summary>
	    /// <param name="control">Owner of the C1SuperErrorProvider.</param>
	    /// <param name="error">Error message.</param>
	    /// <param name="button">Specifies the mouse button that was clicked.</param>
	    /// <param name="clicks">Specifies the number of times that the mouse button was clicked.</param>
	    /// <param name="location">Specifies mouse pointer position.</param>
	    public IconClickEventArgs(Control control, string error, MouseButtons button, int clicks, Point location)
	    {
			// No argument is checked; a null control or error is stored as given and returned
			// unchanged.
			_control = control;
			_error = error;
			_button = button;
			_clicks = clicks;
			_location = location;
	    }

        /// <summary>
        /// Gets the control that owns the <see cref="C1SuperErrorProvider"/>. 
        /// </summary>
        public Control Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Gets which mouse button was pressed. 
        /// </summary>
        public MouseButtons Button
        {
            get { return _button; }
        }

        /// <summary>
        /// Gets the number of times the mouse button was pressed and released. 
        /// </summary>
        public int Clicks
        {
            get { return _clicks; }
        }

        /// <summary>
        /// Gets mouse position.  
        /// </summary>
        public Point Location
        {
            get { return _location; }
        }

        /// <summary>
        /// Gets X-axis coordinate (horizontal) of icon on the ErrorProvider.
        /// </summary>
        public int X
        {
            // X and Y are just the components of Location, so they always agree with it.
            get { return _location.X; }
        }

        /// <summary>
        /// Gets Y-axis coordinate (vertical) of icon on the ErrorProvider.
        /// </summary>
        public int Y
        {
            get { return _location.Y; }
        }
    }
}
