/*
 * Converts an SGDongle identification to and from a fixed-layout block. The fields are, in order:
 * serial number, series ID, four firmware version bytes, IPv4 address, network mask, 6-byte MAC
 * and a NUL-padded hostname. Parse rejects a block whose series ID differs from SG4ESeriesID and
 * builds a new SGDongle with a default device information object and state. toArray writes the
 * same fields in the same order.
 */
using System;
using System.IO;
using System.Linq;
using SafetyProtocol;
using System.Text;
using System.Net;

using SafetySystemModel;

using SG4E.SGDongleModel;

namespace SG4E.SG4ESafetyProtocol
{
    public class SG4ESystemDGLIdentificationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);
            // Reads SG4EDGLIDMessageSubBlock.SIZE bytes, the same width toArray produces by
            // delegating to that block.
            SerialNumber serialNumber = new SerialNumber(Encoding.ASCII.GetString(readBytesWithCheck(reader, SG4EDGLIDMessageSubBlock.SIZE)));
            SG4ESeriesID id = new SG4ESeriesID();
            // Both sides use BinaryWriter and BinaryReader for the series ID, so its byte order
            // matches; a mismatch means the block is not a dongle identification.
            if (!(reader.ReadUInt32() == id.getID()))
            {
                //error
                throw new SafetyProtocolTranslationException();
            }

            SoftwareVersion version = new SoftwareVersion(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            // Reading exactly 4 bytes means only IPv4 addresses fit this layout; an IPv6 address
            // would write 16 bytes in toArray.
            IPAddress ip = new IPAddress(readBytesWithCheck(reader, 4));
            IPAddress networkMask = new IPAddress(readBytesWithCheck(reader, 4));
            MACAddress mac = new MACAddress(readBytesWithCheck(reader, 6));
            string hostname = Encoding.ASCII.GetString(readBytesWithCheck(reader, SG4EDGLConfigurationMessageSubBlock.HOSTNAME_SIZE));
            // Drops the final character before trimming trailing NULs. Only the first
            // HOSTNAME_SIZE minus one characters of a hostname survive a round trip; for example,
            // a name of "ab" padded with NULs comes back as "ab".
            hostname = hostname.Remove(hostname.Count() - 1).TrimEnd('\0');
            Hostname hostnameField = new Hostname(hostname);
            SGDongleModelID idField = new SGDongleModelID();

            // The hostname is attached through the object initializer after construction, since
            // the constructor does not take it.
            item = new SGDongle(new ConfigurationDeviceInformation(), version, idField, serialNumber, mac, ip, networkMask, new SGDongleState(idField)) { Hostname = hostnameField };

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(Object item)
        {
            SGDongle dongle = (SGDongle)item;
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Serial encoding is delegated to SG4EDGLIDMessageSubBlock, so any change to that
            // block's format changes this one too.
            binaryWriter.Write(new SG4EDGLIDMessageSubBlock().toArray(dongle.SerialNumber));
            binaryWriter.Write(new SG4ESeriesID().getID());
            binaryWriter.Write(dongle.FirmwareVersion.getFirst());
            binaryWriter.Write(dongle.FirmwareVersion.getSecond());
            binaryWriter.Write(dongle.FirmwareVersion.getThird());
            binaryWriter.Write(dongle.FirmwareVersion.getFourth());
            // GetAddressBytes returns 4 bytes for IPv4, which matches the fixed width Parse reads
            // for the address and the mask.
            binaryWriter.Write(dongle.IPAddress.GetAddressBytes());
            binaryWriter.Write(dongle.IPAddressMask.GetAddressBytes());
            binaryWriter.Write(dongle.MACAddress.getBytes());
            // Padding with NULs and then taking Substring fixes the field at exactly HOSTNAME_SIZE
            // bytes, truncating longer names.
            binaryWriter.Write(Encoding.ASCII.GetBytes(dongle.Hostname.getHostname().PadRight(SG4EDGLConfigurationMessageSubBlock.HOSTNAME_SIZE, '\0').Substring(0, SG4EDGLConfigurationMessageSubBlock.HOSTNAME_SIZE)));
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
