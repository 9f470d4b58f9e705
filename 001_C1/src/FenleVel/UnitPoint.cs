using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Vertex.
	/// </summary>
#if (!MONO && !METRO)
	[TypeConverter(typeof(TypeConverter))]
#endif
	public struct UnitPoint : IC1NativeSerializable
	{
		private Unit _x;
		private Unit _y;

        private static UnitPoint s_Empty = new UnitPoint(Unit.Empty, Unit.Empty);

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		public UnitPoint(Unit x, Unit y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// Convert to string.
		/// </summary>
		public override string ToString()
		{
			return string.Format( "{{X={0}, Y={1}}}",
				_x.ToString(), 
				_y.ToString()
				 );
		}

		public static bool Parse(string s, out UnitPoint result, bool throwException)
		{
			result = Empty;
			string[] coordStr = s.Split(',');

			if(coordStr.Length != 2)
			{
				if(throwException)
					throw new Exception(string.Format(FenleVel.Localization.Strings.InvalidString, s, typeof(UnitPoint).Name));
				else
					return false;
			}

			LengthBase x = LengthBase.Parse(coordStr[0], false);
			if(null != x)
			{
				LengthBase y = LengthBase.Parse(coordStr[1], false);
				if(null != y)
				{
					result.X = (Unit)x;
					result.Y = (Unit)y;
					return true;
				}
			}
			
			if(throwException)
				throw new Exception(string.Format(FenleVel.Localization.Strings.InvalidString, s, typeof(UnitPoint).Name));
			else
				return false;
		}

		/// <summary>
		/// Horizontal coordinate.
		/// </summary>
		public Unit X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Vertical coordinate.
		/// </summary>
		public Unit Y
		{
			get { return _y; }
			set { _y = value; }
		}

		public static UnitPoint Empty
		{
			get 
            {
                return s_Empty;
			}
		}

		#region ! Serialization

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			writer.WriteStruct<Unit>(_x);
			writer.WriteStruct<Unit>(_y);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			reader.ReadStruct<Unit>(ref _x);
			reader.ReadStruct<Unit>(ref _y);
			reader.ReadEnd();
		}
		#endregion

#if (!MONO && !METRO)
		public class TypeConverter : TypeConverterBase
		{
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				UnitPoint up;
				UnitPoint.Parse(str, out up, true);
				return up;
			}

			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				UnitPoint up = (UnitPoint)o;
				return string.Format("{0},{1}", up.X.ToString(), up.Y.ToString());
			}
		}
#endif
	}
}
