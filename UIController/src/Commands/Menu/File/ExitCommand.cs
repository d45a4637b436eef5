/*
 * Shuts the application down from the File menu. If a configuration is loaded and has changed, the
 * user is asked whether to save it. Cancel, or a save that fails, aborts the exit. Yes saves
 * first, and No drops the changes. The current safety system is then reset and the main window
 * held by WindowManager is closed. Any open connection is dropped and discovery is stopped, with
 * the application stop always logged.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Localization;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.SafetySystemManager;
using UIController.Base;

namespace UIController.Commands.Menu.File
{
    public class ExitCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable
                && SafetySystemConfigurationManager.Instance.IsSafetySystemConfigurationChanged)
            {
                string msg = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest", "Content");
                string msgTitle = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest.Title", "Content");
                MessageBoxResult msgResult = MessageBox.Show(msg, msgTitle,
                                                                        MessageBoxButton.YesNoCancel);

                // A YesNoCancel box closed from its title bar also returns Cancel, so dismissing
                // the dialog keeps the application running.
                switch (msgResult)
                {
                    case MessageBoxResult.Cancel:
                        return;

                    case MessageBoxResult.Yes:
                        bool isSaveSucceed = SafetySystemConfigurationManager.Instance.SaveConfigurationToFile();
                        if (!isSaveSucceed)
                        {
                            return; // return if save fails
                        }

                        break;

                    case MessageBoxResult.No:
                        // nothing to do!
                        break;
                }
            }

            // This line is reached when nothing needed saving, on No, or after a successful save;
            // unsaved changes are discarded by the reset.
            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();

            // WindowManager.Instance.MainWindow must have been assigned beforehand, or this line
            // throws NullReferenceException before any disconnect happens.
            WindowManager.Instance.MainWindow.Close();
            if (CSafetyCommunicationManager.Instance.IsConnected)
            {
                CSafetyCommunicationManager.Instance.disconnect();
            }
            // A false result from stopDiscovery does not stop the exit; it is only written to the
            // log before the final stop message.
            if (!CSafetyCommunicationManager.Instance.stopDiscovery())
            {
                SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Unable to stop Discovery.");
            }
            SafetyManagers.LogManager.Instance.persistentAndVolatileLog("Application stopped.");
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// CanExecute is constant, yet CanExecuteChanged still hooks RequerySuggested as the other
        /// menu commands do.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
