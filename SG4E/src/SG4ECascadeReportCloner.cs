/*
 * Builds the cloning-side counterpart of the cascade report from configurations, GUI information
 * and location only, with no device information list.
 */
using SafetySystemModel;
using SafetyProtocol;
using System.Diagnostics;

namespace SG4E
{
    public class SG4ECascadeReportCloner : SafetySystemConfigurationReportCloner
    {
        public SG4ECascadeReportCloner(SG4ESafetySystemConfiguration _configurations, ConfigurationGUIInformation _programmingGUIInformation, Location _location)
            : base(_configurations, _programmingGUIInformation, _location)
        {
        }

        public override SafetySystemConfigurationReportDocument getDocument()
        {
            Debug.Assert(null != this.ProgrammingGUIInformation);
            Debug.Assert(null != this.Location);

            // Casting null to the cloner type selects the document constructor overload for
            // cloners.
            return new SG4ECascadeReportDocument(this, (SG4ECascadeReportCloner)null);
        }
    }
}
