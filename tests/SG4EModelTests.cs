/*
 * Checks the SG4-E configuration model: each configuration kind survives a round trip through a
 * plain and a complemented sub-block, and zone setters refuse bad lists and keep the old one. A
 * cascade report's programming ID follows its configurations, curtains and cascades refuse
 * configurations made for another position, and the configuration password yields a CRC-32. The
 * helpers muting, blanking and report fix every other argument, so each test varies only the part
 * it checks.
 */
using System;
using System.Collections.Generic;
using SafetyProtocol;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;
using Xunit;
using CascadePosition = SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon.CascadePosition;
using ACMCommon = SG4E.SG4ELightCurtainModel.SG4EConfigurationACMCommon;
using Muting = SG4E.SG4ELightCurtainModel.SG4EConfigurationACMMuting;

namespace NorvaNo.Tests
{
    public class SG4EModelTests
    {
        private static readonly SG4EModelID Model14 = new SG4EModelID(SG4EModelID.SG4EResolution.RES_14, 48);
        private static readonly SG4EModelID Model30 = new SG4EModelID(SG4EModelID.SG4EResolution.RES_30, 24);

        /// <summary>
        /// Every argument but the position, last position and zones is fixed, so two calls with
        /// equal arguments build equal configurations, which the programming ID test relies on.
        /// </summary>
        private static Muting muting(CascadePosition position, CascadePosition last, params MutingZone[] zones)
        {
            return new Muting(Model14, position, last, ACMCommon.PNPNPNSelection.NPN, ACMCommon.ReductionRange.SHORT, ACMCommon.EDMEnable.ENABLED,
                ACMCommon.RestartMode.AUTO, ACMCommon.Coding.CODE2, Muting.MutingSelectionTL.L, new SG4EMutingTimeoutValueFinite(120), new List<MutingZone>(zones),
                Muting.OverrideImpulsiveMantained.EDGE, Muting.OverrideRestartMode.AUTO, true, Muting.MutingFilterOffOn.ON, 256, 9, 3, 700);
        }

        private static SG4EConfigurationACMBlanking blanking(params BlankingZoneBase[] zones)
        {
            // Blanking is always built on Model30 as SLAVE1 of a cascade ending at SLAVE2.
            return new SG4EConfigurationACMBlanking(Model30, CascadePosition.SLAVE1, CascadePosition.SLAVE2, ACMCommon.PNPNPNSelection.PNP, ACMCommon.ReductionRange.LONG,
                ACMCommon.EDMEnable.DISABLED, ACMCommon.RestartMode.MANUAL, ACMCommon.Coding.CODE1, 1, new List<BlankingZoneBase>(zones));
        }

        private static SG4ECascadeReport report(params SG4EConfiguration[] configurations)
        {
            List<ConfigurationDeviceInformation> devices = new List<ConfigurationDeviceInformation>();
            foreach (SG4EConfiguration configuration in configurations)
            {
                // Serial numbers differ per curtain because the list's current count is appended.
                devices.Add(new ConfigurationDeviceInformation(new SerialNumber("12345678" + devices.Count), new SoftwareVersion(1, 2, 3, 4)));
            }
            // The user, time, software and location data are fixed, so in the tests below only the
            // configurations differ between reports.
            return new SG4ECascadeReport(new SG4ESafetySystemConfiguration(new List<SG4EConfiguration>(configurations)), devices,
                new ConfigurationGUIInformation(new User(UserType.INTEGRATOR), new DateTime(2026, 1, 2, 3, 4, 5), new SoftwareVersion(2, 0, 0, 1)), new Location("Line 4"));
        }

        [Fact]
        public void ConfigurationsComeBackFromTheirSubBlockEqualWithTheSameID()
        {
            // Both tolerances are set on the floating zone, so the round trip has to carry them.
            FloatingBlankingZonePartialSurveillance floating = new FloatingBlankingZonePartialSurveillance(4, 15) { LogicalPositionTolerance = 2, LogicalDimensionTolerance = 1 };
            Muting infinite = muting(CascadePosition.MASTER, CascadePosition.SLAVE1, new MutingZone(3, 0), new MutingZone(5, 10));
            // The infinite timeout replaces the finite 120 set by the helper, so both timeout
            // kinds are covered.
            infinite.setMutingTimeout(new SG4EMutingTimeoutValueInfinite());
            SG4EConfiguration[] configurations =
            {
                muting(CascadePosition.SLAVE2, CascadePosition.SLAVE2, new MutingZone(4, 2), new MutingZone(2, 20), new MutingZone(1, 46)),
                infinite,
                blanking(new SG4EFixedBlankingZone(Model30, 2, 1), new FixedBlankingIncreasedToleranceBottom(3, 6), floating),
                new SG4EConfigurationBCM(Model30)
            };

            // The same sub-block appears twice, once complemented, so each configuration is
            // written twice and both copies must parse back.
            Message message = new Message(new MessageItemComplemented(new SG4ELCConfigurationMessageSubBlock()), new MessageItem(new SG4ELCConfigurationMessageSubBlock()));
            foreach (SG4EConfiguration configuration in configurations)
            {
                object[] values;
                // The clone is written as the second value, so the round trip also checks that
                // clone gives an equal configuration.
                byte[] rest = message.parse(message.toArray(configuration, configuration.clone()), out values);

                Assert.Empty(rest);
                Assert.Equal(configuration, values[0]);
                Assert.Equal(configuration, values[1]);
                // Equality alone does not show the ID survives, so the ID is compared after
                // parsing as well.
                Assert.Equal(configuration.getConfigurationID(), ((SG4EConfiguration)values[0]).getConfigurationID());
            }
            // Two muting configurations with different settings must not share an ID.
            Assert.NotEqual(configurations[0].getConfigurationID(), configurations[1].getConfigurationID());
        }

        [Fact]
        public void OverlappingOrOutOfRangeZonesAreRefused()
        {
            // The starting list holds one zone, and every refused setter below must leave it
            // unchanged, as the last muting assert shows.
            Muting configuration = muting(CascadePosition.MASTER, CascadePosition.MASTER, new MutingZone(3, 5));

            Assert.Throws<SG4EMutingConfigurationMutingZonesException>(() => configuration.setAllocatedMutingZones(new List<MutingZone> { new MutingZone(4, 5), new MutingZone(2, 8) }));
            Assert.Throws<SG4EMutingConfigurationMutingZonesException>(() => configuration.setAllocatedMutingZones(new List<MutingZone> { new MutingZone(4, 46) }));
            // The constructor runs the same zone check, so an invalid list never yields a
            // configuration.
            Assert.Throws<SG4EMutingConfigurationMutingZonesException>(() => muting(CascadePosition.MASTER, CascadePosition.MASTER, new MutingZone(2, 0), new MutingZone(2, 46)));
            Assert.Equal(new List<MutingZone> { new MutingZone(3, 5) }, configuration.getAllocatedMutingZonesArray());

            SG4EConfigurationACMBlanking blank = blanking();
            // Each of these three lists is refused, and the empty list set by the helper stays in
            // place.
            Assert.Throws<SG4EBlankingConfigurationBlankingZonesException>(() => blank.setAllocatedBlankingZoneList(new List<BlankingZoneBase> { new FixedBlankingZone(3, 22) }));
            Assert.Throws<SG4EBlankingConfigurationBlankingZonesException>(() => blank.setAllocatedBlankingZoneList(
                new List<BlankingZoneBase> { new SG4EFixedBlankingZone(Model30, 3, 4), new SG4EFixedBlankingZone(Model30, 2, 7) }));
            Assert.Throws<SG4EBlankingConfigurationBlankingZonesException>(() => blank.setAllocatedBlankingZoneList(
                new List<BlankingZoneBase> { new SG4EFixedBlankingZone(Model30, 3, 4) { LogicalPositionTolerance = 3 } }));
            Assert.Empty(blank.getAllocatedBlankingZoneList());
        }

        [Fact]
        public void ProgrammingIDIsZeroForBCMAndFollowsTheConfigurationsOtherwise()
        {
            // A cascade of BCM configurations always reports programming ID zero.
            Assert.Equal(new SafetySystemProgrammingID(0), report(new SG4EConfigurationBCM(Model14), new SG4EConfigurationBCM(Model14)).SafetySystemProgrammingID);

            // Muting configurations give a non-zero ID that is equal for equal configurations and
            // changes when only one zone is added to the second curtain.
            SafetySystemProgrammingID id = report(muting(CascadePosition.MASTER, CascadePosition.SLAVE1), muting(CascadePosition.SLAVE1, CascadePosition.SLAVE1)).SafetySystemProgrammingID;
            Assert.NotEqual(0u, id.getID());
            Assert.Equal(id, report(muting(CascadePosition.MASTER, CascadePosition.SLAVE1), muting(CascadePosition.SLAVE1, CascadePosition.SLAVE1)).SafetySystemProgrammingID);
            Assert.NotEqual(id, report(muting(CascadePosition.MASTER, CascadePosition.SLAVE1), muting(CascadePosition.SLAVE1, CascadePosition.SLAVE1, new MutingZone(2, 3))).SafetySystemProgrammingID);
        }

        [Fact]
        public void CurtainAndCascadeRefuseConfigurationsForAnotherPosition()
        {
            Muting slave = muting(CascadePosition.SLAVE1, CascadePosition.SLAVE2);

            // A curtain must be given the configuration's own position and last position, and each
            // kind of mismatch throws its own exception type.
            Assert.Throws<CascadePositionNotValidException>(() => new SG4ELightCurtain(Model14, slave, CascadePosition.MASTER, CascadePosition.SLAVE2));
            Assert.Throws<CascadeConfigurationNotValidException>(() => new SG4ELightCurtain(Model14, slave, CascadePosition.SLAVE1, CascadePosition.SLAVE1));
            // A one-curtain cascade cannot hold a configuration whose last position is SLAVE2.
            Assert.Throws<CascadeConfigurationNotValidException>(() => new SG4ESafetySystemConfiguration(new List<SG4EConfiguration> { slave }));
            // With matching positions the curtain keeps the same configuration object, not a copy.
            Assert.Same(slave, new SG4ELightCurtain(Model14, slave, CascadePosition.SLAVE1, CascadePosition.SLAVE2).getConfiguration());
        }

        [Fact]
        public void PasswordCRC()
        {
            // A digit text is hashed to the asserted CRC-32, a text of 0x and eight hex digits is
            // taken as the value itself, and empty and null both give zero.
            Assert.Equal(0xCBF43926u, new SG4ELCConfigurationPassword("123456789").getPasswordCRC32());
            Assert.Equal(0x0000ABCDu, new SG4ELCConfigurationPassword("0x0000abcd").getPasswordCRC32());
            Assert.Equal(0u, new SG4ELCConfigurationPassword(string.Empty).getPasswordCRC32());
            Assert.Equal(0u, new SG4ELCConfigurationPassword((string)null).getPasswordCRC32());
        }
    }
}
