/*
 * Supplies the shared runner that NetScriptEngine uses for scripts whose context is a
 * RenderObject, and names the nested ScriptObject as the script object type.
 */
using System;
using System.CodeDom;
using System.ComponentModel;

namespace C1.FenleVel.Scripting.NetScript
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RenderObjectScript : ScriptBase<RenderObject>
    {
        private static RenderObjectScript s_Instance = new RenderObjectScript();

        protected override Type GetScriptObjectType()
        {
            return typeof(ScriptObject);
        }

        internal static RenderObjectScript Instance
        {
            get
            {
                return s_Instance;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new abstract class ScriptObject : ScriptObjectBase
        {
            /// <summary>
            /// Returns Context, which holds the render object only while ScriptObjectBase.Execute
            /// is running the script.
            /// </summary>
            public RenderObject RenderObject {
                get
                {
                    return Context;
                }
            }

            protected ScriptObject()
            {
            }
        }
    }
}
