/*
 * Converts a SafetySystemProgrammingID to and from a 4-byte block. The UInt32 passes through
 * changeEndian on both the read and the write path, so Parse and toArray stay symmetric.
 */
using System.IO;
using SafetySystemModel;
using SafetyProtocol;

namespace SG4E.SG4ESafetyProtocol
{
    public class SG4ELCSafetySystemProgrammingIDMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            item = new SafetySystemProgrammingID(changeEndian(reader.ReadUInt32()));
            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Applies the same changeEndian step as Parse before writing the 4 bytes.
            binaryWriter.Write(changeEndian(((SafetySystemProgrammingID)item).getID()));
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
