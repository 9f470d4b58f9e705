using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using System.Reflection;

namespace C1.FenleVel
{
    /// <summary>
    /// Base class for <see cref="C1HyperlinkTextAttrs"/>.
    /// </summary>
    public abstract class C1HyperlinkAttrs
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public C1HyperlinkAttrs()
        {
        }

        /// <summary>
        /// Checks value of every property.
        /// Return true if all properties have default values, false otherwise.
        /// </summary>
        /// <returns>True if all properties have default values</returns>
        protected virtual bool IsDefault()
        {

            return true;
        }

        /// <summary>
        /// Blends two attribute collections.
        /// </summary>
        /// <param name="other">The attribute collection to mix with.</param>
        /// <returns>A mixed attribute collection.</returns>
        internal virtual C1HyperlinkAttrs MixWith(C1HyperlinkAttrs other)
        {
            return this;
        }
    }

    /// <summary>
    /// Defines text attributes for hyperlink.
    /// </summary>
    [C1ClassSerialization(true)]
    public class C1HyperlinkTextAttrs : C1HyperlinkAttrs, IC1NativeSerializable
    {
        #region Variables and constants

        #region Static default values

        #region Normal state values

        /// <summary>
        /// Shared instances handed to every caller. The class exposes only getters, so public code
        /// cannot change these defaults.
        /// </summary>
        private static C1HyperlinkTextAttrs s_NormalDefault =
            new C1HyperlinkTextAttrs(Color.Empty, Color.Blue, false);

        #endregion

        #region Visited state values

        /// <summary>
        /// Same as NormalDefault except the text color, so only ForeColor tells the visited state
        /// apart.
        /// </summary>
        private static C1HyperlinkTextAttrs s_VisitedDefault =
            new C1HyperlinkTextAttrs(Color.Empty, Color.Magenta, false);

        #endregion

        #region Hover state values

        /// <summary>
        /// Both colors stay Color.Empty, so mixing the hover state with another state keeps that
        /// state's colors and only forces the underline on.
        /// </summary>
        private static C1HyperlinkTextAttrs s_HoverDefault =
            new C1HyperlinkTextAttrs(true);

        #endregion

        #endregion

        #region Serialization properties identifiers

        /// <summary>
        /// Equals the lowest property id below. Keep it in step if ids are renumbered.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        /// <summary>
        /// These ids are written into the native stream, and NS_DeserializeProp dispatches on them.
        /// Changing a value breaks reading data written with the old one.
        /// </summary>
        private const int c_pidBackColor = 1;
        private const int c_pidForeColor = 2;
        private const int c_pidUnderline = 3;

        #endregion

        // Private data.
        [XmlAttribute("BackColor")]
        private Color _backColor = Color.Empty;
        [XmlAttribute("ForeColor")]
        private Color _foreColor = Color.Empty;
        [XmlAttribute("Underline")]
        [DefaultValue(false)]
        private bool _underline = false;
        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public C1HyperlinkTextAttrs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1HyperlinkTextAttrs"/> class with the specified properties.
        /// </summary>
        /// <param name="backColor">Initial value for <see cref="BackColor"/> property.</param>
        /// <param name="foreColor">Initial value for <see cref="ForeColor"/> property.</param>
        /// <param name="underline">Initial value for <see cref="Underline"/> property.</param>
        public C1HyperlinkTextAttrs(Color backColor, Color foreColor, bool underline)
        {
            _backColor = backColor;
            _foreColor = foreColor;
            _underline = underline;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1HyperlinkTextAttrs"/> class with the specified underline.
        /// </summary>
        /// <param name="underline">Initial value for <see cref="Underline"/> property.</param>
        public C1HyperlinkTextAttrs(bool underline)
        {
            _underline = underline;
        }

        #endregion

        #region Native serialization
        /// <summary>
        /// Each write passes the value a field holds when unset: Color.Empty, Color.Empty and
        /// false. These match the field initializers and IsDefault.
        /// </summary>
        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            writer.WriteColorProp(c_pidBackColor, _backColor, Color.Empty);
            writer.WriteColorProp(c_pidForeColor, _foreColor, Color.Empty);
            writer.WriteBoolProp(c_pidUnderline, _underline, false);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        /// <summary>
        /// An id not listed here leaves every field unchanged.
        /// </summary>
        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidBackColor:
                    _backColor = reader.ReadColor();
                    break;
                case c_pidForeColor:
                    _foreColor = reader.ReadColor();
                    break;
                case c_pidUnderline:
                    _underline = reader.ReadBool();
                    break;
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Designers and serializers find ShouldSerializeX methods by name, so keep the name
        /// exactly as it is.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeBackColor()
        {
            return !Utils.IsColorEmpty(_backColor);
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeForeColor()
        {
            return !Utils.IsColorEmpty(_foreColor);
        }

        protected override bool IsDefault()
        {
            // A value counts as unset when it is Color.Empty or false. An instance with nothing
            // set returns true here.
            return Utils.IsColorEmpty(_backColor) && Utils.IsColorEmpty(_foreColor) && !_underline;
        }

        #endregion

        #region Blending
        /// <summary>
        /// This instance wins for each color that is set, and the other fills in the empty ones.
        /// Underline is ORed, so a mix can never turn it off. Example: this = (Empty, Red, false)
        /// mixed with NormalDefault = (Empty, Blue, false) gives (Empty, Red, false). Mixed with
        /// HoverDefault it gives (Empty, Red, true).
        /// </summary>
        internal override C1HyperlinkAttrs MixWith(C1HyperlinkAttrs other)
        {
            // A null or non-text argument is ignored and the same instance comes back.
            if (!(other is C1HyperlinkTextAttrs))
                return this;
            // With both colors set and underline on, the other side cannot add anything. The same
            // instance is returned and nothing new is allocated.
            if (!Utils.IsColorEmpty(_backColor) && !Utils.IsColorEmpty(_foreColor) && _underline)
                return this;

            C1HyperlinkTextAttrs b = (C1HyperlinkTextAttrs)other;

            Color backColor = Utils.IsColorEmpty(_backColor) ? b._backColor : _backColor;
            Color foreColor = Utils.IsColorEmpty(_foreColor) ? b._foreColor : _foreColor;
            bool underline = _underline || b.Underline;

            // Always a new instance, so neither input is changed. The static defaults stay intact
            // when they take part in a mix.
            return new C1HyperlinkTextAttrs(backColor, foreColor, underline);
        }

        #endregion

        #region Comparison
        /// <summary>
        /// Colors are compared with Color's == operator. A named color and an ARGB color with the
        /// same components therefore count as different.
        /// </summary>
        public override bool Equals(object obj)
        {
            C1HyperlinkTextAttrs attrs = obj as C1HyperlinkTextAttrs;
            if (attrs != null)
                return attrs._backColor == _backColor && attrs._foreColor == _foreColor && attrs._underline == _underline;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // XOR of the same three fields that Equals compares, so equal instances hash alike.
            return _backColor.GetHashCode() ^ _foreColor.GetHashCode() ^ _underline.GetHashCode();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the background color for this hyperlink.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
        }

        /// <summary>
        /// Gets the foreground color for this hyperlink.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
        }

        /// <summary>
        /// Gets whether hyperlink should be underlined.
        /// </summary>
        public bool Underline
        {
            get
            {
                return _underline;
            }
        }

        /// <summary>
        /// Represents default settings for the appearance of the visited, on which hyperlink points, document part.
        /// </summary>
        public static C1HyperlinkTextAttrs VisitedDefault
        {
            get
            {
                return s_VisitedDefault;
            }
        }
        /// <summary>
        /// Represents default normal state (i.e. no hyperlink under the mouse cursor) settings for the appearance of the document part, which is a hyperlink.
        /// </summary>
        public static C1HyperlinkTextAttrs NormalDefault
        {
            get
            {
                return s_NormalDefault;
            }
        }

        /// <summary>
        /// Represents default hover state (i.e. mouse cursor is hovering hyperlink) settings for the appearance of the document part, which is a hyperlink.
        /// </summary>
        public static C1HyperlinkTextAttrs HoverDefault
        {
            get
            {
                return s_HoverDefault;
            }
        }

        #endregion

        // IC1NativeSerializable

        #region IC1NativeSerializable interface
        void IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }
        #endregion
    }
}
