using System;
using System.ComponentModel;

using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	#region LengthRef class

	/// <summary>
	/// Length class <see cref="LengthRef"/>.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
	public class LengthRef : LengthBase
	{
		#region UnitRefElem structure
		/// <summary>
		/// Element of LengthRef.
		/// </summary>
		public struct UnitRefElem : IC1NativeSerializable
		{
			/// <summary>
			/// Source of the reference.
			/// </summary>
			public ReferenceEnum Source;
			/// <summary>
			/// Source name, if the typeof(Source) is <see cref="ReferenceEnum.Name"/>.
			/// </summary>
			public string SourceName;
			/// <summary>
			/// Source number, if the typeof(Source) is <see cref="ReferenceEnum.Id"/>, <see cref="ReferenceEnum.Page"/>, <see cref="ReferenceEnum.Column"/> or <see cref="ReferenceEnum.PageIndex"/>.
			/// </summary>
			public int SourceNo;

			/// <summary>
			/// Initializes a new instance of the <see cref="UnitRefElem"/> structure.
			/// </summary>
			/// <param name="source">Source of the element.</param>
			public UnitRefElem(ReferenceEnum source)
			{
				// Without a name, and with number 0, which ToString prints for a page, column or
				// page index.
				this.Source = source;
				this.SourceName = null;
				this.SourceNo = 0;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="UnitRefElem"/> structure.
			/// </summary>
			/// <param name="source">Source of the element.</param>
			/// <param name="sourceName">Source name, depends on <paramref name="source"/> param.</param>
			/// <param name="sourceNo">Source number, depends on <paramref name="source"/> param.</param>
			public UnitRefElem(ReferenceEnum source, string sourceName, int sourceNo)
			{
				this.Source = source;
				this.SourceName = sourceName;
				this.SourceNo = sourceNo;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="UnitRefElem"/> structure.
			/// </summary>
			/// <param name="source">Source of the element.</param>
			/// <param name="sourceNo">Source number, depends on <paramref name="source"/> param.</param>
			public UnitRefElem(ReferenceEnum source, int sourceNo)
			{
				this.Source = source;
				this.SourceName = null;
				this.SourceNo = sourceNo;
			}
			/// <summary>
			/// Initializes a new instance of the <see cref="UnitRefElem"/> structure.
			/// </summary>
			/// <param name="sourceName">Source name.</param>
			public UnitRefElem(string sourceName)
			{
				this.Source = ReferenceEnum.Name;
				this.SourceName = sourceName;
				this.SourceNo = 0;
			}

			/// <summary>
			/// Overridden. Converts the value of the <see cref="UnitRefElem"/> to its equivalent string representation.
			/// </summary>
			public override string ToString()
			{
				if (Source == ReferenceEnum.Name) return SourceName;
				if (Source == ReferenceEnum.Id) return SourceNo.ToString();
				// A negative number, as in the predefined page references with -1, prints without
				// a number, so "Page.Width" parses back to SourceNo 0 rather than -1.
				if ((Source == ReferenceEnum.Page || Source == ReferenceEnum.Column || Source == ReferenceEnum.PageIndex) && SourceNo >= 0)
					return Source.ToString() + SourceNo.ToString();
				return Source.ToString();
			}

			void IC1NativeSerializable.Serialize(C1WriterBase writer)
			{
				// Fields are written in the order Source, SourceName, SourceNo; Deserialize reads
				// them back in the same order, so the two must change together.
				writer.WriteEnum((int)this.Source);
				writer.WriteString(SourceName);
				writer.WriteInt(SourceNo);
			}
			void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
			{
				this.Source = (ReferenceEnum)reader.ReadEnum();
				SourceName = reader.ReadString();
				SourceNo = reader.ReadInt();
				// Consumes the end marker of this element.
				reader.ReadEnd();
			}
		}
		#endregion

		#region Predefined class
		/// <summary>
		/// Contains a collection of predefined instances of LengthRef.
		/// </summary>
		public sealed class Predefined
		{
			static private LengthRef s_ParentLeft = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Left);
			static private LengthRef s_ParentTop = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Top);
			static private LengthRef s_ParentRight = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Right);
			static private LengthRef s_ParentBottom = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Bottom);
			static private LengthRef s_ParentWidth = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Width);
			static private LengthRef s_ParentHeight = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Height);
			static private LengthRef s_PrevRight = new LengthRef(ReferenceEnum.Prev, DimensionEnum.Right);
			static private LengthRef s_PrevBottom = new LengthRef(ReferenceEnum.Prev, DimensionEnum.Bottom);
			static private LengthRef s_PrevHeight = new LengthRef(ReferenceEnum.Prev, DimensionEnum.Height);
			static private LengthRef s_NextHeight = new LengthRef(ReferenceEnum.Next, DimensionEnum.Height);
			static private LengthRef s_Parent = new LengthRef(ReferenceEnum.Parent, DimensionEnum.Default);
			static private LengthRef s_Self = new LengthRef(ReferenceEnum.Self, DimensionEnum.Default);
			static private LengthRef s_SelfWidth = new LengthRef(ReferenceEnum.Self, DimensionEnum.Width);
			static private LengthRef s_SelfHeight = new LengthRef(ReferenceEnum.Self, DimensionEnum.Height);
			/// <summary>
			/// Page number -1 prints as plain "Page".
			/// </summary>
			static private LengthRef s_PageWidth = new LengthRef(new LengthRef.UnitRefElem(ReferenceEnum.Page, -1), DimensionEnum.Width);
			static private LengthRef s_PageHeight = new LengthRef(new LengthRef.UnitRefElem(ReferenceEnum.Page, -1), DimensionEnum.Height);

			static LengthRef[] s_Values;
		
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent left.
			/// </summary>
			static public LengthRef ParentLeft { get {return s_ParentLeft;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent top.
			/// </summary>
			static public LengthRef ParentTop { get {return s_ParentTop;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent width.
			/// </summary>
			static public LengthRef ParentWidth { get {return s_ParentWidth;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent height.
			/// </summary>
			static public LengthRef ParentHeight { get {return s_ParentHeight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to previous right.
			/// </summary>
			static public LengthRef PrevRight { get {return s_PrevRight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to previous bottom.
			/// </summary>
			static public LengthRef PrevBottom { get {return s_PrevBottom;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to previous height.
			/// </summary>
			static public LengthRef PrevHeight { get {return s_PrevHeight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to next height.
			/// </summary>
			static public LengthRef NextHeight { get {return s_NextHeight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent.
			/// </summary>
			static public LengthRef Parent { get {return s_Parent;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to self.
			/// </summary>
			static public LengthRef Self { get {return s_Self;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent right.
			/// </summary>
			static public LengthRef ParentRight { get {return s_ParentRight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to parent bottom.
			/// </summary>
			static public LengthRef ParentBottom { get {return s_ParentBottom;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to self width.
			/// </summary>
			static public LengthRef SelfWidth { get {return s_SelfWidth;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to self height.
			/// </summary>
			static public LengthRef SelfHeight { get {return s_SelfHeight;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to page width.
			/// </summary>
			static public LengthRef PageWidth { get {return s_PageWidth;} }
			/// <summary>
			/// Gets predefined instance of the LengthRef connected to page height.
			/// </summary>
			static public LengthRef PageHeight { get {return s_PageHeight;} }

			/// <summary>
			/// Initializes the array of predefined references.
			/// </summary>
			static Predefined()
			{
				// The parser hands out these instances when it matches one of them, so they are
				// shared and must not be modified.
				s_Values = new LengthRef[] {
					 s_ParentLeft ,s_ParentTop ,s_ParentRight ,s_ParentBottom
					,s_ParentWidth ,s_PrevHeight ,s_PrevRight
					,s_PrevBottom ,s_PrevHeight ,s_NextHeight ,s_Parent ,s_SelfWidth
					,s_SelfHeight ,s_PageWidth ,s_PageHeight ,s_Self
				};
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="Predefined"/> class.
			/// </summary>
			public Predefined()
			{}
	
			/// <summary>
			/// Gets array of predefined instance of the LengthRef.
			/// </summary>
			static public LengthRef[] Values { get { return s_Values; } }
		}
		#endregion

		UnitRefElem[] _elements;
		DimensionEnum _dimension;

		/// <summary>
		/// Initializes a new instance of the <see cref="LengthRef"/> class.
		/// </summary>
		internal LengthRef()
		{}
		/// <summary>
		/// Initializes a new instance of the <see cref="LengthRef"/> class.
		/// </summary>
		/// <param name="s">String to convert to the LengthRef instance.</param>
		public LengthRef(string s)
		{
			LengthBase.ParseLengthRef(s, true, ref _elements, ref _dimension);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LengthRef"/> class.
		/// </summary>
		/// <param name="elements">Reference elements.</param>
		/// <param name="dimension">Dimension of the length.</param>
		public LengthRef(UnitRefElem[] elements, DimensionEnum dimension)
		{
			// Stores the caller's array as it is; changes to it later also change this length.
			_elements = elements;
			_dimension = dimension;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LengthRef"/> class.
		/// </summary>
		/// <param name="element">Reference element.</param>
		/// <param name="dimension">Dimension of the length.</param>
		public LengthRef(UnitRefElem element, DimensionEnum dimension)
		{
			_elements = new UnitRefElem[] {element};
			_dimension = dimension;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LengthRef"/> class.
		/// </summary>
		/// <param name="source">Reference element.</param>
		/// <param name="dimension">Dimension of the length.</param>
		public LengthRef(ReferenceEnum source, DimensionEnum dimension)
		{
			_elements = new UnitRefElem[] {new UnitRefElem(source)};
			_dimension = dimension;
		}

		/// <summary>
		/// Changes the dimension in place, which affects every holder of this instance.
		/// </summary>
		internal void SetDimension(DimensionEnum dimension)
		{
			_dimension = dimension;
		}

		/// <summary>
		/// Elements are compared pairwise with the struct's value equality, so order matters: the
		/// dimension and every element must match.
		/// </summary>
		internal bool Equals(UnitRefElem[] elements, DimensionEnum dimension)
		{
			if (_dimension != dimension ||
				_elements.Length != elements.Length) return false;
			for(int i = 0; i < _elements.Length; i++)
				if (!_elements[i].Equals(elements[i])) return false;
			return true;
		}

		/// <summary>
		/// Overridden. Determines whether the specified Object is equal to the LengthRef.
		/// </summary>
		public override bool Equals(object obj)
		{
			LengthRef or = obj as LengthRef;
			if (or == null) return base.Equals(obj);
			return this.Equals(or._elements, or._dimension);
		}
		/// <summary>
		/// Overridden. Returns a hash code for the LengthRef.
		/// </summary>
		public override int GetHashCode()
		{
			// XOR of the elements ignores their order; equal references still give equal hashes.
			int hash = 0;
			foreach(UnitRefElem elem in _elements) hash ^= elem.GetHashCode();
			return hash ^ (int)_dimension;
		}
		/// <summary>
		/// Overridden. Converts the value of the LengthRef to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(UnitRefElem elem in _elements)
			{
				sb.Append(elem.ToString());
				sb.Append('.');
			}
			// The dimension is always appended, "Default" included, e.g. "Parent.Width"; the
			// parser accepts "default" as the last segment, so the text round-trips.
			sb.Append(this.Dimension.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Gets elements of the reference.
		/// </summary>
		public UnitRefElem[] Elements 
		{
			get { return _elements; }
		} // Elements

		/// <summary>
		/// Gets dimension of the reference.
		/// </summary>
		public DimensionEnum Dimension 
		{
			get { return _dimension; }
		} // Dimension
	} // LengthRef
	#endregion LengthRef class
} // FenleVel
