/*
 * Renders a stored log by reusing the report document's line builder and pager: the logged
 * report's lines come first, then one numbered block per entry.
 */
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace SG4E
{
    /// <summary>
    /// <see cref="SG4ECascadeLogDocument"/> class.
    /// A log as pages of text lines: the report of the logged cascade, then per entry each curtain's
    /// beams ('-' free, 'X' interrupted).
    /// </summary>
    public class SG4ECascadeLogDocument
    {
        protected SafetySystemLogRepository log;

        public SG4ECascadeLogDocument(SafetySystemLogRepository log)
        {
            this.log = log;
        }

        public FixedDocument GetLog()
        {
            // The report's list is appended to directly, so entries follow the report on the same
            // pages.
            List<string> lines = SG4ECascadeReportDocument.getLines(log.Report);
            for (int entry = 0; entry < log.States.Count; entry++)
            {
                lines.Add("Entry " + (entry + 1));
                for (int device = 0; device < log.States[entry].Count; device++)
                {
                    // A state of another type prints an empty beam string but keeps its curtain
                    // number.
                    SG4EStateCommon state = log.States[entry][device] as SG4EStateCommon;
                    // Beams print in getBeams order: levels ON, OFF, ON give "-X-".
                    lines.Add("  Light curtain " + (device + 1) + ": "
                        + (state == null ? string.Empty : new string(state.getBeams().Select(b => b.getBeamDigitalLevel() == Beam.BeamDigitalLevel.BEAM_ON ? '-' : 'X').ToArray())));
                }
            }
            FixedDocument document = new FixedDocument();
            SG4ECascadeReportDocument.addPages(document, lines);
            return document;
        }
    }
}
