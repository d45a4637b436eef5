/*
 * Converts device configuration information to and from a fixed-layout block. The block holds the
 * serial number as SG4EDGLIDMessageSubBlock.SIZE ASCII bytes, followed by four version bytes.
 * Parse reads the fields in that order and builds a ConfigurationDeviceInformation. toArray writes
 * them back in the same order.
 */
using SafetySystemModel;
using System.IO;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    public class SG4ELCConfigurationDeviceInformationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);
            // The serial field length is borrowed from SG4EDGLIDMessageSubBlock.SIZE, so both
            // blocks share one serial width.
            SerialNumber serialNumber = new SerialNumber(Encoding.ASCII.GetString(readBytesWithCheck(reader, SG4EDGLIDMessageSubBlock.SIZE)));

            // C# evaluates arguments left to right, so the first byte read becomes the first
            // version part.
            SoftwareVersion deviceVersion = new SoftwareVersion(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            item = new ConfigurationDeviceInformation(serialNumber, deviceVersion);
            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Writes exactly SIZE characters, so the serial string must have at least that many or
            // BinaryWriter.Write throws.
            binaryWriter.Write(((ConfigurationDeviceInformation)item).getSerialNumber().getSerialNumber().ToCharArray(), 0, SG4EDGLIDMessageSubBlock.SIZE);
            binaryWriter.Write(((ConfigurationDeviceInformation)item).getDeviceSoftwareVersion().getFirst());
            binaryWriter.Write(((ConfigurationDeviceInformation)item).getDeviceSoftwareVersion().getSecond());
            binaryWriter.Write(((ConfigurationDeviceInformation)item).getDeviceSoftwareVersion().getThird());
            binaryWriter.Write(((ConfigurationDeviceInformation)item).getDeviceSoftwareVersion().getFourth());
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
