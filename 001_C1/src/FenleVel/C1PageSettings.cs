using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;

using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.Util.Win;

using C1.FenleVel;
using System.ComponentModel;
using System.Xml.Serialization;


namespace C1.FenleVel
{
    /// <summary>
    /// Specifies settings that apply to a single page.
    /// </summary>
    [C1ClassSerialization(true, true)]
    [TypeConverter(typeof(PageSettingsTypeConverter))]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public class C1PageSettings : IC1NativeSerializable
    {
        #region paper sizes table

        /// <summary>
        /// The field defaults give a Letter portrait page with 1-inch margins, consistent with the
        /// default paper kind.
        /// </summary>
        internal static readonly Unit c_DefWidth = new Unit(8.5, UnitTypeEnum.Inch);
        internal static readonly Unit c_DefHeight = new Unit(11.0, UnitTypeEnum.Inch);
        internal static readonly Unit c_DefMargin = new Unit(1.0, UnitTypeEnum.Inch);

        /// <summary>
        /// A table row. Width and height are in portrait orientation, in the unit of the standard
        /// that defines the paper.
        /// </summary>
        internal class Paper
        {
            public PaperKind Kind;
            public Unit Width;
            public Unit Height;
            public string Description;

            public Paper(PaperKind kind, Unit width, Unit height, string description)
            {
                this.Kind = kind;
                this.Width = width;
                this.Height = height;
                this.Description = description;
            }

            public override string ToString()
            {
                return String.Format("{0}: {1} x {2}", this.Kind, this.Width, this.Height);
            }
        }

        /// <summary>
        /// These are portrait sizes, looked up by kind and by measured size. A lookup by size
        /// returns the first match, so the order matters. Custom is the only entry with empty
        /// sizes.
        /// </summary>
        internal static Paper[] PaperSizes = new Paper[] {
            new Paper(PaperKind.A2, new Unit(420.0, UnitTypeEnum.Mm), new Unit(594.0, UnitTypeEnum.Mm), "A2 paper (420 mm by 594 mm)."),
            new Paper(PaperKind.A3, new Unit(297.0, UnitTypeEnum.Mm), new Unit(420.0, UnitTypeEnum.Mm), "A3 paper (297 mm by 420 mm)."),
            new Paper(PaperKind.A3Extra, new Unit(322.0, UnitTypeEnum.Mm), new Unit(445.0, UnitTypeEnum.Mm), "A3 extra paper (322 mm by 445 mm)."),
            new Paper(PaperKind.A3ExtraTransverse, new Unit(322.0, UnitTypeEnum.Mm), new Unit(445.0, UnitTypeEnum.Mm), "A3 extra transverse paper (322 mm by 445 mm)."),
            new Paper(PaperKind.A3Rotated, new Unit(420.0, UnitTypeEnum.Mm), new Unit(297.0, UnitTypeEnum.Mm), "A3 rotated paper (420 mm by 297 mm)."),
            new Paper(PaperKind.A3Transverse, new Unit(297.0, UnitTypeEnum.Mm), new Unit(420.0, UnitTypeEnum.Mm), "A3 transverse paper (297 mm by 420 mm)."),
            new Paper(PaperKind.A4, new Unit(210.0, UnitTypeEnum.Mm), new Unit(297.0, UnitTypeEnum.Mm), "A4 paper (210 mm by 297 mm)."),
            new Paper(PaperKind.A4Extra, new Unit(236.0, UnitTypeEnum.Mm), new Unit(322.0, UnitTypeEnum.Mm), "A4 extra paper (236 mm by 322 mm). This value is specific to the PostScript driver and is used only by Linotronic printers to help save paper."),
            new Paper(PaperKind.A4Plus, new Unit(210.0, UnitTypeEnum.Mm), new Unit(330.0, UnitTypeEnum.Mm), "A4 plus paper (210 mm by 330 mm)."),
            new Paper(PaperKind.A4Rotated, new Unit(297.0, UnitTypeEnum.Mm), new Unit(210.0, UnitTypeEnum.Mm), "A4 rotated paper (297 mm by 210 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.A4Small, new Unit(210.0, UnitTypeEnum.Mm), new Unit(297.0, UnitTypeEnum.Mm), "A4 small paper (210 mm by 297 mm)."),
            new Paper(PaperKind.A4Transverse, new Unit(210.0, UnitTypeEnum.Mm), new Unit(297.0, UnitTypeEnum.Mm), "A4 transverse paper (210 mm by 297 mm)."),
            new Paper(PaperKind.A5, new Unit(148.0, UnitTypeEnum.Mm), new Unit(210.0, UnitTypeEnum.Mm), "A5 paper (148 mm by 210 mm)."),
            new Paper(PaperKind.A5Extra, new Unit(174.0, UnitTypeEnum.Mm), new Unit(235.0, UnitTypeEnum.Mm), "A5 extra paper (174 mm by 235 mm)."),
            new Paper(PaperKind.A5Rotated, new Unit(210.0, UnitTypeEnum.Mm), new Unit(148.0, UnitTypeEnum.Mm), "A5 rotated paper (210 mm by 148 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.A5Transverse, new Unit(148.0, UnitTypeEnum.Mm), new Unit(210.0, UnitTypeEnum.Mm), "A5 transverse paper (148 mm by 210 mm)."),
            new Paper(PaperKind.A6, new Unit(105.0, UnitTypeEnum.Mm), new Unit(148.0, UnitTypeEnum.Mm), "A6 paper (105 mm by 148 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.A6Rotated, new Unit(148.0, UnitTypeEnum.Mm), new Unit(105.0, UnitTypeEnum.Mm), "A6 rotated paper (148 mm by 105 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.APlus, new Unit(227.0, UnitTypeEnum.Mm), new Unit(356.0, UnitTypeEnum.Mm), "SuperA/SuperA/A4 paper (227 mm by 356 mm)."),
            new Paper(PaperKind.B4, new Unit(250.0, UnitTypeEnum.Mm), new Unit(353.0, UnitTypeEnum.Mm), "B4 paper (250 mm by 353 mm)."),
            new Paper(PaperKind.B4Envelope, new Unit(250.0, UnitTypeEnum.Mm), new Unit(353.0, UnitTypeEnum.Mm), "B4 envelope (250 mm by 353 mm)."),
            new Paper(PaperKind.B4JisRotated, new Unit(364.0, UnitTypeEnum.Mm), new Unit(257.0, UnitTypeEnum.Mm), "JIS B4 rotated paper (364 mm by 257 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.B5, new Unit(176.0, UnitTypeEnum.Mm), new Unit(250.0, UnitTypeEnum.Mm), "B5 paper (176 mm by 250 mm)."),
            new Paper(PaperKind.B5Envelope, new Unit(176.0, UnitTypeEnum.Mm), new Unit(250.0, UnitTypeEnum.Mm), "B5 envelope (176 mm by 250 mm)."),
            new Paper(PaperKind.B5Extra, new Unit(201.0, UnitTypeEnum.Mm), new Unit(276.0, UnitTypeEnum.Mm), "ISO B5 extra paper (201 mm by 276 mm)."),
            new Paper(PaperKind.B5JisRotated, new Unit(257.0, UnitTypeEnum.Mm), new Unit(182.0, UnitTypeEnum.Mm), "JIS B5 rotated paper (257 mm by 182 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.B5Transverse, new Unit(182.0, UnitTypeEnum.Mm), new Unit(257.0, UnitTypeEnum.Mm), "JIS B5 transverse paper (182 mm by 257 mm)."),
            new Paper(PaperKind.B6Envelope, new Unit(176.0, UnitTypeEnum.Mm), new Unit(125.0, UnitTypeEnum.Mm), "B6 envelope (176 mm by 125 mm)."),
            new Paper(PaperKind.B6Jis, new Unit(128.0, UnitTypeEnum.Mm), new Unit(182.0, UnitTypeEnum.Mm), "JIS B6 paper (128 mm by 182 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.B6JisRotated, new Unit(182.0, UnitTypeEnum.Mm), new Unit(128.0, UnitTypeEnum.Mm), "JIS B6 rotated paper (182 mm by 128 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.BPlus, new Unit(305.0, UnitTypeEnum.Mm), new Unit(487.0, UnitTypeEnum.Mm), "SuperB/SuperB/A3 paper (305 mm by 487 mm)."),
            new Paper(PaperKind.C3Envelope, new Unit(324.0, UnitTypeEnum.Mm), new Unit(458.0, UnitTypeEnum.Mm), "C3 envelope (324 mm by 458 mm)."),
            new Paper(PaperKind.C4Envelope, new Unit(229.0, UnitTypeEnum.Mm), new Unit(324.0, UnitTypeEnum.Mm), "C4 envelope (229 mm by 324 mm)."),
            new Paper(PaperKind.C5Envelope, new Unit(162.0, UnitTypeEnum.Mm), new Unit(229.0, UnitTypeEnum.Mm), "C5 envelope (162 mm by 229 mm)."),
            new Paper(PaperKind.C65Envelope, new Unit(114.0, UnitTypeEnum.Mm), new Unit(229.0, UnitTypeEnum.Mm), "C65 envelope (114 mm by 229 mm)."),
            new Paper(PaperKind.C6Envelope, new Unit(114.0, UnitTypeEnum.Mm), new Unit(162.0, UnitTypeEnum.Mm), "C6 envelope (114 mm by 162 mm)."),
            new Paper(PaperKind.CSheet, new Unit(17.0, UnitTypeEnum.Inch), new Unit(22.0, UnitTypeEnum.Inch), "C paper (17 in. by 22 in.)."),
            new Paper(PaperKind.Custom, Unit.Empty, Unit.Empty, "The paper size is defined by the user."),
            new Paper(PaperKind.DLEnvelope, new Unit(110.0, UnitTypeEnum.Mm), new Unit(220.0, UnitTypeEnum.Mm), "DL envelope (110 mm by 220 mm)."),
            new Paper(PaperKind.DSheet, new Unit(22.0, UnitTypeEnum.Inch), new Unit(34.0, UnitTypeEnum.Inch), "D paper (22 in. by 34 in.)."),
            new Paper(PaperKind.ESheet, new Unit(34.0, UnitTypeEnum.Inch), new Unit(44.0, UnitTypeEnum.Inch), "E paper (34 in. by 44 in.)."),
            new Paper(PaperKind.Executive, new Unit(7.25, UnitTypeEnum.Inch), new Unit(10.5, UnitTypeEnum.Inch), "Executive paper (7.25 in. by 10.5 in.)."),
            new Paper(PaperKind.Folio, new Unit(8.5, UnitTypeEnum.Inch), new Unit(13.0, UnitTypeEnum.Inch), "Folio paper (8.5 in. by 13 in.)."),
            new Paper(PaperKind.GermanLegalFanfold, new Unit(8.5, UnitTypeEnum.Inch), new Unit(13.0, UnitTypeEnum.Inch), "German legal fanfold (8.5 in. by 13 in.)."),
            new Paper(PaperKind.GermanStandardFanfold, new Unit(8.5, UnitTypeEnum.Inch), new Unit(12.0, UnitTypeEnum.Inch), "German standard fanfold (8.5 in. by 12 in.)."),
            new Paper(PaperKind.InviteEnvelope, new Unit(220.0, UnitTypeEnum.Mm), new Unit(220.0, UnitTypeEnum.Mm), "Invite envelope (220 mm by 220 mm)."),
            new Paper(PaperKind.IsoB4, new Unit(250.0, UnitTypeEnum.Mm), new Unit(353.0, UnitTypeEnum.Mm), "ISO B4 (250 mm by 353 mm)."),
            new Paper(PaperKind.ItalyEnvelope, new Unit(110.0, UnitTypeEnum.Mm), new Unit(230.0, UnitTypeEnum.Mm), "Italy envelope (110 mm by 230 mm)."),
            new Paper(PaperKind.JapaneseDoublePostcard, new Unit(200.0, UnitTypeEnum.Mm), new Unit(148.0, UnitTypeEnum.Mm), "Japanese double postcard (200 mm by 148 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseDoublePostcardRotated, new Unit(148.0, UnitTypeEnum.Mm), new Unit(200.0, UnitTypeEnum.Mm), "Japanese rotated double postcard (148 mm by 200 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeChouNumber3, new Unit(120.0, UnitTypeEnum.Mm), new Unit(235.0, UnitTypeEnum.Mm), "Japanese Chou #3 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeChouNumber3Rotated, new Unit(235.0, UnitTypeEnum.Mm), new Unit(120.0, UnitTypeEnum.Mm), "Japanese rotated Chou #3 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeChouNumber4, new Unit(90.0, UnitTypeEnum.Mm), new Unit(205.0, UnitTypeEnum.Mm), "Japanese Chou #4 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeChouNumber4Rotated, new Unit(205.0, UnitTypeEnum.Mm), new Unit(90.0, UnitTypeEnum.Mm), "Japanese rotated Chou #4 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeKakuNumber2, new Unit(240.0, UnitTypeEnum.Mm), new Unit(332.0, UnitTypeEnum.Mm), "Japanese Kaku #2 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeKakuNumber2Rotated, new Unit(332.0, UnitTypeEnum.Mm), new Unit(240.0, UnitTypeEnum.Mm), "Japanese rotated Kaku #2 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeKakuNumber3, new Unit(216.0, UnitTypeEnum.Mm), new Unit(270.0, UnitTypeEnum.Mm), "Japanese Kaku #3 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeKakuNumber3Rotated, new Unit(270.0, UnitTypeEnum.Mm), new Unit(216.0, UnitTypeEnum.Mm), "Japanese rotated Kaku #3 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeYouNumber4, new Unit(105.0, UnitTypeEnum.Mm), new Unit(235.0, UnitTypeEnum.Mm), "Japanese You #4 envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapaneseEnvelopeYouNumber4Rotated, new Unit(235.0, UnitTypeEnum.Mm), new Unit(105.0, UnitTypeEnum.Mm), "Japanese You #4 rotated envelope. Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.JapanesePostcard, new Unit(100.0, UnitTypeEnum.Mm), new Unit(148.0, UnitTypeEnum.Mm), "Japanese postcard (100 mm by 148 mm)."),
            new Paper(PaperKind.JapanesePostcardRotated, new Unit(148 , UnitTypeEnum.Mm), new Unit(100.0, UnitTypeEnum.Mm), "Japanese rotated postcard (148 mm by 100 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Ledger, new Unit(17.0, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Ledger paper (17 in. by 11 in.)."),
            new Paper(PaperKind.Legal, new Unit(8.5, UnitTypeEnum.Inch), new Unit(14.0, UnitTypeEnum.Inch), "Legal paper (8.5 in. by 14 in.)."),
            new Paper(PaperKind.LegalExtra, new Unit(9.275, UnitTypeEnum.Inch), new Unit(15.0, UnitTypeEnum.Inch), "Legal extra paper (9.275 in. by 15 in.). This value is specific to the PostScript driver and is used only by Linotronic printers in order to conserve paper."),
            new Paper(PaperKind.Letter, new Unit(8.5, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Letter paper (8.5 in. by 11 in.)."),
            new Paper(PaperKind.LetterExtra, new Unit(9.275, UnitTypeEnum.Inch), new Unit(12.0, UnitTypeEnum.Inch), "Letter extra paper (9.275 in. by 12 in.). This value is specific to the PostScript driver and is used only by Linotronic printers in order to conserve paper."),
            new Paper(PaperKind.LetterExtraTransverse, new Unit(9.275, UnitTypeEnum.Inch), new Unit(12.0, UnitTypeEnum.Inch), "Letter extra transverse paper (9.275 in. by 12 in.)."),
            new Paper(PaperKind.LetterPlus, new Unit(8.5, UnitTypeEnum.Inch), new Unit(12.69, UnitTypeEnum.Inch), "Letter plus paper (8.5 in. by 12.69 in.)."),
            new Paper(PaperKind.LetterRotated, new Unit(11.0, UnitTypeEnum.Inch), new Unit(8.5, UnitTypeEnum.Inch), "Letter rotated paper (11 in. by 8.5 in.)."),
            new Paper(PaperKind.LetterSmall, new Unit(8.5, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Letter small paper (8.5 in. by 11 in.)."),
            new Paper(PaperKind.LetterTransverse, new Unit(8.275, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Letter transverse paper (8.275 in. by 11 in.)."),
            new Paper(PaperKind.MonarchEnvelope, new Unit(3.875, UnitTypeEnum.Inch), new Unit(7.5, UnitTypeEnum.Inch), "Monarch envelope (3.875 in. by 7.5 in.)."),
            new Paper(PaperKind.Note, new Unit(8.5, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Note paper (8.5 in. by 11 in.)."),
            new Paper(PaperKind.Number10Envelope, new Unit(4.125, UnitTypeEnum.Inch), new Unit(9.5, UnitTypeEnum.Inch), "#10 envelope (4.125 in. by 9.5 in.)."),
            new Paper(PaperKind.Number11Envelope, new Unit(4.5, UnitTypeEnum.Inch), new Unit(10.375, UnitTypeEnum.Inch), "#11 envelope (4.5 in. by 10.375 in.)."),
            new Paper(PaperKind.Number12Envelope, new Unit(4.75, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "#12 envelope (4.75 in. by 11 in.)."),
            new Paper(PaperKind.Number14Envelope, new Unit(5.0, UnitTypeEnum.Inch), new Unit(11.5, UnitTypeEnum.Inch), "#14 envelope (5 in. by 11.5 in.)."),
            new Paper(PaperKind.Number9Envelope, new Unit(3.875, UnitTypeEnum.Inch), new Unit(8.875, UnitTypeEnum.Inch), "#9 envelope (3.875 in. by 8.875 in.)."),
            new Paper(PaperKind.PersonalEnvelope, new Unit(3.625, UnitTypeEnum.Inch), new Unit(6.5, UnitTypeEnum.Inch), "6 3/4 envelope (3.625 in. by 6.5 in.)."),
            new Paper(PaperKind.Prc16K, new Unit(146.0, UnitTypeEnum.Mm), new Unit(215.0, UnitTypeEnum.Mm), "People's Republic of China 16K paper (146 mm by 215 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Prc16KRotated, new Unit(146.0, UnitTypeEnum.Mm), new Unit(215.0, UnitTypeEnum.Mm), "People's Republic of China 16K rotated paper (146 mm by 215 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Prc32K, new Unit(97.0, UnitTypeEnum.Mm), new Unit(151.0, UnitTypeEnum.Mm), "People's Republic of China 32K paper (97 mm by 151 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Prc32KBig, new Unit(97.0, UnitTypeEnum.Mm), new Unit(151.0, UnitTypeEnum.Mm), "People's Republic of China 32K big paper (97 mm by 151 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Prc32KBigRotated, new Unit(97.0, UnitTypeEnum.Mm), new Unit(151.0, UnitTypeEnum.Mm), "People's Republic of China 32K big rotated paper (97 mm by 151 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Prc32KRotated, new Unit(97.0, UnitTypeEnum.Mm), new Unit(151.0, UnitTypeEnum.Mm), "People's Republic of China 32K rotated paper (97 mm by 151 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber1, new Unit(102.0, UnitTypeEnum.Mm), new Unit(165.0, UnitTypeEnum.Mm), "People's Republic of China #1 envelope (102 mm by 165 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber10, new Unit(324.0, UnitTypeEnum.Mm), new Unit(458.0, UnitTypeEnum.Mm), "People's Republic of China #10 envelope (324 mm by 458 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber10Rotated, new Unit(458.0, UnitTypeEnum.Mm), new Unit(324.0, UnitTypeEnum.Mm), "People's Republic of China #10 rotated envelope (458 mm by 324 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber1Rotated, new Unit(165.0, UnitTypeEnum.Mm), new Unit(102.0, UnitTypeEnum.Mm), "People's Republic of China #1 rotated envelope (165 mm by 102 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber2, new Unit(102.0, UnitTypeEnum.Mm), new Unit(176.0, UnitTypeEnum.Mm), "People's Republic of China #2 envelope (102 mm by 176 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber2Rotated, new Unit(176.0, UnitTypeEnum.Mm), new Unit(102.0, UnitTypeEnum.Mm), "People's Republic of China #2 rotated envelope (176 mm by 102 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber3, new Unit(125.0, UnitTypeEnum.Mm), new Unit(176.0, UnitTypeEnum.Mm), "People's Republic of China #3 envelope (125 mm by 176 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber3Rotated, new Unit(176.0, UnitTypeEnum.Mm), new Unit(125.0, UnitTypeEnum.Mm), "People's Republic of China #3 rotated envelope (176 mm by 125 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber4, new Unit(110.0, UnitTypeEnum.Mm), new Unit(208.0, UnitTypeEnum.Mm), "People's Republic of China #4 envelope (110 mm by 208 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber4Rotated, new Unit(208.0, UnitTypeEnum.Mm), new Unit(110.0, UnitTypeEnum.Mm), "People's Republic of China #4 rotated envelope (208 mm by 110 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber5, new Unit(110.0, UnitTypeEnum.Mm), new Unit(220.0, UnitTypeEnum.Mm), "People's Republic of China #5 envelope (110 mm by 220 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber5Rotated, new Unit(220.0, UnitTypeEnum.Mm), new Unit(110.0, UnitTypeEnum.Mm), "People's Republic of China Envelope #5 rotated envelope (220 mm by 110 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber6, new Unit(120.0, UnitTypeEnum.Mm), new Unit(230.0, UnitTypeEnum.Mm), "People's Republic of China #6 envelope (120 mm by 230 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber6Rotated, new Unit(230.0, UnitTypeEnum.Mm), new Unit(120.0, UnitTypeEnum.Mm), "People's Republic of China #6 rotated envelope (230 mm by 120 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber7, new Unit(160.0, UnitTypeEnum.Mm), new Unit(230.0, UnitTypeEnum.Mm), "People's Republic of China #7 envelope (160 mm by 230 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber7Rotated, new Unit(230.0, UnitTypeEnum.Mm), new Unit(160.0, UnitTypeEnum.Mm), "People's Republic of China #7 rotated envelope (230 mm by 160 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber8, new Unit(120.0, UnitTypeEnum.Mm), new Unit(309.0, UnitTypeEnum.Mm), "People's Republic of China #8 envelope (120 mm by 309 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber8Rotated, new Unit(309.0, UnitTypeEnum.Mm), new Unit(120.0, UnitTypeEnum.Mm), "People's Republic of China #8 rotated envelope (309 mm by 120 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber9, new Unit(229.0, UnitTypeEnum.Mm), new Unit(324.0, UnitTypeEnum.Mm), "People's Republic of China #9 envelope (229 mm by 324 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.PrcEnvelopeNumber9Rotated, new Unit(324.0, UnitTypeEnum.Mm), new Unit(229.0, UnitTypeEnum.Mm), "People's Republic of China #9 rotated envelope (324 mm by 229 mm). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Quarto, new Unit(215.0, UnitTypeEnum.Mm), new Unit(275.0, UnitTypeEnum.Mm), "Quarto paper (215 mm by 275 mm)."),
            new Paper(PaperKind.Standard10x11, new Unit(10.0, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Standard paper (10 in. by 11 in.)."),
            new Paper(PaperKind.Standard10x14, new Unit(10.0, UnitTypeEnum.Inch), new Unit(14.0, UnitTypeEnum.Inch), "Standard paper (10 in. by 14 in.)."),
            new Paper(PaperKind.Standard11x17, new Unit(11.0, UnitTypeEnum.Inch), new Unit(17.0, UnitTypeEnum.Inch), "Standard paper (11 in. by 17 in.)."),
            new Paper(PaperKind.Standard12x11, new Unit(12.0, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Standard paper (12 in. by 11 in.). Requires Windows 98, Windows NT 4.0, or later."),
            new Paper(PaperKind.Standard15x11, new Unit(15.0, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Standard paper (15 in. by 11 in.)."),
            new Paper(PaperKind.Standard9x11, new Unit(9.0, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "Standard paper (9 in. by 11 in.)."),
            new Paper(PaperKind.Statement, new Unit(5.5, UnitTypeEnum.Inch), new Unit(8.5, UnitTypeEnum.Inch), "Statement paper (5.5 in. by 8.5 in.)."),
            new Paper(PaperKind.Tabloid, new Unit(11.0, UnitTypeEnum.Inch), new Unit(17.0, UnitTypeEnum.Inch), "Tabloid paper (11 in. by 17 in.)."),
            new Paper(PaperKind.TabloidExtra, new Unit(11.69, UnitTypeEnum.Inch), new Unit(18.0, UnitTypeEnum.Inch), "Tabloid extra paper (11.69 in. by 18 in.). This value is specific to the PostScript driver and is used only by Linotronic printers in order to conserve paper."),
            new Paper(PaperKind.USStandardFanfold, new Unit(14.875, UnitTypeEnum.Inch), new Unit(11.0, UnitTypeEnum.Inch), "US standard fanfold (14.875 in. by 11 in.)."),
        };

        #endregion paper sizes table

        /// <summary>
        /// This holds the locale paper code or country name, filled once on first use by
        /// GetCurrentLocaleDefaultPaperSize.
        /// </summary>
        private static string s_CurrentLocaleDefaultPaperSizeDescr;

        internal const bool c_DefColor = true;
        internal const bool c_DefUsePrinterPaperSize = false;
        internal const bool c_DefLandscape = false;

        internal const PaperKind c_DefPaperKind = PaperKind.Letter;
        internal const PaperSourceKind c_DefPaperSourceKind = PaperSourceKind.Upper;
        /// <summary>
        /// The resolution defaults to Custom with 0 x 0 DPI. ToPageSettings passes that through
        /// unchanged when converting.
        /// </summary>
        internal const PrinterResolutionKind c_DefPrinterResolutionKind = PrinterResolutionKind.Custom;
        internal const int c_DefPrinterResolutionX = 0;
        internal const int c_DefPrinterResolutionY = 0;

        /// <summary>
        /// Represents the settings for an actual page.
        /// </summary>
        private PageLayout _pageLayout;

        [XmlAttribute("Color")]
        private bool _color = c_DefColor;

        [XmlAttribute("UsePrinterPaperSize")]
        private bool _usePrinterPaperSize;

        [XmlAttribute("PaperKind")]
        private PaperKind _paperKind = c_DefPaperKind;
        [XmlAttribute("Landscape")]
        private bool _landscape;

        [XmlAttribute("Width")]
        private Unit _width = c_DefWidth;
        [XmlAttribute("Height")]
        private Unit _height = c_DefHeight;

        [XmlAttribute("LeftMargin")]
        private Unit _leftMargin = c_DefMargin;
        [XmlAttribute("TopMargin")]
        private Unit _topMargin = c_DefMargin;
        [XmlAttribute("RightMargin")]
        private Unit _rightMargin = c_DefMargin;
        [XmlAttribute("BottomMargin")]
        private Unit _bottomMargin = c_DefMargin;

        [XmlAttribute("PaperSourceKind")]
        private PaperSourceKind _paperSourceKind = c_DefPaperSourceKind;
        [XmlAttribute("PaperSourceName")]
        private string _paperSourceName;
        [XmlAttribute("PaperSourceRawKind")]
        private int _paperSourceRawKind;

        [XmlAttribute("PrinterResolutionKind")]
        private PrinterResolutionKind _printerResolutionKind = c_DefPrinterResolutionKind;
        [XmlAttribute("PrinterResolutionX")]
        private int _printerResolutionX;
        [XmlAttribute("PrinterResolutionY")]
        private int _printerResolutionY;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class.
        /// </summary>
        public C1PageSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the settings of the specified object.
        /// </summary>
        /// <param name="source">A <see cref="C1PageSettings"/> object to assign.</param>
        public C1PageSettings(C1PageSettings source)
        {
            AssignFrom(source);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the settings of the specified object and paper orientation.
        /// </summary>
        /// <param name="source">A <see cref="C1PageSettings"/> object to assign.</param>
        /// <param name="landscape">Indicates whether to use landscape orientation.</param>
        public C1PageSettings(C1PageSettings source, bool landscape)
        {
            AssignFrom(source);
            // This goes through the setter, so choosing a different orientation from the source
            // swaps the copied dimensions and margins.
            Landscape = landscape;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the settings of the specified object.
        /// </summary>
        /// <param name="source">A <see cref="C1PageSettings"/> object to assign.</param>
        public C1PageSettings(PageSettings source)
        {
            AssignFrom(source);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size, orientation and margins.
        /// </summary>
        /// <param name="paperSize">One of the <see cref="PaperKind"/> values.</param>
        /// <param name="landscape">Indicates whether to use landscape orientation.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(PaperKind paperSize, bool landscape, string leftMargin, string topMargin, string rightMargin, string bottomMargin)
        {
            // Custom is rejected because this overload carries no width or height. Kinds not in
            // the table are rejected because the PaperKind setter would throw for them.
            if (paperSize == PaperKind.Custom || PaperByKind(paperSize) == null) throw new ArgumentException("paperSize");

            // Orientation is assigned to the field before PaperKind, so the setter lays out the
            // table size in that orientation without the swap that the Landscape setter would do.
            _landscape = landscape;
            PaperKind = paperSize;

            LeftMargin = leftMargin;
            TopMargin = topMargin;
            RightMargin = rightMargin;
            BottomMargin = bottomMargin;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size and margins.
        /// </summary>
        /// <param name="width">Width value in a <see cref="string"/> format.</param>
        /// <param name="height">Height value in a <see cref="string"/> format.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(string width, string height, string leftMargin, string topMargin, string rightMargin, string bottomMargin)
        {
            // Width and Height are strings here, and the Unit conversion is implicit. Each string
            // must parse as an absolute length, or CheckSize throws.
            Width = width;
            Height = height;
            LeftMargin = leftMargin;
            TopMargin = topMargin;
            RightMargin = rightMargin;
            BottomMargin = bottomMargin;
            // Each Width and Height setter reruns the size lookup, which may set a known kind.
            // This line then forces Custom regardless, so the custom-size overloads always produce
            // Custom.
            _paperKind = PaperKind.Custom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size, orientation and margins.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="paperSize">One of the <see cref="PaperKind"/> values.</param>
        /// <param name="landscape">Indicates whether to use landscape orientation.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, PaperKind paperSize, bool landscape, string leftMargin, string topMargin, string rightMargin, string bottomMargin)
        {
            if (paperSize == PaperKind.Custom || PaperByKind(paperSize) == null) throw new ArgumentException("paperSize");

            _usePrinterPaperSize = usePrinterPaperSize;
            _landscape = landscape;
            PaperKind = paperSize;

            LeftMargin = leftMargin;
            TopMargin = topMargin;
            RightMargin = rightMargin;
            BottomMargin = bottomMargin;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size and margins.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="width">Width value in a <see cref="string"/> format.</param>
        /// <param name="height">Height value in a <see cref="string"/> format.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, string width, string height, string leftMargin, string topMargin, string rightMargin, string bottomMargin)
        {
            _usePrinterPaperSize = usePrinterPaperSize;
            Width = width;
            Height = height;
            LeftMargin = leftMargin;
            TopMargin = topMargin;
            RightMargin = rightMargin;
            BottomMargin = bottomMargin;
            // As in the overload without a printer flag, Custom is forced after the setters have
            // run, whatever kind the sizes matched.
            _paperKind = PaperKind.Custom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size, orientation, margins and tray.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="paperSize">One of the <see cref="PaperKind"/> values.</param>
        /// <param name="landscape">Indicates whether to use landscape orientation.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        /// <param name="paperSourceKind">Specifies desired paper source kind.</param>
        /// <param name="paperSourceRawKind">Integer representing one of the PaperSourceKind values or a custom value.</param>
        /// <param name="paperSourceName">The name of the paper source.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, PaperKind paperSize, bool landscape, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName)
            : this(usePrinterPaperSize, paperSize, landscape, leftMargin, topMargin, rightMargin, bottomMargin)
        {
            // Tray fields are set after the chained constructor has fixed the paper, so they do
            // not affect the size or kind.
            _paperSourceKind = paperSourceKind;
            _paperSourceRawKind = paperSourceRawKind;
            _paperSourceName = paperSourceName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size, margins and tray.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="width">Width value in a <see cref="string"/> format.</param>
        /// <param name="height">Height value in a <see cref="string"/> format.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        /// <param name="paperSourceKind">Specifies desired paper source kind.</param>
        /// <param name="paperSourceRawKind">Integer representing one of the PaperSourceKind values or a custom value.</param>
        /// <param name="paperSourceName">The name of the paper source.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, string width, string height, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName)
            : this(usePrinterPaperSize, width, height, leftMargin, topMargin, rightMargin, bottomMargin)
        {
            _paperSourceKind = paperSourceKind;
            _paperSourceRawKind = paperSourceRawKind;
            _paperSourceName = paperSourceName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size and orientation.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="paperSize">One of the <see cref="PaperKind"/> values.</param>
        /// <param name="landscape">Indicates whether to use landscape orientation.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        /// <param name="paperSourceKind">Specifies desired paper source kind.</param>
        /// <param name="paperSourceRawKind">Integer representing one of the PaperSourceKind values or a custom value.</param>
        /// <param name="paperSourceName">The name of the paper source.</param>
        /// <param name="printerResolutionKind">Specifies desired printer resolution kind.</param>
        /// <param name="printerResolutionX">The horizontal printer resolution, in dots per inch.</param>
        /// <param name="printerResolutionY">The vertical printer resolution, in dots per inch.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, PaperKind paperSize, bool landscape, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName, PrinterResolutionKind printerResolutionKind, int printerResolutionX, int printerResolutionY)
            : this(usePrinterPaperSize, paperSize, landscape, leftMargin, topMargin, rightMargin, bottomMargin)
        {
            _paperSourceKind = paperSourceKind;
            _paperSourceRawKind = paperSourceRawKind;
            _paperSourceName = paperSourceName;

            // The resolution is stored as given. A Custom kind relies on X and Y being actual DPI
            // values when converted to PageSettings.
            _printerResolutionKind = printerResolutionKind;
            _printerResolutionX = printerResolutionX;
            _printerResolutionY = printerResolutionY;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PageSettings"/> class using the specified paper size and orientation.
        /// </summary>
        /// <param name="usePrinterPaperSize">Indicates whether to use the printer's paper size.</param>
        /// <param name="width">Width value in a <see cref="string"/> format.</param>
        /// <param name="height">Height value in a <see cref="string"/> format.</param>
        /// <param name="leftMargin">Left margin value in a <see cref="string"/> format.</param>
        /// <param name="topMargin">Top margin value in a <see cref="string"/> format.</param>
        /// <param name="rightMargin">Right margin value in a <see cref="string"/> format.</param>
        /// <param name="bottomMargin">Bottom margin value in a <see cref="string"/> format.</param>
        /// <param name="paperSourceKind">Specifies desired paper source kind.</param>
        /// <param name="paperSourceRawKind">Integer representing one of the PaperSourceKind values or a custom value.</param>
        /// <param name="paperSourceName">The name of the paper source.</param>
        /// <param name="printerResolutionKind">Specifies desired printer resolution kind.</param>
        /// <param name="printerResolutionX">The horizontal printer resolution, in dots per inch.</param>
        /// <param name="printerResolutionY">The vertical printer resolution, in dots per inch.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1PageSettings(bool usePrinterPaperSize, string width, string height, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName, PrinterResolutionKind printerResolutionKind, int printerResolutionX, int printerResolutionY)
            : this(usePrinterPaperSize, width, height, leftMargin, topMargin, rightMargin, bottomMargin)
        {
            _paperSourceKind = paperSourceKind;
            _paperSourceRawKind = paperSourceRawKind;
            _paperSourceName = paperSourceName;

            _printerResolutionKind = printerResolutionKind;
            _printerResolutionX = printerResolutionX;
            _printerResolutionY = printerResolutionY;
        }

        #endregion construction

        #region serialization

        /// <summary>
        /// The first property id is shared with subclasses, which may add their own ids after the
        /// last one used here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;
        private const int c_pidColor = 1;
        private const int c_pidUsePrinterPaperSize = 2;
        private const int c_pidPaperKind = 3;
        private const int c_pidLandscape = 4;
        private const int c_pidWidth = 5;
        private const int c_pidHeight = 6;
        private const int c_pidLeftMargin = 7;
        private const int c_pidTopMargin = 8;
        private const int c_pidRightMargin = 9;
        private const int c_pidBottomMargin = 10;
        private const int c_pidPaperSourceKind = 11;
        private const int c_pidPaperSourceName = 12;
        private const int c_pidPaperSourceRawKind = 13;
        private const int c_pidPrinterResolutionKind = 14;
        private const int c_pidPrinterResolutionX = 15;
        private const int c_pidPrinterResolutionY = 16;

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
            // The property ids are the persisted format. Changing or reusing a number breaks
            // reading existing data.
            writer.WriteBoolProp(c_pidColor, _color);
            writer.WriteBoolProp(c_pidUsePrinterPaperSize, _usePrinterPaperSize);
            writer.WriteEnumProp(c_pidPaperKind, (int)_paperKind);
            writer.WriteBoolProp(c_pidLandscape, _landscape);

            writer.WriteStructProp(c_pidWidth, _width);
            writer.WriteStructProp(c_pidHeight, _height);
            writer.WriteStructProp(c_pidLeftMargin, _leftMargin);
            writer.WriteStructProp(c_pidTopMargin, _topMargin);
            writer.WriteStructProp(c_pidRightMargin, _rightMargin);
            writer.WriteStructProp(c_pidBottomMargin, _bottomMargin);

            writer.WriteEnumProp(c_pidPaperSourceKind, (int)_paperSourceKind);
            // An empty source name is not written. On reading, the field then keeps its previous
            // value, null for a fresh instance.
            writer.WriteStringPropIfNotEmpty(c_pidPaperSourceName, _paperSourceName);
            // The raw kind is written only for Custom sources, because the named kinds are
            // identified by PaperSourceKind alone.
            if (ShouldSerializePaperSourceRawKind())
            {
                writer.WriteIntProp(c_pidPaperSourceRawKind, _paperSourceRawKind);
            }

            writer.WriteEnumProp(c_pidPrinterResolutionKind, (int)_printerResolutionKind);
            writer.WriteIntProp(c_pidPrinterResolutionX, _printerResolutionX);
            writer.WriteIntProp(c_pidPrinterResolutionY, _printerResolutionY);
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // Properties are applied in the order they are read, straight into the fields. No size
            // lookup or landscape swap is run, so the saved kind, orientation and sizes are
            // restored exactly as they were written.
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
            // Unknown ids are skipped by the switch, so data with extra properties can still be
            // read.
            switch (reader.PropId)
            {
                case c_pidColor:
                    _color = reader.ReadBool();
                    break;
                case c_pidUsePrinterPaperSize:
                    _usePrinterPaperSize = reader.ReadBool();
                    break;
                case c_pidPaperKind:
                    // The enum value is cast without a check. A kind missing from the table is
                    // stored as is, and PaperByKind returns null for it later.
                    _paperKind = (PaperKind)reader.ReadEnum();
                    break;
                case c_pidLandscape:
                    _landscape = reader.ReadBool();
                    break;

                case c_pidWidth:
                    reader.ReadStruct<Unit>(ref _width);
                    break;
                case c_pidHeight:
                    reader.ReadStruct<Unit>(ref _height);
                    break;
                case c_pidLeftMargin:
                    reader.ReadStruct<Unit>(ref _leftMargin);
                    break;
                case c_pidTopMargin:
                    reader.ReadStruct<Unit>(ref _topMargin);
                    break;
                case c_pidRightMargin:
                    reader.ReadStruct<Unit>(ref _rightMargin);
                    break;
                case c_pidBottomMargin:
                    reader.ReadStruct<Unit>(ref _bottomMargin);
                    break;

                case c_pidPaperSourceKind:
                    _paperSourceKind = (PaperSourceKind)reader.ReadEnum();
                    break;
                case c_pidPaperSourceName:
                    _paperSourceName = reader.ReadString();
                    break;
                case c_pidPaperSourceRawKind:
                    _paperSourceRawKind = reader.ReadInt();
                    break;

                case c_pidPrinterResolutionKind:
                    _printerResolutionKind = (PrinterResolutionKind)reader.ReadEnum();
                    break;
                case c_pidPrinterResolutionX:
                    _printerResolutionX = reader.ReadInt();
                    break;
                case c_pidPrinterResolutionY:
                    _printerResolutionY = reader.ReadInt();
                    break;
            }
        }

        bool ShouldSerializePaperSourceRawKind()
        {
            // Custom sources are told apart only by their raw kind, so it is persisted just for
            // them.
            return _paperSourceKind == PaperSourceKind.Custom; // custom paper source
        }

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #endregion

        #region Properties

        #region public and protected properties

        /// <summary>
        /// Gets the <see cref="TelviLor"/> of the associated <see cref="PageLayout"/> or <b>null</b>
        /// for settings applied to the whole document.
        /// </summary>
        [Browsable(false)]
        public TelviLor Document
        {
            get { return _pageLayout == null ? null : _pageLayout.Document; }
        }

        private void UpdatePaperSize()
        {
            PaperKind pkind;
            bool landscape;

            // The kind and orientation are derived from the current width and height, not from the
            // old kind. A size that matches a table entry either way round takes that entry's
            // kind.
            SelectPaperSize(Document, _width, _height, out pkind, out landscape);
            // Custom is stored directly because the PaperKind setter would return early for Custom
            // anyway and would not touch width or height.
            if (pkind == PaperKind.Custom)
            {
                _paperKind = pkind;
                _landscape = landscape;
            }
            else
            {
                // Orientation must be set before PaperKind, because the PaperKind setter reads
                // _landscape to decide whether to assign the table size crosswise.
                _landscape = landscape;
                PaperKind = pkind;
            }
        }

        internal void SetPageLayout(PageLayout pageLayout)
        {
            _pageLayout = pageLayout;
        }

        /// <summary>
        /// Indicates whether to use the printer paper size when generating
        /// the document.
        /// </summary>
        [C1Description("C1PageSettings.UsePrinterPaperSize", "Indicates whether to use the printer paper size when generating the document.")]
        public bool UsePrinterPaperSize
        {
            get { return _usePrinterPaperSize; }
            set { _usePrinterPaperSize = value; }
        }

        /// <summary>
        /// Gets a <see cref="PageLayout"/> associated with the page settings.
        /// </summary>
        [Browsable(false)]
        public PageLayout PageLayout
        {
            get { return _pageLayout; }
        }

        #endregion

        #region internal static public properties and methods

        /// <summary>
        /// Converts specified <see cref="Unit"/> value to a value measured in <see cref="UnitTypeEnum.InHs" /> units.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> instance.</param>
        /// <param name="value">A <see cref="Unit"/> value to convert.</param>
        /// <returns>The specified <see cref="Unit"/> in hundredth of an inch.</returns>
        internal static double ToInHs(TelviLor document, Unit value)
        {
            // The cast assumes the unit is an absolute length. CheckSize rejects non-absolute
            // values, along with Em, Ex and LineSpacing units, before they are stored.
            LengthAbs valAbs = (LengthAbs)value.AsUnit;
            UnitTypeEnum units = valAbs.Units;
            float dpi = 0;
            switch (units)
            {
                // A Default unit is resolved through the document's default unit, so the document
                // must not be null here. The int overload checks this first.
                case UnitTypeEnum.Default:
                    units = document.DefaultUnit;
                    dpi = document.CreationDpi;
                    break;
                case UnitTypeEnum.Pixel:
                    dpi = document.CreationDpi;
                    break;
            }

            // The DPI stays 0 for physical units such as Mm or Inch, where it plays no part in the
            // conversion. It is only set for Pixel and Default units.
            return Utils.ConvertUnits(valAbs.Value, units, UnitTypeEnum.InHs, dpi, 0);
        }

        /// <summary>
        /// Converts specified <see cref="Unit"/> value to a value measured in <see cref="UnitTypeEnum.InHs" /> units.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> instance.</param>
        /// <param name="value">A <see cref="Unit"/> value to convert.</param>
        /// <param name="propName">The property name.</param>
        /// <returns>The specified <see cref="Unit"/> in hundredth of an inch.</returns>
        internal static int ToInHs(TelviLor document, Unit value, string propName)
        {
            // This overload is used when filling the system PageSettings, which takes whole
            // hundredths of an inch.
            LengthAbs valAbs = (LengthAbs)value.AsUnit;
            if (valAbs.Units == UnitTypeEnum.Pixel || valAbs.Units == UnitTypeEnum.Default)
            {
                // A pixel or default-unit value cannot be converted without a document. The error
                // names the property, so the caller can see which margin or size was at fault.
                if (document == null) throw new Exception(String.Format(Strings.C1PageSettings.Errors.InvalidUnits, propName, value));
            }

            // The cast to int drops the fraction rather than rounding. For example, 10 mm is about
            // 39.37 hundredths of an inch and becomes 39.
            return (int)ToInHs(document, value);
        }

        internal static bool IsValidPageSettingsSize(LengthBase size)
        {
            LengthAbs sizeAbs = size as LengthAbs;
            // Only absolute lengths are accepted. Em, Ex and LineSpacing are relative to text and
            // have no fixed page size.
            return sizeAbs != null &&
                   sizeAbs.Units != UnitTypeEnum.Em &&
                   sizeAbs.Units != UnitTypeEnum.Ex &&
                   sizeAbs.Units != UnitTypeEnum.LineSpacing;
        }

        internal static void CheckSize(LengthBase size)
        {
            if (!IsValidPageSettingsSize(size))            
                throw new Exception(String.Format(Strings.C1PageSettings.Errors.InvalidSize, size));            
        }

        internal static void Swap(ref Unit v1, ref Unit v2)
        {
            Unit tmp = v1;
            v1 = v2;
            v2 = tmp;
        }

        internal static bool FindPaperSize(TelviLor document, bool landscape, Unit width, Unit height, ref PaperKind kind)
        {
            // The table holds portrait sizes, so in landscape the candidate is swapped before
            // comparing. A 297 x 210 mm page then matches A4.
            if (landscape) Swap(ref width, ref height);
            SizeF sz = new SizeF((float)ToInHs(document, width), (float)ToInHs(document, height));

            // The first match wins, and several entries share a size (A4, A4Small and A4Transverse
            // are all 210 x 297 mm). The table order therefore decides which kind a size maps to.
            // Custom has empty sizes and sits in the middle of the list.
            foreach (Paper paper in PaperSizes)
            {
                // Both sides are converted to hundredths of an inch so that millimetre and inch
                // entries compare on one scale. Utils.SamePaperSizes decides how close counts as
                // the same.
                SizeF s = new SizeF((float)ToInHs(document, paper.Width), (float)ToInHs(document, paper.Height));
                if (Utils.SamePaperSizes(sz, s))
                {
                    kind = paper.Kind;
                    return true;
                }
            }

            return false;
        }

        internal static void SelectPaperSize(TelviLor document, Unit width, Unit height, out PaperKind paperKind, out bool landscape)
        {
            // Default and Pixel units need the document's default unit or its creation DPI to be
            // converted. Without a document the size cannot be measured, so the result is Custom
            // portrait.
            if (document == null &&
                (width.Units == UnitTypeEnum.Default || width.Units == UnitTypeEnum.Pixel ||
                 height.Units == UnitTypeEnum.Default || height.Units == UnitTypeEnum.Pixel))
            {
                // size can not be determined for document (since document is null)
                landscape = false;
                paperKind = PaperKind.Custom;
                return;
            }

            // The unswapped comparison is tried first, so a square or symmetric match is reported
            // as portrait.
            paperKind = PaperKind.Custom;
            if (FindPaperSize(document, false, width, height, ref paperKind))
                landscape = false;
            else if (FindPaperSize(document, true, width, height, ref paperKind))
                landscape = true;
            else
                landscape = ToInHs(document, width, null) > ToInHs(document, height, null);
        }

        internal static C1PageSettings.Paper PaperByKind(PaperKind paperKind)
        {
            foreach (C1PageSettings.Paper paper in PaperSizes)
            {
                if (paper.Kind == paperKind) return paper;
            }
            return null;
        }

        /// <summary>
        /// Sets paper size and updates <see cref="PaperKind"/> and <see cref="Landscape"/> values.
        /// </summary>
        /// <param name="width">Width measured in any supported units.</param>
        /// <param name="height">Height measured in any supported units.</param>
        public void SetPaperSizes(Unit width, Unit height)
        {
            // Both values are checked before either is stored, so an invalid size leaves the
            // object unchanged. The kind and orientation are then derived once from the new pair.
            CheckSize(width.AsUnit);
            CheckSize(Height.AsUnit);
            _width = width;
            _height = height;
            UpdatePaperSize();
        }

        /// <summary>
        /// Compares two C1PageSettings objects for the same page layout.
        /// </summary>
        /// <param name="other">A <see cref="C1PageSettings"/> object to compare to.</param>
        /// <returns><b>true</b> if the layouts are the same.</returns>
        public bool IsSameLayout(C1PageSettings other)
        {
            if (other == null) return false;
            if (_usePrinterPaperSize != other._usePrinterPaperSize) return false;

            // Only the margins are compared when the printer's paper size is used, because size
            // and orientation then come from the printer.
            bool res =
                (_leftMargin == other._leftMargin && _topMargin == other._topMargin &&
                 _rightMargin == other._rightMargin && _bottomMargin == other._bottomMargin);

            // The size and orientation are compared only when the page defines its own paper. The
            // paper kind itself is never compared, only the resulting dimensions.
            if (res && !_usePrinterPaperSize)
            {
                res =
                    (_landscape == other._landscape) &&
                    (_width == other._width && _height == other._height);
            }

            return res;
        }

        /// <summary>
        /// Compares two C1PageSettings objects for the same page layout (color, paper source, printer resolution).
        /// </summary>
        /// <param name="other">A <see cref="C1PageSettings"/> object to compare to.</param>
        /// <returns><b>true</b> if the layouts are the same.</returns>
        public bool Compare(C1PageSettings other)
        {
            if (other == null) return false;
            if (_usePrinterPaperSize != other._usePrinterPaperSize) return false;

            // This comparison also covers color, the paper source and the resolution, on top of
            // the layout fields that IsSameLayout checks.
            bool res =
                (_color == other._color) &&
                (_leftMargin == other._leftMargin && _topMargin == other._topMargin &&
                _rightMargin == other._rightMargin && _bottomMargin == other._bottomMargin) &&
                (_paperSourceKind == other._paperSourceKind && _paperSourceRawKind == other._paperSourceRawKind && _paperSourceName == other._paperSourceName) &&
                (_printerResolutionKind == other._printerResolutionKind && _printerResolutionX == other._printerResolutionX && _printerResolutionY == other._printerResolutionY);

            if (res && !_usePrinterPaperSize)
            {
                res =
                    (_landscape == other._landscape) &&
                    (_width == other._width && _height == other._height);
            }

            return res;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A <see cref="C1PageSettings"/> object that copies this instance.</returns>
        public C1PageSettings Clone()
        {
            return new C1PageSettings(this);
        }

        /// <summary>
        /// Copies specified <see cref="C1PageSettings"/> object settings to this object.
        /// </summary>
        /// <param name="source">The <see cref="C1PageSettings"/> object to copy from.</param>
        public void AssignFrom(C1PageSettings source)
        {
            // Fields are copied directly rather than through setters. This avoids the size lookup
            // and the landscape swap, which would otherwise rearrange values that are already
            // consistent with each other.
            _usePrinterPaperSize = source._usePrinterPaperSize;
            _paperKind = source._paperKind;
            // The page layout link is not copied. The copy stays unattached until SetPageLayout is
            // called.
            _landscape = source.Landscape;
            _color = source.Color;

            _width = source.Width;
            _height = source.Height;
            _leftMargin = source.LeftMargin;
            _topMargin = source.TopMargin;
            _rightMargin = source.RightMargin;
            _bottomMargin = source.BottomMargin;

            _paperSourceKind = source.PaperSourceKind;
            _paperSourceRawKind = source._paperSourceRawKind;
            _paperSourceName = source.PaperSourceName;

            _printerResolutionKind = source.PrinterResolutionKind;
            _printerResolutionX = source._printerResolutionX;
            _printerResolutionY = source._printerResolutionY;
        }

        /// <summary>
        /// Copies specified <see cref="PageSettings"/> object settings to this object.
        /// </summary>
        /// <param name="source">The <see cref="PageSettings"/> object to copy from.</param>
        public void AssignFrom(PageSettings source)
        {
            // Settings taken from the system always describe a concrete page, so the printer-size
            // flag is cleared.
            _usePrinterPaperSize = false;

            _color = source.Color;

            PaperSource paperSource = source.PaperSource;
            PrinterResolution printerResolution = source.PrinterResolution;
            PaperSize paperSize = source.PaperSize;
            Margins margins = source.Margins;
            bool landscape = source.Landscape;

            // Source kinds from the printer that are not defined in PaperSourceKind are replaced
            // with Upper. The raw kind is still copied unchanged, so the original tray number is
            // kept.
            _paperSourceKind = Enum.IsDefined(typeof(PaperSourceKind), paperSource.Kind) ? paperSource.Kind : PaperSourceKind.Upper;
            _paperSourceName = paperSource.SourceName;
            _paperSourceRawKind = paperSource.RawKind;

            _printerResolutionKind = printerResolution.Kind;
            _printerResolutionX = printerResolution.X;
            _printerResolutionY = printerResolution.Y;

            // A size with no entry in the table is handled as Custom with an explicit width and
            // height in hundredths of an inch, as the system reports them.
            if (paperSize.Kind == PaperKind.Custom || PaperByKind(paperSize.Kind) == null)
            {
                _paperKind = PaperKind.Custom;
                
                _leftMargin = new Unit((double)margins.Left, UnitTypeEnum.InHs);
                _topMargin = new Unit((double)margins.Top, UnitTypeEnum.InHs);
                _rightMargin = new Unit((double)margins.Right, UnitTypeEnum.InHs);
                _bottomMargin = new Unit((double)margins.Bottom, UnitTypeEnum.InHs);

                // The system reports the paper in portrait. In landscape, width and height are
                // assigned crosswise to match this class's convention that the stored width is the
                // horizontal extent.
                if (landscape)
                {
                    // These go through the Height and Width setters, so each assignment reruns
                    // UpdatePaperSize. The resulting PaperKind and Landscape are then derived from
                    // the sizes. If they match a table entry, the kind stops being Custom.
                    Height = new Unit(paperSize.Width, UnitTypeEnum.InHs);
                    Width = new Unit(paperSize.Height, UnitTypeEnum.InHs);
                }
                else
                {
                    Width = new Unit(paperSize.Width, UnitTypeEnum.InHs);
                    Height = new Unit(paperSize.Height, UnitTypeEnum.InHs);
                }
            }
            else
            {
                // Orientation is stored before PaperKind so that the setter places the table size
                // the right way round.
                _landscape = landscape;
                PaperKind = paperSize.Kind;
                // Margins are converted into the unit of the chosen table paper, mm or inch, so
                // the whole page uses one unit. For example, 100 hundredths of an inch becomes
                // 25.4 mm for A4.
                UnitTypeEnum units = Width.Units;
                LeftMargin = new Unit(Utils.ConvertUnits((double)margins.Left, UnitTypeEnum.InHs, units, 0, 0), units);
                TopMargin = new Unit(Utils.ConvertUnits((double)margins.Top, UnitTypeEnum.InHs, units, 0, 0), units);
                RightMargin = new Unit(Utils.ConvertUnits((double)margins.Right, UnitTypeEnum.InHs, units, 0, 0), units);
                BottomMargin = new Unit(Utils.ConvertUnits((double)margins.Bottom, UnitTypeEnum.InHs, units, 0, 0), units);
            }
        }

        /// <summary>
        /// Converts the <see cref="C1PageSettings"/> to a <see cref="PageSettings"/> object.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> instance.</param>
        /// <param name="printerSettings">A <see cref="PrinterSettings"/> object to copy printer settings from or <b>null</b>.</param>
        public PageSettings ToPageSettings(TelviLor document, PrinterSettings printerSettings)
        {
            // When printer settings are given, the result starts from that printer's defaults, and
            // paper sources, resolutions and sizes are looked up on that printer.
            PageSettings ps = printerSettings == null ? new PageSettings() : new PageSettings(printerSettings);

            ps.Color = _color;

            PaperSource paperSource = null;
            bool landscape;
            PaperSize paperSize;

            // A custom source can only be identified by its raw kind, since several trays may all
            // report Custom. Other sources are matched by kind, and the first such tray wins.
            if (_paperSourceKind == PaperSourceKind.Custom)
            {
                foreach (PaperSource x in ps.PrinterSettings.PaperSources)
                {
                    if (x.Kind == PaperSourceKind.Custom && x.RawKind == _paperSourceRawKind)
                    {
                        paperSource = x;
                        break;
                    }
                }
            }
            else
            {
                foreach (PaperSource x in ps.PrinterSettings.PaperSources)
                {
                    if (x.Kind == _paperSourceKind)
                    {
                        paperSource = x;
                        break;
                    }
                }
            }

            // When the printer has no matching tray, a new PaperSource is sent that carries the
            // stored name and raw kind, so the request is not lost.
            if (paperSource == null)
            {
                paperSource = new PaperSource();
                paperSource.SourceName = _paperSourceName;
                paperSource.RawKind = _paperSourceRawKind;
            }

            ps.PaperSource = paperSource;

            // A custom resolution is passed through with its explicit X and Y DPI. A named kind is
            // taken from the printer's own list. If the printer lists no such kind, the resolution
            // from the new PageSettings stays unchanged.
            if (_printerResolutionKind == PrinterResolutionKind.Custom)
            {
                PrinterResolution printerResolution = new PrinterResolution();
                printerResolution.Kind = _printerResolutionKind;
                printerResolution.X = _printerResolutionX;
                printerResolution.Y = _printerResolutionY;
                ps.PrinterResolution = printerResolution;
            }
            else
            {
                foreach (PrinterResolution x in ps.PrinterSettings.PrinterResolutions)
                {
                    if (x.Kind == _printerResolutionKind)
                    {
                        ps.PrinterResolution = x;
                        break;
                    }
                }
            }

            // The system Margins are ints in hundredths of an inch. Each call names its property
            // so that an error message can point to the failing value.
            ps.Margins.Left = ToInHs(document, _leftMargin, "LeftMargin");
            ps.Margins.Top = ToInHs(document, _topMargin, "TopMargin");
            ps.Margins.Right = ToInHs(document, _rightMargin, "RightMargin");
            ps.Margins.Bottom = ToInHs(document, _bottomMargin, "BottomMargin");

            landscape = _landscape;
            // landscape is passed by reference because FindRealPaperSize may invert it when a
            // printer size matches only after transposition. _landscape itself is left unchanged.
            paperSize = FindRealPaperSize(document, ps.PrinterSettings.PaperSizes, ref landscape);
            if (paperSize != null)
            {
                ps.Landscape = landscape;
                ps.PaperSize = paperSize;
            }
            else
            {
                ps.Landscape = _landscape;
                // Width and Height here are the stored, already-oriented values in hundredths of
                // an inch. This throws if they use pixel or default units and no document is
                // given.
                ps.PaperSize = new System.Drawing.Printing.PaperSize(String.Empty, ToInHs(document, _width, "Width"), ToInHs(document, _height, "Height"));
            }

            return ps;
        }

        private PaperSize FindRealPaperSize(TelviLor document, PrinterSettings.PaperSizeCollection paperSizes, ref bool landscape)
        {
            // The printer's own entry for the same kind is preferred, so the driver gets its exact
            // size rather than a size matched by measurement.
            if (_paperKind != PaperKind.Custom)
            {
                foreach (PaperSize paperSize in paperSizes)
                {
                    if (paperSize.Kind == _paperKind)
                        return paperSize;
                }
            }

            // The match by size uses the page as stored, meaning after any landscape swap. The
            // printer's sizes are portrait, so a landscape page matches in the transposed test
            // below.
            SizeF sz = new SizeF((float)ToInHs(document, _width), (float)ToInHs(document, _height));

            foreach (PaperSize paperSize in paperSizes)
            {
                if (Utils.SamePaperSizes(sz, new SizeF((float)paperSize.Width, (float)paperSize.Height)))
                {
                    return paperSize;
                }

                // A transposed match means the printer holds this size in the other orientation.
                // For a known kind the landscape flag is flipped so that the orientation reported
                // to the printer agrees with the entry's portrait dimensions. For Custom the flag
                // is left as it is.
                if (Utils.SamePaperSizes(sz, new SizeF((float)paperSize.Height, (float)paperSize.Width)))
                {
                    if (_paperKind != PaperKind.Custom)
                        landscape = !landscape;

                    return paperSize;
                }
            }

            // A null result makes the caller build an unnamed custom PaperSize from the stored
            // width and height.
            return null;
        }

        /// <summary>
        /// Converts the <see cref="C1PageSettings"/> to a <see cref="PageSettings" /> object.
        /// </summary>
        /// <param name="document">The <see cref="TelviLor"/> instance.</param>
        public PageSettings ToPageSettings(TelviLor document)
        {
            return ToPageSettings(document, null);
        }

        /// <summary>
        /// Converts the <see cref="C1PageSettings" /> to a <see cref="PageSettings" /> object.
        /// </summary>
        public PageSettings ToPageSettings()
        {
            return ToPageSettings(_pageLayout == null ? null : _pageLayout.Document);
        }

        /// <summary>
        /// Gets a value indicating whether specified paper kind is listed in the <see cref="PaperKind"/> enumeration and can be used with this object.
        /// </summary>
        /// <param name="paperKind">Paper kind.</param>
        /// <returns><b>true</b> if the specified paper kind is supported; otherwise, <b>false</b>.</returns>
        public static bool IsPaperKindKnown(PaperKind paperKind)
        {
            return PaperByKind(paperKind) != null;
        }

        /// <summary>
        /// Gets a value indicating whether two <see cref="C1PageSettings"/> objects are equal.
        /// </summary>
        /// <param name="v1">The value to compare with <paramref name="v2"/>.</param>
        /// <param name="v2">The value to compare with <paramref name="v1"/>.</param>
        /// <returns><b>true</b> if the objects are equal; otherwise <b>false</b>.</returns>
        public static bool Compare(C1PageSettings v1, C1PageSettings v2)
        {
            // Two null references count as equal. A null and a non-null value are not equal.
            if (v1 != null)
                return v1.Compare(v2);
            else if (v2 != null)
                return false;
            else
                return true;		// both objects are null !!!
        }

        /// <summary>
        /// Gets default paper size and margins for current locale.
        /// </summary>
        /// <param name="width">Paper width.</param>
        /// <param name="height">Paper height.</param>
        /// <param name="margin">Margins measure.</param>
        /// <param name="units">Dimension units.</param>
        public static void GetCurrentLocaleDefaultPaperSize(out double width, out double height, out double margin, out UnitTypeEnum units)
        {
            // The result is cached in a static field on the first call, so later changes to the
            // system locale are not seen. The check is not synchronized, and concurrent first
            // calls may each query the locale.
            if (s_CurrentLocaleDefaultPaperSizeDescr == null)
            {
                // The first call asks only for the needed buffer length. A result of 1 or less
                // means there is no usable value (at most a terminator), so the other locale item
                // is tried.
                int size = Win32.GetLocaleInfo(Win32.LOCALE.LOCALE_SYSTEM_DEFAULT, 4106, null, 0);
                if (size <= 1)
                {
                    // try SCOUNTRY
                    size = Win32.GetLocaleInfo(Win32.LOCALE.LOCALE_SYSTEM_DEFAULT, 7, null, 0);
                    // The buffer is pre-sized to the length reported and filled by the second
                    // call. The trailing null characters are trimmed before the string is
                    // compared.
                    string buffer = new string(' ', size);
                    size = Win32.GetLocaleInfo(Win32.LOCALE.LOCALE_SYSTEM_DEFAULT, 7, buffer, size);
                    s_CurrentLocaleDefaultPaperSizeDescr = buffer.TrimEnd('\0');
                }
                else
                {
                    // LOCALE_IPAPERSIZE
                    string buffer = new string(' ', size);
                    size = Win32.GetLocaleInfo(Win32.LOCALE.LOCALE_SYSTEM_DEFAULT, 4106, buffer, size);
                    s_CurrentLocaleDefaultPaperSizeDescr = buffer.TrimEnd('\0');
                }
            }

            // Numeric codes and country names share one switch, because the cached string may come
            // from either locale query. "1" and the US and Canadian names give 8.5 x 11 inches
            // with 1-inch margins. "5" gives 8.5 x 14 inches. "8" gives 297 x 420 mm. Anything
            // else, including an empty string, gives 210 x 297 mm with 10 mm margins.
            switch (s_CurrentLocaleDefaultPaperSizeDescr)
            {
                case "1":
                case "USA":
                case "US":
                case "CAN":
                case "CA":
                    width = 8.5;
                    height = 11d;
                    margin = 1d;
                    units = UnitTypeEnum.Inch;
                    break;
                case "5":
                    width = 8.5;
                    height = 14d;
                    margin = 1d;
                    units = UnitTypeEnum.Inch;
                    break;
                case "8":
                    width = 297d;
                    height = 420d;
                    margin = 10d;
                    units = UnitTypeEnum.Mm;
                    break;
                default:
                    width = 210d;
                    height = 297d;
                    margin = 10d;
                    units = UnitTypeEnum.Mm;
                    break;
            }
        }

        /// <summary>
        /// Creates <see cref="C1PageSettings"/> object for default printer (if <see cref="TelviLor.UsePrinterForDefaultPageSettings" />
        /// is set to <b>true</b>) or for current locale default paper size.
        /// </summary>
        public static C1PageSettings CreateDefaultPageSettings()
        {
            UnitTypeEnum units;

            // There are three sources, tried in order: the named measurement printer's parameters,
            // then the system default printer, then the locale default size.
            if (TelviLor.UsePrinterForDefaultPageSettings)
            {
                string name = TelviLor.MeasurementPrinterName;
                if (name != null && name.Length > 0)
                {
                    bool color = false;
                    bool landscape = false;
                    PaperKind paperKind = PaperKind.Custom;
                    int width = 0, height = 0;
                    PrinterResolutionKind resolutionKind = PrinterResolutionKind.Custom;
                    int resolutionX = 0, resolutionY = 0;
                    PaperSourceKind sourceKind = PaperSourceKind.AutomaticFeed;
                    int sourceRawKind = (int)PaperSourceKind.AutomaticFeed;
                    // The locals start as Custom or AutomaticFeed so that a failed query leaves
                    // known values. On failure the code goes on to the default printer.
                    if (PrinterUtil.GetPrinterParams(name, ref color, ref paperKind, ref width, ref height, ref landscape, ref resolutionKind, ref resolutionX, ref resolutionY, ref sourceKind, ref sourceRawKind))
                    {
                        C1PageSettings ps = new C1PageSettings();

                        ps.Color = color;

                        ps.PrinterResolutionKind = resolutionKind;
                        ps.PrinterResolutionX = resolutionX;
                        ps.PrinterResolutionY = resolutionY;

                        ps.PaperSourceKind = sourceKind;
                        ps.PaperSourceRawKind = sourceRawKind;

                        // A size with no entry in the table becomes Custom, with explicit sizes
                        // converted from the values the printer reports.
                        if (paperKind == PaperKind.Custom || PaperByKind(paperKind) == null)
                        {
                            ps._paperKind = PaperKind.Custom;

                            if (landscape)
                            {
                                ps.Width = new Unit(Utils.ConvertUnits((double)(width / 10), UnitTypeEnum.Mm, UnitTypeEnum.InHs, 0, 0), UnitTypeEnum.InHs);
                                ps.Height = new Unit(Utils.ConvertUnits((double)(height / 10), UnitTypeEnum.Mm, UnitTypeEnum.InHs, 0, 0), UnitTypeEnum.InHs);
                            }
                            else
                            {
                                ps.Height = new Unit(Utils.ConvertUnits((double)(width / 10), UnitTypeEnum.Mm, UnitTypeEnum.InHs, 0, 0), UnitTypeEnum.InHs);
                                ps.Width = new Unit(Utils.ConvertUnits((double)(height / 10), UnitTypeEnum.Mm, UnitTypeEnum.InHs, 0, 0), UnitTypeEnum.InHs);
                            }
                        }
                        else
                        {
                            // Orientation is stored before PaperKind, so the table size is placed
                            // according to it.
                            ps._landscape = landscape;
                            ps.PaperKind = paperKind;
                        }

                        // All four margins are 1 inch, expressed in the page's unit. For example,
                        // they are 25.4 mm when the chosen paper is in mm.
                        units = ps.Width.Units;
                        ps.LeftMargin = new Unit(Utils.ConvertUnits(1, UnitTypeEnum.Inch, units, 0, 0), units);
                        ps.TopMargin = new Unit(Utils.ConvertUnits(1, UnitTypeEnum.Inch, units, 0, 0), units);
                        ps.RightMargin = new Unit(Utils.ConvertUnits(1, UnitTypeEnum.Inch, units, 0, 0), units);
                        ps.BottomMargin = new Unit(Utils.ConvertUnits(1, UnitTypeEnum.Inch, units, 0, 0), units);

                        return ps;
                    }
                }

                // Any failure while reading the default printer is swallowed, and the locale
                // fallback below is used instead.
                PrinterSettings ptr = new PrinterSettings();
                try
                {

                    if (ptr.IsDefaultPrinter && ptr.IsValid)
                    {
                        return new C1PageSettings(ptr.DefaultPageSettings);
                    }
                }
                catch
                {
                }
                finally
                {
                    // FixFPU runs even after an exception, because querying printers may change
                    // the floating-point state.
                    Win32.FixFPU();
                }
            }

            double width0, height0, margin0;
            GetCurrentLocaleDefaultPaperSize(out width0, out height0, out margin0, out units);
            C1PageSettings ps0 = new C1PageSettings();
            // These go through the setters, so the lookup sets a matching kind. For example, 210 x
            // 297 mm becomes A4.
            ps0.Width = new Unit(width0, units);
            ps0.Height = new Unit(height0, units);
            ps0.LeftMargin = new Unit(margin0, units);
            ps0.TopMargin = new Unit(margin0, units);
            ps0.RightMargin = new Unit(margin0, units);
            ps0.BottomMargin = new Unit(margin0, units);

            return ps0;
        }

        #endregion

        #region public and protected dynamic properties

        /// <summary>
        /// Specifies the orientation of the paper. <b>true</b> - landscape, <b>false</b> - portrait.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [C1Description("C1PageSettings.Landscape", "Indicates whether to use landscape orientation.")]
        public bool Landscape
        {
            get { return _landscape; }
            set
            {
                // This guard keeps the swaps below from running when the orientation has not
                // changed. Without it, assigning the current orientation would flip the page
                // dimensions.
                if (_landscape == value) return;

                _landscape = value;
                // Turning the page swaps width with height, left margin with top margin, and right
                // margin with bottom margin, so the paper keeps its physical size. For example, a
                // portrait 8.5 x 11 inch page becomes 11 x 8.5 inches. Setting the same value
                // again returns early, so the swap never runs twice by accident.
                Swap(ref _width, ref _height);
                Swap(ref _leftMargin, ref _topMargin);
                Swap(ref _rightMargin, ref _bottomMargin);
            }
        }

        /// <summary>
        /// Specifies the paper width.
        /// You should use <see cref="C1PageSettings.SetPaperSizes"/> to set paper sizes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [C1Description("C1PageSettings.Width", "Specifies the width of the paper.")]
        public Unit Width
        {
            get { return _width; }
            set 
            {
                // The early return on an equal value matters: without it, assigning the current
                // width would still rerun the size lookup in UpdatePaperSize and could reset
                // PaperKind and Landscape.
                if (_width == value) return;

                CheckSize(value.AsUnit); 
                _width = value; 
                UpdatePaperSize(); 
            }
        }

        /// <summary>
        /// Specifies the paper height.
        /// You should use <see cref="C1PageSettings.SetPaperSizes"/> to set paper sizes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [C1Description("C1PageSettings.Height", "Specifies the height of the paper.")]
        public Unit Height
        {
            get { return _height; }
            set 
            {
                if (_height == value) return;

                CheckSize(value.AsUnit); 
                _height = value; 
                UpdatePaperSize(); 
            }
        }

        /// <summary>
        /// Specifies the paper kind.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [C1Description("C1PageSettings.PaperKind", "Specifies the paper kind.")]
        public PaperKind PaperKind
        {
            get { return _paperKind; }
            set
            {
                // The kind is stored before it is validated. If the lookup below throws,
                // _paperKind already holds the rejected value, while width and height keep their
                // old values.
                _paperKind = value;
                // Custom has no size in the table, so the current width and height are kept
                // unchanged.
                if (_paperKind == PaperKind.Custom) return;

                Paper paper = PaperByKind(_paperKind);
                if (paper == null) throw new ArgumentException(String.Format(Strings.C1PageSettings.Errors.InvalidPaperKind, value));

                // In landscape the stored width is the paper's long edge. The table sizes are
                // portrait, so they are assigned crosswise. For example, Letter in landscape gives
                // a width of 11 inches and a height of 8.5 inches.
                if (_landscape)
                {
                    _height = paper.Width;
                    _width = paper.Height;
                }
                else
                {
                    _width = paper.Width;
                    _height = paper.Height;
                }
            }
        }

        /// <summary>
        /// Indicates whether the document should be printed in color.
        /// </summary>
        [DefaultValue(C1PageSettings.c_DefColor)]
        [C1Description("C1PageSettings.Color", "Indicates whether the document should be printed in color.")]
        public bool Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Specifies the left margin.
        /// </summary>
        [C1Description("C1PageSettings.LeftMargin", "Specifies the left margin.")]
        public Unit LeftMargin
        {
            get { return _leftMargin; }
            set 
            {
                if (_leftMargin == value) return;

                CheckSize(value.AsUnit); 
                _leftMargin = value; 
            }
        }
        /// <summary>
        /// Specifies the top margin.
        /// </summary>
        [C1Description("C1PageSettings.TopMargin", "Specifies the top margin.")]
        public Unit TopMargin
        {
            get { return _topMargin; }
            set 
            {
                if (_topMargin == value) return;

                CheckSize(value.AsUnit); 
                _topMargin = value; 
            }
        }
        /// <summary>
        /// Specifies the right margin.
        /// </summary>
        [C1Description("C1PageSettings.RightMargin", "Specifies the right margin.")]
        public Unit RightMargin
        {
            get { return _rightMargin; }
            set 
            {
                if (_rightMargin == value) return;

                CheckSize(value.AsUnit); 
                _rightMargin = value; 
            }
        }

        /// <summary>
        /// Specifies the bottom margin.
        /// </summary>
        [C1Description("C1PageSettings.BottomMargin", "Specifies the bottom margin.")]
        public Unit BottomMargin
        {
            get { return _bottomMargin; }
            set 
            {
                if (_bottomMargin == value) return;

                CheckSize(value.AsUnit); 
                _bottomMargin = value; 
            }
        }

        /// <summary>
        /// Specifies the desired paper source kind.
        /// </summary>
        [C1Description("C1PageSettings.PaperSourceKind", "Specifies the desired paper source kind.")]
        public PaperSourceKind PaperSourceKind
        {
            get { return _paperSourceKind; }
            set { _paperSourceKind = value; }
        }

        /// <summary>
        /// Specifies the name of the paper source. Use this feature if you want to specify a custom paper
        /// source such as a paper tray not typically supported by the <see cref="PaperSourceKind"/>
        /// enumeration. Without a paper source name you use this property to retrieve the name of an
        /// automatically set paper source.
        /// </summary>
        [C1Description("C1PageSettings.PaperSourceName", "Specifies the name of the paper source.")]
        public string PaperSourceName
        {
            get { return _paperSourceName; }
            set { _paperSourceName = value; }
        }

        /// <summary>
        /// Specifies the integer representing one of the <see cref="PaperSourceKind"/> values
        /// or a custom value.
        /// </summary>
        /// <seealso cref="PaperSourceKind" />
        [C1Description("C1PageSettings.PaperSourceRawKind", "Specifies the integer representing one of the PaperSourceKind values or a custom value.")]
        public int PaperSourceRawKind
        {
            get { return _paperSourceRawKind; }
            set { _paperSourceRawKind = value; }
        }

        /// <summary>
        /// Specifies the desired printer resolution kind.
        /// </summary>
        [C1Description("C1PageSettings.PrinterResolutionKind", "Specifies the desired printer resolution kind.")]
        public PrinterResolutionKind PrinterResolutionKind
        {
            get { return _printerResolutionKind; }
            set { _printerResolutionKind = value; }
        }

        /// <summary>
        /// Gets/sets the horizontal printer resolution, in dots per inch.
        /// </summary>
        [C1Description("C1PageSettings.PrinterResolutionX", "Specifies the horizontal printer resolution, in dots per inch.")]
        public int PrinterResolutionX
        {
            get { return _printerResolutionX; }
            set { _printerResolutionX = value; }
        }

        /// <summary>
        /// Gets/sets the vertical printer resolution, in dots per inch.
        /// </summary>
        [C1Description("C1PageSettings.PrinterResolutionY", "Specifies the vertical printer resolution, in dots per inch.")]
        public int PrinterResolutionY
        {
            get { return _printerResolutionY; }
            set { _printerResolutionY = value; }
        }

        #endregion

        #endregion

        #region PageSettingsTypeConverter

        /// <summary>
        /// Converts a <see cref="C1PageSettings"/> objects to InstanceDescriptors.
        /// </summary>
        public class PageSettingsTypeConverter : ExpandableObjectConverter
        {
            /// <summary>
            /// Returns a value indicating whether this converter can convert the
            /// object to the specified destination type using the given context.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
            /// <param name="type">A <see cref="Type" /> that represents the type to convert the value to.</param>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
            {
                // Design-time code generation needs InstanceDescriptor support so that the
                // settings can be written out as a constructor call.
                if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, type);
            }

            /// <summary>
            /// Converts the specified value object to the specified destination type
            /// using the given context, and assuming the culture parameter value
            /// is the current <see cref="System.Globalization.CultureInfo" />.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
            /// <param name="culture">The <see cref="System.Globalization.CultureInfo" /> to use as the current culture.</param>
            /// <param name="value">The value to be converted.</param>
            /// <param name="type">The type to convert the value to.</param>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
            {
                if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    C1PageSettings ps = (C1PageSettings)value;
                    // The generated code picks the constructor that matches the kind. Custom pages
                    // need explicit sizes, while known kinds are rebuilt from the kind and
                    // orientation, which reproduce width and height.
                    if (ps.PaperKind == PaperKind.Custom)
                    {
                        // Construct: C1PageSettings(bool usePrinterPaperSize, string width, string height, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName, PrinterResolutionKind printerResolutionKind, int printerResolutionX, int printerResolutionY)
                        ConstructorInfo ctor = typeof(C1PageSettings).GetConstructor(new Type[]{
                                                                                            typeof(bool),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(PaperSourceKind),
                                                                                            typeof(int),
                                                                                            typeof(string),
                                                                                            typeof(PrinterResolutionKind),
                                                                                            typeof(int),
                                                                                            typeof(int)});
                        // If the constructor cannot be found by its signature, control falls
                        // through to the base converter instead of failing.
                        if (ctor != null)
                        {
                            // Units are written as strings and parsed back by the string
                            // constructor. Orientation is not passed here, because the constructor
                            // forces Custom and keeps the given width and height as they are.
                            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] {
                                                                                                     ps.UsePrinterPaperSize,
                                                                                                     ps.Width.ToString(), 
                                                                                                     ps.Height.ToString(), 
                                                                                                     ps.LeftMargin.ToString(),
                                                                                                     ps.TopMargin.ToString(), 
                                                                                                     ps.RightMargin.ToString(), 
                                                                                                     ps.BottomMargin.ToString(),
                                                                                                     ps.PaperSourceKind,
                                                                                                     ps.PaperSourceRawKind,
                                                                                                     ps.PaperSourceName,
                                                                                                     ps.PrinterResolutionKind,
                                                                                                     ps.PrinterResolutionX,
                                                                                                     ps.PrinterResolutionY });
                        }
                    }
                    else
                    {
                        // Construct: C1PageSettings(bool usePrinterPaperSize, PaperKind paperSize, bool landscape, string leftMargin, string topMargin, string rightMargin, string bottomMargin, PaperSourceKind paperSourceKind, int paperSourceRawKind, string paperSourceName, PrinterResolutionKind printerResolutionKind, int printerResolutionX, int printerResolutionY)
                        ConstructorInfo ctor = typeof(C1PageSettings).GetConstructor(new Type[]{
                                                                                            typeof(bool),
                                                                                            typeof(PaperKind),
                                                                                            typeof(bool),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(string),
                                                                                            typeof(PaperSourceKind),
                                                                                            typeof(int),
                                                                                            typeof(string),
                                                                                            typeof(PrinterResolutionKind),
                                                                                            typeof(int),
                                                                                            typeof(int)});
                        if (ctor != null)
                        {
                            // Width and height are omitted because the constructor derives them
                            // from the kind and orientation. Stored sizes that differ from the
                            // table size would not survive this path.
                            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] {
                                                                                                     ps.UsePrinterPaperSize,
                                                                                                     ps.PaperKind,
                                                                                                     ps.Landscape,
                                                                                                     ps.LeftMargin.ToString(), 
                                                                                                     ps.TopMargin.ToString(), 
                                                                                                     ps.RightMargin.ToString(), 
                                                                                                     ps.BottomMargin.ToString(),
                                                                                                     ps.PaperSourceKind,
                                                                                                     ps.PaperSourceRawKind,
                                                                                                     ps.PaperSourceName,
                                                                                                     ps.PrinterResolutionKind,
                                                                                                     ps.PrinterResolutionX,
                                                                                                     ps.PrinterResolutionY });
                        }
                    }

                }
                return base.ConvertTo(context, culture, value, type);
            }
        }

        #endregion
    }


}
