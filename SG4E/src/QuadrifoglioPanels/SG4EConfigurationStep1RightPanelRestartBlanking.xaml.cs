/*
 * Shows the restart mode for blanking as a combo box filled once with localized items from a model
 * type. Its selected index and a change-marker image are bound to the inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelRestartBlanking.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelRestartBlanking : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelRestartBlanking()
        {

            InitializeComponent();
            // Set directly before the binding, so the fixed item list exists when RestartSelection
            // is applied as an index into it.
            selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode));

            //setup restart
            Binding setRestartSelectionBlankingChanged = new Binding("IsRestartSelectionBlankingChanged");
            // No converter is given, so IsRestartSelectionBlankingChanged has to yield a
            // Visibility value.
            selectionMenuIsChangedImage.SetBinding(Image.VisibilityProperty, setRestartSelectionBlankingChanged);
            Binding selectionMenu = new Binding("RestartSelection");
            selectionMenuBox.SetBinding(ComboBox.SelectedIndexProperty, selectionMenu);
            
            
        }

    }


    }
