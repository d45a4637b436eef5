using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;


namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Interaction logic for SG4EConfigurationStep1RightPanelMutingBlankingSelection.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelMutingBlankingSelection: UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelMutingBlankingSelection()
      {
         // Must run first: it creates the named controls that the bindings below reference.
         InitializeComponent();

         Binding DataBindingService = new Binding("IsMutingBlankingSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, DataBindingService);

         // IsChecked binds two-way by default. Only MutingButton is bound, so BlankingButton's
         // state reaches the model by other means, if at all.
         Binding DataBindingService2 = new Binding("MutingBlankingSelection");
         this.MutingButton.SetBinding(ToggleButton.IsCheckedProperty, DataBindingService2);
      }
   }
}
