/*
 * Collects import warnings and runs an import against a TelviLor document. The caller sets
 * Document, then calls Import, which clears that document and hands control to the subclass's
 * InternalImport. InternalImport reports problems through AddWarning into the shared Warnings
 * list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.FenleVel.Import
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract class ImporterBase
    {
        /// <summary>
        /// An immutable pair of severity and message; the constructor fixes both and they are
        /// exposed read-only.
        /// </summary>
        public class Warning
        {
            private string _message;
            private WarningLevel _level;

            public Warning(WarningLevel level, string message)
            {
                _level = level;
                _message = message;
            }

            public string Message
            {
                get
                {
                    return _message;
                }
            }

            public WarningLevel Level
            {
                get
                {
                    return _level;
                }
            }
        }

        public enum WarningLevel
        {
            Fatal,
            Medium
        }

        // fields
        List<Warning> _warnings = new List<Warning>();
        TelviLor _document;

        // add warning
        internal void AddWarning(WarningLevel level, string message)
        {
            _warnings.Add(new Warning(level, message));
        }

        // add warning
        internal void AddWarning(WarningLevel level, string message, params object[] args)
        {
            // The message is a composite format string, so its placeholders must match args or
            // string.Format throws.
            AddWarning(level, string.Format(message, args));
        }

        // import
        public void Import()
        {
            // Document must be set before this call. Warnings are not cleared here, so they build
            // up over repeated imports unless the caller empties the list.
            _document.Clear();
            InternalImport();
        }
        protected abstract void InternalImport();

        // properties
        public TelviLor Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }

        public List<Warning> Warnings
        {
            get
            {
                return _warnings;
            }
        }
    }
}
