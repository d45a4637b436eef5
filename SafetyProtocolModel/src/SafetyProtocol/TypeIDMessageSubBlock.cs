/*
 * Writes a TypeID as exactly one byte and reads it back from the head of an array.
 */
using System.IO;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="TypeIDMessageSubBlock"/> class.
    /// The type ID sub-block: one byte.
    /// </summary>
    public class TypeIDMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // An empty source makes readBytesWithCheck throw SafetyProtocolNoConsistencyException
            // before the index is used.
            item = new TypeID(readBytesWithCheck(reader, 1)[0]);

            reader = null;
            // For a source of {0x05, 0xFA, …}, the returned array starts at 0xFA.
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            return new byte[] { ((TypeID)item).getValue() };
        }
    }
}
