using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Tag collection.
	/// </summary>
	public class TagCollection : NamedCollection
	{
		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		/// <param name="owner">Collection owner.</param>
		public TagCollection(ICollectionOwner owner) : base(owner)
		{
		}

		/// <summary>
		/// Adds a tag to the collection.
		/// Attention: tag must have name.
		/// </summary>
		/// <param name="tag">Tag to add.</param>
		/// <returns>Index of the added tag.</returns>
		public int Add(Tag tag)
		{
			return AddInt(tag);
		}

		/// <summary>
		/// Removes the tag from the collection.
		/// </summary>
		/// <param name="tag">Tag to be deleted from collection.</param>
		public void Remove(Tag tag)
		{
			RemoveInt(tag);
		}

		/// <summary>
		/// Return tag index by tag name.
		/// </summary>
		/// <param name="name">Tag name.</param>
		/// <returns>Tag index.</returns>
		public int IndexByName(string name)
		{
			return IndexOfName(name);
		}

		/// <summary>
		/// Gets or sets tag by index.
		/// </summary>
		public new Tag this[int index]
		{
			// The setter writes the list directly through InnerList.
			get { return (Tag)InnerList[index]; }
			set { InnerList[index] = value; }
		}

		/// <summary>
		/// Returns tag with specified tag name.
		/// </summary>
		public new Tag this[string tagName]
		{
			get
			{
				int index = IndexOfName(tagName);
				// Returns null for an unknown name instead of throwing.
				return index == -1 ? null : this[index];
			}
		}
	}
}
