/*
 * Models a light curtain whose mechanical geometry (beam interaxis, diaphragm aperture, start and
 * end offsets) is looked up from the model ID's resolution. Only the 14 and 30 resolutions are
 * handled, and any other resolution throws NotImplementedException. The configuration type (ACM
 * muting, ACM blanking or BCM) decides which state object is created. It also decides which
 * formula the resolution and object-size methods use. Zone positions and sizes are turned from
 * logical beam indices into millimetres with the same geometry. The file also holds a minimal BCM
 * configuration and a beam type with no pulses.
 */
using System;
using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    public class SG4ELightCurtain : LightCurtain
    {
        #region attributes

        protected const double MECHANICAL_INTERAXIS_14_MM               = 9.36;
        protected const double MECHANICAL_DIAPHRAGM_APERTURE_14_MM      = 4;
        protected const double MECHANICAL_OFFSET_START_14_MM            = 5.9;
        protected const double MECHANICAL_OFFSET_END_14_MM              = 5.9;

        protected const double MECHANICAL_INTERAXIS_30_MM               = 18.72;
        protected const double MECHANICAL_DIAPHRAGM_APERTURE_30_MM      = 10.42;
        protected const double MECHANICAL_OFFSET_START_30_MM            = 7.2;
        protected const double MECHANICAL_OFFSET_END_30_MM              = 7.2;

        /// <summary>
        /// Cascade settings kept alongside the configuration; the muting-based constructors and the
        /// BCM branch of the configuration constructor store them here.
        /// </summary>
        protected SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration;
        protected SG4EConfigurationACMCommon.CascadePosition cascadePosition;
        /// <summary>
        /// Model ID whose Resolution selects every mechanical constant below and whose BeamsNumber
        /// gives the beam count; replacing it through setSG4EModelID changes all geometry results.
        /// </summary>
        protected SG4EModelID sg4eModelID;

        #endregion

        #region constructors

        /// <summary>
        /// Builds a device with firmware, serial and programming information and always starts in
        /// ACM muting, with a fresh muting configuration made from the cascade arguments.
        /// </summary>
        public SG4ELightCurtain(ConfigurationDeviceInformation deviceConfigurationInformation, SoftwareVersion firmwareVersion, SG4EModelID sg4eModelID, 
            SerialNumber serialNumber, SG4EConfigurationACMCommon.CascadePosition cascadePosition, SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration)  :
            base(sg4eModelID)
        {
            this.ConfigurationProgrammingDeviceInformation = deviceConfigurationInformation;
            this.FirmwareVersion = firmwareVersion;
            this.SerialNumber = serialNumber;
            
            this.sg4eModelID = sg4eModelID;
            this.configuration = new SG4EConfigurationACMMuting(sg4eModelID, cascadePosition, cascadeConfiguration);
            this.state = new SG4EStateACMMuting(sg4eModelID);

            this.cascadeConfiguration = cascadeConfiguration;
            this.cascadePosition = cascadePosition;
        }

        /// <summary>
        /// Accepts a ready configuration and picks the matching state; for either ACM type the
        /// configuration's own cascade position and configuration must equal the arguments, or a
        /// dedicated exception is thrown before any state is set.
        /// </summary>
        public SG4ELightCurtain(SG4EModelID sg4eModelID, SG4EConfiguration configuration, SG4EConfigurationACMCommon.CascadePosition cascadePosition, SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration)  :
            base(sg4eModelID)
        {
            this.sg4eModelID = sg4eModelID;
            this.configuration = configuration;

            if (configuration is SG4EConfigurationACMBlanking)
            {
                if (!(configuration as SG4EConfigurationACMBlanking).getCascadePosition().Equals(cascadePosition))
                {
                    throw new CascadePositionNotValidException();
                }
                if (!(configuration as SG4EConfigurationACMBlanking).getCascadeConfiguration().Equals(cascadeConfiguration))
                {
                    throw new CascadeConfigurationNotValidException();
                }

                this.state = new SG4EStateACMBlanking(sg4eModelID);
            }
            else if (configuration is SG4EConfigurationACMMuting)
            {
                if (!(configuration as SG4EConfigurationACMMuting).getCascadePosition().Equals(cascadePosition))
                {
                    throw new CascadePositionNotValidException();
                }
                if (!(configuration as SG4EConfigurationACMMuting).getCascadeConfiguration().Equals(cascadeConfiguration))
                {
                    throw new CascadeConfigurationNotValidException();
                }

                this.state = new SG4EStateACMMuting(sg4eModelID);
            }
            else if (configuration is SG4EConfigurationBCM)
            {
                // BCM configurations carry no cascade values to check against, so the arguments
                // are stored directly.
                state = new SG4EStateBCMMuting(sg4eModelID);
                this.cascadePosition = cascadePosition;
                this.cascadeConfiguration = cascadeConfiguration;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Minimal constructor: ACM muting configuration and state built from the model ID and
        /// cascade arguments.
        /// </summary>
        public SG4ELightCurtain( SG4EModelID sg4eModelID, SG4EConfigurationACMCommon.CascadePosition cascadePosition, SG4EConfigurationACMCommon.CascadePosition cascadeConfiguration)  :
            base(sg4eModelID)
        {
            this.configuration = new SG4EConfigurationACMMuting(sg4eModelID, cascadePosition, cascadeConfiguration);
            this.state = new SG4EStateACMMuting(sg4eModelID);

            this.cascadeConfiguration = cascadeConfiguration;
            this.cascadePosition = cascadePosition;
            this.sg4eModelID = sg4eModelID;
        }


        #endregion

        #region functions

        public override int getBeamsNumber()
        {
            return this.sg4eModelID.BeamsNumber;
        }

        /// <summary>
        /// Muting uses the plain mechanical resolution. In blanking with a reduced resolution r,
        /// the result is interaxis*(r+1)+aperture; for example, RES_14 with r=1 gives 9.36*2+4 =
        /// 22.72. BCM configurations throw.
        /// </summary>
        public override double getEffectiveResolution_MM()
        {
            if (this.configuration is SG4EConfigurationACMMuting)
            {
                return getMechanicalResolution_MM();
            }
            else if (this.configuration is SG4EConfigurationACMBlanking)
            {
                if ((this.configuration as SG4EConfigurationACMBlanking).ReducedResolution != 0)
                {
                    return getMechanicalInteraxis_MM() * ((this.configuration as SG4EConfigurationACMBlanking).ReducedResolution + 1) + getMechanicalDiaphragmAperture_MM();
                }
                else
                {
                    // Without a reduced resolution, the result is the largest of the mechanical
                    // resolution and each allocated zone's value, so zones can only widen it. A
                    // zone watching an object drops the aperture term. For example, a RES_30 zone
                    // with MaxInactiveBeams=2 and no object gives 18.72*3+10.42 = 66.58.
                    double max = getMechanicalResolution_MM();
                    double tmpSeresolution;
                    foreach (BlankingZoneBase blankingZone in (this.configuration as SG4EConfigurationACMBlanking).getAllocatedBlankingZoneList())
                    {
                        tmpSeresolution = -1;
                        if (blankingZone.HasUnderSurveillanceObject)
                        {
                            tmpSeresolution = getMechanicalInteraxis_MM() * (blankingZone.MaxInactiveBeams + 1);
                        }
                        else
                        {
                            tmpSeresolution = getMechanicalInteraxis_MM() * (blankingZone.MaxInactiveBeams + 1) + getMechanicalDiaphragmAperture_MM();
                        }

                        if (tmpSeresolution > max)
                        {
                            max = tmpSeresolution;
                        }
                    }
                    return max;
                }

            }
            else
            {
                throw new NotImplementedException();
            }
            
        }

        /// <summary>
        /// Reduced resolution in beams times interaxis; for example, RES_14 with r=2 gives 18.72.
        /// Any non-blanking configuration throws.
        /// </summary>
        public double getReducedResolution_MM()
        {
            if (this.configuration is SG4EConfigurationACMBlanking)
            {
                return (this.configuration as SG4EConfigurationACMBlanking).ReducedResolution * getMechanicalInteraxis_MM();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Muting, and blanking with no reduced resolution, report 0. Blanking with r gives
        /// interaxis*r-aperture; for example, RES_14 with r=1 gives 9.36-4 = 5.36. BCM throws.
        /// </summary>
        public double getNotInterceptableObjectMaximumDimension_MM()
        {
            if (this.configuration is SG4EConfigurationACMMuting)
            {
                return 0;
            }
            else if (this.configuration is SG4EConfigurationACMBlanking)
            {
                if ((this.configuration as SG4EConfigurationACMBlanking).ReducedResolution != 0)
                {
                    return getMechanicalInteraxis_MM() * (this.configuration as SG4EConfigurationACMBlanking).ReducedResolution - getMechanicalDiaphragmAperture_MM();
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public SG4EConfiguration getConfiguration()
        {
            // Returns null when the stored configuration is not an SG4EConfiguration.
            return this.configuration as SG4EConfiguration;
        }

        /// <summary>
        /// The state is swapped to match the new configuration type before the configuration itself
        /// is stored. An unsupported type throws before either is assigned, so the previous
        /// configuration and state stay in place.
        /// </summary>
        protected override void customSetConfiguration(SafetyDeviceConfiguration configuration)
        {

            if (configuration is SG4EConfigurationACMBlanking)
            {
                state =  new SG4EStateACMBlanking(sg4eModelID);
            }
            else if (configuration is SG4EConfigurationACMMuting)
            {
                state = new SG4EStateACMMuting(sg4eModelID);
            }
            else if (configuration is SG4EConfigurationBCM)
            {
                state = new SG4EStateBCMMuting(sg4eModelID);
            }
            else
            {
                throw new NotImplementedException();
            }

            // The cast yields null for a configuration that is not an SG4EConfiguration; only the
            // three types above get this far.
            this.configuration = configuration as SG4EConfiguration;
        }

        /// <summary>
        /// Returns null when the stored state is not an SG4EState.
        /// </summary>
        public SG4EState getState()
        {
            return this.state as SG4EState;
        }

        /// <summary>
        /// Replaces the state without checking that it matches the current configuration type.
        /// </summary>
        public void setState(SG4EState state)
        {
            this.state = state;
        }

        public SG4EModelID getSG4EModelID()
        {
            return this.sg4eModelID;
        }

        /// <summary>
        /// Only the model ID changes; configuration and state still belong to the old model, while
        /// geometry and beam count follow the new one.
        /// </summary>
        public void setSG4EModelID(SG4EModelID sg4eModelID)
        {
            this.sg4eModelID = sg4eModelID;
        }

        #endregion

        /// <summary>
        /// Get-Set of <see cref="SG4EConfigurationACMCommon.CascadePosition"/>
        /// </summary>
        public SG4EConfigurationACMCommon.CascadePosition CascadeConfiguration
        {
            get { return cascadeConfiguration; }
            set { cascadeConfiguration = value; }
        }

        /// <summary>
        /// Get-Set of <see cref="SG4EConfigurationACMCommon.CascadePosition"/>
        /// </summary>
        protected SG4EConfigurationACMCommon.CascadePosition CascadePosition 
        {
            get { return cascadePosition; }
            set { cascadePosition = value; }
        }

        #region MECHANICAL PARAMETERS

        /// <summary>
        /// See <see cref="getMechanicalInteraxis_MM"/>. 
        /// </summary>
        public override double getMechanicalInteraxis_MM()
        {
               
            // Resolutions other than RES_14 and RES_30 are not supported and throw; the three
            // getters below follow the same rule.
            if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_14)
            {
                return MECHANICAL_INTERAXIS_14_MM;
            }
            else if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_30)
            {
                return MECHANICAL_INTERAXIS_30_MM;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// See <see cref="getMechanicalDiaphragmAperture_MM"/>.
        /// </summary>
        public override double getMechanicalDiaphragmAperture_MM()
        {
            if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_14)
            {
                return MECHANICAL_DIAPHRAGM_APERTURE_14_MM;
            }
            else if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_30)
            {
                return MECHANICAL_DIAPHRAGM_APERTURE_30_MM;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// See <see cref="getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM"/>.
        /// </summary>
        public override double getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM()
        {
            if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_14)
            {
                return MECHANICAL_OFFSET_START_14_MM;
            }
            else if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_30)
            {
                return MECHANICAL_OFFSET_START_30_MM;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// See <see cref="getMechanicalOffset_DiaphragmEnd_ProtectedAreaEnd_MM"/>.
        /// </summary>
        public override double getMechanicalOffset_DiaphragmEnd_ProtectedAreaEnd_MM()
        {
            if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_14)
            {
                return MECHANICAL_OFFSET_END_14_MM;
            }
            else if (this.sg4eModelID.Resolution == SG4EModelID.SG4EResolution.RES_30)
            {
                return MECHANICAL_OFFSET_END_30_MM;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// This function calculates the protected area zone dimension based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the dimension </param>
        /// <returns>the zone dimension in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZoneDimension_MM(MutingZone zone)
        {
            // LogicalPosition minus LOGICAL_POSITION_OFFSET gives the zone's zero-based first
            // beam. A zone starting at beam 0 takes the protected-area start offset; any other
            // zone takes the gap interaxis-aperture. The end offset is chosen the same way by
            // whether the zone's last beam is the curtain's last.
            double offset_ProtectedAreaStart_DiaphragmStart_MM = (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET == 0) ? getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM() : getMechanicalInteraxis_MM() - getMechanicalDiaphragmAperture_MM();
            double offset_DiaphragmEnd_ProtectedAreaEnd_MM =  (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET + zone.LogicalDimension - 1 == this.getBeamsNumber() - 1) ? getMechanicalOffset_DiaphragmEnd_ProtectedAreaEnd_MM() : getMechanicalInteraxis_MM() - getMechanicalDiaphragmAperture_MM();
            // For example, on RES_14 a 3-beam zone at index 0 of a 10-beam curtain gives
            // 2*9.36+4+5.9+(9.36-4) = 33.98.
            return ((zone.LogicalDimension - 1) * getMechanicalInteraxis_MM() + getMechanicalDiaphragmAperture_MM() + offset_ProtectedAreaStart_DiaphragmStart_MM + offset_DiaphragmEnd_ProtectedAreaEnd_MM);
        }

        /// <summary>
        /// This function calculates the protected area zone dimension based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the dimension </param>
        /// <returns>the zone dimension in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZoneDimension_MM(BlankingZoneBase zone)
        {
            // Same computation as the muting-zone overload, applied to a blanking zone's logical
            // position and size.
            double offset_ProtectedAreaStart_DiaphragmStart_MM = (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET == 0) ? getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM() : getMechanicalInteraxis_MM() - getMechanicalDiaphragmAperture_MM();
            double offset_DiaphragmEnd_ProtectedAreaEnd_MM =  (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET + zone.LogicalDimension - 1 == this.getBeamsNumber() - 1) ? getMechanicalOffset_DiaphragmEnd_ProtectedAreaEnd_MM() : getMechanicalInteraxis_MM() - getMechanicalDiaphragmAperture_MM();
            return ((zone.LogicalDimension - 1) * getMechanicalInteraxis_MM() + getMechanicalDiaphragmAperture_MM() + offset_ProtectedAreaStart_DiaphragmStart_MM + offset_DiaphragmEnd_ProtectedAreaEnd_MM);
        }

        /// <summary>
        /// This function calculates the protected area zone position based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the position </param>
        /// <returns>the zone position in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZonePosition_MM(MutingZone zone)
        {
            // A zone at index 0 starts at 0. Otherwise the result is
            // interaxis*(index-1)+aperture+start offset; for example, RES_14 at index 2 gives
            // 9.36+4+5.9 = 19.26.
            return (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET == 0) ? 0 : getMechanicalInteraxis_MM()* (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET - 1) + getMechanicalDiaphragmAperture_MM() + getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM();
        }

        /// <summary>
        /// This function calculates the protected area zone position based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the position </param>
        /// <returns>the zone position in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZonePosition_MM(BlankingZoneBase zone)
        {
            // Same position formula as the muting-zone overload, for blanking zones.
            return (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET == 0) ? 0 : getMechanicalInteraxis_MM() * (zone.LogicalPosition - zone.LOGICAL_POSITION_OFFSET - 1) + getMechanicalDiaphragmAperture_MM() + getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM();
        }

        /// <summary>
        /// This function calculates the protected area zone position tolerance based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the position tolerance</param>
        /// <returns>the zone position tolerance in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZonePositionTolerance_MM(BlankingZoneBase zone)
        {
            // Tolerance in beams scaled by interaxis; for example, RES_30 with a tolerance of 2
            // gives 37.44.
            return getMechanicalInteraxis_MM() * zone.LogicalPositionTolerance;
        }

        /// <summary>
        /// This function calculates the protected area zone dimension tolerance based on the mechanical parameters.
        /// </summary>
        /// <param name="zone"> zone of which calculates the dimension tolerance</param>
        /// <returns>the zone dimension tolerance in millimeters</returns>
        /// <exception cref="NotImplementedException"> if the light curtain resolution is not defined </exception>
        public double getProtectedAreaZoneDimensionTolerance_MM(BlankingZoneBase zone)
        {
            // Same scaling applied to the dimension tolerance; for example, RES_14 with a
            // tolerance of 1 gives 9.36.
            return getMechanicalInteraxis_MM() * zone.LogicalDimensionTolerance;
        }
        #endregion        
    }

    /// <summary>
    /// Configuration with no settings beyond the model ID. It is what makes the light curtain use
    /// the BCM muting state, and the resolution methods above throw on it.
    /// </summary>
    public class SG4EConfigurationBCM : SG4EConfiguration
    {
        public SG4EConfigurationBCM(SG4EModelID modelID)
            : base(modelID)
        {}

        /// <summary>
        /// The model ID is the only content, so the clone is a new instance built from it.
        /// </summary>
        public override SafetyDeviceConfiguration clone()
        {
            return new SG4EConfigurationBCM(this.modelID as SG4EModelID);
        }

        /// <summary>
        /// Returns a fixed configuration ID, the same for every BCM configuration.
        /// </summary>
        public override ConfigurationID getConfigurationID()
        {
            return new ConfigurationID(0);
        }
    }

    public class SG4EBeam : Beam
    { 
        
        #region constructors
        /// <summary>
        /// Both beams carry an empty pulse array; the parameterless form starts with the beam on.
        /// </summary>
        public SG4EBeam(Beam.BeamDigitalLevel beamDigitalLevel) : base(new BeamPulse[0], beamDigitalLevel) {}
        public SG4EBeam() : base(new BeamPulse[0], BeamDigitalLevel.BEAM_ON) { }


        #endregion
    }
}
