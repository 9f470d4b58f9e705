/*
 * Maps integer property keys to values of type T using two parallel arrays, plus a bit vector that
 * marks which keys are present. SetPropValue and DeletePropValue rebuild both arrays one slot
 * larger or smaller and keep the matching bit in step. GetPropIndex checks that bit before it
 * scans the keys one by one. NS_Serialize writes the flags and the key array, but not the values
 * array.
 */
using System;
using System.ComponentModel;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
  /// <summary>
  /// The base class for objects holding hashtables like "property-value" inside.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class PropsHashtable<T> : IC1NativeSerializable
  {
    #region Fields

    /// <summary>
    /// A key's bit is set by SetPropValue and cleared by DeletePropValue, so GetPropIndex and
    /// IsPropExists can rule a key out without scanning _keys.
    /// </summary>
    private BitVector128 _flags;
    /// <summary>
    /// _keys[i] and _values[i] form one entry, and both arrays are resized together; when the table
    /// is empty, both arrays are null rather than zero-length.
    /// </summary>
    private int[] _keys = null;
    private T[] _values = null;

    #endregion

    #region Native serializable constants

    private const int c_pidFlags = 1;
    private const int c_pidKeys = 2;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1;

    #endregion

    #region Native serializable methods

    /// <exclude/>
    internal virtual bool ShouldSerialize()
    {
      // True if any flag data needs writing or if either array holds at least one item.
      return _flags.ShouldSerialize() || (_keys != null && _keys.Length > 0) || (_values != null && _values.Length > 0);
    }

    /// <exclude/>
    internal virtual void NS_Serialize(C1WriterBase writer)
    {
      if (_flags.ShouldSerialize())
      {
        writer.WriteStructProp<BitVector128>(c_pidFlags, _flags);
      }
      writer.WriteIntArrayProp(c_pidKeys, _keys);
    }

    /// <exclude/>
    internal virtual void NS_Deserialize(C1ReaderBase reader)
    {
      // Reads properties until ReadProp returns false, passing each one to the virtual
      // NS_DeserializeProp so that overrides can handle their own ids; ids not matched in the
      // switch are skipped.
      while (reader.ReadProp())
      {
        NS_DeserializeProp(reader);
      }
    }

    /// <exclude/>
    internal virtual void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidFlags:
          reader.ReadStruct<BitVector128>(ref _flags);
          break;
        case c_pidKeys:
          _keys = reader.ReadIntArray();
          break;
      }
    }

    #endregion

    #region Public & internal properties

    /// <exclude/>
    internal BitVector128 Flags
    {
      get { return _flags; }
      set { _flags = value; }
    }

    #endregion

    #region Public methods

    /// <exclude/>
    public void Clear()
    {
      _keys = null;
      _values = null;
      _flags.Clear();
    }

    /// <exclude/>
    public int GetPropIndex(int propKey)
    {
      if (_keys == null)
      {
        return -1;
      }

      // A clear bit means the key is absent, so -1 is returned without scanning.
      if (!_flags.IsBitSet(propKey))
      {
        return -1;
      }

      for (int i = 0; i < _keys.Length; i++)
      {
        if (_keys[i] == propKey)
        {
          return i;
        }
      }

      return -1;
    }

    /// <exclude/>
    public void SetPropValue(int propKey, T value)
    {
      // The bit must be set before GetPropIndex is called below, because that method returns -1 at
      // once for a key whose bit is clear.
      _flags.SetBit(propKey, true);
      if (_keys == null)
      {
        _keys = new int[] { propKey };
        _values = new T[] { value };
      }
      else
      {
        int i = GetPropIndex(propKey);
        if (i != -1)
        {
          _values[i] = value;
        }
        else
        {
          // Appends the new entry to both arrays; for example, keys {3,7} plus key 9 become
          // {3,7,9}, and the value goes into slot 2.
          int[] oldKeys = _keys;
          _keys = new int[_keys.Length + 1];
          Array.Copy(oldKeys, _keys, oldKeys.Length);
          oldKeys = null;
          _keys[_keys.Length - 1] = propKey;

          T[] oldValues = _values;
          _values = new T[_values.Length + 1];
          Array.Copy(oldValues, _values, oldValues.Length);
          oldValues = null;
          _values[_values.Length - 1] = value;
        }
      }
    }

    /// <exclude/>
    public virtual void DeletePropValue(int propKey)
    {
      int i = GetPropIndex(propKey);
      if (i == -1)
      {
        return;
      }

      _flags.SetBit(propKey, false);

      // Removing the only entry sets both arrays back to null, the same empty state that IsEmpty
      // and Count check for.
      if (_keys.Length == 1)
      {
        _keys = null;
        _values = null;
        return;
      }

      int[] oldKeys = _keys;
      _keys = new int[_keys.Length - 1];
      // Copies the entries before and after index i; for example, removing index 1 from {3,7,9}
      // copies 3, then moves 9 down to give {3,9}.
      Array.Copy(oldKeys, 0, _keys, 0, i);
      Array.Copy(oldKeys, i + 1, _keys, i, oldKeys.Length - i - 1);
      oldKeys = null;

      T[] oldValues = _values;
      _values = new T[_values.Length - 1];
      Array.Copy(oldValues, 0, _values, 0, i);
      Array.Copy(oldValues, i + 1, _values, i, oldValues.Length - i - 1);
      oldValues = null;
    }

    /// <exclude/>
    public bool IsEmpty()
    {
      return _keys == null || _keys.Length == 0;
    }

    /// <exclude/>
    public bool IsPropExists(int propKey)
    {
      // Answers from the bit alone, without looking at _keys.
      return _flags.IsBitSet(propKey);
    }

    #endregion

    #region Public & internal properties

    /// <exclude/>
    public int Count
    {
      get { return _keys != null ? _keys.Length : 0; }
    }

    /// <exclude/>
    public int[] Keys
    {
      get { return _keys; }
      internal set { _keys = value; }
    }

    /// <exclude/>
    public T[] Values
    {
      get { return _values; }
      internal set { _values = value; }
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
}
