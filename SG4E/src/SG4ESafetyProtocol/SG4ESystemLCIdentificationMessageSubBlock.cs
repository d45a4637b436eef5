/*
 * Converts the identity of one curtain to and from the bytes of one sub-block: a serial number,
 * the model and a four-part firmware version. The cascade position and cascade configuration are
 * not on the wire; they come from the constructor and are stamped on every curtain Parse builds,
 * so one instance serves one cascade slot. The serial number is read and written in the format of
 * SG4EDGLIDMessageSubBlock.
 */
using SafetyProtocol;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System.IO;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemLCIdentificationMessageSubBlock"/> class.
    /// The identity of one curtain of a cascade: 9 ASCII bytes of serial number, the model as in the
    /// configuration sub-block, 4 bytes of firmware version. The curtain is built for the cascade
    /// position and the last position given to the constructor.
    /// </summary>
    public class SG4ESystemLCIdentificationMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Cascade position and configuration given to each parsed curtain; toArray does not write
        /// them.
        /// </summary>
        protected SG4EConfigurationACMCommon.CascadePosition cascadePosition;
        protected SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration;

        public SG4ESystemLCIdentificationMessageSubBlock(SG4EConfigurationACMCommon.CascadePosition cascadePosition, SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration)
        {
            this.cascadePosition = cascadePosition;
            this.cascadeConfiguration = cascadeConfiguration;
        }

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // Reads SG4EDGLIDMessageSubBlock.SIZE bytes as ASCII, so the serial length follows
            // that sub-block's size.
            SerialNumber serialNumber = new SerialNumber(Encoding.ASCII.GetString(readBytesWithCheck(reader, SG4EDGLIDMessageSubBlock.SIZE)));
            SG4EModelID model = SG4ELCConfigurationMessageSubBlock.readModel(reader);
            // The four version bytes are read first to fourth, the order toArray writes them.
            SoftwareVersion version = new SoftwareVersion(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            // The same version object is given both to the device information and as the firmware
            // version.
            item = new SG4ELightCurtain(new ConfigurationDeviceInformation(serialNumber, version), version, model, serialNumber, cascadePosition, cascadeConfiguration);

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            SG4ELightCurtain lightCurtain = (SG4ELightCurtain)item;
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // The serial is written by SG4EDGLIDMessageSubBlock, the counterpart of the SIZE-byte
            // read in Parse.
            binaryWriter.Write(new SG4EDGLIDMessageSubBlock().toArray(lightCurtain.SerialNumber));
            SG4ELCConfigurationMessageSubBlock.writeModel(binaryWriter, lightCurtain.getSG4EModelID());
            binaryWriter.Write(lightCurtain.FirmwareVersion.getFirst());
            binaryWriter.Write(lightCurtain.FirmwareVersion.getSecond());
            binaryWriter.Write(lightCurtain.FirmwareVersion.getThird());
            binaryWriter.Write(lightCurtain.FirmwareVersion.getFourth());
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
