using System;
using System.ComponentModel;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using System.Windows.Forms;

namespace C1.FenleVel
{
	/// <summary>
	/// Base class for all tag's input parameters.
	/// </summary>
	[C1ClassSerialization(true)]
	public abstract class TagInputParams : ICloneable, IC1NativeSerializable
	{
		#region ** native serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// nothing
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// Reads properties until the reader reports none are left, handing each one to
			// NS_DeserializeProp.
			while (reader.ReadProp())
			{
				NS_DeserializeProp(reader);
			}
		}

		/// <summary>
		/// The base has no properties, so unknown ids are skipped here.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
		}
		#endregion ** native serialization

		#region ** public

		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		public TagInputParams()
		{
		}

		/// <summary>
		/// Creates control for this type.
		/// </summary>
		/// <param name="tag">Tag to create control for.</param>
		/// <param name="maxWidth">Max control width.</param>
		/// <returns>Created control.</returns>
		public abstract Control CreateControl(Tag tag, int maxWidth);

		/// <summary>
		/// Checks if specified control has valid value.
		/// </summary>
		/// <param name="control">Control.</param>
		/// <param name="tag">Tag.</param>
		/// <param name="errorMessage">Error message if value is invalid.</param>
		/// <returns>True if the value is valid.</returns>
		public abstract bool CheckValue(Control control, Tag tag, ref string errorMessage);

		/// <summary>
		/// Converts control value to tag value.
		/// </summary>
		/// <param name="control">Control.</param>
		/// <param name="tag">Tag.</param>
		public abstract void ControlValueToTag(Control control, Tag tag);

		/// <summary>
		/// Converts tag value to control.
		/// </summary>
		/// <param name="control">Control.</param>
		/// <param name="tag">Tag.</param>
		public abstract void TagValueToControl(Control control, Tag tag);

		/// <summary>
		/// Assign params from other object.
		/// </summary>
		/// <param name="source">Source object.</param>
		public virtual void AssignFrom(TagInputParams source)
		{
		}

		/// <summary>
		/// Creates a copy of the object.
		/// </summary>
		/// <returns>Copy of the object.</returns>
		public TagInputParams Clone()
		{
			// Every subclass must have a public parameterless constructor, and its AssignFrom must
			// copy all of its settings, since Clone relies on both.
			TagInputParams res = (TagInputParams)GetType().GetConstructor(Type.EmptyTypes).Invoke(null);
			res.AssignFrom(this);
			return res;
		}
		#endregion ** public

		#region ** private/internal

		object ICloneable.Clone()
		{
			return Clone();
		}

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		/// <summary>
		/// Decides if value of tag should be shown while tag editing (or only editor should be shown).
		/// </summary>
		/// <returns>True if the value should be shown.</returns>
		public virtual bool IsShowLabel()
		{
			return true;
		}
		#endregion ** private/internal
	}
}
