/*
 * Converts the curtain's accept or reject answer to a configuration into one byte and back.
 */
using SafetyProtocol;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCConfigurationAcceptRejectMessageSubBlock"/> class.
    /// One byte: 0 REJECT, 1 ACCEPT.
    /// </summary>
    public class SG4ELCConfigurationAcceptRejectMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // readEnum maps the single byte to AcceptReject, and the value is then wrapped in the
            // answer object.
            item = new SG4ELCConfigurationAcceptReject(SG4ELCConfigurationMessageSubBlock.readEnum<AcceptReject>(reader));

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            // Writes the enum's numeric value as the only byte, matching what Parse reads.
            return new byte[] { (byte)((SG4ELCConfigurationAcceptReject)item).getAcceptReject() };
        }
    }
}
