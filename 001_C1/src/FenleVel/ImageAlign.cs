using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Resources;

namespace C1.FenleVel
{
	/// <summary>
	/// Lets shared code test and reset each image-align setting one by one. ImageAlign always
	/// reports every setting as present.
	/// </summary>
	public interface IImageAlign
	{
		ImageAlignHorzEnum AlignHorz { get; set; }
		ImageAlignVertEnum AlignVert { get; set; }
		bool KeepAspectRatio { get; set; }
		bool StretchHorz { get; set; }
		bool StretchVert { get; set; }
		bool TileHorz { get; set; }
		bool TileVert { get; set; }
		string AlignHorzExpr { get; set; }
		string AlignVertExpr { get; set; }
		string KeepAspectRatioExpr { get; set; }
		string StretchHorzExpr { get; set; }
		string StretchVertExpr { get; set; }
		string TileHorzExpr { get; set; }
		string TileVertExpr { get; set; }

		void ResetAll();

		void ResetAlignHorz();
		bool HasAlignHorz { get; }

		void ResetAlignVert();
		bool HasAlignVert { get; }

		void ResetStretchHorz();
		bool HasStretchHorz { get; }

		void ResetStretchVert();
		bool HasStretchVert { get; }

		void ResetKeepAspectRatio();
		bool HasKeepAspectRatio { get; }

		void ResetTileHorz();
		bool HasTileHorz { get; }

		void ResetTileVert();
		bool HasTileVert { get; }
	}

	#region ImageAlign
	/// <summary>
	/// The ImageAlign structure represents the horizontal and vertical image align (and stretch/tile/etc).
	/// </summary>
	[TypeConverter(typeof(C1.FenleVel.Design.ImageAlignConverter))]
	public struct ImageAlign : IImageAlign
	{
		#region ** extended

		#region ** fields

		/// <summary>
		/// Bit flags packed into _flags. Each value must be a distinct single bit, so that GetFlag
		/// and SetFlag do not touch each other's settings.
		/// </summary>
		internal const int c_flgStretchHorz	 = 0x1;
		internal const int c_flgStretchVert	 = 0x2;
		internal const int c_flgKeepAspectRatio = 0x4;
		internal const int c_flgTileHorz		 = 0x8;
		internal const int c_flgTileVert		 = 0x10;

		private ImageAlignHorzEnum	_alignHorz;
		private ImageAlignVertEnum	_alignVert;
		/// <summary>
		/// A default(ImageAlign) has every flag off, KeepAspectRatio included, unlike Default,
		/// which turns it on.
		/// </summary>
		private int					_flags;

		// report parts extension
		private string				_alignHorzExpr;
		private string				_alignVertExpr;
		private string				_stretchHorzExpr;
		private string				_stretchVertExpr;
		private string				_keepAspectRatioExpr;
		private string				_tileHorzExpr;
		private string				_tileVertExpr;

		#endregion

		#region ** ctor

		//----------------------------------------------------------
		/// <summary>
		/// Creates a new instance of ImageAlign with the specified properties.
		/// </summary>
		public ImageAlign(
			ImageAlignHorzEnum alignHorz, ImageAlignVertEnum alignVert,
			bool stretchHorz, bool stretchVert,
			bool keepAspectRatio,
			bool tileHorz, bool tileVert)
		{
			_alignHorz = alignHorz;
			_alignVert = alignVert;

			// Building the flags from zero means the mask depends only on the given arguments. For
			// example, stretchHorz with keepAspectRatio gives 0x1 | 0x4 = 0x5.
			_flags = 0;
			if (stretchHorz)	_flags |= c_flgStretchHorz;
			if (stretchVert)	_flags |= c_flgStretchVert;
			if (keepAspectRatio)_flags |= c_flgKeepAspectRatio;
			if (tileHorz)		_flags |= c_flgTileHorz;
			if (tileVert)		_flags |= c_flgTileVert;

			_alignHorzExpr = null;
			_alignVertExpr = null;
			_stretchHorzExpr = null;
			_stretchVertExpr = null;
			_keepAspectRatioExpr = null;
			_tileHorzExpr = null;
			_tileVertExpr = null;
		}
		//----------------------------------------------------------

		#endregion

		#region ** overrides

		//----------------------------------------------------------
		private bool GetFlag(int flagMask)
		{
			return (_flags & flagMask) != 0;
		}

		private void SetFlag(int flagMask, bool value)
		{
			// Other bits are left as they are, so setting one flag never clears another.
			if (value) _flags |= flagMask;
			else _flags &= ~flagMask;
		}
		//----------------------------------------------------------
		/// <summary>
		/// Returns a description of the value of the ImageAlign.
		/// </summary>
		/// <returns>Text representation of the ImageAlign object.</returns>
		public override string ToString()
		{
			return string.Format(
				"{{AlignHorz: {0}, AlignVert: {1}, StretchHorz: {2}, StretchVert: {3}, KeepAspectRatio: {4}, TileHorz: {5}, TileVert: {6}}}",
				AlignHorz, AlignVert, StretchHorz, StretchVert, KeepAspectRatio, TileHorz, TileVert);
		}
		//----------------------------------------------------------

		#endregion

		#region ** properties

		//----------------------------------------------------------
		/// <summary>
		/// Gets or sets the horizontal alignment.
		/// </summary>
		public ImageAlignHorzEnum AlignHorz
		{
			get { return _alignHorz; }
			set { _alignHorz = value; }
		}

		/// <summary>
		/// Gets or sets the vertical alignment.
		/// </summary>
		public ImageAlignVertEnum AlignVert
		{
			get { return _alignVert; }
			set { _alignVert = value; }
		}

		/// <summary>
		/// Gets or sets if image (and area) should be stretched horizontally.
		/// </summary>
		/// <value><b>true</b> if the image (and area) should be stretched horizontally; otherwise, <b>false</b>. The default is <b>false</b>.</value>
		/// <remarks>
		/// This option acts like an AND gate to KeepAspectRatio.
		/// <para></para>
		/// Example:
		/// PreviewImage.StretchHorz = false;
		/// PreviewImage.StretchVert = true;
		/// PreviewImage.KeepAspectRatio = false;
		/// Could be interpreted as "Stretch to height; no stretching horizontally.
		/// </remarks>
		public bool StretchHorz
		{
			get { return GetFlag(c_flgStretchHorz); }
			set { SetFlag(c_flgStretchHorz, value); }
		}

		/// <summary>
		/// Gets or sets if image (and area) should be stretched vertically.
		/// </summary>
		/// <value><b>true</b> if the image (and area) should be stretched vertically; otherwise, <b>false</b>. The default is <b>false</b>.</value>
		/// <remarks>
		/// This option acts like an AND gate to KeepAspectRatio.
		/// <para></para>
		/// Example:
		/// PreviewImage.StretchHorz = true;
		/// PreviewImage.StretchVert = false;
		/// PreviewImage.KeepAspectRatio = false;
		/// Could be interpreted as "Stretch to width; no stretching vertically.
		/// </remarks>
		public bool StretchVert
		{
			get { return GetFlag(c_flgStretchVert); }
			set { SetFlag(c_flgStretchVert, value); }
		}

		/// <summary>
		/// Gets or sets if image aspect ratio should be kept when stretching with either horizontal or vertical stretching set.
		/// </summary>
		/// <value><b>true</b> if image aspect ratio should be kept when stretching with either horizontal or vertical stretching set; otherwise false. The default is <b>true</b>.</value>
		/// <remarks>
		/// This option acts like an OR restriction to both StretchHorz and StretchVert.
		/// <para></para>
		/// Example:
		/// PreviewImage.StretchHorz = true;
		/// PreviewImage.StretchVert = false;
		/// PreviewImage.KeepAspectRatio = true;
		/// Means stretch horizontally, and the vertical stretching will keep the aspect ration (dependent on horizontal stretching).
		/// </remarks>
		public bool KeepAspectRatio
		{
			get { return GetFlag(c_flgKeepAspectRatio); }
			set { SetFlag(c_flgKeepAspectRatio, value); }
		}

		/// <summary>
		/// Gets or sets if the image should be tiled horizontally until the client area is filled.
		/// </summary>
		/// <value><b>true</b> if the image should be tiled horizontally until the client area is filled; false to only display one image (no tiling). The default is <b>false</b></value>
		public bool TileHorz
		{
			get { return GetFlag(c_flgTileHorz); }
			set { SetFlag(c_flgTileHorz, value); }
		}

		/// <summary>
		/// Gets or sets if the image should be tiled vertically until the client area is filled.
		/// </summary>
		/// <value><b>true</b> if the image should be tiled vertically until the client area is filled; false to only display one image (no tiling). The default is <b>false</b></value>
		public bool TileVert
		{
			get { return GetFlag(c_flgTileVert); }
			set { SetFlag(c_flgTileVert, value); }
		}

		/// <summary>
		/// Shortcuts  StretchHorz+ StretchVert + KeepAspectRatio.
		/// </summary>
		public bool BestFit
		{
			get { return StretchHorz && StretchVert && KeepAspectRatio; }
			set
			{
				// Setting false clears only KeepAspectRatio and leaves both stretch flags on, so
				// BestFit reads false afterwards while stretching stays in effect.
				if (BestFit != value)
					if (value) { SetFlag(c_flgStretchHorz, true); SetFlag(c_flgStretchVert, true); SetFlag(c_flgKeepAspectRatio, true); }
					else SetFlag(c_flgKeepAspectRatio, false);
			}
		}

		/// <summary>
		/// Horisontal align expression.
		/// </summary>
		public string AlignHorzExpr
		{
			get { return _alignHorzExpr; }
			set { _alignHorzExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Vertical align expression.
		/// </summary>
		public string AlignVertExpr
		{
			get { return _alignVertExpr; }
			set { _alignVertExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Horisontal stretch expression.
		/// </summary>
		public string StretchHorzExpr
		{
			get { return _stretchHorzExpr; }
			set { _stretchHorzExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Vertical stretch expression.
		/// </summary>
		public string StretchVertExpr
		{
			get { return _stretchVertExpr; }
			set { _stretchVertExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Keep Aspect Ratio expression.
		/// </summary>
		public string KeepAspectRatioExpr
		{
			get { return _keepAspectRatioExpr; }
			set { _keepAspectRatioExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Horisontal tile expression.
		/// </summary>
		public string TileHorzExpr
		{
			get { return _tileHorzExpr; }
			set { _tileHorzExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Vertical tile expression.
		/// </summary>
		public string TileVertExpr
		{
			get { return _tileVertExpr; }
			set { _tileVertExpr = value; }
		}
		#endregion

		#region ** static

		/// <summary>
		/// Static ImageAlign object with default settings.
		/// Default: ImageAlignHorzEnum.Left, ImageAlignVertEnum.Top, false, false, true, false, false
		/// </summary>
		public static ImageAlign Default
		{
			// A struct copy is returned, so changes made by the caller never reach the shared
			// default.
			get { return s_Default; }
		}
		//----------------------------------------------------------
		private static ImageAlign s_Default = new ImageAlign(
			ImageAlignHorzEnum.Left,
			ImageAlignVertEnum.Top,
			false,
			false,
			true,
			false,
			false);

		#endregion

		#endregion

		#region ** interface implementation
		//----------------------------------------------------------
		void IImageAlign.ResetAll()
        { }

		/// <summary>
		/// The Reset members do nothing and every Has member returns true, so every setting always
		/// counts as present.
		/// </summary>
		void IImageAlign.ResetAlignHorz() { }
		bool IImageAlign.HasAlignHorz { get { return true; } }

		void IImageAlign.ResetAlignVert() { }
		bool IImageAlign.HasAlignVert { get { return true; } }

		void IImageAlign.ResetStretchHorz() { }
		bool IImageAlign.HasStretchHorz { get { return true; } }

		void IImageAlign.ResetStretchVert() { }
		bool IImageAlign.HasStretchVert { get { return true; } }

		void IImageAlign.ResetKeepAspectRatio() { }
		bool IImageAlign.HasKeepAspectRatio { get { return true; } }

		void IImageAlign.ResetTileHorz() { }
		bool IImageAlign.HasTileHorz { get { return true; } }

		void IImageAlign.ResetTileVert() { }
		bool IImageAlign.HasTileVert { get { return true; } }

		#endregion
	}
	#endregion
}
