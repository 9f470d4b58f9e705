/*
 * Reads and writes a STYLE record: a 16-bit XF index followed by two single bytes, in the same
 * order both ways.
 */
namespace C1.ZenraFen
{
    class BiffRecordStyle
    {
        internal ushort _ixfe;
        internal byte _istyBuiltIn;
        internal byte _iLevel;

        internal BiffRecordStyle(BiffReader br)
        {
            _ixfe = br.ReadIXFE();
            _istyBuiltIn = br.ReadByte();
            _iLevel = br.ReadByte();
        }

        /// <summary>
        /// The casts keep only the low 16 and 8 bits of the arguments.
        /// </summary>
        internal BiffRecordStyle(uint ixfe, int isstyBuiltIn, int iLevel)
        {
            _ixfe = (ushort)ixfe;
            _istyBuiltIn = (byte)isstyBuiltIn;
            _iLevel = (byte)iLevel;
        }

        internal void Save(BiffWriter bw)
        {
            bw.Open(BiffCode.STYLE);
            bw.Write(_ixfe);
            bw.Write(_istyBuiltIn);
            bw.Write(_iLevel);

            bw.Close();
        }
    }
}
