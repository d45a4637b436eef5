using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using DomainObjects.Devices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Localization;
using Microsoft.Win32;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers.DeviceManager.ViewModels;
using SafetyManagers.SafetySystemManager;
using SafetyProtocol;
using SafetySystemModel;
using SG4E;
using UIController.Commands.Menu.Device;
using UIController.Commands.Menu.Job;
using UIController.ViewModels.MainWindow;
using SafetyManagers.CommunicationManager.SafetyDiscovery;
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;

namespace UIController.ViewModels.DeviceJobSelection
{
    public partial class DeviceJobSelectionViewModel : ViewModelBase
    {
        #region Delegates, Constants and Fields

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult ConfirmSafetySystemCloningConfigurationTemplateReportRepositoryDelegate();

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult ConfirmSafetySystemConfigurationDelegate();

        protected delegate void EraseConfirmationDelegate();

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult EraseSafetySystemCloningConfigurationTemplateReportRepositoryDelegate();

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult EraseSafetySystemConfigurationDelegate();

        protected delegate void OperationCompletedDelegate();

        protected delegate void OperationErrorDelegate();

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult RejectSafetySystemCloningConfigurationTemplateReportRepositoryDelegate();

        protected delegate SafetyManagers.DeviceManager.Driver.CommandResult RejectSafetySystemConfigurationDelegate();

        protected delegate void ReportConfirmationDelegate();

        private const string IsHelpTabItemSelectedPropertyName = "IsHelpTabItemSelected";

        private const string IsHelpTabItemHiddenPropertyName = "IsHelpTabItemHidden";

        private const string IsMonitorModeLoadedPropertyName = "IsMonitorModeLoaded";

        private const string IsSimulatorListVisiblePropertyName = "IsSimulatorListVisible";

        private const string IsOnlineDevicesPanelSelectedPropertyName = "IsOnlineDevicesPanelSelected";

        private const string IsOnlineDevicesPanelHiddenPropertyName = "IsOnlineDevicesPanelHidden";

        private const string IsNextButtonEnabledPropertyName = "IsNextButtonEnabled";

        private const string AllowPanelAutoChangePropertyName = "AllowPanelAutoChange";

        private const string ShowTopologyAreaPropertyName = "ShowTopologyArea";

        private const string SelectedSimulatorModelPropertyName = "SelectedSimulatorModel";

        private const string AllowSelectOnlineModelsPropertyName = "AllowSelectOnlineModels";

        private readonly ICommand _backCommand;

        private readonly ICommand _nextCommand;

        private readonly ICommand _scanForDevicesCommand;

        private readonly ICommand _showHelpTabItemCommand;

        private readonly RelayCommand _showOnlineDevicesPanelCommand;

        private readonly ICommand _showSimulatorsPanelCommand;

        private bool _isHelpTabItemHidden;

        private bool _isHelpTabItemSelected;

        private bool _isJobListVisible;

        private bool _isMonitorModeLoaded;

        private bool _isNextButtonEnabled;

        private bool _isOnlineDevicesPanelHidden;

        private bool _isOnlineDevicesPanelSelected;

        private bool _isSimulatorListVisible;

        private bool _isSimulatorsPanelSelected;

        private bool _allowPanelAutoChange;

        private bool _showTopologyArea;

        private bool _allowSelectOnlineModels;
        private Dispatcher _panelDispatcher;

        protected bool _isErasingConfiguration;

        protected ISelectionViewModel customViewModel;

        #endregion
        #region Constructors and Destructors

        private readonly MainWindowViewModel _mainWindowViewModel;

        protected object _middlePanelContainerContent;

        protected bool _isEraseConfigurationButtonEnabled;

        protected readonly ICommand _eraseConfigurationCommand;

        protected readonly ICommand _acceptReportCommand;

        protected readonly ICommand _rejectReportCommand;

        public ICommand AcceptReportCommand
        {
            get { return _acceptReportCommand; }
        }

        public ICommand RejectReportCommand
        {
            get { return _rejectReportCommand; }
        }

        public ICommand EraseConfigurationCommand
        {
            get { return _eraseConfigurationCommand; }
        }

        /// <summary>
        /// Questo oggetto dovrebbe contenere la lista dei dispositivi collegati alla rete e online
        /// </summary>
        /// <remarks></remarks>
        public ObservableCollection<SafetySystem> OnlineDeviceModels
        {
            get
            {
                return CSafetyCommunicationManager.Instance.OnlineDeviceModels;
            }
        }

        public ObservableCollection<SafetySystemModel.ModelID> SimulatorListModels { get; set; }

        /// <summary>
        /// This is always false, because the screen only works with live devices and simulators.
        /// </summary>
        public bool IsOpeningFromDiskMode 
        {
            get
            { 
                return false;
            }
        }

        protected User _user;

        public bool IsEraseConfigurationButtonEnabled
        {
            get { return _isEraseConfigurationButtonEnabled; }
            set { _isEraseConfigurationButtonEnabled = value;
                // Enabling erase always hides the topology area and disabling it shows the area
                // again, so these two stay opposite whenever this setter is used.
                RaisePropertyChanged("IsEraseConfigurationButtonEnabled");
                // Se IsEraseConfigurationButtonEnabled allora il bottone deve essere invisibile, e viceversa.
                ShowTopologyArea = !IsEraseConfigurationButtonEnabled;
            }
        }

        public bool IsErasingConfiguration
        {
            get { return _isErasingConfiguration; }
        }

        private bool CanEraseConfigurationCommandExecute()
        {
            return true;
        }

        public object MiddlePanelContainerContent
        {
            get { return _middlePanelContainerContent; }
            set { _middlePanelContainerContent = value;
                RaisePropertyChanged("MiddlePanelContainerContent");
                RaisePropertyChanged("IsMiddlePanelContainerFilled");
            }
        }

        public bool IsMiddlePanelContainerFilled
        {
            get
            {
                // This is true whenever any content is set. The content setter raises this change
                // too, so bindings stay in step.
                return !(MiddlePanelContainerContent == null);
            }
        }

        /// <summary>
        /// This is a single device placeholder. Later this should be determinted by the remote device discovered.
        /// </summary>
        /// <remarks></remarks>
        public Device DeviceInDropPlaceholder { get; set; }
        /// <summary>
        /// Gets the ShowHelpTabItemCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand ShowHelpTabItemCommand
        {
            get { return _showHelpTabItemCommand; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsNextButtonEnabled. This is a property that can be read and written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsNextButtonEnabled
        {
            get
            {
                return _isNextButtonEnabled;
            }

            set
            {
                if (_isNextButtonEnabled == value)
                {
                    return;
                }

                _isNextButtonEnabled = value;
                RaisePropertyChanged(IsNextButtonEnabledPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsHelpTabItemSelected. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsHelpTabItemSelected
        {
            get
            {
                return _isHelpTabItemSelected;
            }

            set
            {
                if (_isHelpTabItemSelected == value)
                {
                    return;
                }

                _isHelpTabItemSelected = value;
                RaisePropertyChanged(IsHelpTabItemSelectedPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsHelpTabItemHidden. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsHelpTabItemHidden
        {
            get
            {
                return _isHelpTabItemHidden;
            }

            set
            {
                if (_isHelpTabItemHidden == value)
                {
                    return;
                }

                _isHelpTabItemHidden = value;
                RaisePropertyChanged(IsHelpTabItemHiddenPropertyName);
            }
        }

        /// <summary>
        /// Gets the ScanForDevicesCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand ScanForDevicesCommand
        {
            get
            {
                return _scanForDevicesCommand;
            }
        }

        /// <summary>
        /// Gets the ShowOnlineDevicesPanelCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand ShowOnlineDevicesPanelCommand
        {
            get
            {
                return _showOnlineDevicesPanelCommand;
            }
        }

        /// <summary>
        /// Gets the ShowSimulatorsPanelCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand ShowSimulatorsPanelCommand
        {
            get
            {
                return _showSimulatorsPanelCommand;
            }
        }

        /// <summary>
        /// Gets the NextCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand NextCommand
        {
            get
            {
                return _nextCommand;
            }
        }

        /// <summary>
        /// Gets the BackCommand command.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public ICommand BackCommand
        {
            get
            {
                return _backCommand;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsMonitorModeLoaded. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsMonitorModeLoaded
        {
            get
            {
                return _isMonitorModeLoaded;
            }

            set
            {
                if (_isMonitorModeLoaded == value)
                {
                    return;
                }

                _isMonitorModeLoaded = value;
                RaisePropertyChanged(IsMonitorModeLoadedPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsConfigurationModeLoaded. This is a property that can be read
        ///             and written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsConfigurationModeLoaded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsReportsManagementLoaded. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsReportsManagementLoaded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsLogManagementLoaded. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsLogManagementLoaded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsSimulatorListVisible. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsSimulatorListVisible
        {
            get
            {
                return _isSimulatorListVisible;
            }

            set
            {
                if (_isSimulatorListVisible == value)
                {
                    return;
                }

                _isSimulatorListVisible = value;
                RaisePropertyChanged(IsSimulatorListVisiblePropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsOnlineDevicesPanelSelected. This is a property that can be read
        ///             and written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsOnlineDevicesPanelSelected
        {
            get
            {
                return _isOnlineDevicesPanelSelected;
            }

            set
            {
                if (_isOnlineDevicesPanelSelected == value)
                {
                    return;
                }

                _isOnlineDevicesPanelSelected = value;
                RaisePropertyChanged(IsOnlineDevicesPanelSelectedPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsSimulatorsPanelSelected. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsSimulatorsPanelSelected
        {
            get
            {
                return _isSimulatorsPanelSelected;
            }

            set
            {
                if (_isSimulatorsPanelSelected == value)
                {
                    return;
                }

                _isSimulatorsPanelSelected = value;
                RaisePropertyChanged("IsSimulatorsPanelSelected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsOnlineDevicesPanelHidden. This is a property that can be read
        ///             and written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool IsOnlineDevicesPanelHidden
        {
            get
            {
                return _isOnlineDevicesPanelHidden;
            }

            set
            {
                if (_isOnlineDevicesPanelHidden == value)
                {
                    return;
                }

                _isOnlineDevicesPanelHidden = value;
                RaisePropertyChanged(IsOnlineDevicesPanelHiddenPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AllowPanelAutoChange. This is a property that can be read and
        ///             written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool AllowPanelAutoChange
        {
            get
            {
                return _allowPanelAutoChange;
            }

            set
            {
                if (_allowPanelAutoChange == value)
                {
                    return;
                }

                _allowPanelAutoChange = value;
                RaisePropertyChanged(AllowPanelAutoChangePropertyName);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ShowTopologyArea. This is a property that can be read and written.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool ShowTopologyArea
        {
            get
            {
                return _showTopologyArea;
            }

            set
            {
                if (_showTopologyArea == value)
                {
                    return;
                }

                _showTopologyArea = value;
                RaisePropertyChanged(ShowTopologyAreaPropertyName);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedSimulatorModel property. This is a property that can be read and written. Observable.
        /// </summary>
        /// <returns>
        /// Value of the SelectedSimulatorModel property.
        /// </returns>
        /// <remarks></remarks>

        private ModelID _selectedSimulatorModel;

        public ModelID SelectedSimulatorModel
        {
            get
            {
                return _selectedSimulatorModel;
            }

            set
            {
                // Reference equality is used, so an equal but distinct ModelID instance still
                // raises a change.
                if (ReferenceEquals(_selectedSimulatorModel, value))
                {
                    return;
                }

                _selectedSimulatorModel = value;
                RaisePropertyChanged(SelectedSimulatorModelPropertyName);        
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AllowSelectOnlineModels. This is a property that can be read and
        ///             written. Stabilisce se rendere possibile la selezione dei dispositivi nella lista online.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        public bool AllowSelectOnlineModels
        {
            get
            {
                return _allowSelectOnlineModels;
            }

            set
            {
                if (_allowSelectOnlineModels == value)
                {
                    return;
                }

                _allowSelectOnlineModels = value;
                RaisePropertyChanged(AllowSelectOnlineModelsPropertyName);
            }
        }

        /// <summary>
        /// Inizializza una nuova istanza del DeviceJobSelectionViewModel class.
        /// </summary>
        /// <param name="isSimulatorListVisible">The is simulator list visible.</param>
        /// <param name="isMonitorModeLoaded">The is monitor mode loaded.</param>
        /// <param name="isConfigurationModeLoaded">The is configuration mode loaded.</param>
        /// <param name="isReportsManagementModeLoaded">The is reports management mode loaded.</param>
        /// <param name="isLogManagementModeLoaded">The is log management mode loaded.</param>
        /// <remarks></remarks>
        public DeviceJobSelectionViewModel(bool isSimulatorListVisible, bool isMonitorModeLoaded, bool isConfigurationModeLoaded, bool isReportsManagementModeLoaded, bool isLogManagementModeLoaded, MainWindowViewModel _mainWindowViewModel, Dispatcher _panelDispatcher, User _user)
        {
            // The screen must start with no connected device and no configuration in progress.
            // Either one is rejected here before any field or event subscription is set up.
            if (CSafetyCommunicationManager.Instance.IsConnected || SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
                throw new NotImplementedException();
            customViewModel = null;
            MiddlePanelContainerContent = null;
            IsEraseConfigurationButtonEnabled = false;
            IsNextButtonEnabled = false;
            // Initialize MainWindowViewModel that control other pages
            this._mainWindowViewModel = _mainWindowViewModel;
            this._user = _user;
            this._panelDispatcher = _panelDispatcher;
            // Here we initialize all the commands used by the GUI.
            IsHelpTabItemSelected = true;
            // The help tab starts shown and selected, and the simulators panel starts selected
            // until discovery results arrive.
            IsHelpTabItemHidden = false;
            _showHelpTabItemCommand = new RelayCommand(
                ShowHelpTabItemCommandExecuted, 
                CanShowHelpTabItemCommandExecute);
            IsOnlineDevicesPanelSelected = false;
            IsOnlineDevicesPanelHidden = false;
            IsSimulatorsPanelSelected = true;
            IsSimulatorListVisible = isSimulatorListVisible;
            ShowTopologyArea = true;
            if (isMonitorModeLoaded)
            {
                IsMonitorModeLoaded = true;
                IsConfigurationModeLoaded = false;
                IsReportsManagementLoaded = false;
                IsLogManagementLoaded = false;
            }
            else if (isConfigurationModeLoaded)
            {
                IsMonitorModeLoaded = false;
                IsConfigurationModeLoaded = true;
                IsReportsManagementLoaded = false;
                IsLogManagementLoaded = false;
            }
            else if (isReportsManagementModeLoaded)
            {
                IsMonitorModeLoaded = false;
                IsConfigurationModeLoaded = false;
                IsReportsManagementLoaded = true;
                IsLogManagementLoaded = false;
            }
            else if (isLogManagementModeLoaded)
            {
                IsMonitorModeLoaded = false;
                IsConfigurationModeLoaded = false;
                IsReportsManagementLoaded = false;
                IsLogManagementLoaded = true;
            }
            else
            {
                // Exactly one mode flag is expected. The first true flag wins in the order
                // monitor, configuration, reports, log, and passing all false throws.
                throw new NotImplementedException();
            }            
                        
            // Read the simulators avalilable
            SimulatorListModels = CSafetyDeviceManager.Instance.SimulatorListModels;
            _scanForDevicesCommand = new FindCommand();            
            _nextCommand = new RelayCommand(
                NextCommandExecuted, 
                CanNextCommandExecute);
            _backCommand = new RelayCommand(
                BackCommandExecuted, 
                CanBackCommandExecute);
            _showOnlineDevicesPanelCommand = new RelayCommand(
                ShowOnlineDevicesPanelCommandExecuted, 
                CanShowOnlineDevicesPanelCommandExecute);
            _showSimulatorsPanelCommand = new RelayCommand(
                ShowSimulatorsPanelCommandExecuted, 
                CanShowSimulatorsPanelCommandExecute);
            _eraseConfigurationCommand = new RelayCommand(
                EraseConfigurationCommandExecuted,
                CanEraseConfigurationCommandExecute);
            _acceptReportCommand = new RelayCommand(AcceptReportCommandExecuted);
            _rejectReportCommand = new RelayCommand(RejectReportCommandExecuted);
            _isErasingConfiguration = false;
            // Intercept network device discovery
            CSafetyCommunicationManager.Instance.NetworkExplorer.DiscoveryListUpdated += new EventHandler<DiscoveryListEventArgs>(discoveryListUpdated);
            // Set AllowPanelAutoChange to true as to let the panels appear as they should
            AllowPanelAutoChange = true;
            // Discover the devices in the network
            CSafetyCommunicationManager.Instance.restartDiscovery();            
        }

        #endregion

        #region Finds Anchestor
        public T FindAnchestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // This walks the visual tree upward and returns the first ancestor of type T,
                // including current itself. It returns null if no such ancestor exists. Current
                // must be a visual, or GetParent throws.
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        #endregion

        /// <summary>
        /// Methods the returning bool indicating whether the ShowHelpTabItemCommand command can be executed.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        private bool CanShowHelpTabItemCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Method that is run when the ShowHelpTabItemCommand command is executed.
        /// </summary>
        /// <remarks></remarks>
        private void ShowHelpTabItemCommandExecuted()
        {
            IsHelpTabItemHidden = false;
            IsHelpTabItemSelected = true;
        }

        /// <summary>
        /// Method that is run when the NextCommand command is executed.
        /// </summary>
        /// <remarks></remarks>
        private void NextCommandExecuted()
        {
            // The target view follows the single mode fixed in the constructor. If no mode flag is
            // set, this throws.
            if (IsMonitorModeLoaded)
            {
                ((IMainWindow)Application.Current.MainWindow).ShowMonitorModeView();
            }
            else if (IsConfigurationModeLoaded)
            {
                ((IMainWindow)Application.Current.MainWindow).ShowJobConfigurationView();
            }
            else if (IsReportsManagementLoaded)
            {
                ((IMainWindow)Application.Current.MainWindow).ShowReportsManagementModeView();
            }
            else if (IsLogManagementLoaded)
            {
                ((IMainWindow)Application.Current.MainWindow).ShowLogManagementModeView();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Methods the returning bool indicating whether the NextCommand command can be executed.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        private bool CanNextCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Methods the returning bool indicating whether the BackCommand command can be executed.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        private bool CanBackCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Method that is run when the BackCommand command is executed.
        /// </summary>
        /// <remarks></remarks>
        private void BackCommandExecuted()
        {
            ((IMainWindow)Application.Current.MainWindow).ShowStartUpView();
        }

        /// <summary>
        /// Methods the returning bool indicating whether the ShowOnlineDevicesPanelCommand command can be executed.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        private bool CanShowOnlineDevicesPanelCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Method that is run when the ShowOnlineDevicesPanelCommand command is executed.
        /// </summary>
        /// <remarks></remarks>
        private void ShowOnlineDevicesPanelCommandExecuted()
        {
            // Both panel commands only un-hide the panel area; selection between the panels is
            // left to the selection flags.
            IsOnlineDevicesPanelHidden = false;   
        }

        /// <summary>
        /// Methods the returning bool indicating whether the ShowSimulatorsPanelCommand command can be executed.
        /// </summary>
        /// <returns>
        /// A Boolean value.
        /// </returns>
        /// <remarks></remarks>
        private bool CanShowSimulatorsPanelCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Method that is run when the ShowSimulatorsPanelCommand command is executed.
        /// </summary>
        /// <remarks></remarks>
        private void ShowSimulatorsPanelCommandExecuted()
        {
            IsOnlineDevicesPanelHidden = false;
        }

        private void UpdateMiddlePanelSelectedItem(ModelID selectedSimulatorModel)
        {
            
        }

        protected void discoveryListUpdated(object sender, DiscoveryListEventArgs e)
        {
            RaisePropertyChanged("OnlineDeviceModels");
            // Discovery is paused on every update, so the online list stays stable while the user
            // picks from it. Other code must restart discovery to get fresh results.
            CSafetyCommunicationManager.Instance.pauseDiscovery();
            // Auto change is switched back on only when a discovery result brings devices while
            // online selection is still off. Once online selection is allowed, later updates leave
            // the panel choice to the user.
            if (!AllowPanelAutoChange && OnlineDeviceModels.Any() && !AllowSelectOnlineModels)
            {
                AllowPanelAutoChange = true;
            }
            if (AllowPanelAutoChange)
            {
                if (OnlineDeviceModels.Any())
                {
                    IsSimulatorsPanelSelected = false;
                    IsOnlineDevicesPanelSelected = true;
                    AllowSelectOnlineModels = true;
                }
                else
                {
                    IsOnlineDevicesPanelSelected = false;
                    IsSimulatorsPanelSelected = true;
                    AllowSelectOnlineModels = false;
                }
                // Auto change applies once per trigger. It is cleared here so the next update does
                // not move the panels away from the user's choice, unless the rule above turns it
                // back on.
                AllowPanelAutoChange = false;
            }
        }

        private void EraseConfigurationCommandExecutedFinished(IAsyncResult ar)
        {
            // The branch must match the delegate type passed as the async state. If the connected
            // system's cloner status were to change between the call and its completion, this cast
            // would fail.
            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                // The async state carries the delegate itself, so EndInvoke can be called on the
                // same instance that began the call.
                DeviceJobSelectionViewModel.EraseSafetySystemCloningConfigurationTemplateReportRepositoryDelegate eraseSafetySystemCloningConfigurationDelegate = (DeviceJobSelectionViewModel.EraseSafetySystemCloningConfigurationTemplateReportRepositoryDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult erased = eraseSafetySystemCloningConfigurationDelegate.EndInvoke(ar);

                // This callback runs on a pool thread. The flags are cleared here, and only the
                // dialogs are marshalled to the panel dispatcher.
                _isErasingConfiguration = false;
                RaisePropertyChanged("IsErasingConfiguration");
                RaisePropertyChanged("IsEraseConfigurationButtonEnabled");

                if (erased != CommandResult.Succeded)
                {
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    return;
                }

                _panelDispatcher.Invoke(new OperationCompletedDelegate(operationCompleted));
            }
            else 
            {
                DeviceJobSelectionViewModel.EraseSafetySystemConfigurationDelegate eraseSafetySystemConfigurationDelegate = (DeviceJobSelectionViewModel.EraseSafetySystemConfigurationDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult erased = eraseSafetySystemConfigurationDelegate.EndInvoke(ar);

                if (erased == CommandResult.Succeded)
                {                    
                    // On a non-cloner, a successful erase leads to the confirmation step instead
                    // of completion, so the erasing flag stays set until accept or reject
                    // finishes.
                    _panelDispatcher.Invoke(new EraseConfirmationDelegate(reportConfirmation));
                }
                else
                {
                    // The error dialog runs synchronously through Invoke before the flag is
                    // cleared, so the busy state lasts until the user closes the dialog.
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    _isErasingConfiguration = false;
                    RaisePropertyChanged("IsErasingConfiguration");
                    RaisePropertyChanged("IsEraseConfigurationButtonEnabled");                    
                }
            }         
        }

        private void operationCompleted()
        {
            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                // For a cloner, completion expects the template report to be gone. If one is still
                // available, this throws instead of clearing the view.
                if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.CloningConfigurationReportsRepository.IsTemplateSafetySystemConfigurationReportAvailable)
                    throw new NotImplementedException();
                customViewModel = null;
                MiddlePanelContainerContent = null;
                if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
                {
                    SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
                }
                // Keep the form "clean"
                IsNextButtonEnabled = false;
                _isEraseConfigurationButtonEnabled = false;                
                RaisePropertyChanged("IsEraseConfigurationButtonEnabled");
                // Se IsEraseConfigurationButtonEnabled allora il bottone deve essere invisibile, e viceversa.
                ShowTopologyArea = !IsEraseConfigurationButtonEnabled;
            }
            // The main window is re-enabled on every completion path, including after an error,
            // because operationError ends here or re-enables it itself.
            Application.Current.MainWindow.IsEnabled = true;
        }

        private void operationError()
        {
            string message = string.Empty;
            string title = string.Empty;
            // A stored invalid password takes priority over the last driver exception when
            // choosing which message to show.
            if (CSafetyCommunicationManager.Instance.InvalidPassword != null)
            {
                message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.InvalidConfigurationPassword", "Content");
                title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.InvalidConfigurationPassword.Title", "Content");
                MessageBox.Show(
                    message,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);            
            }
            else
            {
                // Check the last exception
                Exception lastException = CSafetyCommunicationManager.Instance.LastDriveException;
                if (lastException is SafetyProtocolPasswordMismatchException)
                {
                    message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ConfigurationPasswordMismatch", "Content");
                    title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.ConfigurationPasswordMismatch.Title", "Content");
                    MessageBox.Show(
                        message,
                        title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                else
                {
                    // Manage the error as needed
                    message = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.EraseConfigurationError", "Content");
                    title = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.EraseConfigurationError.Title", "Content");
                    MessageBox.Show(
                        message,
                        title);
                    // Memorize the drive exception in the log file too
                    if (CSafetyCommunicationManager.Instance.LastDriveException != null)
                    {
                        LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                    }
                }
            }
            // The error dialog is followed by the normal completion, so the view reset and window
            // re-enable happen once the user closes the dialog. A cloner whose operation failed
            // still holds its template, and its view stays as it is.
            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner()
                && CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.CloningConfigurationReportsRepository.IsTemplateSafetySystemConfigurationReportAvailable)
            {
                Application.Current.MainWindow.IsEnabled = true;
                return;
            }
            operationCompleted();
        }

        private void AcceptReportCommandExecutedFinished(IAsyncResult ar)
        {
            // The busy state is cleared before the result is read, so the UI is released even when
            // the command failed.
            _isErasingConfiguration = false;
            RaisePropertyChanged("IsErasingConfiguration");
            RaisePropertyChanged("IsEraseConfigurationButtonEnabled");

            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                DeviceJobSelectionViewModel.ConfirmSafetySystemCloningConfigurationTemplateReportRepositoryDelegate confirmSafetySystemCloningConfigurationDelegate = (DeviceJobSelectionViewModel.ConfirmSafetySystemCloningConfigurationTemplateReportRepositoryDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult confirmed = confirmSafetySystemCloningConfigurationDelegate.EndInvoke(ar);

                if (confirmed != CommandResult.Succeded)
                {
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    return;
                }

                _panelDispatcher.Invoke(new OperationCompletedDelegate(operationCompleted));
            }
            else
            {
                DeviceJobSelectionViewModel.ConfirmSafetySystemConfigurationDelegate confirmSafetySystemConfigurationDelegate = (DeviceJobSelectionViewModel.ConfirmSafetySystemConfigurationDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult confirmed = confirmSafetySystemConfigurationDelegate.EndInvoke(ar);

                if (confirmed != CommandResult.Succeded)
                {
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    return;
                }

                _panelDispatcher.Invoke(new OperationCompletedDelegate(operationCompleted));
            }
        }

        private void RejectReportCommandExecutedFinished(IAsyncResult ar)
        {            
            // This mirrors the accept callback: the busy flag is cleared first, then the result
            // chooses between the error and completion dialogs.
            _isErasingConfiguration = false;
            RaisePropertyChanged("IsErasingConfiguration");
            RaisePropertyChanged("IsEraseConfigurationButtonEnabled");

            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
            {
                DeviceJobSelectionViewModel.RejectSafetySystemCloningConfigurationTemplateReportRepositoryDelegate rejectSafetySystemCloningConfigurationDelegate = (DeviceJobSelectionViewModel.RejectSafetySystemCloningConfigurationTemplateReportRepositoryDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult rejected = rejectSafetySystemCloningConfigurationDelegate.EndInvoke(ar);

                if (rejected != CommandResult.Succeded)
                {
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    return;
                }

                _panelDispatcher.Invoke(new OperationCompletedDelegate(operationCompleted));
            }
            else 
            {
                DeviceJobSelectionViewModel.RejectSafetySystemConfigurationDelegate rejectSafetySystemConfigurationDelegate = (DeviceJobSelectionViewModel.RejectSafetySystemConfigurationDelegate)ar.AsyncState;
                SafetyManagers.DeviceManager.Driver.CommandResult rejected = rejectSafetySystemConfigurationDelegate.EndInvoke(ar);

                if (rejected != CommandResult.Succeded)
                {
                    _panelDispatcher.Invoke(new OperationErrorDelegate(operationError));
                    return;
                }

                // The driver keeps the erase in its model after a reject: the configuration the
                // cascade kept is read again.
                ReadConfigurationResult readResult;
                CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemConfiguration(out readResult);
                _panelDispatcher.Invoke(new OperationCompletedDelegate(operationCompleted));
            }
        }

        /// <summary>
        /// Verifica che il ModelID non sia anomala rispetto al sistema di sicurezza corrente se esso è configurato, e se
        /// non lo è verifica la topologia di sistema a sicurezza che ne deriva.
        /// </summary>
        /// <param name="sm"></param>
        /// <returns></returns>
        public bool CanAddDeviceModelID(ModelID sm)
        {
            // While connected, models can be added only to an unconfigured cloner. Any other
            // connected device returns false, and a configured cloner refuses further edits.
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                    if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsConfigured)
                    {
                        return false;
                    }
                    else
                    {
                        if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
                        {
                            // The candidate model is appended to the current list, and the
                            // resulting series and model combination is checked for existence.
                            List<ModelID> modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                            modelIDs.Add(sm);
                            return CSafetyDeviceManager.Instance.existsSafetySystem(
                                SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.SeriesID,
                                modelIDs);
                        }
                        else
                        {
                            // With no configuration yet, any model is accepted as the first one.
                            return true;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
                {
                    List<ModelID> modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                    modelIDs.Add(sm);
                    return CSafetyDeviceManager.Instance.existsSafetySystem(
                        SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.SeriesID,
                        modelIDs);
                }
                else
                {
                    return true;
                }
            }
        }

        public void RemoveDeviceModelID(object sender, DeviceDeletingEventArgs e)
        {
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                    if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsConfigured)
                    {
                        throw new CannotEditCascadeTopologyException();
                    }
                    else
                    {
                        // Removing the last remaining device resets the whole configuration and
                        // clears the view instead of building an empty system.
                        if (SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations.Count == 1)
                        {
                            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
                            customViewModel = null;
                            MiddlePanelContainerContent = null;
                            IsNextButtonEnabled = false;
                        }
                        else
                        {
                            List<ModelID> modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                            // DeletedIndex must be a valid position in the model list, or RemoveAt
                            // throws ArgumentOutOfRangeException.
                            modelIDs.RemoveAt(e.DeletedIndex);
                            SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(
                                SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.SeriesID,
                                modelIDs);
                            // When more than one device remains, customViewModel is expected to be
                            // set by the earlier add, because it is dereferenced here.
                            customViewModel.CurrentModels = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations;
                        }
                    }
                }
            }
            else
            {
                // On this path a current configuration must exist, since Configurations is read
                // without checking availability.
                if (SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations.Count == 1)
                {
                    SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
                    customViewModel = null;
                    MiddlePanelContainerContent = null;
                    // Keep the form "clean"
                    IsNextButtonEnabled = false;
                }
                else
                {
                    List<ModelID> modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                    modelIDs.RemoveAt(e.DeletedIndex);
                    SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(
                        modelIDs.First().getSeriesID(),
                        modelIDs);
                    customViewModel.CurrentModels = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations;
                }
            }
            // This keeps the topology area opposite to the erase button after every removal,
            // matching the setter rule.
            ShowTopologyArea = !IsEraseConfigurationButtonEnabled;
        }

        public void setSafetySystemFromNetwork(SafetySystem system)
        {
            // Any configuration being built is dropped, and an existing connection is closed
            // before connecting to the chosen system, so only one device is active at a time.
            if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
            {
                SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
            }
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                // A failed disconnect is only logged. The new connection attempt still goes ahead.
                if (CSafetyCommunicationManager.Instance.disconnect() == CommandResult.Failed)
                {
                    LogManager.Instance.persistentAndVolatileLog("LAST DRIVE EXCEPTION\n:" + CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                }
            }
            if (CSafetyCommunicationManager.Instance.connect(system , _user) == CommandResult.Succeded)
            {
                // Capture the DriverEvents to update when the status of the connection change
                CSafetyCommunicationManager.Instance.DriverEvents.DriverStateUpdated += new EventHandler<DriverStateEventArgs>(_mainWindowViewModel.DriverStateUpdated);
                // Check for reports in the hardware
                customViewModel = null;
                if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
				{		
                    // Reading stored reports from a cloner only happens in configuration mode.
                    // Other modes can go Next straight away, with no topology shown.
                    if (IsConfigurationModeLoaded)
                    {
                        List<SafetyDeviceConfiguration> safetyDeviceConfigurations = new List<SafetyDeviceConfiguration>();
                        if (CSafetyCommunicationManager.Instance.DriverCommands.readSafetySystemCloningConfigurationTemplateReportRepository() == CommandResult.Succeded)
                        {
                            // A stored template means the cloner already holds a configuration. It
                            // is shown read-only, with the erase button, and new topology is not
                            // built.
                            if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.CloningConfigurationReportsRepository.IsTemplateSafetySystemConfigurationReportAvailable)
                            {
                                #region Delegato alla costruzione
                                customViewModel = CSafetyDeviceManager.Instance.getSelectionViewModel(
                                    CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.getSeriesID(), 
                                    false
                                    );
                                #endregion
                                // Initialize the configuration for each device
                                safetyDeviceConfigurations = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport.SafetySystemConfiguration.Configurations;
                                // Show the EraseConfiguration button
                                IsEraseConfigurationButtonEnabled = IsConfigurationModeLoaded;
                                // Show the SafetySystemView
                                customViewModel.CurrentModels = safetyDeviceConfigurations;
                                MiddlePanelContainerContent = customViewModel.MiddlePanelContainerContent;
                            }
                            else
                            {
                                IsEraseConfigurationButtonEnabled = false;
                                customViewModel = null;
                                MiddlePanelContainerContent = null;
                            }
                            // An empty cloner goes on once a model is dropped (AddDeviceModelID).
                            IsNextButtonEnabled = customViewModel != null;
                        }
                        else
                        {
                            LogManager.Instance.persistentAndVolatileLog(CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                            // If the repository cannot be read, erase is offered, presumably to
                            // clear the stored data, and Next stays disabled.
                            IsEraseConfigurationButtonEnabled = true;
                            customViewModel = null;
                            MiddlePanelContainerContent = null;
                            IsNextButtonEnabled = false;
                        }
                    }
                    else
                    {
                        IsEraseConfigurationButtonEnabled = false;
                        customViewModel = null;
                        MiddlePanelContainerContent = null;
                        IsNextButtonEnabled = true;
                    }
                }
                else
                {
                    #region Delegato alla costruzione tramite reflection
                    // The second argument is false for a view of an existing device, while the add
                    // paths pass true for an editable topology.
                    customViewModel = CSafetyDeviceManager.Instance.getSelectionViewModel(
                                            CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.getSeriesID(), 
                                            false
                                            );
                    #endregion
                    IsNextButtonEnabled = true;
                    // For a non-cloner, the view model binds to the connected system itself, not
                    // to a list of configurations.
                    customViewModel.CurrentSafetySystem = CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem;
                    // Show the SafetySystemView
                    MiddlePanelContainerContent = customViewModel.MiddlePanelContainerContent;
                    // Show the EraseConfiguration button
                    IsEraseConfigurationButtonEnabled = IsConfigurationModeLoaded;
                }
            }
            else
            {
                // Riposiziono allo stato iniziale
                customViewModel = null;
                IsNextButtonEnabled = false;
                MiddlePanelContainerContent = null;
                // On a failed connect the screen goes back to its initial state, and the last
                // driver exception is expected to be set for logging.
                LogManager.Instance.persistentAndVolatileLog("LAST DRIVE EXCEPTION\n:" + CSafetyCommunicationManager.Instance.LastDriveException.ToString());
                IsEraseConfigurationButtonEnabled = false;
            }
        }

        /// <summary>
        /// Aggiorna la topologia dei dispositivi a partire da un modello di dispositivo a sicurezza da loro derivabile
        /// </summary>
        /// <param name="sm"></param>
        public void AddDeviceModelID(ModelID sm)
        {
            // While connected, only an unconfigured cloner can have its topology built locally.
            // Other devices fall through to just refreshing the topology visibility.
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                // Se il cloner è connesso costruisce la topologia senza dover interagire con il dispositivo
                if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.isCloner())
                {
                    if (CSafetyCommunicationManager.Instance.DriverCommands.ConnectedSafetySystem.IsConfigured)
                    {
                        throw new CannotEditCascadeTopologyException();
                    }
                    else
                    {
                        List<ModelID> modelIDs = null;
                        if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
                        {
                            modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                        }
                        else
                        {
                            // The first module on a cloner starts a new list, and the series is
                            // then taken from that first model.
                            modelIDs = new List<ModelID> { };
                        }
                        modelIDs.Add(sm);
                        // Si costruisce il controller - con ViewModel- da cui prenderà la configurazione.
                        #region Delegato alla costruzione
                        customViewModel = CSafetyDeviceManager.Instance.getSelectionViewModel(sm.getSeriesID(), true);
                        customViewModel.DeviceDeleted += new EventHandler<DeviceDeletingEventArgs>(RemoveDeviceModelID);
                        #endregion
                        // Dovrebbe thrown exception se la card aggiunta non è compatibile
                        SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(modelIDs.First().getSeriesID(), modelIDs);
                        // Mostra la topologia a partire dal CurrentSafetySystemConfiguration
                        customViewModel.CurrentModels = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations;
                        MiddlePanelContainerContent = customViewModel.MiddlePanelContainerContent;
                        IsNextButtonEnabled = true;
                    }
                }
                ShowTopologyArea = !IsEraseConfigurationButtonEnabled;
                return ;
            }
            // Se non è connesso predispone un sistema a sicurezza nella sua forma singola.
            List<ModelID> modelIDsnc;
            // When offline, the first added model creates the system in its single-device form,
            // and later models extend the existing one.
            if (!SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
            {
                modelIDsnc = new List<ModelID> { };
                modelIDsnc.Add(sm);
                #region Delegato alla costruzione
                customViewModel = CSafetyDeviceManager.Instance.getSelectionViewModel(sm.getSeriesID(), true);
                customViewModel.DeviceDeleted += new EventHandler<DeviceDeletingEventArgs>(RemoveDeviceModelID);
                #endregion
                SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(modelIDsnc.First().getSeriesID(), modelIDsnc);
                MiddlePanelContainerContent = customViewModel.MiddlePanelContainerContent;
                customViewModel.CurrentModels = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations;
                IsNextButtonEnabled = true;
                // With no configuration available, the list holds exactly the one added model
                // here, so this comparison is always true on this path and the topology area is
                // shown.
                ShowTopologyArea = modelIDsnc.Count < SG4ESafetySystem.CASCADE_MAX;
            }
            else
            {
                // Later additions reuse the existing customViewModel, which must have been created
                // by the first addition.
                List<ModelID> modelIDs = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.ModelsIDs;
                modelIDs.Add(sm);
                // Dovrebbe thrown exception se la card aggiunta non è compatibile.
                // Creo un reference di un dispositivo a sicurezza corrente
                SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration = CSafetyDeviceManager.Instance.getSafetySystemConfiguration(SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.SeriesID, modelIDs);
                // Rendarizzo il sistema a sicurezza corrente
                customViewModel.CurrentModels = SafetySystemConfigurationManager.Instance.CurrentSafetySystemConfiguration.Configurations;
                // The topology area stays visible only while the system has fewer than three
                // models. For example, a second model gives a count of 2 and keeps it shown, and a
                // third gives 3 and hides it.
                ShowTopologyArea = modelIDs.Count < SG4ESafetySystem.CASCADE_MAX;
            }
        }
    }
}
