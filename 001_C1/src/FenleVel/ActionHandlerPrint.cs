namespace C1.FenleVel
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;

	/// <summary>
	/// Represents an action handler that executes <see cref="TelviLor.Print()"/>.
	/// </summary>
	public class ActionHandlerPrint : ActionHandlerBase
	{
        [XmlAttribute("PrinterName")]
        private string _printerName;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = ActionHandlerBase.c_pidFirst + 1000;

        private const int c_pidPrinterName = c_pidFirst;

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerPrint"/> class.
		/// </summary>
		public ActionHandlerPrint()
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerPrint"/> class.
		/// </summary>
		/// <param name="printerName">Name of the printer.</param>
		public ActionHandlerPrint(string printerName) : this()
		{
			_printerName = printerName;
		}

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            // A null or empty printer name is not written, and reads back as an empty string.
            writer.WriteStringPropIfNotEmpty(c_pidPrinterName, _printerName);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidPrinterName:
                    _printerName = reader.ReadString();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

		/// <summary>
		/// Gets or sets the name of the printer.
		/// </summary>
		public string PrinterName
		{
			// Never returns null, so callers cannot tell a printer name that was never set from
			// one set to empty.
			get { return _printerName == null ? string.Empty : _printerName; }
			set { _printerName = value; }
		}

	}
}
