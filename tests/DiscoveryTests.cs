using System;
using System.Linq;
using System.Net;
using System.Threading;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager.Driver;
using SafetySystemModel;
using SG4E;
using SGDongleStandIn;
using Xunit;

namespace NorvaNo.Tests
{
    /// <summary>
    /// Discovery and connection through the communication manager, against the SG dongle stand-in.
    /// They run inside the network namespace that stubs/SGDongleStandIn/netns.sh makes.
    /// </summary>
    public class DiscoveryTests : IDisposable
    {
        private readonly IPAddress host = IPAddress.Parse(Environment.GetEnvironmentVariable("NORVANO_HOST_IP"));
        /// <summary>
        /// One curtain named after ManagerTests.Model, which is why the discovered cascade must
        /// hold a single device.
        /// </summary>
        private readonly StandIn device = new StandIn(new[] { "--ip", Environment.GetEnvironmentVariable("NORVANO_DONGLE_IP"), "--serial", "DGL000009", "--hostname", "line1", "--curtains", ManagerTests.Model.Name });
        private readonly CSafetyCommunicationManager manager = CSafetyCommunicationManager.Instance;

        public DiscoveryTests()
        {
            ManagerTests.plugIn();
            device.Start();
            manager.restartDiscovery();
        }

        public void Dispose()
        {
            Assert.True(manager.stopDiscovery());
            device.Stop();
        }

        /// <summary>
        /// Tries up to 100 times with 100 ms sleeps, about 10 s in all, then asserts the condition
        /// once more so that a timeout fails the test instead of returning quietly.
        /// </summary>
        private static void waitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        private SG4ESafetySystem discovered()
        {
            // Waits for exactly one online model; IsType both checks it and casts it.
            waitFor(() => manager.OnlineDeviceModels.Count == 1);
            return Assert.IsType<SG4ESafetySystem>(manager.OnlineDeviceModels.Single());
        }

        [Fact]
        public void DiscoveryListsTheDongleOnceWithItsBoardAndDropsItWhenItStops()
        {
            SG4ESafetySystem system = discovered();

            Assert.Equal("DGL000009", system.getDongle().SerialNumber.getSerialNumber());
            Assert.Equal(new Hostname("line1"), system.getDongle().Hostname);
            // NetworkBoard is expected to be the host's own address, not the dongle's.
            Assert.Equal(host, system.NetworkBoard);
            Assert.Single(system.CascadeDevices);
            device.Stop();
            waitFor(() => manager.OnlineDeviceModels.Count == 0);
        }

        [Fact]
        public void DiscoveredSystemConnectsAndDisconnectLeavesTheManagerUnconnected()
        {
            SG4ESafetySystem system = discovered();
            // Discovery is paused before connecting, and Dispose still expects stopDiscovery to
            // succeed afterwards.
            manager.pauseDiscovery();

            Assert.Equal(CommandResult.Succeded, manager.connect(system, new User(UserType.INTEGRATOR)));
            Assert.True(manager.IsConnected);
            Assert.Same(system, manager.DriverCommands.ConnectedSafetySystem);
            // The device goes away before disconnect, yet disconnect must still leave the manager
            // unconnected.
            device.Stop();
            manager.disconnect();
            Assert.False(manager.IsConnected);

            // Reconnecting to the stopped device fails and leaves the driver's exception in
            // LastDriveException.
            Assert.Equal(CommandResult.Failed, manager.connect(system, new User(UserType.INTEGRATOR)));
            Assert.False(manager.IsConnected);
            Assert.NotNull(manager.LastDriveException);
        }
    }
}
