/*
 * Parses and holds a cell formula from BIFF records. The BiffFormula constructor reads the cached
 * result and the raw formula bytes from a FORMULA record through BiffReader. It then takes the
 * payload of a following SHRFMLA or ARRAY record and, for string results, the text of the record
 * after that. A formula's owner, a book, a sheet or nothing, decides what its Book and Sheet
 * properties resolve to, and Clone rebinds a shallow copy to a new owner. The three collections
 * group formulas under one book or one sheet.
 */
using System;

namespace C1.ZenraFen
{
    // formulas collections
    class FormulaCollection : System.Collections.ObjectModel.Collection<BiffFormula>
    {
        internal BelbeNix _book;

        internal FormulaCollection(BelbeNix book)
        {
            _book = book;
        }

        public BelbeNix Book
        {
            get
            {
                return _book;
            }
        }
    }
    /// <summary>
    /// Groups formulas under one sheet; Book is looked up through that sheet on every access, so it
    /// is null when the collection was built with a null sheet.
    /// </summary>
    class SharedFormulaCollection : System.Collections.ObjectModel.Collection<BiffFormula>
    {
        internal XLSheet _sheet;

        internal SharedFormulaCollection(XLSheet sheet)
        {
            _sheet = sheet;
        }

        public XLSheet Sheet
        {
            get
            {
                return _sheet;
            }
        }

        public BelbeNix Book
        {
            get
            {
                if (_sheet == null)
                {
                    return null;
                }
                return _sheet.Book;
            }
        }
    }
    /// <summary>
    /// Same shape as SharedFormulaCollection: bound to a sheet, with Book derived from it or null.
    /// </summary>
    class TableFormulaCollection : System.Collections.ObjectModel.Collection<BiffFormula>
    {
        internal XLSheet _sheet;

        internal TableFormulaCollection(XLSheet sheet)
        {
            _sheet = sheet;
        }

        public XLSheet Sheet
        {
            get
            {
                return _sheet;
            }
        }

        public BelbeNix Book
        {
            get
            {
                if (_sheet == null)
                {
                    return null;
                }
                return _sheet.Book;
            }
        }
    }
    // formula storage
    class BiffFormula
    {
        byte[] _data;
        byte[] _sharedData;
        internal object _owner;
        FormulaFlags _options;
        object _value;

        internal BiffFormula(object owner)
        {
            _owner = owner;
        }
        /// <summary>
        /// Keeps the text as the cached value with no owner and no formula bytes, so Book and Sheet
        /// return null until an owner is assigned.
        /// </summary>
        internal BiffFormula(string formula)
        {
            _value = formula;
        }
        /// <summary>
        /// Expects the reader at offset 6 of the FORMULA record, because the eight bytes read first
        /// are reread as a double from offset 6 and parsing continues at offset 14. The constructor
        /// may also consume up to two following records.
        /// </summary>
        internal BiffFormula(object owner, BiffReader br)
            : this(owner)
        {
            // FORMULA Structure 265

            byte valType = br.ReadByte();
            br.ReadByte();
            byte valByte = br.ReadByte();
            br.ReadBytes(3);
            ushort word15 = br.ReadUInt16();
            // 0xFFFF in the last two of the eight bytes marks a non-numeric result whose kind is
            // in the first byte; any other value means all eight bytes form a double.
            if (word15 != 0xFFFF)
            {
                // Calculated value is not a string or special case (in floating point form)
                br.Position = 6;
                _value = br.ReadDouble();
            }
            else
            {
                // String or Special Case Boolean or Error or Blank
                switch (valType)
                {
                    // The empty string is a placeholder that the STRINGRESULT record read at the
                    // end replaces; a type byte outside 0 to 3 leaves the value null.
                    case 0: _value = ""; break; // String value – Value of the cached string follows the Shared Value
                    case 1: _value = (valByte != 0); break;  // Boolean value
                    case 2: _value = XLCell.GetErrorValue(valByte); break; // Error constant
                    case 3: _value = null; break; // Empty String („”)
                }
            }
            Options = (FormulaFlags)br.ReadInt16();
            // unused 4 bytes
            br.ReadInt32();
            int len = (int)(br.Size - br.Position);
            // Everything left in the record is kept as raw formula bytes, and the first two of
            // them hold a little-endian length.
            _data = br.ReadBytes(len);
            // get the length of the formula right away
            // 2 first bytes complete this structure
            int lenParsed = 2 + (_data[0] + (_data[1] << 8));

            // [SHRFMLA Structure 1084]
            // [ARRAY Structure 221]
            BiffCode nextCode = br.PeekCode();
            if (nextCode == BiffCode.SHRFMLA || nextCode == BiffCode.ARRAY)
            {
                // The shared or array record is consumed and its whole payload stored, so the
                // reader then sits on the record after it.
                br.Read();
                len = (int)(br.Size - br.Position);
                _sharedData = br.ReadBytes(len);
            }
            // [String *1,1] STRINGRESULT Structure 251
            if (word15 == 0xFFFF && valType == 0)
            {
                // The next record is read regardless of its code; if it is not STRINGRESULT, Value
                // keeps the empty placeholder.
                br.Read();
                if (br.Code == BiffCode.STRINGRESULT)
                {
                    _value = br.ReadString();
                }
            }
        }
        internal byte[] Data
        {
            get
            {
                if (_data == null)
                {
                    return null;
                }
                return _data;
            }
            set
            {
                _data = value;
            }
        }
        internal byte[] SharedData
        {
            get
            {
                if (_sharedData == null)
                {
                    return null;
                }
                return _sharedData;
            }
            set
            {
                _sharedData = value;
            }
        }
        internal FormulaFlags Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        public string Text
        {
            get
            {
                return GetText();
            }
        }
        /// <summary>
        /// Only a string value yields text; numbers, booleans and null give string.Empty.
        /// </summary>
        private string GetText()
        {
            if (!(_value is string))
            {
                return string.Empty;
            }
            return (string)_value;
        }

#region Support for future formula support

        /// <summary>
        /// Returns false unconditionally, as do the four properties after it, since nothing in this
        /// class records shared, array or table state.
        /// </summary>
        internal bool IsShared
        {
            get
            {
                return false;
            }
        }

        internal bool IsArray
        {
            get
            {
                return false;
            }
        }

        internal bool IsTable
        {
            get
            {
                return false;
            }
        }

        internal bool IsMainTable
        {
            get
            {
                return false;
            }
        }

        internal bool IsParentShared
        {
            get
            {
                return false;
            }
        }     
#endregion

        /// <summary>
        /// Resolves the book from whatever owner is set. Both setters replace the same owner field,
        /// so after a book is assigned, Sheet returns null.
        /// </summary>
        internal BelbeNix Book
        {
            get
            {
                if (_owner is BelbeNix)
                {
                    return (BelbeNix)_owner;
                }
                if (_owner is XLSheet)
                {
                    return ((XLSheet)_owner).Book;
                }
                return null;
            }
            set
            {
                _owner = value;
            }
        }
        internal XLSheet Sheet
        {
            get
            {
                if (!(_owner is XLSheet))
                {
                    return null;
                }
                return (XLSheet)_owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// The owner must be an XLSheet or BelbeNix that resolves to a book, or ArgumentException
        /// is thrown.
        /// </summary>
        public BiffFormula Clone(object owner)
        {
            BelbeNix cloneBook = null;
            if (owner is XLSheet)
            {
                cloneBook = ((XLSheet)owner).Book;
            }
            else if (owner is BelbeNix)
            {
                cloneBook = (BelbeNix)owner;
            }
            if (cloneBook == null)
            {
                throw new ArgumentException("owner");
            }
            // MemberwiseClone is shallow, so the copy shares the Data and SharedData arrays and
            // the cached value with this formula, and changes to array contents show in both; only
            // the owner differs.
            BiffFormula copy = this.MemberwiseClone() as BiffFormula;
            copy._owner = owner;
            return copy;
        }
    }
}
