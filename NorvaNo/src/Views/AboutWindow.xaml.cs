/*
 * Modal window that shows the entry assembly's product name and the GUI software version from
 * VersionManager, and closes with a true result on OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace NorvaNo.Views
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            // Product name
            AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)AssemblyProductAttribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyProductAttribute));
            // Requires the entry assembly to carry an AssemblyProductAttribute, as
            // GetCustomAttribute returns null otherwise.
            ProductName.Content = productAttribute.Product;

            // Software version
            SoftwareVersion.Content = SafetyManagers.VersionManager.Instance.CurrentGUISoftwareVersion;
        }


        #region Events Handlers

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends ShowDialog with true for the caller.
            DialogResult = true;
            Close();
        }

        #endregion
    }
}
