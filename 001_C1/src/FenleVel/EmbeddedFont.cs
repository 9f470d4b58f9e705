using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Xml.Serialization;

using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.Util;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents a font that can be embedded into xml file.
  /// </summary>
  [C1ClassSerialization(true)]
  public class EmbeddedFont : IC1NativeSerializable, IC1SerializableObject
  {
    #region ** flags
    /// <summary>
    /// Bit masks packed into the single _flags byte; values are part of the saved format through
    /// the Flags attribute and the flags property id, so they must not change.
    /// </summary>
    internal const byte c_flgBold = 0x01;
    internal const byte c_flgItalic = 0x02;
    internal const byte c_flgCanEmbed = 0x04;
    internal const byte c_flgMustObfuscate = 0x08;
    internal const byte c_flgCanSubset = 0x10;
    internal const byte c_flgMustRestrict = 0x20;
    internal const byte c_flgShouldObfuscate = 0x40;
    #endregion//** flags

    #region ** fields
    [XmlAttribute("FontName")]
    private string _fontName;
    [XmlAttribute("CharSet")]
    private byte _charSet;
    [XmlAttribute("Flags")]
    [System.ComponentModel.DefaultValue(0)]
    private byte _flags;
    [XmlElement("Ranges")]
    [C1TypeSerialization(C1TypeSerializationEnum.Content)]
    private CodeRanges _codeRanges = new CodeRanges();
    private byte[] _fontData;
    static private Dictionary<string, FontFamily> _fontFamilies = new Dictionary<string, FontFamily>();
    static private List<PrivateFontCollection> _fontCollections = new List<PrivateFontCollection>();
    #endregion // ** fields

    #region ternary serialization
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;
    private const int c_pidFontName = 1;
    private const int c_pidCharSet = 2;
    private const int c_pidFlags = 3;
    private const int c_pidCodeRanges = 4;
    private const int c_pidFontData = 5;
    #endregion//ternary serialization

    /// <summary>
    /// Used by deserialization, which fills every field from the stream.
    /// </summary>
    internal EmbeddedFont()
    {
    }

    /// <summary>
    /// Charset is set to 1 here, while the public constructor takes it from the font.
    /// </summary>
    internal EmbeddedFont(FontSubSet fss)
    {
      _charSet = 1;
      InitFromFontSubSet(fss);
    }


    /// <summary>
    /// Throws ArgumentException when the font data can't be read or the font forbids embedding, so
    /// a built instance always has CanEmbed set.
    /// </summary>
    public EmbeddedFont(Font font)
    {
      if (font == null)
        throw new ArgumentNullException("font");
      FontSubSet fss = FontSubSet.GetFontSubSet(font);
      if (fss.IsInvalid)
        throw new ArgumentException(string.Format("Can not read data for font [{0}].", font.Name), "font");
      if (!fss.CanEmbed)
        throw new ArgumentException(string.Format("Font [{0}] can not be embedded.", font.Name), "font");
      _charSet = font.GdiCharSet;
      InitFromFontSubSet(fss);
    }

    #region ** ternary serialization

    /// <summary>
    /// Font data is written through GetFontData, so a font not yet loaded from a stream is built
    /// from the installed font at save time and may be written as null.
    /// </summary>
    internal virtual void NS_Serialize(C1WriterBase writer)
    {
      writer.WriteStringPropIfNotEmpty(c_pidFontName, _fontName);
      writer.WriteByteProp(c_pidCharSet, _charSet);
      writer.WriteByteProp(c_pidFlags, _flags, 0);
      writer.WriteListPropIfNotEmpty(c_pidCodeRanges, _codeRanges, ListItemsNoReferencedSerializer.Instance, false);
      writer.WriteByteArrayProp(c_pidFontData, GetFontData());
    }

    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
      while (reader.ReadProp())
      {
        NS_DeserializeProp(reader);
      }
    }

    /// <summary>
    /// An unknown property id returns without reading its value; the reader loop decides what
    /// happens to it.
    /// </summary>
    internal virtual void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidFontName:
          _fontName = reader.ReadString();
          break;
        case c_pidCharSet:
          _charSet = reader.ReadByte();
          break;
        case c_pidFlags:
          _flags = reader.ReadByte();
          break;
        case c_pidCodeRanges:
          reader.ReadObject(_codeRanges, ListItemsNoReferencedSerializer.Instance, null);
          break;
        case c_pidFontData:
          _fontData = reader.ReadByteArray();
          break;
        default:
          return;
      }
    }
    #endregion
    
    #region ** C1DocumentSerializer
    /// <summary>
    /// Returns loaded bytes when present; otherwise builds them from the installed font, using the
    /// whole code range when no ranges were added, or returns null when the font is missing or not
    /// embeddable.
    /// </summary>
    internal byte[] GetFontData()
    {
      byte[] fontData;
      if (_fontData == null || _fontData.Length == 0)
      {
        FontSubSet fss = FontSubSet.GetFontSubSet(_fontName, Bold, Italic);
        if (!fss.CanEmbed || fss.IsInvalid)
          return null;
        FontBuilder fb = new FontBuilder();
        if (_codeRanges.Count <= 0)
          fontData = fb.GetFontData(fss, FontBuilder.FullCodeRange, true);
        else
          fontData = fb.GetFontData(fss, _codeRanges, true);
      }
      else
        fontData = _fontData;
      return fontData;
    }

    [XmlElement("FontData")]
    [C1C1dOnlySerializable]
    string SerializeFontData
    {
      get
      {
        byte[] fontData = GetFontData();
        if (fontData != null && fontData.Length > 0)
          return Convert.ToBase64String(fontData);
        return null;
      }
      // Throws if value is null or not valid Base64.
      set
      {
        _fontData = Convert.FromBase64String(value);
      }
    }

    [C1OpenXmlSerialization(true, "embeddedfonts")]
    [C1OpenXmlOnlySerializable]
    Serializer.EmbeddedFontData OpenXmlFontData
    {
      get
      {
        return new Serializer.EmbeddedFontData(GetFontData());
      }
      set
      {
        _fontData = value.Data;
      }
    }
    #endregion//C1DocumentSerializer

    #region ** implementation

    private void InitFromFontSubSet(FontSubSet fss)
    {
      _fontName = fss.FontFamilyName;
      Bold = fss.CoreFontBold;
      Italic = fss.CoreFontItalic;
      CanEmbed = fss.CanEmbed;
      MustObfuscate = fss.MustObfuscate;
      CanSubset = fss.CanSubset;
      MustRestrict = fss.MustRestrict;
      ShouldObfuscate = true;
    }

    private void Error(string function, int errorCode)
    {
      throw new Exception(string.Format("{0} fails, error code: [{1}].", function, errorCode));
    }

    /// <summary>
    /// The font data read with the document, or null when none was loaded.
    /// </summary>
    internal byte[] LoadedFontData
    {
      get { return _fontData; }
    }

    internal void AddGlyphs(UnicodeRange unicodeRange)
    {
      // Narrowing to char keeps only code points up to 0xFFFF.
      _codeRanges.Add((char)unicodeRange.First, (char)unicodeRange.Last);
    }

    #endregion//** implementation

    #region ** object model

    #region ** properties
    /// <summary>
    /// Gets the name of the font family.
    /// </summary>
    public string FontName
    {
      get
      {
        if (_fontName != null)
          return _fontName;
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the character code.
    /// </summary>
    public byte CharSet
    {
      get { return _charSet; }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="Font"/> object is bold.
    /// </summary>
    public bool Bold
    {
      get { return Utils.GetFlag(_flags, c_flgBold); }
      internal set { Utils.SetFlag(ref _flags, c_flgBold, value); }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="Font"/> object is italic.
    /// </summary>
    public bool Italic
    {
      get { return Utils.GetFlag(_flags, c_flgItalic); }
      internal set { Utils.SetFlag(ref _flags, c_flgItalic, value); }
    }

    /// <summary>
    /// Gets <see cref="FontStyle"/> of the <see cref="Font"/> object.
    /// </summary>
    public FontStyle Style
    {
      get
      {
        FontStyle fs = FontStyle.Regular;
        if (Bold)
          fs |= FontStyle.Bold;
        if (Italic)
          fs |= FontStyle.Italic;
        return fs;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the font can be embedded.
    /// </summary>
    public bool CanEmbed
    {
      get { return Utils.GetFlag(_flags, c_flgCanEmbed); }
      private set { Utils.SetFlag(ref _flags, c_flgCanEmbed, value); }
    }

    /// <summary>
    /// Gets a value indicating whether the embedded font content must be obfuscated before embedding.
    /// </summary>
    public bool MustObfuscate
    {
      get { return Utils.GetFlag(_flags, c_flgMustObfuscate); }
      private set { Utils.SetFlag(ref _flags, c_flgMustObfuscate, value); }
    }

    /// <summary>
    /// Gets a value indicating whether the font can be subsetted before embedding.
    /// </summary>
    public bool CanSubset
    {
      get { return Utils.GetFlag(_flags, c_flgCanSubset); }
      private set { Utils.SetFlag(ref _flags, c_flgCanSubset, value); }
    }

    /// <summary>
    /// Gets a value indicating whether embedding indicates the font can be embedded, but must be opened Read-Only after installing on a client, or not embedded if the document will be edited.
    /// </summary>
    public bool MustRestrict
    {
      get { return Utils.GetFlag(_flags, c_flgMustRestrict); }
      private set { Utils.SetFlag(ref _flags, c_flgMustRestrict, value); }
    }

    /// <summary>
    /// Gets a value indicating whether the embedded font content should be obfuscated before embedding.
    /// </summary>
    public bool ShouldObfuscate
    {
      get { return Utils.GetFlag(_flags, c_flgShouldObfuscate); }
      private set { Utils.SetFlag(ref _flags, c_flgShouldObfuscate, value); }
    }

    /// <summary>
    /// Gets the font data.
    /// </summary>
    public byte[] FontData
    {
      get { return _fontData; }
    }

    /// <summary>
    /// Gets a value indicating whether the font have loaded to GDI.
    /// </summary>
    public bool Initialized
    {
      // True once any embedded font was loaded into the shared static cache, not only this one.
      get { return _fontFamilies.Count > 0; }
    }

    /// <summary>
    /// Gets the list of glyphs to load.
    /// </summary>
    public CodeRanges CodeRanges
    {
      get { return _codeRanges; }
    }
    #endregion//** properties

    #region ** methods
    
    /// <summary>
    /// With includeUnicodeRanges each character pulls in its whole Unicode block; e.g. "A" adds the
    /// full block holding 'A' instead of just 'A'.
    /// </summary>
    public void AddGlyphs(string text, bool includeUnicodeRanges)
    {
      if (includeUnicodeRanges)
      {
        for (int i = 0; i < text.Length; i++)
        {
          UnicodeRange ur = UnicodeRange.GetRangeByCode(text[i]);
          _codeRanges.Add((char)ur.First, (char)ur.Last);
        }
      }
      else
      {
        for (int i = 0; i < text.Length; i++)
        {
            _codeRanges.Add(text[i]);
        }
      }
    }

    public void AddGlyphs(string text)
    {
      AddGlyphs(text, false);
    }

    public void AddGlyphs(int first, int last)
    {
      // Both ends must lie in 0..65535 with first not past last, so the casts to char below never
      // wrap.
      if (first < 0 || first > UInt16.MaxValue || last < 0 || last > UInt16.MaxValue || first > last)
        throw new ArgumentException();
      _codeRanges.Add((char)first, (char)last);
    }

    public void AddGlyphs(UnicodeRangeEnum unicodeRange)
    {
      if (unicodeRange == UnicodeRangeEnum.Empty)
      {
        _codeRanges.Add('\0');
        return;
      }
      UnicodeRange ur = UnicodeRange.GetRangeByNumber(unicodeRange);
      _codeRanges.Add((char)ur.First, (char)ur.Last);
    }

    public void AddGlyphs(CodeRanges codeRanges)
    {
      _codeRanges.Add(codeRanges);
    }


    /// <summary>
    /// Gets or creates FontFamily for this embedded font. 
    /// </summary>
    public FontFamily GetFontFamily()
    {
      // Without embedded bytes the family is looked up by name among installed fonts.
      if (_fontData == null || _fontData.Length == 0)
        return new FontFamily(_fontName);
      // The cache key is the name plus the data length, e.g. "Arial_51234"; two fonts with the
      // same name and byte count share one family.
      string key = string.Format("{0}_{1}", _fontName, _fontData.Length);
      // Lookup and insert take separate locks; two threads may both load the font, and the second
      // then returns the family cached first.
      lock (typeof(EmbeddedFont))
      {
        if (_fontFamilies.ContainsKey(key))
          return _fontFamilies[key];
      }
      PrivateFontCollection pfc = new PrivateFontCollection();
      {
        unsafe
        {
          // Pins the array so its address stays fixed while GDI+ copies it in.
          fixed (byte* pFontData = _fontData)
          {
            pfc.AddMemoryFont(new IntPtr(pFontData), _fontData.Length);
          }
        }
        // Only the first family in the loaded data is used and cached.
        FontFamily ff = pfc.Families[0];
        lock (typeof(EmbeddedFont))
        {
          if (_fontFamilies.ContainsKey(key))
          {
            pfc.Dispose();
            return _fontFamilies[key];
          }
          _fontFamilies.Add(key, ff);
          _fontCollections.Add(pfc);
        }
        return ff;
      }
    }

    #endregion//** methods

    #region ** IC1SerializableObject
    void IC1SerializableObject.SetParent(object parent)
    {
    }

    void IC1SerializableObject.AfterDeserialization(SerializerBase serializer)
    {
      // After any deserialization the font is installed for GDI right away.
      FontProcessing.FontInstalling.InstallGdiFont(this);
    }

    string IC1SerializableObject.Text
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    #endregion//** IC1SerializableObject

    #region ** IC1NativeSerializable
    void IC1NativeSerializable.Serialize(C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }

    #endregion//** IC1NativeSerializable

    #endregion//** object model
  }
}
