using System;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    class WinPreviewException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WinPreviewException"/> class.
        /// </summary>
        public WinPreviewException(string text) : base(text) { }
        
    }
}
