/*
 * Code-behind for a toolbar control whose constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using UIController.ViewModels.MainWindow;
using Utilities;
using System.Windows.Threading;

namespace NorvaNo.Menu
{
    public partial class ToolBarUserControl : UserControl
    {

        // Construction

        public ToolBarUserControl()
        {
            InitializeComponent();
        }
    }
}
