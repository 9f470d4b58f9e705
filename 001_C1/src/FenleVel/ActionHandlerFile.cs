namespace C1.FenleVel
{
	using System.Windows.Forms;
    using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;
    using System.ComponentModel;

	/// <summary>
	/// Represents a base file action handler class.
	/// </summary>
    abstract public class ActionHandlerFile : ActionHandlerBase
	{
        [XmlAttribute("FileName")]
        private string _fileName;

        /// <summary>
        /// The value is 1001, in the same id range ActionHandlerPrint and ActionHandlerPageView
        /// use; this is harmless because those classes never share a chain.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = ActionHandlerBase.c_pidFirst + 1000;

		private const int c_pidFileName = c_pidFirst;

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFile"/> class.
		/// </summary>
		public ActionHandlerFile()
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFile"/> class.
		/// </summary>
        /// <param name="fileName">Name of file.</param>
        public ActionHandlerFile(string fileName)
        {
            _fileName = fileName;
        }

		#region AfterSerialize/BeforeSerialize/AfterDeserialize

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            // A null or empty name writes nothing, and FileName reads back as an empty string
            // either way.
            writer.WriteStringPropIfNotEmpty(c_pidFileName, _fileName);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidFileName:
                    _fileName = reader.ReadString();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        #endregion

		/// <summary>
        /// Gets or sets the name of file.
		/// </summary>
		public string FileName
		{
			// Never returns null; a null field is reported as an empty string.
			get { return _fileName == null ? string.Empty : _fileName; }
			set { _fileName = value; }
		}

    }
}
