using SafetyProtocol;
using System;
using System.IO;
using System.Linq;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EConnectionMessageSubBlock"/> class.
    /// This class represents the subblock for connection.
    /// </summary>
    public class SG4EConnectionMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Transforms a connection instance into serial array according to
        /// connection message subblock
        /// </summary>
        /// <param name="item">connection instance</param>
        /// <returns>serial array</returns>
        public override byte[] toArray(Object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            // One byte on the wire: 0x00 for AVAILABLE and 0xFF for NOT_AVAILABLE, the only two
            // values Parse accepts. A non-SG4EConnection item fails the cast.
            switch (((SG4EConnection)item).Availability)
            {
                case SG4EConnection.CONNECTION_AVAILABILITY.AVAILABLE:
                    binaryWriter.Write((Byte)0x00);
                    break;

                case SG4EConnection.CONNECTION_AVAILABILITY.NOT_AVAILABLE:
                    binaryWriter.Write((Byte)0xFF);
                    break;

                // An enum value outside the two members, such as a cast integer, throws instead of
                // being encoded.
                default: throw new NotImplementedException();
            }

            binaryWriter = null;
            memoryStream.Close();
            // MemoryStream.ToArray still returns the written bytes after Close.
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Transforms a serial array into Connection message subblock instance
        /// </summary>
        /// <param name="sourceArray">serial array</param>
        /// <param name="item">connection message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // Any byte other than 0x00 or 0xFF raises SafetyProtocolNoConsistencyException, and no
            // item is produced.
            switch (reader.ReadByte())
            {
                case 0x00:
                    item = new SG4EConnection() { Availability = SG4EConnection.CONNECTION_AVAILABILITY.AVAILABLE };
                    break;

                case 0xFF:
                    item = new SG4EConnection() { Availability = SG4EConnection.CONNECTION_AVAILABILITY.NOT_AVAILABLE };
                    break;

                default: throw new SafetyProtocolNoConsistencyException();
            }

            reader = null;
            return endParse(stream);
        }
    }
}
