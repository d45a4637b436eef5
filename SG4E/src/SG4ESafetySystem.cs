using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using SG4EBrand;
using System.Collections.Generic;
using System.Linq;

namespace SG4E
{
    /// <summary>
    /// <see cref="SG4ESafetySystem"/> class.
    /// An SG dongle and its cascade of up to three curtains; with no curtains, a cloner. The end
    /// point and the cloning repository are the dongle's, so what the driver writes on the dongle
    /// is what the system shows.
    /// </summary>
    public class SG4ESafetySystem : SafetySystem
    {
        public const int CASCADE_MAX = 3;

        protected SGDongle dongle;
        protected List<SG4ELightCurtain> lightCurtains;

        public SG4ESafetySystem(SGDongle dongle, List<SG4ELightCurtain> lightCurtains, bool notAvailable)
            : this(dongle, lightCurtains, new Location(), notAvailable)
        {
        }

        public SG4ESafetySystem(SGDongle dongle, List<SG4ELightCurtain> lightCurtains, Location location, bool notAvailable)
        {
            Name = SG4ESafetySystemNaming.GetDeviceName();
            IsOnline = !notAvailable;
            Location = location;
            this.dongle = dongle;
            this.lightCurtains = lightCurtains;
        }

        public SGDongle getDongle()
        {
            return dongle;
        }

        public List<SG4ELightCurtain> getLightCurtains()
        {
            return lightCurtains;
        }

        public SG4ELightCurtain getLightCurtain(SG4EConfigurationACMCommon.CascadePosition cascadePosition)
        {
            return lightCurtains[(int)cascadePosition];
        }

        /// <summary>
        /// Index 0 is the MASTER, 1 SLAVE1, 2 SLAVE2; any other index throws CascadePositionNotValidException.
        /// </summary>
        public static SG4EConfigurationACMCommon.CascadePosition getCascadePositionFromIndex(int index)
        {
            if (index < 0 || index >= CASCADE_MAX)
            {
                throw new CascadePositionNotValidException();
            }
            return (SG4EConfigurationACMCommon.CascadePosition)index;
        }

        /// <summary>
        /// A cascade exists for one to three SG4-E models; a null stands for a model of another family.
        /// </summary>
        public static bool existSafetySystem(List<SG4EModelID> models)
        {
            return models.Count > 0 && models.Count <= CASCADE_MAX && !models.Contains(null);
        }

        public override List<SafetyDevice> CascadeDevices
        {
            get { return lightCurtains.ToList<SafetyDevice>(); }
        }

        public override SafetySystemConfiguration SafetySystemConfiguration
        {
            get { return new SG4ESafetySystemConfiguration(lightCurtains.Select(c => c.getConfiguration()).ToList<SafetyDeviceConfiguration>()); }
        }

        public override SafetySystemConfigurationReport ConfigurationReport
        {
            get
            {
                return new SG4ECascadeReport(SafetySystemConfiguration as SG4ESafetySystemConfiguration,
                    lightCurtains.Select(c => c.ConfigurationProgrammingDeviceInformation).ToList(), ProgrammingGUIInformation, Location);
            }
        }

        public override SafetySystemEndPoint EndPoint
        {
            get { return dongle.EndPoint; }
        }

        public override CloningConfigurationReportsRepository CloningConfigurationReportsRepository
        {
            get { return dongle.CloningConfigurationReportsRepository; }
        }

        public override SafetySystemLogRepository SafetySystemLogRepository
        {
            get { return dongle.SafetySystemLogRepository; }
        }

        public override SeriesID getSeriesID()
        {
            return new SG4ESeriesID();
        }
    }
}
