/*
 * Lets the user pick the coding option from a combo box of localized Coding values, with a marker
 * image that flags a changed selection; both are bound to the inherited data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1RightPanelCoding.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelCoding: UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelCoding()
      {
         InitializeComponent();
         selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMCommon.Coding));

         Binding selectionMenuIsChangedImageBinding = new Binding("IsCodingSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);

         // SelectedIndex binds two-way by default, so the chosen position is written back to
         // CodingSelection, and the item order must match the index that property uses.
         Binding selectionMenuBoxBinding = new Binding("CodingSelection");
         this.selectionMenuBox.SetBinding(ComboBox.SelectedIndexProperty, selectionMenuBoxBinding);
      }
   }
}
