/*
 * Builds and draws a height-modulated bar symbol from a string of digits, '-', a few accented
 * letters and A–Z. OnConvertCode runs first: it turns m_Symbol into a sequence of code values,
 * each an index into CODEMAP.Datas, and stores it in gh. The code always adds a start value, a
 * checksum and a stop value. CalculateAutoModuleSize and OnCalculateSize then read the length of
 * gh to pick a module size and the extent. OnRender walks gh, turning each code into up to three
 * bars whose vertical span comes from the CODEMAP entry.
 */
namespace C1.BarCode
{
    internal class InnerYubin : InnerBarCodeBase
    {
        /// <summary>
        /// A CHARMAP entry whose Val2 equals ND yields one code; any other Val2 adds a second code.
        /// </summary>
        private const byte ND = 0xFF;
        /// <summary>
        /// Written into every data position that the input leaves empty, so the data section always
        /// has 20 codes.
        /// </summary>
        private const byte CODE_CC4 = 0x0E;

        /// <summary>
        /// One entry per code value, holding three bar shapes: OnRender draws a bar for shapes 1 to
        /// 4 and draws nothing for 0.
        /// </summary>
        private struct CODEMAP
        {
            public byte[] Maps;

            public CODEMAP(byte b1, byte b2, byte b3)
            {
                Maps = new byte[3];
                Maps[0] = b1;
                Maps[1] = b2;
                Maps[2] = b3;
            }

            /// <summary>
            /// Indices run 0 to 20; OnConvertCode writes 19 as the first code and 20 as the last.
            /// These are the only entries with a 0 shape, so they draw two bars instead of three.
            /// </summary>
            public static CODEMAP[] Datas =
            {
                new CODEMAP(1,4,4), new CODEMAP(1,1,4), new CODEMAP(1,3,2), new CODEMAP(3,1,2), new CODEMAP(1,2,3),
                new CODEMAP(1,4,1), new CODEMAP(3,2,1), new CODEMAP(2,1,3), new CODEMAP(2,3,1), new CODEMAP(4,1,1),
                new CODEMAP(4,1,4), new CODEMAP(3,2,4), new CODEMAP(3,4,2), new CODEMAP(2,3,4), new CODEMAP(4,3,2),
                new CODEMAP(2,4,3), new CODEMAP(4,2,3), new CODEMAP(4,4,1), new CODEMAP(1,1,1), new CODEMAP(0,1,3),
                new CODEMAP(3,1,0)
            };
        }

        private struct CHARMAP
        {
            public char Char;
            public byte Val1;
            public byte Val2;

            public CHARMAP(char ch, byte val1, byte val2)
            {
                Char = ch;
                Val1 = val1;
                Val2 = val2;
            }

            /// <summary>
            /// Digits, '-' and the accented letters map to one code each. A–Z map to two codes: a
            /// first code of 11, 12 or 13 and a digit value 0–9. The '\0' entry ends the lookup
            /// scan.
            /// </summary>
            public static CHARMAP[] Datas =
            {
                new CHARMAP('0',0,ND), new CHARMAP('1',1,ND), new CHARMAP('2',2,ND), new CHARMAP('3',3,ND),
                new CHARMAP('4',4,ND), new CHARMAP('5',5,ND), new CHARMAP('6',6,ND), new CHARMAP('7',7,ND),
                new CHARMAP('8',8,ND), new CHARMAP('9',9,ND), new CHARMAP('-',10,ND),
                new CHARMAP('Á',11,ND), new CHARMAP('Â',12,ND), new CHARMAP('Ã',13,ND), new CHARMAP('Ä',14,ND),
                new CHARMAP('Å',15,ND), new CHARMAP('Æ',16,ND), new CHARMAP('Ç',17,ND), new CHARMAP('È',18,ND),
                new CHARMAP('A',11,0), new CHARMAP('B',11,1), new CHARMAP('C',11,2), new CHARMAP('D',11,3),
                new CHARMAP('E',11,4), new CHARMAP('F',11,5), new CHARMAP('G',11,6), new CHARMAP('H',11,7),
                new CHARMAP('I',11,8), new CHARMAP('J',11,9), new CHARMAP('K',12,0), new CHARMAP('L',12,1),
                new CHARMAP('M',12,2), new CHARMAP('N',12,3), new CHARMAP('O',12,4), new CHARMAP('P',12,5),
                new CHARMAP('Q',12,6), new CHARMAP('R',12,7), new CHARMAP('S',12,8), new CHARMAP('T',12,9),
                new CHARMAP('U',13,0), new CHARMAP('V',13,1), new CHARMAP('W',13,2), new CHARMAP('X',13,3),
                new CHARMAP('Y',13,4), new CHARMAP('Z',13,5), new CHARMAP('\0',0,0),
            };
        }

        protected override void OnConvertCode()
        {
            base.OnConvertCode();

            // The limit counts characters, not codes, so letters that expand to two codes can
            // still overflow the data section; the extra codes are dropped below.
            if (m_Symbol.Length > 20)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);

            // With the break below, at most 23 slots are filled (start plus 22 codes), which fits
            // in 24.
            byte[] tmp = new byte[24];

            // build data
            int dataLen = 0, idx;

            tmp[dataLen++] = 19;
            for (int i = 0; i < m_Symbol.Length; i++)
            {
                // A linear scan that stops at the matching entry or at the '\0' sentinel; an input
                // '\0' also ends at the sentinel and is rejected.
                for (idx = 0; CHARMAP.Datas[idx].Char != 0 && CHARMAP.Datas[idx].Char != m_Symbol[i]; idx++) ;

                if (CHARMAP.Datas[idx].Char == 0)
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);

                tmp[dataLen++] = CHARMAP.Datas[idx].Val1;
                if (CHARMAP.Datas[idx].Val2 != ND)
                    tmp[dataLen++] = CHARMAP.Datas[idx].Val2;

                // The check runs after both codes are added, so a letter added at dataLen 21
                // leaves dataLen at 23; the cut to 21 below discards the excess.
                if (dataLen > 21)
                    break;
            }

            while (dataLen < 21)
            {
                tmp[dataLen] = CODE_CC4;
                dataLen++;
            }

            // Forces the data section to end at index 20, so gh always ends up with 23 entries:
            // start, 20 data or padding codes, checksum and stop.
            dataLen = 21;

            // checksum
            int iSum = 0;
            // Starts at 1 so the start code is left out of the sum.
            for (int i = 1; i < dataLen; i++)
                iSum += tmp[i];

            // Makes the sum plus checksum a multiple of 19. For example, a sum of 40 gives 40 % 19
            // = 2, so the checksum is 17, and 40 + 17 = 57 = 3 × 19. A sum that is already a
            // multiple gives 0.
            int iChecksum = iSum % 19;
            if (iChecksum != 0)
                iChecksum = 19 - iChecksum;
            tmp[dataLen++] = (byte)iChecksum;

            // stop
            tmp[dataLen++] = 20;

            // copy
            gh = new byte[dataLen];
            System.Array.Copy(tmp, gh, dataLen);
        }

        protected override void CalculateAutoModuleSize()
        {
            int nRows = gh.Length;
            // For the usual 23 codes this is 23·50 + 22·10 = 1370.
            double dblTotal = nRows * 10f * 5f + (nRows - 1) * 10f;

            dblTotal += 0 /* lev */;

            // The fixed minimum module size; the width-based size below can only raise it.
            InnerModuleSize = 47 * 10;

            // convert from real module size to pixel module size
            if (DpiX != -1)
                ConvertModuleSize();

            if (ClipSize.Width == 0)
                return;

            double b2DWid = ClipSize.Width;
            if (b2DWid < 0)
                b2DWid = 0;

            // For example, a clip width of 137000 gives 137000·10 / 1370 = 1000.
            double autoModSize = b2DWid * 10 / dblTotal;

            InnerModuleSize = (autoModSize < InnerModuleSize) ? InnerModuleSize : autoModSize;
        }

        protected override C1.Win.Interop.Size OnCalculateSize()
        {
            int nRows;
            double extHeight, extWidth;

            // horizontal size
            nRows = gh.Length;

            // This simplifies to (6n − 5) modules; for 23 codes that is 133 modules.
            extWidth = nRows * 3 * InnerModuleSize + (nRows * 3 - 1) * InnerModuleSize - 4 * InnerModuleSize; // skip module size

            m_DataWidth = extWidth;

            // vertical size
            if (DpiX != -1)
                extHeight = InnerModuleSize * DpiY * 6 / DpiX;
            else
                extHeight = InnerModuleSize * 6;

            // Both extents are truncated toward zero, not rounded.
            extWidth = (int)(m_DataWidth);
            extHeight = (int)(extHeight);

            return new C1.Win.Interop.Size(extWidth, extHeight);
        }

        protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
        {
            // Bar tops and bottoms are placed on a grid of three equal bands.
            double bandHeight = m_RealSize.Height / 3.0;
            int numBars = gh.Length;
            double barX = 0;
            for (int i = 0; i < numBars; i++)
            {
                byte[] maps = CODEMAP.Datas[gh[i]].Maps;
                for (int j = 0; j < 3; j++)
                {
                    // A 0 shape matches no case, so it neither draws nor advances barX.
                    switch (maps[j])
                    {
                        // Black High
                        case 1:
                            DrawBar(dc, fillColor, barX, 0, barX + CalcBarRatio(InnerModuleSize), bandHeight * 3);
                            // Every drawn bar advances the pen by two modules, whatever width
                            // CalcBarRatio returns.
                            barX += InnerModuleSize * 2;
                            break;

                        // Black Just
                        case 2:
                            DrawBar(dc, fillColor, barX, 0, barX + CalcBarRatio(InnerModuleSize), bandHeight * 2);
                            barX += InnerModuleSize * 2;
                            break;

                        // White High
                        case 3:
                            DrawBar(dc, fillColor, barX, bandHeight, barX + CalcBarRatio(InnerModuleSize), bandHeight * 3);
                            barX += InnerModuleSize * 2;
                            break;

                        // White Just
                        case 4:
                            DrawBar(dc, fillColor, barX, bandHeight, barX + CalcBarRatio(InnerModuleSize), bandHeight * 2);
                            barX += InnerModuleSize * 2;
                            break;
                    }
                }
            }
        }
    }
}
