/*
 * Declares two assembly-level attributes that are read back by reflection. One records a product
 * code and identifier, and the other lists caller patterns. IsAllowedAssembly gathers the patterns
 * into a static cache, then walks the current call stack. It returns true when some frame comes
 * from an assembly with a different public key token whose full name matches a pattern.
 * ProviderInfo.Validate calls it first and skips license checking on true.
 */
using System;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Util.Licensing
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, 
		Inherited = false, AllowMultiple = true)]
	[DoNotObfuscateType]
	internal class C1ProductInfoAttribute : Attribute
	{
		private string _productCode;
        private string _productGUID;


		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}


		public string ProductCode
		{
			get 
			{ 
				return _productCode;
			}
		}

        public string ProductGUID
        {
            get
            {
                return _productGUID;
            }
        }

		/// <summary>
		/// Only attributes on the executing assembly are returned; class-level uses are not
		/// searched.
		/// </summary>
		public static C1ProductInfoAttribute[] GetProductInfoAttributes()
		{
            return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
		}
	}

    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
    [DoNotObfuscateType]
    internal sealed class C1AllowedCallerAttribute : Attribute
    {
        /// <summary>
        /// Patterns from every C1AllowedCallerAttribute on the assembly, merged into one list. This
        /// stays null until at least one such attribute is found.
        /// </summary>
        private static string[] tokens;

        public C1AllowedCallerAttribute(params string[] tokens)
        {
            AllowedAssemblies = tokens;
        }

        private string[] AllowedAssemblies { get; set; }

        /// <summary>
        /// Returns the full name of the assembly that declares the frame's method. It returns null
        /// when the frame has no method or reflected type, or when reading them throws.
        /// </summary>
        private static string GetStackframeAssemblyName(System.Diagnostics.StackFrame sf)
        {
            string name = null;

            try
            {
                var tp = sf.GetMethod();
                if (tp != null)
                {
                    var type = tp.ReflectedType;
                    if (type != null)
                    {
                        var asm = type.Assembly;
                        if (asm != null)
                        {
                            name = asm.FullName;
                        }
                    }
                }
            }
            catch // in case of dynamic methods
            {
                name = null;
            }
            return name;
        }

        internal static bool IsAllowedAssembly()
        {
            C1AllowedCallerAttribute[] attrs = null;
            // The attribute lookup repeats on each call until at least one attribute exists. After
            // that, the cached array, possibly empty, is reused.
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
                if (attrs != null && attrs.Length > 0)
                {
                    var l = new System.Collections.Generic.List<string>();

                    foreach (var at in attrs)
                    {
                        var tk = at.AllowedAssemblies;
                        if (tk != null && tk.Length > 0)
                        {
                            l.AddRange(tk);
                        }
                    }

                    if (l.Count > 0)
                        tokens = l.ToArray();
                    else
                        tokens = Array.Empty<string>();
                }
            }

            if (tokens != null && tokens.Length > 0)
            {
                var thisAsmName = Assembly.GetExecutingAssembly().FullName;
                var index = thisAsmName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                // Requires the executing assembly to carry a public key token; otherwise nothing
                // is allowed. The substring keeps "PublicKeyToken=" through the end for
                // comparison.
                if (index > 0)
                {
                    var thisPkt = thisAsmName.Substring(index);

                    var frames = new System.Diagnostics.StackTrace().GetFrames();
                    if (frames != null && frames.Length > 0)
                    {

                        foreach (var sf in frames)
                        {
                            var sfuName = GetStackframeAssemblyName(sf);
                            if (sfuName != null && sfuName != thisAsmName)
                            {
                                var idx = sfuName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                                var sfuPkt = sfuName.Substring(idx);
                                // Frames from this assembly, or from any assembly with the same
                                // token, are skipped, so only outside callers are matched.
                                if (sfuPkt != thisPkt)
                                {
                                    foreach (var v in tokens)
                                    {
                                        // Each pattern is a ';'-separated list of fragments that
                                        // must appear in the caller's full name in that order,
                                        // case-insensitively. For example, "A;B" matches a name
                                        // containing A with B somewhere after it.
                                        var vs = v.Split(';');
                                        if (vs != null && vs.Length > 0)
                                        {
                                            var pos = 0;
                                            foreach (var tk in vs)
                                            {
                                                pos = sfuName.IndexOf(tk, pos, StringComparison.OrdinalIgnoreCase);
                                                if (pos < 0)
                                                    break;
                                                pos += tk.Length;
                                            }

                                            // pos stays non-negative only if every fragment was
                                            // found, so one matching frame and pattern suffice.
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
