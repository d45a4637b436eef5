/*
 * Shows the restart settings for muting: a restart-mode combo box and an override-restart combo
 * box, each filled once with localized items from a model type. The constructor localizes the
 * override label and the directive label. It then binds both selections, the change marker,
 * whether the override box is enabled, and whether the directive label is visible, all to the view
 * model in the inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelRestartMuting.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelRestartMuting : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelRestartMuting()
        {
            InitializeComponent();
            selectionMenuBoxRestart.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMCommon.RestartMode));
            // Each combo box gets its own item list from a different type, so the two indices
            // bound below are positions in different lists.
            selectionMenuBoxOverrideRestart.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMMuting.OverrideRestartMode));
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.Restart.OverrideRestart", selectionMenuLabelOverrideRestart, "Content", ContentProperty);
            // ContentProperty resolves to ContentControl.ContentProperty, which is shared by both
            // labels, so each call passes a label with its content property.
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.Restart.Directive", labelDirective, "Content", ContentProperty);

            //setup restart selection image
            Binding setRestartSelectionMutingChanged = new Binding("IsRestartSelectionMutingChanged");
            selectionMenuIsChangedImageRestart.SetBinding(Image.VisibilityProperty, setRestartSelectionMutingChanged);

            //setup menus
            Binding selectionMenuBindingRestart = new Binding("RestartSelection");
            selectionMenuBoxRestart.SetBinding(ComboBox.SelectedIndexProperty, selectionMenuBindingRestart);

            Binding selectionMenuBindingOverrideRestart = new Binding("OverrideRestartSelection");
            // Two-way by default, so choosing the second override entry writes 1 to
            // OverrideRestartSelection.
            selectionMenuBoxOverrideRestart.SetBinding(ComboBox.SelectedIndexProperty, selectionMenuBindingOverrideRestart);

            Binding overrideRestartMenuEnabled = new Binding("OverrideRestartEnabled");
            // IsEnabledProperty resolves through inheritance to UIElement.IsEnabledProperty, the
            // same property the combo box has, so the view model can lock the override choice.
            selectionMenuBoxOverrideRestart.SetBinding(IsEnabledProperty, overrideRestartMenuEnabled);

            Binding overrideRestartDirectiveLabelRestart = new Binding("OverrideRestartDirectiveLabelVisibility");
            // VisibilityProperty is UIElement.VisibilityProperty reached through inheritance, so
            // the view model decides when the directive label appears.
            labelDirective.SetBinding(VisibilityProperty, overrideRestartDirectiveLabelRestart);

        }
    }


    }
