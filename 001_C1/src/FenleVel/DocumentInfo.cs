using System;
using System.Collections.Generic;
using System.ComponentModel;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
#if SMARTASSEMBLY
using SmartAssembly.Attributes;
#endif

namespace C1.FenleVel
{
    /// <summary>
    /// Contains a rendered document informational properties.
    /// </summary>
    public class DocumentInfo : ICloneable, IC1NativeSerializable
    {
        private const string c_DefaultCreator = @"PrintDocument Engine version {0}";
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        private const int c_pidTitle = c_pidFirst + 0;
        private const int c_pidAuthor = c_pidFirst + 1;
        private const int c_pidOperator = c_pidFirst + 2;
        private const int c_pidManager = c_pidFirst + 3;
        private const int c_pidCompany = c_pidFirst + 4;
        private const int c_pidSubject = c_pidFirst + 5;
        private const int c_pidComment = c_pidFirst + 6;
        private const int c_pidCreationTime = c_pidFirst + 7;
        private const int c_pidRevisionTime = c_pidFirst + 8;
        private const int c_pidCreator = c_pidFirst + 9;
        private const int c_pidProducer = c_pidFirst + 10;
        private const int c_pidKeywords = c_pidFirst + 11;
        private const int c_pidUserData = c_pidFirst + 12;

        private string _title = String.Empty;
        private string _author = String.Empty;
        private string _operator = String.Empty;
        private string _manager = String.Empty;
        private string _company = String.Empty;
        private string _subject = String.Empty;
        private string _comment = String.Empty;
        private DateTime _creationTime = DateTime.MinValue;
        private DateTime _revisionTime = DateTime.MinValue;
        private string _creator = String.Format(c_DefaultCreator, PDEngineVersion.Version);
        private string _producer = String.Empty;
        private string[] _keywords = new string[0];
        private Dictionary<string, string> _userData = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the DocumentInfo class.
        /// </summary>
        public DocumentInfo()
        {
        }

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteStringPropIfNotEmpty(c_pidTitle, _title);
            writer.WriteStringPropIfNotEmpty(c_pidAuthor, _author);
            writer.WriteStringPropIfNotEmpty(c_pidOperator, _operator);
            writer.WriteStringPropIfNotEmpty(c_pidManager, _manager);
            writer.WriteStringPropIfNotEmpty(c_pidCompany, _company);
            writer.WriteStringPropIfNotEmpty(c_pidSubject, _subject);
            writer.WriteStringPropIfNotEmpty(c_pidComment, _comment);
            writer.WriteDateTimeProp(c_pidCreationTime, _creationTime, DateTime.MinValue);
            writer.WriteDateTimeProp(c_pidRevisionTime, _revisionTime, DateTime.MinValue);
            if (ShouldSerializeCreator())
                writer.WriteStringPropIfNotEmpty(c_pidCreator, _creator);
            writer.WriteStringPropIfNotEmpty(c_pidProducer, _producer);
            writer.WriteStringArrayProp(c_pidKeywords, _keywords);
            writer.WriteStringDictionaryProp(c_pidUserData, _userData);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidTitle:
                    _title = reader.ReadString();
                    break;
                case c_pidAuthor:
                    _author = reader.ReadString();
                    break;
                case c_pidOperator:
                    _operator = reader.ReadString();
                    break;
                case c_pidManager:
                    _manager = reader.ReadString();
                    break;
                case c_pidCompany:
                    _company = reader.ReadString();
                    break;
                case c_pidSubject:
                    _subject = reader.ReadString();
                    break;
                case c_pidComment:
                    _comment = reader.ReadString();
                    break;
                case c_pidCreationTime:
                    _creationTime = reader.ReadDateTime();
                    break;
                case c_pidRevisionTime:
                    _revisionTime = reader.ReadDateTime();
                    break;
                case c_pidCreator:
                    _creator = reader.ReadString();
                    break;
                case c_pidProducer:
                    _producer = reader.ReadString();
                    break;
                case c_pidKeywords:
                    _keywords = reader.ReadStringArray();
                    break;
                case c_pidUserData:
                    _userData = reader.ReadStringDictionary();
                    break;
            }
        }

        #region ** Given to serializer to provide object persistance

        /// <summary>
        /// Returns true if the design time instance contains any data that has been
        /// set and should be persisted.
        /// </summary>
        protected internal bool ShouldSerialize()
        {
            return ShouldSerializeTitle()
                || ShouldSerializeAuthor()
                || ShouldSerializeOperator()
                || ShouldSerializeSubject()
                || ShouldSerializeCreator()
                || ShouldSerializeProducer()
                || ShouldSerializeCompany()
                || ShouldSerializeCreationTime()
                || ShouldSerializeRevisionTime()
                || ShouldSerializeManager()
                || ShouldSerializeComment()
                || ShouldSerializeKeywords()
                || ShouldSerializeUserData();
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeTitle()
        {
            return (_title == null || _title.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeAuthor()
        {
            return (_author == null || _author.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeOperator()
        {
            return (_operator == null || _operator.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeSubject()
        {
            return (_subject == null || _subject.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeCreator()
        {
            return (_creator == null || _creator == String.Format(c_DefaultCreator, PDEngineVersion.Version)) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeProducer()
        {
            return (_producer == null || _producer.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeCompany()
        {
            return (_company == null || _company.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeCreationTime()
        {
            return (_creationTime == DateTime.MinValue) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeRevisionTime()
        {
            return (_revisionTime == DateTime.MinValue) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeManager()
        {
            return (_manager == null || _manager.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeComment()
        {
            return (_comment == null || _comment.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        protected bool ShouldSerializeKeywords()
        {
            return (_keywords == null || _keywords.Length == 0) ? false : true;
        }

        [
#if SMARTASSEMBLY
            DoNotObfuscate,
#endif
 Obfuscation(Exclude = true)]
        private bool ShouldSerializeUserData()
        {
            return (_userData.Count <= 0) ? false : true;
        }

        [XmlElement("UserData")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private StringDictionarySerilizer SerializeUserData
        {
            get
            {
                return new StringDictionarySerilizer(_userData);
            }
            set
            {
                _userData.Clear();
                if (value != null)
                    value.CopyTo(_userData);
            }
        }

        #endregion

        /// <summary>
        /// Copies settings from existing instance.
        /// </summary>
        /// <param name="source">Source instance.</param>
        public void AssignFrom(DocumentInfo source)
        {
            _title = source.Title;
            _author = source.Author;
            _operator = source.Operator;
            _creationTime = source.CreationTime;
            _revisionTime = source.RevisionTime;
            _subject = source.Subject;
            _creator = source.Creator;
            _producer = source.Producer;
            _company = source.Company;
            _manager = source.Manager;
            _comment = source.Comment;
            if (source.Keywords != null) this._keywords = (string[])source.Keywords.Clone();
            if (source.UserData == null)
                _userData = null;
            else
            {
                _userData.Clear();
                foreach (KeyValuePair<string, string> kvp in source._userData)
                {
                    _userData.Add(kvp.Key, kvp.Value);
                }
            }

        }

        /// <summary>
        /// Creates an exact copy of an existing instance.
        /// </summary>
        /// <returns>DocumentInfo instance.</returns>
        public DocumentInfo Clone()
        {
            DocumentInfo di = new DocumentInfo();
            di.AssignFrom(this);
            return di;
        }

        /// <summary>
        /// Obtains keywords instance as text.
        /// </summary>
        /// <returns>Keywords as text.</returns>
        public string GetKeywordsAsText()
        {
            if (_keywords != null)
            {
                System.Text.StringBuilder strBld = new StringBuilder();
                foreach (string str in _keywords)
                    strBld.Append(str + " ");

                if (strBld.Length > 0)
                    strBld.Remove(strBld.Length - 1, 1);
                return strBld.ToString();
            }
            else return string.Empty;
        }

        /// <summary>
        /// Setup keywords instance as text.
        /// </summary>
        /// <param name="value">Keywords as text.</param>
        public void SetKeywordsAsText(string value)
        {
            if (value != null && value.Length > 0)
            {
                _keywords = value.Split(' ');
                for (int i = 0; i < _keywords.Length; i++)
                    _keywords[i] = _keywords[i].Trim();
            }
            else _keywords = new string[0];
        }

        #region ** properties
        /// <summary>
        /// Specifies the title of a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Title", "Specifies the title of a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Specifies the author of a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Author", "Specifies the author of a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
            }
        }

        /// <summary>
        /// Specifies the person who last made changes to a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Operator", "Specifies the person who last made changes to a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }

        /// <summary>
        /// Specifies the date and time when a document was created.
        /// </summary>
        [
        C1Description("DocumentInfo.CreationTime", "Specifies the date and time when a document was created."),
        Browsable(false),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public DateTime CreationTime
        {
            get
            {
                return _creationTime;
            }
            set
            {
                _creationTime = value;
            }
        }

        /// <summary>
        /// Specifies the date and time when a document was last modified.
        /// </summary>
        [
         C1Description("DocumentInfo.RevisionTime", "Specifies the date and time when a document was last modified."),
         Browsable(false),
         C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public DateTime RevisionTime
        {
            get
            {
                return _revisionTime;
            }
            set
            {
                _revisionTime = value;
            }
        }

        /// <summary>
        /// Specifies the subject of a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Subject", "Specifies the subject of a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
            }
        }

        /// <summary>
        /// Specifies the application that created a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Producer", "Specifies the application that created a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Producer
        {
            get
            {
                return _producer;
            }
            set
            {
                _producer = value;
            }
        }

        /// <summary>
        /// Specifies the application that created the original document.
        /// </summary>
        [
         C1Description("DocumentInfo.Creator", "Specifies the application that created the original document."),
         Browsable(true),
         C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Creator
        {
            get
            {
                return _creator;
            }
            set
            {
                _creator = value;
            }
        }

        /// <summary>
        /// Specifies the company of a document's author.
        /// </summary>
        [
        C1Description("DocumentInfo.Company", "Specifies the company of a document's author."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                _company = value;
            }
        }

        /// <summary>
        /// Specifies the keywords for a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Keywords", "Specifies the keywords for a document."),
        Browsable(true),
        TypeConverter(typeof(ArrayConverter)),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string[] Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                _keywords = value;
            }
        }

        /// <summary>
        /// Specifies the manager of the author.
        /// </summary>
        [
        C1Description("DocumentInfo.Manager", "Specifies the manager of the author."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Manager
        {
            get
            {
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        /// <summary>
        ///  Specifies the comment associated with a document.
        /// </summary>
        [
        C1Description("DocumentInfo.Comment", "Specifies the comment associated with a document."),
        Browsable(true),
        C1TypeSerialization(C1TypeSerializationEnum.None)
        ]
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        /// <summary>
        /// Specifies user properties of a document.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        XmlIgnore
        ]
        public Dictionary<string, string> UserData
        {
            get { return _userData; }
        }
        #endregion

        object ICloneable.Clone()
        {
            return this.Clone();
        }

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
