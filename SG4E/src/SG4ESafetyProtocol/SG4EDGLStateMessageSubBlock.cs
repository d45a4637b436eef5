/*
 * Converts a dongle state to and from two bytes: the error ID first, then the state machine
 * status.
 */
using SafetyProtocol;
using SG4E.SGDongleModel;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EDGLStateMessageSubBlock"/> class.
    /// The dongle state: one byte for the error, one for the state machine status.
    /// </summary>
    public class SG4EDGLStateMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // The state gets a new default dongle model ID, because the block itself carries no
            // model.
            item = new SGDongleState(new SGDongleModelID(), SG4ELCConfigurationMessageSubBlock.readEnum<SGDongleErrorID>(reader),
                SG4ELCConfigurationMessageSubBlock.readEnum<SGDongleStateMachineStatus>(reader));

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            // Writes the same two values in the same order that Parse reads them, so a round trip
            // keeps both.
            return new byte[] { (byte)((SGDongleState)item).getErrorID(), (byte)((SGDongleState)item).getStateMachineStatus() };
        }
    }
}
