/*
 * Dialog for configuring a safety system's IP network connection. It binds a fresh view model and
 * closes with DialogResult true on OK and false on Cancel, which ShowDialog returns to the caller.
 */
using UIController.ViewModels;
using System.Windows;
using System.Windows.Controls;


namespace NorvaNo.Views
{
    /// <summary>
    /// Interaction logic for SafetySystemIPNetworkConnectionConfigurationWindow.xaml
    /// </summary>
    public partial class SafetySystemIPNetworkConnectionConfigurationWindow : Window
    {
        public SafetySystemIPNetworkConnectionConfigurationWindow()
        {
            this.InitializeComponent();

            this.DataContext = new SafetySystemIPNetworkConnectionConfigurationWindowViewModel();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
