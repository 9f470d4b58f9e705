using System;
using System.Text;
using System.ComponentModel;
using C1.FenleVel.Serialization;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Defines constants that specify how a hyperlink appears when selected.
	/// </summary>
	public enum C1HyperlinkStateEnum
	{
		/// <summary>
		/// Blue foreground color and single-underline style.
		/// </summary>
		Normal,
		/// <summary>
		/// Red foreground color and double-underline style.
		/// </summary>
		Selected,
		/// <summary>
		/// Dark red foreground color and single-underline style.
		/// </summary>
		Visited,
		/// <summary>
		/// The mouse is over the hyperlink.
		/// </summary>
		Hover = 4,
		/// <summary>
		/// The mouse button is pressed on the hyperlink.
		/// </summary>
		Active = 8
	}

	/// <summary>
	/// Implements RenderText hyperlink information.
	/// </summary>
	[C1ClassSerialization(true)]
	public class C1Hyperlink : ICloneable, IC1NativeSerializable
	{
		[XmlAttribute("StatusText")] private string _statusText;
		[XmlElement("LinkTarget")] private C1LinkTarget _linkTarget;
		[XmlElement("UserData")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		private object _userData;
		[XmlAttribute("State")]
		[DefaultValue(C1HyperlinkStateEnum.Normal)]
		private C1HyperlinkStateEnum _state = C1HyperlinkStateEnum.Normal;

		/// <summary>
		/// Kept equal to the field initializer and the DefaultValue attribute so the default state
		/// is never written and is restored on load.
		/// </summary>
		internal const C1HyperlinkStateEnum c_DefState = C1HyperlinkStateEnum.Normal;

		#region Native Serialization

		/// <summary>
		/// The first pid this class can use for native serialization (in ctor, for instance)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		
		/// <summary>
		/// Ids start at 2 rather than c_pidFirst; they are fixed stream ids and must not be
		/// renumbered.
		/// </summary>
		private const int c_pidStatusText = c_pidFirst + 1;
		private const int c_pidLinkTarget = c_pidFirst + 2;
		private const int c_pidUserData = c_pidFirst + 3;
		private const int c_pidState = c_pidFirst + 4;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// serialize only non-null persistent properties
			writer.WriteStringPropIfNotEmpty(c_pidStatusText, _statusText);
			// The link target is written as an object property, so its own NS_Serialize runs,
			// including subclass fields.
			writer.WriteObjectPropIfNotNull(c_pidLinkTarget, _linkTarget, false, true);
			writer.WriteObjectPropIfNotNull(c_pidUserData, _userData, false, false);
			writer.WriteEnumProp(c_pidState, (int)_state, (int)c_DefState);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while( reader.ReadProp() )
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch(reader.PropId)
			{
				case c_pidStatusText:
					_statusText = reader.ReadString();
					break;
				case c_pidLinkTarget :
					_linkTarget = (C1LinkTarget)reader.ReadObject();
					break;
				case c_pidUserData :
					_userData = reader.ReadObject();
					break;
				case c_pidState:
					_state = (C1HyperlinkStateEnum)reader.ReadEnum();
					break;
				default:
					break;
			}
		}

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion

		/// <summary>
		/// Initializes an instance of C1Hyperlink to a link to an object of the RenderText.
		/// </summary>
		public C1Hyperlink()
		{
		}

		/// <summary>
		/// Initializes an instance of C1Hyperlink of the RenderObject.
		/// </summary>
		/// <param name="renderObject">RenderObject, which can be linked from other RenderObjects.</param>
		public C1Hyperlink(RenderObject renderObject)
		{
			_linkTarget = new C1LinkTargetDocumentLocation(renderObject);
		}

		/// <summary>
		/// Initializes an instance of C1Hyperlink of the ParagraphObject.
		/// </summary>
		/// <param name="paragraphObject">ParagraphObject, which can be linked from other RenderObjects.</param>
		public C1Hyperlink(ParagraphObject paragraphObject)
		{
			_linkTarget = new C1LinkTargetDocumentLocation(paragraphObject);
		}
		
		/// <summary>
		/// Initializes an instance of C1Hyperlink to arbitrary link target.
		/// </summary>
		/// <param name="linkTarget">Link target.</param>
		public C1Hyperlink(C1LinkTarget linkTarget)
		{
			_linkTarget = linkTarget;
		}

		/// <summary>
		/// Initializes an instance of C1Hyperlink to arbitrary link target.
		/// </summary>
		/// <param name="linkTarget">Link target.</param>
		/// <param name="statusText">Status text.</param>
		public C1Hyperlink(C1LinkTarget linkTarget, string statusText)
		{
			_linkTarget = linkTarget;
			_statusText = statusText;

		}

		/// <summary>
		/// Initializes an instance of C1Hyperlink to arbitrary link target.
		/// </summary>
		/// <param name="linkTarget">Link target.</param>
		/// <param name="statusText">Status text.</param>
		/// <param name="userData">User defined data.</param>
		public C1Hyperlink(C1LinkTarget linkTarget, string statusText, object userData)
		{
			_linkTarget = linkTarget;
			_statusText = statusText;
			_userData = userData;
		}

		/// <summary>
		/// Initializes an instance of C1Hyperlink of the C1Anchor.
		/// </summary>
		/// <param name="anchorName">C1Anchor name linked from other RenderObjects.</param>
		public C1Hyperlink(string anchorName)
		{
			_linkTarget = new C1LinkTargetAnchor(anchorName);
		}

		#region Implementation

		/// <summary>
		/// Assigns properties of the C1Hyperlink class from the specified source;
		/// </summary>
		/// <param name="source">Another C1Hyperlink object for assigning from.</param>
		public void AssignFrom(C1Hyperlink source)
		{
			_statusText = source._statusText;
			// The link target and user data are shared by reference, not deep-copied, so Clone
			// produces instances that share the same target object.
			_linkTarget = source._linkTarget;
			_userData = source._userData;
			_state = source._state;
		}

		/// <summary>
		/// Clones the C1Hyperlink object.
		/// </summary>
		/// <returns>An object that is a copy of the current instance.</returns>
		public C1Hyperlink Clone()
		{
			C1Hyperlink res = new C1Hyperlink();
			res.AssignFrom(this);
			return res;
		}

		/// <summary>
		/// Hyper link target status.
		/// </summary>
		public string StatusText
		{
			get {
				if(_statusText != null)
					return _statusText;
				return string.Empty;
			}
			set
			{
				_statusText = value;
			}
		}

		/// <summary>
		/// Gets or sets the link target of the hyperlink.
		/// </summary>
		public C1LinkTarget LinkTarget
		{
			get { return _linkTarget; }
			set{ _linkTarget = value; }
		}

		/// <summary>
		/// User defined data.
		/// </summary>
		public object UserData
		{
			get { return _userData; }
			set { _userData = value; }
		}

		/// <summary>
		/// Defines how a hyperlink appears when selected.
		/// </summary>
		public C1HyperlinkStateEnum State
		{
			get { return _state; }
			set { _state = value; }
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Every field is followed by a delimiter, including the last one, so four fields produce
		/// four delimiters.
		/// </summary>
		private void AppendField(StringBuilder sb, string text)
		{
			if (text != null) 
				sb.Append(text);
			sb.Append(C1Hyperlink.c_Delimeter);
		}

		internal string ToMetafileTag(C1LinkTarget linkTarget)
		{
			StringBuilder sb = new StringBuilder();
			AppendField(sb, StatusText);
			// User data is reduced to its ToString text, so FromMetafileTag can only restore it as
			// a string, never as the original object.
			AppendField(sb, _userData == null ? string.Empty : _userData.ToString());
			AppendField(sb, ((int)_state).ToString());
			AppendField(sb, linkTarget == null ? string.Empty : linkTarget.ToMetafileTag());
			return sb.ToString();
		}

		internal static C1Hyperlink FromMetafileTag(string tag)
		{
			// Delimiter char 1 differs from the link target's char 2, so the nested target tag in
			// the last field survives this split intact.
			string[] parts = tag.Split(C1Hyperlink.c_Delimeter);
			// The trailing delimiter makes Split return five items for a well-formed tag, so at
			// least four are required.
			if (parts.Length < 4)
				return null;
			return new C1Hyperlink()
			{
				_statusText = parts[0],
				_userData = parts[1].Length == 0 ? null : parts[1],
				_state = (C1HyperlinkStateEnum)int.Parse(parts[2]),
				_linkTarget = parts[3].Length == 0 ? null : C1LinkTarget.FromMetafileTag(parts[3])
			};
		}

		/// <summary>
		/// A control character, chosen so that it does not clash with ordinary status text or user
		/// data.
		/// </summary>
		internal const char c_Delimeter = (char)1;

		#endregion

		#region C1Document 2.5 Compatibility support

		/// <summary>
		/// Gets link as value that can be assigned to PDF exporter 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternativesExporter.Alternatives"/> and 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternative.PdfURL"/> properties.
		/// Some of the link targets are not supported by this property and method will return null for these targets.
		/// PdfExporter uses these link targets in manually generated links.
		/// </summary>
		/// <remarks>
		/// Value of this property in form that can be assigned to PDF exporter.
		/// <list type="table">
		///		<item>
		///			<term><b>Url or file name</b></term>
		///			<description>Url or file name.</description>
		///		</item>
		///		<item>
		///			<term><b>#anchor</b></term>
		///			<description>Link to document anchor.</description>
		///		</item>
		///		<item>
		///			<term><b>file://file name#anchor</b></term>
		///			<description>Link to another document and specified anchor.</description>
		///		</item>
		/// </list>
		/// </remarks>
		/// <see cref="LinkTarget"/>
		public string PdfURL
		{
			get
			{
				if (_linkTarget != null)
					return _linkTarget.PdfURL;
				return null;
			}
		}
        #endregion

    }
}
