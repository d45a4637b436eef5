/*
 * Wraps a single SG4EConfigurationACMCommon.CascadePosition value so it can be handled as one
 * item. The constructor and the setter store the value without checks, and the getter returns it
 * unchanged.
 */
namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ECascadePosition"/> class.
    /// This class represents the structural element of cascade position.
    /// </summary>
    public class SG4ECascadePosition
    {
        protected SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition cascadePosition;
        
        public SG4ECascadePosition(SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition cascadePosition)
        {
            this.cascadePosition = cascadePosition;
        }

        public SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition getCascadePosition()
        {
            return this.cascadePosition;
        }

        public void setCascadePosition(SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition cascadePosition)
        {
            this.cascadePosition = cascadePosition;
        }
    }
}
