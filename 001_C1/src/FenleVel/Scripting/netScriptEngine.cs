/*
 * Evaluates expressions, runs scripts and expands templated strings for the document model.
 * ScriptEngineBase holds the shared entry points: Calculate and Execute reject empty text and
 * scripts already known to fail, then call the abstract InternalCalculate and InternalExecute.
 * Format scans text for open and close markers and replaces each enclosed expression with its
 * calculated value. NetScriptEngine implements those hooks by checking document tags first, then
 * choosing an evaluator or runner by the context's runtime type. It remembers scripts that failed
 * to compile, so they are neither retried nor reported twice until ClearTemporaryInfo.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Text;

using C1.FenleVel.Localization;
using C1.FenleVel.Scripting.NetScript;
using C1.FenleVel.DataBinding;

namespace C1.FenleVel.Scripting
{
    internal class NetScriptEngine : ScriptEngineBase
    {
        // aggregate functions
        internal static List<string> s_Aggregates;
        /// <summary>
        /// Holds each character that appears in any aggregate name, once, in order of first
        /// appearance; "Sum" followed by "Avg" starts it as "SumAvg".
        /// </summary>
        internal static string s_AggChars;

        // scripts that failed, grouped by context key.
        private Dictionary<object, Dictionary<string, object>> _wrongScripts;

        // static constructor - initializes aggregates and agg chars
        static NetScriptEngine()
        {
            // The static constructor fills the list once per process, before the type is first
            // used.
            s_Aggregates = new List<string>();
            s_Aggregates.Add("Sum");
            s_Aggregates.Add("Avg");
            s_Aggregates.Add("Count");
            s_Aggregates.Add("Min");
            s_Aggregates.Add("Max");
            s_Aggregates.Add("CountDistinct");
            s_Aggregates.Add("First");
            s_Aggregates.Add("Last");
            s_Aggregates.Add("Var");
            s_Aggregates.Add("VarP");
            s_Aggregates.Add("StDev");
            s_Aggregates.Add("StDevP");
            s_Aggregates.Add("Previous");

            s_AggChars = "";
            foreach (string s in s_Aggregates)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    char ch = s[i];
                    if (s_AggChars.IndexOf(ch) == -1)
                    {
                        s_AggChars += ch;
                    }
                }
            }
        }

        // return Type if RenderObject
        private object GetKeyByScriptContext(IScriptContext context)
        {
            // Render objects, fragments and paragraph script contexts share one key,
            // typeof(RenderObject), so a script that fails for one of them counts as wrong for all
            // of them; any other context is its own key.
            if (context is RenderObject || context is RenderFragment || context is ParagraphObject.ScriptContext)
            {
                return typeof(RenderObject);
            }
            return context;
        }

        internal void AddWrongScript(string script, IScriptContext context, string errorMessage)
        {
            // Created on the first failure.
            if (_wrongScripts == null)
            {
                _wrongScripts = new Dictionary<object,Dictionary<string,object>>();
            }
            object key = GetKeyByScriptContext(context);
            Dictionary<string, object> d;
            if (!_wrongScripts.TryGetValue(key, out d))
            {
                d = new Dictionary<string, object>();
                _wrongScripts.Add(key, d);
            }
            // A duplicate script under the same key is ignored, so each failing script is warned
            // about once per key until ClearTemporaryInfo.
            if (!d.ContainsKey(script))
            {
                d.Add(script, null);
                AddWarning(context.Document, context as IDocumentLocation, script, errorMessage);
                // the document's error script runs on the error (not again on an error of its own:
                // it is recorded as wrong before it runs)
                Execute(context.Document.ErrorScript, context.Document);
            }
        }

        public override void ClearTemporaryInfo()
        {
            base.ClearTemporaryInfo();
            if (_wrongScripts != null)
            {
                // Emptying the record lets scripts that failed before be compiled and reported
                // again.
                _wrongScripts.Clear();
            }
        }

        /// <summary>
        /// Looks up the script text under the key from GetKeyByScriptContext; an empty record or a
        /// missing key means the script is not wrong.
        /// </summary>
        protected override bool IsScriptWrong(string script, IScriptContext context)
        {
            if (_wrongScripts == null || _wrongScripts.Count <= 0)
                return false;
            object key = GetKeyByScriptContext(context);
            Dictionary<string, object> d;
            if (!_wrongScripts.TryGetValue(key, out d))
                return false;
            return d.ContainsKey(script);
        }

        protected override bool InternalCalculate(string expressionText, IScriptContext context, out object value, out DependenciesEnum dependencies)
        {
            // check tags
            TagBase tag = context.Document.SystemTags[expressionText];
            // A system tag with this exact text wins over a document tag of the same name;
            // document tags are consulted only when no system tag is found.
            if (tag == null)
            {
                tag = context.Document.Tags[expressionText];
            }
            // A matched tag supplies the value itself, and no expression is compiled.
            if (tag != null)
            {
                return tag.GetValue(context, out value, out dependencies);
            }
            // check context
            var context2 = context as ParagraphObject.ScriptContext;
            // A paragraph script context is unwrapped to the context it carries, so the type tests
            // below see that inner object.
            if (context2 != null)
            {
                // For cell groups.
                context = context2.Context;
            }

            // The first type test that matches wins, so an object that is a RenderObject and also
            // another listed type is evaluated as a RenderObject.
            RenderObject ro = context as RenderObject;
            if (ro != null)
            {
                return RenderObjectExpression.Instance.Calculate(this, expressionText, ro, out value, out dependencies);
            }

            RenderFragment roov = context as RenderFragment;
            if (roov != null)
            {
                return RenderFragmentExpression.Instance.Calculate(this, expressionText, roov, out value, out dependencies);
            }

            C1DataBinding db = context as C1DataBinding;
            if (db != null)
            {
                return DataBindingExpression.Instance.Calculate(this, expressionText, db, out value, out dependencies);
            }

            IDBDataHandler dbDataHnd = context as IDBDataHandler;
            if (dbDataHnd != null)
            {
                return DataSetFieldExpression.Instance.Calculate(this, expressionText, dbDataHnd, out value, out dependencies);
            }

            TelviLor d = context as TelviLor;
            if (d != null)
            {
                return DocumentExpression.Instance.Calculate(this, expressionText, d, out value, out dependencies);
            }

            TableVector v = context as TableVector;
            if (v != null)
            {
                return TableVectorExpression.Instance.Calculate(this, expressionText, v, out value, out dependencies);
            }

            TableCell tc = context as TableCell;
            if (tc != null)
            {
                return TableCellExpression.Instance.Calculate(this, expressionText, tc, out value, out dependencies);
            }

            TableVectorGroup vg = context as TableVectorGroup;
            if (vg != null)
            {
                return TableVectorGroupExpression.Instance.Calculate(this, expressionText, vg, out value, out dependencies);
            }

            UserCellGroup ucg = context as UserCellGroup;
            if (ucg != null)
            {
                return UserCellGroupExpression.Instance.Calculate(this, expressionText, ucg, out value, out dependencies);
            }

            // A context of none of the listed types yields false, with a null value and no
            // dependencies.
            value = null;
            dependencies = DependenciesEnum.None;

            return false;
        }

        /// <summary>
        /// Only TelviLor, RenderObject and RenderFragment contexts run scripts; any other context
        /// returns with no effect and no warning.
        /// </summary>
        protected override void InternalExecute(string script, IScriptContext context)
        {
            TelviLor d = context as TelviLor;
            if (d != null)
            {
                DocumentScript.Instance.Execute(this, script, d);
                return;
            }

            RenderObject ro = context as RenderObject;
            if (ro != null)
            {
                RenderObjectScript.Instance.Execute(this, script, ro);
                return;
            }

            RenderFragment roov = context as RenderFragment;
            if (roov != null)
            {
                RenderFragmentScript.Instance.Execute(this, script, roov);
                return;
            }
        }

    }

    /// <summary>
    /// Shared front end for script engines: validation and formatting live here, while subclasses
    /// decide how text is evaluated and run.
    /// </summary>
    internal abstract class ScriptEngineBase
    {
        private IScriptContext _currentScriptContext;

        /// <summary>
        /// Does nothing unless the document's AddWarningsWhenErrorInScript is set; otherwise files
        /// a Scripting warning at the given location with the script text and the error message.
        /// </summary>
        protected internal void AddWarning(TelviLor doc, IDocumentLocation documentLocation, string script, string errorMessage)
        {
            if (!doc.AddWarningsWhenErrorInScript)
            {
                return;
            }
            doc.AddWarning(GenerateErrorEnum.Scripting, documentLocation, string.Format(Strings.Script.Errors.InvalidExpression2, script, errorMessage));
        }

        protected abstract bool InternalCalculate(string expressionText, IScriptContext context, out object value, out DependenciesEnum dependencies);

        protected abstract void InternalExecute(string script, IScriptContext context);

        protected virtual bool IsScriptWrong(string expression, IScriptContext context)
        {
            return false;
        }

        internal IScriptContext CurrentScriptContext
        {
            get
            {
                return _currentScriptContext;
            }
            set
            {
                _currentScriptContext = value;
            }
        }

        public virtual void Initialize(TelviLor document)
        {
        }

        // clear any temporary info being stored in the engine (like errors)
        public virtual void ClearTemporaryInfo()
        {
        }

        // calculate an expression
        public bool Calculate(string expressionText, IScriptContext context, out object value, out DependenciesEnum dependencies)
        {
            // Empty text and scripts already recorded as wrong both return false with a null
            // value, without reaching InternalCalculate.
            if (expressionText == null || expressionText.Length == 0)
            {
                value = null;
                dependencies = DependenciesEnum.None;
                return false;
            }
            if (IsScriptWrong(expressionText, context))
            {
                value = null;
                dependencies = DependenciesEnum.None;
                return false;
            }
            return InternalCalculate(expressionText, context, out value, out dependencies);
        }

        /// <summary>
        /// Checks whether subString occurs in s starting at si, and returns false when it would run
        /// past the end; an empty subString always matches.
        /// </summary>
        private bool Compare(string s, string subString, int si)
        {
            if (si + subString.Length > s.Length)
                return false;
            int j = 0;
            while (j < subString.Length && s[si] == subString[j])
            {
                j++;
                si++;
            }
            return j >= subString.Length;
        }

        // format a string (replace every {expression} with its corresponding value)
        public string Format(string format, IScriptContext context, bool substituteValues)
        {
            // Only the text is returned; the success flag, the dependencies and whether any
            // expression was present are all discarded.
            string resultStr;
            DependenciesEnum dependencies;
            bool hasExpressions;
            Format(format, context, substituteValues, out resultStr, out dependencies, out hasExpressions);
            return resultStr;
        }

        // format a string, returning dependencies and hasExpressions
        public bool Format(string format, IScriptContext context, bool substituteValues, out string formattedString, out DependenciesEnum dependencies, out bool hasExpressions)
        {
            // Returns true only if every expression calculated; dependencies is the OR of all the
            // expressions' dependencies, and hasExpressions is set once any expression closes.
            dependencies = DependenciesEnum.None;
            hasExpressions = false;

            // The markers come from the context's document, so their lengths vary, and each is
            // matched as a whole string rather than as a single character.
            string openParen = context.Document.TagOpenParen;
            string closeParen = context.Document.TagCloseParen;
            string escapeString = context.Document.TagEscapeString;

            bool fOk = true;

            int ich = 0;
            StringBuilder sb = new StringBuilder(format.Length);

            while (ich < format.Length)
            {
                // Example with markers "[" and "]": in "a[x]b" the open marker at index 1 sets
                // nexpr to 2, the close marker at index 3 moves ich to 4, and expr is Substring(2,
                // 4 - 2 - 1), which is "x".
                if (Compare(format, openParen, ich))
                {
                    ich += openParen.Length;
                    int nexpr = ich;
                    int nesting = 0;
                    bool bExprFound = false;

                    while (ich < format.Length)
                    {
                        // An inner open marker raises nesting only when the two markers differ;
                        // with identical markers, the first marker after the opening one ends the
                        // expression.
                        if (Compare(format, openParen, ich) && openParen != closeParen)
                        {
                            // new nested expression
                            ich += openParen.Length;
                            nesting++;
                        }
                        else if (Compare(format, closeParen, ich))
                        {
                            // end of expression or end of nested expression
                            ich += closeParen.Length;
                            if (nesting == 0)
                            {
                                // expression complete, calculate it
                                hasExpressions = true;
                                object objval;
                                DependenciesEnum depEnum;
                                // The expression text includes any nested markers, and Calculate
                                // receives them unchanged.
                                string expr = format.Substring(nexpr, ich - nexpr - closeParen.Length);
                                if (Calculate(expr, context, out objval, out depEnum))
                                {
                                    sb.Append(objval == null ? String.Empty : objval.ToString());
                                }
                                else
                                {
                                    fOk = false;
                                    // With substituteValues, a failure whose dependencies include
                                    // DependsOnGeneratedInfo writes the returned value, or "???"
                                    // if it is null; otherwise the original text is kept.
                                    if (substituteValues && (depEnum & DependenciesEnum.DependsOnGeneratedInfo) != 0)
                                    {
                                        sb.Append(objval == null ? "???" : objval.ToString());
                                    }
                                    else
                                    {
                                        // nexpr - openParen.Length is the index of the open
                                        // marker, so the copied text spans both markers, "[x]" in
                                        // the example above.
                                        sb.Append(format.Substring(nexpr - openParen.Length, ich - nexpr + openParen.Length));
                                    }
                                }

                                // Dependencies are merged even on failure, so callers can see that
                                // generated information is involved.
                                dependencies |= depEnum;

                                // done with this one
                                bExprFound = true;
                                break;
                            }
                            else
                            {
                                // close nested expression
                                nesting--;
                            }
                        }
                        else
                        {
                            // move next in input string
                            ich++;
                        }
                    }

                    // if unexpected end of expression, dump what we got (nesting > 0)
                    if (!bExprFound)
                    {
                        // An unclosed expression copies the rest of the input from its open
                        // marker, so "a[xy" yields "a[xy"; ich is then at the end, and the outer
                        // loop stops.
                        sb.Append(format.Substring(nexpr - openParen.Length, ich - nexpr + openParen.Length));
                    }
                }
                else if (Compare(format, escapeString, ich))
                {
                    // An escape followed by a marker or by another escape writes that one item
                    // literally and skips both; an escape before anything else is copied as it is.
                    if (Compare(format, openParen, ich + escapeString.Length))
                    {
                        sb.Append(openParen);
                        ich += escapeString.Length + openParen.Length;
                    }
                    else if (Compare(format, closeParen, ich + escapeString.Length))
                    {
                        sb.Append(closeParen);
                        ich += escapeString.Length + closeParen.Length;
                    }
                    else if (Compare(format, escapeString, ich + escapeString.Length))
                    {
                        sb.Append(escapeString);
                        ich += escapeString.Length + escapeString.Length;
                    }
                    else
                    {
                        sb.Append(escapeString);
                        ich += escapeString.Length;
                    }
                }
                else
                {
                    sb.Append(format[ich]);
                    ich++;
                }
            }

            formattedString = sb.ToString();
            return fOk;
        }

        // execute a script
        public void Execute(string script, IScriptContext context)
        {
            // Empty scripts and scripts already recorded as wrong are skipped silently.
            if (script == null || script.Length <= 0)
                return;
            if (IsScriptWrong(script, context))
            {
                return;
            }
            InternalExecute(script, context);
        }

        protected ScriptEngineBase() { }

        internal class PageNotAvailableException : Exception
        {
            public PageNotAvailableException()
                : base()
            {
            }
        }

        internal class DataBindingNotAvailableException : Exception
        {
            public DataBindingNotAvailableException()
                : base()
            {
            }
        }

        internal class UsageInfoNotAvailableException : Exception
        {
            public UsageInfoNotAvailableException()
                : base()
            {
            }
        }
    }
}
