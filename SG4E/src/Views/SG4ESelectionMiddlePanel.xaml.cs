/*
 * Code-behind that binds a cascade panel to the selection view model. When scaling is enabled in
 * the app settings, resizing the panel always reapplies a height-based scaling factor, while
 * resizing the cascade only raises it. Remove clicks are turned into a device index counted from
 * the end, and any selection is cleared at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SafetyManagers.DeviceManager.ViewModels;
using VelraRaLibrary.WPFControls.SG4ECascade;
using SG4E.ViewModels;
using SG4E.SG4ELightCurtainModel;
using SafetySystemModel;
using DomainObjects.Devices;
using System.Configuration;


namespace SG4E.Views
{
    /// <summary>
    /// Interaction logic for SG4ESelectionMiddlePanel.xaml
    /// </summary>
    public partial class SG4ESelectionMiddlePanel : UserControl
    {

        public SG4ESelectionViewModel _viewModel;

        public SG4ESelectionMiddlePanel(SG4ESelectionViewModel _viewModel)
        {
            InitializeComponent();
            this._viewModel = _viewModel;
            DataContext = _viewModel;
            bool enableScalling;
            // A missing or unparsable setting leaves scaling off, the same as false.
            if (bool.TryParse(ConfigurationManager.AppSettings.Get("EnableScallingFactor"), out enableScalling))
            {
                if (enableScalling)
                {
                    this.SizeChanged += SG4ESelectionMiddlePanel_SizeChanged;
                    cascade.SizeChanged += cascade_SizeChanged;
                }
            }
        }

        private void SG4ESelectionMiddlePanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetScallingFactor(true);
        }

        private void cascade_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetScallingFactor(false);
        }


        private void SetScallingFactor(bool forcedChange)
        {
            if (this.cascade == null) return;
            // Needed height is the cascade height plus 100 plus 50 per item. If that fits, or
            // either height is still zero, the factor is 1; otherwise it is needed over available,
            // e.g. cascade 400 and 4 items in a 500 panel give 700/500 = 1.4.
            var newScallingFactor =
                this.cascade.ActualHeight + 100 + (cascade.Items.Count * 50) <= this.ActualHeight ||
                this.ActualHeight.Equals(0) ||
                this.cascade.ActualHeight.Equals(0) ? 1 :
                (this.cascade.ActualHeight + 100 + (cascade.Items.Count * 50)) / (this.ActualHeight);
            // NaN means no factor has been set yet; otherwise only a larger factor or a forced
            // panel resize updates it.
            if (double.IsNaN(this.cascade.ScallingFactor) || newScallingFactor > this.cascade.ScallingFactor || forcedChange)
                this.cascade.UpdateScallingFactor(newScallingFactor);
        }

        private void OnRemove(object sender, RoutedEventArgs args)
        {
            // The position is counted from the end of the items: with 3 items, clicking the one at
            // position 0 sends DeletedIndex 2.
            _viewModel.OnDeviceDeleted( new DeviceDeletingEventArgs() {DeletedIndex = cascade.Items.Count - 1 - cascade.Items.IndexOf(args.OriginalSource) });
        }

        private void cascade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting to -1 right away keeps every item unselected.
            cascade.SelectedIndex = -1;
        }

    }

}
