/*
 * Provides the shared evaluator that NetScriptEngine uses for expressions whose context is a
 * TelviLor document. The constructor is private, so callers use Instance, and GetScriptObjectType
 * supplies the nested ScriptObject type.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace C1.FenleVel.Scripting.NetScript
{
    // Document expression.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DocumentExpression : ExpressionBase<TelviLor>
    {
        private static DocumentExpression s_Instance = new DocumentExpression();

        private DocumentExpression()
        {
        }

        protected override Type GetScriptObjectType()
        {
            return typeof(ScriptObject);
        }

        internal static DocumentExpression Instance
        {
            get
            {
                return s_Instance;
            }
        }

        public new abstract class ScriptObject : ScriptObjectBase
        {
            protected ScriptObject()
            {
            }
        }
    }
}
