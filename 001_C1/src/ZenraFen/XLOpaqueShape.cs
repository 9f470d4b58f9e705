/*
 * Holds a shape's drawing properties as raw key/value pairs without interpreting them.
 * ParseProperties replaces the stored set with the incoming one, and CreateProperties writes the
 * same pairs back out, so they pass through a read and write unchanged. The shape type is set
 * separately through SetShapeType and alone decides IsClientTextbox.
 */
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
	internal class XLOpaqueShape : XLShape
	{
		private Dictionary<ushort, int> _properties;
		private ShapeType _type;
		private Dictionary<ObjectSubType, byte[]> _subTypes;
		private byte[] _data;

		internal XLOpaqueShape() : this((XLSheet)null)
		{
		}

		internal XLOpaqueShape(XLSheet sheet)
			: base(sheet)
		{
			_properties = new Dictionary<ushort, int>();
			_subTypes = new Dictionary<ObjectSubType, byte[]>();
			_type = ShapeType.None;
		}

		//---------------------------------------
		// XLShape members:

		public override bool IsEmpty
		{
			// A shape with no stored properties counts as empty, which makes
			// ShapeCollection.Insert skip it and return null.
			get { return _properties.Count == 0; }
		}

		internal Dictionary<ushort, int> Properties
		{
			get { return _properties; }
		}

		internal override ShapeType ShapeType
		{
			get { return _type; }
		}

		internal override bool IsClientTextbox
		{
			get
			{
				switch (this.ShapeType)
				{
					case ShapeType.Rectangle:
					case ShapeType.RoundRectangle:
					case ShapeType.TextBox:
						return true;
					default:
						return false;
				}
			}
		}

		//-----------------------------------------------------
		// internal members:

		internal byte[] UDefPropData
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		internal Dictionary<ObjectSubType, byte[]> SubTypes
		{
			get { return _subTypes; }
		}

		//-----------------------------------------------------
		// internal members:

		internal void SetShapeType(ShapeType type)
		{
			_type = type;
		}

		protected internal override IDictionary ParseProperties(IDictionary properties)
		{
			var acceptedProps = new Dictionary<ushort, int>();
			_properties.Clear();
			// Each key is cast to ushort and each value unboxed to int, so an entry of any other
			// type throws InvalidCastException. Nothing is added to the returned dictionary,
			// because every pair is stored in _properties.
			foreach (ushort key in properties.Keys)
			{
				_properties.Add(key, (int)properties[key]);
			}

			return acceptedProps;
		}

		protected internal override void CreateProperties(IDictionary properties)
		{
			// shape properties
			foreach (ushort key in _properties.Keys)
			{
				// The target is a non-generic IDictionary, so if it already holds one of these
				// keys, Add throws instead of overwriting.
				properties.Add(key, _properties[key]);
			}
		}
	}
}
