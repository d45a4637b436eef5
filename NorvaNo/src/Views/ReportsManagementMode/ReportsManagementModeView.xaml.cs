/*
 * Code-behind for the reports-management screen. It binds a view model built from the main
 * window's view model and the user, points the embedded help browser at the report help page, and
 * localizes the read and erase buttons. Two side panels sit around a central column, and each is a
 * narrow button strip plus a content column. A panel collapses when its border is dragged down to
 * 30 px and reopens when one of its strip buttons is pressed. Reopening waits for application-idle
 * dispatch, recomputes star widths from the current actual widths, and then runs the view model's
 * show command. Double-clicking an online cloner in the device list hands it to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using UIController.ViewModels.ReportsManagementMode;
using System.Windows.Input;
using NorvaNo.Controls;
using System.Resources;

using DomainObjects.Devices;
using SafetySystemModel;
using System.Windows.Threading;
using UIController.ViewModels.MainWindow;
using UIController.ViewModels;
using HelpOnLine;




namespace NorvaNo.Views.ReportsManagementMode
{
    public partial class ReportsManagementModeView : UserControl
    {
        private UIController.ViewModels.ReportsManagementMode.ReportsManagementModeViewModel _viewModel;
        /// <summary>
        /// Set when a mouse press starts on the top grid splitter and cleared when the collapsed
        /// expander opens again.
        /// </summary>
        private bool _startTopExpanderCollapsing;
        /// <summary>
        /// Mouse position relative to the top splitter at that press. Its Y is forced to
        /// Double.MaxValue when the splitter is entered with the left button held.
        /// </summary>
        private Point _mousePositionForTopExpander;


        public ReportsManagementModeView(SafetySystemModel.SafetySystem safetySystem, UIController.ViewModels.MainWindow.MainWindowViewModel _mainWindowViewModel, User _user)
        {
            this.InitializeComponent();
            _viewModel = new UIController.ViewModels.ReportsManagementMode.ReportsManagementModeViewModel(_mainWindowViewModel, _user);
            this.DataContext = _viewModel;
            // Sets the page on the shared current help context before the browser is bound to that
            // same context.
            HelpOnLineContext.Current.SourceUriFileName = "ReportWindow.html";
            webBrowser.DataContext = HelpOnLineContext.Current;
            // Looks up the localized text by key and applies it to each button's Content property.
            Utilities.LocalizationUtilities.getLocalized("ReportsManagement.ReadButton", ReadButton, "Content", ContentControl.ContentProperty);
            Utilities.LocalizationUtilities.getLocalized("ReportsManagement.EraseButton", EraseButton, "Content", ContentControl.ContentProperty);
        }

        /// <summary>
        /// Collapses the left panel once its border is dragged to 30 px or less. The hidden flag
        /// stops this from running again until something clears it. The left strip is pinned at 30
        /// px and its content column at 0. The right content column is frozen at its current pixel
        /// width and capped at the root width minus 320 and 38, so at a 1000 px root it can grow to
        /// 642 px.
        /// </summary>
        private void LeftBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((e.NewSize.Width <= 30) && (_viewModel.IsJobTabItemHidden == false))
            {
                _viewModel.IsJobTabItemHidden = true;
                double actualWidth = this.LayoutRoot.ActualWidth;
                this.LeftFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                this.LeftFirstColumn.MaxWidth = 30;
                this.LeftSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                this.LeftSecondColumn.MaxWidth = 0;
                this.RightSecondColumn.Width = new GridLength(this.RightSecondColumn.ActualWidth);
                this.RightSecondColumn.MaxWidth = actualWidth - 320 - 38;
            }
        }

        /// <summary>
        /// Same collapse for the right panel. Its strip column is set to 34 px with a 30 px cap and
        /// its content column to 0. The left content column is frozen at its current width and
        /// capped at the root width minus 358.
        /// </summary>
        private void RightBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((e.NewSize.Width <= 30) && (_viewModel.IsControlTabItemHidden == false))
            {
                _viewModel.IsControlTabItemHidden = true;
                double actualWidth = this.LayoutRoot.ActualWidth;
                this.RightFirstColumn.Width = new GridLength(34, GridUnitType.Pixel);
                this.RightFirstColumn.MaxWidth = 30;
                this.RightSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                this.RightSecondColumn.MaxWidth = 0;
                this.LeftSecondColumn.Width = new GridLength(this.LeftSecondColumn.ActualWidth);
                this.LeftSecondColumn.MaxWidth = actualWidth - 320 - 38;
            }
        }

        /// <summary>
        /// Reopens the left panel by giving the strip column back its Auto width and lifting the
        /// caps the collapse set. It then splits the root into star weights for left, centre and
        /// right. Star values are relative, so each acts as a share of the root width that was read
        /// before any change.
        /// </summary>
        private void LeftPanelMove()
        {
            Double p_unLayRoot = this.LayoutRoot.ActualWidth;
            Double p_unWidthSecondTabPanel = this.RightSecondColumn.ActualWidth;
            Double p_unWidthCentralPanel = this.CentralColumn.ActualWidth;

            // Narrow root: the centre takes a 320 px share and the sides split the rest evenly. At
            // 800 px that is 0.4 for the centre and 0.3, about 240 px, for each side.
            if (p_unLayRoot <= 828)
            {
                Double pourcentageCentral = 320 / p_unLayRoot;
                Double pourcentageRightPanel = (1 - pourcentageCentral) / 2;
                Double pourcentageLeftPanel = pourcentageRightPanel;

                this.LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
                return;
            }
            else if (p_unWidthCentralPanel <= 570)
            {
                Double pourcentageLeftPanel = 250 / p_unLayRoot;
                Double pourcentageCentral = 320 / p_unLayRoot;
                Double pourcentageRightPanel = 1 - pourcentageLeftPanel - pourcentageCentral;

                this.LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
                return;
            }

            else
            {
                // Wide centre: the left gets 250 px worth, the centre gives up 222 px of its
                // current width, and the right keeps its current width. With root 1200, centre 700
                // and right 300, the weights are about 0.208, 0.398 and 0.25; star weights need
                // not sum to 1.
                Double pourcentageLeftPanel = 250 / p_unLayRoot;
                Double pourcentageCentral = (p_unWidthCentralPanel - 222) / p_unLayRoot;
                Double pourcentageRightPanel = p_unWidthSecondTabPanel / p_unLayRoot;

                this.LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
                return;
            }
        }

        /// <summary>
        /// This mirrors LeftPanelMove for the right panel.
        /// </summary>
        private void RightPanelMove()
        {
            Double p_unLayRoot = this.LayoutRoot.ActualWidth;
            // Here the opposite side's width comes from the left content column, and the two sides
            // swap roles in every branch.
            Double p_unWidthSecondTabPanel = this.LeftSecondColumn.ActualWidth;
            Double p_unWidthCentralPanel = this.CentralColumn.ActualWidth;

            if (p_unLayRoot <= 828)
            {
                Double pourcentageCentral = 320 / p_unLayRoot;
                Double pourcentageRightPanel = (1 - pourcentageCentral) / 2;
                Double pourcentageLeftPanel = pourcentageRightPanel;

                this.RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
                return;
            }
            else if (p_unWidthCentralPanel <= 570)
            {
                Double pourcentageRightPanel = 250 / p_unLayRoot;
                Double pourcentageCentral = 320 / p_unLayRoot;
                Double pourcentageLeftPanel = 1 - pourcentageRightPanel - pourcentageCentral;

                this.RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
                return;
            }

            else
            {
                Double pourcentageRightPanel = 250 / p_unLayRoot;
                Double pourcentageCentral = (p_unWidthCentralPanel - 222) / p_unLayRoot;
                Double pourcentageLeftPanel = p_unWidthSecondTabPanel / p_unLayRoot;

                this.RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(pourcentageCentral, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
                return;
            }
        }

        /// <summary>
        /// Deferred to ApplicationIdle so the resize runs after higher-priority queued work, such
        /// as the press and layout, and reads settled ActualWidth values. The panel is resized
        /// before the view model's show command runs.
        /// </summary>
        private void JobButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                LeftPanelMove();
                _viewModel.ShowJobTabItemCommand.Execute(null);
            }));
        }

        /// <summary>
        /// Same deferral as the job button: reopens the left panel, then shows the network tab.
        /// </summary>
        private void NetworkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                LeftPanelMove();
                _viewModel.ShowNetworkTabItemCommand.Execute(null);
            }));
        }

        /// <summary>
        /// Reopens the right panel, then sets the control tab selected and the help tab unselected
        /// before running the show command, so only one of the two flags is true.
        /// </summary>
        private void ControlButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                RightPanelMove();
                _viewModel.IsControlTabItemSelected = true;
                _viewModel.IsHelpTabItemSelected = false;
                _viewModel.ShowControlTabItemCommand.Execute(null);
            }));
        }

        /// <summary>
        /// Mirror of the control button with the flags swapped, so the help tab ends up selected.
        /// </summary>
        private void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                RightPanelMove();
                _viewModel.IsControlTabItemSelected = false;
                _viewModel.IsHelpTabItemSelected = true;
                _viewModel.ShowHelpTabItemCommand.Execute(null);
            }));
        }

        private void topGridSplitter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _startTopExpanderCollapsing = true;
            _mousePositionForTopExpander = Mouse.GetPosition(topGridSplitter);
        }

        private void collapsedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            _startTopExpanderCollapsing = false;
        }

        private void topGridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            //if left button of the mouse is clicked
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                //set the position of the mouse to maximum value to simulate a click outside the top expander
                _mousePositionForTopExpander.Y = Double.MaxValue;
            }
        }

        /// <summary>
        /// Only an online device that is a cloner is handed to the view model; any other selection,
        /// or none, changes nothing. The sender is cast directly, so this handler must stay
        /// attached to a DevicesListBox.
        /// </summary>
        private void onDevicesListMouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            var devicesListBox = (DevicesListBox)sender;
            var selectedDevice = devicesListBox.SelectedItem as OnlineDeviceModel;

            if ((selectedDevice != null) && selectedDevice.IsOnline)
            {
                if ((selectedDevice as SafetySystem).isCloner() == false)
                {
                    return;
                }
                else
                {
                    _viewModel.setSafetySystemFromNetwork(selectedDevice as SafetySystem);
                }
            }
        }



        /// <summary>
        /// Sets the viewer to fit one page across when it loads. A sender that is not a
        /// DocumentViewer is ignored.
        /// </summary>
        private void DocumentViewer_Loaded(object sender, RoutedEventArgs e)
        {
            var documentViewer = sender as DocumentViewer;
            if (documentViewer == null) return;
            documentViewer.FitToMaxPagesAcross(1);
        }

    }
}
