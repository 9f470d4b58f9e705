/*
 * Writes a diagnostic snapshot of licence lookup to a timestamped file, but only when a gclm/log
 * directory exists under GCFolder. GCFolder must be set before IsEnabled or Write is called, as
 * GcLicenseManager does. Each file lists the product, the entry, calling and executing assemblies,
 * then every loaded assembly with its modules and its licence resources encoded as Base64.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.Common
{
    static class RuntimeLog
    {
        public static string GCFolder;

        /// <summary>
        /// Cached after the first check, so a log directory created later is not noticed in this
        /// process.
        /// </summary>
        private static bool? isEnabled;

        public static bool IsEnabled()
        {
            if (isEnabled == null)
            {
                var folder = Path.Combine(GCFolder, "gclm", "log");
                isEnabled = Directory.Exists(folder);
            }
            return isEnabled.Value;
        }

        public static void Write(Product product)
        {
            // The name has one-second resolution, and File.CreateText overwrites, so two writes in
            // the same second leave only the last.
            var filename = string.Format("{0:yyMMddHHmmss}.log", DateTime.Now);
            var filepath = Path.Combine(GCFolder, "gclm", "log", filename);
            var sw = File.CreateText(filepath);

            sw.WriteLine(string.Format("Product: {0}, {1}, {2}", product.Name, product.Version, product.Guid));
            sw.WriteLine(string.Format("Entry Assembly: {0}", GetAssemblyName(Assembly.GetEntryAssembly())));
            // GetCallingAssembly here reports the assembly whose code called Write.
            sw.WriteLine(string.Format("Calling Assembly: {0}", GetAssemblyName(Assembly.GetCallingAssembly())));
            sw.WriteLine(string.Format("Executing Assembly: {0}", GetAssemblyName(Assembly.GetExecutingAssembly())));
            sw.WriteLine(new string('-', 80));

            var domain = AppDomain.CurrentDomain;
            var loadedAssemblies = domain.GetAssemblies();
            foreach (var asm in loadedAssemblies)
            {
                WriteAssembly(sw, asm);
            }

            sw.Close();
        }

        /// <summary>
        /// An exception for one assembly is written into the log in place of its details, and the
        /// loop moves on to the next assembly.
        /// </summary>
        private static void WriteAssembly(StreamWriter sw, Assembly asm)
        {
            try
            {
                sw.WriteLine("- " + asm.GetName()?.ToString());
                if (asm.IsDynamic)
                {
                    sw.WriteLine("  - [Dynamic]");
                    return;
                }

                sw.WriteLine("  - Modules");
                var modules = asm.Modules;
                foreach (var item in modules)
                {
                    sw.WriteLine(string.Format("    - {0}({1})", item.Name, item.ScopeName));
                }

                sw.WriteLine("  - Resources");
                var resNames = asm.GetManifestResourceNames();
                foreach (var item in resNames)
                {
                    // Only resources ending in .gclicx or .licenses are dumped; other resource
                    // names are not listed.
                    if (item.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) ||
                        item.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
                    {
                        sw.WriteLine(string.Format("    - {0}= {1}", item, GetResource(asm, item)));
                    }
                }
            }
            catch (Exception ex)
            {
                sw.WriteLine("- Exception:" + ex.GetType()?.ToString());
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
            }
        }

        private static string GetAssemblyName(Assembly asm)
        {
            if (asm == null)
            {
                return "[null]";
            }
            return asm.GetName().ToString();
        }

        /// <summary>
        /// The whole resource is read and returned as one Base64 line; its length is cast to int
        /// for ReadBytes.
        /// </summary>
        private static string GetResource(Assembly asm, string resName)
        {
            var stream = asm.GetManifestResourceStream(resName);
            using (var reader = new BinaryReader(stream))
            {
                var bytes = reader.ReadBytes((int)stream.Length);
                return System.Convert.ToBase64String(bytes);
            }
        }
    }
}
