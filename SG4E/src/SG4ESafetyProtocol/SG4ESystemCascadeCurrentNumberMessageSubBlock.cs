using SafetyProtocol;
using System;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeCurrentNumberMessageSubBlock"/> class.
    /// This class represents the subblock for the current cascade number.
    /// </summary>
    public class SG4ESystemCascadeCurrentNumberMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Transforms a serial array into current cascade number message subblock instance
        /// </summary>
        /// <param name="sourceArray">serial array</param>
        /// <param name="item">current cascade number message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // A single raw byte with no byte-order conversion. A value above 2 makes the
            // constructor throw SG4ESystemCascadeCurrentNumberException, and Parse does not
            // return.
            item = new SG4ESystemCascadeCurrentNumber(reader.ReadByte());
            reader = null;
            return endParse(stream);
        }

        /// <summary>
        /// Transforms a Cascade Current Number message subblock instance into serial array
        /// </summary>
        /// <param name="item">Cascade Current Number message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] toArray(Object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            // Writes one byte. Values set through the constructor or setValue are already within 0
            // to 2.
            binaryWriter.Write(((SG4ESystemCascadeCurrentNumber)item).getValue());

            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
