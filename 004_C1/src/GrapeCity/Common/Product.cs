/*
 * Base for license product identities: two products are equal, and hash alike, exactly when their
 * Guids match, whatever their concrete types.
 */
using System;

namespace GrapeCity.Common
{
	internal abstract class Product
	{
		public abstract Guid Guid
		{
			get;
		}

		public abstract string Name
		{
			get;
		}

		public abstract Version Version
		{
			get;
		}

		public virtual bool AllowLicenseInLibrary { get { return false; } }

		public override bool Equals(object obj)
		{
			var other = obj as Product;
			return other != null && this.Guid == other.Guid;
		}

		public override int GetHashCode()
		{
			return Guid.GetHashCode();
		}
	}
}
