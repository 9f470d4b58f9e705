using System.Windows.Forms;
using System.Reflection;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Contains cursors used in <see cref="FenleVel"/> controls.
	/// </summary>
	public class FenleVelCursors
	{
		Cursor _curHandHover;
		Cursor _curHandGrab;
		Cursor _curZoomIn;
		Cursor _curZoomOut;
		Cursor _curZoomNone;
		Cursor _curMarginsHide;
		Cursor _curMarginsShow;
		Cursor _curMarginsHideH;
		Cursor _curMarginsShowH;
		Cursor _curMarginsHideV;
		Cursor _curMarginsShowV;
		Cursor _curPanMarker;
		Cursor _curPanMarkerNS;
		Cursor _curPanMarkerEW;
		Cursor _curPanMarkerN;
		Cursor _curPanMarkerS;
		Cursor _curPanMarkerE;
		Cursor _curPanMarkerW;
		Cursor _curPanMarkerNE;
		Cursor _curPanMarkerSE;
		Cursor _curPanMarkerNW;
		Cursor _curPanMarkerSW;

		static Cursor s_curHandHover;
		static Cursor s_curHandGrab;
		static Cursor s_curZoomIn;
		static Cursor s_curZoomOut;
		static Cursor s_curZoomNone;
		static Cursor s_curMarginsHide;
		static Cursor s_curMarginsShow;
		static Cursor s_curMarginsHideH;
		static Cursor s_curMarginsShowH;
		static Cursor s_curMarginsHideV;
		static Cursor s_curMarginsShowV;

		/// <summary>
		/// The embedded cursors are loaded once here and act as the defaults that ShouldSerialize
		/// and Reset compare against and restore.
		/// </summary>
		static FenleVelCursors()
		{
			// Every instance shares these cursor objects, so they are loaded from the embedded
			// resources only once per application domain. A missing resource name makes this
			// type's static initialization fail for the whole process.
			Assembly ass = Assembly.GetAssembly(typeof(FenleVelPane));
			s_curHandHover = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.hand-hover.cur"));
			s_curHandGrab = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.hand-grab.cur"));
			s_curZoomIn = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.zoom-in.cur"));
			s_curZoomOut = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.zoom-out.cur"));
			s_curZoomNone = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.zoom-none.cur"));
			s_curMarginsHide = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-hide.cur"));
			s_curMarginsShow = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-show.cur"));
			s_curMarginsHideH = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-hide-h.cur"));
			s_curMarginsShowH = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-show-h.cur"));
			s_curMarginsHideV = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-hide-v.cur"));
			s_curMarginsShowV = new Cursor(ass.GetManifestResourceStream("C1.Win.FenleVel.Resources.margins-show-v.cur"));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FenleVelCursors"/> class.
		/// </summary>
		public FenleVelCursors()
		{
			_init();
		}

		/// <summary>
		/// Every property starts at its default here. The custom cursors are the shared static
		/// instances, and the pan markers are system cursors from the Cursors class.
		/// </summary>
		void _init()
		{
			Assembly ass = Assembly.GetAssembly(typeof(FenleVelPane));
			// These are reference copies of the static cursors, so the ShouldSerialize checks
			// below see them as unchanged until a property is assigned.
			_curHandHover = s_curHandHover;
			_curHandGrab = s_curHandGrab;
			_curZoomIn = s_curZoomIn;
			_curZoomOut = s_curZoomOut;
			_curZoomNone = s_curZoomNone;
			_curMarginsHide = s_curMarginsHide;
			_curMarginsShow = s_curMarginsShow;
			_curMarginsHideH = s_curMarginsHideH;
			_curMarginsShowH = s_curMarginsShowH;
			_curMarginsHideV = s_curMarginsHideV;
			_curMarginsShowV = s_curMarginsShowV;
			// Cursors.NoMove2D and the other Cursors properties return the same cached object on
			// every call, which lets the pan marker checks below compare by reference.
			_curPanMarker = Cursors.NoMove2D;
			_curPanMarkerNS = Cursors.NoMoveVert;
			_curPanMarkerEW = Cursors.NoMoveHoriz;
			_curPanMarkerN = Cursors.PanNorth;
			_curPanMarkerS = Cursors.PanSouth;
			_curPanMarkerE = Cursors.PanEast;
			_curPanMarkerW = Cursors.PanWest;
			_curPanMarkerNE = Cursors.PanNE;
			_curPanMarkerSE = Cursors.PanSE;
			_curPanMarkerNW = Cursors.PanNW;
			_curPanMarkerSW = Cursors.PanSW;
		}

		#region Public members

		/// <summary> 
		/// Gets or sets the hand hovering cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.HandHover", "Gets or sets the hand hovering cursor.")]
		public Cursor HandHover
		{
			// Any cursor, including null, is accepted and stored as given.
			get { return _curHandHover; }
			set { _curHandHover = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeHandHover()
		{
			// This is a reference comparison, so a separate Cursor loaded from the same hand-hover
			// file still counts as changed and is serialized. Null also differs from the default
			// and is serialized.
			return _curHandHover != s_curHandHover;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetHandHover()
		{
			// This restores the shared default instance, so the next ShouldSerialize check returns
			// false.
			_curHandHover = s_curHandHover;
		}
		/// <summary> 
		/// Gets or sets the hand grabbing cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.HandGrab", "Gets or sets the hand grabbing cursor.")]
		public Cursor HandGrab
		{
			get { return _curHandGrab; }
			set { _curHandGrab = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeHandGrab()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curHandGrab != s_curHandGrab;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetHandGrab()
		{
			_curHandGrab = s_curHandGrab;
		}
		/// <summary> 
		/// Gets or sets the zoom in cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.ZoomIn", "Gets or sets the zoom in cursor.")]
		public Cursor ZoomIn
		{
			get { return _curZoomIn; }
			set { _curZoomIn = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeZoomIn()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curZoomIn != s_curZoomIn;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetZoomIn()
		{
			_curZoomIn = s_curZoomIn;
		}
		/// <summary> 
		/// Gets or sets the zoom out cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.ZoomOut", "Gets or sets the zoom out cursor.")]
		public Cursor ZoomOut
		{
			get { return _curZoomOut; }
			set { _curZoomOut = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeZoomOut()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curZoomOut != s_curZoomOut;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetZoomOut()
		{
			_curZoomOut = s_curZoomOut;
		}
		/// <summary> 
		/// Gets or sets the zoom disabled cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.ZoomNone", "Gets or sets the zoom disabled cursor.")]
		public Cursor ZoomNone
		{
			get { return _curZoomNone; }
			set { _curZoomNone = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeZoomNone()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curZoomNone != s_curZoomNone;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetZoomNone()
		{
			_curZoomNone = s_curZoomNone;
		}
		/// <summary> 
		/// Gets or sets the hide margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsHide", "Gets or sets the hide margins cursor.")]
		public Cursor MarginsHide
		{
			get { return _curMarginsHide; }
			set { _curMarginsHide = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsHide()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsHide != s_curMarginsHide;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsHide()
		{
			_curMarginsHide = s_curMarginsHide;
		}
		/// <summary> 
		/// Gets or sets the show margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsShow", "Gets or sets the show margins cursor.")]
		public Cursor MarginsShow
		{
			get { return _curMarginsShow; }
			set { _curMarginsShow = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsShow()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsShow != s_curMarginsShow;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsShow()
		{
			_curMarginsShow = s_curMarginsShow;
		}
		/// <summary> 
		/// Gets or sets the hide horizontal margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsHideH", "Gets or sets the hide horizontal margins cursor.")]
		public Cursor MarginsHideH
		{
			get { return _curMarginsHideH; }
			set { _curMarginsHideH = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsHideH()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsHideH != s_curMarginsHideH;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsHideH()
		{
			_curMarginsHideH = s_curMarginsHideH;
		}
		/// <summary> 
		/// Gets or sets the show horizontal margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsShowH", "Gets or sets the show horizontal margins cursor.")]
		public Cursor MarginsShowH
		{
			get { return _curMarginsShowH; }
			set { _curMarginsShowH = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsShowH()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsShowH != s_curMarginsShowH;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsShowH()
		{
			_curMarginsShowH = s_curMarginsShowH;
		}
		/// <summary> 
		/// Gets or sets the hide vertical margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsHideV", "Gets or sets the hide vertical margins cursor.")]
		public Cursor MarginsHideV
		{
			get { return _curMarginsHideV; }
			set { _curMarginsHideV = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsHideV()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsHideV != s_curMarginsHideV;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsHideV()
		{
			_curMarginsHideV = s_curMarginsHideV;
		}
		/// <summary> 
		/// Gets or sets the show vertical margins cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.MarginsShowV", "Gets or sets the show vertical margins cursor.")]
		public Cursor MarginsShowV
		{
			get { return _curMarginsShowV; }
			set { _curMarginsShowV = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializeMarginsShowV()
		{
			// Only the exact shared default instance counts as unchanged.
			return _curMarginsShowV != s_curMarginsShowV;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetMarginsShowV()
		{
			_curMarginsShowV = s_curMarginsShowV;
		}
		/// <summary> 
		/// Gets or sets the pan marker cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarker", "Gets or sets the pan marker cursor.")]
		public Cursor PanMarker
		{
			get { return _curPanMarker; }
			set { _curPanMarker = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarker()
		{
			// The pan marker defaults are system cursors rather than static fields, so this
			// comparison and the matching Reset must name the same Cursors member that the
			// constructor assigned.
			return _curPanMarker != Cursors.NoMove2D;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarker()
		{
			_curPanMarker = Cursors.NoMove2D;
		}
		/// <summary> 
		/// Gets or sets the pan marker (north-south) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerNS", "Gets or sets the pan marker (north-south) cursor.")]
		public Cursor PanMarkerNS
		{
			get { return _curPanMarkerNS; }
			set { _curPanMarkerNS = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerNS()
		{
			// This must stay in step with the value assigned in the constructor and restored in
			// ResetPanMarkerNS.
			return _curPanMarkerNS != Cursors.NoMoveVert;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerNS()
		{
			_curPanMarkerNS = Cursors.NoMoveVert;
		}
		/// <summary> 
		/// Gets or sets the pan marker (east-west) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerEW", "Gets or sets the pan marker (east-west) cursor.")]
		public Cursor PanMarkerEW
		{
			get { return _curPanMarkerEW; }
			set { _curPanMarkerEW = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerEW()
		{
			// This must stay in step with the value assigned in the constructor and restored in
			// ResetPanMarkerEW.
			return _curPanMarkerEW != Cursors.NoMoveHoriz;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerEW()
		{
			_curPanMarkerEW = Cursors.NoMoveHoriz;
		}
		/// <summary> 
		/// Gets or sets the pan marker (north) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerN", "Gets or sets the pan marker (north) cursor.")]
		public Cursor PanMarkerN
		{
			get { return _curPanMarkerN; }
			set { _curPanMarkerN = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerN()
		{
			// This must stay in step with the value assigned in the constructor and restored in
			// ResetPanMarkerN.
			return _curPanMarkerN != Cursors.PanNorth;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerN()
		{
			_curPanMarkerN = Cursors.PanNorth;
		}
		/// <summary> 
		/// Gets or sets the pan marker (south) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerS", "Gets or sets the pan marker (south) cursor.")]
		public Cursor PanMarkerS
		{
			get { return _curPanMarkerS; }
			set { _curPanMarkerS = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerS()
		{
			return _curPanMarkerS != Cursors.PanSouth;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerS()
		{
			_curPanMarkerS = Cursors.PanSouth;
		}
		/// <summary> 
		/// Gets or sets the pan marker (east) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerE", "Gets or sets the pan marker (east) cursor.")]
		public Cursor PanMarkerE
		{
			get { return _curPanMarkerE; }
			set { _curPanMarkerE = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerE()
		{
			return _curPanMarkerE != Cursors.PanEast;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerE()
		{
			_curPanMarkerE = Cursors.PanEast;
		}
		/// <summary> 
		/// Gets or sets the pan marker (west) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerW", "Gets or sets the pan marker (west) cursor.")]
		public Cursor PanMarkerW
		{
			get { return _curPanMarkerW; }
			set { _curPanMarkerW = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerW()
		{
			return _curPanMarkerW != Cursors.PanWest;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerW()
		{
			_curPanMarkerW = Cursors.PanWest;
		}
		/// <summary> 
		/// Gets or sets the pan marker (north-east) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerNE", "Gets or sets the pan marker (north-east) cursor.")]
		public Cursor PanMarkerNE
		{
			get { return _curPanMarkerNE; }
			set { _curPanMarkerNE = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerNE()
		{
			return _curPanMarkerNE != Cursors.PanNE;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerNE()
		{
			_curPanMarkerNE = Cursors.PanNE;
		}
		/// <summary> 
		/// Gets or sets the pan marker (south-east) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerSE", "Gets or sets the pan marker (south-east) cursor.")]
		public Cursor PanMarkerSE
		{
			get { return _curPanMarkerSE; }
			set { _curPanMarkerSE = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerSE()
		{
			return _curPanMarkerSE != Cursors.PanSE;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerSE()
		{
			_curPanMarkerSE = Cursors.PanSE;
		}
		/// <summary> 
		/// Gets or sets the pan marker (north-west) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerNW", "Gets or sets the pan marker (north-west) cursor.")]
		public Cursor PanMarkerNW
		{
			get { return _curPanMarkerNW; }
			set { _curPanMarkerNW = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerNW()
		{
			return _curPanMarkerNW != Cursors.PanNW;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerNW()
		{
			_curPanMarkerNW = Cursors.PanNW;
		}
		/// <summary> 
		/// Gets or sets the pan marker (south-west) cursor. 
		/// </summary>
		[C1Description("FenleVelCursors.PanMarkerSW", "Gets or sets the pan marker (south-west) cursor.")]
		public Cursor PanMarkerSW
		{
			get { return _curPanMarkerSW; }
			set { _curPanMarkerSW = value; }
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ShouldSerializeHideMargins']/*" />
		protected bool ShouldSerializePanMarkerSW()
		{
			return _curPanMarkerSW != Cursors.PanSW;
		}
		/// <include file='UI_API.xml' path="Doc/Members[@name='ResetHideMargins']/*" />
		public void ResetPanMarkerSW()
		{
			_curPanMarkerSW = Cursors.PanSW;
		}
		#endregion
	}
}
