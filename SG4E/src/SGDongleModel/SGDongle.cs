/*
 * Models the network adapter as a safety device, holding its network settings, its state, its end
 * point and its cloning repository. The one-argument constructor creates a default state, a new
 * end point and an empty repository. The full constructor chains to it, then replaces the state
 * with the given one and sets the network details. The IP network configuration is not a field of
 * its own: it is read from and written to the end point's connection configuration.
 */
using SafetySystemModel;
using System.Net;

namespace SG4E.SGDongleModel
{
    /// <summary>
    /// <see cref="SGDongle"/> class.
    /// The network adapter in front of a cascade. It keeps the end point and the cloning
    /// repository that its safety system shows.
    /// </summary>
    public class SGDongle : SafetyDevice
    {
        public SGDongle(SGDongleModelID sgDongleModelID)
            : base(sgDongleModelID)
        {
            // Default state for the model: ERR_NONE and STATE_NO_WARNING, as set by SGDongleState.
            this.state = new SGDongleState(sgDongleModelID);
            this.EndPoint = new SafetySystemEndPoint();
            this.CloningConfigurationReportsRepository = new CloningConfigurationReportsRepository();
        }

        public SGDongle(ConfigurationDeviceInformation configurationDeviceInformation, SoftwareVersion firmwareVersion, SGDongleModelID sgDongleModelID, SerialNumber serialNumber,
            MACAddress macAddress, IPAddress ipAddress, IPAddress ipAddressMask, SGDongleState state)
            : this(sgDongleModelID)
        {
            this.ConfigurationProgrammingDeviceInformation = configurationDeviceInformation;
            this.FirmwareVersion = firmwareVersion;
            this.SerialNumber = serialNumber;
            this.MACAddress = macAddress;
            this.IPAddress = ipAddress;
            this.IPAddressMask = ipAddressMask;
            // Replaces the default state made by the chained constructor.
            this.state = state;
            // The hostname is not a constructor argument; it always starts as a new Hostname.
            this.Hostname = new Hostname();
        }

        public Hostname Hostname { get; set; }

        public IPAddress IPAddress { get; set; }

        public IPAddress IPAddressMask { get; set; }

        public MACAddress MACAddress { get; set; }

        /// <summary>
        /// Set only in the constructor, so the end point stays the same instance for the life of
        /// the dongle.
        /// </summary>
        public SafetySystemEndPoint EndPoint { get; private set; }

        /// <summary>
        /// The network settings as last read from the adapter, kept in <see cref="EndPoint"/>.
        /// </summary>
        public SafetySystemIPNetworkConnectionConfiguration IPNetworkConfiguration
        {
            // The as cast gives null when the end point holds a connection configuration of
            // another type.
            get { return EndPoint.ConnectionConfiguration as SafetySystemIPNetworkConnectionConfiguration; }
            set { EndPoint.ConnectionConfiguration = value; }
        }

        public CloningConfigurationReportsRepository CloningConfigurationReportsRepository { get; private set; }

        /// <summary>
        /// Neither constructor sets the log repository; it stays null until assigned.
        /// </summary>
        public SafetySystemLogRepository SafetySystemLogRepository { get; set; }

        public SGDongleState getState()
        {
            // Returns null if the stored state is not an SGDongleState.
            return this.state as SGDongleState;
        }

        public void setState(SGDongleState state)
        {
            this.state = state;
        }
    }
}
