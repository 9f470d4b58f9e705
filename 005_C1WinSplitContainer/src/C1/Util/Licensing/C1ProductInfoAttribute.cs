/*
 * Holds two assembly-level attributes used for licensing. C1ProductInfoAttribute carries a product
 * code and GUID and reads them back from the assembly that contains this code.
 * C1AllowedCallerAttribute lists caller-name patterns. Its IsAllowedAssembly merges the patterns
 * from every such attribute into one static cache, then walks the current call stack. It returns
 * true when some frame comes from an assembly that has a different public key token and a full
 * name matching a pattern.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Tags the assembly with information about the product this assembly is a part of.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	[global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1ProductInfoAttribute : Attribute
	{
		private string _productCode;
		private string _productGUID;

		/// <summary>
		/// Creates a new instance of <b>C1ProductInfoAttribute</b> class.
		/// </summary>
		/// <param name="productCode">The code of the product.</param>
		/// <param name="productGUID">The product certificate GUID.</param>
		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}

		/// <summary>
		/// Gets the product code.
		/// </summary>
		public string ProductCode { get { return _productCode; } }

		/// <summary>
		/// Gets the product certificate GUID.
		/// </summary>
		public string ProductGUID { get { return _productGUID; } }

		/// <summary>
		/// Gets all <see cref="C1ProductInfoAttribute"/> instances declared on the calling assembly.
		/// </summary>
		/// <returns><see cref="C1ProductInfoAttribute"/> array instances declared on the calling assembly.</returns>
		public static C1ProductInfoAttribute[] GetProductInfoAttributes()
		{
			// GetExecutingAssembly is the assembly holding this method, not the caller's, so the
			// result reflects this assembly's own attributes.
			return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
		}
	}

	/// <summary>
	/// Whitelist the assembly that can call.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal sealed class C1AllowedCallerAttribute : Attribute
	{
		/// <summary>
		/// Merged pattern cache shared by all instances. It is null until attributes with entries
		/// are found. It becomes an empty array when attributes exist but carry no patterns, and
		/// then later calls skip the reload.
		/// </summary>
		static string[] tokens;

		public C1AllowedCallerAttribute(params string[] tokens)
		{
			this.AllowedAssemblies = tokens;
		}

		/// <summary>
		/// Each entry is a list of sections separated by ';' that are matched in order against a
		/// caller's assembly full name.
		/// </summary>
		string[] AllowedAssemblies
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the full name of the assembly declaring the frame method's reflected type. It
		/// returns null when any step is missing or reflection throws, and callers skip null
		/// frames.
		/// </summary>
		static string GetStackframeAssemblyName(StackFrame sf)
		{
			string result = null;
			try
			{
				MethodBase method = sf.GetMethod();
				if (method != null)
				{
					Type t = method.ReflectedType;
					if (t != null)
					{
						Assembly ass = t.Assembly;
						if (ass != null)
						{
							result = ass.FullName;
						}
					}
				}
			}
			catch
			{
				result = null;
			}

			return result;
		}

		static internal bool IsAllowedAssembly()
		{
			C1AllowedCallerAttribute[] attrs = null;
			// Loaded lazily; if no attributes are found, tokens stays null and the lookup is
			// retried on the next call.
			if (tokens == null)
			{
				try
				{
					attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1AllowedCallerAttribute), false) as C1AllowedCallerAttribute[];
				}
				catch
				{
					attrs = null;
				}

				if (attrs != null && attrs.Length != 0)
				{
					System.Collections.Generic.List<string> listOfTokens = new System.Collections.Generic.List<string>();
					foreach (C1AllowedCallerAttribute a in attrs)
					{
						string[] sa = a.AllowedAssemblies;
						if (sa != null && sa.Length != 0)
						{
							listOfTokens.AddRange(sa);
						}
					}
					if (listOfTokens.Count > 0)
						tokens = listOfTokens.ToArray();
					else
						tokens = new string[] { };
				}
			}

			if (tokens != null && tokens.Length != 0)
			{
				string executingAssemblyName = Assembly.GetExecutingAssembly().FullName;
				// With a strong name this takes the text from "PublicKeyToken=" to the end.
				// Assemblies without it (i <= 0) are never allowed.
				int i = executingAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
				if (i > 0)
				{
					string keytoken = executingAssemblyName.Substring(i);
					StackTrace st = new StackTrace();
					var sfs = st.GetFrames();
					if (sfs != null && sfs.Length != 0)
					{
						foreach (var sf in sfs)
						{
							string asmName = GetStackframeAssemblyName(sf);
							// Frames from this assembly itself are ignored, since it would
							// trivially match its own token.
							if (asmName != executingAssemblyName && asmName != null)
							{
								i = asmName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
								// Callers signed with the same key token are not tested; only
								// foreign assemblies must match a pattern.
								if (asmName.Substring(i) != keytoken)
								{
									foreach (string token in tokens)
									{
										string[] tokenSections = token.Split(';');
										if (tokenSections != null && tokenSections.Length != 0)
										{
											int pos = 0;
											foreach (string section in tokenSections)
											{
												pos = asmName.IndexOf(section, pos, StringComparison.OrdinalIgnoreCase);
												if (pos < 0)
													break; //no match

												pos += section.Length;
											}
											if (pos >= 0)
												return true;
										}
									}
								}
							}
						}
					}
				}
			}

			return false;
		}
	}
}
