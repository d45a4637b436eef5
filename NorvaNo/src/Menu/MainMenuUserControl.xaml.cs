/*
 * Code-behind for the main menu user control; its constructor only loads the layout declared in
 * XAML and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorvaNo.Menu
{
    /// <summary>
    /// Application main menu
    /// </summary>
    public partial class MainMenuUserControl : UserControl
    {
        #region I N I T I A L I Z A T I O N

        /// <summary>
        /// Constructor
        /// </summary>
        public MainMenuUserControl()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
