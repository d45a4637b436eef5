/*
 * Builds the monitor panel's view model from the given safety system and user, and sets it as the
 * DataContext that the XAML bindings below this control inherit.
 */
using System.Windows;
using System.Windows.Controls;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EMonitorRightPanel.xaml
    /// </summary>
    public partial class SG4EMonitorRightPanel : System.Windows.Controls.UserControl
    {
        public SG4EMonitorRightPanel(SG4ESafetySystem safetySystem, SafetySystemModel.User user)
        {
            SG4EMonitorRightPanelViewModel viewModel = new SG4EMonitorRightPanelViewModel(safetySystem, user);

            // Runs after the view model exists, but the DataContext is assigned only afterwards,
            // so bindings in the XAML resolve once the assignment below happens.
            InitializeComponent();

            

            this.DataContext = viewModel;
        }
    }
}
