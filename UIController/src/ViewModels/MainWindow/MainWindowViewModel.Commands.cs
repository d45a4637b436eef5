/*
 * Declares the Shell's menu commands as get-only properties with initializers. Each one is built
 * once, when the main window's view model is constructed, and the menu binds to that same instance
 * from then on. Most are dedicated command classes; the three built inline call the Shell through
 * IMainWindow.
 */
using System.Windows;
using System.Windows.Input;
using Common;
using GalaSoft.MvvmLight.CommandWpf;
using SafetyManagers.UserManager;
using UIController.Commands.Menu.Device;
using UIController.Commands.Menu.File;
using UIController.Commands.Menu.File.Open;
using UIController.Commands.Menu.Job;
using UIController.Commands.Menu.Options;

namespace UIController.ViewModels.MainWindow
{
    /// <summary>
    /// The menu commands, created once with the view model and bound by the Shell's menu.
    /// Opening a configuration file, like a new configuration, needs a role that may program devices.
    /// </summary>
    public partial class MainWindowViewModel
    {
        public ICommand GettingStartedCommand { get; } = new GettingStartedCommand();
        public ICommand NewConfigurationCommand { get; } = new NewConfigurationCommand();
        /// <summary>
        /// The &amp;&amp; tests HasCurrentUser before CurrentUser is read. This CommandWpf
        /// RelayCommand asks CanExecute again on CommandManager's requery, which the CurrentUser
        /// setter triggers, so the item follows the logged-in role.
        /// </summary>
        public ICommand OpenConfigurationFileCommand { get; } = new RelayCommand(() => ((IMainWindow)Application.Current.MainWindow).ShowConfigurationSreenFromLoadedJob(),
            () => UserManager.Instance.HasCurrentUser && UserManager.Instance.CurrentUser.CanEditDeviceSettings);
        public ICommand MonitorCommand { get; } = new MonitorCommand();
        public ICommand OpenReportsFromDeviceCommand { get; } = new OpenReportsFromDeviceCommand();
        public ICommand OpenLogFromDeviceCommand { get; } = new OpenLogFromDeviceCommand();
        public ICommand OpenProgrammingLogFromDeviceCommand { get; } = new OpenProgrammingLogFromDeviceCommand();
        public ICommand ExitCommand { get; } = new ExitCommand();
        public ICommand FindCommand { get; } = new FindCommand();
        public ICommand SettingsCommand { get; } = new SettingsCommand();
        /// <summary>
        /// This command has no CanExecute, so the item is always enabled. The cast needs the main
        /// window to implement IMainWindow, or it throws InvalidCastException when run.
        /// </summary>
        public ICommand ChangeUserCommand { get; } = new RelayCommand(() => ((IMainWindow)Application.Current.MainWindow).ShowUserChangeWindow());
        public ICommand ChangeUserPasswordCommand { get; } = new ChangeUserPasswordCommand();
        public ICommand AboutCommand { get; } = new RelayCommand(() => ((IMainWindow)Application.Current.MainWindow).ShowAboutWindow());
    }
}
