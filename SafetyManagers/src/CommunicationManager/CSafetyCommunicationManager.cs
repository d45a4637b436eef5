using System;
using System.Collections.ObjectModel;
using SafetyManagers.CommunicationManager.SafetyDiscovery;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using SafetySystemModel;

namespace SafetyManagers.CommunicationManager
{
    /// <summary>
    /// <see cref="CSafetyCommunicationManager"/> class.
    /// The one connection to a safety system, through a new driver of the system's plug-in, and the discovery of the systems on the network.
    /// </summary>
    public class CSafetyCommunicationManager
    {
        private static readonly CSafetyCommunicationManager instance = new CSafetyCommunicationManager();
        private readonly ObservableCollection<SafetySystem> onlineDeviceModels = new ObservableCollection<SafetySystem>();
        private ISafetyDriver driver;
        private Exception lastDriveException;

        private CSafetyCommunicationManager()
        {
            NetworkExplorer = new NetworkExplorer(onlineDeviceModels);
        }

        public static CSafetyCommunicationManager Instance
        {
            get { return instance; }
        }

        public NetworkExplorer NetworkExplorer { get; private set; }

        /// <summary>
        /// The systems found on the network.
        /// </summary>
        public ObservableCollection<SafetySystem> OnlineDeviceModels
        {
            get { return onlineDeviceModels; }
        }

        public bool IsConnected { get; private set; }

        public ISafetyDriverCommands DriverCommands { get; private set; }

        public ISafetyDriverEvents DriverEvents { get; private set; }

        /// <summary>
        /// The cause of the last failure: the driver's for its commands, else that of the last
        /// connection or disconnection.
        /// </summary>
        public Exception LastDriveException
        {
            get { return driver != null && driver.getLastException() != null ? driver.getLastException() : lastDriveException; }
            private set { lastDriveException = value; }
        }

        /// <summary>
        /// The password the driver found refused by its last write or erase, if any.
        /// </summary>
        public SafetyProtocolInvalidPassword InvalidPassword
        {
            get { return driver != null ? driver.getSafetyProtocolInvalidPassword() : null; }
        }

        /// <summary>
        /// Connects to the system, for the user, through a new driver of the system's plug-in.
        /// </summary>
        public CommandResult connect(SafetySystem system, User user)
        {
            CommandResult result;
            driver = null;
            try
            {
                driver = CSafetyDeviceManager.Instance.getDriver(system.getSeriesID());
                result = driver.connect(system, user);
                if (result != CommandResult.Succeded)
                {
                    LastDriveException = driver.getLastException() ?? new Exception("Connection failed: " + result);
                    return result;
                }
            }
            catch (Exception e)
            {
                LastDriveException = e;
                return CommandResult.Failed;
            }
            DriverCommands = driver.getCommands();
            DriverEvents = driver.getEvents();
            IsConnected = true;
            return result;
        }

        /// <summary>
        /// Disconnects the driver; afterwards the manager is not connected, whatever the result.
        /// </summary>
        public CommandResult disconnect()
        {
            CommandResult result;
            try
            {
                result = driver.disconnect();
                if (result != CommandResult.Succeded)
                {
                    LastDriveException = driver.getLastException() ?? new Exception("Disconnection failed: " + result);
                }
            }
            catch (Exception e)
            {
                LastDriveException = e;
                result = CommandResult.Failed;
            }
            IsConnected = false;
            return result;
        }

        /// <summary>
        /// Starts the discovery afresh, with an empty list, or lets a paused one run again.
        /// </summary>
        public void restartDiscovery()
        {
            NetworkExplorer.restart();
        }

        /// <summary>
        /// Keeps the list as it is until the discovery is restarted.
        /// </summary>
        public void pauseDiscovery()
        {
            NetworkExplorer.pause();
        }

        /// <summary>
        /// Stops the discovery; false if it could not stop.
        /// </summary>
        public bool stopDiscovery()
        {
            return NetworkExplorer.stop();
        }

        /// <summary>
        /// Sends a discovery request now; the answers arrive through <see cref="SafetyDiscovery.NetworkExplorer.DiscoveryListUpdated"/>.
        /// </summary>
        public void asynchronousDiscoveryCommand()
        {
            NetworkExplorer.sendRequest();
        }
    }
}
