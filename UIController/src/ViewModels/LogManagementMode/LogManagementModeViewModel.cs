using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using GalaSoft.MvvmLight.Command;
using Localization;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetySystemModel;
using UIController.ViewModels.MainWindow;
using UIController.ViewModels.MonitorMode;

namespace UIController.ViewModels.LogManagementMode
{
    /// <summary>
    /// The log of the connected device, as the shell read it, drawn and shown by the plug-in, and
    /// the programming log of its curtains. The log can be erased.
    /// </summary>
    public class LogManagementModeViewModel : ModeViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        private readonly User _user;

        public LogManagementModeViewModel(MainWindowViewModel _mainWindowViewModel, User _user)
        {
            this._mainWindowViewModel = _mainWindowViewModel;
            this._user = _user;
            // The help has a panel of its own on the right, with no tabs.
            ShowHelpTabItemCommand = new RelayCommand(() => IsHelpTabItemHidden = false);
            EraseLogRepositoryCommand = new RelayCommand(EraseLogRepositoryCommandExecuted);
            SafetySystem system = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem;
            LogManagementViewModel = CSafetyDeviceManager.Instance.getLogManagementViewModel(system.getSeriesID(), system, _user);
            showLog();
            ProgrammingLog = readProgrammingLog(CSafetyCommunicationManager.Instance.DriverCommands);
            if (ProgrammingLog == null)
            {
                showError("MessageBox.ReadProgrammingLogFailed");
            }
        }

        /// <summary>
        /// The plug-in's drawing and document of the log.
        /// </summary>
        public CustomLogManagementViewModel LogManagementViewModel { get; private set; }

        public FixedDocument LogDocument
        {
            get { return LogManagementViewModel.LogDocument; }
        }

        /// <summary>
        /// The last programmings of each curtain, in cascade order, the last one first.
        /// </summary>
        public List<ProgrammingLogEntryModel> ProgrammingLog { get; private set; }

        public bool IsHelpTabItemHidden { get; set; }

        public ICommand EraseLogRepositoryCommand { get; private set; }

        /// <summary>
        /// Reads the programming log of the connected system; null when the read fails.
        /// </summary>
        public static List<ProgrammingLogEntryModel> readProgrammingLog(ISafetyDriverCommands commands)
        {
            if (commands.readSafetySystemProgrammingLog() != CommandResult.cr_Success)
            {
                return null;
            }
            return commands.ConnectedSafetySystem.CascadeDevices.SelectMany(device => device.ProgrammingLog.Select(log => new ProgrammingLogEntryModel(device, log))).ToList();
        }

        /// <summary>
        /// Erases the log and reads it again, so that the empty log is shown.
        /// </summary>
        private static bool eraseLogRepository(ISafetyDriverCommands commands)
        {
            return commands.eraseSafetySystemLogRepository() == CommandResult.cr_Success
                && commands.readSafetySystemLogRepository() == CommandResult.cr_Success;
        }

        /// <summary>
        /// Shows the log of the device double-clicked in the network list; the shell reads it.
        /// </summary>
        public void setSafetySystemFromNetwork(SafetySystem system)
        {
            if (MonitorModeViewModel.connect(system, _user, _mainWindowViewModel))
            {
                ((IMainWindow)Application.Current.MainWindow).ShowLogManagementModeView();
            }
        }

        private void EraseLogRepositoryCommandExecuted()
        {
            if (!eraseLogRepository(CSafetyCommunicationManager.Instance.DriverCommands))
            {
                showError("MessageBox.EraseLogRepositoryFailed");
                return;
            }
            showLog();
        }

        /// <summary>
        /// A cloner has no curtains and so no log: its document stays empty.
        /// </summary>
        private void showLog()
        {
            SafetySystemLogRepository log = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.SafetySystemLogRepository;
            if (log != null)
            {
                LogManagementViewModel.CurrentLog = log;
            }
            RaisePropertyChanged("LogDocument");
        }

        private static void showError(string uid)
        {
            LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
            MessageBox.Show(LanguageDictionary.CurrentDictionary.Translate<String>(uid, "Content"), LanguageDictionary.CurrentDictionary.Translate<String>(uid + ".Title", "Content"));
        }
    }
}
