namespace com.google.zxing
{
    /// <summary>
    /// These are a set of hints that you may pass to Writers to specify their behavior.
    /// </summary>
    internal enum EncodeHintType
    {
        /// <summary>
        /// Specifies what degree of error correction to use, for example in QR Codes.
        /// Type depends on the encoder. For example for QR codes it's type
        /// {@link com.google.zxing.qrcode.decoder.ErrorCorrectionLevel ErrorCorrectionLevel}.
        /// </summary>
        ERROR_CORRECTION,

        /// <summary>
        /// Specifies what character encoding to use where applicable (type String)
        /// </summary>
        CHARACTER_SET,

        /// <summary>
        /// Specifies the version of MicroQRCode symbol   
        /// </summary>
        MICROQRCODE_VERSION,

        /// <summary>
        /// Specifies the mask pattern for MicroQRCode symbols
        /// </summary>
        MASK
    }
}
