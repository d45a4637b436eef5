namespace SG4E.SG4ELightCurtainModel
{
    using SafetySystemModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Blanking part of the ACM configuration: the reduced resolution and the blanking zones.
    /// </summary>
    public class SG4EConfigurationACMBlanking : SG4EConfigurationACMCommon
    {
        public const byte MAX_BLANKING_ZONE = 5;

        /// <summary>
        /// Largest position or dimension tolerance of a zone, in beams.
        /// </summary>
        public const int ZONE_TOLERANCE_MAX = 2;

        /// <summary>
        /// The kinds of blanking zone an SG4-E curtain knows; the index is the kind's code on the wire.
        /// </summary>
        internal static readonly Type[] BLANKING_ZONE_TYPES = { typeof(SG4EFixedBlankingZone), typeof(FixedBlankingIncreasedToleranceTop),
            typeof(FixedBlankingIncreasedToleranceBottom), typeof(FloatingBlankingZoneTotalSurveillance), typeof(FloatingBlankingZonePartialSurveillance) };

        protected List<BlankingZoneBase> allocatedBlankingZoneList;

        /// <summary>
        /// Turns a common configuration into blanking, with no reduced resolution and no zones.
        /// </summary>
        public SG4EConfigurationACMBlanking(SG4EConfigurationACMCommon configuration) : base(configuration)
        {
            this.allocatedBlankingZoneList = new List<BlankingZoneBase>();
        }

        /// <summary>
        /// Full constructor; invalid zones throw SG4EBlankingConfigurationBlankingZonesException.
        /// </summary>
        public SG4EConfigurationACMBlanking(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration, PNPNPNSelection pnpNpnSelection,
            ReductionRange reductionRange, EDMEnable edmEnable, RestartMode restartMode, Coding coding, ushort reducedResolution, List<BlankingZoneBase> allocatedBlankingZoneList)
            : base(modelID, cascadePosition, cascadeConfiguration, pnpNpnSelection, reductionRange, edmEnable, restartMode, coding)
        {
            this.ReducedResolution = reducedResolution;
            this.setAllocatedBlankingZoneList(allocatedBlankingZoneList);
        }

        public ushort ReducedResolution { get; set; }

        protected override SafetyDeviceConfiguration clone(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration,
            PNPNPNSelection pnpNpnSelection, ReductionRange reductionRange, EDMEnable edmEnable, RestartMode restartMode, Coding coding)
        {
            return new SG4EConfigurationACMBlanking(modelID, cascadePosition, cascadeConfiguration, pnpNpnSelection, reductionRange, edmEnable, restartMode, coding,
                this.ReducedResolution, this.allocatedBlankingZoneList.Select(z => z.clone() as BlankingZoneBase).ToList());
        }

        public int getAllowedMaxReducedResolution(SG4EModelID modelID)
        {
            return modelID.Resolution == SG4EModelID.SG4EResolution.RES_14 ? 2 : 1;
        }

        public List<BlankingZoneBase> getAllocatedBlankingZoneList()
        {
            return this.allocatedBlankingZoneList.ToList();
        }

        /// <summary>
        /// The zones follow the muting zone rules, with tolerances from 0 to ZONE_TOLERANCE_MAX; a
        /// list that breaks them throws SG4EBlankingConfigurationBlankingZonesException and is not stored.
        /// </summary>
        public void setAllocatedBlankingZoneList(List<BlankingZoneBase> allocatedBlankingZoneList)
        {
            List<ZoneNew> zones = allocatedBlankingZoneList.ToList<ZoneNew>();
            int beamsNumber = this.getSG4EModelID().BeamsNumber;

            if (!this.allocatedZoneListChecker(zones, beamsNumber, MAX_BLANKING_ZONE, true)
                || allocatedBlankingZoneList.Any(z => z.LogicalPositionTolerance < 0 || z.LogicalPositionTolerance > ZONE_TOLERANCE_MAX
                    || z.LogicalDimensionTolerance < 0 || z.LogicalDimensionTolerance > ZONE_TOLERANCE_MAX))
            {
                throw new SG4EBlankingConfigurationBlankingZonesException();
            }

            if (zones.Count != 0)
            {
                this.setMaxMinZonesValues(zones, beamsNumber, true);
            }
            foreach (BlankingZoneBase zone in allocatedBlankingZoneList)
            {
                zone.setToleranceLimits(0, ZONE_TOLERANCE_MAX, 0, ZONE_TOLERANCE_MAX);
            }
            this.allocatedBlankingZoneList = allocatedBlankingZoneList.ToList();
        }

        /// <summary>
        /// For each allocated zone, new zones of the other kinds over the same beams.
        /// </summary>
        public List<List<BlankingZoneBase>> getAvailableBlankingZoneInAllocatedBlankingZoneList()
        {
            return this.allocatedBlankingZoneList.Select(zone => BLANKING_ZONE_TYPES.Where(t => t != zone.GetType())
                .Select(t => newBlankingZone(t, this.getSG4EModelID(), zone.LogicalDimension, zone.getZoneGlobalPosition())).ToList()).ToList();
        }

        internal static BlankingZoneBase newBlankingZone(Type type, SG4EModelID modelID, int dimension, int globalPosition)
        {
            return type == typeof(SG4EFixedBlankingZone) ? new SG4EFixedBlankingZone(modelID, dimension, globalPosition)
                : (BlankingZoneBase)Activator.CreateInstance(type, dimension, globalPosition);
        }

        public override bool Equals(object obj)
        {
            SG4EConfigurationACMBlanking p = obj as SG4EConfigurationACMBlanking;
            return base.Equals(obj)
                && this.ReducedResolution == p.ReducedResolution
                && this.allocatedBlankingZoneList.SequenceEqual(p.allocatedBlankingZoneList);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
