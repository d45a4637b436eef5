using SafetySystemModel;

namespace SG4E
{
    /// <summary>
    /// <see cref="SG4ESeriesID"/> class.
    /// The SG4-E family; the dongle reports this ID in its identification.
    /// </summary>
    public class SG4ESeriesID : SeriesID
    {
        public const uint SERIES_ID = 0x53473445;

        public override uint getID()
        {
            return SERIES_ID;
        }
    }
}
