/*
 * Converts a light-curtain state to and from the bytes of one sub-block, reusing the configuration
 * sub-block's kind codes, model layout and enum check. Parse reads the kind, the model and then
 * one byte per beam, with the beam count taken from the model instead of a length field; toArray
 * writes the same sequence from the state object. The beam bytes therefore have to number exactly
 * the model's BeamsNumber for the record to line up.
 */
using SafetyProtocol;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System.IO;
using System.Linq;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCStateMessageSubBlock"/> class.
    /// A curtain state: one byte for the configuration kind (0 BCM, 1 ACM muting, 2 ACM blanking),
    /// the model as in the configuration sub-block, then one byte per beam (0 free, 1 interrupted).
    /// </summary>
    public class SG4ELCStateMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            byte kind = reader.ReadByte();
            SG4EModelID model = SG4ELCConfigurationMessageSubBlock.readModel(reader);
            SG4EStateCommon state;
            switch (kind)
            {
                // Kind 0 builds an SG4EStateBCMMuting state.
                case SG4ELCConfigurationMessageSubBlock.KIND_BCM:
                    state = new SG4EStateBCMMuting(model);
                    break;
                case SG4ELCConfigurationMessageSubBlock.KIND_ACM_MUTING:
                    state = new SG4EStateACMMuting(model);
                    break;
                case SG4ELCConfigurationMessageSubBlock.KIND_ACM_BLANKING:
                    state = new SG4EStateACMBlanking(model);
                    break;
                default: throw new SafetyProtocolTranslationException();
            }
            // ToArray runs the lazy Select right away, so all beam bytes are read here, before
            // endParse. Each byte is checked against Beam.BeamDigitalLevel and an undefined value
            // throws SafetyProtocolNoConsistencyException.
            state.setBeams(Enumerable.Range(0, model.BeamsNumber).Select(i => new SG4EBeam(SG4ELCConfigurationMessageSubBlock.readEnum<Beam.BeamDigitalLevel>(reader))).ToArray());
            item = state;

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            SG4EStateCommon state = (SG4EStateCommon)item;
            // A state that is neither BCM nor ACM muting is written as kind 2, blanking.
            binaryWriter.Write(state is SG4EStateBCMMuting ? SG4ELCConfigurationMessageSubBlock.KIND_BCM : state is SG4EStateACMMuting ? SG4ELCConfigurationMessageSubBlock.KIND_ACM_MUTING : SG4ELCConfigurationMessageSubBlock.KIND_ACM_BLANKING);
            SG4ELCConfigurationMessageSubBlock.writeModel(binaryWriter, state.getSG4EModelID());
            // No beam count is written; Parse takes it from the model, so the beam list must have
            // BeamsNumber entries.
            foreach (SG4EBeam beam in state.getBeams())
            {
                binaryWriter.Write((byte)beam.getBeamDigitalLevel());
            }

            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
