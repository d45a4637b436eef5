/*
 * Code-behind for a toolbar user control for the first step; it only loads its XAML layout on
 * construction.
 */
namespace NorvaNo.Views.JobConfigurationMode.UserControls.ControlToolBarItems
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using UIController.ViewModels.JobConfigurationMode;
    public partial class ControlToolBarStep1UserControl : System.Windows.Controls.UserControl
    {
        public ControlToolBarStep1UserControl()
        {
            InitializeComponent();
        }
    }
}
