using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EFixedBlankingZone"/> class.
    /// The fixed blanking zone of an SG4-E curtain, as teach-in finds it.
    /// </summary>
    public class SG4EFixedBlankingZone : FixedBlankingZone
    {
        public SG4EFixedBlankingZone(SG4EModelID sg4eModelID, int dimension, int globalPosition)
            : base(dimension, globalPosition)
        {
        }
    }
}
