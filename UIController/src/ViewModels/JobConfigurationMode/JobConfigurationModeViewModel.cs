using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Localization;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetyManagers.SafetySystemManager;
using SafetyProtocol;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ESafetyProtocol;
using UIController.ViewModels.JobConfigurationMode.UserControls;
using UIController.ViewModels.MainWindow;

namespace UIController.ViewModels.JobConfigurationMode
{
    /// <summary>
    /// The configuration mode: step 1 edits a copy of the configuration read from the device or
    /// loaded from a file, step 2 writes it with its passwords and shows the report of what was
    /// written until it is accepted or rejected, step 3 monitors the device.
    /// </summary>
    public class JobConfigurationModeViewModel : ModeViewModel
    {
        private readonly JCMExpanderViewModel _jCMExpanderViewModel;
        private readonly User _user;

        private ConfigurationStep _selectedStep;
        private object _leftPanelDataContext;
        private object _rightPanelDataContext;
        private ViewModelBase _rightPanelStep1ViewModel;
        private bool _isResolutionControlVisible;

        private SafetySystemConfiguration _constantConfiguration;
        private SafetySystemConfiguration _editableConfiguration;
        private CustomConfigurationViewModel _configurationViewModel;
        private CustomProgrammingViewModel _programmingViewModel;
        private CustomMonitoringViewModel _monitoringViewModel;
        private FixedDocument _reportDocument;
        private bool _isWaitingConfirmation;

        public JobConfigurationModeViewModel(JCMExpanderViewModel jCMExpanderViewModel, MainWindowViewModel mainWindowViewModel, User user)
        {
            _jCMExpanderViewModel = jCMExpanderViewModel;
            _user = user;

            WriteCommand = new RelayCommand(WriteCommandExecuted, () => !_isWaitingConfirmation);
            AcceptCommand = new RelayCommand(() => confirm(true), () => _isWaitingConfirmation);
            RejectCommand = new RelayCommand(() => confirm(false), () => _isWaitingConfirmation);
            PrintCommand = new RelayCommand(PrintCommandExecuted, () => _reportDocument != null);
            SaveCommand = new RelayCommand(() => SafetySystemConfigurationManager.Instance.SaveConfigurationToFile());
            ResetCommand = new RelayCommand(() => setConfigurations(_constantConfiguration), () => !_isWaitingConfirmation);

            // A cascade's is the configuration read; a cloner's the one built offline, else its
            // template.
            SafetySystem safetySystem = ConnectedSafetySystem;
            setConfigurations(safetySystem != null && !safetySystem.isCloner() ? safetySystem.SafetySystemConfiguration
                : SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration
                ?? safetySystem.CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport.SafetySystemConfiguration);
        }

        #region Properties

        /// <summary>
        /// The connected system, or null when working offline.
        /// </summary>
        private SafetySystem ConnectedSafetySystem
        {
            get { return CSafetyCommunicationManager.Instance.IsConnected ? CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem : null; }
        }

        /// <summary>
        /// Sets at once the panels' contexts from the plug-in: step 1 the configuration view model
        /// (both panels), step 2 the programming view model (left; the right panel is the
        /// toolbar of this view model), step 3 the monitoring view model (both panels).
        /// </summary>
        public ConfigurationStep SelectedStep
        {
            get { return _selectedStep; }
            set
            {
                _selectedStep = value;
                SafetySystem safetySystem = ConnectedSafetySystem;
                SeriesID series = _constantConfiguration.SeriesID;

                if (value == ConfigurationStep.StepLocalAppSide)
                {
                    if (_configurationViewModel == null)
                    {
                        _configurationViewModel = safetySystem != null && !safetySystem.isCloner()
                            ? CSafetyDeviceManager.Instance.getConfigurationViewModel(series, safetySystem, _constantConfiguration, _editableConfiguration, _user)
                            : CSafetyDeviceManager.Instance.getConfigurationViewModel(series, _constantConfiguration, _editableConfiguration, _user);
                    }
                    LeftPanelDataContext = _configurationViewModel;
                    RightPanelDataContext = _configurationViewModel;
                }
                else if (value == ConfigurationStep.StepLocalDongleSide)
                {
                    _programmingViewModel = CSafetyDeviceManager.Instance.getProgrammingViewModel(series, safetySystem, _user);
                    LeftPanelDataContext = _programmingViewModel;
                    RightPanelDataContext = this;
                }
                else
                {
                    if (_monitoringViewModel == null)
                    {
                        _monitoringViewModel = CSafetyDeviceManager.Instance.getMonitoringViewModel(series, safetySystem, _user);
                    }
                    LeftPanelDataContext = _monitoringViewModel;
                    RightPanelDataContext = _monitoringViewModel;
                }
                RaisePropertyChanged("SelectedStep");
            }
        }

        public object LeftPanelDataContext
        {
            get { return _leftPanelDataContext; }
            set
            {
                _leftPanelDataContext = value;
                RaisePropertyChanged("LeftPanelDataContext");
            }
        }

        public object RightPanelDataContext
        {
            get { return _rightPanelDataContext; }
            set
            {
                _rightPanelDataContext = value;
                RaisePropertyChanged("RightPanelDataContext");
            }
        }

        /// <summary>
        /// The view model whose read-outs the resolution control shows.
        /// </summary>
        public ViewModelBase RightPanelStep1ViewModel
        {
            get { return _rightPanelStep1ViewModel; }
            set
            {
                _rightPanelStep1ViewModel = value;
                RaisePropertyChanged("RightPanelStep1ViewModel");
            }
        }

        public bool IsResolutionControlVisible
        {
            get { return _isResolutionControlVisible; }
            set
            {
                _isResolutionControlVisible = value;
                RaisePropertyChanged("IsResolutionControlVisible");
            }
        }

        /// <summary>
        /// The report of the last write, compared with what the device held before.
        /// </summary>
        public FixedDocument ReportDocument
        {
            get { return _reportDocument; }
            set
            {
                _reportDocument = value;
                RaisePropertyChanged("ReportDocument");
            }
        }

        public ICommand WriteCommand { get; private set; }
        public ICommand AcceptCommand { get; private set; }
        public ICommand RejectCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand ResetCommand { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// A configuration file was loaded onto a compliant device: it becomes the one to edit,
        /// and the view goes back to step 1.
        /// </summary>
        public void setCurrentConfiguration()
        {
            SafetySystemConfiguration loaded = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration;
            SafetySystem safetySystem = ConnectedSafetySystem;
            setConfigurations(safetySystem != null && !safetySystem.isCloner() ? safetySystem.SafetySystemConfiguration : loaded, loaded);
        }

        /// <summary>
        /// The report is drawn in memory and printed from there, so no temporary file is left.
        /// </summary>
        public void DeleteTempFiles()
        {
        }

        /// <summary>
        /// The view is left: the monitoring step's panels stop listening to the device.
        /// </summary>
        public override void Cleanup()
        {
            if (_monitoringViewModel != null)
            {
                _monitoringViewModel.Cleanup();
            }
            base.Cleanup();
        }

        #endregion

        #region Private methods

        private void setConfigurations(SafetySystemConfiguration constant)
        {
            setConfigurations(constant, constant);
        }

        /// <summary>
        /// The constant configuration is kept; the editable one is a copy of the source and
        /// becomes the current one (the one saved). A blank (BCM) source is edited from the
        /// default configuration of its models, as a new configuration offline is. Back to step 1
        /// with a new configuration view.
        /// </summary>
        private void setConfigurations(SafetySystemConfiguration constant, SafetySystemConfiguration source)
        {
            _constantConfiguration = constant;
            _editableConfiguration = source.Configurations.Any(c => c is SG4E.SG4ELightCurtainModel.SG4EConfigurationBCM)
                ? CSafetyDeviceManager.Instance.getSafetySystemConfiguration(source.SeriesID, source.ModelsIDs)
                : CSafetyDeviceManager.Instance.parse(source.SeriesID.getID(), CSafetyDeviceManager.Instance.toArray(source));
            SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = _editableConfiguration;
            _configurationViewModel = null;
            ReportDocument = null;
            _jCMExpanderViewModel.onStepSubItemSelected(_jCMExpanderViewModel.FirstStepSubItems.First());
        }

        /// <summary>
        /// Asks the old and new passwords, writes the editable configuration (the template on a
        /// cloner) and shows the report of what was written, to be accepted or rejected.
        /// </summary>
        private void WriteCommandExecuted()
        {
            SafetySystem safetySystem = ConnectedSafetySystem;
            DeviceConfigurationPasswordViewModel passwordViewModel = new DeviceConfigurationPasswordViewModel(SG4ELCConfigurationPassword.SEED_PASSWORD);
            passwordViewModel.IsEraseConfigurationDialog = false;
            passwordViewModel.AddSSPID(safetySystem.SafetySystemProgrammingId);
            if (!((IMainWindow)Application.Current.MainWindow).ShowDeviceConfigurationPasswordWindow(passwordViewModel))
            {
                return;
            }

            foreach (SafetyDevice device in safetySystem.isCloner() ? new SafetyDevice[] { ((SG4ESafetySystem)safetySystem).getDongle() } : safetySystem.CascadeDevices.ToArray())
            {
                device.OldPassword = passwordViewModel.OldPassword;
                device.NewPassword = passwordViewModel.NewPassword;
            }

            Version version = new Version(VersionManager.Instance.CurrentGUISoftwareVersion);
            ConfigurationGUIInformation guiInformation = new ConfigurationGUIInformation(_user, DateTime.Now,
                new SoftwareVersion((byte)version.Major, (byte)version.Minor, (byte)version.Build, (byte)version.Revision));
            Location location = safetySystem.Location ?? new Location();
            SG4ESafetySystemConfiguration configuration = (SG4ESafetySystemConfiguration)_editableConfiguration;
            CommandResult result;

            if (safetySystem.isCloner())
            {
                SafetySystemConfigurationReportCloner previous = safetySystem.CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport;
                SG4ECascadeReportCloner report = new SG4ECascadeReportCloner(configuration, guiInformation, location);
                result = CSafetyCommunicationManager.Instance.DriverCommands.writeSafetySystemCloningConfigurationTemplateReportRepository(report);
                if (result == CommandResult.SUCCESS)
                {
                    ReportDocument = _programmingViewModel.getReportDocument(report, previous);
                }
            }
            else
            {
                SafetySystemConfigurationReport previous = safetySystem.IsConfigured ? safetySystem.ConfigurationReport : null;
                SG4ECascadeReport report = new SG4ECascadeReport(configuration,
                    safetySystem.CascadeDevices.Select(d => new ConfigurationDeviceInformation(d.SerialNumber, d.FirmwareVersion)).ToList(), guiInformation, location);
                result = CSafetyCommunicationManager.Instance.DriverCommands.writeSafetySystemConfiguration(report);
                if (result == CommandResult.SUCCESS)
                {
                    ReportDocument = _programmingViewModel.getReportDocument(report, previous);
                }
            }

            _isWaitingConfirmation = result == CommandResult.SUCCESS;
            if (!_isWaitingConfirmation)
            {
                operationError(result);
            }
        }

        /// <summary>
        /// Accepts or rejects on the device what was written. The driver keeps what was written
        /// in its model even after a reject, so what the device holds is read again.
        /// </summary>
        private void confirm(bool accept)
        {
            ISafetyDriverCommands commands = CSafetyCommunicationManager.Instance.DriverCommands;
            bool isCloner = commands.ConnectedSafetySystem.isCloner();
            CommandResult result = isCloner
                ? (accept ? commands.confirmSafetySystemCloningConfigurationTemplateReportRepository() : commands.rejectSafetySystemCloningConfigurationTemplateReportRepository())
                : (accept ? commands.confirmSafetySystemConfiguration() : commands.rejectSafetySystemConfiguration());
            _isWaitingConfirmation = false;
            if (result != CommandResult.SUCCESS)
            {
                operationError(result);
                return;
            }

            ReadConfigurationResult readResult;
            result = isCloner ? commands.readSafetySystemCloningConfigurationTemplateReportRepository() : commands.readSafetySystemConfiguration(out readResult);
            if (result == CommandResult.SUCCESS && !isCloner)
            {
                // Step 1 marks the changes against what the cascade now holds.
                _constantConfiguration = commands.ConnectedSafetySystem.SafetySystemConfiguration;
                _configurationViewModel = null;
            }
            else if (result != CommandResult.SUCCESS && CSafetyCommunicationManager.Instance.LastDriveException != null)
            {
                LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
            }
        }

        private void PrintCommandExecuted()
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintDocument(_reportDocument.DocumentPaginator, "Report");
            }
        }

        /// <summary>
        /// Tells the user why a command failed; the log gets the driver's exception.
        /// </summary>
        private void operationError(CommandResult result)
        {
            Exception lastException = CSafetyCommunicationManager.Instance.LastDriveException;
            string key = result == CommandResult.INVALID_PASSWORD ? "MessageBox.InvalidConfigurationPassword"
                : lastException is SafetyProtocolPasswordMismatchException ? "MessageBox.ConfigurationPasswordMismatch"
                : "MessageBox.WriteConfigurationError";
            if (lastException != null)
            {
                LogManager.Instance.persistentAndVolatileLog(lastException.ToString());
            }
            MessageBox.Show(
                LanguageDictionary.CurrentDictionary.Translate<string>(key, "Content"),
                LanguageDictionary.CurrentDictionary.Translate<string>(key + ".Title", "Content"),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        #endregion
    }
}
