using System.Windows;
using UIController.ViewModels;

namespace NorvaNo.Views
{
    /// <summary>
    /// The device (configuration) password dialog over a <see cref="DeviceConfigurationPasswordViewModel"/>:
    /// the password, its check word when the setting asks for it, and the new password unless it
    /// is the erase form. ShowDialog returns true on OK.
    /// </summary>
    public partial class DeviceConfigurationPasswordWindow : Window
    {
        private readonly DeviceConfigurationPasswordViewModel _viewModel;

        public DeviceConfigurationPasswordWindow(DeviceConfigurationPasswordViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;
        }

        private void OldPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.OldPassword = OldPassword.Password;
        }

        private void NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _viewModel.NewPassword = NewPassword.Password;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
