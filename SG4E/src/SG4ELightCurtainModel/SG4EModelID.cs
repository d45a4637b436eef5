using SafetySystemModel;
using SG4EBrand;
using System.Collections.Generic;
using System.Linq;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EModelID"/> class.
    /// A curtain model: its resolution and its number of beams. Modules are 150 mm long and hold 16
    /// beams at resolution 14, 8 at resolution 30.
    /// </summary>
    public class SG4EModelID : ModelID
    {
        public enum SG4EResolution
        {
            RES_14 = 14,
            RES_30 = 30
        }

        protected const byte MM_PER_MODULE = 150;
        protected const int MODULES_MAX = 12;

        public SG4EModelID(SG4EResolution resolution, int beamsNumber)
            : base(SG4EModelIDNaming.GetDeviceName((byte)resolution, MM_PER_MODULE, beamsNumber, getBeamsPerModule(resolution)))
        {
            Resolution = resolution;
            BeamsNumber = beamsNumber;
        }

        public SG4EResolution Resolution { get; private set; }

        public int BeamsNumber { get; private set; }

        /// <summary>
        /// Every model from one to twelve modules, resolution 14 first.
        /// </summary>
        public static IEnumerable<SG4EModelID> AvailableModels
        {
            get
            {
                return new[] { SG4EResolution.RES_14, SG4EResolution.RES_30 }.SelectMany(r =>
                    Enumerable.Range(1, MODULES_MAX).Select(m => new SG4EModelID(r, m * getBeamsPerModule(r))));
            }
        }

        public override SeriesID getSeriesID()
        {
            return new SG4ESeriesID();
        }

        protected static byte getBeamsPerModule(SG4EResolution resolution)
        {
            return (byte)(resolution == SG4EResolution.RES_14 ? 16 : 8);
        }
    }
}
