using System;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;

namespace C1.FenleVel
{
  #region IndexEntryOccurrence

  /// <summary>
  /// Represents a single occurance of an IndexEntry.
  /// </summary>
  [C1ClassSerialization(true)]
  public class IndexEntryOccurrence : ICloneable, IC1NativeSerializable
  {
    #region Constants

    /// <summary>
    /// Bold and italic are stored as bits in one byte so they serialize as a single value.
    /// </summary>
    internal const byte c_flgBold = 0x01;
    internal const byte c_flgItalic = 0x02;

    internal const bool c_DefBold = false;
    internal const bool c_DefItalic = false;

    #endregion
    
    #region Fields

    [XmlElement("Target")]
    private C1LinkTarget _target;
    /// <summary>
    /// Flag byte written and read raw by native serialization; bit meanings must stay fixed.
    /// </summary>
    private byte _flags;

    #endregion

    #region Object model

    internal IndexEntryOccurrence()
      : this(null, false, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.IndexEntryOccurrence" /> class for the specified <see cref="C1.FenleVel.C1LinkTarget" />.
    /// </summary>
    /// <param name="target">The target of link</param>
    public IndexEntryOccurrence(C1LinkTarget target)
      : this(target, false, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.IndexEntryOccurrence" /> class for the specified <see cref="C1.FenleVel.C1LinkTarget" />, bold and italic.
    /// </summary>
    /// <param name="target">The target of link</param>
    /// <param name="bold">Determines whether the link is bold.</param>
    /// <param name="italic">Determines whether the link is italic.</param>
    public IndexEntryOccurrence(C1LinkTarget target, bool bold, bool italic)
    {
      _target = target;
      Utils.SetFlag(ref _flags, c_flgBold, bold);
      Utils.SetFlag(ref _flags, c_flgItalic, italic);
    }

    #endregion

    #region Native serializable methods

    internal virtual void NS_Serialize(C1WriterBase writer)
    {
      // Order target then flags must match NS_Deserialize exactly.
      writer.WriteObject(_target, false, true);
      writer.WriteByte(_flags);
    }

    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
      _target = (C1LinkTarget)reader.ReadObject(_target);
      _flags = reader.ReadByte();
      // Consumes the end marker of this object's record.
      reader.ReadEnd();
    }

    #endregion

    #region C1d serialization

    /// <summary>
    /// Private members used only for XML serialization, since the public Bold and Italic are
    /// read-only.
    /// </summary>
    [XmlAttribute("Bold")]
    [System.ComponentModel.DefaultValue(c_DefBold)]
    private bool SerializeBold
    {
      get { return Utils.GetFlag(_flags, c_flgBold); }
      set { Utils.SetFlag(ref _flags, c_flgBold, value); }
    }

    [XmlAttribute("Italic")]
    [System.ComponentModel.DefaultValue(c_DefItalic)]
    private bool SerializeItalic
    {
      get { return Utils.GetFlag(_flags, c_flgItalic); }
      set { Utils.SetFlag(ref _flags, c_flgItalic, value); }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Creates a copy of the current <see cref="C1.FenleVel.IndexEntryOccurrence" />.
    /// </summary>
    /// <returns>A copy of the current <see cref="C1.FenleVel.IndexEntryOccurrence" />.</returns>
    public IndexEntryOccurrence Clone()
    {
      // Shallow copy: the target is shared, not cloned.
      return new IndexEntryOccurrence() { _flags = _flags, _target = _target };
    }

    #endregion

    #region Public & internal properties

    /// <summary>
    /// Gets the target of link.
    /// </summary>
    public C1LinkTarget Target
    {
      get { return _target; }
    }

    /// <summary>
    /// Determines whether the link is bold.
    /// </summary>
    public bool Bold
    {
      get { return Utils.GetFlag(_flags, c_flgBold); }
    }

    /// <summary>
    /// Determines whether the link is italic.
    /// </summary>
    public bool Italic
    {
      get { return Utils.GetFlag(_flags, c_flgItalic); }
    }

    #endregion

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    #endregion

    #region IC1NativeSerializable Members

    void IC1NativeSerializable.Serialize(C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }

    #endregion
  }

  #endregion
}
