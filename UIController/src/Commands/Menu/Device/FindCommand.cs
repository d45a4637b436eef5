/*
 * A menu command that can always run. It restarts device discovery on the shared communication
 * manager and then issues an asynchronous discovery command, in that order.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SafetyManagers.CommunicationManager;

namespace UIController.Commands.Menu.Device
{
    public class FindCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            CSafetyCommunicationManager.Instance.restartDiscovery();
            CSafetyCommunicationManager.Instance.asynchronousDiscoveryCommand();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested lets WPF call CanExecute again on its own
        /// refresh cycles instead of this class raising the event.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
