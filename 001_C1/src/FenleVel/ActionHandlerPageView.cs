namespace C1.FenleVel
{
	using System.Xml.Serialization;
	using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;
    using System.ComponentModel;

	/// <summary>
	/// Represents an action handler that executes <see cref="FenleVelPane.PageView"/>.
	/// </summary>
	public class ActionHandlerPageView : ActionHandlerBase
	{

		[XmlAttribute("Facing")]
        [DefaultValue(false)]
		private bool _facing;
		[XmlAttribute("Continuous")]
        [DefaultValue(false)]
		private bool _continuous;

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = ActionHandlerBase.c_pidFirst + 1000;

		/// <summary>
		/// Ids start at c_pidFirst + 1 rather than c_pidFirst; they must stay stable because stored
		/// documents depend on them.
		/// </summary>
		private const int c_pidFacing = c_pidFirst + 1;
		private const int c_pidContinuous = c_pidFirst + 2;

        internal ActionHandlerPageView()
        {
        }

		/// <summary>
        /// Initializes a new instance of the <see cref="ActionHandlerPageView"/> class.
		/// </summary>
		/// <param name="facing">Whether pages are displayed in facing mode.</param>
		/// <param name="continuous">Whether pages are displayed in continuous mode.</param>
		public ActionHandlerPageView(bool facing, bool continuous) : this()
		{
			_facing = facing;
			_continuous = continuous;
		}

        #region Internal

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);

            // The last argument is the default value; a false flag is not written, so it reads
            // back as the field's default of false.
            writer.WriteBoolProp(c_pidFacing, _facing, false);
            writer.WriteBoolProp(c_pidContinuous, _continuous, false);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidFacing:
                    _facing = reader.ReadBool();
                    break;

                case c_pidContinuous:
                    _continuous = reader.ReadBool();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

		/// <summary>
        /// Gets or sets a value that determines if the preview displays pages in facing mode.
		/// </summary>
		public bool Facing
		{
			get { return _facing; }
			set { _facing = value; }
		}

		/// <summary>
        /// Gets or sets a value that determines if the preview displays pages in continuous mode.
		/// </summary>
		public bool Continuous
		{
			get { return _continuous; }
			set { _continuous = value; }
		}
	}
}
