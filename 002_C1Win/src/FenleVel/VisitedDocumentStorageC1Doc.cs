/*
 * Rebuilds a visited document: CreateDocument obtains a TelviLor from FenleVelPane.NewTelviLor for
 * the stream, then loads its content from that same stream.
 */
using C1.FenleVel;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class VisitedDocumentStorageC1Doc : VisitedDocumentStorage
    {
        protected override object CreateDocument(Stream stream)
        {
            TelviLor newDoc = FenleVelPane.NewTelviLor(stream);
            newDoc.Load(stream);

            return newDoc;
        }
    }
}
