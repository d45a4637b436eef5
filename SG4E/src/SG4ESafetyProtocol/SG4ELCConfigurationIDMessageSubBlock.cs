/*
 * Converts a configuration ID to and from four bytes, passing the value through changeEndian on
 * both paths so the stored byte order is the reverse of BinaryReader's and BinaryWriter's.
 */
using System.IO;
using SafetySystemModel;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCConfigurationIDMessageSubBlock"/> class.
    /// The configuration ID: 4 bytes big-endian.
    /// </summary>
    public class SG4ELCConfigurationIDMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // ReadUInt32 reads little-endian and needs four bytes, throwing if fewer remain;
            // changeEndian then gives the ID the block holds.
            item = new ConfigurationID(changeEndian(reader.ReadUInt32()));

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // The same conversion applies on write, so passing toArray's output to Parse returns
            // the original ID. The result is always 4 bytes.
            binaryWriter.Write(changeEndian(((ConfigurationID)item).getID()));
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
