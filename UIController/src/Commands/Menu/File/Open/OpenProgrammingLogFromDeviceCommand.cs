/*
 * Opens the device and job selection view for log management, behaving exactly as
 * OpenLogFromDeviceCommand does. A changed, loaded configuration triggers a save prompt first:
 * Cancel or a failed save stop the command, Yes saves, and No discards. The safety system is then
 * reset. The view opens with the fifth flag set and the status bar shows the localized log
 * management label. A logged-in user with CanViewLog is required.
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
    public class OpenProgrammingLogFromDeviceCommand : ICommand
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

                // A failed save returns before the reset, so the changed configuration stays
                // loaded and can be saved again.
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
            
            // By this point the user has saved, declined, or had nothing to save. The reset clears
            // the loaded system in every one of these cases.
            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
            
            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            // Only the fifth flag is true. The status text below reuses the
            // StatusBar.Tasks.LogManagement key.
            mainWindow.ShowDeviceJobSelectionView(false, false, false, false, true);

            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.LogManagement", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;
        }

        public bool CanExecute(object parameter)
        {
            // CanViewLog is checked only after a user is known to exist, so CurrentUser is never
            // read as null here.
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }

            return UserManager.Instance.CurrentUser.CanViewLog;
        }

        /// <summary>
        /// WPF re-queries CanExecute through RequerySuggested, so a change of logged-in user
        /// updates the menu entry on the next refresh.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
