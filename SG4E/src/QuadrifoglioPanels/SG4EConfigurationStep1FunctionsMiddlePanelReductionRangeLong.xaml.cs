using System.Windows;
using System.Windows.Controls;
using SafetySystemModel;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeLong.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeLong : UserControl
   {
      /// <summary>
      /// Construtor
      /// </summary>
      public SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeLong()
      {
         // Loads the XAML, which holds only an empty Grid; the explanation then replaces it.
         InitializeComponent();
         Content = Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MiddlePanel.ReductionRangeLong", new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) }, "Text", TextBlock.TextProperty);
      }
   }
}
