/*
 * Decides whether a calling assembly matches this one closely enough for the control constructors
 * to skip license validation. The caller's version must equal this assembly's, it must carry an
 * attribute named C1ProductInfoAttribute, and its public key must match byte for byte. This
 * assembly's key and version are read once in the static constructor.
 */
using System;
using System.Reflection;

namespace C1.Win.SuperTooltip
{
    internal static class Utils
    {
        private static byte[] _publicKey;
        private static Version _version;
        static Utils()
        {
            AssemblyName asmName = Assembly.GetExecutingAssembly().GetName();
            _publicKey = asmName.GetPublicKey();
            _version = asmName.Version;
        }

        internal static bool SameSignature(Assembly callingAsm)
        {
            // check version to detect possible problems with different reference
            if (!callingAsm.GetName(false).Version.Equals(_version))
                return false;

            bool productAttFound = false;
            foreach (var att in callingAsm.GetCustomAttributes(true))
            {
                // Matching is by type name only, so an attribute with this name from any namespace
                // counts.
                if (att.GetType().Name == "C1ProductInfoAttribute")
                {
                    productAttFound = true;
                    break;
                }
            }
            if (!productAttFound) return false;

            byte[] pk1 = _publicKey;
            byte[] pk2 = callingAsm.GetName().GetPublicKey();
            // Lengths are compared first; the loop then checks eight bytes per pass.
            if (pk1.Length != pk2.Length) return false;
            for (int i = 0; i < pk1.Length; i += 8)
            {
                if (pk1[i] != pk2[i]
                    || pk1[i+1] != pk2[i+1]
                    || pk1[i+2] != pk2[i+2]
                    || pk1[i+3] != pk2[i+3]
                    || pk1[i+4] != pk2[i+4]
                    || pk1[i+5] != pk2[i+5]
                    || pk1[i+6] != pk2[i+6]
                    || pk1[i+7] != pk2[i+7])
                    return false;
            }

            // assume it's legit
            return true;

        }
    }
}
