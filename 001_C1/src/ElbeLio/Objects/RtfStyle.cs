/*
 * Holds the data shared by every RTF style: name, title, culture, id, next-style id and a few
 * flags. Id starts at -1, meaning not yet assigned, and both the style readers and
 * RtfStyleCollection.OnValidate fill it only while it is still unset.
 */
using System.Globalization;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Base class of RTF styles.
    /// </summary>
    internal abstract class RtfStyle : RtfObject
	{
		/// <summary>
		/// RTF style tag.
		/// </summary>
		internal abstract string Prefix { get; }

        #region ** fields

        private CultureInfo _culture;
		private RtfStyle _baseStyle;
		private string _title;
		private string _name;
		private bool _isDefault;
		private int _priority;
		private int _snext;
		private int _id;
		#endregion

		#region ** initialization

		internal RtfStyle() 
		{
			Init();
		}

		internal RtfStyle(RtfObject owner) : base(owner) 
		{
			Init();
		}

		private void Init()
		{
			_culture = CultureInfo.CurrentUICulture;
			_id = -1;
		}

		#endregion

		#region ** object models
		public string Name
		{
			get
			{
				// A null name reads as an empty string, so callers such as the collection's name
				// lookup can call ToLower on it.
				if (_name == null) return string.Empty;
				return _name;
			}
			set { _name = value; }
		}


		public string  Title
		{
			get
			{
				// With no title set, the title follows Name.
				if (_title == null) return Name;
				return _title;
			}
			set { _title = value; }
		}

		public bool IsDefault
		{
			get
			{
				return _isDefault;
			}
			set
			{
				_isDefault = value;
			}
		}


		public CultureInfo Culture
		{
			get
			{
				// Init sets _culture to CurrentUICulture, so this fallback applies only after null
				// has been assigned.
				if (_culture == null) return Document.CurrentCulture;
				return _culture;
			}
			set { _culture = value; }
		}

        #endregion

        #region ** C1RtfStyle
		
		internal int Id
		{
			get { return _id; }
			set { _id = value; }
		}

        /// <summary>
        /// Style priority.
        /// </summary>
		internal int Priority
		{
			get {return _priority;}
			set {_priority = value;}
		}

        /// <summary>
        /// Next style id.
        /// </summary>
		internal int StyleNext
		{
			get {return _snext;}
			set {_snext = value;}
		}

        /// <summary>
        /// Original style.
        /// </summary>
		internal RtfStyle BaseStyle
		{
			get{return _baseStyle;}
			set{_baseStyle = value;}
		}
		#endregion

		#region ** implementations

		internal override void Reset()
		{
			// Reruns Init, which puts Culture back to CurrentUICulture and Id back to -1; the name
			// and flags are not changed here.
			base.Reset();
			Init();
		}

		#endregion
	}
}
