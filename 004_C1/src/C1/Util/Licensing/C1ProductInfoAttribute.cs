/*
 * Declares an attribute that tags an assembly or class with a product code and product GUID, and
 * reads those tags back from the executing assembly.
 */
using System;
using System.Reflection;

namespace C1.Util.Licensing
{
    /// <summary>
    /// AllowMultiple lets one target carry several code and GUID pairs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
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
            get { return _productCode; }
        }

        public string ProductGUID
        {
            get { return _productGUID; }
        }

        public static C1ProductInfoAttribute[] GetProductInfoAttributes()
        {
            // Reads only assembly-level tags of this assembly, not ones placed on classes; the
            // result is empty when there are none.
            return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
        }
    }
}
