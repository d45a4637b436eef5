using System;
using System.IO;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="MessageSubBlock"/> class.
    /// Base of every sub-block: turns one value into its bytes and back.
    /// </summary>
    public abstract class MessageSubBlock
    {
        /// <summary>
        /// Transforms a value into its serial array
        /// </summary>
        public abstract byte[] toArray(object item);

        /// <summary>
        /// Transforms the head of a serial array into a value
        /// </summary>
        /// <returns>the bytes that were not consumed</returns>
        public abstract byte[] Parse(byte[] sourceArray, out object item);

        protected Stream beginParse(byte[] sourceArray)
        {
            return new MemoryStream(sourceArray, false);
        }

        protected byte[] endParse(Stream stream)
        {
            byte[] rest = new byte[stream.Length - stream.Position];
            stream.Read(rest, 0, rest.Length);
            stream.Close();
            return rest;
        }

        protected byte[] readBytesWithCheck(BinaryReader reader, int count)
        {
            byte[] bytes = reader.ReadBytes(count);
            if (bytes.Length != count)
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            return bytes;
        }

        protected UInt32 changeEndian(UInt32 value)
        {
            return BitConverter.ToUInt32(invertArray(BitConverter.GetBytes(value)), 0);
        }

        protected byte[] invertArray(byte[] array)
        {
            byte[] inverted = (byte[])array.Clone();
            Array.Reverse(inverted);
            return inverted;
        }
    }
}
