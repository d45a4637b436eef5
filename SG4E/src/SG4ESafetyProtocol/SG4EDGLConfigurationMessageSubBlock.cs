/*
 * Serializes the dongle's IP network settings into a fixed block of 4 + 4 + 16 + 1 = 25 bytes and
 * parses them back in the same field order.
 */
using SafetySystemModel;
using System.IO;
using System.Net;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EDGLConfigurationMessageSubBlock"/> class.
    /// The dongle network settings: IPv4 address, mask, the hostname in 16 ASCII bytes padded with
    /// zeros, and one byte for DHCP (0 off, 1 on).
    /// </summary>
    public class SG4EDGLConfigurationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public const int HOSTNAME_SIZE = 16;

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            IPAddress ip = new IPAddress(readBytesWithCheck(reader, 4));
            IPAddress mask = new IPAddress(readBytesWithCheck(reader, 4));
            // Trailing zero bytes are trimmed, so a padded name reads back as written, while a
            // name that fills all 16 bytes keeps all 16 characters.
            Hostname hostname = new Hostname(Encoding.ASCII.GetString(readBytesWithCheck(reader, HOSTNAME_SIZE)).TrimEnd('\0'));
            // BinaryReader reads the DHCP byte as a boolean: 0 is false and any other value is
            // true.
            item = new SafetySystemIPNetworkConnectionConfiguration(ip, mask, hostname, reader.ReadBoolean());

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            SafetySystemIPNetworkConnectionConfiguration configuration = (SafetySystemIPNetworkConnectionConfiguration)item;
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            binaryWriter.Write(configuration.IPAddress.GetAddressBytes());
            binaryWriter.Write(configuration.IPAddressMask.GetAddressBytes());
            // Short names are padded with zeros and long ones are cut to 16 characters, so "cell1"
            // becomes 5 letters followed by 11 zero bytes. Under Encoding.ASCII, non-ASCII
            // characters become '?'.
            binaryWriter.Write(Encoding.ASCII.GetBytes(configuration.Hostname.getHostname().PadRight(HOSTNAME_SIZE, '\0').Substring(0, HOSTNAME_SIZE)));
            // BinaryWriter writes the boolean as a single byte, 1 or 0.
            binaryWriter.Write(configuration.DHCPEnable);
            binaryWriter = null;
            memoryStream.Close();
            // MemoryStream.ToArray still returns the written bytes after Close.
            return memoryStream.ToArray();
        }
    }
}
