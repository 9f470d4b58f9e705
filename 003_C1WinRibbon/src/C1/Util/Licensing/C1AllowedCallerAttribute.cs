/*
 * Names, through repeatable assembly-level attributes, caller assemblies that are let through
 * without a license check. IsAllowedAssembly gathers the patterns from these attributes into the
 * static tokens cache, then walks the current call stack. It returns true when a frame belongs to
 * an assembly whose public key token part differs from the executing assembly's and whose full
 * name contains a pattern's semicolon-separated fragments in order. ProviderInfo.Validate calls it
 * first and returns a valid license when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security;

namespace C1.Util.Licensing
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal sealed class C1AllowedCallerAttribute : Attribute
    {
        /// <summary>
        /// Each token is one pattern made of semicolon-separated fragments.
        /// </summary>
        public C1AllowedCallerAttribute(params string[] tokens)
        {
            AllowedAssemblies = tokens;
        }

        private string[] AllowedAssemblies
        {
            get;
            set;
        }

        /// <summary>
        /// Patterns from every attribute on the executing assembly. It stays null when no
        /// attributes are found, so the attribute scan repeats on the next call. Attributes without
        /// patterns cache an empty array, which makes every later call return false.
        /// </summary>
        static string[] tokens;

        /// <summary>
        /// Returns the full name of the assembly that declares the frame's method. It returns null
        /// when the method, its type or its assembly is unavailable, or when reading them throws.
        /// </summary>
        static string GetStackframeAssemblyName(StackFrame sf)
        {
            string assemblyName = null;
            try
            {
                System.Reflection.MethodBase mb = sf.GetMethod();
                if (mb != null)
                {
                    Type reflectedType = mb.ReflectedType;
                    if (reflectedType != null)
                    {
                        Assembly assembly = Assembly.GetAssembly(reflectedType);
                        if (assembly != null)
                        {
                            assemblyName = assembly.FullName;
                        }
                    }
                }
            }
            catch
            {
                assemblyName = null;
            }
            return assemblyName;
        }

        internal static bool IsAllowedAssembly()
        {
            C1AllowedCallerAttribute[] attributes = null;
            if (tokens == null)
            {
                try
                {
                    attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1.Util.Licensing.C1AllowedCallerAttribute), false) as C1.Util.Licensing.C1AllowedCallerAttribute[];
                }
                catch
                {
                    attributes = null;
                }

                if (attributes != null && attributes.Length != 0)
                {
                    List<string> _tokens = new List<string>();
                    foreach (var attr in attributes)
                    {
                        var _assemblies = attr.AllowedAssemblies;
                        if (_assemblies != null && _assemblies.Length != 0)
                        {
                            _tokens.AddRange(_assemblies);
                        }
                    }

                    if (_tokens.Count > 0)
                        tokens = _tokens.ToArray();
                    else
                        tokens = new string[] { };
                }
            }
            // Requires at least one pattern and an executing assembly name containing
            // PublicKeyToken=. The comparison suffix runs from the last occurrence of that text to
            // the end of the name.
            if (tokens != null && tokens.Length != 0)
            {
                var executingAssemblyFullName = Assembly.GetExecutingAssembly().FullName;
                var index = executingAssemblyFullName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                if (index > 0)
                {
                    var entryAssemblyToken = executingAssemblyFullName.Substring(index);
                    var sft = new StackTrace(false).GetFrames();
                    if (sft != null && sft.Length != 0)
                    {
                        foreach (var sf in sft)
                        {
                            var assembly = GetStackframeAssemblyName(sf);
                            // Frames from this assembly, and from assemblies whose token suffix
                            // matches this one's, are skipped.
                            if ((assembly != executingAssemblyFullName) && (assembly != null))
                            {
                                var index2 = assembly.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
                                var k = assembly.Substring(index2);
                                if (k != entryAssemblyToken)
                                {
                                    foreach (string token in tokens)
                                    {
                                        // Fragments must appear in order without overlap. For
                                        // pattern "A;B" and name "xAyB", A is found at index 1 and
                                        // the search resumes at 2; B is found at 3, so the frame
                                        // matches. A missing fragment leaves index3 negative and
                                        // the next pattern is tried.
                                        var split = token.Split(';');
                                        if (split != null && split.Length != 0)
                                        {
                                            int index3 = 0;
                                            foreach (string s in split)
                                            {
                                                index3 = assembly.IndexOf(s, index3, StringComparison.OrdinalIgnoreCase);
                                                if (index3 < 0)
                                                    break;
                                                index3 += s.Length;
                                            }

                                            if (index3 >= 0)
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
