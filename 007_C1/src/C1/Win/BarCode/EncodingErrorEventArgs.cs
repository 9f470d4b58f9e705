using System;

namespace C1.Win.BarCode
{
    /// <summary>
    /// Specifies the data to be passed when <see cref="C1BarCode.EncodingError"/> event occurs.
    /// </summary>
    public class EncodingErrorEventArgs : EventArgs
    {
        private bool _throwException;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncodingErrorEventArgs"/> class.
        /// </summary>
        public EncodingErrorEventArgs(C1.BarCode.BarCodeException exception)
        {
            // Text starts as the exception message, so a handler that leaves it unchanged shows
            // that message in place of the barcode.
            this.Text = exception.Message;
            this.Exception = exception;
            this.ErrorCode = exception.ErrorCode;
        }

        /// <summary>
        /// Gets or sets the exception that will result in a render error.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Get or sets a value representing text that will display as a barcode when an error happens.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets the error code for this exception.
        /// </summary>
        public C1.BarCode.BarCodeException.EnumErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to throw an exception caught by the <see cref="C1BarCode.EncodingError"/> event.
        /// </summary>
        public bool ThrowException
        {
            get
            {
                return _throwException;
            }
            set
            {
                // Turning rethrow on is refused while Exception is null; turning it off is always
                // allowed.
                if (value && this.Exception == null)
                    throw new ArgumentException("Cannot Throw Null Exception");

                _throwException = value;
            }
        }
    }
}
