/*
 * Keeps the muting settings of an ACM configuration on top of the common ones: mode selection,
 * timeout, override behaviour, partial muting, filter, timing values and the allocated muting
 * zones. Every path that stores a zone list runs mutingZoneCheckerMain first. That checker
 * validates the list against the model's beam count and rebuilds, for each free gap around the
 * allocated zones, the candidate zones still on offer. The checker's exclusion rule depends on
 * cascade position and PartialMuting, so partial muting must be set before a list is checked.
 * Timing values are range-checked by their setters, and clone rebuilds through the validating
 * constructor.
 */
namespace SG4E.SG4ELightCurtainModel
{
    using SafetySystemModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SG4EConfigurationACMMuting : SG4EConfigurationACMCommon
    {
        /// <summary>
        /// Most zones the allocated list may hold; it is passed as the limit to the base list
        /// checker, and once the count reaches it every gap's candidate list is emptied.
        /// </summary>
        public const byte MAX_MUTING_ZONE = 5;

        public enum MutingFilterOffOn
        {
            OFF = 0,
            ON = 1
        }

        /// <summary>
        /// Default and inclusive bounds in minutes for OverrideTimeoutMinutes; the setter throws
        /// outside 1..256.
        /// </summary>
        public const int OVERRIDE_TIMEOUT_MINUTES_DEFAULT = 2;
        public const int OVERRIDE_TIMEOUT_MINUTES_MIN = 1;
        public const int OVERRIDE_TIMEOUT_MINUTES_MAX = 256;

        public enum MutingSelectionTL
        {
            T = 0,
            L = 1
        }

        public enum OverrideImpulsiveMantained
        {
            LEVEL = 0,
            EDGE = 1
        }

        public enum OverrideRestartMode
        {
            NORMAL = 0,
            AUTO = 1
        }

        /// <summary>
        /// Default and inclusive bounds for T12MaxSeconds, enforced by its setter.
        /// </summary>
        public const int T12_MAX_SEC_DEFAULT = 4;
        public const int T12_MAX_SEC_MIN = 1;
        public const int T12_MAX_SEC_MAX = 16;

        /// <summary>
        /// Default and inclusive bounds for T12Multiplier; the default is also restored whenever
        /// the selection is switched to T.
        /// </summary>
        public const int T12_MULTIPLIER_DEFAULT = 2;
        public const int T12_MULTIPLIER_MIN = 1;
        public const int T12_MULTIPLIER_MAX = 16;

        /// <summary>
        /// Default and inclusive bounds in milliseconds for TMutingDelay; the default is also
        /// restored whenever the selection is switched to L.
        /// </summary>
        public const int TMUTING_DELAY_MS_DEFAULT = 0;
        public const int TMUTING_DELAY_MS_MIN = 0;
        public const int TMUTING_DELAY_MS_MAX = 1000;
        public const int TMUTING_DELAY_MS_INCREMENT = 100;

        protected MutingSelectionTL mutingSelectionTL;
        protected SG4EMutingTimeoutValue mutingTimeout;
        /// <summary>
        /// Zones in use, held as ZoneNew while the public getters hand them out as MutingZone;
        /// replaced only after the checker accepts a new list.
        /// </summary>
        protected List<ZoneNew> allocatedMutingZonesArray;
        /// <summary>
        /// One candidate list per free gap around the allocated zones, rebuilt by every accepted
        /// run of mutingZoneCheckerMain and copied out by getNotAllocatedAvailableMutingZonesArray.
        /// </summary>
        protected List<List<ZoneNew>> notAllocatedAvailableMutingZonesArray;
        protected OverrideImpulsiveMantained overrideImpulsiveMantained;
        protected OverrideRestartMode overrideRestartMode;
        /// <summary>
        /// Backing field for PartialMuting, read by mutingZoneCheckerMain when it chooses its
        /// exclusion rule.
        /// </summary>
        protected bool _partialMuting;
        protected int _overrideTimeoutMinutes;
        protected int _T12MaxSeconds;
        protected int _T12Multiplier;
        protected int _TMutingDelay;

        /// <summary>
        /// Builds a default configuration with no allocated zones; partial muting is still false
        /// when the check runs, so MASTER, SLAVE1 and SLAVE2 all get the sync exclusion rule here.
        /// </summary>
        public SG4EConfigurationACMMuting(SG4EModelID modelID, CascadePosition cascadePosition, CascadePosition cascadeConfiguration) : base(modelID,
            cascadePosition,
            cascadeConfiguration)
        {
            this.mutingSelectionTL = MutingSelectionTL.T;
            this.mutingTimeout = new SG4EMutingTimeoutValueFinite();
            this.allocatedMutingZonesArray = new List<ZoneNew>();

            // With an empty list the checker skips list validation and only builds the candidate
            // lists, so the gap lists are filled before the object is used.
            if (!this.mutingZoneCheckerMain(this.allocatedMutingZonesArray))
            {
                throw new SG4EMutingConfigurationMutingZonesException();
            }

            // Defaults are written to the fields directly, bypassing the range-checked setters;
            // each default lies inside its bounds.
            this.overrideImpulsiveMantained = OverrideImpulsiveMantained.LEVEL;
            this.overrideRestartMode = OverrideRestartMode.NORMAL;
            this._partialMuting = false;
            this._overrideTimeoutMinutes = OVERRIDE_TIMEOUT_MINUTES_DEFAULT;
            this._T12Multiplier = T12_MULTIPLIER_DEFAULT;
            this._T12MaxSeconds = T12_MAX_SEC_DEFAULT;
            this._TMutingDelay = TMUTING_DELAY_MS_DEFAULT;
            this.MutingFilter = MutingFilterOffOn.OFF;
        }

        /// <summary>
        /// Builds a fully specified configuration; timing values go through their setters, so an
        /// out-of-range argument throws ArgumentOutOfRangeException and no object is returned.
        /// </summary>
        public SG4EConfigurationACMMuting(SG4EModelID modelID,
            CascadePosition cascadePosition,
            CascadePosition cascadeConfiguration,
            PNPNPNSelection pnpNpnSelection,
            ReductionRange reductionRange,
            EDMEnable edmEnable,
            RestartMode restartMode,
            Coding coding,
            MutingSelectionTL mutingSelectionTL,
            SG4EMutingTimeoutValue mutingTimeout,
            List<MutingZone> allocatedMutingZonesArray,
            OverrideImpulsiveMantained overrideImpulsiveMantained,
            OverrideRestartMode overrideRestartMode,
            Boolean partialMuting,
            MutingFilterOffOn mutingFilter,
            int overrideTimeoutMinutes,
            int t12MaxSeconds,
            int T12Mutliplier,
            int tMutingDelay)
            : base(modelID,
                cascadePosition,
                cascadeConfiguration,
                pnpNpnSelection,
                reductionRange,
                edmEnable,
                restartMode,
                coding)
        {
            this.mutingSelectionTL = mutingSelectionTL;
            this.mutingTimeout = mutingTimeout;
            // Set before the zone check because the checker's rule for a MASTER position depends
            // on it; moved below, the list would be validated as if partial muting were off.
            this._partialMuting = partialMuting;

            // ToList<ZoneNew> copies the list but not the zones, so later changes to the caller's
            // list don't reach this object while the zone instances stay shared.
            if (!this.mutingZoneCheckerMain(allocatedMutingZonesArray.ToList<ZoneNew>()))
            {
                throw new SG4EMutingConfigurationMutingZonesException();
            }

            this.allocatedMutingZonesArray = allocatedMutingZonesArray.ToList<ZoneNew>();
            this.overrideImpulsiveMantained = overrideImpulsiveMantained;
            this.overrideRestartMode = overrideRestartMode;
            this.MutingFilter = mutingFilter;
            this.OverrideTimeoutMinutes = overrideTimeoutMinutes;
            this.T12MaxSeconds = t12MaxSeconds;
            this.T12Multiplier = T12Mutliplier;
            this.TMutingDelay = tMutingDelay;
        }

        public SG4EConfigurationACMMuting(SG4EConfigurationACMCommon configuration) : base(configuration)
        {
            this.mutingSelectionTL = MutingSelectionTL.T;
            this.mutingTimeout = new SG4EMutingTimeoutValueFinite();
            this.allocatedMutingZonesArray = new List<ZoneNew>();

            if (!this.mutingZoneCheckerMain(this.allocatedMutingZonesArray))
            {
                throw new SG4EMutingConfigurationMutingZonesException();
            }

            this.overrideImpulsiveMantained = OverrideImpulsiveMantained.LEVEL;
            this.overrideRestartMode = OverrideRestartMode.NORMAL;
            this._partialMuting = false;
            this._overrideTimeoutMinutes = OVERRIDE_TIMEOUT_MINUTES_DEFAULT;
            this._T12Multiplier = T12_MULTIPLIER_DEFAULT;
            this._T12MaxSeconds = T12_MAX_SEC_DEFAULT;
            this._TMutingDelay = TMUTING_DELAY_MS_DEFAULT;
            this.MutingFilter = MutingFilterOffOn.OFF;
        }

        /// <summary>
        /// Builds the copy through the full constructor, so the cloned zones are checked again
        /// against the new model and cascade values and a list that no longer fits throws. Each
        /// zone is cloned, but the muting timeout object is passed as it is, so both configurations
        /// share it.
        /// </summary>
        protected override SafetyDeviceConfiguration clone(SG4EModelID modelID,
            CascadePosition cascadePosition,
            CascadePosition cascadeConfiguration,
            PNPNPNSelection pnpNpnSelection,
            ReductionRange reductionRange,
            EDMEnable edmEnable,
            RestartMode restartMode,
            Coding coding)
        {
            List<MutingZone> zones = new List<MutingZone>();

            foreach (ZoneNew zone in this.allocatedMutingZonesArray)
            {
                zones.Add(zone.clone() as MutingZone);
            }

            return new SG4EConfigurationACMMuting(modelID,
                cascadePosition,
                cascadeConfiguration,
                pnpNpnSelection,
                reductionRange,
                edmEnable,
                restartMode,
                coding,
                mutingSelectionTL,
                mutingTimeout,
                zones,
                overrideImpulsiveMantained,
                overrideRestartMode,
                this.PartialMuting,
                this.MutingFilter,
                this.OverrideTimeoutMinutes,
                this.T12MaxSeconds,
                this.T12Multiplier,
                this.TMutingDelay);
        }

        public MutingSelectionTL getMutingSelectionTL()
        {
            return this.mutingSelectionTL;
        }

        /// <summary>
        /// Stores the selection and restores one timing value to its default: choosing T resets
        /// T12Multiplier to 2, choosing L resets TMutingDelay to 0, and the other value is kept.
        /// </summary>
        public void setMutingSelectionTL(MutingSelectionTL mutingSelectionTL)
        {
            this.mutingSelectionTL = mutingSelectionTL;

            if (mutingSelectionTL == MutingSelectionTL.T)
            {
                this.T12Multiplier = T12_MULTIPLIER_DEFAULT;
            }

            if (mutingSelectionTL == MutingSelectionTL.L)
            {
                this.TMutingDelay = TMUTING_DELAY_MS_DEFAULT;
            }
        }

        public SG4EMutingTimeoutValue getMutingTimeout()
        {
            return this.mutingTimeout;
        }

        public void setMutingTimeout(SG4EMutingTimeoutValue mutingTimeout)
        {
            this.mutingTimeout = mutingTimeout;
        }

        /// <summary>
        /// Returns new outer and inner lists holding the same zone objects typed as MutingZone, so
        /// callers can add or drop entries without touching the stored candidates, while edits to a
        /// zone object are shared.
        /// </summary>
        public List<List<MutingZone>> getNotAllocatedAvailableMutingZonesArray()
        {
            List<List<MutingZone>> notAllocatedAvailableMutingZonesArray = new List<List<MutingZone>>();
            List<MutingZone> temp;

            foreach (List<ZoneNew> zones in this.notAllocatedAvailableMutingZonesArray)
            {
                temp = new List<MutingZone>();

                foreach (ZoneNew zone in zones)
                {
                    temp.Add(zone as MutingZone);
                }

                notAllocatedAvailableMutingZonesArray.Add(temp);
            }
            
            return notAllocatedAvailableMutingZonesArray;
        }

        /// <summary>
        /// Returns a new list of the stored zone instances typed as MutingZone; changing that list
        /// leaves the configuration as it was.
        /// </summary>
        public List<MutingZone> getAllocatedMutingZonesArray()
        {
            List<MutingZone> allocatedMutingZonesArray = new List<MutingZone>();

            foreach (ZoneNew zone in this.allocatedMutingZonesArray)
            {
                allocatedMutingZonesArray.Add(zone as MutingZone);
            }

            return allocatedMutingZonesArray;
        }

        /// <summary>
        /// Copies, validates and only then replaces the stored zones, so a list the checker rejects
        /// throws SG4EMutingConfigurationMutingZonesException and leaves the previous zones and
        /// candidate lists in place; an empty list is accepted and clears all zones.
        /// </summary>
        public void setAllocatedMutingZones(List<MutingZone> allocatedMutingZonesArray)
        {
            List<ZoneNew> temp = new List<ZoneNew>();

            foreach (ZoneNew zone in allocatedMutingZonesArray)
            {
                temp.Add(zone);
            }

            if (!this.mutingZoneCheckerMain(temp))
            {
                throw new SG4EMutingConfigurationMutingZonesException();
            }

            this.allocatedMutingZonesArray = temp;
        }

        public OverrideImpulsiveMantained getOverrideImpulsiveMantained()
        {
            return this.overrideImpulsiveMantained;
        }

        public void setOverrideImpulsiveMantained(OverrideImpulsiveMantained overrideImpulsiveMantained)
        {
            this.overrideImpulsiveMantained = overrideImpulsiveMantained;
        }

        public OverrideRestartMode getOverrideRestartMode()
        {
            return this.overrideRestartMode;
        }

        public void setOverrideRestartMode(OverrideRestartMode overrideRestartMode)
        {
            this.overrideRestartMode = overrideRestartMode;
        }

        /// <summary>
        /// Validates a non-empty list with the base checker and, if it passes, calls
        /// setMaxMinZonesValues on it; the candidate lists are then rebuilt for any accepted list,
        /// empty ones included. Returns false only when the base checker rejects the list.
        /// </summary>
        private Boolean mutingZoneCheckerMain(List<ZoneNew> allocatedMutingZonesArray)
        {
            int beamsNumber;
            bool syncExclusion = false;

            // Sync exclusion applies to SLAVE1 and SLAVE2 in every case and to MASTER unless
            // partial muting is on; any other position gets false.
            if (this.cascadePosition == CascadePosition.SLAVE1 || this.cascadePosition == CascadePosition.SLAVE2 ||
                (this.cascadePosition == CascadePosition.MASTER && this.PartialMuting == false))
            {
                syncExclusion = true;
            }

            beamsNumber = this.getSG4EModelID().BeamsNumber;


            if (allocatedMutingZonesArray.Count != 0)
            {
                if (!this.allocatedZoneListChecker(allocatedMutingZonesArray, beamsNumber, MAX_MUTING_ZONE, syncExclusion))
                {
                    return false;
                }

                this.setMaxMinZonesValues(allocatedMutingZonesArray, beamsNumber, syncExclusion);
            }

            this.availableMutingZoneMenager(allocatedMutingZonesArray, beamsNumber, syncExclusion);
            return true;
        }

        /// <summary>
        /// Seeds one candidate list per gap, then works out each gap's size from the allocated
        /// zones' global start and end and expands the seed into the candidates that fit.
        /// </summary>
        private void availableMutingZoneMenager(List<ZoneNew> allocatedMutingZonesArray, int beamsNumber, bool syncEsclusionRule)
        {
            ushort firstBeamAdd = 0;  //var di stato  per vedere se provengono da delle esclusioni precedenti
            ushort lastBeamAdd = 0;   //var di stato  
            int zoneMinValue;
            int zoneMaxValue;
            int maxSizeZoneDimensino;

            this.notAllocatedAvailableMutingZonesArray = this.availableMutingZoneTypesFromAllocatedMutingZone(allocatedMutingZonesArray,
                AvailableZoneIn.NOT_ALLOCATED, syncEsclusionRule);   //funzione che prende dall'allocate verso il not allocate

            // Between one and four zones allocated: free gaps remain, so each one is measured.
            if (allocatedMutingZonesArray.Count > 0 && allocatedMutingZonesArray.Count < MAX_MUTING_ZONE)
            {
                // Without the sync exclusion rule, a zone touching the last beam makes the first
                // gap start at beam 1, and a zone starting at beam 0 shortens the last gap by one
                // beam.
                if (!syncEsclusionRule)
                {
                    if (allocatedMutingZonesArray[allocatedMutingZonesArray.Count - 1].getZoneGlobalEnd() == (beamsNumber - 1))
                    {
                        firstBeamAdd = 1;
                    }

                    if (allocatedMutingZonesArray[0].getZoneGlobalPosition() == 0)
                    {
                        lastBeamAdd = 1;
                    }
                }

                for (int i = 0; i < this.notAllocatedAvailableMutingZonesArray.Count; i++)
                {
                    // The first gap starts at beam 0 or 1; every later gap starts one beam plus
                    // POINT_SEPARATION_BEGIN_END_ZONE past the end of the zone before it.
                    if (i == 0) //0
                    {
                        zoneMinValue = firstBeamAdd;
                    }
                    else
                    {
                        zoneMinValue = allocatedMutingZonesArray[i - 1].getZoneGlobalEnd() + 1 + POINT_SEPARATION_BEGIN_END_ZONE;
                    }

                    // The last gap ends at beamsNumber minus lastBeamAdd; others end
                    // POINT_SEPARATION_BEGIN_END_ZONE before the next zone's start. With 20 beams,
                    // no sync exclusion and a first zone starting at 0, the last gap ends at 19.
                    if (i == this.notAllocatedAvailableMutingZonesArray.Count - 1)
                    {
                        zoneMaxValue = beamsNumber - lastBeamAdd;
                    }
                    else
                    {
                        zoneMaxValue = allocatedMutingZonesArray[i].getZoneGlobalPosition() - POINT_SEPARATION_BEGIN_END_ZONE;
                    }
                    // Size is end minus start; availableZoneListFromSize turns the gap's seed zone
                    // into the list of candidates of that size.
                    maxSizeZoneDimensino = zoneMaxValue - zoneMinValue;
                    this.notAllocatedAvailableMutingZonesArray[i] =
                        this.availableZoneListFromSize(this.notAllocatedAvailableMutingZonesArray[i], maxSizeZoneDimensino,
                            AvailableZoneIn.NOT_ALLOCATED);
                }
            }
            else if (allocatedMutingZonesArray.Count == 0)
            {
                // Both add flags are still 0 on this path, so on a 20-beam model the single gap
                // gets size 20 - 1 - 0 - 0 = 19.
                maxSizeZoneDimensino = beamsNumber - 1 - firstBeamAdd - lastBeamAdd;
                this.notAllocatedAvailableMutingZonesArray[0] = this.availableZoneListFromSize(this.notAllocatedAvailableMutingZonesArray[0], maxSizeZoneDimensino,
                    AvailableZoneIn.NOT_ALLOCATED);

            }
            else
            {
                // The count has reached MAX_MUTING_ZONE, so every gap is left with no candidates.
                for (int i = 0; i < this.notAllocatedAvailableMutingZonesArray.Count; i++)
                {
                    this.notAllocatedAvailableMutingZonesArray[i] = new List<ZoneNew>();
                }
            }
        }

        /// <summary>
        /// In questo metodo vogliamo rappresentare le zone selezionabil in funzione di quelle allocate
        /// </summary>
        private List<List<ZoneNew>> availableMutingZoneTypesFromAllocatedMutingZone(List<ZoneNew> allocatedZonesList,
            AvailableZoneIn fromAllocatedOrNotAllocated, bool syncExclusionRule)
        {
            // Produces Count + 1 minus the numeric value of fromAllocatedOrNotAllocated lists,
            // each holding one MutingZone built from a start beam. The first starts at 0, or at 1
            // when there is no sync exclusion and the last zone ends on the final beam; each later
            // one starts one beam plus POINT_SEPARATION_BEGIN_END_ZONE past the preceding zone's
            // end.
            List<List<ZoneNew>> notAllocatedAvailableMutingZonesArray = new List<List<ZoneNew>>();
            int listZoneNumber, listZoneNumberTEMP;
            ushort firstBeamAdd = 0;   //var di stato  per vedere se provengono da delle esclusioni precedenti
            List<ZoneNew>[] listOfZones;
            ushort temp = (ushort)fromAllocatedOrNotAllocated;

            listZoneNumber = allocatedZonesList.Count - 1;

            // listZoneNumberTEMP + 1 works out to Count + 1 - temp, the array length, so the loop
            // below fills every slot.
            listZoneNumberTEMP = (listZoneNumber + 1) - temp;

            listOfZones = new List<ZoneNew>[allocatedZonesList.Count + 1 - temp];
            if (!syncExclusionRule && allocatedZonesList.Count > 0)
            {
                if (allocatedZonesList[allocatedZonesList.Count - 1].getZoneGlobalEnd() == this.getSG4EModelID().BeamsNumber - 1)
                {
                    firstBeamAdd = 1;
                }

                if (allocatedZonesList[0].getZoneGlobalPosition() == 0)
                {
                }
            }

            for (int i = 0; i < listZoneNumberTEMP + 1; i++)
            {
                listOfZones[i] = new List<ZoneNew>();

                if (i == 0)
                {
                    listOfZones[i].Add(new MutingZone(firstBeamAdd));
                }
                else
                {
                    listOfZones[i].Add(new MutingZone((ushort)(allocatedZonesList[i - 1].getZoneGlobalEnd() + POINT_SEPARATION_BEGIN_END_ZONE + 1)));
                }

                notAllocatedAvailableMutingZonesArray.Add(listOfZones[i]);
            }

            return notAllocatedAvailableMutingZonesArray;
        }

        /// <summary>
        /// Equal only to another SG4EConfigurationACMMuting or subclass whose common settings,
        /// muting fields and allocated zones all match; zones are compared in order with each
        /// zone's Equals, so the same zones in another order are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            SG4EConfigurationACMMuting objAsConfigurationACM = obj as SG4EConfigurationACMMuting;
            if (objAsConfigurationACM == null)
            {
                return false;
            }

            return base.Equals(objAsConfigurationACM)
                && this.mutingSelectionTL == objAsConfigurationACM.mutingSelectionTL
                && this.mutingTimeout.Equals(objAsConfigurationACM.mutingTimeout)
                && this.overrideImpulsiveMantained == objAsConfigurationACM.overrideImpulsiveMantained
                && this.overrideRestartMode == objAsConfigurationACM.overrideRestartMode
                && this._overrideTimeoutMinutes == objAsConfigurationACM._overrideTimeoutMinutes
                && this._T12MaxSeconds == objAsConfigurationACM._T12MaxSeconds
                && this._T12Multiplier == objAsConfigurationACM._T12Multiplier
                && this._TMutingDelay == objAsConfigurationACM._TMutingDelay
                && this.allocatedMutingZonesArray.SequenceEqual<ZoneNew>(objAsConfigurationACM.getAllocatedMutingZonesArray())
                && this._partialMuting == objAsConfigurationACM._partialMuting;
        }

        /// <summary>
        /// Turning partial muting off also clears the allocated zones through
        /// setAllocatedMutingZones, which rebuilds the candidate lists under the rule that now
        /// applies; the field is written first so that rebuild sees the new value. Turning it on
        /// leaves zones and candidate lists unchanged.
        /// </summary>
        public bool PartialMuting
        {
            get { return this._partialMuting; }
            set
            {
                this._partialMuting = value;

                if (!value)
                {
                    this.setAllocatedMutingZones(new List<MutingZone>());
                }
            }
        }

        public MutingFilterOffOn MutingFilter { get; set; }

        /// <summary>
        /// Accepts 1 to 256 inclusive; anything else throws ArgumentOutOfRangeException and keeps
        /// the old value, e.g. 256 is stored and 257 throws.
        /// </summary>
        public int OverrideTimeoutMinutes
        {
            get
            {
                return this._overrideTimeoutMinutes;
            }
            set
            {
                if (value < OVERRIDE_TIMEOUT_MINUTES_MIN || value > OVERRIDE_TIMEOUT_MINUTES_MAX)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                else
                {
                    this._overrideTimeoutMinutes = value;

                }
            }
        }

        /// <summary>
        /// Same pattern with bounds of 1 to 16 seconds.
        /// </summary>
        public int T12MaxSeconds
        {
            get
            {
                return this._T12MaxSeconds;
            }
            set
            {
                if (value < T12_MAX_SEC_MIN || value > T12_MAX_SEC_MAX)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                else
                {
                    this._T12MaxSeconds = value;
                }
            }
        }

        /// <summary>
        /// Same pattern with bounds of 1 to 16.
        /// </summary>
        public int T12Multiplier
        {
            get
            {
                return this._T12Multiplier;
            }
            set
            {
                if (value < T12_MULTIPLIER_MIN || value > T12_MULTIPLIER_MAX)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                else
                {
                    this._T12Multiplier = value;
                }
            }
        }

        /// <summary>
        /// Accepts 0 to 1000 ms inclusive; e.g. 1000 is stored, while -1 or 1001 throws and keeps
        /// the old value.
        /// </summary>
        public int TMutingDelay
        {
            get
            {
                return this._TMutingDelay;
            }
            set
            {
                if (value < TMUTING_DELAY_MS_MIN || value > TMUTING_DELAY_MS_MAX)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
                else
                {
                    this._TMutingDelay = value;
                }
            }
        }
    }
}
