/*
 * Five ordered levels, LOW as zero rising to HIGH as four.
 */
namespace SG4E.SG4ELightCurtainModel
{
    public enum SG4EBeamAnalogLevel
    {
        LOW,
        LOW_MIDDLE,
        MIDDLE,
        MIDDLE_HIGH,
        HIGH
    }
}
