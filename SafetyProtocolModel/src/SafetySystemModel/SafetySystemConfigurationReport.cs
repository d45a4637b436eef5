using System.Collections.Generic;

namespace SafetySystemModel
{
    /// <summary>
    /// A configuration as programmed: by whom, when and where. A cloner keeps one as its template.
    /// </summary>
    public abstract class SafetySystemConfigurationReportCloner
    {
        protected SafetySystemConfiguration _configurations;
        protected ConfigurationGUIInformation _programmingGUIInformation;
        protected Location _location;

        protected SafetySystemConfigurationReportCloner(SafetySystemConfiguration configurations, ConfigurationGUIInformation programmingGUIInformation, Location location)
        {
            _configurations = configurations;
            _programmingGUIInformation = programmingGUIInformation;
            _location = location;
        }

        public SafetySystemConfiguration SafetySystemConfiguration
        {
            get { return _configurations; }
        }

        public ConfigurationGUIInformation ProgrammingGUIInformation
        {
            get { return _programmingGUIInformation; }
        }

        public Location Location
        {
            get { return _location; }
        }

        public abstract SafetySystemConfigurationReportDocument getDocument();
    }

    /// <summary>
    /// A configuration as programmed into a cascade, with the information of each device it
    /// went into, in cascade order.
    /// </summary>
    public abstract class SafetySystemConfigurationReport : SafetySystemConfigurationReportCloner
    {
        protected List<ConfigurationDeviceInformation> _devicesInformations;

        protected SafetySystemConfigurationReport(SafetySystemConfiguration configurations, List<ConfigurationDeviceInformation> devicesInformations, ConfigurationGUIInformation programmingGUIInformation, Location location)
            : base(configurations, programmingGUIInformation, location)
        {
            _devicesInformations = devicesInformations;
        }

        public List<ConfigurationDeviceInformation> ConfigurationsDeviceInformation
        {
            get { return _devicesInformations; }
        }

        public abstract SafetySystemProgrammingID SafetySystemProgrammingID { get; }
    }

    /// <summary>
    /// The printable form of a report; the plug-in draws it.
    /// </summary>
    public abstract class SafetySystemConfigurationReportDocument
    {
    }

    /// <summary>
    /// What a cloner keeps: the template it programs and the reports of the cascades it cloned.
    /// </summary>
    public class CloningConfigurationReportsRepository
    {
        public SafetySystemConfigurationReportCloner TemplateSafetySystemConfigurationReport { get; set; }

        public bool IsTemplateSafetySystemConfigurationReportAvailable
        {
            get { return TemplateSafetySystemConfigurationReport != null; }
        }

        public List<SafetySystemConfigurationReport> Archive { get; set; }
    }

    /// <summary>
    /// The log of a safety system: the configuration it ran and, per entry, each device's state.
    /// </summary>
    public class SafetySystemLogRepository
    {
        public SafetySystemLogRepository(SafetySystemConfigurationReport report, List<List<SafetyDeviceState>> states)
        {
            Report = report;
            States = states;
        }

        public SafetySystemConfigurationReport Report { get; private set; }

        public List<List<SafetyDeviceState>> States { get; private set; }
    }
}
