/*
 * Code-behind for a WPF user control whose constructor builds the layout from its paired XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SG4E.Views
{
    public partial class SG4EConfigurationStep1RightPanelView : UserControl
    {
        public SG4EConfigurationStep1RightPanelView()
        {
            // Creates the markup's elements, so named elements cannot be used before this call.
            InitializeComponent();
        }

        private void SimulatorsAccordionItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void OnlineDevicesAccordionItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
