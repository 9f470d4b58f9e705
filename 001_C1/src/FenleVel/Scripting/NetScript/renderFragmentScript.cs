/*
 * Supplies the shared runner that NetScriptEngine uses for scripts in a RenderFragment context,
 * and names the nested ScriptObject as the script object type.
 */
using System;
using System.CodeDom;
using System.ComponentModel;

namespace C1.FenleVel.Scripting.NetScript
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RenderFragmentScript : ScriptBase<RenderFragment>
    {
        private static RenderFragmentScript s_Instance = new RenderFragmentScript();

        protected override Type GetScriptObjectType()
        {
            return typeof(ScriptObject);
        }

        internal static RenderFragmentScript Instance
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
            /// Reads Context, which ScriptObjectBase.Execute sets only while a script runs and
            /// resets afterwards.
            /// </summary>
            public RenderFragment RenderFragment 
            {
                get
                {
                    return Context;
                }
            }

            /// <summary>
            /// Reaches the render object through the current fragment, so it too has meaning only
            /// during a run.
            /// </summary>
            public RenderObject RenderObject
            {
                get
                {
                    return this.Context.RenderObject;
                }
            }

            protected ScriptObject()
            {
            }
        }
    }
}
