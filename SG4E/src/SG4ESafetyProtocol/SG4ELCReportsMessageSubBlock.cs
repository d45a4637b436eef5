using SafetyProtocol;
using System.IO;
using System.Linq;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCReportsMessageSubBlock"/> class.
    /// One byte with the number of reports, then one byte per report with its number of curtains.
    /// </summary>
    public class SG4ELCReportsMessageSubBlock : MessageSubBlock
    {
        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            byte reportsTotalNumber = reader.ReadByte();
            item = new SG4ELCReports(readBytesWithCheck(reader, reportsTotalNumber), reportsTotalNumber);

            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            SG4ELCReports reports = (SG4ELCReports)item;
            return new byte[] { reports.getReportsTotalNumber() }.Concat(reports.getCascadeTotalNumber()).ToArray();
        }
    }
}
