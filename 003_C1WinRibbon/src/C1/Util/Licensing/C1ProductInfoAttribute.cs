/*
 * Attaches a product code and a product GUID to an assembly or class, more than once if needed.
 * GetProductInfoAttributes reads the instances placed on the executing assembly.
 * C1Product.ValidProductCodes joins their codes, and ProviderInfo.IsC1Assembly looks for this
 * attribute by its type name.
 */
using System;
using System.Reflection;

namespace C1.Util.Licensing
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class,
            AllowMultiple = true, Inherited = false)]
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class C1ProductInfoAttribute : Attribute
    {
        string _productCode;
        string _productGUID;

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
        /// Only attributes on the executing assembly itself are returned; ones placed on classes
        /// are not.
        /// </summary>
        public static C1ProductInfoAttribute[] GetProductInfoAttributes()
        {
            var attributes = Assembly.GetExecutingAssembly()
                .GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
            return attributes;
        }
    }

}
