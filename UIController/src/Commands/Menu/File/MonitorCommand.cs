/*
 * Opens the device and job selection view for monitoring, gated by the current user's CanMonitor
 * right. When a configuration is loaded, it prompts to save changes first: Cancel or a failed save
 * abort, and Yes saves. It then resets the loaded system. Unlike the other File commands, the
 * reset happens only when a configuration was available. Afterwards the status bar shows the
 * localized monitor task label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Localization;
using SafetyManagers;
using SafetyManagers.CommunicationManager;
using SafetyManagers.SafetySystemManager;
using SafetyManagers.UserManager;
using UIController.Base;
using UIController.ViewModels.MainWindow;
using Utilities;

namespace UIController.Commands.Menu.File
{
    public class MonitorCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // The outer check decides whether a reset is needed at all. The inner check decides
            // only whether to prompt, so an unchanged loaded configuration is reset without
            // asking.
            if (SafetySystemConfigurationManager.Instance.IsCurrrentSafetySystemConfigurationAvailable)
            {
                if (SafetySystemConfigurationManager.Instance.IsSafetySystemConfigurationChanged)
                {
                    string msg = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest", "Content");
                    string msgTitle = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.SaveRequest.Title", "Content");
                    MessageBoxResult msgResult = MessageBox.Show(msg, msgTitle,
                                                                            MessageBoxButton.YesNoCancel);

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
                
                // The reset lies inside the availability check, so with nothing loaded the view
                // opens without touching the safety system manager.
                SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();
            }

            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            // The only true flag is in the second position. The open-log commands pass true in the
            // fifth position and the reports command in the fourth, so one view serves several
            // tasks.
            mainWindow.ShowDeviceJobSelectionView(false, true, false, false, false);
            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.Monitor", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;
        
        }

        public bool CanExecute(object parameter)
        {
            // A missing user disables monitoring before CurrentUser is dereferenced.
            if (!UserManager.Instance.HasCurrentUser)
            {
                return false;
            }
            return UserManager.Instance.CurrentUser.CanMonitor;
        }

        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
