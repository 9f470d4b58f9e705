/*
 * Compiles script text into a generated class whose base type comes from the subclass, caches the
 * resulting script objects, and gives script code an object model with page data, globals,
 * aggregates and row numbers. GetScriptObject first searches the cache under a lock through
 * FindScriptObject. On a miss, CreateScriptObject builds a CodeDom unit with
 * PrepareCodeDomDocument, compiles it with Roslyn or the CodeDom provider as chosen by
 * IsApplyRoslyn, and instantiates the generated type through GetScriptObjectBase. The nested
 * ScriptObjectBase is the runtime base of generated scripts: it reads its document and page
 * through Context and walks data handlers for aggregates and RowNumber, restoring their positions
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;
using System.Reflection;

using C1.FenleVel.Localization;
using System.ComponentModel;
using C1.FenleVel.DataBinding;
using static C1.FenleVel.DataBinding.Aggregate;
using C1.FenleVel.Scripting.NetScript;
using System.Runtime.InteropServices;
using System.Linq;
using System.Globalization;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;

namespace C1.FenleVel.Scripting.NetScript
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ScriptManagerBase<TContext> where TContext : IScriptContext
	{
		#region ** fields

		/// <summary>
		/// The generated namespace and class name. PrepareCodeDomDocument declares the class with
		/// these names, and both compile paths look up the compiled type as c_Namespace + "." +
		/// c_ClassName, which gives "C1.FenleVel.Scripting.Temp.Script"; changing one place without
		/// the others makes the lookup return null.
		/// </summary>
		const string c_Namespace = "C1.FenleVel.Scripting.Temp";
		const string c_ClassName = "Script";

		/// <summary>
		/// Cache of compiled script objects, searched by FindScriptObject and appended to by
		/// GetScriptObject; both of those accesses lock on this list.
		/// </summary>
		List<ScriptObjectBase> _objects = new List<ScriptObjectBase>();

		#endregion

		#region ** object model

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected List<ScriptObjectBase> Objects
		{
			get
			{
				return _objects;
			}
		}
		#endregion
		#region ** abstracts/virtuals

		/// <summary>
		/// Returns the base type of the generated class. GetScriptObjectBase casts the instance to
		/// ScriptObjectBase, so the returned type must derive from it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract Type GetScriptObjectType();
		/// <summary>
		/// Fills the generated class declaration with members built from the script text; called by
		/// PrepareCodeDomDocument after the class's name, visibility and base type are set.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void BuildScriptObject(CodeTypeDeclaration ctd, string script);

		#endregion

		#region ** methods

		/// <summary>
		/// Get full assembly path
		/// </summary>
		/// <param name="assemblyFileName"></param>
		/// <returns></returns>
		private static string GetFullAssemblyPath(string assemblyFileName)
		{
			// Resolution order: a rooted path is returned unchanged, then a file beside the
			// executing assembly, then a loaded assembly with the same simple name, then a
			// partial-name load; when every step fails the input comes back unchanged.
			if (Path.IsPathRooted(assemblyFileName))
				return assemblyFileName;

			// try same location as C1.FenleVel.dll
			string location = Assembly.GetExecutingAssembly().Location;
			// For example "System.Data.dll" is tried as that file name in the directory of the
			// executing assembly.
			string fullPath = Path.Combine(Path.GetDirectoryName(location), assemblyFileName);
			if (File.Exists(fullPath))
				return fullPath;

			// try assemblies loaded in app domain
            string assemblyName = Path.GetFileNameWithoutExtension(Path.GetFileName(assemblyFileName));
            foreach (Assembly assm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Compare(assm.GetName().Name, assemblyName, true) == 0)
                    return assm.Location;
            }

            // LoadWithPartialName returns null when nothing is found, and the resulting exception
            // on .Location is caught here like any load failure.
            try
            {
                return Assembly.LoadWithPartialName(assemblyName).Location;
            }
            catch
            {
                return assemblyFileName;
            }
		}

		/// <summary>
		/// Create code provider from script language. 
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		protected static CodeDomProvider CreateCodeProvider(TContext context)
		{
			// Chooses the provider from the document's script language; any other language yields
			// null, and the later call on that provider fails inside CreateScriptObject's catch,
			// which turns it into an error message.
			switch (context.Document.ScriptingOptions.Language)
			{
				case ScriptLanguageEnum.VB:
					return new Microsoft.VisualBasic.VBCodeProvider();

				case ScriptLanguageEnum.CSharp:
					return new Microsoft.CSharp.CSharpCodeProvider();
			}
			return null;
		}

		/// <summary>
		/// Get source code from code compile unit.
		/// </summary>
		/// <param name="unit"></param>
		/// <param name="provider"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual string GetScriptCode(CodeCompileUnit unit, CodeDomProvider provider)
		{
			// Renders the compile unit as source text. RunRoslynCompiler parses this text, while
			// RunDomCompiler only checks that it is not empty.
			ICodeGenerator gen = provider.CreateGenerator();
			if (gen == null)
				throw new Exception(Strings.Script.Errors.CanNotCreateScriptObject);

			StringBuilder code = new StringBuilder();
			StringWriter writer = new StringWriter(code);
			CodeGeneratorOptions opts = new CodeGeneratorOptions();
			// "C" bracing puts each opening brace on its own line in the generated source.
			opts.BracingStyle = "C";
			gen.GenerateCodeFromCompileUnit(unit, writer, opts);
			return code.ToString();
		}

		/// <summary>
		/// Find script object by script code.
		/// </summary>
		/// <param name="context">Script context</param>
		/// <param name="script">Script code</param>
		/// <returns>Script object</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual ScriptObjectBase FindScriptObject(TContext context, string script)
		{
			// Linear search. A match needs exactly equal script text plus equal namespace and
			// external assembly lists as judged by CompareScriptingOptions; the first match in
			// insertion order is returned.
			ScriptingOptions opts = context.Document.ScriptingOptions;

			foreach (ScriptObjectBase so in Objects)
				if (so.Script == script && CompareScriptingOptions(so, opts))
					return so;

			return null;
		}

		/// <summary>
		/// Check if temp path is created
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void CheckOrCreateTempPath()
		{
			// TempPath is read through the ScriptingOptions type rather than the document's
			// options, so every document shares it; when empty it defaults to the system temp
			// folder.
			if (string.IsNullOrEmpty(ScriptingOptions.TempPath))
				ScriptingOptions.TempPath = Path.GetTempPath();

			// Creation failures are swallowed, so a missing folder only surfaces later when the
			// compiler writes temp files there.
			if (!string.IsNullOrEmpty(ScriptingOptions.TempPath) && !Directory.Exists(ScriptingOptions.TempPath))
			{
				try
				{
					Directory.CreateDirectory(ScriptingOptions.TempPath);
				}
				catch { }	// may fail if running in security sandbox
			}
		}

		/// <summary>
		/// Prepare CodeDom document for compilation.
		/// </summary>
		/// <param name="context">Script context</param>
		/// <param name="script">Script code</param>
		/// <returns>Compiler parameters and code compile unit</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected Dictionary<CompilerParameters, CodeCompileUnit> PrepareCodeDomDocument(TContext context, string script)
		{
			// Builds one compile unit plus its compiler parameters and returns them as a
			// single-entry dictionary; CreateScriptObject reads back the first key and its unit.
			ScriptingOptions opts = context.Document.ScriptingOptions;

            CheckOrCreateTempPath();

			CodeCompileUnit unit = new CodeCompileUnit();
			// reference to this assembly
			unit.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            // Each external assembly is resolved to a full path, so relative names work when the
            // file sits beside the executing assembly or is already loaded.
            foreach (string assembly in opts.ExternalAssemblies)
                unit.ReferencedAssemblies.Add(GetFullAssemblyPath(assembly));

			// namespace and class declaration.
			CodeNamespace ns = new CodeNamespace(c_Namespace);
			unit.Namespaces.Add(ns);
			// Every configured namespace becomes an import of the generated namespace, so script
			// code can use short type names.
			foreach (string nsimport in opts.Namespaces)
				ns.Imports.Add(new CodeNamespaceImport(nsimport));

			CodeTypeDeclaration ctd = new CodeTypeDeclaration(c_ClassName);
            ctd.Attributes = MemberAttributes.Public;
			ctd.IsClass = true;
			// The generated class inherits the subclass's script object type, which gives script
			// code access to ScriptObjectBase members such as Sum, Globals and RowNumber.
			ctd.BaseTypes.Add(GetScriptObjectType());
			ns.Types.Add(ctd);

			BuildScriptObject(ctd, script);            
            
			CompilerParameters prms = new CompilerParameters();
            // GenerateInMemory and TempPath come from the shared ScriptingOptions settings, not
            // from the document.
            prms.GenerateInMemory = ScriptingOptions.GenerateInMemory;
            prms.GenerateExecutable = false;
			prms.IncludeDebugInformation = false;
			// The false argument means the temp files are not kept after compilation.
			prms.TempFiles = new TempFileCollection(ScriptingOptions.TempPath, false);

			Dictionary<CompilerParameters, CodeCompileUnit> retVal = new Dictionary<CompilerParameters, CodeCompileUnit>();
			retVal.Add(prms, unit);
			return retVal;
		}

		/// <summary>
		/// Get script object base.
		/// </summary>
		/// <param name="scriptType"></param>
		/// <param name="scriptingOptions"></param>
		/// <param name="script"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected ScriptObjectBase GetScriptObjectBase(Type scriptType, ScriptingOptions scriptingOptions, string script)
		{
			// Needs a public parameterless constructor on the compiled type. The script text and
			// option lists stored here are what FindScriptObject and CompareScriptingOptions
			// compare against later.
			ScriptObjectBase retVal = (ScriptObjectBase)Activator.CreateInstance(scriptType);
			retVal.Script = script;
			// A list is stored as null when the options have nothing to serialize for it;
			// CompareScriptingOptions treats a stored null as equal to such options.
			if (scriptingOptions.ShouldSerializeNamespaces())
				retVal.Namespaces = Utils.StringCollectionToArray(scriptingOptions.Namespaces);
			else
				retVal.Namespaces = null;
            if (scriptingOptions.ShouldSerializeExternalAssemblies())
                retVal.ExternalAssemblies = Utils.StringCollectionToArray(scriptingOptions.ExternalAssemblies);
            else
                retVal.ExternalAssemblies = null;

			return retVal;
		}

		/// <summary>
		/// Run dom compiler, return script object type with compilation result directly
		/// </summary>
		/// <param name="provider">CodeDom provider</param>
		/// <param name="property">compiler parameters</param>
		/// <param name="unit">code compile unit</param>
		/// <returns>script object type</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected Type RunDomCompiler(CodeDomProvider provider, CompilerParameters property, CodeCompileUnit unit)
		{
			// compile
			CompilerResults cr = provider.CompileAssemblyFromDom(property, new CodeCompileUnit[] { unit });

			// Check for compile errors
			if (string.IsNullOrEmpty(GetScriptCode(unit, provider)))
				return null;

			// Only entries that are not warnings go into the exception, one per line; when the
			// compile succeeds, GetType returns null if the class name does not match, and
			// CreateScriptObject turns that null into its generic error.
			if (cr.Errors.HasErrors)
			{
				// Only compiler errors are joined into one exception. Warnings do not fail the
				// compilation.
				string[] errors = (from s in (cr.Errors).Cast<CompilerError>()
								   select s
									   into x
                                       where !x.IsWarning
                                       select x.ErrorText).ToArray();
				throw new Exception(string.Join(Environment.NewLine, errors));
			}

			// return Script class from script generated
			return cr.CompiledAssembly.GetType(c_Namespace + "." + c_ClassName);
		}

		/// <summary>
		/// Run Rosylin compiler, return script object type with compilation result directly
		/// </summary>
		/// <param name="context">ScriptContext</param>
		/// <param name="provider">CodeDom provider</param>
		/// <param name="property">compiler parameters</param>
		/// <param name="unit">code compile unit</param>
		/// <returns>script object type</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected Type RunRoslynCompiler(TContext context, CodeDomProvider provider, CompilerParameters property, CodeCompileUnit unit)
		{
			// Stays null and is returned as such when the generated source is empty; otherwise it
			// is set only after a successful emit and load.
			Type objectType = null;

			// get source code
			string sources = GetScriptCode(unit, provider);
			if (string.IsNullOrEmpty(sources))
				return objectType;

			// Reference paths already in the unit are resolved again, and only paths that exist as
			// files become metadata references.
			List<PortableExecutableReference> libs = (from x in (from s in unit.ReferencedAssemblies.Cast<string>()
																 select s
																	 into x
                                                                     select GetFullAssemblyPath(x))
													  where File.Exists(x)
													  select x).Select(x => (PortableExecutableReference)MetadataReference.CreateFromFile(GetFullAssemblyPath(x))
													  ).ToList<PortableExecutableReference>();

			// search other assemblies which we can't find in unit.ReferencedAssemblies
			List<PortableExecutableReference> libs2 = (from x in (from x in AppDomain.CurrentDomain.GetAssemblies()
																  select x.GetName().Name + ".dll"
																	  into x
                                                                      select GetFullAssemblyPath(x))
													   where File.Exists(x)
													   select x).Select(x => (PortableExecutableReference)MetadataReference.CreateFromFile(GetFullAssemblyPath(x))
													   ).ToList<PortableExecutableReference>();

			// Both reference lists are merged into the single list handed to the compilation.
			List<PortableExecutableReference> refs = (from x in from s in libs.Union(libs2) select s
													  select x).Distinct().ToList<PortableExecutableReference>();

			Compilation compilation = null;
			SyntaxTree tree = null;
			if (context.Document.ScriptingOptions.Language == ScriptLanguageEnum.CSharp)
			{
				tree = Microsoft.CodeAnalysis.CSharp.CSharpSyntaxTree.ParseText(sources);
				// A random assembly name gives each compilation a distinct name.
				compilation = Microsoft.CodeAnalysis.CSharp.CSharpCompilation.Create(Path.GetRandomFileName())
							  .WithOptions(new Microsoft.CodeAnalysis.CSharp.CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
							  .AddReferences(refs)
							  .AddSyntaxTrees(tree);
			}
			// The VB runtime reference is added only when its resolved path exists as a file.
			if (context.Document.ScriptingOptions.Language == ScriptLanguageEnum.VB)
			{
				// The VB runtime library (IIf, late binding, conversions) is referenced implicitly
				// by the CodeDom VB compiler; Roslyn needs it named.
				string vbRuntime = GetFullAssemblyPath("Microsoft.VisualBasic.dll");
				if (File.Exists(vbRuntime))
					refs.Add(MetadataReference.CreateFromFile(vbRuntime));
				tree = Microsoft.CodeAnalysis.VisualBasic.VisualBasicSyntaxTree.ParseText(sources);
				compilation = Microsoft.CodeAnalysis.VisualBasic.VisualBasicCompilation.Create(Path.GetRandomFileName())
							  .WithOptions(new Microsoft.CodeAnalysis.VisualBasic.VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary, scriptClassName: c_ClassName))
							  .AddReferences(refs)
							  .AddSyntaxTrees(tree);
			}

			// Reached for a language other than C# or VB; the exception becomes
			// CreateScriptObject's error message.
			if (compilation == null)
				throw new Exception(Strings.Script.Errors.CanNotCreateScriptObject);

			using (var ms = new MemoryStream())
			{
				EmitResult result = compilation.Emit(ms);

				if (!result.Success)
				{
					// Keeps errors and warnings promoted to errors, each formatted as a tab, the
					// diagnostic id, a colon and the message, for example "\tCS1002: ; expected",
					// joined one per line.
					string[] errors = result.Diagnostics
										.Where(x => x.IsWarningAsError || x.Severity == DiagnosticSeverity.Error)
										.Distinct()
										.Select(x => string.Format("\t{0}: {1}", x.Id, x.GetMessage()))
										.ToArray();
					throw new Exception(string.Join(Environment.NewLine, errors));
				}

				ms.Seek(0, SeekOrigin.Begin);
				// Loads the emitted bytes as a new assembly in the current domain on every
				// successful compile.
				Assembly assm = Assembly.Load(ms.ToArray());
				if (assm == null)
					throw new Exception(Strings.Script.Errors.CanNotCreateScriptObject);

				// return Script class from script generated
				objectType = assm.GetType(c_Namespace + "." + c_ClassName);
			}

			return objectType;
		}

        /// <summary>
        /// Whether need to apply Roslyn compiler
        /// </summary>
        /// <returns>True: need apply; False: not</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool IsApplyRoslyn()
        {
			// A runtime directory containing "framework" in any letter case, such as one under
			// ...\Microsoft.NET\Framework64\, selects the CodeDom compiler; any other runtime
			// directory selects Roslyn.
			if (RuntimeEnvironment.GetRuntimeDirectory().ToLower().IndexOf("framework") < 0)
                return true;
            
            return false;
        }
		/// <summary>
		/// Create script found by script code.
		/// </summary>
		/// <param name="context">Script context</param>
		/// <param name="script">Script code</param>
		/// <returns>Script object</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual ScriptObjectBase CreateScriptObject(TContext context, string script, out string errorMessage)
		{
			// Empty string on success; every exception raised while preparing, compiling or
			// instantiating is caught, its message copied here, and null returned.
			errorMessage = "";
			try
			{
                ScriptingOptions opts = context.Document.ScriptingOptions;

                // prepare CodeDom document
                Dictionary<CompilerParameters, CodeCompileUnit> docs = PrepareCodeDomDocument(context, script);

                // compile code
                CompilerParameters property = docs.Keys.FirstOrDefault();
                // The provider is needed on both paths: Roslyn uses it only to render source text,
                // CodeDom uses it to compile.
                var codeProvider = CreateCodeProvider(context);
				Type objectType = null;
                if (IsApplyRoslyn())
                {
                    objectType = RunRoslynCompiler(context, codeProvider, property, docs[property]);
                }
                else
                {
                    objectType = RunDomCompiler(codeProvider, property, docs[property]);
                }
                
                // A null type means empty generated source or a class that was not found in the
                // compiled assembly.
                if (objectType == null)
                    throw new Exception(Strings.Script.Errors.CanNotCreateScriptObject);
                
				return GetScriptObjectBase(objectType, opts, script);
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return null;
			}
		}

		/// <summary>
		/// Get script object from cache or, insert the script object into cache if it is not found.
		/// </summary>
		/// <param name="context">Script context</param>
		/// <param name="script">Script code</param>
		/// <param name="errorMessage">Error message of compile if have</param>
		/// <returns>Script content found or created by scrip code specified</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected ScriptObjectBase GetScriptObject(TContext context, string script, out string errorMessage)
		{
			// After the call this is null on a cache hit, an empty string when a new object was
			// compiled, and the exception message when compilation failed.
			errorMessage = null;

			ScriptObjectBase retVal = null;			
			
			// Only the lookup and the add are locked; compilation runs outside the lock.
			lock (Objects)
			{
                // look up Objects first
                retVal = FindScriptObject(context, script);
                if (retVal != null)
                    return retVal;
            }

            // create ScriptObject
            retVal = CreateScriptObject(context, script, out errorMessage);
            // Failed compilations are not cached, so the same script is compiled again on the next
            // call.
            if (retVal == null)
                return null;

            lock (Objects)
            {
                // add Script object into cache
                Objects.Add(retVal);
            }

			return retVal;
		}
		/// <summary>
		/// Compare ScriptingOptions with Script object.
		/// </summary>
		/// <param name="so"></param>
		/// <param name="scriptingOptions"></param>
        /// <returns>True: have same options; False: not</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected static bool CompareScriptingOptions(ScriptObjectBase so, ScriptingOptions scriptingOptions)
		{
             // Each list matches when the stored array is null and the options have nothing to
             // serialize, or when Utils reports the option collection equal to the stored array;
             // both lists must match.
             return (((so.Namespaces == null && !scriptingOptions.ShouldSerializeNamespaces()) ||
						Utils.CompareStringCollectionAndArray(scriptingOptions.Namespaces, so.Namespaces)) &&
						((so.ExternalAssemblies == null && !scriptingOptions.ShouldSerializeExternalAssemblies()) ||
						Utils.CompareStringCollectionAndArray(scriptingOptions.ExternalAssemblies, so.ExternalAssemblies)));
		}

		#endregion

		#region ** nested classes
		/// <summary>
		/// ScriptObject, define abstract classes for sub class to inherit.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract class ScriptObjectBase : IDataBindingOwner
		{
			#region ** fields

			/// <summary>
			/// Context supplies the document and current page to every property below. Dependencies
			/// starts at NotInitialized, and the Page and UsageInfo getters OR flags into it as
			/// they are read.
			/// </summary>
			internal TContext Context;
			internal string Script;
			internal string[] Namespaces;
            internal string[] ExternalAssemblies;
            internal DependenciesEnum Dependencies = DependenciesEnum.NotInitialized;

			#endregion

			#region ** protected proxy classes

			/// <summary>
			/// Base for the read-only name indexers exposed to scripts; the indexer passes the
			/// owning script object to GetValue, and unknown names yield null from the base
			/// implementation.
			/// </summary>
			protected abstract class ScriptCollection
			{
				ScriptObjectBase _owner;

				public ScriptCollection(ScriptObjectBase owner)
				{
					_owner = owner;
				}

				protected virtual object GetValue(ScriptObjectBase owner, string name)
				{
					return null;
				}

				public object this[string name]
				{
					get { return GetValue(_owner, name); }
				}
			}

			protected class GlobalsCollection : ScriptCollection
			{
				public GlobalsCollection(ScriptObjectBase owner)
					: base(owner)
				{
				}

				/// <summary>
				/// Names are matched case-sensitively. PageNumber and TotalPages go through
				/// owner.Page, so reading them records a page dependency and throws when no page is
				/// available.
				/// </summary>
				protected override object GetValue(ScriptObjectBase owner, string name)
				{
					switch (name)
					{
						case "PageNumber":
							return owner.Page.PageNo;
						case "TotalPages":
							return owner.Page.PageCount;
						case "ExecutionTime":
							return owner.Document.DocumentInfo.RevisionTime;
                        case "ReportServerUrl":
                            return string.Empty;
                        case "ReportFolder":
                            return string.Empty;
                        case "ReportName":
                            return string.Empty;
						default:
							return base.GetValue(owner, name);
					}
				}
			}

			protected class UserCollection : ScriptCollection
			{
				public UserCollection(ScriptObjectBase owner)
					: base(owner)
				{
				}

				protected override object GetValue(ScriptObjectBase owner, string name)
				{
					switch (name)
					{
						case "UserID":
							return Environment.UserDomainName + "\\" + Environment.UserName;
						case "Language":
							// Gives the current culture's name, for example "en-US".
							return CultureInfo.CurrentCulture.ToString();
						default:
							return base.GetValue(owner, name);
					}
				}
			}

			protected class MultiDocumentProxy
			{
				ScriptObjectBase _owner;

				public MultiDocumentProxy(ScriptObjectBase owner)
				{
					_owner = owner;
				}
				public int PageCount
				{
					get
					{
						// Returns -1 rather than throwing when the document or its handler is
						// missing.
						if (_owner == null || _owner.Document == null || _owner.Document.DocHandler == null)
							return -1;
						return _owner.Document.DocHandler.MultiDocument.PageCount;
					}
				}
			}

			#endregion

			#region ** object model

			private GlobalsCollection _globals;
			private UserCollection _user;
			private MultiDocumentProxy _multiDocument;

			/// <summary>
			/// Constructor. 
			/// </summary>
			public ScriptObjectBase()
			{
				// The proxies keep a reference to this object and read Context only when accessed,
				// so they work once Context is assigned after construction.
				_globals = new GlobalsCollection(this);
				_user = new UserCollection(this);
				_multiDocument = new MultiDocumentProxy(this);
			}
			#region ** properties
			protected MultiDocumentProxy MultiDocument
			{
				get { return _multiDocument; }
			}
			protected TelviLor Document
			{
				get { return Context.Document; }
			}
			protected TagCollection Tags
			{
				get { return Document.Tags; }
			}
			protected C1Page Page
			{
				get
				{
					// The flag is set before the null check, so a failed access still records the
					// page dependency.
					Dependencies |= DependenciesEnum.DependsOnPage;
					C1Page page = Context.Page;
					if (page == null)
						throw new ScriptEngineBase.PageNotAvailableException();
					return page;
				}
			}

			protected UsageInfo UsageInfo
			{
				get
				{
					// Likewise recorded before the check; usage info is refused while the document
					// is generating.
					Dependencies |= DependenciesEnum.DependsOnUsageInfo;
					if (Context.Document.IsGenerating)
						throw new ScriptEngineBase.UsageInfoNotAvailableException();
					return Context.Document.UsageInfo;
				}
			}
			protected GlobalsCollection Globals
			{
				get { return _globals; }
			}
			protected UserCollection User
			{
				get { return _user; }
			}
			#endregion

			#region ** pseudocollections
			/// <summary>
			/// Lets script code pass Recursive or Simple directly as the calculate mode of the
			/// aggregate functions.
			/// </summary>
			protected const AggregateCalculateModeEnum Recursive = AggregateCalculateModeEnum.Recursive;
			protected const AggregateCalculateModeEnum Simple = AggregateCalculateModeEnum.Simple;

			#endregion

			#endregion
			#region ** helpers

			/// <summary>
			/// The new binding is owned by this script object through IDataBindingOwner, and its
			/// DataHandler iterates the given data set.
			/// </summary>
			private IDataHandler CreateDataSetDataHandler(DataSet dataSet)
			{
				C1DataBinding dataBinding = new C1DataBinding(this);
				dataBinding.DataSource = dataSet;
				return dataBinding.DataHandler;
			}

			/// <summary>
			/// An empty scope uses the active data binding, or else the only data set when the
			/// schema has exactly one. A named scope first walks up the active binding's parents
			/// comparing names case-insensitively, then tries a data set of that name; failures add
			/// a warning and return null.
			/// </summary>
			private IDataHandler GetDataHandler(string scope)
			{
				if (string.IsNullOrEmpty(scope))
				{
					// get data handler for nearest owner containing given collection
					C1DataBinding dataBinding = Context.GetActiveDataBinding();
					if (dataBinding != null)
						return dataBinding.DataHandler;

					// if can't find active data binding or scope is an empty string
					// then create a new C1DataBinding to handle data iteration
					if (Context.Document.DataSchema.DataSets.Count != 1)
					{
						Context.Document.AddWarning(GenerateErrorEnum.DataBinding, Context as IDocumentLocation, Strings.Aggregate.Errors.AggregateWithUnknownScope);
						return null;
					}

					// we can use the first data set in DataSchema
					DataSet dataSet = Context.Document.DataSchema.DataSets[0];
					return CreateDataSetDataHandler(dataSet);
				}
				else
				{
					// the scope is not the dataset name, find the active data binding by name
					C1DataBinding dataBinding = Context.GetActiveDataBinding();
					while (dataBinding != null && string.Compare(dataBinding.Name, scope, true) != 0)
						dataBinding = dataBinding.Parent;

					if (dataBinding != null)
						return dataBinding.DataHandler;

					// the scope is a dataset name
					DataSet dataSet = Context.Document.DataSchema.DataSets[scope];
					if (dataSet == null)
					{
						Context.Document.AddWarning(GenerateErrorEnum.DataBinding, Context as IDocumentLocation, Strings.Aggregate.Errors.AggregateWithUnknownScope);
						return null;
					}
					return CreateDataSetDataHandler(dataSet);
				}
			}

			/// <summary>
			/// Evaluates the expression with the document's script engine in the given context; on
			/// failure a warning is added and null is returned.
			/// </summary>
			private object CalculateExpression(IScriptContext context, string expression)
			{
				object value;
				DependenciesEnum dependencies;
				if (Context.Document.ScriptEngine.Calculate(expression, context, out value, out dependencies))
					return value;
				Context.Document.AddWarning(GenerateErrorEnum.DataBinding, Context as IDocumentLocation, string.Format(Strings.Aggregate.Errors.InvalidAggregateExpression, expression));
				return null;
			}

			/// <summary>
			/// True for a handler whose owner has no grouping and is owned by something other than
			/// this script object, that is a data handler of an outer collection.
			/// </summary>
			private bool IsOneRowGroupDataHandler(IDataHandler dataHandler)
			{
				// if no grouping and owner of data handler is not equal to this context, 
				// then this dataHandler is a dataHandler of an outer collection.
				return dataHandler.Owner.Grouping.Expressions.Count <= 0 &&
					   dataHandler.Owner.Owner != this;
			}

			/// <summary>
			/// Returns 0 when no data handler is found. For a one-row handler the expression is
			/// evaluated once; otherwise the handler is rewound or started, every row or group is
			/// fed to func, and the finally block restores the saved position or ends the
			/// enumeration it began.
			/// </summary>
			private object CalculateAggregate(string expression, string scope, AggregateCalculateModeEnum recursive, AggFuncBase func, bool ignoreNullValues)
			{
				IDataHandler dataHandler = GetDataHandler(scope);
				if (dataHandler == null)
					return 0;

				if (IsOneRowGroupDataHandler(dataHandler))
				{
					// The aggregate object is reset before use.
					func.Reset(); // reset in case of subtotal new calculation
					object val = CalculateExpression(dataHandler.Owner, expression);
					func.Iterate(val, ignoreNullValues);
					return func.GetValue();
				}

				DataHandlerPosition pos;
				// A handler already in use is left where the caller expects it: its position is
				// saved here and restored in the finally block.
				if (dataHandler.DataEnumerationStarted)
				{
					pos = dataHandler.GetPosition();
					if (dataHandler.Owner.Grouping.Defined)
						dataHandler.GroupFirst();
					else
						dataHandler.First();
				}
				else
				{
					pos = null;
					dataHandler.BeginDataEnumeration();
				}

				try
				{
					func.Reset(); // reset in case of subtotal new calculation
					// Each row is read only after a successful MoveNext or GroupMoveNext, so
					// iteration starts from the position that First, GroupFirst or
					// BeginDataEnumeration leaves.
					for (;;)
					{
						if (dataHandler.Owner.Grouping.Defined)
						{
							if (!dataHandler.GroupMoveNext())
								break;
						}
						else
						{
							if (!dataHandler.MoveNext())
								break;
						}
						object val = CalculateExpression(dataHandler.Owner, expression);
						func.Iterate(val, ignoreNullValues);
					}
					return func.GetValue();
				}
				finally
				{
					if (pos != null)
						dataHandler.SetPosition(pos);
					else
						dataHandler.EndDataEnumeration();
				}
			}
			#endregion
			#region ** aggregate fuctions

			/// <summary>
			/// Each aggregate has three overloads; the shorter ones pass a null scope and Simple
			/// mode down to the three-argument form, which converts the result with Utils.AsNumber.
			/// </summary>
			protected double Sum(string expression)
			{
				return Sum(expression, null);
			}

			protected double Sum(string expression, string scope)
			{
				return Sum(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double Sum(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggSum(), true));
			}

			protected double Avg(string expression)
			{
				return Avg(expression, null);
			}

			protected double Avg(string expression, string scope)
			{
				return Avg(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double Avg(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggAverage(), true));
			}

			protected double Max(string expression)
			{
				return Max(expression, null);
			}

			protected double Max(string expression, string scope)
			{
				return Max(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double Max(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggMax(), true));
			}

			protected double Min(string expression)
			{
				return Min(expression, null);
			}

			protected double Min(string expression, string scope)
			{
				return Min(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double Min(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggMin(), true));
			}

			protected double Count(string expression)
			{
				return Count(expression, null);
			}

			protected double Count(string expression, string scope)
			{
				return Count(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			/// <summary>
			/// Count passes true for ignoreNullValues, so null values are skipped by the aggregate.
			/// </summary>
			protected double Count(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggCount(), true));
			}

			protected double CountDistinct(string expression)
			{
				return CountDistinct(expression, null);
			}

			protected double CountDistinct(string expression, string scope)
			{
				return CountDistinct(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double CountDistinct(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				// Same walk as Count, but the aggregate object is AggCountDistinct.
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggCountDistinct(), true));
			}

			protected double CountRows(string expression)
			{
				return CountRows(expression, null);
			}

			protected double CountRows(string expression, string scope)
			{
				return CountRows(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			/// <summary>
			/// Uses the same counting aggregate as Count but passes false for ignoreNullValues, so
			/// rows whose expression is null are also handed to the aggregate.
			/// </summary>
			protected double CountRows(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggCount(), false));
			}

			protected double StDev(string expression)
			{
				return StDev(expression, null);
			}

			protected double StDev(string expression, string scope)
			{
				return StDev(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double StDev(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggStDev(), true));
			}

			protected double StDevP(string expression)
			{
				return StDevP(expression, null);
			}

			protected double StDevP(string expression, string scope)
			{
				return StDevP(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double StDevP(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggStDevP(), true));
			}

			protected double Var(string expression)
			{
				return Var(expression, null);
			}

			protected double Var(string expression, string scope)
			{
				return Var(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double Var(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggVar(), true));
			}

			protected double VarP(string expression)
			{
				return VarP(expression, null);
			}

			protected double VarP(string expression, string scope)
			{
				return VarP(expression, scope, AggregateCalculateModeEnum.Simple);
			}

			protected double VarP(string expression, string scope, AggregateCalculateModeEnum calculateMode)
			{
				return Utils.AsNumber(CalculateAggregate(expression, scope, calculateMode, new AggVarP(), true));
			}

			/// <summary>
			/// First and Last always use Simple mode and have no calculate-mode overload.
			/// </summary>
			protected object First(string expression)
			{
				return First(expression, null);
			}

			protected object First(string expression, string scope)
			{
				// First and Last return the calculated value as is, without converting it to a
				// number.
				return CalculateAggregate(expression, scope, AggregateCalculateModeEnum.Simple, new AggFirst(), true);
			}

			protected object Last(string expression)
			{
				return Last(expression, null);
			}

			protected object Last(string expression, string scope)
			{
				return CalculateAggregate(expression, scope, AggregateCalculateModeEnum.Simple, new AggLast(), true);
			}
			//NOTE: the previous iteration of an aggregated group
			protected object Previous(string expression)
			{
				return Previous(expression, null);
			}

			protected object Previous(string expression, string previousScope)
			{
				Context.Document.AddWarning(GenerateErrorEnum.DataBinding, Context as IDocumentLocation, "Aggregate function Previous() is not implemented.");
				return null;
			}

			protected object RunningValue(string expression, AggregateFuncEnum func, string scope)
			{
				Context.Document.AddWarning(GenerateErrorEnum.DataBinding, Context as IDocumentLocation, "Aggregate function RunningValue() is not implemented.");
				return null;
			}
			#endregion

			#region ** RowNumber

			/// <summary>
			/// Move to the first record in collection specified by dataHandlers starting at 
			/// index.
			/// </summary>
			/// <param name="dataHandlers">DataHandlers who will start to iterate data.</param>
			/// <returns>True if first record exists</returns>
			private bool First(List<IDataHandler> dataHandlers)
			{
				// dataHandlers[0] is the innermost handler and the last index the outermost. All
				// levels are rewound outermost first, then each level is advanced from the outside
				// in; false when any level has no row.
				for (int i = dataHandlers.Count - 1; i >= 0; i--)
					dataHandlers[i].First();
				for (int i = dataHandlers.Count - 1; i >= 0; i--)
				{
					if (!MoveNext(dataHandlers, i))
						return false;
				}
				return true;
			}

			/// <summary>
			/// Move to the first record in collection specified by dataHandlers starting at 
			/// index.
			/// </summary>
			/// <param name="dataHandlers">DataHandlers who start to iterate records.</param>
			/// <param name="i">Start index</param>
			/// <returns>True if first record exists</returns>
			private bool MoveNext(List<IDataHandler> dataHandlers, int i)
			{
				// Advances like an odometer: when level i is exhausted, the next outer level is
				// advanced and level i rewound and retried. With two outer rows of two inner rows
				// each, the order is (o1,i1), (o1,i2), (o2,i1), (o2,i2); an outer row with no
				// inner rows is passed over.
				for (; ; )
				{
					if (dataHandlers[i].MoveNext())
					{
						return true;
					}
					// The outermost level being exhausted ends the whole walk.
					if (i >= dataHandlers.Count - 1)
						return false;

					if (!MoveNext(dataHandlers, i + 1))
						return false;

					dataHandlers[i].First();
				}
			}

			/// <summary>
			/// Check if position of given dataHandlers is the same with positions list.
			/// </summary>
			/// <param name="dataHandlers">DataHandlers to check against</param>
			/// <param name="positions">positions</param>
			/// <returns>True if positions of dataHandlers is the same with positions list</returns>
			private bool CheckPosition(List<IDataHandler> dataHandlers, List<DataHandlerPosition> positions)
			{
				// Compares position by position with Equals; both lists are built in the same
				// innermost-first order.
				for (int i = 0; i < dataHandlers.Count; i++)
				{
					if (!dataHandlers[i].GetPosition().Equals(positions[i]))
						return false;
				}
				return true;
			}

			/// <summary>
			/// Return row number of current data context within the scope.  Scope can 
			/// be the name of C1DataBinding or C1DataSet.
			/// </summary>
			/// <param name="scope">Collection to evaluate row number</param>
			/// <returns>Current index of record with scope</returns>
			protected object RowNumber(string scope)
			{
				// find the current C1DataBinding
				C1DataBinding dataBinding = Context.GetActiveDataBinding();

				// Returns null when there is no active binding.
				if (dataBinding == null)
					return null;  // no relevant data binding

				List<IDataHandler> dataHandlers = new List<IDataHandler>();
				// An empty scope, or a scope equal to the active binding's name under a
				// case-sensitive compare, gives 1.
				if (string.IsNullOrEmpty(scope) || string.Compare(dataBinding.Name, scope) == 0)
					return 1;

				// When the scope names a data set, handlers from the active binding up through
				// every parent are collected.
				if (Document.DataSchema.DataSets.IndexByName(scope) != -1 && string.Compare(dataBinding.Name, scope) != 0)
				{
					for (; dataBinding != null; dataBinding = dataBinding.Parent)
						dataHandlers.Add(dataBinding.DataHandler);
				}
				else
				{
					// Otherwise handlers are collected from the active binding up to, but not
					// including, the binding whose name matches the scope case-insensitively; null
					// when no ancestor has that name.
					do
					{
						dataHandlers.Add(dataBinding.DataHandler);
						dataBinding = dataBinding.Parent;

					} while (dataBinding != null && string.Compare(dataBinding.Name, scope, true) != 0);
					if (dataBinding == null)
						return null;
				}

				// Current positions are saved before rewinding, both as the target to find and to
				// restore afterwards.
				List<DataHandlerPosition> positions = new List<DataHandlerPosition>();
				foreach (IDataHandler dataHandler in dataHandlers)
				{
					positions.Add(dataHandler.GetPosition());
				}
				try
				{
					if (!First(dataHandlers))
						return null;
					int retVal = 1;
					// Counts steps from the first record until the saved positions recur, so the
					// result is 1-based: in the two-by-two example above a saved (o2,i1) gives 3.
					for (; ; retVal++)
					{
						if (CheckPosition(dataHandlers, positions))
							return retVal;
						if (!MoveNext(dataHandlers, 0))
							break;
					}

					return null;
				}
				finally
				{
					// Positions are restored outermost first, matching the order in which the
					// handlers were rewound.
					for (int i = dataHandlers.Count - 1; i >= 0; i--)
					{
						dataHandlers[i].SetPosition(positions[i]);
					}
				}
			}

			#endregion ** RowNumber

			#region ** IDataBindingOwner

			TelviLor IDataBindingOwner.GetDocument()
			{
				return Context.Document;
			}

			/// <summary>
			/// Data bindings owned by a script object get no parent binding from it.
			/// </summary>
			C1DataBinding IDataBindingOwner.GetParentDataBinding(C1DataBinding child)
			{
				return null;
			}

			IDocumentLocation IDataBindingOwner.GetDocumentLocation()
			{
				// Null when the context does not implement IDocumentLocation; the same cast is
				// used for the warnings above.
				return Context as IDocumentLocation;
			}

			#endregion
		}
		#endregion
	}
}
