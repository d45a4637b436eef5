using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SafetyManagers.DeviceManager.Driver;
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
    /// What the reports and log modes read and erase, through their view models' driver calls,
    /// against the SG dongle stand-in, inside the network namespace of stubs/SGDongleStandIn/netns.sh.
    /// </summary>
    public class ModesTests : IDisposable
    {
        private static readonly SG4EModelID Model = new SG4EModelID(SG4EModelID.SG4EResolution.RES_14, 32);
        private static readonly SoftwareVersion Firmware = new SoftwareVersion(2, 1, 0, 0);
        private static readonly string[] Serials = { "LC0000001", "LC0000002" };
        private static readonly ConfigurationGUIInformation Programming = new ConfigurationGUIInformation(new User(UserType.INTEGRATOR), new DateTime(2026, 3, 4, 5, 6, 7), new SoftwareVersion(1, 0, 0, 0));

        private readonly ISafetyDriver driver = new SG4E.SG4EDriver.SG4EDriver();
        private StandIn device;
        private SG4ESafetySystem system;

        private static IPAddress address(string variable)
        {
            return IPAddress.Parse(Environment.GetEnvironmentVariable(variable));
        }

        /// <summary>
        /// Starts a device with the given number of curtains (0: a cloner) and connects to it.
        /// </summary>
        private ISafetyDriverCommands connect(int curtains, params string[] options)
        {
            IPAddress dongleAddress = address("NORVANO_DONGLE_IP");
            device = new StandIn(new[] { "--ip", dongleAddress.ToString(), "--serial", "DGL000001", "--firmware", "3.0.0.0", "--mac", "00-11-22-33-44-55",
                "--curtains", string.Join(",", Enumerable.Repeat(Model.Name, curtains)), "--lc-serials", string.Join(",", Serials), "--lc-firmware", Firmware.ToString() }.Concat(options).ToArray());
            device.Start();
            SGDongleModelID dongleModel = new SGDongleModelID();
            SGDongle dongle = new SGDongle(new ConfigurationDeviceInformation(), new SoftwareVersion(3, 0, 0, 0), dongleModel, new SerialNumber("DGL000001"),
                new MACAddress(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 }), dongleAddress, IPAddress.Parse("255.255.255.0"), new SGDongleState(dongleModel)) { Hostname = new Hostname() };
            List<SG4ELightCurtain> lightCurtains = Enumerable.Range(0, curtains).Select(i => new SG4ELightCurtain(new ConfigurationDeviceInformation(new SerialNumber(Serials[i]), Firmware), Firmware,
                Model, new SerialNumber(Serials[i]), SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(curtains - 1))).ToList();
            system = new SG4ESafetySystem(dongle, lightCurtains, false) { NetworkBoard = address("NORVANO_HOST_IP") };
            Assert.Equal(CommandResult.SUCCESS, driver.connect(system, new User(UserType.INTEGRATOR)));
            return driver.getCommands();
        }

        private static SG4ESafetySystemConfiguration configuration()
        {
            return new SG4ESafetySystemConfiguration(Enumerable.Range(0, 2).Select(i => (SG4EConfiguration)new SG4EConfigurationACMMuting(Model,
                SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(1))).ToList());
        }

        private static void programCascade(ISafetyDriverCommands commands)
        {
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemConfiguration(new SG4ECascadeReport(configuration(),
                Serials.Select(s => new ConfigurationDeviceInformation(new SerialNumber(s), Firmware)).ToList(), Programming, new Location("Line 4"))));
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemConfiguration());
        }

        public void Dispose()
        {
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
        public void ProgrammingLogListsEachCurtainsProgrammingsTheLastFirst()
        {
            ISafetyDriverCommands commands = connect(2);
            programCascade(commands);

            List<ProgrammingLogEntryModel> log = LogManagementModeViewModel.readProgrammingLog(commands);

            Assert.Equal(new[] { Serials[0], Serials[0], Serials[0], Serials[0], Serials[1], Serials[1], Serials[1], Serials[1] }, log.Select(e => e.SerialNumber));
            Assert.Equal(system.getLightCurtains()[1].getConfiguration().getConfigurationID().getID(), log[4].ConfigurationID);
            Assert.Equal(Programming.getProgrammingDateTime(), log[4].Date);
            Assert.Equal(new User(UserType.INTEGRATOR), log[4].User);
            Assert.Equal(0u, log[5].ConfigurationID);
        }


        [Fact]
        public void ReportsArchiveIsListedNumberedFromOne()
        {
            ISafetyDriverCommands commands = connect(0, "--clone-onto", "LC0000007,LC0000008");
            Assert.Equal(CommandResult.SUCCESS, commands.writeSafetySystemCloningConfigurationTemplateReportRepository(new SG4ECascadeReportCloner(configuration(), Programming, new Location("Line 4"))));
            Assert.Equal(CommandResult.SUCCESS, commands.confirmSafetySystemCloningConfigurationTemplateReportRepository());
            Assert.Equal(CommandResult.SUCCESS, commands.readSafetySystemCloningConfigurationReportsRepository());

            ReportsRepositoryEntryModel entry = ReportsManagementModeViewModel.getReports(system).Single();

            Assert.Equal(1, entry.Progressive);
            Assert.Equal(new[] { "LC0000007", "LC0000008" }, entry.Report.ConfigurationsDeviceInformation.Select(d => d.getSerialNumber().getSerialNumber()));
        }
    }
}
