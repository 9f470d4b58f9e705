/*
 * Pairs object ids with offsets and keeps them in a collection tied to one document.
 */
using System.IO.Compression;
using System.Collections.ObjectModel;

namespace C1.TorveRex
{
    internal class PdfObject
    {
        internal int _objID;
        internal long _offset;

        internal PdfObject(int id,long offset)
        {
            _offset = offset;
            _objID = id;
        }
    }

    internal class PdfObjectCollection : Collection<PdfObject>
    {
        internal TorveRexDocumentBase _doc;
        internal int _lastID;

        internal PdfObjectCollection(TorveRexDocumentBase doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// This hides Collection.Clear, so _lastID resets only when the call goes through a
        /// PdfObjectCollection reference.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            _lastID = 0;
        }
    }
}
