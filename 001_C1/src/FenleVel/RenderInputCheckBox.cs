using System;
using TorveRexAcrofieldType = C1.TorveRex.TorveRexAcrofieldType;
using TorveRexAcrofieldFlags = C1.TorveRex.TorveRexAcrofieldFlags;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.Design;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a control that has two values: checked and unchecked.  
	/// </summary>
  public class RenderInputCheckBox : RenderInputButtonBase
  {
    #region internal(NativeSerialization)
    /// <summary>
    /// Flag bits below 0x40 belong to the base class; this class takes 0x40 for the checked state,
    /// and 0x80 marks where a subclass may start its own flags.
    /// </summary>
    internal const int c_flgChecked = 0x40;
    internal const int c_flgMaxRenderInputCheckBox = 0x80;
    [XmlAttribute("CheckMarkStyle")]
    [System.ComponentModel.DefaultValue(CheckMarkStyleEnum.Default)]
    private CheckMarkStyleEnum _checkMarkStyle;
    /// <summary>
    /// Property ids for this class start at 3001 so they never clash with ids written by the base
    /// classes; a subclass should start after 3002.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 3001;
    private const int c_pidCheckMarkStyle = 3001;
    private const int c_pidCheckAlign = 3002;
    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the RenderInputCheckBox class.
    /// </summary>
    public RenderInputCheckBox()
      : this((TelviLor)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputCheckBox class with specified text.
    /// </summary>
    /// <param name="text">String to show to the right of the check box.</param>
    public RenderInputCheckBox(string text)
      : this((TelviLor)null, text)
    {
    }
    #endregion

    #region Fileds
    /// <summary>
    /// Specifies the location of the check box.
    /// </summary>
    [XmlAttribute("CheckAlign")]
    [System.ComponentModel.DefaultValue(ContentAlignment.MiddleLeft)]
    ContentAlignment _checkAlign = ContentAlignment.MiddleLeft;
    #endregion

    #region internal implementations
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputCheckBox(TelviLor document)
      : base(document)
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputCheckBox(TelviLor document, string text)
      : this(document)
    {
      this.Text = text;
    }

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      // The default 0 means the value is left out when it is the first enum member.
      writer.WriteEnumProp(c_pidCheckMarkStyle, (long)_checkMarkStyle, 0);
      // ContentAlignment.MiddleLeft is the field's initial value, so the default alignment is
      // never written.
      writer.WriteEnumProp(c_pidCheckAlign, (long)_checkAlign, (long)ContentAlignment.MiddleLeft);
    }
    /// <summary>
    /// Only ids this class owns are handled here; any other id goes to the base class so that its
    /// properties still load.
    /// </summary>
    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidCheckMarkStyle:
          _checkMarkStyle = (CheckMarkStyleEnum)reader.ReadEnum();
          break;
        case c_pidCheckAlign:
          _checkAlign = (ContentAlignment)reader.ReadEnum();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }
    #endregion

    #region overrides

    /// <summary>
    /// Used when a copy is made; only the document is passed, and the settings are expected to
    /// arrive later through AssignFrom.
    /// </summary>
    protected override RenderObject CreateSame()
    {
      return new RenderInputCheckBox(this.Document);
    }

    protected override void InitRenderObject()
    {
      base.InitRenderObject();
    }

    protected override ContentAlignment GetDefaultTextAlign()
    {
      return ContentAlignment.MiddleLeft;
    }
    #endregion

    #region public implementations
    /// <summary>
    /// Copy the specified attributes.
    /// </summary>
    /// <param name="source">Source object.</param>
    /// <param name="assignDataBinding">Copy value of <see cref="DataField"/> property.</param>
    /// <param name="assignChildren">Copy all children controls.</param>
    /// <param name="assignAnchors">Copy value of <see cref="RenderObject.HorzAnchor"/> and <see cref="RenderObject.VertAnchor"/> properties.</param>
    /// <param name="assignHyperlink">Copy value of <see cref="Hyperlink"/> property.</param>
    /// <param name="assignName">Copy value of <see cref="Name"/> property.</param>
    /// <param name="assignStyle">Copy <see cref="Style"/> property.</param>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
    {
      // The base copy runs first so that shared state such as Text and flags (including Checked)
      // is in place before the check-box fields are copied.
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
      // If the source is another kind of render object, only the base properties are copied and
      // the alignment and mark style stay as they are.
      RenderInputCheckBox src = source as RenderInputCheckBox;
      if (src != null)
      {
        _checkAlign = src._checkAlign;
        _checkMarkStyle = src._checkMarkStyle;        
      }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether the RenderInputCheckBox is in the checked state.
    /// </summary>
    public bool Checked
    {
      get
      {
        return GetFlag(c_flgChecked);
      }
      set
      {
        // The flag is set and OnValueChanged raised only on a real change, so assigning the
        // current value fires no notification.
        if (Checked != value)
        {
          SetFlag(c_flgChecked, value);
          OnValueChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the value indicating what style mark a control will display when it is checked.
    /// </summary>
    public CheckMarkStyleEnum CheckMarkStyle
    {
      get
      {
        return _checkMarkStyle;
      }
      set
      {
        _checkMarkStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets the horizontal or vertical alignment of the checkbox on the RenderInputCheckBox.
    /// </summary>
    public ContentAlignment CheckAlign
    {
      get
      {
        return _checkAlign;
      }
      set
      {
        _checkAlign = value;
      }
    }

    /// <summary>
    /// For PDF export the caption text goes in as extra field info, and the checked state goes in
    /// as the value.
    /// </summary>
    internal override string AcrofieldInfoGetOtherInfo(RenderFragment rf)
    {
      return Text;
    }

    internal override string AcrofieldInfoGetValue(RenderFragment rf)
    {
      // The value is exported as the literal strings "True"/"False", not as a PDF on-state name.
      return Checked ? "True" : "False";
    }
    #endregion

    #region base implementations
    protected override object GetValue()
    {
      return Checked;
    }

    protected override void SetValue(object value)
    {
      // Throws InvalidCastException when value is not a bool, and NullReferenceException when it
      // is null.
      Checked = (bool)value;
    }

    protected override Type GetControlType()
    {
      return typeof(ScalableCheckBox);
    }


    /// <summary>
    /// The base control setup runs first, then the check-box settings are applied; a control of any
    /// other type gets the base setup only.
    /// </summary>
    protected override void InitControl(Control control, IScriptContext context)
    {
      base.InitControl(control, context);
      ScalableCheckBox cb = control as ScalableCheckBox;
      if (cb != null)
      {
        cb.ReadOnly = ReadOnly;
        cb.Checked = Checked;
        cb.CheckAlign = _checkAlign;
        cb.CheckMarkStyle = _checkMarkStyle;              
      }
    }

    internal override TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
    {
      return TorveRexAcrofieldType.Button;
    }

    internal override TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
    {
      return base.AcrofieldInfoGetFlags(rf);
    }
    #endregion

    #region Accessiblity
    /// <summary>
    /// Calculates the best fitting size for a RenderInputCheckBox
    /// </summary>
    /// <param name="context">Script context.</param>
    /// <param name="width">Indicates the width available.</param>
    /// <param name="height">Indicates the height value to use.</param>
    public override void GetAutoSize(IScriptContext context, ref int width, ref int height)
    {
      // The font reference is disposed once measuring is done. The incoming width and height are
      // ignored and replaced by the measured size.
      using (Style.FontRef font = Style.GetFont(context))
      {
        System.Drawing.Size sz = ScalableCheckBox.GetAutoSize(Text, (System.Drawing.Font)font, TextAlign, _checkAlign);
        width = sz.Width;
        height = sz.Height;
      }
    }
    #endregion
  }

  /// <summary>
  /// Represents an item in a RenderInputComboBox.
  /// </summary>
  [C1.FenleVel.Serialization.C1ClassSerialization(true)]
  public class RenderInputComboBoxItem : C1.FenleVel.NativeSerialization.IC1NativeSerializable
  {
    #region internal(NativeSerialization)
    /// <summary>
    /// Ids for the item start at 1 because an item is serialized as its own object and is not part
    /// of the render-object id chain.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;
    private const int c_pidText = 1;
    private const int c_pidUserData = 2;

    #endregion

    #region ctors
    /// <summary>
    /// Initializes a new instance of the RenderInputComboBoxItem class.
    /// </summary>
    public RenderInputComboBoxItem()
    {
    }
    /// <summary>
    /// Initializes a new instance of the RenderInputComboBoxItem class with the specified text.
    /// </summary>
    /// <param name="text">Item text.</param>
    public RenderInputComboBoxItem(string text)
      : this()
    {
      this._text = text;
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputComboBoxItem class with the specified text and user data.
    /// </summary>
    /// <param name="text">Item text.</param>
    /// <param name="userData">User data.</param>
    public RenderInputComboBoxItem(string text, object userData)
      : this(text)
    {
      this._userData = userData;
    }
    #endregion

    #region Fields
		/// <summary>
		/// Text of the item.
		/// </summary>
    [XmlAttribute("Text")]
    private string _text;
		/// <summary>
		/// User data.
		/// </summary>
    [XmlElement("UserData"), C1TypeSerialization(C1TypeSerializationEnum.Default)]
    private Object _userData;
    #endregion

    #region internal implementations
    internal virtual void NS_Serialize(C1WriterBase writer)
    {
      // Null or empty text is not written, so after loading _text stays null, which Text still
      // reports as an empty string.
      writer.WriteStringPropIfNotEmpty(c_pidText, _text);
      writer.WriteObjectPropIfNotNull(c_pidUserData, _userData, false);
    }
    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
      while (reader.ReadProp())
      {
        NS_DeserializeProp(reader);
      }
    }

    internal virtual void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidText:
          _text = reader.ReadString();
          break;
        // Unknown ids are skipped silently, because this class has no base to pass them to.
        case c_pidUserData:
          _userData = reader.ReadObject();
          break;
      }
    }
    #endregion

    #region public implementations
    /// <summary>
    /// Assign properties of source object to current.
    /// </summary>
    /// <param name="source">Sorce object.</param>
    public void AssignFrom(RenderInputComboBoxItem source)
    {
      this._text = source.Text;
      this._userData = source.UserData;
    }

    /// <summary>
    /// Returns a string that represents the item.
    /// </summary>
    /// <returns>A string that represents the current item.</returns>
    public override string ToString()
    {
      return Text;
    }

    /// <summary>
    /// Gets or sets the text of the item.
    /// </summary>
    public string Text
    {
      // A null _text is reported as an empty string, so callers never get null.
      get { return _text ==null ? String.Empty :_text; }
      set { _text = value; }
    }
    
    /// <summary>
    /// Gets or sets the user data of the object.
    /// </summary>
    public object UserData
    {
      get { return this._userData; }
      set { _userData = value; }
    }
    #endregion

    #region IC1NativeSerializable 
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    void IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
    {
      NS_Serialize(writer);
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    void IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
    {
      NS_Deserialize(reader);
    }
    #endregion
  }

  /// <summary>
  /// Represents a collection of items in a RenderInputComboBox.
  /// </summary>
  public class RenderInputComboBoxItemCollection : System.Collections.CollectionBase
  {
		#region public implementations
		/// <summary>
		/// Add item.
		/// </summary>
		/// <param name="item">object needs to be added to current item</param>
		/// <returns>Index of the added item</returns>
    public int Add(RenderInputComboBoxItem item)
    {
      // Null and duplicate items are not rejected, because the inner ArrayList is used directly.
      return this.InnerList.Add(item);
    }

    /// <summary>
    /// Add item.
    /// </summary>
    /// <param name="itemText">Text of the item which needs to be added.</param>
    /// <returns>Index of the added item</returns>
    public int Add(string itemText)
    {
      return this.Add(new RenderInputComboBoxItem(itemText));
    }

    /// <summary>
    /// Inserts the item into the position
    /// </summary>
    /// <param name="index">Position to insert.</param>
    /// <param name="item">Item to insert.</param>
    public void Insert(int index, RenderInputComboBoxItem item)
    {
      this.InnerList.Insert(index, item);
    }

    /// <summary>
    /// Removes the specified item.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void Remove(RenderInputComboBoxItem item)
    {
       InnerList.Remove(item);
    }

    /// <summary>
    /// Searches for the specified item and returns the zero-based index
    /// of the first occurrence within the collection.
    /// </summary>
    /// <param name="item">The item to locate.</param>
    /// <returns> The zero-based index of the first occurrence of item within the entire 
    /// collection, if found; otherwise, -1.</returns>
    public int IndexOf(RenderInputComboBoxItem item)
    {
      return this.InnerList.IndexOf(item);
    }

    /// <summary>
    /// Gets the item at the specified index.
    /// </summary>
    /// <param name="index">Position of specified item.</param>
    public RenderInputComboBoxItem this[int index]
    {
      get
      {
        return (RenderInputComboBoxItem)this.InnerList[index];
      }
      set
      {
        this.InnerList[index] = value;
      }
    }
    #endregion
  }

  /// <summary>
  /// Represents a Windows combo box control.
  /// </summary>
  public class RenderInputComboBox : RenderInputBase
  {
    #region internal(NativeSerialization)
    /// <summary>
    /// Flag bits 0x40 and 0x80 are combo-box specific; subclasses start at 0x100.
    /// </summary>
    internal const int c_FlgAcceptReturn = 0x40;
    internal const int c_FlgBorderNotVisible = 0x80;
    internal const int c_FlgMaxRenderInputComboBox = 0x0100;
    [XmlAttribute("Text")]
    private string _text;
    [XmlAttribute("PasswordChar"), System.ComponentModel.DefaultValue('\0')]
    private char _passwordChar;
    RenderInputComboBoxItemCollection _items = null;
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal const int c_pidFirst = 2001;
    private const int c_pidText = 2001;
    private const int c_pidPasswordChar = 2002;
    private const int c_pidDropDownStyle = 2003;
    private const int c_pidItems = 2004;
    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the RenderInputComboBox class.
    /// </summary>
    public RenderInputComboBox()
      : this((TelviLor)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RenderInputComboBox class with the specified items.
    /// </summary>
    /// <param name="items">Items.</param>
    public RenderInputComboBox(params string[] items)
      : this((TelviLor)null, items)
    {
    }
    #endregion

    #region Fields
    /// <summary>
    /// Indicates the drop-down style.
    /// </summary>
    [XmlAttribute("DropDownStyle")]
    [System.ComponentModel.DefaultValue(ComboBoxStyle.DropDown)]
    ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
    #endregion
   
    #region internal implementations
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputComboBox(TelviLor document)
      : base(document)
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public RenderInputComboBox(TelviLor document, params string[] items)
      : this(document)
    {
      // A null items array is accepted and gives an empty list.
      if (items != null)
      {
        foreach (String item in items)
        {
          this.Items.Add(item);
        }
      }
    }

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      writer.WriteStringPropIfNotEmpty(c_pidText, _text);
      writer.WriteCharProp(c_pidPasswordChar, this._passwordChar, '\0');
      writer.WriteEnumProp(c_pidDropDownStyle, (long)_dropDownStyle, (long)ComboBoxStyle.DropDown);
      // When there are no items, nothing is written; the collection stays null until it is first
      // used.
      writer.WriteListPropIfNotEmpty(c_pidItems, _items, ListItemsNoReferencedSerializer.Instance);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidText:
          _text = reader.ReadString();
          break;
        case c_pidPasswordChar:
          _passwordChar = reader.ReadChar();
          break;
        case c_pidDropDownStyle:
          _dropDownStyle = (ComboBoxStyle)reader.ReadEnum();
          break;
        case c_pidItems:
          // The existing collection is passed in, so the reader can fill it in place rather than
          // replace it.
          _items = (RenderInputComboBoxItemCollection)reader.ReadObject(_items, ListItemsNoReferencedSerializer.Instance, typeof(RenderInputComboBoxItemCollection));
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }
    #endregion

    #region overrides
    protected override RenderObject CreateSame()
    {
      return new RenderInputComboBox(this.Document);
    }

    protected override Cursor GetDefaultCursor()
    {
      return Cursors.Default;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Copy the specified attributes.
    /// </summary>
    /// <param name="source">Source object.</param>
    /// <param name="assignDataBinding">Copy value of <see cref="DataField"/> property.</param>
    /// <param name="assignChildren">Copy all children controls.</param>
    /// <param name="assignAnchors">Copy value of <see cref="RenderObject.HorzAnchor"/> and <see cref="RenderObject.VertAnchor"/> properties.</param>
    /// <param name="assignHyperlink">Copy value of <see cref="Hyperlink"/> property.</param>
    /// <param name="assignName">Copy value of <see cref="Name"/> property.</param>
    /// <param name="assignStyle">Copy <see cref="Style"/> property.</param>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
    {
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
      RenderInputComboBox src = source as RenderInputComboBox;
      if (src != null)
      {
        this._passwordChar = src._passwordChar;
        this._text = src._text;
        this._dropDownStyle= src._dropDownStyle;
        // The source's item objects are added by reference, not cloned, and they are appended to
        // any items this object already holds.
        if (src.HasItems)
        {
          foreach (RenderInputComboBoxItem item in src.Items)
          {
            this.Items.Add(item);
          }
        }
        else
        {
          // When the source has no items, this object's own list is dropped, so HasItems becomes
          // false.
          this._items = null;
        }
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the text associated with this control.
    /// </summary>
    public string Text
    {
      get { return _text ==null ? String.Empty :_text; }
      set 
      {
        // OnValueChanged fires only when the text really changes. A null assigned over "" still
        // counts as a change, because _text itself is compared.
        if( _text != value )
        {
          _text = value ;
          OnValueChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the character used to mask characters of a password in a RenderInputComboBox control.
    /// </summary>
    public char PasswordChar
    {
      get { return _passwordChar; }
      set { this._passwordChar = value; }
    }
    
    /// <summary>
    /// Gets or sets a value specifying the style of the combo box.
    /// </summary>
    public ComboBoxStyle DropDownStyle
    {
      get
      {
        return _dropDownStyle;
      }
      set
      {
        _dropDownStyle = value;
      }
    }
    /// <summary>
    /// Gets a collection of objects representing the items contained in this RenderInputComboBox
    /// </summary>
    [XmlElement, C1TypeSerialization(C1TypeSerializationEnum.Content)]
    public RenderInputComboBoxItemCollection Items
    {
      get
      {
        if (_items == null)
          _items = new RenderInputComboBoxItemCollection();
        return _items;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this RenderInputComboBox contains any items.
    /// </summary>
    public bool HasItems
    {
      // This check does not create the collection, unlike reading Items, which creates an empty
      // one on first access.
      get { return _items != null && _items.Count > 0; }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this RenderInputComboBox control accepts multiple lines of typed text.
    /// </summary>
    [Obsolete("Not supported")]
    public bool AcceptsReturn
    {
      get
      {
        return GetFlag(c_FlgAcceptReturn);
      }
      set
      {
        SetFlag(c_FlgAcceptReturn, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whther a border is display around the RenderInputComboBox.
    /// </summary>
    public bool BorderVisible
    {
      // The flag is stored inverted, so the default of all flags clear means a visible border.
      get
      {
        return !GetFlag(c_FlgBorderNotVisible);
      }
      set
      {
        SetFlag(c_FlgBorderNotVisible, !value);
      }
    }
		#endregion

    #region base implemntations
    protected override object GetValue()
    {
      return this.Text;
    }

    protected override void SetValue(object value)
    {
      // A non-string value becomes null, which Text then reports as an empty string.
      this.Text = value as string;
    }

    protected override Type GetControlType()
    {
      return typeof(ScalableComboBox);
    }

    protected override void InitControl(Control control, IScriptContext context)
    {
      base.InitControl(control, context);
      ScalableComboBox cb = control as ScalableComboBox;
      if (cb != null)
      {
        cb.BorderVisible = BorderVisible;
        cb.DropDownStyle = this._dropDownStyle;
        cb.PasswordChar = _passwordChar;
        // The items are added before Text is set, so with a list style the text can match an item
        // that is already present.
        cb.Items.Clear();
        if (HasItems)
        {
          foreach (RenderInputComboBoxItem item in Items)
          {
            cb.Items.Add(item);
          }
        }
        cb.Text = Text;
        cb.ReadOnly = ReadOnly;
      }
    }

    internal override TorveRexAcrofieldType AcrofieldInfoGetFieldType(RenderFragment rf)
    {
      return TorveRexAcrofieldType.ComboBox;
    }
    internal override TorveRexAcrofieldFlags AcrofieldInfoGetFlags(RenderFragment rf)
    {
      TorveRexAcrofieldFlags flags = base.AcrofieldInfoGetFlags(rf);
      // A nonzero mask character marks the exported field as a password field.
      if (_passwordChar != '\0')
        flags |= TorveRexAcrofieldFlags.Password;
      return flags;
    }

    internal override string AcrofieldInfoGetValue(RenderFragment rf)
    {
      // This returns the raw field, which can be null, unlike the Text property.
      return _text;
    }

    /// <summary>
    /// Example: items "A", "B", "C" give "A\x01B\x01C"; zero items give an empty string.
    /// </summary>
    internal override string AcrofieldInfoGetOtherInfo(RenderFragment rf)
    {
      if (Items.Count <= 0)
        return String.Empty;
      System.Text.StringBuilder sb = new System.Text.StringBuilder(Items[0].Text);
      for (int i = 1; i < Items.Count; ++i)
      {
        sb.Append('\x01');
        sb.Append(Items[i].Text);
      }
      return sb.ToString();
    }
    internal override bool AcrofieldInfoGetBorderVisible(RenderFragment rf)
    {
      return BorderVisible;
    }
    #endregion base implemntations

    #region Accessablity
    public override bool IsResetSelectionNeeded()
    {
      return true;
    }

    /// <summary>
    /// Calculates the best fitting size for a RenderInputComboBox
    /// </summary>
    /// <param name="context">Script context.</param>
    /// <param name="width">Indicates the width available.</param>
    /// <param name="height">Indicates the height value to use.</param>
    public override void GetAutoSize(IScriptContext context, ref int width, ref int height)
    {
      using (Style.FontRef font = Style.GetFont(context))
      {
        System.Drawing.Size sz = ScalableComboBox.GetAutoSize(Text, (System.Drawing.Font)font, BorderVisible);
        // The width is the widest of the text and all items; the height comes from the text alone.
        // Reading Items here creates the list if it is null.
        for (int i = 0; i < Items.Count; ++i)
        {
          Size sz2 = ScalableComboBox.GetAutoSize(Items[i].Text, (System.Drawing.Font)font, BorderVisible);
          sz.Width = Math.Max(sz.Width, sz2.Width);
        }
        height = sz.Height;
        width = sz.Width;
      }
    }
    #endregion

  }
}
