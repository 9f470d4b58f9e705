/*
 * Finds and caches, per thread and per product type T, a design-time licence read from files under
 * a per-machine folder and a run-time licence read from ".gclicx" resources embedded in loaded
 * assemblies. A run-time resource is accepted only when the product's line in it names the
 * assembly, by public key token or by file or module name, optionally prefixed by the entry
 * assembly's token or name. The search runs from the entry assembly, to all loaded assemblies
 * scoped to the entry, to any loaded assembly. The run-time getter also sets RuntimeLog.GCFolder
 * and writes a diagnostic log when logging is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text;
using System.Globalization;
using SmartAssembly.Attributes;

namespace GrapeCity.Common
{
    static class GcLicenseManager<T>
        where T : Product, new()
    {
        /// <summary>
        /// ThreadStatic, and the class is generic, so each thread holds its own value for each T;
        /// null means not yet computed.
        /// </summary>
        [ThreadStatic]
        static LicenseData<T> _designTimeLicense;

        [ThreadStatic]
        static LicenseData<T> _runTimeLicense;

        [SmartAssembly.Attributes.DoNotObfuscate]
        [System.Reflection.Obfuscation(Exclude = true)]
        public static LicenseData<T> DesignTimeLicense
        {
            get
            {
                // GetDesignTimeLicenseNative always returns an object, so the files are read at
                // most once per thread.
                if (_designTimeLicense == null)
                {
                    T product = new T();
                    _designTimeLicense = GetDesignTimeLicenseNative(product);
                }
                return _designTimeLicense;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static LicenseData<T> RunTimeLicense
        {
            get
            {
                if (_runTimeLicense == null)
                {
                    LicenseData<T> result = null;
                    if (result == null || result.State == ActivationState.TrialExpired)
                    {
                        T product = new T();
                        LicenseData<T> license = GetRunTimeLicenseNative(product);
                        // A null result is replaced by the lookup's outcome, even when that
                        // outcome is null.
                        if (result == null || (license != null && license.IsValid))
                        {
                            result = license;
                        }
                    }

                    // When no resource matched, a licence with no data, the run-time flag and
                    // DateTime.MinValue is used, so the getter never returns null.
                    if (result == null)
                    {
                        result = new LicenseData<T>(null, true, DateTime.MinValue);
                    }

                    // Logging is best effort: any exception from resolving the folder or writing
                    // the log is swallowed so licence resolution still completes.
                    try
                    {
                        if (RuntimeLog.GCFolder == null)
                        {
                            RuntimeLog.GCFolder = GetGrapeCityFolder();
                        }
                        if (RuntimeLog.IsEnabled())
                        {
                            var p = new T();
                            RuntimeLog.Write(p);
                        }
                    }
                    catch { }

                    // The result is cached even when empty, so assemblies loaded later on this
                    // thread are never searched.
                    _runTimeLicense = result;
                }
                return _runTimeLicense;
            }
        }

        /// <summary>
        /// Uses the machine-wide application data folder by default, and the per-user local
        /// application data folder on Unix, MacOSX and platform value 128.
        /// </summary>
        internal static string GetGrapeCityFolder()
        {
            var roaming = true;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case (PlatformID)128:
                    roaming = false;
                    break;
            }
            var folder = roaming ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData;

            return Path.Combine(Environment.GetFolderPath(folder), "GrapeCity");
        }

#region DesignTime


        static LicenseData<T> GetDesignTimeLicenseNative(T product)
        {
            string licStr = null;
            string productData = null;

            var grapeCityFolder = GetGrapeCityFolder();

            // ".license" is its own path segment, so the file is named ".license" inside a folder
            // named by the product GUID in lowercase hyphenated form.
            var licPath = Path.Combine(grapeCityFolder, product.Guid.ToString(), ".license");
            if (File.Exists(licPath))
            {
                licStr = File.ReadAllText(licPath);
                // A missing or empty file leaves licStr null or empty, and it is passed on
                // unchanged.
                if (!string.IsNullOrEmpty(licStr))
                {
                    licStr = licStr.Trim();
                }
            }

            var datPath = Path.Combine(grapeCityFolder, product.Guid.ToString(), ".data");
            if (File.Exists(datPath))
            {
                productData = File.ReadAllText(datPath);
                if (!string.IsNullOrEmpty(productData))
                {
                    productData = productData.Trim();
                }
            }

            // MinValue is returned when the .data file is missing, empty or cannot be decoded.
            var date = ParseProductData(product.Guid, productData);
            // The second argument is false here and true on every run-time path.
            return new LicenseData<T>(licStr, false, date);
        }

        /// <summary>
        /// Rebuilds a date from a GUID string by XORing its bytes with the product GUID's bytes
        /// pair by pair, assembling eight bytes into a long for DateTime.FromBinary. Any parse or
        /// conversion error yields DateTime.MinValue.
        /// </summary>
        static DateTime ParseProductData(Guid guid, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return DateTime.MinValue;
            }

            DateTime result = DateTime.MinValue;
            try
            {
                Guid source = guid;
                Guid obfus = Guid.Parse(data);

                var bSource = source.ToByteArray();
                var bObfuscated = obfus.ToByteArray();
                var v = (long)0x00;
                for (var i = 0; i < 8; i++)
                {
                    var b = (long)0xff;
                    // Both bytes of pair i must XOR to the same value: pairs giving 0x12 and 0x12
                    // set byte i to 0x12, while 0x12 and 0x13 set it to 0xff.
                    if (((bSource[i * 2]) ^ (bObfuscated[i * 2])) == (((bSource[i * 2 + 1]) ^ (bObfuscated[i * 2 + 1]))))
                    {
                        b = (byte)((bSource[i * 2]) ^ (bObfuscated[i * 2]));
                    }
                    // b is a long, so shifting by up to 56 bits does not overflow; byte 0 becomes
                    // the lowest byte of v.
                    v |= (b & 0xff) << (8 * i);
                }
                result = DateTime.FromBinary(v);
            }
            catch { }
            return result;
        }
#endregion

#region RunTime
        /// <summary>
        /// The entry assembly's own resources are checked first, with no prefix required. Next come
        /// all loaded assemblies whose target names carry the entry's prefix. Last come unprefixed
        /// matches in any assembly, kept only if the product allows licences in libraries or the
        /// features contain "[plugin-lic]". With no entry assembly, the unprefixed search result is
        /// returned with no such check.
        /// </summary>
        static LicenseData<T> GetRunTimeLicenseNative(T product)
        {
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                LicenseData<T> licenseData = GetRunTimeLicenseNativeCore(product, entry, null);
                if (licenseData != null)
                {
                    return licenseData;
                }
                licenseData = GetRunTimeLicenseNativeFromDomain(product, entry);
                if (licenseData != null)
                {
                    return licenseData;
                }
                licenseData = GetRunTimeLicenseNativeFromDomain(product, null);
                if (licenseData != null)
                {
                    if (product.AllowLicenseInLibrary) return licenseData;
                    string features = licenseData.Features;
                    if (!string.IsNullOrEmpty(features))
                    {
                        if(features.Contains("[plugin-lic]")) return licenseData;
                    }
                }
                return null;
            }
            return GetRunTimeLicenseNativeFromDomain(product, null);
        }

        /// <summary>
        /// Assemblies are tried in the order GetAssemblies returns them and the first match wins; a
        /// null entry means target names carry no entry prefix.
        /// </summary>
        static LicenseData<T> GetRunTimeLicenseNativeFromDomain(T product, Assembly entry)
        {
            var appDomain = AppDomain.CurrentDomain;
            var loadedAssemblies = appDomain.GetAssemblies();
            foreach (var target in loadedAssemblies)
            {
                LicenseData<T> licenseData = GetRunTimeLicenseNativeCore(product, target, entry);
                if (licenseData != null)
                {
                    return licenseData;
                }
            }
            return null;
        }

        static LicenseData<T> GetRunTimeLicenseNativeCore(T product, Assembly target, Assembly entry)
        {
            LicenseData<T> result = null;
            // Dynamic assemblies are skipped before their manifest resources are queried.
            if (target.IsDynamic)
            {
                return result;
            }

            var names = from name in target.GetManifestResourceNames()
                        where name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase)
                        select name;
            foreach (var name in names)
            {
                // A failure to read or parse one resource is swallowed, and the next matching
                // resource is tried.
                try
                {
                    var stream = target.GetManifestResourceStream(name);
                    result = GetRunTimeLicenseNativeFromStream(product, target, entry, stream);
                }
                catch { }
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        static LicenseData<T> GetRunTimeLicenseNativeFromStream(T product, Assembly target, Assembly entry, Stream stream)
        {
            List<string> lines = new List<string>();
            using (StreamReader sr = new StreamReader(stream))
            {
                while (!sr.EndOfStream)
                {
                    lines.Add(sr.ReadLine());
                }
            }

            // Only the first line starting with the product GUID, ignoring case, is parsed; later
            // lines for the same product are never tried.
            var text = product.Guid.ToString();
            string t = null;
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line) && line.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                {
                    t = line;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(t))
            {
                return ParseNativeLicenseData(target, entry, t);
            }
            return null;
        }

        /// <summary>
        /// Expects exactly five ';'-separated fields: the GUID, a DateTime.ToBinary value, the
        /// Base64 UTF-8 target name, and two fields rejoined as licence data, e.g. fourth and fifth
        /// fields A and B give "A;B".
        /// </summary>
        static LicenseData<T> ParseNativeLicenseData(Assembly target, Assembly entry, string licenseLine)
        {
            var parts = licenseLine.Split(';');
            if (parts.Length != 5)
            {
                return null;
            }

            // A non-numeric date or invalid Base64 throws here, and GetRunTimeLicenseNativeCore
            // catches it. Convert.FromBase64String requires padding, unlike Crypto.FromBase64.
            var dateBinary = long.Parse(parts[1], CultureInfo.InvariantCulture);
            var expireDate = DateTime.FromBinary(dateBinary);

            var nameData = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
            var licenseData = parts[3] + ";" + parts[4];

            if (VerifyTargetName(target, entry, nameData))
            {
                return new LicenseData<T>(licenseData, true, expireDate);
            }

            // Second chance: the unprefixed name matches the target, and the target is signed with
            // the same public key token as the entry assembly.
            if (entry != null && VerifyTargetName(target, null, nameData))
            {
                if (HasSamePublicKeyToken(target, entry))
                {
                    return new LicenseData<T>(licenseData, true, expireDate);
                }
            }
            return null;
        }

        /// <summary>
        /// With an entry assembly, targetName must start with the entry's token or simple name plus
        /// "." and that prefix is stripped. The rest must equal the target's token or its file or
        /// module name. For example, "MyApp.MyLib.dll" with entry MyApp leaves "MyLib.dll",
        /// compared as "MyLib".
        /// </summary>
        static bool VerifyTargetName(Assembly target, Assembly entry, string targetName)
        {
            if (entry != null)
            {
                bool ret = false;
                var entryPublicKeyToken = GetAssemblyPublicKeyToken(entry);
                // The token prefix is tried first; the simple name is tried only if the token is
                // missing or does not match.
                if (!string.IsNullOrEmpty(entryPublicKeyToken))
                {
                    ret = RemoveTargetPrefix(ref targetName, entryPublicKeyToken);
                }
                if (!ret)
                {
                    var entryName = entry.GetName().Name;
                    if (!string.IsNullOrEmpty(entryName))
                    {
                        ret = RemoveTargetPrefix(ref targetName, entryName);
                    }
                }
                if (!ret)
                {
                    return false;
                }
            }

            var token = GetAssemblyPublicKeyToken(target);
            if (!string.IsNullOrEmpty(token) && targetName.Equals(token, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return VerifyTargetNameByFileName(target, targetName);
        }

        static bool VerifyTargetNameByFileName(Assembly target, string targetName)
        {
            targetName = RemoveFileSuffix(targetName);

            // When the entry assembly reports no CodeBase, its name is taken from the file named
            // by the first command-line argument.
            if (string.IsNullOrEmpty(target.GetName().CodeBase) && target == Assembly.GetEntryAssembly())
            {
                var args = Environment.GetCommandLineArgs();
                if (args != null && args.Length > 0)
                {
                    var fileInfo = new FileInfo(args[0]);
                    var entryName = RemoveFileSuffix(fileInfo.Name);
                    if (string.Compare(entryName, targetName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }

            var mods = target.GetLoadedModules();
            foreach (var mod in mods)
            {
                var verifyName = RemoveFileSuffix(mod.Name);
                // A module name wrapped in angle brackets is replaced by the module's ScopeName,
                // also without its suffix.
                if (verifyName.StartsWith("<") && verifyName.EndsWith(">"))
                {
                    verifyName = RemoveFileSuffix(mod.ScopeName);
                }

                if (string.Compare(verifyName, targetName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the token as uppercase hex with no dashes, e.g. bytes B7 7A give "B77A". An
        /// unsigned assembly or any error gives an empty string.
        /// </summary>
        static string GetAssemblyPublicKeyToken(Assembly asm)
        {
            try
            {
                var token = asm.GetName().GetPublicKeyToken();
                if (token != null && token.Length > 0)
                {
                    return BitConverter.ToString(token).Replace("-", string.Empty);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// An unsigned asm1 never matches, even when asm2 is unsigned too.
        /// </summary>
        static bool HasSamePublicKeyToken(Assembly asm1, Assembly asm2)
        {
            var token1 = GetAssemblyPublicKeyToken(asm1);
            if (!string.IsNullOrEmpty(token1))
            {
                var token2 = GetAssemblyPublicKeyToken(asm2);
                var ret = String.Compare(token1, token2, StringComparison.OrdinalIgnoreCase);
                if (ret == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty prefix counts as a match and leaves the name unchanged. Otherwise, "ABC.Lib"
        /// with prefix "abc" becomes "Lib"; the dot is required.
        /// </summary>
        static bool RemoveTargetPrefix(ref string targetName, string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return true;
            }

            var tempTargetName = prefix + ".";
            if (targetName.StartsWith(tempTargetName, StringComparison.OrdinalIgnoreCase))
            {
                targetName = targetName.Substring(tempTargetName.Length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Strips one ".exe" or ".dll" suffix, ignoring case, e.g. "Lib.DLL" becomes "Lib".
        /// </summary>
        static string RemoveFileSuffix(string filename)
        {
            if (filename.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || 
                filename.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                filename = filename.Substring(0, filename.Length-4);
            }
            return filename;
        }
#endregion
    }
}
