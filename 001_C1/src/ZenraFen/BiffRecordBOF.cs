/*
 * Holds the BOF record that opens a BIFF substream: one constructor sets fixed values for writing
 * a given StreamType, and the other reads them from a BiffReader.
 */
namespace C1.ZenraFen
{
    class BiffRecordBOF
    {
        const short _size = 16;
        short _version;
        short _dt;
        short _rupBuild;
        short _rupYear;
        uint _bfh;
        uint _sfo;

        internal BiffRecordBOF(StreamType streamType)
        {
            _version = 0x600;
            _dt = (short)streamType;
            _rupBuild = 0xDBB;
            _rupYear = 0x7CC;
            _bfh = 0x40C1;
            _sfo = 0x106;
        }
        /// <summary>
        /// Later fields are read only when the record is long enough; missing ones stay 0, and Save
        /// still writes all sixteen bytes.
        /// </summary>
        internal BiffRecordBOF(BiffReader br)
        {
            _version = br.ReadInt16();
            _dt = br.ReadInt16();
            if (br._size >= 4)
            {
                _rupBuild = br.ReadInt16();
                _rupYear = br.ReadInt16();
            }
            if (br._size >= 16)
            {
                _bfh = br.ReadUInt32();
                _sfo = br.ReadUInt32();
            }
        }

        internal void Save(BiffWriter bw)
        {
            bw.Open(BiffCode.BOF);
            bw.Write(_version);
            bw.Write(_dt);

            bw.Write(_rupBuild);
            bw.Write(_rupYear);
            bw.Write(_bfh);
            bw.Write(_sfo);

            bw.Close();
        }

        internal StreamType StreamType
        {
            get
            {
                return (StreamType)_dt;
            }
        }

        /// <summary>
        /// True only for the version value that the writing constructor sets.
        /// </summary>
        internal bool IsExcel97
        {
            get
            {
                return _version == 0x600;
            }
        }
    }
}
