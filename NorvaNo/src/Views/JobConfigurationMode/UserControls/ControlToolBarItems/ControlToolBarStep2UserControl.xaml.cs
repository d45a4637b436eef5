/*
 * Code-behind for the second-step toolbar user control, which only loads its XAML layout when
 * constructed.
 */
namespace NorvaNo.Views.JobConfigurationMode.UserControls.ControlToolBarItems
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ControlToolBarStep2UserControl : System.Windows.Controls.UserControl
    {
        public ControlToolBarStep2UserControl()
        {
            InitializeComponent();
        }
    }
}
