using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1RightPanelMutingFilter.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelMutingFilter : UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelMutingFilter()
      {
         // Must run first: it creates the named controls that the binding below references.
         InitializeComponent();
         selectionMenuBox.ItemsSource = Views.SG4EViewsConverters.getLocalizedItems(typeof(SG4ELightCurtainModel.SG4EConfigurationACMMuting.MutingFilterOffOn));

         // The change marker is bound here; the combo box is bound in the XAML.
         Binding selectionMenuIsChangedImageBinding = new Binding("IsMutingFilterSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);
      }
   }
}
