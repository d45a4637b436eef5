/*
 * Two-valued switch, OFF as zero and ON as one.
 */
namespace SG4E.SG4ELightCurtainModel
{
    internal enum SecondSyncBeamOffset
    {
        OFF,
        ON
    }
}
