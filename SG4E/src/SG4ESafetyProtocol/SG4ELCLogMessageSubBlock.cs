using SafetyProtocol;
using System.IO;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCLogMessageSubBlock"/> class.
    /// Two bytes: the number of curtains in the logged cascade, then the number of log entries.
    /// </summary>
    public class SG4ELCLogMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            byte[] values = readBytesWithCheck(reader, 2);
            item = new SG4ELCLog(values[0], values[1]);

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            return new byte[] { ((SG4ELCLog)item).getCascadeTotalNumber(), ((SG4ELCLog)item).getLogsTotalNumber() };
        }
    }
}
