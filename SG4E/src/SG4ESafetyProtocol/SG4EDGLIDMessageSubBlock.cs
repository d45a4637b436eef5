using SafetySystemModel;
using System.IO;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EDGLIDMessageSubBlock"/> class.
    /// The dongle serial number: 9 ASCII bytes, padded with spaces.
    /// </summary>
    public class SG4EDGLIDMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public const int SIZE = 9;

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            item = new SerialNumber(Encoding.ASCII.GetString(readBytesWithCheck(reader, SIZE)));

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            return Encoding.ASCII.GetBytes(((SerialNumber)item).getSerialNumber().PadRight(SIZE).Substring(0, SIZE));
        }
    }

    /// <summary>
    /// <see cref="SG4ELCIDMessageSubBlock"/> class.
    /// The light curtain serial number, laid out as the dongle's.
    /// </summary>
    public class SG4ELCIDMessageSubBlock : SG4EDGLIDMessageSubBlock
    {
    }
}
