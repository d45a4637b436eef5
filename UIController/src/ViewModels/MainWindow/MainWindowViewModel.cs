using System;
using System.Windows.Input;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using SafetyManagers.CommunicationManager.SafetyDiscovery;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.UserManager;
using SafetySystemModel;

namespace UIController.ViewModels.MainWindow
{
    /// <summary>
    /// The Shell's view model: the menu commands (created once), the current task and user, and
    /// the three status texts fed by the discovery and driver events.
    /// </summary>
    public partial class MainWindowViewModel : ViewModelBase
    {
        private TextBlock _taskText;

        private User _currentUser;

        private string _discoveryErrorText;

        private string _driverErrorText;

        private string _driverProgressText;

        public MainWindowViewModel()
        {
            CurrentUser = UserManager.Instance.CurrentUser;
        }

        /// <summary>
        /// The current task, shown in the status bar.
        /// </summary>
        public TextBlock TaskText
        {
            get { return _taskText; }
            set
            {
                _taskText = value;
                RaisePropertyChanged("TaskText");
            }
        }

        /// <summary>
        /// The logged-in user; a change makes the menu ask its commands again.
        /// </summary>
        public User CurrentUser
        {
            get { return _currentUser; }
            set
            {
                _currentUser = value;
                RaisePropertyChanged("CurrentUser");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public string DiscoveryErrorText
        {
            get { return _discoveryErrorText; }
            set
            {
                _discoveryErrorText = value;
                RaisePropertyChanged("DiscoveryErrorText");
            }
        }

        public string DriverErrorText
        {
            get { return _driverErrorText; }
            set
            {
                _driverErrorText = value;
                RaisePropertyChanged("DriverErrorText");
            }
        }

        public string DriverProgressText
        {
            get { return _driverProgressText; }
            set
            {
                _driverProgressText = value;
                RaisePropertyChanged("DriverProgressText");
            }
        }

        /// <summary>
        /// The discovery's state or error, for the status bar.
        /// </summary>
        public void DiscoveryStateUpdated(object sender, DiscoveryStateEventArgs e)
        {
            DiscoveryErrorText = e.Error == null ? string.Empty : e.Error.Message;
        }

        /// <summary>
        /// The driver's progress and, when the link is lost, its state, for the status bar.
        /// </summary>
        public void DriverStateUpdated(object sender, DriverStateEventArgs e)
        {
            DriverProgressText = e.Progress + " %";
            DriverErrorText = e.State == DRIVER_STATE.DISCONNECTED || e.State == DRIVER_STATE.PENDING ? e.State.ToString() : string.Empty;
        }
    }
}
