/*
 * Opens the device and job selection view for log management, enabled only for a logged-in user
 * with CanViewLog. When a loaded configuration has changed, the user first chooses whether to save
 * it. Cancel or a failed save abort the command, Yes saves first, and No discards. The safety
 * system is then reset on every remaining path. The view is shown with the fifth flag set, and the
 * status bar gets the localized log management label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Localization;
using SafetyManagers.CommunicationManager;
using SafetyManagers.SafetySystemManager;
using SafetyManagers.UserManager;
using UIController.ViewModels.MainWindow;
using Utilities;

namespace UIController.Commands.Menu.File.Open
{
    public class OpenLogFromDeviceCommand : ICommand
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

                // Yes continues only when SaveConfigurationToFile returns true. No falls through
                // with the changes unsaved, and those changes are lost at the reset below.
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
            
            // The reset runs even when nothing was loaded; MonitorCommand is the one that skips it
            // in that case.
            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();

            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            // These are the same flags and status text that OpenProgrammingLogFromDeviceCommand
            // uses, so both menu entries lead to the identical view and label.
            mainWindow.ShowDeviceJobSelectionView(false, false, false, false, true);

            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.LogManagement", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;
        }

        public bool CanExecute(object parameter)
        {
            // Both the no-user case and a user lacking CanViewLog return false, which greys out
            // the menu entry.
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }

            return UserManager.Instance.CurrentUser.CanViewLog;
        }

        /// <summary>
        /// Raised through WPF's own refresh (CommandManager), which the view model also triggers
        /// when the user changes.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
