namespace C1.FenleVel
{
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Xml.Serialization;
    using C1.FenleVel.Serialization;
    using C1.FenleVel.Export;
	using C1.FenleVel.NativeSerialization;

	/// <summary>
	/// Represents an action handler that executes saving of document's fragments.
	/// </summary>
    public class ActionHandlerFileSave : ActionHandlerFile
    {
        private ExportProvider _exportProvider;

        /// <summary>
        /// Takes 2001, above ActionHandlerFile's range, so FileName and ExportProvider ids stay
        /// apart.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = ActionHandlerFile.c_pidFirst + 1000;

		private const int c_pidExportProvider = c_pidFirst;

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFileSave"/> class.
		/// </summary>
		public ActionHandlerFileSave()
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFileSave"/> class.
		/// </summary>
        /// <param name="fileName">Name of file.</param>
		public ActionHandlerFileSave(string fileName)
			: base(fileName)
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerFileSave"/> class.
		/// </summary>
        /// <param name="fileName">Name of file.</param>
		/// <param name="exportProvider">Provider to use for exporting document.</param>
		public ActionHandlerFileSave(string fileName, ExportProvider exportProvider)
			: this(fileName)
		{
			_exportProvider = exportProvider;
		}

		#region NativeSerialization

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            // Only the provider's short type name is stored, not the instance or any of its
            // settings.
            writer.WriteStringPropIfNotEmpty(c_pidExportProvider, _exportProvider == null ? null : _exportProvider.GetType().Name);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidExportProvider:
                    {
                        // The name is matched against the registered providers by short type name;
                        // the first match wins, and when nothing matches the field is left
                        // unchanged.
                        var name = reader.ReadString();
                        foreach (ExportProvider exportProvider in ExportProviders.RegisteredProviders)
                        {
                            if (exportProvider.GetType().Name == name)
                            {
                                _exportProvider = exportProvider;
                                break;
                            }
                        }
                    }
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        #endregion

		/// <summary>
		/// Serializer's export provider.
		/// </summary>
        [XmlAttribute("ExportProvider")]
		private string SerializeExportProvider
		{
			// XML-serialization surrogate for ExportProvider, kept in step with the native format:
			// it stores and resolves the provider by type name.
			get
			{
				return (_exportProvider == null) ? null : _exportProvider.GetType().Name;
			}

			set
			{
                // A null or unknown name matches no provider and leaves the current provider in
                // place.
                foreach (ExportProvider exportProvider in ExportProviders.RegisteredProviders)
				{
					if (exportProvider.GetType().Name == value)
					{
						_exportProvider = exportProvider;
						break;
					}
				}
			}
		}

		/// <summary>
        /// Gets or sets the <see cref="ExportProvider"/> to use for exporting document.
		/// </summary>
		public ExportProvider ExportProvider
		{
			get { return _exportProvider; }
			set { _exportProvider = value; }
		}

	}
}
