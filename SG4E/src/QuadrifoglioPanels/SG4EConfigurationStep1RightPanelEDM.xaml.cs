/*
 * Lets the user pick the EDM setting from a combo box of localized EDMEnable values, with a marker
 * image that flags a changed selection; both are bound to the inherited data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1RightPanelEDM.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelEDM : UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelEDM()
      {
         InitializeComponent();
         selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMCommon.EDMEnable));

         // No converter is given, so the marker's Visibility is set straight from
         // IsEDMSelectionChanged.
         Binding selectionMenuIsChangedImageBinding = new Binding("IsEDMSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);

         // Picking an entry writes its position back to EDMSelection.
         Binding selectionMenuBoxBinding = new Binding("EDMSelection");
         this.selectionMenuBox.SetBinding(ComboBox.SelectedIndexProperty, selectionMenuBoxBinding);
      }
   }
}
