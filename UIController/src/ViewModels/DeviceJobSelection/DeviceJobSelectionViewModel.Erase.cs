using System.Windows;
using System.Windows.Documents;
using Common;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ESafetyProtocol;

namespace UIController.ViewModels.DeviceJobSelection
{
    /// <summary>
    /// The erase of the connected device's configuration (a cloner's template) and the accept or
    /// reject of the erase that a cascade then asks for. Each driver call runs through its
    /// delegate's BeginInvoke, with the delegate itself as state for the finisher's EndInvoke,
    /// while the main window is disabled.
    /// </summary>
    public partial class DeviceJobSelectionViewModel
    {
        private void EraseConfigurationCommandExecuted()
        {
            SafetySystem system = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem;
            DeviceConfigurationPasswordViewModel passwordViewModel = new DeviceConfigurationPasswordViewModel(SG4ELCConfigurationPassword.SEED_PASSWORD);
            passwordViewModel.IsEraseConfigurationDialog = true;
            passwordViewModel.AddSSPID(system.SafetySystemProgrammingId);
            if (!((IMainWindow)Application.Current.MainWindow).ShowDeviceConfigurationPasswordWindow(passwordViewModel))
            {
                return;
            }
            foreach (SafetyDevice device in system.CascadeDevices)
            {
                device.OldPassword = passwordViewModel.OldPassword;
            }

            Application.Current.MainWindow.IsEnabled = false;
            _isErasingConfiguration = true;
            RaisePropertyChanged("IsErasingConfiguration");
            if (system.isCloner())
            {
                ((SG4ESafetySystem)system).getDongle().OldPassword = passwordViewModel.OldPassword;
                EraseSafetySystemCloningConfigurationTemplateReportRepositoryDelegate erase = CSafetyCommunicationManager.Instance.DriverCommands.eraseSafetySystemCloningConfigurationTemplateReportRepository;
                erase.BeginInvoke(EraseConfigurationCommandExecutedFinished, erase);
            }
            else
            {
                EraseSafetySystemConfigurationDelegate erase = CSafetyCommunicationManager.Instance.DriverCommands.eraseSafetySystemConfiguration;
                erase.BeginInvoke(EraseConfigurationCommandExecutedFinished, erase);
            }
        }

        private FixedDocument _eraseReportDocument;

        /// <summary>
        /// The report of the erase that the cascade holds pending, shown until the user accepts or
        /// rejects it; null when none waits.
        /// </summary>
        public FixedDocument EraseReportDocument
        {
            get { return _eraseReportDocument; }
            set
            {
                _eraseReportDocument = value;
                RaisePropertyChanged("EraseReportDocument");
                RaisePropertyChanged("IsEraseReportShown");
            }
        }

        public bool IsEraseReportShown
        {
            get { return _eraseReportDocument != null; }
        }

        /// <summary>
        /// The cascade holds the erase pending: its report is shown, and the user accepts it or
        /// rejects it (keeping the old configuration) with AcceptReportCommand or RejectReportCommand.
        /// </summary>
        private void reportConfirmation()
        {
            SafetySystem system = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem;
            EraseReportDocument = CSafetyDeviceManager.Instance.getProgrammingViewModel(system.getSeriesID(), system, _user).getReportDocument(system.ConfigurationReport, null);
            Application.Current.MainWindow.IsEnabled = true;
        }

        private void AcceptReportCommandExecuted()
        {
            EraseReportDocument = null;
            Application.Current.MainWindow.IsEnabled = false;
            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                ConfirmSafetySystemCloningConfigurationTemplateReportRepositoryDelegate confirm = CSafetyCommunicationManager.Instance.DriverCommands.confirmSafetySystemCloningConfigurationTemplateReportRepository;
                confirm.BeginInvoke(AcceptReportCommandExecutedFinished, confirm);
            }
            else
            {
                ConfirmSafetySystemConfigurationDelegate confirm = CSafetyCommunicationManager.Instance.DriverCommands.confirmSafetySystemConfiguration;
                confirm.BeginInvoke(AcceptReportCommandExecutedFinished, confirm);
            }
        }

        private void RejectReportCommandExecuted()
        {
            EraseReportDocument = null;
            Application.Current.MainWindow.IsEnabled = false;
            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                RejectSafetySystemCloningConfigurationTemplateReportRepositoryDelegate reject = CSafetyCommunicationManager.Instance.DriverCommands.rejectSafetySystemCloningConfigurationTemplateReportRepository;
                reject.BeginInvoke(RejectReportCommandExecutedFinished, reject);
            }
            else
            {
                RejectSafetySystemConfigurationDelegate reject = CSafetyCommunicationManager.Instance.DriverCommands.rejectSafetySystemConfiguration;
                reject.BeginInvoke(RejectReportCommandExecutedFinished, reject);
            }
        }
    }
}
