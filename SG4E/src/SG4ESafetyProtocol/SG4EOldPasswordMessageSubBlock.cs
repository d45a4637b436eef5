using SafetyProtocol;
using System;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EOldPasswordMessageSubBlock"/> class.
    /// This class represents the subblock for old password
    /// </summary>
    public class SG4EOldPasswordMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Transforms a serial array into old password message subblock instance
        /// </summary>
        /// <param name="sourceArray">serial array</param>
        /// <param name="item">old password message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // Same layout as SG4ENewPasswordMessageSubBlock: four bytes in machine order through
            // changeEndian. Fewer than four remaining bytes make BitConverter throw
            // ArgumentException.
            item = new SG4ELCConfigurationPassword(changeEndian(BitConverter.ToUInt32(reader.ReadBytes(4), 0)));
            reader = null;
            return endParse(stream);
        }

        /// <summary>
        /// Transforms an Old password message subblock instance into serial array
        /// </summary>
        /// <param name="item">Old password message subblock instance</param>
        /// <returns>serial array</returns>
        public override byte[] toArray(Object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Mirrors Parse by applying changeEndian on write; both old and new password
            // sub-blocks encode SG4ELCConfigurationPassword identically.
            binaryWriter.Write(changeEndian(((SG4ELCConfigurationPassword)item).getPasswordCRC32()));
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
