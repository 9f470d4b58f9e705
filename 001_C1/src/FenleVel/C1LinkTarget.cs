using System;
using System.ComponentModel;
using System.Text;
using System.IO;
using C1.FenleVel.Serialization;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Specifies the base class for hyperlink target location.
	/// </summary>
	[C1ClassSerialization(true)]
	public abstract class C1LinkTarget : IC1NativeSerializable
	{

		#region Native serialization

		/// <summary>
		/// The first pid this class can use for native serialization (in ctor, for instance)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;

		/// <summary>
		/// The base class has no persistent fields of its own; subclasses call this and then write
		/// their own properties.
		/// </summary>
		internal virtual void NS_Serialize(C1WriterBase writer)
		{
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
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
		/// Initializes a new instance of <see cref="C1LinkTarget"/>.
		/// </summary>
		public C1LinkTarget()
		{
		}

		#region IMetafileTag

		internal void AppendField(StringBuilder sb, string text)
		{
			if (text != null)
				sb.Append(text);
			sb.Append(C1LinkTarget.c_Delimeter);
		}

		internal virtual void ToMetafileTag(StringBuilder sb)
		{
		}

		internal virtual void FromMetafileTag(string[] items)
		{
		}

		internal string ToMetafileTag()
		{
			StringBuilder sb = new StringBuilder();
			// The first field is the full type name, which FromMetafileTag passes to Type.GetType
			// to recreate the concrete subclass, so renaming or moving a subclass breaks tags that
			// already exist.
			AppendField(sb, GetType().FullName);
			ToMetafileTag(sb);
			return sb.ToString();
		}

		internal bool ResolveCalculatedValue(TelviLor document, IScriptContext context, ref string value, ref DependenciesEnum dependencies)
		{
			DependenciesEnum dependency; string result; bool evaluateExpression;
			// Only when the script engine reports that the value is an expression are the result
			// and its dependencies taken; otherwise the value and flags are left unchanged.
			document.ScriptEngine.Format(value, context, false, out result, out dependency, out evaluateExpression);
			if (evaluateExpression)
			{
				dependencies |= dependency;
				value = result;
				return true;
			}
			return false;
		}

		internal virtual bool ResolveCalculatedValues(TelviLor document, IScriptContext context, out C1LinkTarget calculatedLinkTarget, out bool dataDependent)
		{
			calculatedLinkTarget = null;
			dataDependent = false;
			return false;
		}

		internal virtual DocumentLocation GetDocumentLocationInternal(int currentPageIndex, IC1Document document)
		{
			return null;
		}
		
		internal const char c_Delimeter = (char)2;

		internal static C1LinkTarget FromMetafileTag(string tag)
		{
			string[] parts = tag.Split(C1LinkTarget.c_Delimeter);
			// GetType with throwOnError false returns null for unknown names; a name without
			// assembly qualification resolves only against the calling assembly and core library.
			Type t = Type.GetType(parts[0], false);
			// Only C1LinkTarget subclasses are instantiated, so the tag cannot cause arbitrary
			// types to be created.
			if (t == null || !typeof(C1LinkTarget).IsAssignableFrom(t))
				return null;
			// Needs a public parameterless constructor; an abstract type or one without such a
			// constructor makes CreateInstance throw instead of returning null.
			C1LinkTarget linkTarget = Activator.CreateInstance(t) as C1LinkTarget;
			if (linkTarget == null)
				return null;
			// items[0] is the type name; subclass fields start at index 1, and the trailing
			// delimiter adds one empty final item.
			linkTarget.FromMetafileTag(parts);
			return linkTarget;
		}

		#endregion

		#region Document location calculation

		/// <summary>
		/// Gets a value containing this component's URL for PDF exporter 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternativesExporter.Alternatives"/> and 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternative.PdfURL"/> properties.
		/// </summary>
		/// <remarks>
		/// This property is not serializable because it refers to the document content and file names.
		/// </remarks>
		public virtual string URL
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets a value containing this component's URL for PDF exporter 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternativesExporter.Alternatives"/> and 
		/// <see cref="C1.FenleVel.Pdf.TorveRexAlternative.PdfURL"/> properties.
		/// </summary>
		/// <remarks>
		/// This property is not serializable because it refers to the document content and file names.
		/// </remarks>
		public virtual string PdfURL
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets the page number on which this location is located.
		/// </summary>
		/// <param name="currentPage">Page to calculate relative page numbers</param>
		/// <param name="document">Related document</param>
		/// <returns>Page number or 0 if location is not found.</returns>
		public int GetPageNo(C1Page currentPage, TelviLor document)
		{
			// A null current page is passed as index -1.
			DocumentLocation documentLocation = GetDocumentLocation(currentPage == null ? -1 : currentPage.Index, document);
			if (documentLocation != null)
				return documentLocation.PageNo;
			return 0;
		}

		/// <summary>
		/// Gets the C1DocumentLocation location specified by this C1LinkTarget object.
		/// </summary>
		/// <param name="currentPageIndex">Specifies current page index to calculate relative page numbers.</param>
		/// <param name="document">Related document.</param>
		/// <returns>DocumentLocation object</returns>
		public DocumentLocation GetDocumentLocation(int currentPageIndex, TelviLor document)
		{
			return GetDocumentLocationInternal(currentPageIndex, document);
		}

		/// <summary>
		/// Gets the C1DocumentLocation location specified by this C1LinkTarget object.
		/// </summary>
		/// <param name="currentPageIndex">Specifies current page index to calculate relative page numbers.</param>
		/// <param name="document">Related document.</param>
		/// <returns>DocumentLocation object</returns>
		public DocumentLocation GetDocumentLocation(int currentPageIndex, C1MultiDocument document)
		{
			return GetDocumentLocationInternal(currentPageIndex, document);
		}
		#endregion

	}

	/// <summary>
	/// Occasional link target which must be resolved using LinkActivationHandler event ot C1HyperlinkActivatingEventArgs parameter.
	/// </summary>
	public class C1LinkTargetUser : C1LinkTarget
	{
		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetUser"/>.
		/// </summary>
		public C1LinkTargetUser()
		{
		}
	}

	/// <summary>
	/// <typeparamref name="C1LinkTargetAnchor"/> class represents an anchor link.
	/// </summary>
	public class C1LinkTargetAnchor : C1LinkTarget
	{
		[XmlAttribute("AnchorName")] private string _anchorName;

		#region Native Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = C1LinkTarget.c_pidFirst + 1000;
		
		private const int c_pidAnchorName = c_pidFirst;

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			
			writer.WriteStringPropIfNotEmpty(c_pidAnchorName, _anchorName);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			if( reader.PropId == c_pidAnchorName )
				_anchorName = reader.ReadString();
			else
				base.NS_DeserializeProp(reader);
		}

		/// <summary>
		/// Allows access to anchor name without copying string
		/// </summary>
		internal string AnchorNameInt
		{
			get {return _anchorName;}
			set {_anchorName = value;}
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetAnchor"/>.
		/// </summary>
		public C1LinkTargetAnchor()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetAnchor"/>.
		/// </summary>
		/// <param name="anchorName">Anchor name within current document.</param>
		public C1LinkTargetAnchor(string anchorName)
		{
			_anchorName = anchorName;
		}	

		/// <summary>
		/// Gets name of anchor to navigate to.
		/// </summary>
		public string AnchorName
		{
			get
			{
				if (_anchorName != null)
					return _anchorName;
				return string.Empty;
			}
		}

		internal override void FromMetafileTag(string[] items)
		{
			base.FromMetafileTag(items);
			// items[1] is the anchor name; a short array leaves it null.
			_anchorName = items.Length >= 2 ? items[1] : null;
		}

		internal override void ToMetafileTag(StringBuilder sb)
		{
			base.ToMetafileTag(sb);
			// Uses AnchorName, so a null name is written as an empty field and reads back as an
			// empty string, not null.
			AppendField(sb, AnchorName);
		}

		internal override bool ResolveCalculatedValues(TelviLor document, IScriptContext context, out C1LinkTarget calculatedLinkTarget, out bool dataDependent)
		{
			DependenciesEnum dependencies = DependenciesEnum.None;
			string anchorName = AnchorName;
			// Only an anchor name that is an expression produces a new target; otherwise this
			// target is used as it is.
			if (ResolveCalculatedValue(document, context, ref anchorName, ref dependencies))
			{
				dataDependent = (dependencies & DependenciesEnum.DependsOnDataBinding) != 0;
				calculatedLinkTarget = new C1LinkTargetAnchor(anchorName);
				return true;
			}
			else
			{
				dataDependent = false;
				calculatedLinkTarget = null;
				return false;
			}
		}

		internal override DocumentLocation GetDocumentLocationInternal(int currentPageIndex, IC1Document document)
		{
			// Uses the raw field, which may be null; how null is handled is left to FindAnchor.
			C1AnchorInfo ai = document.FindAnchor(_anchorName);
			if(ai != null)
				return ai.DocumentLocation;
			return null;
		}

		/// <summary>
		/// Value containing this component's URL.
		/// </summary>
		public override string URL
		{
			get {
				if(_anchorName == null || _anchorName.Length == 0)
					return string.Empty;
				return "#" + _anchorName;
			}
		}

		/// <summary>
		/// Value containing this component's URL for PdfExporter
		/// </summary>
		public override string PdfURL
		{
			get {
				if(_anchorName == null || _anchorName.Length == 0)
					return string.Empty;
				return "#" + _anchorName;
			}
		}
	}

	/// <summary>
	/// <typeparamref name="C1LinkTargetExternalAnchor"/> class represents an external document and named anchor within this document.
	/// </summary>
	public class C1LinkTargetExternalAnchor : C1LinkTargetAnchor
	{
		[XmlAttribute("DocumentFileName")] private string _documentFileName;

		#region Native Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = C1LinkTarget.c_pidFirst + 2000;
		
		private const int c_pidDocumentFileName = c_pidFirst;

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			
			writer.WriteStringPropIfNotEmpty(c_pidDocumentFileName, _documentFileName);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			if( reader.PropId == c_pidDocumentFileName )
				_documentFileName = reader.ReadString();
			else
				base.NS_DeserializeProp(reader);
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetExternalAnchor"/>.
		/// </summary>
		public C1LinkTargetExternalAnchor()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetExternalAnchor"/>.
		/// </summary>
		/// <param name="documentFileName">Document file to navigate to.</param>
		/// <param name="anchorName">Anchor name within specified document <paramref name="documentFileName"/>.</param>
		public C1LinkTargetExternalAnchor(string documentFileName, string anchorName)
			: base(anchorName)
		{
			_documentFileName = documentFileName;
		}

		/// <summary>
		/// Specifies document file name to navigate to.
		/// </summary>
		public string DocumentFileName
		{
			get
			{
				if (_documentFileName != null)
					return _documentFileName;
				return string.Empty;
			}
		}

		internal override void FromMetafileTag(string[] items)
		{
			base.FromMetafileTag(items);
			// items[2] follows the anchor name written by the base class, so field order must
			// match ToMetafileTag.
			_documentFileName = items.Length >= 3 ? items[2] : null;
		}

		internal override void ToMetafileTag(StringBuilder sb)
		{
			base.ToMetafileTag(sb);
			AppendField(sb, DocumentFileName);
		}

		internal override bool ResolveCalculatedValues(TelviLor document, IScriptContext context, out C1LinkTarget calculatedLinkTarget, out bool dataDependent)
		{
			DependenciesEnum dependencies = DependenciesEnum.None;
			string anchorName = AnchorName, documentFileName = DocumentFileName;
			// Both values are always evaluated, with no short-circuit, so dependencies from both
			// are accumulated even when the first one resolves.
			bool b1 = ResolveCalculatedValue(document, context, ref anchorName, ref dependencies),
				b2 = ResolveCalculatedValue(document, context, ref documentFileName, ref dependencies);
			if (b1 || b2)
			{
				dataDependent = (dependencies & DependenciesEnum.DependsOnDataBinding) != 0;
				calculatedLinkTarget = new C1LinkTargetExternalAnchor(documentFileName, anchorName);
				return true;
			}
			else
			{
				dataDependent = false;
				calculatedLinkTarget = null;
				return false;
			}
		}

		/// <summary>
		/// Value containing this component's URL.
		/// </summary>
		public override string URL
		{
			get
			{
				if (_documentFileName == null || _documentFileName.Length == 0)
				{
					if (AnchorName == null || AnchorName.Length == 0)
						return string.Empty;
					return "#" + AnchorName;
				}
				else
				{
					if (AnchorName == null || AnchorName.Length == 0)
						return "file://" + _documentFileName;
					return string.Format("file://{0}#{1}", _documentFileName, AnchorName);
				}
			}
		}

		/// <summary>
		/// Value containing this component's URL for PDF Exporter.
		/// </summary>
		public override string PdfURL
		{
			get
			{
				// The anchor name is not included here, and an empty file name returns an empty
				// string too, because an empty string after Replace is still empty.
				if (_documentFileName == null)
					return string.Empty;
				return _documentFileName.Replace('\\', '/').Replace(" ", "%20");
			}
		}
	}

	/// <summary>
	/// <typeparamref name="C1LinkTargetFile"/> class represents a local or a remote document file.
	/// </summary>
	public class C1LinkTargetFile : C1LinkTarget
	{
		[XmlAttribute("FileName")] private string _fileName;
		[XmlAttribute("Command")] private string _command;
		[XmlAttribute("Parameters")] private string _parameters;
		[XmlAttribute("Directory")] private string _directory;

		#region Native Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = C1LinkTarget.c_pidFirst + 1000;
		
		private const int c_pidFileName = c_pidFirst;
		private const int c_pidCommand = c_pidFirst + 1;
		private const int c_pidParameters = c_pidFirst + 2;
		private const int c_pidDirectory = c_pidFirst + 3;

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			
			writer.WriteStringPropIfNotEmpty(c_pidFileName, _fileName);
			writer.WriteStringPropIfNotEmpty(c_pidCommand, _command);
			// The write order differs from the id order, which is harmless because reading
			// dispatches on the id, not on position.
			writer.WriteStringPropIfNotEmpty(c_pidDirectory, _directory);
			writer.WriteStringPropIfNotEmpty(c_pidParameters, _parameters);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch( reader.PropId )
			{
				case c_pidFileName:
					_fileName = reader.ReadString();
					break;
				case c_pidCommand:
					_command = reader.ReadString();
					break;
				case c_pidDirectory:
					_directory = reader.ReadString();
					break;
				case c_pidParameters:
					_parameters = reader.ReadString();
					break;
				default:
					base.NS_DeserializeProp(reader);
					break;
			}
		}
		#endregion
		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetFile"/>.
		/// </summary>
		public C1LinkTargetFile()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetFile"/>.
		/// </summary>
		/// <param name="fileName">File to open.</param>
		public C1LinkTargetFile(string fileName)
		{
			_fileName = fileName;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetFile"/>.
		/// </summary>
		/// <param name="fileName">File to open.</param>
		/// <param name="command">Command to execute.</param>
		public C1LinkTargetFile(string fileName, string command)
		{
			_fileName = fileName;
			_command = command;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="C1LinkTargetFile"/>.
		/// </summary>
		/// <param name="fileName">File to open.</param>
		/// <param name="command">Command to execute.</param>
		/// <param name="parameters">Command parameters.</param>
		/// <param name="directory">Directory that contains specified file.</param>
		public C1LinkTargetFile(string fileName, string command, string parameters, string directory)
		{
			_fileName = fileName;
			_command = command;
			_parameters = parameters;
			_directory = directory;
		}

		/// <summary>
		/// Name of file link points to.
		/// </summary>
		public string FileName
		{
			get {
				if (_fileName != null)
					return _fileName;
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Command to execute.
		/// </summary>
		public string Command
		{
			get {
				if (_command != null)
					return _command;
				// A null command reports "open", so after ToMetafileTag and FromMetafileTag an
				// unset command comes back as the explicit string "open".
				return "open";
			}
		}

		/// <summary>
		/// Parameters to pass while file opening.
		/// </summary>
		public string Parameters
		{
			get {
				if (_parameters != null)
					return _parameters;
				return string.Empty;
			}
		}

		/// <summary>
		/// Working directory.
		/// </summary>
		public string Directory
		{
			get {
				if (_directory != null)
					return _directory;
				return string.Empty;
			}
		}

		private string GetFullFileName()
		{
			// Throws on an empty file name; callers check for null or empty first. A rooted path
			// that does not start with a separator, such as a drive path, is used as it is.
			if (_fileName[0] != Path.DirectorySeparatorChar && Path.IsPathRooted(_fileName))
				return _fileName;
			else if (_fileName[0] == Path.DirectorySeparatorChar)
				return Path.Combine(this.Directory, _fileName.Substring(1));
			else
				return Path.Combine(this.Directory, _fileName);
		}

		internal override void FromMetafileTag(string[] items)
		{
			base.FromMetafileTag(items);
			// Indexes 1 to 4 must follow the FileName, Command, Parameters, Directory order
			// written by ToMetafileTag.
			_fileName = items.Length >= 2 ? items[1] : null;
			_command = items.Length >= 3 ? items[2] : null;
			_parameters= items.Length >= 4 ? items[3] : null;
			_directory = items.Length >= 5 ? items[4] : null;
		}

		internal override void ToMetafileTag(StringBuilder sb)
		{
			base.ToMetafileTag(sb);
			AppendField(sb, FileName);
			AppendField(sb, Command);
			AppendField(sb, Parameters);
			AppendField(sb, Directory);
		}

		internal override bool ResolveCalculatedValues(TelviLor document, IScriptContext context, out C1LinkTarget calculatedLinkTarget, out bool dataDependent)
		{
			DependenciesEnum dependencies = DependenciesEnum.None;
			string 
				fileName = FileName, 
				command = Command, 
				parameters = Parameters, 
				directory = Directory;
			// All four are evaluated; the non-short-circuit declarations ensure every field
			// contributes its dependencies.
			bool b1 = ResolveCalculatedValue(document, context, ref fileName, ref dependencies),
				b2 = ResolveCalculatedValue(document, context, ref command, ref dependencies),
				b3 = ResolveCalculatedValue(document, context, ref parameters, ref dependencies),
				b4 = ResolveCalculatedValue(document, context, ref directory, ref dependencies);
			if (b1 || b2 || b3 || b4)
			{
				dataDependent = (dependencies & DependenciesEnum.DependsOnDataBinding) != 0;
				calculatedLinkTarget = new C1LinkTargetFile(fileName, command, parameters, directory);
				return true;
			}
			else
			{
				dataDependent = false;
				calculatedLinkTarget = null;
				return false;
			}
		}

		/// <summary>
		/// Value containing this component's URL.
		/// </summary>
		public override string URL
		{
			get {
				if (_fileName == null || _fileName.Length == 0)
					return string.Empty;

				if (C1.FenleVel.Utils.IsUrlString(_fileName))
					return GetFullFileName();
				else
				{
					if (_fileName.ToLower().EndsWith(".exe"))
						return GetFullFileName(); // execution request
					else
						return string.Format("file://{0}", GetFullFileName());
				}
			}
		}

		/// <summary>
		/// Value containing this component's URL for Pdf Exporter.
		/// </summary>
		public override string PdfURL
		{
			get {
				if(_fileName == null || _fileName.Length == 0)
					return string.Empty;

				// URL-style names keep their backslashes; only local paths have them turned into
				// forward slashes. Spaces are escaped as %20 in both cases.
				if(C1.FenleVel.Utils.IsUrlString(_fileName))
					return GetFullFileName().Replace(" ", "%20");
				else
					return GetFullFileName().Replace('\\','/').Replace(" ", "%20");
			}
		}
	}
}
