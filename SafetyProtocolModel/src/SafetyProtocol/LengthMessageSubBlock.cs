using System;
using System.IO;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="LengthMessageSubBlock"/> class.
    /// The length sub-block: an unsigned 32 bit big-endian value, so that a whole log fits in one frame.
    /// </summary>
    public class LengthMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            UInt32 length = changeEndian(BitConverter.ToUInt32(readBytesWithCheck(reader, 4), 0));
            if (length > Int32.MaxValue)
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            item = new Length((int)length);

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            return BitConverter.GetBytes(changeEndian((UInt32)((Length)item).getLength()));
        }
    }
}
