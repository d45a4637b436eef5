/*
 * Converts a light-curtain configuration to and from the bytes of one protocol sub-block. Parse
 * reads a kind byte and the model, then for ACM kinds seven common bytes and a muting or blanking
 * tail, and builds the matching configuration object. toArray picks the kind from the object's
 * runtime type and writes the same fields in the same order, so any field added to one direction
 * must be added at the same place in the other. The static helpers for models, one-byte enums and
 * big-endian 16-bit values are also used by the state, teach and identification sub-blocks.
 */
using SafetyProtocol;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCConfigurationMessageSubBlock"/> class.
    /// A curtain configuration. One byte for the kind (0 BCM, 1 ACM muting, 2 ACM blanking), then the
    /// model (resolution byte, beams number). ACM adds one byte each for cascade position, cascade
    /// configuration, PNP/NPN, reduction range, EDM, restart and coding. Muting adds T/L, the timeout
    /// in minutes (0 infinite), the zones (count, then position and dimension of each), override
    /// level/edge, override restart, partial muting, filter, override timeout minus one, T12, T12
    /// multiplier and the muting delay in ms. Blanking adds the reduced resolution and the zones
    /// (count, then kind, position, dimension, position and dimension tolerance of each).
    /// Positions are global (the first beam is 0); every 2-byte value is big-endian.
    /// </summary>
    public class SG4ELCConfigurationMessageSubBlock : MessageSubBlock
    {
        /// <summary>
        /// Kind codes for the first byte; the state sub-block uses the same codes for its own first
        /// byte.
        /// </summary>
        internal const byte KIND_BCM = 0;
        internal const byte KIND_ACM_MUTING = 1;
        internal const byte KIND_ACM_BLANKING = 2;

        /// <summary>
        /// Reads fields strictly in wire order from the stream that beginParse gives, and returns
        /// whatever endParse gives for that stream once the configuration has been read.
        /// </summary>
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // The kind is read before the model but acted on after it, so the model bytes are
            // consumed even when the kind later turns out to be unknown.
            byte kind = reader.ReadByte();
            SG4EModelID model = readModel(reader);
            if (kind == KIND_BCM)
            {
                item = new SG4EConfigurationBCM(model);
            }
            else
            {
                // Each of the seven common ACM bytes goes through readEnum, so a value its enum
                // does not define stops the parse with SafetyProtocolNoConsistencyException.
                var cascadePosition = readEnum<SG4EConfigurationACMCommon.CascadePosition>(reader);
                // The cascade configuration is read with the CascadePosition enum too: it names a
                // position, which SG4ESafetySystemConfiguration requires to be the last one in the
                // cascade.
                var cascadeConfiguration = readEnum<SG4EConfigurationACMCommon.CascadePosition>(reader);
                var pnpNpnSelection = readEnum<SG4EConfigurationACMCommon.PNPNPNSelection>(reader);
                var reductionRange = readEnum<SG4EConfigurationACMCommon.ReductionRange>(reader);
                var edmEnable = readEnum<SG4EConfigurationACMCommon.EDMEnable>(reader);
                var restartMode = readEnum<SG4EConfigurationACMCommon.RestartMode>(reader);
                var coding = readEnum<SG4EConfigurationACMCommon.Coding>(reader);

                if (kind == KIND_ACM_MUTING)
                {
                    var mutingSelectionTL = readEnum<SG4EConfigurationACMMuting.MutingSelectionTL>(reader);
                    // A wire timeout of 0 becomes an infinite timeout below; any other value is a
                    // finite timeout in minutes.
                    ushort timeout = readUInt16(reader);
                    List<MutingZone> zones = new List<MutingZone>();
                    // The zone count is one byte, so there are at most 255 zones; a count of 0
                    // gives an empty list.
                    for (int count = reader.ReadByte(); count > 0; count--)
                    {
                        // Position comes first on the wire, but the MutingZone constructor takes
                        // the dimension first, so the position is held in a local before the
                        // second read.
                        ushort position = readUInt16(reader);
                        zones.Add(new MutingZone(readUInt16(reader), position));
                    }
                    // C# evaluates arguments left to right, so the reads inside this argument list
                    // consume the tail bytes in wire order; moving an argument would change which
                    // byte feeds it. The override timeout is stored minus one: a wire byte of 4
                    // gives 5 minutes.
                    item = new SG4EConfigurationACMMuting(model, cascadePosition, cascadeConfiguration, pnpNpnSelection, reductionRange, edmEnable, restartMode, coding,
                        mutingSelectionTL,
                        timeout == 0 ? (SG4EMutingTimeoutValue)new SG4EMutingTimeoutValueInfinite() : new SG4EMutingTimeoutValueFinite(timeout),
                        zones,
                        readEnum<SG4EConfigurationACMMuting.OverrideImpulsiveMantained>(reader),
                        readEnum<SG4EConfigurationACMMuting.OverrideRestartMode>(reader),
                        reader.ReadBoolean(),
                        readEnum<SG4EConfigurationACMMuting.MutingFilterOffOn>(reader),
                        reader.ReadByte() + 1,
                        reader.ReadByte(),
                        reader.ReadByte(),
                        readUInt16(reader));
                }
                else if (kind == KIND_ACM_BLANKING)
                {
                    ushort reducedResolution = readUInt16(reader);
                    List<BlankingZoneBase> zones = new List<BlankingZoneBase>();
                    // Same one-byte count as for muting zones; each blanking zone takes seven
                    // bytes.
                    for (int count = reader.ReadByte(); count > 0; count--)
                    {
                        byte type = reader.ReadByte();
                        // The type byte indexes BLANKING_ZONE_TYPES, the same table toArray
                        // searches, so an index past its end cannot be mapped and fails the
                        // translation.
                        if (type >= SG4EConfigurationACMBlanking.BLANKING_ZONE_TYPES.Length)
                        {
                            throw new SafetyProtocolTranslationException();
                        }
                        // As with muting zones, position precedes dimension on the wire while the
                        // factory takes the dimension first.
                        ushort position = readUInt16(reader);
                        BlankingZoneBase zone = SG4EConfigurationACMBlanking.newBlankingZone(SG4EConfigurationACMBlanking.BLANKING_ZONE_TYPES[type], model, readUInt16(reader), position);
                        zone.LogicalPositionTolerance = reader.ReadByte();
                        zone.LogicalDimensionTolerance = reader.ReadByte();
                        zones.Add(zone);
                    }
                    item = new SG4EConfigurationACMBlanking(model, cascadePosition, cascadeConfiguration, pnpNpnSelection, reductionRange, edmEnable, restartMode, coding,
                        reducedResolution, zones);
                }
                else
                {
                    // A kind other than 0, 1 or 2 fails only here, after the model and the seven
                    // common bytes have been read.
                    throw new SafetyProtocolTranslationException();
                }
            }

            // The reader is not disposed: disposing a BinaryReader closes its stream, which is
            // still handed to endParse.
            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            SG4EConfiguration configuration = (SG4EConfiguration)item;
            // Any configuration that is neither muting nor blanking is written as kind 0, BCM.
            binaryWriter.Write(configuration is SG4EConfigurationACMMuting ? KIND_ACM_MUTING : configuration is SG4EConfigurationACMBlanking ? KIND_ACM_BLANKING : KIND_BCM);
            writeModel(binaryWriter, configuration.getSG4EModelID());

            // Only ACM configurations write the common bytes; a BCM record ends after the model.
            SG4EConfigurationACMCommon common = configuration as SG4EConfigurationACMCommon;
            if (common != null)
            {
                binaryWriter.Write((byte)common.getCascadePosition());
                binaryWriter.Write((byte)common.getCascadeConfiguration());
                binaryWriter.Write((byte)common.getPnpNpnSelection());
                binaryWriter.Write((byte)common.getReductionRange());
                binaryWriter.Write((byte)common.getEDMEnable());
                binaryWriter.Write((byte)common.getRestartMode());
                binaryWriter.Write((byte)common.getCoding());
            }

            SG4EConfigurationACMMuting muting = configuration as SG4EConfigurationACMMuting;
            if (muting != null)
            {
                // A timeout that is not finite, such as the infinite one, is written as 0, which
                // Parse reads back as infinite.
                SG4EMutingTimeoutValueFinite timeout = muting.getMutingTimeout() as SG4EMutingTimeoutValueFinite;
                binaryWriter.Write((byte)muting.getMutingSelectionTL());
                writeUInt16(binaryWriter, timeout == null ? 0 : timeout.TimeoutMinutes);
                List<MutingZone> zones = muting.getAllocatedMutingZonesArray();
                // The count is cast to a byte, matching the one-byte count Parse reads.
                binaryWriter.Write((byte)zones.Count);
                foreach (MutingZone zone in zones)
                {
                    writeUInt16(binaryWriter, zone.getZoneGlobalPosition());
                    writeUInt16(binaryWriter, zone.LogicalDimension);
                }
                binaryWriter.Write((byte)muting.getOverrideImpulsiveMantained());
                binaryWriter.Write((byte)muting.getOverrideRestartMode());
                binaryWriter.Write(muting.PartialMuting);
                binaryWriter.Write((byte)muting.MutingFilter);
                // Reverses the +1 of Parse: an override timeout of 5 minutes is written as 4.
                binaryWriter.Write((byte)(muting.OverrideTimeoutMinutes - 1));
                binaryWriter.Write((byte)muting.T12MaxSeconds);
                binaryWriter.Write((byte)muting.T12Multiplier);
                writeUInt16(binaryWriter, muting.TMutingDelay);
            }

            SG4EConfigurationACMBlanking blanking = configuration as SG4EConfigurationACMBlanking;
            if (blanking != null)
            {
                writeUInt16(binaryWriter, blanking.ReducedResolution);
                List<BlankingZoneBase> zones = blanking.getAllocatedBlankingZoneList();
                binaryWriter.Write((byte)zones.Count);
                foreach (BlankingZoneBase zone in zones)
                {
                    // The type code is the index of the zone's exact runtime type in
                    // BLANKING_ZONE_TYPES; a type missing from the table gives -1 and fails the
                    // translation.
                    int type = Array.IndexOf(SG4EConfigurationACMBlanking.BLANKING_ZONE_TYPES, zone.GetType());
                    if (type < 0)
                    {
                        throw new SafetyProtocolTranslationException();
                    }
                    binaryWriter.Write((byte)type);
                    writeUInt16(binaryWriter, zone.getZoneGlobalPosition());
                    writeUInt16(binaryWriter, zone.LogicalDimension);
                    binaryWriter.Write((byte)zone.LogicalPositionTolerance);
                    binaryWriter.Write((byte)zone.LogicalDimensionTolerance);
                }
            }

            binaryWriter = null;
            // MemoryStream.ToArray still returns the written bytes after Close.
            memoryStream.Close();
            return memoryStream.ToArray();
        }

        /// <summary>
        /// A model: its resolution (14 or 30) in one byte, then its beams number in two.
        /// </summary>
        internal static SG4EModelID readModel(BinaryReader reader)
        {
            // Resolution byte first, then the two-byte beam count; writeModel writes them in the
            // same order.
            SG4EModelID.SG4EResolution resolution = readEnum<SG4EModelID.SG4EResolution>(reader);
            return new SG4EModelID(resolution, readUInt16(reader));
        }

        internal static void writeModel(BinaryWriter writer, SG4EModelID model)
        {
            writer.Write((byte)model.Resolution);
            writeUInt16(writer, model.BeamsNumber);
        }

        /// <summary>
        /// Reads a one-byte enum value; a value the enum does not define throws.
        /// </summary>
        internal static T readEnum<T>(BinaryReader reader)
        {
            // Enum.ToObject accepts any byte value, so IsDefined is what rejects a byte the enum
            // does not define.
            object value = Enum.ToObject(typeof(T), reader.ReadByte());
            if (!Enum.IsDefined(typeof(T), value))
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            return (T)value;
        }

        internal static ushort readUInt16(BinaryReader reader)
        {
            // Big-endian: the left operand is read first and becomes the high byte, so bytes 0x01
            // 0x2C give 300. BinaryReader.ReadUInt16 would read little-endian and cannot replace
            // this.
            return (ushort)((reader.ReadByte() << 8) | reader.ReadByte());
        }

        /// <summary>
        /// Writes only the low 16 bits, high byte first: 300 gives 0x01 0x2C, and 70000 (0x11170)
        /// is cut to 0x11 0x70.
        /// </summary>
        internal static void writeUInt16(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }
    }
}
