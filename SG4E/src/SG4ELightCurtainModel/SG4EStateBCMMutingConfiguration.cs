namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EStateBCMMutingConfiguration"/> class.
    /// This class represents the configuration for BCM features all parameters
    /// </summary>
    public class SG4EStateBCMMutingConfiguration
    {
        /// <summary>
        /// No fields are declared, so all instances are equivalent.
        /// </summary>
        public SG4EStateBCMMutingConfiguration() { }

    }
}
