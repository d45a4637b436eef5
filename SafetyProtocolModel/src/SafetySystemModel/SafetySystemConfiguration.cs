using System.Collections.Generic;
using System.Linq;

namespace SafetySystemModel
{
    /// <summary>
    /// The configurations of the devices of one safety system, in cascade order.
    /// </summary>
    public abstract class SafetySystemConfiguration
    {
        protected SafetySystemConfiguration(List<SafetyDeviceConfiguration> configurations)
        {
            Configurations = configurations;
        }

        public List<SafetyDeviceConfiguration> Configurations { get; set; }

        /// <summary>
        /// A new list of the devices' models, free for the caller to change.
        /// </summary>
        public List<ModelID> ModelsIDs
        {
            get { return Configurations.Select(c => c.getModelID()).ToList(); }
        }

        public abstract SeriesID SeriesID { get; }
    }

    /// <summary>
    /// What is set in the steps of a configuration job.
    /// </summary>
    public enum ConfigurationStep
    {
        StepLocalAppSide,
        StepLocalDongleSide,
        StepRemoteDeviceSide
    }

    /// <summary>
    /// The configurations of a cascade do not fit together.
    /// </summary>
    public class CascadeConfigurationNotValidException : System.Exception
    {
        public CascadeConfigurationNotValidException() { }
    }
}
