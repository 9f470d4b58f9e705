/*
 * Holds the per-document scripting settings: the script language, plus the namespaces and external
 * assemblies that scripts may use, each starting from fixed defaults. The constructor and Reset
 * fill the lists from those defaults. The ShouldSerialize methods compare the lists against the
 * defaults item by item, so only changed settings are written. NS_Serialize and NS_Deserialize
 * save and restore the same state through a native property-id format. Changing the language
 * through the property makes the owning TelviLor rebuild its script engine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.CodeDom;
using System.Collections.Specialized;
using C1.FenleVel.Localization;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Design;
using System.Windows.Forms.Design;

namespace C1.FenleVel.Scripting
{
    [DesignerSerializerAttribute(typeof(ScriptingOptionsSerializer), typeof(CodeDomSerializer))]
    [C1ClassSerialization(true)]
    public class ScriptingOptions:
        IC1NativeSerializable
    {
        // defaults
        internal const ScriptLanguageEnum c_DefLanguage = ScriptLanguageEnum.VB;
        /// <summary>
        /// Order matters: ShouldSerializeNamespaces compares position by position, so the same
        /// names in another order count as changed.
        /// </summary>
        static String[] c_DefNamespaces = { "System", "System.Collections", "System.Collections.Generic", "System.Text", "Microsoft.VisualBasic", "System.Drawing" };
        static String[] c_DefExternalAssemblies = { "System.dll", "system.drawing.dll" };

        /// <summary>
        /// These two settings are static, so they apply to every instance at once rather than per
        /// document; TempPath starts as null.
        /// </summary>
        static bool s_GenerateInMemory = true;
        static string s_TempPath;

        // fields
        TelviLor _owner;

        [XmlAttribute("Language")]
        [DefaultValue(ScriptLanguageEnum.VB)]
        ScriptLanguageEnum _language;

        StringCollection _externalAssemblies;
        StringCollection _namespaces;

        // native serialization
        [EditorBrowsable(EditorBrowsableState.Never)] internal const int c_pidFirst = 1;
        /// <summary>
        /// Property ids written in the native format; changing a value breaks the reading of data
        /// saved earlier.
        /// </summary>
        const int c_pidLanguage = 1;
        const int c_pidExteranlAssemblies = 2;
        const int c_pidNamespaces = 3;

        internal ScriptingOptions(TelviLor owner)
        {
            _owner = owner;
            _externalAssemblies = new StringCollection();
            _namespaces = new StringCollection();
            // Reset runs after both collections exist; it fills them from the defaults and sets
            // the language to VB.
            Reset();
        }

        // Serialization interface
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            // The language is passed along with its default, and each list is written only when it
            // differs from its default.
            writer.WriteEnumProp(c_pidLanguage, (long)_language, (long)ScriptLanguageEnum.VB);
            if (ShouldSerializeExternalAssemblies())
            {
                writer.WriteObjectProp(c_pidExteranlAssemblies, _externalAssemblies, StringCollectionSerializer.Instance);
            }
            if (ShouldSerializeNamespaces())
            {
                writer.WriteObjectProp(c_pidNamespaces, _namespaces, StringCollectionSerializer.Instance);
            }
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // Reads properties until the reader reports none left, handing each one to
            // NS_DeserializeProp by id.
            while (reader.ReadProp())
            {
                NS_DeserializeProp(reader);
            }
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidLanguage:
                    _language = (ScriptLanguageEnum)reader.ReadEnum();
                    break;

                case c_pidExteranlAssemblies:
                    // Items are read into the existing collection object, so the reference
                    // returned by ExternalAssemblies stays the same.
                    reader.ReadObject(_externalAssemblies, StringCollectionSerializer.Instance);
                    break;

                case c_pidNamespaces:
                    reader.ReadObject(_namespaces, StringCollectionSerializer.Instance);
                    break;

                // Unknown ids are passed over without action.
                default:
                    break;
            }
        }

        // should serialize
        protected internal bool ShouldSerialize()
        {
            // True when any of the three settings differs from its default.
            return ShouldSerializeExternalAssemblies() || ShouldSerializeNamespaces() || _language != c_DefLanguage;
        }

        // should serialize
        protected internal bool ShouldSerializeExternalAssemblies()
        {
            // A difference in count settles it; otherwise each position is compared with ordinal
            // string equality, so "System.dll" and "system.dll" count as different.
            if (_externalAssemblies.Count != c_DefExternalAssemblies.Length)
                return true;
            for (int i = 0; i < c_DefExternalAssemblies.Length; i++)
            {
                if (_externalAssemblies[i] != c_DefExternalAssemblies[i])
                    return true;
            }
            return false;
        }

        // should serialize
        protected internal bool ShouldSerializeNamespaces()
        {
            if (_namespaces.Count != c_DefNamespaces.Length)
                return true;
            for (int i = 0; i < c_DefNamespaces.Length; i++)
            {
                if (_namespaces[i] != c_DefNamespaces[i])
                    return true;
            }
            return false;
        }

        // restores default values for external assemblies
        protected internal void ResetExternalAssemblies()
        {
            _externalAssemblies.Clear();
            _externalAssemblies.AddRange(c_DefExternalAssemblies);
        }

        // restores default values for namespaces
        protected internal void ResetNamespaces()
        {
            _namespaces.Clear();
            _namespaces.AddRange(c_DefNamespaces);
        }

        // language setter
        internal void SetLanguage(ScriptLanguageEnum value)
        {
            // With no owner the value is only stored; with an owner, the owner builds a new script
            // engine for the new language.
            _language = value;
            if (_owner != null)
            {
                _owner.CreateScriptEngine();
            }
        }

        public void Reset()
        {
            _language = c_DefLanguage;
            ResetExternalAssemblies();
            ResetNamespaces();
        }

        public void AssignFrom(ScriptingOptions source)
        {
            // Copies items rather than sharing the source collections, and assigns the language
            // field directly, so the owner's script engine is not rebuilt here.
            _language = source._language;
            _externalAssemblies.Clear();
            foreach (string s in source._externalAssemblies)
            {
                _externalAssemblies.Add(s);
            }
            _namespaces.Clear();
            foreach (string s in source._namespaces)
            {
                _namespaces.Add(s);
            }
        }

        public void Initialize(string[] externalAssemblies, string[] namespaces)
        {
            // Replaces both lists entirely with the given arrays; the language is left as it is.
            _externalAssemblies.Clear();
            _externalAssemblies.AddRange(externalAssemblies);
            _namespaces.Clear();
            _namespaces.AddRange(namespaces);
        }

        // properties
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        [C1Description("ScriptingOptions.ExternalAssemblies", "The list of external assemblies that can be used in scripts in the current document.")]
        public StringCollection ExternalAssemblies
        {
            // Returns the live collection, so edits made through it are what
            // ShouldSerializeExternalAssemblies compares.
            get { return _externalAssemblies; }
        }

        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        [C1Description("ScriptingOptions.Namespaces", "The list of namespaces that can be used in scripts in the current document.")]
        public StringCollection Namespaces
        {
            get { return _namespaces; }
        }

        [DefaultValue(ScriptLanguageEnum.VB)]
        [C1Description("ScriptingOptions.Language", "Language used in scripts in the current document.")]
        public ScriptLanguageEnum Language
        {
            get { return _language; }
            set
            {
                // Assigning the current value does nothing, so the engine is rebuilt only on an
                // actual change.
                if (_language != value)
                {
                    SetLanguage(value);
                }
            }
        }

        public static bool GenerateInMemory
        {
            get { return s_GenerateInMemory; }
            set { s_GenerateInMemory = value; }
        }

        public static string TempPath
        {
            get { return s_TempPath; }
            set { s_TempPath = value; }
        }

        /// <summary>
        /// The explicit interface members forward to the internal virtual methods, so subclasses
        /// change serialization by overriding those methods.
        /// </summary>
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
    }
}
