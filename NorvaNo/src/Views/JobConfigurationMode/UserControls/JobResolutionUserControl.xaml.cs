/*
 * Loads the control's XAML and makes the control its own data context, so bindings resolve against
 * its properties.
 */
namespace NorvaNo.Views.JobConfigurationMode.UserControls
{
    using System.Windows.Controls;

    public partial class JobResolutionUserControl : UserControl
    {
        public JobResolutionUserControl()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }
    }
}
