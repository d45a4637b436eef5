using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Localization;
using SafetyManagers.SafetySystemManager;
using SafetyManagers.UserManager;
using UIController.ViewModels.MainWindow;
using Utilities;

namespace UIController.Commands.Menu.Job
{
    /// <summary>
    /// Opens the selection view in configuration mode with the models list shown, so a cascade
    /// can be built offline or a device dropped, after the usual save prompt.
    /// </summary>
    public class NewConfigurationCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable
                && SafetySystemConfigurationManager.Instance.IsSafetySystemConfigurationChanged)
            {
                string msg = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest", "Content");
                string msgTitle = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest.Title", "Content");
                MessageBoxResult msgResult = MessageBox.Show(msg, msgTitle, MessageBoxButton.YesNoCancel);
                if (msgResult == MessageBoxResult.Cancel || (msgResult == MessageBoxResult.Yes && !SafetySystemConfigurationManager.Instance.SaveConfigurationToFile()))
                {
                    return;
                }
            }

            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            mainWindow.ShowDeviceJobSelectionView(true, false, true, false, false);
            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.Configuration", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;
        }

        /// <summary>
        /// Requires a logged-in user who may program devices (the roles that may edit device settings).
        /// </summary>
        public bool CanExecute(object parameter)
        {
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
