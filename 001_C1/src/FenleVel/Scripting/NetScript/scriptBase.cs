/*
 * Turns script text into a compiled object and runs it against a context. BuildScriptObject places
 * the text in a generated InternalExecute override, and Execute gets that object through
 * GetScriptObject and calls it. ScriptObjectBase binds the context only for the length of the run.
 */
using System;
using System.CodeDom;
using System.ComponentModel;

namespace C1.FenleVel.Scripting.NetScript
{
    // Base class for all scripts.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScriptBase<TContext> : ScriptManagerBase<TContext> where TContext : IScriptContext
    {
        // Builds a class with script.
        protected override void BuildScriptObject(CodeTypeDeclaration ctd, string script)
        {
            CodeMemberMethod cmm = new CodeMemberMethod();
            ctd.Members.Add(cmm);
            cmm.Name = "InternalExecute";
            // CodeDOM emits a null return type as void, and the snippet is inserted verbatim, so
            // the script text must form valid statements for the code generator.
            cmm.ReturnType = null;
            cmm.Attributes = MemberAttributes.Family | MemberAttributes.Override;
            CodeSnippetStatement css = new CodeSnippetStatement();
            cmm.Statements.Add(css);
            css.Value = script;
        }

        internal void Execute(NetScriptEngine engine, string script, TContext context)
        {
            string errorMessage;
            ScriptObjectBase scriptObject = (ScriptObjectBase)GetScriptObject(context, script, out errorMessage);

            // A compile failure is recorded as a wrong script, so later calls skip it; an
            // exception at run time, handled below, only adds a warning, and the script is tried
            // again next time.
            if (scriptObject == null)
            {
                // add wrong script & return
                engine.AddWrongScript(script, context, errorMessage);
                return;
            }

            try
            {
                scriptObject.Execute(context);
            }
            catch (Exception e)
            {
                engine.AddWarning(context.Document, context as IDocumentLocation, script, e.Message);
            }
        }

        // Base class for all scripts behind.
        public new abstract class ScriptObjectBase : ScriptManagerBase<TContext>.ScriptObjectBase
        {
            protected abstract void InternalExecute();

            internal void Execute(TContext context)
            {
                // Context is instance state, so the lock stops two runs of one script object from
                // overwriting each other's context; finally clears it even when the script throws.
                lock (this)
                {
                    Context = context;
                    try
                    {
                        InternalExecute();
                    }
                    finally
                    {
                        Context = default(TContext);
                    }
                }
            }
        }
    }
}
