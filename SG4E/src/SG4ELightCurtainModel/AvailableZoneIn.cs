namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// Where candidate zones are looked for. NOT_ALLOCATED must stay 0: the muting configuration
    /// sizes its gap lists with this value.
    /// </summary>
    public enum AvailableZoneIn
    {
        NOT_ALLOCATED = 0
    }
}
