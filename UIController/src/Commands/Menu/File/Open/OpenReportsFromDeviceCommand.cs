/*
 * Opens the device and job selection view for reports management, enabled only for a logged-in
 * user with CanViewReports. It first runs the shared save prompt when a loaded configuration has
 * changed: Cancel or a failed save abort the command, Yes saves, and No discards. The current
 * safety system is then reset. The view is shown with the fourth flag set, and the status bar task
 * text is set to the localized reports label.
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
    public class OpenReportsFromDeviceCommand : ICommand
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

                // Each answer is handled: Cancel returns at once, Yes returns only if saving
                // fails, and No proceeds directly to the reset.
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

            // The reset always follows an accepted prompt or no prompt at all, so the reports view
            // never opens with the previous system still loaded.
            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
            
            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            // The fourth flag selects reports, whereas the log commands set the fifth and
            // MonitorCommand the second.
            mainWindow.ShowDeviceJobSelectionView(false, false, false, true, false);
            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.ReportsManagement", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;

        }

        public bool CanExecute(object parameter)
        {
            // Without a current user the reports entry is disabled, whatever rights any other user
            // holds.
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }

            return UserManager.Instance.CurrentUser.CanViewReports;
        }

        /// <summary>
        /// Enablement is refreshed through CommandManager.RequerySuggested rather than being raised
        /// by this class.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
