/*
 * Converts a cascade position to and from its single byte in a protocol message.
 */
using SafetyProtocol;
using System.IO;
using SG4E.SG4ELightCurtainModel;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ECascadePositionMessageSubBlock"/> class.
    /// The cascade position: one byte, 0 MASTER, 1 SLAVE1, 2 SLAVE2.
    /// </summary>
    public class SG4ECascadePositionMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // readEnum turns the byte into a CascadePosition using the enum's own values, so a
            // byte of 1 reads as SLAVE1.
            item = new SG4ECascadePosition(SG4ELCConfigurationMessageSubBlock.readEnum<SG4EConfigurationACMCommon.CascadePosition>(reader));

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            // Writes the enum value as a byte with no range check, so the result is always exactly
            // one byte.
            return new byte[] { (byte)((SG4ECascadePosition)item).getCascadePosition() };
        }
    }
}
