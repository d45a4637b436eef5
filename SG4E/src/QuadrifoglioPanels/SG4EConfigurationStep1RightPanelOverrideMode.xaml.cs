/*
 * Builds a panel where the user picks an override mode from a combo box filled with localized
 * entries for an enum type. A localized directive label sits beside it. A change marker image, the
 * label's visibility and the selected index are bound by path to the inherited DataContext, which
 * must expose those three properties.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Utilities;
using SafetyManagers;
using SafetySystemModel;


namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelOverrideMode.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelOverrideMode : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelOverrideMode()
        {
            InitializeComponent();
            // The list is filled before SelectedIndex is bound, so the bound index always points
            // into populated items.
            selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideImpulsiveMantained));
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.OverrideMode.Directive", labelDirective, "Content", ContentProperty);

            // Set the binding of the main graphic elements of the panel
            Binding selectionMenuIsChangedImageBinding = new System.Windows.Data.Binding("IsOverrideModeSelectionChanged");
            // The binding has no converter, so the source property must supply a Visibility value.
            selectionMenuIsChangedImage.SetBinding(System.Windows.Controls.Image.VisibilityProperty, selectionMenuIsChangedImageBinding);

            Binding labelDirectiveBinding = new System.Windows.Data.Binding("OverrideModeDirectiveLabelVisibility");
            labelDirective.SetBinding(System.Windows.Controls.Label.VisibilityProperty, labelDirectiveBinding);

            Binding selectionMenuBoxBinding = new System.Windows.Data.Binding("OverrideModeSelection");
            // The model stores the option's position in the list, not the enum value itself.
            selectionMenuBox.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty, selectionMenuBoxBinding);
        }
    }
}
