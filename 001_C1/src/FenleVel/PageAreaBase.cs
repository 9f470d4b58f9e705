namespace C1.FenleVel
{
	using System.Xml.Serialization;
	using System.ComponentModel;
	using C1.FenleVel.Serialization;
	using C1.FenleVel.NativeSerialization;

	/// <summary>
	/// Represents a generic page part.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[C1ClassSerialization(true)]
	public abstract class PageAreaBase : IC1NativeSerializable
	{
		#region ** serialization ids

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		/// <summary>
		/// Property ids are serialized as numbers. Derived classes must use ids beyond c_pidFirst,
		/// and existing values must not change.
		/// </summary>
		private const int c_pidBounds			= c_pidFirst;

		#endregion

		#region ** fields

		[XmlAttribute("Bounds")]
		private RectangleD m_Bounds;

		#endregion

		#region ** serialization

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// Empty bounds are not written, so after reading, a missing id leaves m_Bounds at its
			// default.
			writer.WriteRectangleDPropIfNotEmpty(c_pidBounds, m_Bounds);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
			{
				NS_DeserializeProp(reader);
			}
		}

		/// <summary>
		/// Unknown ids are ignored here; derived classes override this to read their own ids and
		/// call the base for the rest.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidBounds:
					m_Bounds = reader.ReadRectangleD();
					break;
			}
		}

		#endregion

		#region ** IC1NativeSerializable interface
		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}
		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}
		#endregion

		#region ** internal
		internal virtual void InternalClearTemporaryInfo()
		{
		}
		internal virtual void ClearTemporaryInfo()
		{
			InternalClearTemporaryInfo();
		}
		/// <summary>
		/// Sets the bounds of the object.
		/// </summary>
		/// <param name="x">New X coordinate of the rectangle.</param>
		/// <param name="y">New Y coordinate of the rectangle.</param>
		/// <param name="width">New width of the object.</param>
		/// <param name="height">New height of the object.</param>
		internal void SetBounds(double x, double y, double width, double height)
		{
			m_Bounds = new RectangleD(x, y, width, height);
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Gets page this area is associated with.
		/// </summary>
		public abstract C1Page Page { get;}

		/// <summary>
		/// Gets document this page is associated with.
		/// </summary>
		public TelviLor Document
		{
			// Throws if Page is null.
			get
			{
				return this.Page.Document;
			}
		}
		/// <summary>
		/// Gets the bounds of this area.
		/// </summary>
		public RectangleD Bounds
		{
			get
			{
				return m_Bounds;
			}
		}
		#endregion
	}
}
