using System.Windows;
using Common;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetySystemModel;
using UIController.ViewModels.MainWindow;

namespace UIController.ViewModels.MonitorMode
{
    /// <summary>
    /// The monitor of the connected safety system: the plug-in's panels with its live beams and states.
    /// </summary>
    public class MonitorModeViewModel : ModeViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        private readonly User _user;

        public MonitorModeViewModel(SafetySystem safetySystem, MainWindowViewModel _mainWindowViewModel, User _user)
        {
            this._mainWindowViewModel = _mainWindowViewModel;
            this._user = _user;
            MonitoringViewModel = CSafetyDeviceManager.Instance.getMonitoringViewModel(safetySystem.getSeriesID(), safetySystem, _user);
        }

        /// <summary>
        /// The plug-in's left (cascade), middle (beams) and right (states) panels.
        /// </summary>
        public CustomMonitoringViewModel MonitoringViewModel { get; private set; }

        /// <summary>
        /// Monitors the device double-clicked in the network list instead of the connected one.
        /// </summary>
        public void setSafetySystemFromNetwork(SafetySystem system)
        {
            if (connect(system, _user, _mainWindowViewModel))
            {
                ((IMainWindow)Application.Current.MainWindow).ShowMonitorModeView();
            }
        }

        /// <summary>
        /// Closes the present connection and connects to the system, as the selection view does;
        /// the monitor, reports and log modes share it. A failure is logged and returns false.
        /// </summary>
        internal static bool connect(SafetySystem system, User user, MainWindowViewModel mainWindowViewModel)
        {
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                CSafetyCommunicationManager.Instance.disconnect();
            }
            if (CSafetyCommunicationManager.Instance.connect(system, user) != CommandResult.cr_Success)
            {
                LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                return false;
            }
            CSafetyCommunicationManager.Instance.DriverEvents.DriverStateUpdated += mainWindowViewModel.DriverStateUpdated;
            return true;
        }
    }
}
