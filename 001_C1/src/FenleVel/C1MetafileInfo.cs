using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using C1.Util.Win;

namespace C1.FenleVel {
    #region C1 Metafile Info

    /// <summary>
    /// Contains information about a metafile.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class C1MetafileInfo
    {
        float _widthMm;
        float _heightMm;
        float _dpiX;
        float _dpiY;
        bool _isPrinter;

        /// <summary>
        /// Creates a new instance of the C1MetafileInfo class.
        /// </summary>
        public C1MetafileInfo()
        {
        }

        /// <summary>
        /// Creates a new instance of the C1MetafileInfo class.
        /// </summary>
        /// <param name="widthMm">Width of the metafile in millimeters.</param>
        /// <param name="heightMm">Height of the metafile in millimeters.</param>
        /// <param name="dpiX">Horizontal resolution of the metafile.</param>
        /// <param name="dpiY">Vertical resolution of the metafile.</param>
        /// <param name="isPrinter">True if the metafile was rendered to printer device context, false otherwise.</param>
        public C1MetafileInfo(float widthMm, float heightMm, float dpiX, float dpiY, bool isPrinter)
            : this()
        {
            _isPrinter = isPrinter;
            _widthMm = widthMm;
            _heightMm = heightMm;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Creates a new instance of the C1MetafileInfo class.
        /// </summary>
        /// <param name="widthMm">Width of the metafile in millimeters.</param>
        /// <param name="heightMm">Height of the metafile in millimeters.</param>
        /// <param name="dpiX">Horizontal resolution of the metafile.</param>
        /// <param name="dpiY">Vertical resolution of the metafile.</param>
        public C1MetafileInfo(float widthMm, float heightMm, float dpiX, float dpiY)
            :
                this(widthMm, heightMm, dpiX, dpiY, !GraphicsUtils.IsScreenResolution(dpiX, dpiY))
        {
        }

        /// <summary>
        /// Parses metafile tag and returns an instance of C1MetafileInfo if the tag contains
        /// compatible xml data, returns null otherwise.
        /// </summary>
        /// <param name="tag">String that contains metafile tag.</param>
        /// <returns>C1MetafileInfo if the tag contains compatible xml data.</returns>
        public static C1MetafileInfo FromMetafileTag(string tag)
        {
            using (StringReader sr = new StringReader(tag))
            {
                using (XmlTextReader reader = new XmlTextReader(sr))
                {
                    // DTDs are ignored and no resolver is set, so the tag text cannot pull in
                    // external entities.
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    // The loop skips nodes up to the first element. Because of the &&, it stops at
                    // any element, not only C1MetafileInfo, and that element's attributes are then
                    // read.
                    while (reader.Name != "C1MetafileInfo" && reader.NodeType != System.Xml.XmlNodeType.Element)
                        reader.Read();
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                        return null;

                    // Attributes that are absent keep these defaults, so a tag with no attributes
                    // parses to an all-zero, non-printer instance.
                    float widthMm = 0;
                    float heightMm = 0;
                    float dpiX = 0;
                    float dpiY = 0;
                    bool isPrinter = false;
                    while (reader.MoveToNextAttribute())
                    {
                        // Attribute names are matched without regard to case, so the "dpiX" and
                        // "dpiY" written by ToMetafileTag match "dpix" and "dpiy". Unknown
                        // attributes are skipped.
                        switch (reader.Name.ToLower())
                        {
                            case "w":
                                // Parsing uses the invariant culture to match ToMetafileTag, so
                                // values round-trip on every system locale. A value that cannot be
                                // parsed rejects the whole tag.
                                if (!float.TryParse(reader.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out widthMm))
                                    return null;
                                break;
                            case "h":
                                if (!float.TryParse(reader.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out heightMm))
                                    return null;
                                break;
                            case "dpix":
                                if (!float.TryParse(reader.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dpiX))
                                    return null;
                                break;
                            case "dpiy":
                                if (!float.TryParse(reader.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dpiY))
                                    return null;
                                break;
                            case "prn":
                                // Only the exact lowercase "true" sets the printer flag; any other
                                // value means false.
                                isPrinter = reader.Value == "true";
                                break;
                        }
                    }
                    return new C1MetafileInfo(widthMm, heightMm, dpiX, dpiY, isPrinter);
                }
            }
        }

        byte[] Encode()
        {
            string str = ToMetafileTag();
            // The record layout is a uint marker, then the character count, then the UTF-16 bytes.
            // The count is in characters, not bytes: for a 40-character tag it holds 40, followed
            // by 80 bytes.
            byte[] bts = Encoding.Unicode.GetBytes(str);
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write(2290614276u);
            writer.Write((uint)str.Length);
            writer.Write(bts);
            writer.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// Returns xml string representing this instance of C1MetafileInfo.
        /// </summary>
        /// <returns>XML string that can be embedded into metafile.</returns>
        public string ToMetafileTag()
        {
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    writer.WriteStartElement("C1MetafileInfo");

                    writer.WriteAttributeString("w", _widthMm.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("h", _heightMm.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("dpiX", _dpiX.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("dpiY", _dpiY.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("prn", _isPrinter ? "true" : "false");
                    writer.WriteEndElement();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Embeds info about metafile to the currently opened metafile.
        /// </summary>
        /// <param name="graphics">Graphics object containing currently opened metafile.</param>
        public void WriteToMetafile(Graphics graphics)
        {
            try
            {
                // The HDC is released only after a successful write. Any exception, including one
                // from GetHdc, is swallowed, so missing metadata never stops page rendering.
                IntPtr hdc = graphics.GetHdc();
                WriteToMetafile(hdc);
                graphics.ReleaseHdc(hdc);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Embeds info about metafile to the currently opened metafile.
        /// </summary>
        public void WriteToMetafile(IntPtr hdc)
        {
            try
            {
                byte[] bts = Encode();
                // The bytes are added as a GDI comment record in the metafile being recorded,
                // which ReadMetafileInfo can later find by enumeration.
                Win32.GdiComment(hdc, (uint)bts.Length, bts);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Specifies the metafile width in millimeters.
        /// </summary>
        public float WidthMm
        {
            get
            {
                return _widthMm;
            }
            set
            {
                _widthMm = value;
            }
        }

        /// <summary>
        /// Specifies the metafile heigth in millimeters.
        /// </summary>
        public float HeightMm
        {
            get
            {
                return _heightMm;
            }
            set
            {
                _heightMm = value;
            }
        }

        /// <summary>
        /// Specifies horizontal resolution of the metafile.
        /// </summary>
        public float DpiX
        {
            get
            {
                return _dpiX;
            }
            set
            {
                _dpiX = value;
            }
        }

        /// <summary>
        /// Specifies vertical resolution of the metafile.
        /// </summary>
        public float DpiY
        {
            get
            {
                return _dpiY;
            }
            set
            {
                _dpiY = value;
            }
        }

        /// <summary>
        /// Returns true if the metafile was rendered to printer device context.
        /// </summary>
        public bool IsPrinter
        {
            get
            {
                return _isPrinter;
            }
            set
            {
                _isPrinter = value;
            }
        }

        /// <summary>
        /// Returns the width of the metafile in device resolution units.
        /// </summary>
        [XmlIgnore]
        public float WidthPx => (float)(_widthMm / 25.4 * _dpiX);

        /// <summary>
        /// Returns the height of the metafile in device resolution units.
        /// </summary>
        [XmlIgnore]
        public float HeightPx => (float)(_heightMm / 25.4 * _dpiY);

        /// <summary>
        /// Returns the width of the metafile in points (72 points per inch).
        /// </summary>
        [XmlIgnore]
        public float WidthPoints => (float)(_widthMm / 25.4 * 72);

        /// <summary>
        /// Returns the height of the metafile in points (72 points per inch).
        /// </summary>
        [XmlIgnore]
        public float HeightPoints => (float)(_heightMm / 25.4 * 72);
    }
    #endregion

    #region C1 Metafile Info Reader    
    /// <summary>
    /// An instance of this class is used to access information stored in metafiles.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public partial class C1MetafileInfoReader : IDisposable
    {
        C1MetafileInfo _metafileInfo;

        /// <summary>
        /// Creates a new instance of the C1MetafileInfoReader class.
        /// </summary>
        public C1MetafileInfoReader()
        {
        }

        /// <summary>
        /// Reads information stored in the metafile and returns it as C1MetafileInfo or null if the
        /// metafile doesn't contain any information or the information is corrupted or incompatible.
        /// </summary>
        /// <param name="metafile">Metafile to get information from.</param>
        /// <returns>Metafile information as an instance of C1MetafileInfo or null.</returns>
        public C1MetafileInfo ReadMetafileInfo(Metafile metafile)
        {
            // The result is reset before each read, so a metafile with no matching record returns
            // null rather than the result of an earlier call.
            _metafileInfo = null;
            using (GraphicsHolder gh = GraphicsHolder.FromBitmap())
            {
                // Enumeration replays every record through the callback, which is expected to
                // store any info it finds in _metafileInfo. The bitmap-backed Graphics is only a
                // host for the enumeration.
                try
                {
                    gh.Graphics.EnumerateMetafile(metafile, PointF.Empty, new Graphics.EnumerateMetafileProc(FindMetafileInfoCallback));
                }
                catch (NotImplementedException)
                {
                    // libgdiplus (Mono) cannot enumerate metafiles: no info can be read
                }
            }
            return _metafileInfo;
        }

        /// <summary>
        /// Releases any resources allocated by this instance.
        /// </summary>
        public void Dispose()
        {
            _metafileInfo = null;
        }
    }
    #endregion
}
