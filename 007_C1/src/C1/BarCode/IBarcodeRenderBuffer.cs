/*
 * Buffer that barcode encoders fill: each pattern-append method takes a pattern string and returns
 * a success flag, label characters are appended one at a time, and Items exposes the collected
 * entries.
 */
using System.Collections.Generic;

namespace C1.BarCode
{
    internal interface IBarcodeRenderBuffer
    {
        bool AppendPattern505(string data505);
        bool AppendPattern93(string data93);
        void GuardBar(bool startEnd);

        bool AppendPatternS2(string dataS2);
        bool AppendPatternS(string dataS);
        bool AppendPatternS4(string dataS4);
        bool AppendPattern412(string data412);
        IEnumerable<RenderBuffer.BufferItem> Items { get; }

        void AppendLabel(char ch);
        void AppendChecksumLabel(char ch);
    }
}
