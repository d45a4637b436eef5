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
         // Loads the XAML, which holds only an empty Grid; any controls or bindings added later
         // must come after this call.
         InitializeComponent();
      }
   }
}
