using SafetyProtocol;
using System;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeTotalNumberMessageSubBlock"/> class.
    /// This class represents the subblock for total number of cascades.
    /// </summary>
    public class SG4ESystemCascadeTotalNumberMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Transforms a serial array into total number of cascades message subblock instance
        /// </summary>
        /// <param name="sourceArray">serial array</param>
        /// <param name="item">total number of cascades message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // A single raw byte with no byte-order conversion. A value above 3 makes the
            // constructor throw SG4ESystemCascadeTotalNumberException.
            item = new SG4ESystemCascadeTotalNumber(reader.ReadByte());

            reader = null;
            return endParse(stream);
        }

        /// <summary>
        /// Transforms a Cascade Total Number message subblock instance into serial array
        /// </summary>
        /// <param name="item">Cascade Total Number message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] toArray(Object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            // Writes one byte. Values set through the constructor or setValue are already within 0
            // to 3.
            binaryWriter.Write(((SG4ESystemCascadeTotalNumber)item).getValue());

            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
