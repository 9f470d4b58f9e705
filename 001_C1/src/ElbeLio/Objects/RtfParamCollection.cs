using System;

using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using C1.ElbeLio.Canvas;
using System.Drawing.Imaging;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Implements record of name and value of an named RTF element.
	/// </summary>
	internal class RtfParamCollection : RtfObject, IEnumerable
	{
        #region Private Fields
        /// <summary>
        /// Values are kept in insertion order. The hash maps each name to its index in the list,
        /// and these indexes must stay in step when an entry is removed.
        /// </summary>
        private List<object> _list;
		private Dictionary<string, int> _hash;
        #endregion

        #region Internal Constructors
        internal RtfParamCollection(RtfObject owner) : base(owner)
		{
			_hash = new Dictionary<string, int>();
			_list = new List<object>();
        }
        #endregion

        #region Public Members

        /// <summary>
        ///  Gets the enumerator of the parameter values.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/> over the parameter values.</returns>
        IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

        /// <summary>
        ///  Gets the number of parameters contained in the RtfParamCollection.
        /// </summary>
        /// <value>
        ///   The count of the parameter in the RtfParamCollection.
        /// </value>
        public int Count { get { return _list.Count; } }

		/// <summary>
		///  Gets a name of value with that corresponding index.
		/// </summary>
		/// <param name="index">The index value.</param>
		/// <returns>Name of value with that corresponding index.</returns>
		public virtual string this[int index]
		{
			get
			{
				// Reverse lookup is a linear scan over the names. An index that has no name gives
				// an empty string.
				foreach (var key in _hash.Keys)
				{
					if (_hash[key] == index)
						return key;
				}
				return string.Empty;
			}
		}

		/// <summary>
		///  Gets the parameter by parameter name.
		/// </summary>
		/// <param name="name">The parameter name.</param>
		/// <value>
		///  The parameter value.
		/// </value>
		public virtual object this[string name]
		{
			get
			{
				if (_hash.ContainsKey(name))
				{
					int i = _hash[name];
					if (i >= 0 && i < _list.Count)
						return _list[i];
				}

				return null;
			}

			set
			{
				// When the stored index is out of range, nothing is written and nothing is added.
				if (_hash.ContainsKey(name))
				{
					int i = _hash[name];
					if (i >= 0 && i < _list.Count)
					{
						_list[i] = value;
						return;
					}
				}
				else
				{
					// A new name takes the next list index, which keeps the hash and list aligned.
					int c = _list.Count;
					_list.Add(value);
					_hash.Add(name, c);
				}
			}
		}

        /// <summary>
        /// Removes all record from the collection of record of name and value of an named RTF element.
        /// </summary>
        public virtual void Clear()
		{
			_list.Clear();
			_hash.Clear();
		}

		/// <summary>
		///   Gets whether the RtfParamCollection contains a specific parameter names.
		/// </summary>
		/// <param name="name">The parameter name.</param>
		/// <returns>True if the parameter exists in the collecion; otherwise false.</returns>
		public bool Contains(string name)
		{
			return _hash.ContainsKey(name);
		}

        /// <summary>
        /// Gets a index value of value with that corresponding name.
        /// </summary>
        /// <param name="name">The name value.</param>
        /// <returns>
        /// Gets a index value of value with that corresponding name.
        /// The value is greater than or equal to 0 if a value with that specified name has been found;
        /// otherwise -1.
        /// </returns>
        public int IndexOf(string name)
		{
			if (_hash.ContainsKey(name))
				return _hash[name];

			return -1;
		}

		/// <summary>
		///   Removes the value with the specified key.
		/// </summary>
		/// <param name="name">The name of the value to remove.</param>
		public void Remove(string name)
		{
			if (_hash.ContainsKey(name))
			{
				int i = _hash[name];
				if (i >= 0 && i < _list.Count)
				{
					_list.RemoveAt(i);
					// Later indexes shift down by one to follow RemoveAt. Keys are copied first
					// because the dictionary is changed while looping.
					foreach (var key in new List<string>(_hash.Keys))
						if (_hash[key] > i)
							_hash[key]--;
				}

				// The name is removed even if its index was out of range.
				_hash.Remove(name);
			}
		}
        #endregion

        #region Internal Protected Members
        /// <summary>
        /// Reads an RTF content from string of RTF source.
        /// </summary>
        /// <param name="reader">The <see cref="RtfReader"/> that contains RTF source.</param>
        internal override void Read(RtfReader reader)
		{
			string name = null;
			int depth = reader.Depth;
			bool isName = false;
			bool isValue = false;

			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.TextAttribute:
						if (reader.Value != string.Empty)
						{
							if (isName)
							{
								name = reader.Value;
							}
							else
							{
								if (isValue)
								{
									// A value is taken only after a "sv" control and goes under
									// the most recent "sn" name. A stale name from an earlier pair
									// would be reused.
									ElbeLioDocument.RtfTest(name != null && name.Length > 0);
									this[name] = Parse(name, reader.Value);
									isValue = false;
								}
								else
									RtfInnerDocument.RtfFormat(reader);
							}
						}

						isName = false;
						break;

					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							case "sp":
								break;

							case "sn":
								isName = true;
								break;

							case "sv":
								isValue = true;
								// A "pib" value is a picture group, so it is read as a picture
								// object rather than as text.
								if (!string.IsNullOrEmpty(name) && name == "pib")
								{
                                    var picture = new RtfPicture(Owner);
                                    picture.Read(reader);
                                    this[name] = picture;
                                }
								break;

							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}
						break;

					case RtfElementType.NumberAttribure:
						var number = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}

						break;

					case RtfElementType.OrdinaryGroup:
						RtfGroupElement group = (RtfGroupElement)reader.Element;
						if (depth > reader.Depth && group.Closed)
							return;
						break;

					case RtfElementType.NewLine:
						break;

					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
		}

		/// <summary>
		/// Writes an RTF content to RTF document.
		/// </summary>
		/// <param name="writer">The <see cref="RtfWriter"/> that builds RTF document.</param>
		internal override void Write(RtfWriter writer)
		{
			for (int i = 0; i < Count; i++)
			{
				string key = this[i];
				object val = this[key];
				if (!string.IsNullOrEmpty(key) && val != null)
				{
					writer.WriteStartGroup();
					writer.WriteName("sp");

					writer.WriteStartGroup();
					writer.WriteName("sn");
					writer.WriteText(key, true);
					writer.WriteEndGroup();

					writer.WriteStartGroup();
					writer.WriteName("sv");
					if (val is RtfObject)
						((RtfObject)val).Write(writer);
					else if (val is byte[])
						writer.WriteRtfCode((byte[])val);
					else
						writer.WriteText(ToString(val), true);
					writer.WriteEndGroup();

					writer.WriteEndGroup();
				}
			}
		}
		#endregion

		#region Internal XML Members
		/// <summary>
		/// Reads an RTF content from XML string of WordML source.
		/// </summary>
		/// <param name="reader">The <see cref="System.Xml.XmlReader"/> that contains WordML source.</param>
		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		/// <summary>
		/// Writes an RTF content to WordML document.
		/// </summary>
		/// <param name="writer">The <see cref="System.Xml.XmlWriter"/> that builds RTF document.</param>
		internal override void Write(System.Xml.XmlWriter writer)
		{
		}
		#endregion

		#region Internal Plain Members
		/// <summary>
		/// Reads an RTF content from plain text source.
		/// </summary>
		/// <param name="reader">The plain text reader with RTF source.</param>
		internal override void Read(System.IO.TextReader reader)
		{
		}

		/// <summary>
		/// Writes an RTF content to plain text document.
		/// </summary>
		/// <param name="writer">The plain text writer builds RTF document.</param>
		internal override void Write(System.IO.TextWriter writer)
		{
		}
        #endregion

        #region Public RTF Members

        /// <summary>
        /// Resets the state of RtfObject.
        /// </summary>
        internal override void Reset()
		{
			base.Reset();
			Clear();
		}
        #endregion

        #region Internal Members
        /// <summary>
        /// Convert any RTF record's value to string of RTF source.
        /// </summary>
        /// <param name="obj">The record's value to convert.</param>
        /// <returns>Value represented by string.</returns>
        internal static string ToString(object obj)
		{
			if (obj == null)
				return string.Empty;

			// Booleans are written as 1 or 0, matching the way Parse reads names in the "f" +
			// capital form.
			if (obj is bool) return ((bool)obj) ? "1" : "0";
			if (obj is ShapeType) return ((int)obj).ToString();
			if (obj is RtfCanvasFlowEnum) return ((int)obj).ToString();
			if (obj is RtfCanvasRelationEnum) return ((int)obj).ToString();
			// Colours are written with red in the low byte. For example, R=255, G=128, B=0 gives
			// 33023. Alpha is dropped.
			if (obj is Color) return (
				(((Color)obj).B << 16) + (((Color)obj).G << 8) + ((Color)obj).R)
				.ToString();
			// Floats and doubles are scaled by 20 and rounded, so 12.5 becomes "250".
			if (obj is float) return ((int)Math.Round((20 * (float)obj))).ToString();
			if (obj is double) return ((int)Math.Round((20 * (double)obj))).ToString();
			if (obj is int[])
			{
				var builder = new System.Text.StringBuilder();
				int length = ((int[])obj).Length;
				// Form is "2;count;v1;v2...". For example, {5,7} gives "2;2;5;7".
				builder.Append("2;").Append(length);
				for (int i = 0; i < length; i++)
					builder.Append(';').Append(((int[])obj)[i].ToString());
				return builder.ToString();
			}
			if (obj is int[,])
			{
				var builder = new System.Text.StringBuilder();
				int length = ((int[,])obj).GetLength(0);
				// Form is "8;count;(x,y);...". For example, one pair (1,2) gives "8;1;(1,2)".
				builder.Append("8;").Append(length);
				for (int i = 0; i < length; i++)
				{
					builder.Append(';').Append('(');
					builder.Append(((int[,])obj)[i, 0].ToString());
					builder.Append(',');
					builder.Append(((int[,])obj)[i, 1].ToString());
					builder.Append(')');
				}
				return builder.ToString();
			}

			return obj.ToString();
		}

        /// <summary>
        /// Convert any value represented by string of RTF source
        /// to record's value corresponding to the first parameter.
        /// </summary>
        /// <param name="name">The record's name of value to convert.</param>
        /// <param name="value">The value represented by string to convert.</param>
        /// <returns>The record's value.</returns>
        internal static object Parse(string name, string value)
		{
			// Only plain digits count as a number. A leading minus sign makes the value
			// non-numeric, and an empty string counts as numeric.
			bool isNumber = true;
			for (int i = 0; i < value.Length; i++)
				if (!char.IsDigit(value, i))
				{
					isNumber = false;
					break;
				}
			if (!isNumber && value.StartsWith("2;"))
			{
				int indents = 1;
				string[] parts = value.Split(';');
				int length = parts.Length - 1;
				// When the second field holds a comma, there is no count and every part after the
				// prefix is data. Otherwise the count is read and clamped to the number of parts
				// that are present.
				if (!(parts[1].Contains(",")))
				{
					length = System.Convert.ToInt32(parts[1]);
					++indents;
				}
				// The clamp stops a count larger than the data from indexing past the end. For
				// example, "2;5;1;2" yields {1,2}.
				length = Math.Max(0, Math.Min(length, parts.Length - indents));

				int[] area = new int[length];
				for (int i = 0; i < length; i++)
					area[i] = System.Convert.ToInt32(parts[i + indents], 10);
				return area;
			}
			else if (!isNumber && value.StartsWith("8;"))
			{
				int indents = 1;
				string[] parts = value.Split(';');
				int length = parts.Length - 1;
				if (!(parts[1].Contains(",")))
				{
					length = System.Convert.ToInt32(parts[1]);
					++indents;
				}
				length = Math.Max(0, Math.Min(length, parts.Length - indents));

				int[,] area = new int[length, 2];
				for (int i = 0; i < length; i++)
				{
					string[] points = parts[i + indents].Split(',');
					area[i, 0] = System.Convert.ToInt32(points[0].TrimStart('('));
					area[i, 1] = System.Convert.ToInt32(points[1].TrimEnd(')'));
				}
				return area;
			}

			// Names such as "fLine" are treated as flags, and only "0" or "1" become bool. Other
			// values fall through to the numeric or string handling.
			if (name.Length > 1 && name.StartsWith("f") && !char.IsLower(name, 1))
			{
				if (value == "0" || value == "1") return (value == "1");
            }

			// Reverses ToString's colour packing: the low byte is red and the third byte is blue.
			// The result is always opaque.
			if (isNumber && name.EndsWith("Color"))
			{
				int color = System.Convert.ToInt32(value, 10);
				byte red = (byte)((color >> 0) & 0xFF);
				byte green = (byte)((color >> 8) & 0xFF);
				byte blue = (byte)((color >> 16) & 0xFF);
				return Color.FromArgb(0xff, red, green, blue);
			}
			// An empty value reaches here as numeric and makes Convert.ToInt32 throw.
			if (isNumber) return System.Convert.ToInt32(value, 10);

			return value;
		}
        #endregion
    }

    /// <summary>
    /// Implements shape's picture of document.
    /// </summary>
    internal class RtfPictureShape : RtfShape, IDocumentContent, IContent, IParagraphContent
    {
        #region Private Fields

        private RtfPicture _nonShapePicture;
        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfPictureShape"/> class.
        /// </summary>
        /// <param name="img">The <see cref="Image"/> that is contained in this instance.</param>
        /// <param name="width">The width, in twips, of this <see cref="RtfPictureShape"/> containing <see cref="Image"/> data.
        /// If parameter is -1 (default value), the natural width of <see cref="RtfPictureShape"/> data is used.
        /// </param>
        /// <param name="height">The height, in twips, of this <see cref="RtfPictureShape"/> containing <see cref="Image"/> data.
        /// If parameter is -1 (default value), the natural height of <see cref="RtfPictureShape"/> data is used.
        /// </param>
        public RtfPictureShape(Image img, float width = -1, float height = -1) : this(null, img, width, height)
        {
        }
        #endregion

        #region Internal Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfPictureShape"/> class.
        /// </summary>
        /// <param name="owner">The <see cref="RtfObject"/> containing this <see cref="RtfPictureShape"/>.</param>
        /// <param name="img">The <see cref="Image"/> that is contained in this instance.</param>
        /// <param name="width">The width, in twips, of this <see cref="RtfPictureShape"/> containing <see cref="Image"/> data.</param>
        /// <param name="height">The height, in twips, of this <see cref="RtfPictureShape"/> containing <see cref="Image"/> data.</param>
        internal RtfPictureShape(RtfObject owner, System.Drawing.Image img, float width, float height) : this(owner)
        {
            if (img != null)
            {
                Picture = new RtfPicture(img);
                if (width >= 0)
                    Picture.Width = width;
                if (height >= 0)
                    Picture.Height = height;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfPictureShape"/> class.
        /// </summary>
        /// <param name="owner">The <see cref="RtfObject"/> containing this instance.</param>
        internal RtfPictureShape(RtfObject owner) : base(owner)
        {
            Init();
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Initializes the new instance of RtfPictureShape.
        /// </summary>
        private void Init()
		{
			ShapeType = ShapeType.PictureFrame;
			Picture = null;
		}
        #endregion

        #region Internal Protected Members

        /// <summary>
        /// Reads an RTF content from string of RTF source.
        /// </summary>
        /// <param name="reader">The <see cref="RtfReader"/> that contains RTF source.</param>
        internal override void Read(RtfReader reader)
		{
			RtfParamCollection param = null;
			int depth = reader.Depth;

			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							default:
								// Any other control seen after "pict" while the picture still has
								// no image is handed back so that the picture reads it. Collected
								// properties are attached first.
								if ((Picture != null) && (Picture.Image == null))
								{
									if (param != null)
										Parameters = param;
									reader.Repeat();
									Picture.Read(reader);
								}
								else
									RtfInnerDocument.RtfFormat(reader);
								break;

							// The picture is created empty here and is filled by the next
							// unrecognised control.
							case "pict":
								Picture = new RtfPicture(this);
								break;

							case "nonshppict":
								_nonShapePicture = new RtfPicture(this);
								_nonShapePicture.Read(reader);
								break;

							case "picprop":
								param = new RtfParamCollection(this);
								break;

							case "sp":
								// "sp" entries are collected only after "picprop" has created the
								// collection. Otherwise they are ignored.
								if (param != null)
									param.Read(reader);
								break;
						}

						break;

					case RtfElementType.NumberAttribure:
						var number = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							case "shplid":
								Id = number.Number;
								break;

							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}

						break;

					case RtfElementType.OrdinaryGroup:
						RtfGroupElement group = (RtfGroupElement)reader.Element;
						if (depth > reader.Depth && group.Closed)
							return;
						break;

					case RtfElementType.NewLine:
						break;

					case RtfElementType.SpecificGroup:
						break;

					case RtfElementType.TextAttribute:
						break;

					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
		}

		/// <summary>
		/// Writes an RTF content to RTF document.
		/// </summary>
		/// <param name="writer">The <see cref="RtfWriter"/> that builds RTF document.</param>
		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartSpecificGroup();
			writer.WriteName("shppict");

			// RTF content of shape's picture
			writer.WriteStartGroup();
			writer.WriteName("pict");

			writer.WriteStartSpecificGroup();
			writer.WriteName("picprop");

			writer.WriteNumber("shplid", Id);

			// The getter used here strips "pib" and "fFilled" from the shared base collection
			// itself, so those entries are lost from the shape.
			Parameters.Write(writer);
			writer.WriteEndGroup();

			// RTF content of picture data
			var format = Picture.ImageFormat;
			Picture.WriteAttributes(writer, format);
			Picture.WriteData(writer, format);
			writer.WriteEndGroup();

			writer.WriteEndGroup();
		}
        #endregion

        #region Internal XML Members

        /// <summary>
        /// Reads an RTF content from XML string of WordML source.
        /// </summary>
        /// <param name="reader">The <see cref="System.Xml.XmlReader"/> that contains WordML source.</param>
        internal override void Read(System.Xml.XmlReader reader)
		{
		}

		/// <summary>
		/// Writes an RTF content to WordML document.
		/// </summary>
		/// <param name="writer">The <see cref="System.Xml.XmlWriter"/> that builds RTF document.</param>
		internal override void Write(System.Xml.XmlWriter writer)
		{
		}
		#endregion

		#region Public RTF Members

		/// <summary>
		/// Gets the indicator of the object which does not contain valuable data.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the picture's data is empty; otherwise <see langword="false"/>.
		/// </value>
		public override bool IsEmpty
		{
			get { return ((Picture == null) || Picture.IsEmpty); }
		}

		/// <summary>
		/// Resets the state of RtfObject.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			Init();
		}
		#endregion

		#region Internal Members

		/// <summary>
		/// Packing all RTF elements from all prepared RTF objects associated with RtfPictureShape.
		/// </summary>
		/// <param name="document">A RtfDocument containing a current RtfPictureShape.</param>
		internal override void BeforeWrite(ElbeLioDocument document)
		{
			// Throws when there is no picture. Write has the same dependency on Picture being set.
			Picture.BeforeWrite(document);
			base.BeforeWrite(document);
		}

		/// <summary>
		/// Gets or sets the collection of parameters.
		/// </summary>
		/// <value>
		/// The collection of parameters.
		/// </value>
		internal override RtfParamCollection Parameters
		{
			get
			{
				// The base collection is changed in place rather than copied, so removals persist
				// after each read.
				var param = base.Parameters;

				// Remove unsupporting params
				param.Remove("pib");
				param.Remove("fFilled");
				
				return param;
			}

			set
			{
				base.Parameters = value;
			}
		}
		#endregion
	}
}
