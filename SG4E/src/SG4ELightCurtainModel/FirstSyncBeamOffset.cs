/*
 * Two-valued switch, OFF equal to zero and ON equal to one.
 */
namespace SG4E.SG4ELightCurtainModel
{
    internal enum FirstSyncBeamOffset
    {
        OFF,
        ON
    }
}
