/*
 * Converts a teach-in result to and from the bytes of one sub-block. The first byte selects a zone
 * list or one of two errors; only the zone list carries more bytes: a count, then a two-byte size
 * and a two-byte position per zone, through the configuration sub-block's big-endian helpers.
 * Parse and toArray must keep size before position, which is the reverse of the zone order in the
 * configuration sub-block.
 */
using SafetyProtocol;
using SG4E.SG4ELightCurtainModel;
using System.Collections.Generic;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCTeachMessageSubBlock"/> class.
    /// A teach-in result: one byte (0 zones taught, 1 no sync, 2 too many zones); for taught zones a
    /// count byte follows, then per zone its size and position, each 2 bytes big-endian.
    /// </summary>
    public class SG4ELCTeachMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Result codes for the first byte; the two error codes are the whole record.
        /// </summary>
        protected const byte RESULT_ZONES = 0;
        protected const byte RESULT_NO_SYNC = 1;
        protected const byte RESULT_ZONES_NUMBER = 2;

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            switch (reader.ReadByte())
            {
                case RESULT_ZONES:
                    List<SG4ETeachedZone> zones = new List<SG4ETeachedZone>();
                    // Object initializers assign in written order, so Size takes the first two
                    // bytes and Position the next two; a count of 0 gives an empty zone list.
                    for (int count = reader.ReadByte(); count > 0; count--)
                    {
                        zones.Add(new SG4ETeachedZone() { Size = SG4ELCConfigurationMessageSubBlock.readUInt16(reader), Position = SG4ELCConfigurationMessageSubBlock.readUInt16(reader) });
                    }
                    item = new SG4ETeachInResultMutingBlanking(zones);
                    break;

                case RESULT_NO_SYNC:
                    item = new SG4ETeachInErrorNoSync();
                    break;

                case RESULT_ZONES_NUMBER:
                    item = new SG4ETeachInErrorZonesNumber();
                    break;

                // Any first byte other than 0, 1 or 2 fails the translation.
                default: throw new SafetyProtocolTranslationException();
            }

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            if (item is SG4ETeachInErrorNoSync)
            {
                binaryWriter.Write(RESULT_NO_SYNC);
            }
            else if (item is SG4ETeachInErrorZonesNumber)
            {
                binaryWriter.Write(RESULT_ZONES_NUMBER);
            }
            else
            {
                // Any item that is not one of the two errors is cast here, so an object of another
                // type throws InvalidCastException.
                List<SG4ETeachedZone> zones = ((SG4ETeachInResultMutingBlanking)item).Zones;
                binaryWriter.Write(RESULT_ZONES);
                // The zone count is written as one byte, matching Parse.
                binaryWriter.Write((byte)zones.Count);
                foreach (SG4ETeachedZone zone in zones)
                {
                    SG4ELCConfigurationMessageSubBlock.writeUInt16(binaryWriter, zone.Size);
                    SG4ELCConfigurationMessageSubBlock.writeUInt16(binaryWriter, zone.Position);
                }
            }

            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
