/*
 * Hosts the log management screen, a grid with a collapsible left tab panel, a central column and
 * a collapsible right help panel. The constructor creates the view model from the main window view
 * model and user, makes it the DataContext, points the shared online help context at the log page
 * and localizes the erase button and the programming-log column headers. Dragging either side
 * panel to 30 pixels or narrower collapses it to a 30-pixel strip and sets the view model's hidden
 * flag for it. Clicking a tab button later defers LeftPanelMove or RightPanelMove to application
 * idle, restores star widths and then runs the matching show command. The top splitter handlers
 * only record drag state in two fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DomainObjects.Devices;
using SafetySystemModel;
using NorvaNo.Controls;
using UIController.ViewModels.LogManagementMode;
using UIController.ViewModels.MainWindow;
using Utilities;
using System.Windows.Threading;
using HelpOnLine;

namespace NorvaNo.Views.LogManagementMode
{
    public partial class LogManagementModeView : UserControl
    {
        #region Fields

        private LogManagementModeViewModel _viewModel;

        /// <summary>
        /// Set when a press starts on the top splitter and cleared when the collapsed expander
        /// expands.
        /// </summary>
        private bool _startTopExpanderCollapsing;
        /// <summary>
        /// Press position relative to topGridSplitter; its Y is overwritten with double.MaxValue
        /// when the mouse re-enters the splitter with the left button held.
        /// </summary>
        private Point _mousePositionForTopExpander;

        #endregion



        #region ConstructionExpander

        public LogManagementModeView(SafetySystem safetySystem, MainWindowViewModel  _mainWindowViewModel, User _user)
        {
            InitializeComponent();
            _viewModel = new LogManagementModeViewModel(_mainWindowViewModel, _user);
            DataContext = _viewModel;

            // The file name is set on the shared help context before the web browser is bound to
            // it.
            HelpOnLineContext.Current.SourceUriFileName = "LogWindow.html";

            webBrowser.DataContext = HelpOnLineContext.Current;

            // Each call takes a resource key and a target element, and sets the named dependency
            // property; the columns use GridViewColumn.HeaderProperty.
            LocalizationUtilities.getLocalized("LogManagement.EraseButton", EraseButton, "Content", ContentControl.ContentProperty);
            LocalizationUtilities.getLocalized("LogManagement.ProgrammingLog.SerialNumber", SerialNumberColumn, "Content", GridViewColumn.HeaderProperty);
            LocalizationUtilities.getLocalized("LogManagement.ProgrammingLog.Date", DateColumn, "Content", GridViewColumn.HeaderProperty);
            LocalizationUtilities.getLocalized("LogManagement.ProgrammingLog.User", UserColumn, "Content", GridViewColumn.HeaderProperty);
            LocalizationUtilities.getLocalized("LogManagement.ProgrammingLog.ConfigurationID", ConfigurationIDColumn, "Content", GridViewColumn.HeaderProperty);
        }

        #endregion

        #region Event Handlers For Changing Panel's Width

        // Event from "left panel"
        private void LeftBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The hidden-flag test makes the collapse run once per drag, because the column
            // changes below raise SizeChanged again.
            if (e.NewSize.Width <= 30.0 && _viewModel.IsJobTabItemHidden == false)
            {
                _viewModel.IsJobTabItemHidden = true;
                var totalWidth = LayoutRoot.ActualWidth;

                // Pinning the first column at 30 pixels and zeroing the second leaves only a strip
                // for the tab buttons.
                LeftFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                LeftFirstColumn.MaxWidth = 30.0;

                LeftSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                LeftSecondColumn.MaxWidth = 0.0;

                // The one-argument GridLength is a pixel width, so the right panel keeps its
                // current size instead of taking the freed space. Its cap leaves 358 pixels for
                // everything else; with a 1200-wide root the cap is 842.
                RightSecondColumn.Width = new GridLength(RightSecondColumn.ActualWidth);
                RightSecondColumn.MaxWidth = totalWidth - 320.0 - 38.0;
            }
        }


        /// <summary>
        /// Reopens the left panel by rewriting all three flexible columns as star weights. Star
        /// sizes are relative, so the weights need not sum to 1. The first-column Auto width and
        /// the MaxWidth resets undo the 30-pixel and 0-pixel caps set when the panel collapsed.
        /// </summary>
        private void LeftPanelMove()
        {
            double totalWidth = LayoutRoot.ActualWidth;
            double secondRightColumnWidth = RightSecondColumn.ActualWidth;
            double centreColumnWidth = CentralColumn.ActualWidth;


            // The threshold is 828. With a root of 800, the centre weight is 0.4, each side is
            // 0.3, and the two side panels share the rest equally.
            if (totalWidth <= 320.0 + 200.0 * 2.0 + 108.0)
            {
                double centreColumnNormalizedWidth = 320.0 / totalWidth;
                double otherColumnsNormalizedWidth = (1 - centreColumnNormalizedWidth) / 2.0;
                double leftSecondColumnNormalizedWidth = otherColumnsNormalizedWidth;


                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;

                LeftSecondColumn.Width = new GridLength(leftSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.Width = new GridLength(otherColumnsNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.MaxWidth = double.MaxValue;

            }
            else if (centreColumnWidth <= 320.0 + 200.0 + 50.0)
            {
                double centreColumnNormalizedWidth = 320.0 / totalWidth;
                double leftSecondColumnNormalizedWidth = 250.0 / totalWidth;
                double rightSecondColumnNormalizedWidth = 1 - centreColumnNormalizedWidth - leftSecondColumnNormalizedWidth;


                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;

                LeftSecondColumn.Width = new GridLength(leftSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.Width = new GridLength(rightSecondColumnNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                // This branch is for a wide centre. The left panel gets 250 out of the total, the
                // centre gives up 222 of its current width, and the right keeps its current width.
                // With a root of 1400, a centre of 800 and a right column of 300, the weights are
                // 0.179, 0.413 and 0.214.
                double leftSecondColumnNormalizedWidth = 250.0 / totalWidth;
                double centreColumnNormalizedWidth = (centreColumnWidth - 222.0) / totalWidth;
                double rightSecondColumnNormalizedWidth = secondRightColumnWidth / totalWidth;

                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;

                LeftSecondColumn.Width = new GridLength(leftSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.Width = new GridLength(rightSecondColumnNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
        }


        // Event from "right panel"
        private void HelpPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This is the mirror of LeftBorder_SizeChanged for the help panel, and it is guarded
            // by IsHelpTabItemHidden so that it runs once.
            if (e.NewSize.Width <= 30.0 && _viewModel.IsHelpTabItemHidden == false)
            {
                _viewModel.IsHelpTabItemHidden = true;
                var totalWidth = LayoutRoot.ActualWidth;

                RightFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                RightFirstColumn.MaxWidth = 30.0;

                RightSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                RightSecondColumn.MaxWidth = 0.0;

                // It freezes the left panel at its current pixel width, capped to leave 358 pixels
                // for the remaining columns.
                LeftSecondColumn.Width = new GridLength(LeftSecondColumn.ActualWidth);
                LeftSecondColumn.MaxWidth = totalWidth - 320.0 - 38.0;
            }
        }


        // Event that work with tabs and resizes them as needed (Case is LEFT)
        private void JobButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ApplicationIdle runs the resize after pending input and layout work, so the
            // ActualWidth values read by LeftPanelMove are current. The show command then runs
            // after the columns are set.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Action(() =>
            {
                LeftPanelMove();

                _viewModel.ShowJobTabItemCommand.Execute(null);
            }));
        }


        // Event that work with tabs and resizes them as needed (Case is LEFT)
        private void NetworkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Action(() =>
            {
                LeftPanelMove();

                _viewModel.ShowNetworkTabItemCommand.Execute(null);
            }));
        }

        // Event that Move up "topExpander"  
        private void topGridSplitter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks that a top splitter drag began and records where the press landed relative to
            // the splitter.
            _startTopExpanderCollapsing = true;

            _mousePositionForTopExpander = Mouse.GetPosition(topGridSplitter);
        }


        // Event that Stop move up "topExpander" if it starts expanding
        private void collapsedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            _startTopExpanderCollapsing = false;
        }

        // Event from topGridSplitter
        private void topGridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {

            // This only acts when the splitter is entered during a drag with the left button still
            // down.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                _mousePositionForTopExpander.Y = double.MaxValue;
            }
        }


        // Event that work with tabs and resizes them as needed (Case is RIGHT)
        private void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new System.Action(() =>
            {
                RightPanelMove();

                _viewModel.ShowHelpTabItemCommand.Execute(null);
            }));
        }


        /// <summary>
        /// Mirrors LeftPanelMove for the right help panel, with the centre threshold at 530 instead
        /// of 570. In the wide case the centre gives up 220 rather than 222.
        /// </summary>
        private void RightPanelMove()
        {
            double totalWidth = LayoutRoot.ActualWidth;
            double secondLeftColumnWidth = LeftSecondColumn.ActualWidth;
            double centreColumnWidth = CentralColumn.ActualWidth;

            // The threshold is 828. With a root of 800, the weights are centre 0.4 and 0.3 for
            // each side panel.
            if (totalWidth <= 320.0 + 200.0 * 2.0 + 108.0)
            {
                double centreColumnNormalizedWidth = 320.0 / totalWidth;
                double otherColumnsNormalizedWidth = (1 - centreColumnNormalizedWidth) / 2.0;
                double rightSecondColumnNormalizedWidth = otherColumnsNormalizedWidth;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;

                RightSecondColumn.Width = new GridLength(rightSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.Width = new GridLength(otherColumnsNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.MaxWidth = double.MaxValue;

            }
            else if (centreColumnWidth <= 320.0 + 200.0 + 10.0)
            {
                double centreColumnNormalizedWidth = 320.0 / totalWidth;
                double rightSecondColumnNormalizedWidth = 250.0 / totalWidth;
                double leftSecondColumnNormalizedWidth = 1 - centreColumnNormalizedWidth - rightSecondColumnNormalizedWidth;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;

                RightSecondColumn.Width = new GridLength(rightSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.Width = new GridLength(leftSecondColumnNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.MaxWidth = double.MaxValue;

            }
            else
            {
                // With a root of 1400, a centre of 800 and a left column of 300, the weights are
                // right 0.179, centre (800 − 220) / 1400 = 0.414 and left 0.214.
                double rightSecondColumnNormalizedWidth = 250.0 / totalWidth;
                double centreColumnNormalizedWidth = (centreColumnWidth - 22.0 * 2 * 5) / totalWidth;
                double leftSecondColumnNormalizedWidth = secondLeftColumnWidth / totalWidth;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;

                RightSecondColumn.Width = new GridLength(rightSecondColumnNormalizedWidth, GridUnitType.Star);

                CentralColumn.Width = new GridLength(centreColumnNormalizedWidth, GridUnitType.Star);

                LeftSecondColumn.Width = new GridLength(leftSecondColumnNormalizedWidth, GridUnitType.Star);

                RightSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        #endregion


        private void onDevicesListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This direct cast throws if the handler is attached to anything other than a
            // DevicesListBox. The as-cast gives null when no item is selected or the item is of
            // another type.
            DevicesListBox devicesListBox = (DevicesListBox)sender;
            OnlineDeviceModel selectedDevice = devicesListBox.SelectedItem as OnlineDeviceModel;
            
            
            // Online devices are loaded, cloners or not, as the shell serves both. The cast
            // assumes an OnlineDeviceModel is a SafetySystem.
            if (selectedDevice != null && selectedDevice.IsOnline)
            {
                _viewModel.setSafetySystemFromNetwork(selectedDevice as SafetySystem);
            }
        }


    }
}
