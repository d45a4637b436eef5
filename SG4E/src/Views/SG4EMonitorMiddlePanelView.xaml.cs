using System.Windows.Controls;

namespace SG4E.Views
{
    /// <summary>
    /// Interaction logic for SG4EMonitorMiddlePanelView.xaml: the cascade drawn while monitoring.
    /// </summary>
    public partial class SG4EMonitorMiddlePanelView : UserControl
    {
        public SG4EMonitorMiddlePanelView()
        {
            InitializeComponent();
        }
    }
}
