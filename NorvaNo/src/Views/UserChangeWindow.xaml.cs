using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UIController.ViewModels;
using SafetyManagers.UserManager;
using SafetyManagers;
using Localization;

namespace NorvaNo.Views
{
    /// <summary>
    /// Interaction logic for UserChangeWindow.xaml
    /// </summary>
    public partial class UserChangeWindow : Window
    {
        private readonly UserChangeViewModel _viewModel;


        public UserChangeWindow()
        {
            InitializeComponent();

            _viewModel = new UserChangeViewModel();
            // Binding Users and CurrentUser in the XAML resolves against this view model, so it
            // must be set before the combo box needs its items.
            DataContext = _viewModel;
        }

        /// <summary>
        /// Event handler for the OK button. Will close this window with a true result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            UserLogin();
        }

        /// <summary>
        /// Event handler for the Cancel button. Will close this window with a false result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Event handler for the Combo selection changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UsersComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing on every selection change keeps a password typed for one user from being
            // submitted for another.
            Password.Password = "";
        }

        /// <summary>
        /// Will attempt to login with the user and close the window.
        /// </summary>
        private void UserLogin()
        {
            try
            {
                // Login the user.
                UserManager.Instance.UserLogin(_viewModel.CurrentUser, Password.Password);
                // Reached only if UserLogin returned without throwing; setting DialogResult also
                // closes a window opened with ShowDialog.
                DialogResult = true;
                Close();

            }
            catch (UserPasswordNotValidException exception)
            {
                // Display detailed error message
                string msg = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.InvalidUserPassword", "Content");
                // On a wrong password the dialog stays open so the operator can retry; the typed
                // password is kept.
                string head = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.InvalidUserPassword.Title", "Content");
                MessageBox.Show(msg, head);
                LogManager.Instance.persistentAndVolatileLog(exception.ToString());
            }
            catch (Exception exception)
            {
                // Any other failure also leaves the window open with DialogResult unset, after a
                // generic translated message.
                string msg = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserChangeError", "Content");
                string head = LanguageDictionary.CurrentDictionary.Translate<string>("MessageBox.User.UserChangeError.Title", "Content");
                MessageBox.Show(msg, head);
                LogManager.Instance.persistentAndVolatileLog(exception.ToString());
            }
        }

        private void Password_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled on the grid in the preview phase, so Return from either the combo box or the
            // password box triggers a login attempt.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                UserLogin();
            }
        }

    }
}
