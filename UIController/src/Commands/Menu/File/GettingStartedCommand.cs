/*
 * Returns the application to its start-up view from the File menu. It first applies the same save
 * prompt as the other File commands when a loaded configuration has changed: Cancel or a failed
 * save leave everything as it was. It then resets the current safety system, asks the main window
 * for the start-up view, and sets the status bar task text to the localized selection label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Localization;
using SafetyManagers.CommunicationManager;
using SafetyManagers.SafetySystemManager;
using UIController.ViewModels.MainWindow;
using Utilities;

namespace UIController.Commands.Menu.File
{
    public class GettingStartedCommand : ICommand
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

                // Only Yes does work here. A False result from SaveConfigurationToFile returns
                // before the reset, so the unsaved configuration stays loaded.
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
            // The reset runs on every path that gets past the prompt, including when no
            // configuration was loaded at all.
            SafetySystemConfigurationManager.Instance.ResetCurrentSafetySystem();

            IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
            // After the view switch, the window's DataContext must be a MainWindowViewModel. The
            // as-cast otherwise gives null and the TaskText assignment throws
            // NullReferenceException.
            mainWindow.ShowStartUpView();
            (UIController.Base.WindowManager.Instance.MainWindow.DataContext as MainWindowViewModel).TaskText = LocalizationUtilities.getLocalized("StatusBar.Tasks.Selection", new TextBlock(), "Text", TextBlock.TextProperty) as TextBlock;

        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Because CanExecute always returns true, RequerySuggested changes nothing visible for
        /// this command.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        #endregion
    }
}
