using System.Collections.Generic;
using System.Linq;
using System.Net;
using DomainObjects.Devices;

namespace SafetySystemModel
{
    /// <summary>
    /// A cascade of safety devices behind one network adapter. One with no devices is a cloner.
    /// The plug-in supplies the devices, the configuration, the report, the end point and the
    /// cloning repository; the end point and the repository must be the adapter's own storage.
    /// </summary>
    public abstract class SafetySystem : OnlineDeviceModel
    {
        /// <summary>
        /// The cascade's devices in cascade order, without the network adapter.
        /// </summary>
        public abstract List<SafetyDevice> CascadeDevices { get; }

        public abstract SafetySystemConfiguration SafetySystemConfiguration { get; }

        /// <summary>
        /// The report of what the devices hold now, built from their configurations and device
        /// information with <see cref="ProgrammingGUIInformation"/> and <see cref="Location"/>.
        /// </summary>
        public abstract SafetySystemConfigurationReport ConfigurationReport { get; }

        public abstract SafetySystemEndPoint EndPoint { get; }

        public abstract CloningConfigurationReportsRepository CloningConfigurationReportsRepository { get; }

        /// <summary>
        /// The log of the system, as last read from it.
        /// </summary>
        public abstract SafetySystemLogRepository SafetySystemLogRepository { get; }

        public abstract SeriesID getSeriesID();

        public Location Location { get; set; }

        public ConfigurationGUIInformation ProgrammingGUIInformation { get; set; }

        public uint SafetySystemProgrammingId { get; set; }

        public bool IsConnected { get; set; }

        /// <summary>
        /// The local address the system is reached through.
        /// </summary>
        public IPAddress NetworkBoard { get; set; }

        public bool isCloner()
        {
            return CascadeDevices.Count == 0;
        }

        /// <summary>
        /// A cloner is configured when it holds a template; a cascade when its devices hold a
        /// programmed configuration (a non-zero programming ID, as last read).
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                return isCloner() ? CloningConfigurationReportsRepository.IsTemplateSafetySystemConfigurationReportAvailable : SafetySystemProgrammingId != 0;
            }
        }

        /// <summary>
        /// Whether the configuration can be programmed here: a cloner takes any of its series, a
        /// cascade only one with the same models in the same order.
        /// </summary>
        public bool IsCompliantWith(SafetySystemConfiguration configuration)
        {
            return getSeriesID().Equals(configuration.SeriesID)
                && (isCloner() || SafetySystemConfiguration.ModelsIDs.SequenceEqual(configuration.ModelsIDs));
        }
    }

    /// <summary>
    /// How the system is reached.
    /// </summary>
    public class SafetySystemEndPoint
    {
        public SafetySystemConnectionConfiguration ConnectionConfiguration { get; set; }
    }

    public abstract class SafetySystemConnectionConfiguration
    {
    }

    /// <summary>
    /// The network settings of a system's adapter.
    /// </summary>
    public class SafetySystemIPNetworkConnectionConfiguration : SafetySystemConnectionConfiguration
    {
        public SafetySystemIPNetworkConnectionConfiguration(IPAddress ipAddress, IPAddress ipAddressMask, Hostname hostname, bool dhcpEnable)
        {
            IPAddress = ipAddress;
            IPAddressMask = ipAddressMask;
            Hostname = hostname;
            DHCPEnable = dhcpEnable;
        }

        public IPAddress IPAddress { get; set; }

        public IPAddress IPAddressMask { get; set; }

        public Hostname Hostname { get; set; }

        public bool DHCPEnable { get; set; }

        public override bool Equals(object obj)
        {
            SafetySystemIPNetworkConnectionConfiguration c = obj as SafetySystemIPNetworkConnectionConfiguration;
            return c != null && Equals(IPAddress, c.IPAddress) && Equals(IPAddressMask, c.IPAddressMask)
                && Equals(Hostname, c.Hostname) && DHCPEnable == c.DHCPEnable;
        }

        public override int GetHashCode()
        {
            return IPAddress == null ? 0 : IPAddress.GetHashCode();
        }
    }
}
