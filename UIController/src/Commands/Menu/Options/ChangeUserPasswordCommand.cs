/*
 * A menu command that opens the user password change window. It is enabled only when a user is
 * logged in who has at least one entry in ManageableUsers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using SafetyManagers.UserManager;

namespace UIController.Commands.Menu.Options
{
    public class ChangeUserPasswordCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;

            mainWindow.ShowUserPasswordChangeWindow();
        }

        public bool CanExecute(object parameter)
        {
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }

            // An empty ManageableUsers list disables the command, since the change window would
            // offer no user to choose.
            return (UserManager.Instance.CurrentUser.ManageableUsers.Count != 0);
        }

        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
