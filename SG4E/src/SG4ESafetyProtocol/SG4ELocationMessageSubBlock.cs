/*
 * Converts a Location to and from a fixed 16-byte text field. The text is padded with spaces when
 * written, and the padding is trimmed off when read back.
 */
using System.IO;
using SafetySystemModel;
using SafetyProtocol;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    class SG4ELocationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            // PadRight only lengthens the text, so a location of up to 16 characters is written as
            // exactly 16.
            string loc = ((Location)item).getLocation().PadRight(16);
            binaryWriter.Write(loc.ToCharArray(), 0, loc.Length);

            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // Trim removes the padding spaces, along with any leading or trailing whitespace the
            // original location had.
            item = new Location(Encoding.ASCII.GetString(readBytesWithCheck(reader, 16)).Trim());

            reader = null;
            return endParse(stream);
        }
    }
}
