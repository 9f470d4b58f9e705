/*
 * Bundles the settings for drawing a page: four on/off options packed as bits of one byte, plus an
 * optional metafile type and an optional smoothing mode. The constructor sets every field at once.
 * Each boolean property reads or changes its own single bit through Utils.GetFlag and
 * Utils.SetFlag, so the options stay independent of each other. As a struct it is copied on
 * assignment, so changing a property on a copy leaves the original as it was.
 * default(PageDrawParams) has all four options off and both nullable settings null.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace C1.FenleVel
{
    public struct PageDrawParams
    {
        public PageDrawParams(EmfType? emfType, bool whiten, bool renderInputControls,
            bool useGdiToDrawLinesWhenPossible, bool writeMetafileComments, SmoothingMode? smoothingMode)
        {
            _emfType = emfType;
            // _flags must be assigned before any bit is ORed in, because a struct constructor has
            // to set every field; starting from zero also means any option passed as false stays
            // off.
            _flags = 0;
            if (whiten)
                _flags |= c_flgWhiten;
            if (renderInputControls)
                _flags |= c_flgRenderInputControls;
            if (useGdiToDrawLinesWhenPossible)
                _flags |= c_flgUseGdiToDrawLinesWhenPossible;
            if (writeMetafileComments)
                _flags |= c_flgWriteMetafileComments;
            _smoothingMode = smoothingMode;
        }

        // **** Flag-based settings
        private const byte c_flgWhiten = 0x01, c_flgRenderInputControls = 0x02, c_flgUseGdiToDrawLinesWhenPossible = 0x04, c_flgWriteMetafileComments = 0x08;
        /// <summary>
        /// Holds the four options, one per bit from 0x01 to 0x08; the upper four bits are not used.
        /// </summary>
        private byte _flags;

        /// <summary>
        /// Whiten page
        /// </summary>
        public bool Whiten
        {
            get { return Utils.GetFlag(_flags, c_flgWhiten); }
            set { Utils.SetFlag(ref _flags, c_flgWhiten, value); }
        }
        /// <summary>
        /// Render Input Controls
        /// </summary>
        public bool RenderInputControls
        {
            get { return Utils.GetFlag(_flags, c_flgRenderInputControls); }
            set { Utils.SetFlag(ref _flags, c_flgRenderInputControls, value); }
        }
        /// <summary>
        /// Use GDI to draw lines where it is possible
        /// </summary>
        public bool UseGdiToDrawLinesWhenPossible
        {
            get { return Utils.GetFlag(_flags, c_flgUseGdiToDrawLinesWhenPossible); }
            set { Utils.SetFlag(ref _flags, c_flgUseGdiToDrawLinesWhenPossible, value); }
        }
        /// <summary>
        /// Write comments in metafile
        /// </summary>
        public bool WriteMetafileComments
        {
            get { return Utils.GetFlag(_flags, c_flgWriteMetafileComments); }
            set { Utils.SetFlag(ref _flags, c_flgWriteMetafileComments, value); }
        }

        /// <summary>
        /// Indicates type of metafile that will be using for drawing
        /// </summary>
        private EmfType? _emfType;
        public EmfType? EmfType
        {
            get { return _emfType; }
            set { _emfType = value; }
        }

        /// <summary>
        /// SmoothingMode to be used in drawing
        /// </summary>
        private SmoothingMode? _smoothingMode;
        public SmoothingMode? SmoothingMode
        {
            get { return _smoothingMode; }
            set { _smoothingMode = value; }
        }
    }
}
