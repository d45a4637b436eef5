/*
 * A menu command that opens the connection configuration window through the application's main
 * window. It is enabled only when a user is logged in and that user's CanEditDeviceSettings is
 * true.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using SafetyManagers.UserManager;

namespace UIController.Commands.Menu.Device
{
    public class SettingsCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // The cast assumes Application.Current.MainWindow implements IMainWindow; any other
            // window type throws InvalidCastException here.
            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;

            mainWindow.ShowConnectionConfigurationWindow();
        }

        public bool CanExecute(object parameter)
        {
            // With no current user, CurrentUser is never read and the command stays disabled.
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }

            return UserManager.Instance.CurrentUser.CanEditDeviceSettings;
        }

        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
