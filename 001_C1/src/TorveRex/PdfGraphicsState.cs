using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Drawing;
using System.Globalization;

namespace C1.TorveRex
{
    /// <summary>
    /// Writes the page's /ExtGState resource dictionary, naming each state by its index in this
    /// list.
    /// </summary>
    internal class PdfGraphicsStateCollection : Collection<PdfGraphicsState>
    {
        internal TorveRexDocumentBase _doc;

        internal PdfGraphicsStateCollection(TorveRexDocumentBase doc)
        {
            _doc = doc;
        }

        internal void Write()
        {
            if (Count > 0)
            {
                _doc.Write("/ExtGState <<");
                int objID;
                // The last object id is not needed here; only the text list is written.
                _doc.Write(GetTextList(out objID));
                _doc.Write(">>\r\n");
            }
        }

        /// <summary>
        /// Entries look like "/GS2 15 0 R", so the name index must match the position used where
        /// content streams refer to the state. States with _used false are skipped but still keep
        /// their index, so names can have gaps. lastId is -1 when no state is used.
        /// </summary>
        internal string GetTextList(out int lastId)
        {
            lastId = -1;
            StringBuilder sb = new StringBuilder();
            foreach (PdfGraphicsState gs in this)
            {
                if (gs._used)
                {
                    lastId = gs._objID;
                    sb.AppendFormat("/GS{0} {1} 0 R", IndexOf(gs), lastId);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Represents a graphics state.
    /// </summary>
    internal class PdfGraphicsState
    {
        internal int _objID;
        internal bool _used;
        private BlendMode _blendMode = BlendMode.Normal;
        /// <summary>
        /// Opacities are stored as percent of transparency: 0 is fully opaque and 100 is fully
        /// transparent, which is the reverse of PDF's ca and CA.
        /// </summary>
        private float _foreOpacity = 0f;
        private float _backOpacity = 0f;

        //--------------------------------------------------------------------------
        // ** ctor

        /// <summary>
        /// Initializes a new PdfGraphicsState with the normal blend mode and zero opacities.
        /// </summary>
        /// <remarks>
        ///  <para>Opacities for foreground/background colors vary from 0 to 100.
        ///  These numbers represent percentage, where a value of 100 means that the foreground color
        ///  is added to the background color, and a value of 0 means that the foreground color is ignored.
        ///  This is distinct from alpha channel values in the foreground color, where values of 0 mean fully transparent.</para>
        ///  <para>The background color is the color that was painting before the current foreground color was used.
        /// The foreground and background color values are specified in the brush in the DrawString call.
        /// The background color values must be separately specified in the graphics state and
        /// they default to a value of 0 (foreground color overwrites the background ignoring its color).</para>
        /// </remarks>
        internal PdfGraphicsState()
        {
            this._blendMode = BlendMode.Normal;
            this._foreOpacity = 0f;
            this._backOpacity = 0f;
            // New states count as used, so GetTextList lists them unless _used is cleared later.
            this._used = true;
        }

        internal BlendMode BlendMode
        {
            get { return _blendMode; }
            set { _blendMode = value; }
        }
        internal float ForeOpacity
        {
            get { return _foreOpacity; }
            // Values are clamped to 0..100; for example 150 is stored as 100 and -5 as 0.
            set { _foreOpacity = Math.Max(0f, Math.Min(100f, value)); }
        }
        internal float BackOpacity
        {
            get { return _backOpacity; }
            set { _backOpacity = Math.Max(0f, Math.Min(100f, value)); }
        }

        internal bool IsEmpty
        {
            get
            {
                if (_blendMode != BlendMode.Normal) return false;
                if (_foreOpacity != 0f) return false;
                if (_backOpacity != 0f) return false;
                return true;
            }
        }

        public override int GetHashCode()
        {
            // This folds in base.GetHashCode, which is per instance, while Equals compares values,
            // so two equal states usually hash differently. Hash-based lookups will not find an
            // equal but different instance.
            return base.GetHashCode() + (int)this.BlendMode + (int)(100f * this.ForeOpacity) + (int)(100f * this.BackOpacity);
        }
        public override bool Equals(object value)
        {
            if (value is PdfGraphicsState)
            {
                PdfGraphicsState other = (PdfGraphicsState)value;
                return (other.BlendMode == this.BlendMode && other.ForeOpacity == this.ForeOpacity && other.BackOpacity == this.BackOpacity);
            }
            return false;
        }


        //------------------------------------------------------------------------
        // ** implementation
        internal string GetBlendModeText(BlendMode blendMode)
        {
            switch (blendMode)
            {
                case BlendMode.ColorBurn:
                    return "ColorBurn";
                case BlendMode.ColorDodge:
                    return "ColorDodge";
                case BlendMode.Darken:
                    return "Darken";
                case BlendMode.Difference:
                    return "Difference";
                case BlendMode.Exclusion:
                    return "Exclusion";
                case BlendMode.HardLight:
                    return "HardLight";
                case BlendMode.Lighten:
                    return "Lighten";
                case BlendMode.Multiply:
                    return "Multiply";
                case BlendMode.Overlay:
                    return "Overlay";
                case BlendMode.Screen:
                    return "Screen";
                case BlendMode.SoftLight:
                    return "SoftLight";
                case BlendMode.Normal:
                default:
                    return "Normal";
            }
        }

        internal void Write(TorveRexDocumentBase doc)
        {
            _objID = doc.BeginObj("Graphics state");

            doc.BeginDict();

            doc.AddDictEntry("Type", "/ExtGState");
            doc.AddDictEntry("BM", string.Format("/{0}", GetBlendModeText(this.BlendMode)));
            // ca (fill) comes from BackOpacity, for example 30 gives (100-30)/100 = "0.70". It is
            // written when the value is non-zero, when the state is empty (giving "1.00"), or when
            // a conformance level is set, so there the key is always present.
            if ((this.IsEmpty == true) || (this.BackOpacity != 0f) || (doc.ConformanceLevel != PdfConformanceLevel.None))
                doc.AddDictEntry("ca", ((100f - this.BackOpacity) / 100f).ToString("F", CultureInfo.InvariantCulture));
            // CA (stroke) follows the same rule using ForeOpacity.
            if ((this.IsEmpty == true) || (this.ForeOpacity != 0f) || (doc.ConformanceLevel != PdfConformanceLevel.None))
                doc.AddDictEntry("CA", ((100f - this.ForeOpacity) / 100f).ToString("F", CultureInfo.InvariantCulture));

            doc.EndDict();

            doc.EndObj();
        }
    }
}
