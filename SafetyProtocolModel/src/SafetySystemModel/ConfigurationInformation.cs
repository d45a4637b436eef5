/*
 * Value objects that describe a programmed configuration. One records the device it went into
 * (serial number and device software version), one records the program side (user, date and an
 * optional program version), and a programming log entry pairs that program side with a
 * configuration ID. The first two compare field by field and hash on a subset of those fields. The
 * log entry overrides neither Equals nor GetHashCode, so it compares by reference.
 */
using System;

namespace SafetySystemModel
{
    /// <summary>
    /// The device a configuration was programmed into. The default stands for "no device".
    /// </summary>
    public class ConfigurationDeviceInformation
    {
        private SerialNumber serialNumber;
        private SoftwareVersion deviceSoftwareVersion;

        public ConfigurationDeviceInformation() : this(new SerialNumber(), new SoftwareVersion()) { }

        public ConfigurationDeviceInformation(SerialNumber serialNumber, SoftwareVersion deviceSoftwareVersion)
        {
            this.serialNumber = serialNumber;
            this.deviceSoftwareVersion = deviceSoftwareVersion;
        }

        public SerialNumber getSerialNumber()
        {
            return serialNumber;
        }

        public SoftwareVersion getDeviceSoftwareVersion()
        {
            return deviceSoftwareVersion;
        }

        public override bool Equals(object obj)
        {
            ConfigurationDeviceInformation i = obj as ConfigurationDeviceInformation;
            // The static object.Equals treats two null fields as equal and one null as unequal;
            // otherwise it defers to the field type's own Equals.
            return i != null && Equals(serialNumber, i.serialNumber) && Equals(deviceSoftwareVersion, i.deviceSoftwareVersion);
        }

        public override int GetHashCode()
        {
            // Hashes on the serial number alone, so two objects that differ only in software
            // version share a hash but still compare unequal. A null serial number hashes to 0.
            return serialNumber == null ? 0 : serialNumber.GetHashCode();
        }
    }

    /// <summary>
    /// Who programmed a configuration, when, and with which program version (which the reduced
    /// form leaves null).
    /// </summary>
    public class ConfigurationGUIInformation
    {
        private User programmingUser;
        private DateTime programmingDateTime;
        private SoftwareVersion guiSoftwareVersion;

        /// <summary>
        /// The reduced form sets the version to null, so it equals only another reduced form with
        /// the same user and date.
        /// </summary>
        public ConfigurationGUIInformation(User programmingUser, DateTime programmingDateTime) : this(programmingUser, programmingDateTime, null) { }

        public ConfigurationGUIInformation(User programmingUser, DateTime programmingDateTime, SoftwareVersion guiSoftwareVersion)
        {
            this.programmingUser = programmingUser;
            this.programmingDateTime = programmingDateTime;
            this.guiSoftwareVersion = guiSoftwareVersion;
        }

        public User getProgrammingUser()
        {
            return programmingUser;
        }

        public DateTime getProgrammingDateTime()
        {
            return programmingDateTime;
        }

        public SoftwareVersion getGUISoftwareVersion()
        {
            return guiSoftwareVersion;
        }

        public override bool Equals(object obj)
        {
            ConfigurationGUIInformation i = obj as ConfigurationGUIInformation;
            // DateTime equality compares ticks only and ignores Kind.
            return i != null && programmingDateTime == i.programmingDateTime
                && Equals(programmingUser, i.programmingUser) && Equals(guiSoftwareVersion, i.guiSoftwareVersion);
        }

        public override int GetHashCode()
        {
            // Hashes on the date alone, so entries with the same date but different users or
            // versions collide and are then separated by Equals.
            return programmingDateTime.GetHashCode();
        }
    }

    /// <summary>
    /// One entry of a device's programming log.
    /// </summary>
    public class SafetySystemProgrammingLog
    {
        private ConfigurationGUIInformation configurationGUIInformation;
        private ConfigurationID configurationID;

        public SafetySystemProgrammingLog(ConfigurationGUIInformation configurationGUIInformation, ConfigurationID configurationID)
        {
            this.configurationGUIInformation = configurationGUIInformation;
            this.configurationID = configurationID;
        }

        public ConfigurationGUIInformation getConfigurationGUIInformation()
        {
            return configurationGUIInformation;
        }

        public ConfigurationID getConfigurationID()
        {
            return configurationID;
        }
    }
}
