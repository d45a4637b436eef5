/*
 * Lets the user change their password in a dialog. The window builds its own view model as data
 * context, and the OK handler reads the three password boxes directly. OK first checks that the
 * new password matches its confirmation and stops with a localized message if not. Otherwise it
 * asks the user manager to change the password for the view model's current user. Success closes
 * the window with a true result, while each failure shows a message, logs the exception and leaves
 * the window open for another try.
 */
namespace NorvaNo.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Localization;
    using SafetyManagers;
    using SafetyManagers.UserManager;
    using UIController.ViewModels;

    public partial class UserPasswordChangeWindow : Window
    {
        /// <summary>
        /// Created once in the constructor; OK_Click reads its CurrentUser as the account whose
        /// password is changed.
        /// </summary>
        private UserPasswordChangeViewModel _viewModel;


        public UserPasswordChangeWindow()
        {
            this.InitializeComponent();
            // The view model is set as data context right after InitializeComponent, so XAML
            // bindings resolve against it.
            this._viewModel = new UserPasswordChangeViewModel();
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Change the password of the user and save it into the database. 
        /// </summary>
        /// <param name="sender">sender as Object</param>
        /// <param name="e">eventargs</param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Check if new password and confirm password is equal.
            if (NewPassword.Password != NewPasswordConfirm.Password)
            {
                string textOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.PasswordAndPasswordConfirmNotMatch", "Content");
                string titleOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.PasswordAndPasswordConfirmNotMatch.Title", "Content");

                System.Windows.MessageBox.Show(textOfMessageBox, titleOfMessageBox);
                // Returning here skips the user manager call, so a mismatch never reaches it and
                // the window stays open.
                return;
            }

            try
            {
                // Argument order is user, new password, then the current password taken from the
                // Password box.
                UserManager.Instance.ChangePassword(_viewModel.CurrentUser, NewPassword.Password, Password.Password);

                // Reached only if ChangePassword returned without throwing; the caller of the
                // dialog receives true.
                this.DialogResult = true;
                this.Close();
            }
            catch (UserPasswordNotValidException exception)
            {
                string textOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.InvalidCurrentUserPassword", "Content");
                string titleOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.InvalidCurrentUserPassword.Title", "Content");

                System.Windows.MessageBox.Show(textOfMessageBox, titleOfMessageBox);

                // MessageBox.Show blocks, so this log entry is written only after the user
                // dismisses the message.
                LogManager.Instance.persistentAndVolatileLog(exception.ToString());
            }
            catch (NewUserPasswordNotValidException exception)
            {
                string textOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserPasswordChangeError", "Content");
                string titleOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserPasswordChangeError.Title", "Content");

                System.Windows.MessageBox.Show(textOfMessageBox, titleOfMessageBox);

                LogManager.Instance.persistentAndVolatileLog(exception.ToString());
            }
            catch (Exception exception)
            {
                // Any other exception shows the same text as an invalid new password; only the log
                // keeps the detail that tells them apart.
                string textOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserPasswordChangeError", "Content");
                string titleOfMessageBox = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserPasswordChangeError.Title", "Content");

                System.Windows.MessageBox.Show(textOfMessageBox, titleOfMessageBox);

                LogManager.Instance.persistentAndVolatileLog(exception.ToString());
            }
        }

        /// <summary>
        /// Close the window and return <c>false</c> to the parent window.
        /// </summary>
        /// <param name="sender">sender as Object</param>
        /// <param name="e">eventargs</param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Returns false to the caller without touching the user manager, whatever was typed.
            this.DialogResult = false;  
            this.Close();
        }
    }
}
