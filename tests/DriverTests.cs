using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using SGDongleStandIn;
using UIController.ViewModels.LogManagementMode;
using UIController.ViewModels.ReportsManagementMode;
using Xunit;

namespace NorvaNo.Tests
{
    /// <summary>
    /// The driver's jobs, and what the log and reports modes make of them, against the SG dongle
    /// stand-in. They run inside the network namespace that stubs/SGDongleStandIn/netns.sh makes
    /// (bash .ci/run), which gives the addresses.
    /// </summary>
    public class DriverTests : IDisposable
    {
        private static readonly SG4EModelID Model = new SG4EModelID(SG4EModelID.SG4EResolution.RES_14, 32);
        private static readonly SoftwareVersion Firmware = new SoftwareVersion(2, 1, 0, 0);
        private static readonly string[] Serials = { "LC0000001", "LC0000002" };
        /// <summary>
        /// Fixed values, so that what is read back and the programming log's dates and user can be
        /// compared with them.
        /// </summary>
        private static readonly ConfigurationGUIInformation Programming = new ConfigurationGUIInformation(new User(UserType.INTEGRATOR), new DateTime(2026, 3, 4, 5, 6, 7), new SoftwareVersion(1, 0, 0, 0));
        private static readonly Location Line = new Location("Line 4");

        /// <summary>
        /// Field initializers call address, so a missing variable fails the test's construction
        /// with a message naming it.
        /// </summary>
        private readonly IPAddress host = address("NORVANO_HOST_IP");
        private readonly IPAddress dongleAddress = address("NORVANO_DONGLE_IP");
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a new driver; device and
        /// system stay null until start and connect set them.
        /// </summary>
        private readonly ISafetyDriver driver = new SG4E.SG4EDriver.SG4EDriver();
        private StandIn device;
        private SG4ESafetySystem system;

        private static IPAddress address(string variable)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            // This check replaces the ArgumentNullException that IPAddress.Parse would throw with
            // a message saying where to run.
            if (value == null)
            {
                throw new InvalidOperationException(variable + " is not set: run the tests inside the stand-in's network namespace (bash .ci/run).");
            }
            return IPAddress.Parse(value);
        }

        /// <summary>
        /// Starts a device with the given number of curtains (0: a cloner).
        /// </summary>
        private void start(int curtains, params string[] options)
        {
            // The serial, firmware and MAC match what cascade gives the dongle model. Extra
            // options go after the defaults. With 0 curtains the curtain list joins to nothing.
            device = new StandIn(new[] { "--ip", dongleAddress.ToString(), "--serial", "DGL000001", "--firmware", "3.0.0.0", "--mac", "00-11-22-33-44-55",
                "--curtains", string.Join(",", Enumerable.Repeat(Model.Name, curtains)), "--lc-serials", string.Join(",", Serials), "--lc-firmware", Firmware.ToString() }.Concat(options).ToArray());
            device.Start();
        }

        /// <summary>
        /// Starts a device and connects to it, as the given user, through a cascade that matches it.
        /// </summary>
        private ISafetyDriverCommands connect(int curtains, UserType user = UserType.INTEGRATOR, params string[] options)
        {
            start(curtains, options);
            system = cascade(curtains);
            // A failed connect stops the test here, so callers always receive the commands of a
            // connected driver.
            Assert.Equal(CommandResult.SUCCESS, driver.connect(system, new User(user)));
            return driver.getCommands();
        }

        private SG4ESafetySystem cascade(int curtains)
        {
            SGDongleModelID dongleModel = new SGDongleModelID();
            SGDongle dongle = new SGDongle(new ConfigurationDeviceInformation(), new SoftwareVersion(3, 0, 0, 0), dongleModel, new SerialNumber("DGL000001"),
                new MACAddress(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }), dongleAddress, IPAddress.Parse("255.255.255.0"), new SGDongleState(dongleModel)) { Hostname = new Hostname() };
            // Curtain i takes Serials[i], its position from getCascadePositionFromIndex(i) and the
            // last position from index curtains - 1. For 2 curtains that is positions 0 and 1,
            // both marked with index 1 as last.
            List<SG4ELightCurtain> lightCurtains = Enumerable.Range(0, curtains).Select(i => new SG4ELightCurtain(new ConfigurationDeviceInformation(new SerialNumber(Serials[i]), Firmware), Firmware,
                Model, new SerialNumber(Serials[i]), SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(curtains - 1))).ToList();
            // NetworkBoard is set to the host address, as discovery would report it.
            return new SG4ESafetySystem(dongle, lightCurtains, false) { NetworkBoard = host };
        }

        private static List<SG4EConfiguration> configurations(int curtains)
        {
            // One ACM muting configuration per position, built the same way as cascade, so
            // Assert.Equal against read-back configurations compares element by element.
            return Enumerable.Range(0, curtains).Select(i => (SG4EConfiguration)new SG4EConfigurationACMMuting(Model, SG4ESafetySystem.getCascadePositionFromIndex(i),
                SG4ESafetySystem.getCascadePositionFromIndex(curtains - 1))).ToList();
        }

        private SG4ECascadeReport report()
        {
            // Always a two-curtain report carrying both serials and their firmware, so tests that
            // write it connect with 2 curtains.
            return new SG4ECascadeReport(new SG4ESafetySystemConfiguration(configurations(2)),
                Serials.Select(s => new ConfigurationDeviceInformation(new SerialNumber(s), Firmware)).ToList(), Programming, Line);
        }

        private ReadConfigurationResult read(ISafetyDriverCommands commands)
        {
            ReadConfigurationResult result;
            // readSafetySystemConfiguration fills result through out; the command must succeed
            // before the result is used.
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemConfiguration(out result));
            return result;
        }

        private void writeAndConfirm(ISafetyDriverCommands commands)
        {
            // A write takes effect only through the confirm that follows it; the tests below show
            // reject undoing it.
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemConfiguration(report()));
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemConfiguration());
        }

        public void Dispose()
        {
            // Tests that never connect, or whose connect failed, leave system null or unconnected,
            // so disconnect is skipped.
            if (system != null && system.IsConnected)
            {
                driver.disconnect();
            }
            if (device != null)
            {
                device.Stop();
            }
        }


        [Fact]
        public void RefusesACascadeThatDiffersFromTheDevice()
        {
            start(2);

            Assert.Equal(CommandResult.FAIL, driver.connect(cascade(1), new User(UserType.INTEGRATOR)));
            Assert.IsType<DiscoveredSafetySystemConnectedSafetySystemMismatchException>(driver.getLastException());
        }

        [Fact]
        public void WrittenConfigurationIsReadBackOnceConfirmed()
        {
            ISafetyDriverCommands commands = connect(2);

            writeAndConfirm(commands);

            Assert.True(read(commands).IsConsistent);
            // Once confirmed and read back, each curtain holds its written configuration and the
            // system holds the report's location and programming information.
            Assert.Equal(configurations(2), system.getLightCurtains().Select(c => c.getConfiguration()));
            Assert.Equal(Line, system.Location);
            Assert.Equal(Programming, system.ProgrammingGUIInformation);
        }

        [Fact]
        public void RejectedConfigurationLeavesTheDeviceAsItWas()
        {
            ISafetyDriverCommands commands = connect(2);

            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemConfiguration(report()));
            Assert.Equal(CommandResult.SUCCESS, commands.rejectSafetySystemConfiguration());

            Assert.True(read(commands).IsConsistent);
            Assert.All(system.getLightCurtains(), c => Assert.IsType<SG4EConfigurationBCM>(c.getConfiguration()));
        }

        [Fact]
        public void WrongOldPasswordIsRefusedAndThePartlyProgrammedCascadeReadsInconsistent()
        {
            ISafetyDriverCommands commands = connect(2);
            // Only the second curtain gets the wrong old password, so the write stops part way.
            system.getLightCurtains()[1].OldPassword = "wrong";

            Assert.Equal(CommandResult.INVALID_PASSWORD, commands.writeSafetySystemConfiguration(report()));
            // The driver keeps the details of the refused password for callers to inspect.
            Assert.NotNull(driver.getSafetyProtocolInvalidPassword());

            // The first curtain took the configuration, the second did not.
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemConfiguration());
            // The confirm succeeds even though only one curtain was programmed, and the read then
            // reports the cascade as inconsistent.
            Assert.False(read(commands).IsConsistent);
        }

        [Fact]
        public void ErasedCascadeReadsBlankOnceConfirmedAndKeepsItsConfigurationWhenRejected()
        {
            ISafetyDriverCommands commands = connect(2);
            writeAndConfirm(commands);

            // Erasing is two-phase as well: after a reject the written configurations read back
            // unchanged.
            Assert.Equal(CommandResult.SUCCESS, commands.eraseSafetySystemConfiguration());
            Assert.Equal(CommandResult.SUCCESS, commands.rejectSafetySystemConfiguration());
            Assert.True(read(commands).IsConsistent);
            Assert.Equal(configurations(2), system.getLightCurtains().Select(c => c.getConfiguration()));

            Assert.Equal(CommandResult.SUCCESS, commands.eraseSafetySystemConfiguration());
            // An erase that is confirmed returns every curtain to a BCM configuration.
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemConfiguration());
            Assert.True(read(commands).IsConsistent);
            Assert.All(system.getLightCurtains(), c => Assert.IsType<SG4EConfigurationBCM>(c.getConfiguration()));
        }

        [Fact]
        public void TeachInFindsTheInterruptedBeams()
        {
            // The slash splits the interrupted beams by curtain: curtain 0 has beams 3, 4, 5 and
            // 10 blocked, and curtain 1 has beams 0 and 31 blocked.
            ISafetyDriverCommands commands = connect(2, UserType.INTEGRATOR, "--interrupted", "3,4,5,10/0,31");

            TeachInResult result;
            Assert.Equal(CommandResult.SUCCESS, commands.executeSafetySystemTeachIn(out result, 0));
            // Adjacent blocked beams merge into one zone: 3, 4 and 5 give position 3 with size 3,
            // and beam 10 alone gives position 10 with size 1.
            Assert.Equal(new[] { "3+3", "10+1" }, ((SG4ETeachInResultMutingBlanking)result).Zones.Select(z => z.Position + "+" + z.Size));

            // Both end beams blocked: the curtain cannot synchronise.
            Assert.Equal(CommandResult.SUCCESS, commands.executeSafetySystemTeachIn(out result, 1));
            Assert.IsType<SG4ETeachInErrorNoSync>(result);
        }

        [Fact]
        public void PushedStatesRaiseDeviceStateUpdated()
        {
            int updates = 0;
            // The events may arrive on another thread, so the count is kept with Interlocked.
            driver.getEvents().DeviceStateUpdated += (sender, e) => Interlocked.Increment(ref updates);
            ISafetyDriverCommands commands = connect(1, UserType.INTEGRATOR, "--interrupted", "7");

            // Longer than the 3 s the driver waits for a dongle state.
            Thread.Sleep(4000);

            // Only a lower bound is checked, as the number of pushed states over 4 s can vary.
            Assert.True(updates >= 4);
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemState());
            SG4EBeam[] beams = ((SG4EStateCommon)system.getLightCurtains()[0].getState()).getBeams();
            Assert.Equal(new[] { 7 }, Enumerable.Range(0, beams.Length).Where(b => beams[b].getBeamDigitalLevel() == Beam.BeamDigitalLevel.BEAM_OFF));
        }

        [Fact]
        public void LogHoldsTheRecordedStatesUntilErased()
        {
            ISafetyDriverCommands commands = connect(2);
            writeAndConfirm(commands);

            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemLogRepository());
            // The read stores the log on the dongle model, where the test reads it.
            SafetySystemLogRepository log = system.getDongle().SafetySystemLogRepository;
            // As it left the factory, then as each curtain took its configuration.
            Assert.Equal(3, log.States.Count);
            // Each log entry holds one state per curtain: all BCM muting in the first entry, all
            // ACM muting in the last.
            Assert.All(log.States.First(), s => Assert.IsType<SG4EStateBCMMuting>(s));
            Assert.All(log.States.Last(), s => Assert.IsType<SG4EStateACMMuting>(s));
            // report() builds a new object on each call, so the report is matched by its
            // programming ID.
            Assert.Equal(report().SafetySystemProgrammingID, log.Report.SafetySystemProgrammingID);

            Assert.Equal(CommandResult.SUCCESS, commands.eraseSafetySystemLogRepository());
            // Erasing clears the model's repository to null; the next read brings back a
            // repository with no states, not null.
            Assert.Null(system.getDongle().SafetySystemLogRepository);
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemLogRepository());
            Assert.Empty(system.getDongle().SafetySystemLogRepository.States);
        }

        [Fact]
        public void ConnectionConfigurationIsReadAndWritten()
        {
            ISafetyDriverCommands commands = connect(1);

            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemConnectionConfiguration());
            Assert.Equal(new SafetySystemIPNetworkConnectionConfiguration(dongleAddress, IPAddress.Parse("255.255.255.0"), new Hostname(), false), system.EndPoint.ConnectionConfiguration);

            // Keeps the address but changes the mask, the hostname and the flag, so the read-back
            // shows every changed field.
            SafetySystemIPNetworkConnectionConfiguration changed = new SafetySystemIPNetworkConnectionConfiguration(dongleAddress, IPAddress.Parse("255.255.0.0"), new Hostname("line4"), true);
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemConnectionConfiguration(changed));
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemConnectionConfiguration());
            Assert.Equal(changed, system.EndPoint.ConnectionConfiguration);
        }

        [Fact]
        public void ProgrammingLogListsEachCurtainsProgrammingsTheLastFirst()
        {
            ISafetyDriverCommands commands = connect(2);
            writeAndConfirm(commands);

            // The log view model builds its entries by issuing commands through the connected
            // driver.
            List<ProgrammingLogEntryModel> log = LogManagementModeViewModel.readProgrammingLog(commands);

            // Eight entries, four per curtain, with the first curtain listed first.
            Assert.Equal(new[] { Serials[0], Serials[0], Serials[0], Serials[0], Serials[1], Serials[1], Serials[1], Serials[1] }, log.Select(e => e.SerialNumber));
            // Entry 4, the second curtain's first, is its latest programming, carrying the current
            // configuration ID, the programming date and the user; the entry after it has ID 0.
            Assert.Equal(system.getLightCurtains()[1].getConfiguration().getConfigurationID().getID(), log[4].ConfigurationID);
            Assert.Equal(Programming.getProgrammingDateTime(), log[4].Date);
            Assert.Equal(new User(UserType.INTEGRATOR), log[4].User);
            Assert.Equal(0u, log[5].ConfigurationID);
        }

        [Fact]
        public void ClonerKeepsTheConfirmedTemplateUntilErased()
        {
            ISafetyDriverCommands commands = connect(0);
            CloningConfigurationReportsRepository repository = system.CloningConfigurationReportsRepository;

            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemCloningConfigurationTemplateReportRepository(new SG4ECascadeReportCloner(new SG4ESafetySystemConfiguration(configurations(2)), Programming, Line)));
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemCloningConfigurationTemplateReportRepository());
            // A one-curtain template is written and then rejected, so the confirmed two-curtain
            // template must survive.
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemCloningConfigurationTemplateReportRepository(new SG4ECascadeReportCloner(new SG4ESafetySystemConfiguration(configurations(1)), Programming, Line)));
            Assert.Equal(CommandResult.SUCCESS, commands.rejectSafetySystemCloningConfigurationTemplateReportRepository());

            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemCloningConfigurationTemplateReportRepository());
            Assert.Equal(configurations(2), repository.TemplateSafetySystemConfigurationReport.SafetySystemConfiguration.Configurations);
            Assert.Equal(Line, repository.TemplateSafetySystemConfigurationReport.Location);

            Assert.Equal(CommandResult.SUCCESS, commands.eraseSafetySystemCloningConfigurationTemplateReportRepository());
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemCloningConfigurationTemplateReportRepository());
            // After erase and read the template is null, while the repository object itself stays.
            Assert.Null(repository.TemplateSafetySystemConfigurationReport);
        }

        [Fact]
        public void ClonerArchivesTheCascadesItClonedOntoUntilErased()
        {
            ISafetyDriverCommands commands = connect(0, UserType.INTEGRATOR, "--clone-onto", "LC0000007,LC0000008");
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemCloningConfigurationTemplateReportRepository(new SG4ECascadeReportCloner(new SG4ESafetySystemConfiguration(configurations(2)), Programming, Line)));
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemCloningConfigurationTemplateReportRepository());

            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemCloningConfigurationReportsRepository());
            // The reports view model must list exactly one entry, numbered 1, whose report carries
            // the target serials and the template's configurations.
            ReportsRepositoryEntryModel entry = ReportsManagementModeViewModel.getReports(system).Single();
            Assert.Equal(1, entry.Progressive);
            SafetySystemConfigurationReport archived = entry.Report;
            Assert.Equal(new[] { "LC0000007", "LC0000008" }, archived.ConfigurationsDeviceInformation.Select(d => d.getSerialNumber().getSerialNumber()));
            Assert.Equal(configurations(2), archived.SafetySystemConfiguration.Configurations);

            Assert.Equal(CommandResult.SUCCESS, commands.eraseSafetySystemCloningConfigurationReportsRepository());
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemCloningConfigurationReportsRepository());
            // An erased archive reads back empty rather than null.
            Assert.Empty(system.CloningConfigurationReportsRepository.Archive);
        }

        [Fact]
        public void MaintainerMayNotCommandTheDevice()
        {
            // A maintainer still connects, since connect asserts success, but commands are refused
            // by throwing UserNotAllowedException rather than by returning a result.
            ISafetyDriverCommands commands = connect(1, UserType.MAINTAINER);

            ReadConfigurationResult result;
            Assert.Throws<UserNotAllowedException>(() => commands.readSafetySystemConfiguration(out result));
        }
    }
}
