/*
 * Code-behind for the left panel that lists an SG4E cascade, scaling the cascade control so it
 * fits the panel's height. Scaling is switched on only when the EnableScallingFactor app setting
 * parses as true; then resizes of the panel and of the SG4ESystem control both recompute the
 * factor through SetScallingFactor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SG4E.ViewModels;
using VelraRaLibrary.WPFControls.SG4ECascade;
using SafetySystemModel;
using System.Windows.Threading;

namespace SG4E.Views
{
    /// <summary>
    /// Interaction logic for SG4eLeftPanelView.xaml
    /// </summary>
    public partial class SG4ELeftPanelView : UserControl
    {
        #region Fields
        protected SG4ELeftPanelViewModel _viewModel;
        #endregion Fields

        #region Constructor
        public SG4ELeftPanelView()
        {
            InitializeComponent();
            Boolean enableScallingFactor;
            // A missing or unparsable setting leaves scaling off, like false; the setting is read
            // once, when the view is created.
            if (Boolean.TryParse(System.Configuration.ConfigurationManager.AppSettings.Get("EnableScallingFactor"),
                out enableScallingFactor))
            {
                if (enableScallingFactor)
                {
                    this.SizeChanged += SG4ELeftPanelView_SizeChanged;
                    this.SG4ESystem.SizeChanged += SG4ESystem_SizeChanged;
                }
            }
        }

        void SG4ELeftPanelView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A panel resize forces the new factor, so it can shrink as well as grow.
            SetScallingFactor(true);
        }

        void SG4ESystem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetScallingFactor(false);
        }

        void SetScallingFactor(bool forcedChange)
        {
            if (this.SG4ESystem == null)
            {
                return;
            }
            // Adds 50 for the control plus 50 per item to its height: a 400-high control with 3
            // items needs 600, and in a 500-high panel the factor is 600 / 500 = 1.2. A need that
            // fits, or a height of 0 before layout, gives 1.
            Double neededHeight = this.SG4ESystem.ActualHeight + 50 + this.SG4ESystem.Items.Count * 50;
            Double scallingFactor = neededHeight <= this.ActualHeight || this.ActualHeight.Equals(0) || this.SG4ESystem.ActualHeight.Equals(0) ? 1 :
                neededHeight / this.ActualHeight;

            // A resize of the control itself only raises the factor, or sets the first one while
            // the factor is still NaN.
            if (Double.IsNaN(this.SG4ESystem.ScallingFactor) ||
                scallingFactor > this.SG4ESystem.ScallingFactor || forcedChange)
            {
                this.SG4ESystem.UpdateScallingFactor(scallingFactor);
            }
        }
        #endregion Constructor

        #region Properties
        public SG4ELeftPanelViewModel ViewModel
        {
            get { return _viewModel; }
        }
        #endregion Properties
    }        
}
