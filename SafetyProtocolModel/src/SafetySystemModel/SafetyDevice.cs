using System.Collections.Generic;

namespace SafetySystemModel
{
    /// <summary>
    /// One device of a safety system, with what is known of it and its present configuration
    /// and state.
    /// </summary>
    public abstract class SafetyDevice
    {
        protected ModelID modelID;
        protected SafetyDeviceConfiguration configuration;
        protected SafetyDeviceState state;

        protected SafetyDevice(ModelID modelID)
        {
            this.modelID = modelID;
        }

        public ModelID getModelID()
        {
            return modelID;
        }

        public SerialNumber SerialNumber { get; set; } = new SerialNumber();

        public SoftwareVersion FirmwareVersion { get; set; }

        /// <summary>
        /// The device information recorded with the configuration it holds.
        /// </summary>
        public ConfigurationDeviceInformation ConfigurationProgrammingDeviceInformation { get; set; }

        /// <summary>
        /// The configuration passwords to send with the next write.
        /// </summary>
        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public List<SafetySystemProgrammingLog> ProgrammingLog { get; set; }

        public void setConfiguration(SafetyDeviceConfiguration configuration)
        {
            customSetConfiguration(configuration);
        }

        protected virtual void customSetConfiguration(SafetyDeviceConfiguration configuration)
        {
            this.configuration = configuration;
        }
    }

    /// <summary>
    /// The settings of one device, for one model.
    /// </summary>
    public abstract class SafetyDeviceConfiguration
    {
        protected ModelID modelID;

        protected SafetyDeviceConfiguration(ModelID modelID)
        {
            this.modelID = modelID;
        }

        public ModelID getModelID()
        {
            return modelID;
        }

        public abstract SafetyDeviceConfiguration clone();

        public abstract ConfigurationID getConfigurationID();
    }

    /// <summary>
    /// The live state of one device; the driver marks it updated when a new one arrives.
    /// </summary>
    public abstract class SafetyDeviceState
    {
        protected bool updated;

        public void setUpdated(bool updated)
        {
            this.updated = updated;
        }
    }
}
