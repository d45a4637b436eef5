using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using System.Collections.Generic;
using System.Linq;

namespace SG4E
{
    /// <summary>
    /// <see cref="SG4ESafetySystemConfiguration"/> class.
    /// The configurations of a cascade, in cascade order.
    /// </summary>
    public class SG4ESafetySystemConfiguration : SafetySystemConfiguration
    {
        /// <summary>
        /// Every ACM configuration must hold its own index as cascade position and the last index
        /// as cascade configuration, otherwise CascadeConfigurationNotValidException is thrown.
        /// </summary>
        public SG4ESafetySystemConfiguration(List<SG4EConfiguration> configurations)
            : this(configurations.ToList<SafetyDeviceConfiguration>())
        {
            foreach (SG4EConfigurationACMCommon configuration in configurations.OfType<SG4EConfigurationACMCommon>())
            {
                if (configuration.getCascadePosition() != SG4ESafetySystem.getCascadePositionFromIndex(configurations.IndexOf(configuration))
                    || configuration.getCascadeConfiguration() != SG4ESafetySystem.getCascadePositionFromIndex(configurations.Count - 1))
                {
                    throw new CascadeConfigurationNotValidException();
                }
            }
        }

        /// <summary>
        /// Takes the configurations as they are, valid or not.
        /// </summary>
        internal SG4ESafetySystemConfiguration(List<SafetyDeviceConfiguration> configurations)
            : base(configurations)
        {
        }

        public override SeriesID SeriesID
        {
            get { return new SG4ESeriesID(); }
        }
    }
}
