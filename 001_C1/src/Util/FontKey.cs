/*
 * Makes a font's family name, bold flag and italic flag usable as a hash key. Equals and
 * GetHashCode match on the same rule: the name ignores case, and the two flags are folded into
 * Style.
 */
using System;
using System.Drawing;

namespace C1.Util
{
    /// <summary>
    /// Identifies a font by family name, bold and italic; the key of the <see cref="FontSubSet"/>
    /// cache. Names compare without regard to case.
    /// </summary>
    public class FontKey
    {
        private string _name;
        private bool _bold;
        private bool _italic;

        public FontKey(string name, bool bold, bool italic)
        {
            _name = name;
            _bold = bold;
            _italic = italic;
        }

        public string Name
        {
            get { return _name; }
        }

        public bool Bold
        {
            get { return _bold; }
        }

        public bool Italic
        {
            get { return _italic; }
        }

        public FontStyle Style
        {
            // Combines the two flags, so bold and italic gives Bold|Italic, and neither gives
            // Regular (0).
            get { return (_bold ? FontStyle.Bold : FontStyle.Regular) | (_italic ? FontStyle.Italic : FontStyle.Regular); }
        }

        public override bool Equals(object obj)
        {
            FontKey fk = obj as FontKey;
            return fk != null && fk._bold == _bold && fk._italic == _italic &&
                string.Equals(fk._name, _name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes the name with the same case-insensitive comparer that Equals uses, so "Arial"
            // and "ARIAL" get equal hashes. A null name hashes as 0.
            return (_name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_name)) ^ (int)Style;
        }
    }
}
