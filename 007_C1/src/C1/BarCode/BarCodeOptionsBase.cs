/*
 * Serves as the base for barcode option sets. Each set holds at most one INotify listener, set
 * through SetNotify, and NotifyChangeValue lets derived setters tell that listener to mark its
 * symbol for rebuild. Static helpers compare and assign encodings by code page, treating null as
 * UTF-8.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace C1.BarCode
{
	public abstract class BarCodeOptionsBase : ICloneable
	{
		internal static readonly Encoding DEFAULT_ENCODING = Encoding.UTF8;

		private INotify m_Notify;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetNotify(INotify notify)
		{
			m_Notify = notify;
		}

		protected void NotifyChangeValue()
		{
			if (m_Notify != null)
			{
				m_Notify.ChangeValue(this);
			}
		}


		public abstract object Clone();
		public abstract void AssignFrom(BarCodeOptionsBase source);

		internal static bool SetEncoding(ref Encoding currentValue, Encoding value)
		{
			// Returns false when nothing changes: either null against a current UTF-8 value, or
			// any encoding with the current code page. currentValue must be non-null.
			if ((value == null && currentValue.CodePage == DEFAULT_ENCODING.CodePage)
				||
				(value != null && currentValue.CodePage == value.CodePage))
			{
				return false;
			}
			currentValue = value ?? DEFAULT_ENCODING;
			return true;
		}

		internal static bool AreEncodingEqual(Encoding v1, Encoding v2)
		{
			// Unlike IsDefaultEncoding, null here equals only null, not UTF-8.
			if (v1 == null && v2 == null)
			{
				return true;
			}
			if (v1 == null || v2 == null)
			{
				return false;
			}
			return (v1.CodePage == v2.CodePage);
		}

		internal static bool IsDefaultEncoding(Encoding encoding)
		{
			return encoding == null || AreEncodingEqual(encoding, DEFAULT_ENCODING);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Two option sets are equal when they have the same runtime type and produce the same
			// ToString text.
			return 
				obj != null && 
				obj.GetType() == this.GetType() &&
				obj.ToString() == this.ToString();
		}

		internal virtual void UpdateBarEngine(BarEngine engine)
		{
		}
	}
}
