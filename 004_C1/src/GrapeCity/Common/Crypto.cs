/*
 * Checks RSA signatures over UTF-8 text against a public key built into the class, and converts
 * bytes to and from Base64 text without trailing '=' padding. VerifySign hashes with SHA-256 and
 * uses PKCS#1 padding. FromBase64 restores the padding, so text made by ToBase64 decodes back to
 * the same bytes.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using SmartAssembly.Attributes;

namespace GrapeCity.Common
{
    static class Crypto
    {
        /// <summary>
        /// A new parameter set is built on every access; the modulus text is decoded by FromBase64,
        /// which adds the padding it lacks.
        /// </summary>
        private static RSAParameters PublicKey
        {
            get
            {
                return new RSAParameters()
                {
                    Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
                    Exponent = FromBase64("AQAB"),
                };
            }
        }

        public static bool VerifySign(string data, string sign)
        {
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportParameters(PublicKey);
                // A mismatched signature gives false. A null or empty sign becomes an empty byte
                // array rather than throwing.
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), FromBase64(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        public static string ToBase64(byte[] bytes)
        {
            // For example, bytes 00 01 02 03 encode as "AAECAw==" and are returned as "AAECAw".
            return System.Convert.ToBase64String(bytes).TrimEnd('=');
        }

        public static byte[] FromBase64(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return Array.Empty<byte>();
            }
            // Padding is added up to the next multiple of four, e.g. a 6-character string gets
            // "==" appended.
            if (data.Length % 4 != 0)
            {
                int mod = 4 - (data.Length % 4);
                data += new string('=', mod);
            }
            return System.Convert.FromBase64String(data);
        }
    }
}
