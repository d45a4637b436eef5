using System.Windows;
using System.Windows.Controls;
using SafetySystemModel;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeShort.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeShort : UserControl
   {
      /// <summary>
      /// Construtor
      /// </summary>
      public SG4EConfigurationStep1FunctionsMiddlePanelReductionRangeShort()
      {
         // Loads the XAML, which holds only an empty Grid; any controls or bindings added later
         // must come after this call.
         InitializeComponent();
      }
   }
}
