using System.Windows.Controls;

namespace SG4E.Views
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1ProtectedAreaMiddlePanelView.xaml: the zones of
    /// the selected curtain, beam 1 at the bottom.
    /// </summary>
    public partial class SG4EConfigurationStep1ProtectedAreaMiddlePanelView : UserControl
    {
        public SG4EConfigurationStep1ProtectedAreaMiddlePanelView()
        {
            InitializeComponent();
        }
    }
}
