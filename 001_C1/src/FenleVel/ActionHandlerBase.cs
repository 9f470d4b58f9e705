/*
 * Action handlers persist themselves through a property-id protocol. NS_Serialize writes
 * properties; NS_Deserialize reads them back one at a time and passes each to the virtual
 * NS_DeserializeProp. Derived handlers call the base writer first, handle their own ids, and pass
 * any other id down the chain. EncodeToString and DecodeFromString round-trip a handler through a
 * C1d-format string.
 */
namespace C1.FenleVel
{
    using System;
    using System.Xml.Serialization;
    using C1.FenleVel.NativeSerialization;
    using C1.FenleVel.Serialization;
    using C1.TorveRex;
    using System.ComponentModel;

    /// <summary>
    /// Represents a base action handler class.
    /// </summary>
    [C1ClassSerialization(true)]
    abstract public class ActionHandlerBase : IC1NativeSerializable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        #region Internal

        internal virtual void NS_Serialize(C1WriterBase writer)
        {
        }

        internal virtual void NS_Deserialize(C1ReaderBase reader)
        {
            // Each property read is handed to the virtual dispatcher; ids that no override claims
            // reach the empty base method and are skipped.
            for (; reader.ReadProp(); )
                NS_DeserializeProp(reader);
        }

        internal virtual void NS_DeserializeProp(C1ReaderBase reader)
        {
        }

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        internal string EncodeToString()
        {
            return TelviLor.CreateSerializerStatic(C1DocumentFormatEnum.C1d).SerializeToString(this, C1DocumentFormatEnum.C1d);
        }

        /// <summary>
        /// A null result means this handler produces no PDF button action.
        /// </summary>
        internal virtual PdfPushButton.Action ToPdfAction(int currentPage, int pageCount)
        {
            return null;
        }

        #endregion

        #region Internal static

        internal static ActionHandlerBase DecodeFromString(string s)
        {
            return TelviLor.CreateSerializerStatic(C1DocumentFormatEnum.C1d).DeserializeFromString(s, null) as ActionHandlerBase;
        }

        #endregion
    }
}
