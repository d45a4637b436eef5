/*
 * Lets the user pick the muting direction from a combo box of localized MutingSelectionTL values,
 * and labels T12, its multiplier and the muting delay, plus an alert. The combo box, the change
 * marker and the alert's visibility are all bound to the inherited data context, while the label
 * texts are set once here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1RightPanelMutingDirection.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelMutingDirection : UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelMutingDirection()
      {
         InitializeComponent();
         selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingSelectionTL));
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingDirection.T12", DLAUpDownLabel, "Content", ContentProperty);
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingDirection.T12Multiplier", T12MultiplierLabel, "Content", ContentProperty);
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingDirection.TMutingDelay", TMutingDelayLabel, "Content", ContentProperty);
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingDirection.Alert", labelAlert, "Content", ContentProperty);
         
         Binding selectionMenuIsChangedImageBinding = new Binding("IsMutingDirectionSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);

         // SelectedIndex binds two-way by default, so picking an entry writes its position back to
         // MutingDirectionSelection.
         Binding selectionMenuBoxBinding = new Binding("MutingDirectionSelection");
         this.selectionMenuBox.SetBinding(ComboBox.SelectedIndexProperty, selectionMenuBoxBinding);

         // The alert's text stays fixed, and MutingDirectionAlertLabelVisibility decides when it
         // appears, without a converter.
         Binding labelAlertBinding = new Binding("MutingDirectionAlertLabelVisibility");
         this.labelAlert.SetBinding(UserControl.VisibilityProperty, labelAlertBinding);
      }
   }
}
