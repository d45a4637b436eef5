using SafetySystemModel;
using SG4EBrand;

namespace SG4E.SGDongleModel
{
    /// <summary>
    /// <see cref="SGDongleModelID"/> class.
    /// The one model of the network adapter.
    /// </summary>
    public class SGDongleModelID : ModelID
    {
        public SGDongleModelID()
            : base(SGDongleModelIDNaming.GetDeviceName())
        {
        }

        public override SeriesID getSeriesID()
        {
            return new SG4ESeriesID();
        }
    }
}
