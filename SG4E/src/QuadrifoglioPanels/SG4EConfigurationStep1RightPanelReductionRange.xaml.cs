/*
 * Shows the reduction-range choice as a combo box filled once with localized items built from a
 * model type. Its selected index and a change-marker image are bound to the view model in the
 * inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelReductionRange.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelReductionRange : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelReductionRange()
        {
            InitializeComponent();
            // ItemsSource is assigned directly rather than bound, so the list is fixed at
            // construction and has to be in place before the SelectedIndex binding below maps an
            // index to an item.
            selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMCommon.ReductionRange));

            //change selection overlay image connect
            Binding selectionMenuIsChanged = new Binding("IsReductionRangeSelectionChanged");
            selectionMenuIsChangedImage.SetBinding(Image.VisibilityProperty, selectionMenuIsChanged);
            //selection menu box
            Binding selectionMenu = new Binding("ReductionRangeSelection");
            // Two-way by default, so ReductionRangeSelection holds a position in the localized
            // list: 0 is its first item and -1 is no selection.
            selectionMenuBox.SetBinding(ComboBox.SelectedIndexProperty, selectionMenu);
           
        }       
    }
}
