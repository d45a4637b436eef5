using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EConfiguration"/> class.
    /// Base of the curtain configurations: BCM, ACM muting and ACM blanking. Two configurations are
    /// equal when they are of the same kind, for the same model, with the same settings.
    /// </summary>
    public abstract class SG4EConfiguration : SafetyDeviceConfiguration
    {
        public SG4EConfiguration(SG4EModelID modelID) : base(modelID)
        {
        }

        public SG4EModelID getSG4EModelID()
        {
            return this.modelID as SG4EModelID;
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == this.GetType() && this.modelID.Equals((obj as SG4EConfiguration).modelID);
        }

        public override int GetHashCode()
        {
            return this.modelID.GetHashCode();
        }
    }
}
