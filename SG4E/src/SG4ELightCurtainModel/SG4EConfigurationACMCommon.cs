/*
 * Holds the settings that ACM muting and blanking configurations share, and the rules their zone
 * lists must keep. Subclasses implement the protected clone overload, and the public clone hands
 * it the current fields, so each subclass copies only what it adds. Zone handling runs in order:
 * allocatedZoneListChecker accepts or rejects a whole list, and only then does
 * setMaxMinZonesValues give each zone its limits, since it relies on the list being ordered,
 * separated and non-empty. The configuration ID is not stored; it is computed from the serialized
 * bytes each time it is asked for.
 */
namespace SG4E.SG4ELightCurtainModel
{
    using SafetySystemModel;
    using SG4E.SG4ESafetyProtocol;
    using System;
    using System.Collections.Generic;
    using Utilities;

    /// <summary>
    /// The part of the ACM configurations that muting and blanking share: the cascade values, the
    /// outputs, EDM, range, restart and coding, and the zone rules.
    /// </summary>
    public abstract class SG4EConfigurationACMCommon : SG4EConfiguration
    {
        /// <summary>
        /// The numeric values are the byte sent for a cascade position:
        /// SG4ECascadePositionMessageSubBlock casts the value straight to a byte and reads it back
        /// as this enum.
        /// </summary>
        public enum CascadePosition
        {
            MASTER = 0,
            SLAVE1 = 1,
            SLAVE2 = 2
        }

        public enum PNPNPNSelection
        {
            PNP = 0,
            NPN = 1
        }

        public enum EDMEnable
        {
            DISABLED = 0,
            ENABLED = 1
        }

        public enum ReductionRange
        {
            LONG = 0,
            SHORT = 1
        }

        public enum RestartMode
        {
            MANUAL = 0,
            AUTO = 1
        }

        public enum Coding
        {
            NO_CODE = 0,
            CODE1 = 1,
            CODE2 = 2
        }

        /// <summary>
        /// Free beams required between two zones.
        /// </summary>
        public const int POINT_SEPARATION_BEGIN_END_ZONE = 1;

        /// <summary>
        /// Initial value given to CRC32Calculator for the configuration ID; changing it changes the
        /// ID of every configuration.
        /// </summary>
        protected const UInt32 CONFIGURATION_ID_SEED = 0xFFFFFFFF;

        protected CascadePosition cascadePosition;
        protected CascadePosition cascadeConfiguration;
        protected PNPNPNSelection pnpNpnSelection;
        protected ReductionRange reductionRange;
        protected EDMEnable edmEnable;
        protected RestartMode restartMode;
        protected Coding coding;

        public SG4EConfigurationACMCommon(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration)
            : this(modelID, cascadePosition, cascadeConfiguration, PNPNPNSelection.PNP, ReductionRange.LONG, EDMEnable.DISABLED, RestartMode.MANUAL, Coding.NO_CODE)
        {
        }

        public SG4EConfigurationACMCommon(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration,
            PNPNPNSelection pnpNpnSelection, ReductionRange reductionRange, EDMEnable edmEnable, RestartMode restartMode, Coding coding)
            : base(modelID)
        {
            this.cascadePosition = cascadePosition;
            this.cascadeConfiguration = cascadeConfiguration;
            this.pnpNpnSelection = pnpNpnSelection;
            this.reductionRange = reductionRange;
            this.edmEnable = edmEnable;
            this.restartMode = restartMode;
            this.coding = coding;
        }

        /// <summary>
        /// Copies the common part of another configuration, for switching between muting and blanking.
        /// </summary>
        public SG4EConfigurationACMCommon(SG4EConfigurationACMCommon configuration)
            : this(configuration.getSG4EModelID(), configuration.cascadePosition, configuration.cascadeConfiguration, configuration.pnpNpnSelection,
                  configuration.reductionRange, configuration.edmEnable, configuration.restartMode, configuration.coding)
        {
        }

        /// <summary>
        /// Each subclass receives the common values here and adds its own; the blanking
        /// configuration, for example, also copies its reduced resolution and clones every zone.
        /// </summary>
        public override SafetyDeviceConfiguration clone()
        {
            return clone(getSG4EModelID(), cascadePosition, cascadeConfiguration, pnpNpnSelection, reductionRange, edmEnable, restartMode, coding);
        }

        protected abstract SafetyDeviceConfiguration clone(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration,
            PNPNPNSelection pnpNpnSelection, ReductionRange reductionRange, EDMEnable edmEnable, RestartMode restartMode, Coding coding);

        /// <summary>
        /// The CRC32 of the configuration's bytes as the configuration sub-block sends them.
        /// </summary>
        public override ConfigurationID getConfigurationID()
        {
            // Built afresh on each call from what the configuration sub-block writes for this
            // object, so any setter call changes the ID seen afterwards.
            return new ConfigurationID(CRC32Calculator.EvaluateCRC32(new SG4ELCConfigurationMessageSubBlock().toArray(this), CONFIGURATION_ID_SEED));
        }

        public CascadePosition getCascadePosition()
        {
            return this.cascadePosition;
        }

        public CascadePosition getCascadeConfiguration()
        {
            return this.cascadeConfiguration;
        }

        public PNPNPNSelection getPnpNpnSelection()
        {
            return this.pnpNpnSelection;
        }

        public void setPnpNpnSelection(PNPNPNSelection pnpNpnSelection)
        {
            this.pnpNpnSelection = pnpNpnSelection;
        }

        public ReductionRange getReductionRange()
        {
            return this.reductionRange;
        }

        public void setReductionRange(ReductionRange reductionRange)
        {
            this.reductionRange = reductionRange;
        }

        public EDMEnable getEDMEnable()
        {
            return this.edmEnable;
        }

        public void setEDMEnable(EDMEnable edmEnable)
        {
            this.edmEnable = edmEnable;
        }

        public RestartMode getRestartMode()
        {
            return this.restartMode;
        }

        public void setRestartMode(RestartMode restartMode)
        {
            this.restartMode = restartMode;
        }

        public Coding getCoding()
        {
            return this.coding;
        }

        public void setCoding(Coding coding)
        {
            this.coding = coding;
        }

        public override bool Equals(object obj)
        {
            SG4EConfigurationACMCommon p = obj as SG4EConfigurationACMCommon;
            // base.Equals already rejects null and other runtime types, so p is non-null whenever
            // the chain reaches the field comparisons.
            return base.Equals(obj)
                && this.cascadePosition == p.cascadePosition
                && this.cascadeConfiguration == p.cascadeConfiguration
                && this.pnpNpnSelection == p.pnpNpnSelection
                && this.reductionRange == p.reductionRange
                && this.edmEnable == p.edmEnable
                && this.restartMode == p.restartMode
                && this.coding == p.coding;
        }

        public override int GetHashCode()
        {
            // Only the model ID is hashed, which keeps the hash consistent with Equals, because
            // equal configurations always share it.
            return base.GetHashCode();
        }

        /// <summary>
        /// A zone list is valid when it holds at most max zones, in order, each inside the curtain
        /// and smaller than it, with POINT_SEPARATION_BEGIN_END_ZONE free beams between neighbours.
        /// Without the sync exclusion rule the first and the last beam may not both be taken.
        /// </summary>
        protected bool allocatedZoneListChecker(List<ZoneNew> zones, int beamsNumber, byte max, bool syncExclusion)
        {
            // A list longer than max fails before any zone is examined, while an empty list passes
            // every check below.
            if (zones.Count > max)
            {
                return false;
            }
            for (int i = 0; i < zones.Count; i++)
            {
                // A zone must cover at least one beam and leave at least one beam free: with 16
                // beams, the dimension runs from 1 to 15 and the zone's end may be at most beam
                // 15.
                if (zones[i].LogicalDimension < 1 || zones[i].LogicalDimension > beamsNumber - 1
                    || zones[i].getZoneGlobalPosition() < 0 || zones[i].getZoneGlobalEnd() > beamsNumber - 1)
                {
                    return false;
                }
                // Zones must come in ascending order with a gap: if the previous zone ends at beam
                // 4, the next may start at beam 6 at the earliest, leaving beam 5 free.
                // Overlapping or unordered lists fail here.
                if (i > 0 && zones[i].getZoneGlobalPosition() < zones[i - 1].getZoneGlobalEnd() + 1 + POINT_SEPARATION_BEGIN_END_ZONE)
                {
                    return false;
                }
            }
            // With syncExclusion false, a list whose first zone starts at beam 0 and whose last
            // zone ends at the last beam is refused.
            return syncExclusion || zones.Count == 0
                || !(zones[0].getZoneGlobalPosition() == 0 && zones[zones.Count - 1].getZoneGlobalEnd() == beamsNumber - 1);
        }

        /// <summary>
        /// Sets how far each zone of a valid list may move and grow without breaking the rules of
        /// allocatedZoneListChecker, its neighbours staying where they are.
        /// </summary>
        protected void setMaxMinZonesValues(List<ZoneNew> zones, int beamsNumber, bool syncExclusion)
        {
            // The list must hold at least one zone, because the first and last zones are indexed.
            // Without sync exclusion, a last zone touching the last beam keeps the first zone off
            // beam 0, and the mirror rule keeps the last zone off the last beam; with 16 beams and
            // the first zone at 0, highest is 14.
            int lowest = (!syncExclusion && zones[zones.Count - 1].getZoneGlobalEnd() == beamsNumber - 1) ? 1 : 0;
            int highest = (!syncExclusion && zones[0].getZoneGlobalPosition() == 0) ? beamsNumber - 2 : beamsNumber - 1;

            for (int i = 0; i < zones.Count; i++)
            {
                // A zone's free range runs from one separation after its left neighbour's end to
                // one separation before its right neighbour's start, with the neighbours taken
                // where they are now.
                int low = (i == 0) ? lowest : zones[i - 1].getZoneGlobalEnd() + 1 + POINT_SEPARATION_BEGIN_END_ZONE;
                int high = (i == zones.Count - 1) ? highest : zones[i + 1].getZoneGlobalPosition() - 1 - POINT_SEPARATION_BEGIN_END_ZONE;
                // Example with 16 beams, sync exclusion on, and zones on beams 2–4 and 6–8. The
                // first zone gets range 0–4, so its start can be 0–2 and its dimension 1–3. The
                // second gets range 6–15, so its start can be 6–13 and its dimension 1–10. Start
                // limits are shifted by the zone's LOGICAL_POSITION_OFFSET, and the dimension
                // bound assumes the current start.
                zones[i].setLimits(low + zones[i].LOGICAL_POSITION_OFFSET,
                    high - zones[i].LogicalDimension + 1 + zones[i].LOGICAL_POSITION_OFFSET,
                    1,
                    Math.Min(high - zones[i].getZoneGlobalPosition() + 1, beamsNumber - 1));
            }
        }

        /// <summary>
        /// The candidate zones of a gap: from the start of the gap's seed zone, one zone for each
        /// dimension from 1 to maxSize.
        /// </summary>
        protected List<ZoneNew> availableZoneListFromSize(List<ZoneNew> seed, int maxSize, AvailableZoneIn availableZoneIn)
        {
            List<ZoneNew> zones = new List<ZoneNew>();
            // Each candidate is a clone of seed[0] given one dimension, so a maxSize of 3 yields
            // dimensions 1, 2 and 3. A maxSize below 1 returns an empty list without touching the
            // seed; otherwise an empty seed list throws on indexing.
            for (int dimension = 1; dimension <= maxSize; dimension++)
            {
                ZoneNew zone = seed[0].clone();
                zone.LogicalDimension = dimension;
                zones.Add(zone);
            }
            return zones;
        }
    }
}
