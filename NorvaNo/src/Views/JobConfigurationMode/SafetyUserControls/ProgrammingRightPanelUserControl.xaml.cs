/*
 * Code-behind whose only logic is the constructor loading the control's XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace NorvaNo.Views.JobConfigurationMode.SafetyUserControls
{
    /// <summary>
    /// Interaction logic for ProgrammingRightPanelUserControl.xaml
    /// </summary>
    public partial class ProgrammingRightPanelUserControl : UserControl
    {
        public ProgrammingRightPanelUserControl()
        {
            InitializeComponent();
        }
    }
}
