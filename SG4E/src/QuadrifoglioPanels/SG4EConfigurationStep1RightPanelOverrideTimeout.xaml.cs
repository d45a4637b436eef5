using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

using VelraRaLibrary.WPFControls;
using Utilities;
using SafetyManagers;


namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelOverrideTimeout.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelOverrideTimeout : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelOverrideTimeout()
        {
            // Creates the named elements used below; calling SetBinding earlier would hit null
            // fields.
            InitializeComponent();
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.OverrideTimeout.Minutes", DLAUpDownLabel, "Content", ContentProperty);

            // Set the binding of the main graphic elements of the panel
            Binding selectionMenuIsChangedImageBinding = new System.Windows.Data.Binding("IsOverrideTimeoutSelectionChanged");
            // The change marker is bound here; numericUpDownOverrideTimeout is bound in the XAML.
            selectionMenuIsChangedImage.SetBinding(System.Windows.Controls.Image.VisibilityProperty,
                                                    selectionMenuIsChangedImageBinding);
        }
    }
}
