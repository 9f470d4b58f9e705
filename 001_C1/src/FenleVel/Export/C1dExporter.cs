namespace C1.FenleVel.Export
{
	/// <summary>
	/// Represents the Exporter for <see cref="C1dExportProvider"/>.
	/// </summary>
	public class C1dExporter : C1dExporterBase
	{
        /// <summary>
        /// This override only calls the base implementation; it adds no properties of its own for
        /// the native format.
        /// </summary>
        protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesToOptionsForm(f);
        }

        /// <summary>
        /// Gets the <see cref="C1DocumentFormatEnum"/>.
        /// </summary>
        public override C1DocumentFormatEnum C1DocumentFormat
        {
            // This value selects the native format within the shared base exporter.
            get { return C1DocumentFormatEnum.C1d; }
        }

        /// <summary>
        /// Gets the <see cref="ExportProvider"/>.
        /// </summary>
        public override ExportProvider ExportProvider
        {
            // The exporter returns the shared provider instance from ExportProviders rather than
            // creating a new one.
            get { return ExportProviders.C1dExportProvider; }
        }
    }
}
