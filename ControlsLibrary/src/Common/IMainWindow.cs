namespace Common
{
    /// <summary>
    /// <see cref="IMainWindow"/> interface.
    /// What the commands and view models ask of the main window (Application.Current.MainWindow).
    /// </summary>
    public interface IMainWindow
    {
        void ShowStartUpView();

        void ShowDeviceJobSelectionView(bool isSimulatorListVisible, bool isMonitorModeLoaded, bool isConfigurationModeLoaded, bool isReportsManagementModeLoaded, bool isLogManagementModeLoaded);

        void ShowJobConfigurationView();

        void ShowConfigurationSreenFromLoadedJob();

        void ShowMonitorModeView();

        void ShowReportsManagementModeView();

        void ShowLogManagementModeView();

        bool ShowUserChangeWindow();

        void ShowUserPasswordChangeWindow();

        void ShowConnectionConfigurationWindow();

        void ShowAboutWindow();

        /// <summary>
        /// Shows the device password dialog over the given DeviceConfigurationPasswordViewModel;
        /// true when the user confirmed it.
        /// </summary>
        bool ShowDeviceConfigurationPasswordWindow(object deviceConfigurationPasswordViewModel);
    }
}
