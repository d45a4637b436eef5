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
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingBlankingSelection.Muting", MutingButton, "Content", ContentProperty);
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingBlankingSelection.Blanking", BlankingButton, "Content", ContentProperty);
         // The two buttons show the one mode; only MutingButton is bound to it.
         MutingButton.Checked += (s, e) => BlankingButton.IsChecked = false;
         MutingButton.Unchecked += (s, e) => BlankingButton.IsChecked = true;
         BlankingButton.Click += (s, e) => MutingButton.IsChecked = !BlankingButton.IsChecked;

         Binding selectionMenuIsChangedImageBinding = new Binding("IsMutingBlankingSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);

         // IsChecked binds two-way by default. Only MutingButton is bound; BlankingButton reaches
         // the model through it (the handlers above).
         Binding mutingButtonBinding = new Binding("MutingBlankingSelection");
         this.MutingButton.SetBinding(ToggleButton.IsCheckedProperty, mutingButtonBinding);
      }
   }
}
