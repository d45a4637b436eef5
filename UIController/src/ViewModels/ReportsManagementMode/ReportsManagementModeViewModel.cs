/*
 * Lists the cloning reports held by the connected system and passes the picked one to the device
 * plug-in. Every refresh goes through showReports, which takes the communication manager's
 * connected system and asks the device manager for a new plug-in view model by series ID. It then
 * rebuilds the list and clears the selection. The read and erase commands call the driver first
 * and refresh only on success. On failure they log the driver's last exception and show a
 * translated message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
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

namespace UIController.ViewModels.ReportsManagementMode
{
    /// <summary>
    /// The reports archive of the connected cloner, as the shell read it: the report picked is
    /// drawn and shown by the plug-in. The archive can be erased and read again.
    /// </summary>
    public class ReportsManagementModeViewModel : ModeViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;

        private readonly User _user;

        private List<ReportsRepositoryEntryModel> _reports;

        private ReportsRepositoryEntryModel _selectedReport;

        public ReportsManagementModeViewModel(MainWindowViewModel _mainWindowViewModel, User _user)
        {
            this._mainWindowViewModel = _mainWindowViewModel;
            this._user = _user;
            ReadReportsRepositoryCommand = new RelayCommand(readReportsRepository);
            EraseReportsRepositoryCommand = new RelayCommand(EraseReportsRepositoryCommandExecuted);
            // A system must already be connected here, because showReports reads
            // ConnectedSafetySystem and calls getSeriesID on it.
            showReports();
        }

        /// <summary>
        /// The plug-in's drawing and document of the report picked.
        /// </summary>
        public CustomReportsManagementViewModel ReportsManagementViewModel { get; private set; }

        public List<ReportsRepositoryEntryModel> Reports
        {
            get { return _reports; }
            private set
            {
                _reports = value;
                RaisePropertyChanged("Reports");
            }
        }

        public ReportsRepositoryEntryModel SelectedReport
        {
            get { return _selectedReport; }
            set
            {
                _selectedReport = value;
                // A null entry clears the plug-in's report. ReportDocument is raised as well
                // because the plug-in's document follows CurrentReport.
                ReportsManagementViewModel.CurrentReport = value == null ? null : value.Report;
                RaisePropertyChanged("SelectedReport");
                RaisePropertyChanged("ReportDocument");
            }
        }

        public FixedDocument ReportDocument
        {
            get { return ReportsManagementViewModel.ReportDocument; }
        }

        public ICommand ReadReportsRepositoryCommand { get; private set; }

        public ICommand EraseReportsRepositoryCommand { get; private set; }

        /// <summary>
        /// The archive of the system as entries numbered from 1.
        /// </summary>
        public static List<ReportsRepositoryEntryModel> getReports(SafetySystem system)
        {
            // The Select overload's index starts at zero, so an archive of three reports gives
            // entries numbered 1, 2 and 3.
            return system.CloningConfigurationReportsRepository.Archive.Select((report, index) => new ReportsRepositoryEntryModel(report, index + 1)).ToList();
        }

        /// <summary>
        /// Shows the reports of the cloner double-clicked in the network list.
        /// </summary>
        public void setSafetySystemFromNetwork(SafetySystem system)
        {
            if (MonitorModeViewModel.connect(system, _user, _mainWindowViewModel))
            {
                // When connect fails it has already logged the failure, and the list stays as it
                // was.
                readReportsRepository();
            }
        }

        private void readReportsRepository()
        {
            if (CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemCloningConfigurationReportsRepository() != CommandResult.cr_Success)
            {
                showError("MessageBox.ReadReportsRepositoryFailed");
                return;
            }
            showReports();
        }

        private void EraseReportsRepositoryCommandExecuted()
        {
            if (CSafetyCommunicationManager.Instance.DriverCommands.eraseSafetySystemCloningConfigurationReportsRepository() != CommandResult.cr_Success)
            {
                showError("MessageBox.EraseReportsRepositoryFailed");
                return;
            }
            // The repository is not read again after the erase; the list is rebuilt from whatever
            // the connected system holds now.
            showReports();
        }

        /// <summary>
        /// A new plug-in view model for the connected system, which may have just changed.
        /// </summary>
        private void showReports()
        {
            SafetySystem system = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem;
            ReportsManagementViewModel = CSafetyDeviceManager.Instance.getReportsManagementViewModel(system.getSeriesID(), system, _user);
            // The property's private setter raises nothing, so the change is announced here.
            RaisePropertyChanged("ReportsManagementViewModel");
            Reports = getReports(system);
            // This comes last because the old selection belongs to the replaced list. Setting null
            // also passes a null report into the new plug-in view model.
            SelectedReport = null;
        }

        private static void showError(string uid)
        {
            LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
            // The title key is the message key plus ".Title", for example
            // "MessageBox.EraseReportsRepositoryFailed.Title".
            MessageBox.Show(LanguageDictionary.CurrentDictionary.Translate<String>(uid, "Content"), LanguageDictionary.CurrentDictionary.Translate<String>(uid + ".Title", "Content"));
        }
    }
}
