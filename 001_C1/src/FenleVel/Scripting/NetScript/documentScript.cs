/*
 * Supplies DocumentScript.Instance, which NetScriptEngine uses to run scripts in a TelviLor
 * context. GetScriptObjectType names the nested abstract ScriptObject as the script object type.
 */
using System;
using System.CodeDom;
using System.ComponentModel;

namespace C1.FenleVel.Scripting.NetScript
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DocumentScript : ScriptBase<TelviLor>
    {
        private static DocumentScript s_Instance = new DocumentScript();

        protected override Type GetScriptObjectType()
        {
            return typeof(ScriptObject);
        }

        internal static DocumentScript Instance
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
