namespace NorvaNo.Views.DeviceJobSelection
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using UIController.ViewModels.DeviceJobSelection;
    using UIController.ViewModels.DeviceJobSelection.UserControls;
    using SafetySystemModel;
    using UIController.ViewModels.MainWindow;
    using Common;
    using DomainObjects.Devices;

    /// <summary>
    /// Interaction logic for DeviceJobSelectionView.xaml
    /// </summary>
    public partial class DeviceJobSelectionView : UserControl
    {
        #region ATTRIBUTES

        private readonly DeviceJobSelectionViewModel _viewModel;

        #endregion // ATTRIBUTES

        #region CONSTRUCTOR

        /// <summary>
        /// Base constructor for populating the view.
        /// </summary>
        /// <param name="isSimulatorListVisible">
        ///                 Indicator if the simulator list is visisble or not and should
        ///                 be loaded or not.
        /// </param>
        /// <param name="isMonitorModeSelected">
        ///                 Indicator if the monitor mode was selected when an autologin
        ///                 was performed.
        /// </param>
        /// <param name="isConfigurationModeLoaded">
        ///                 Indicator if the configuration mode was selected/loaded when
        ///                 an autologin was performed.
        /// </param>
        /// <param name="isReportsManagementModeLoaded">
        ///                 Indicator if the reports management mode was selected/loaded 
        ///                 when an autologin was performed.
        /// </param>
        /// <param name="isLogManagementModeLoaded">
        ///                 Indicator if the event log management mode was selected/loaded 
        ///                 when an autologin was performed.
        /// </param>
        /// <param name="_mainWindowViewModel">
        ///                 The main view model passed from the MainWindow for the simulators
        ///                 lists availability.
        /// </param>
        public DeviceJobSelectionView(bool isSimulatorListVisible, bool isMonitorModeSelected, bool isConfigurationModeLoaded, bool isReportsManagementModeLoaded, bool isLogManagementModeLoaded, MainWindowViewModel _mainWindowViewModel, User _user)
        {
            InitializeComponent();
            _viewModel = new DeviceJobSelectionViewModel(isSimulatorListVisible, isMonitorModeSelected, isConfigurationModeLoaded, isReportsManagementModeLoaded, isLogManagementModeLoaded, _mainWindowViewModel, this.Dispatcher, _user);
            DataContext = _viewModel;

            HelpOnLine.HelpOnLineContext.Current.SourceUriFileName = "DeviceSelectionWindow.html";
            webBrowser.DataContext = HelpOnLine.HelpOnLineContext.Current;
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
        }

        #endregion // CONSTRUCTOR

        #region PUBLIC METHODS

        #region Event handlers

        /// <summary>
        /// SizeChanged event on Help border
        /// Collapse the right panel after the help has been viewed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs once per collapse: the flag stops repeated SizeChanged events from redoing the
            // layout. It is cleared elsewhere when the help is shown again. 30 matches the fixed
            // width given to RightFirstColumn below, so the help border has shrunk to the button
            // strip.
            if (e.NewSize.Width <= 30 && !_viewModel.IsHelpTabItemHidden)
            {
                _viewModel.IsHelpTabItemHidden = true;
                double layoutRootWidth = LayoutRoot.ActualWidth;


                RightFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                RightFirstColumn.MaxWidth = 30;
                RightSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                RightSecondColumn.MaxWidth = 0;

                // Pins the left column to its current pixel width, so it does not absorb the space
                // the help column gave up. Its MaxWidth leaves room for the 320 central minimum
                // and 38 more. For example, a root of 1000 gives a cap of 1000 - 320 - 38 = 642.
                LeftSecondColumn.Width = new GridLength(LeftSecondColumn.ActualWidth);
                LeftSecondColumn.MaxWidth = layoutRootWidth - 320 - 38; 
            }
        }

        /// <summary>
        /// Attach and implement the PreviewMouseDown event for the Help button.
        /// Expand the right panel and show the help. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Deferred to ApplicationIdle so the resize runs after the mouse event and pending
            // layout have finished. ActualWidth values read in RightPanelMove are then current.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate()
            {
                RightPanelMove();
                _viewModel.ShowHelpTabItemCommand.Execute(null);
            }));
        }

        /// <summary>
        /// Move the left panel.
        /// </summary>
        private void LeftPanelMove()
        {
            double LayoutRootWidth = LayoutRoot.ActualWidth;
            double RightSecondColumnWidth = RightSecondColumn.ActualWidth;
            double CenterColumnWidth = CentralColumn.ActualWidth;

            // Narrow layout. The central column gets 320 px worth of star weight and the two side
            // columns split the rest evenly. For example, a root of 800 gives 320/800 = 0.4 for
            // the centre and 0.3 for each side.
            if (LayoutRootWidth <= 828)
            {
                // Star values are relative weights, not exact fractions. The Auto columns take
                // their space first and these weights share what remains.
                double centralPanelPercent = 320 / LayoutRootWidth;
                double rightColumnPercent = (1 - centralPanelPercent) / 2;
                double onlineDevicesPanelPercent = rightColumnPercent;

                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(onlineDevicesPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralPanelPercent, GridUnitType.Star);
                RightSecondColumn.Width = new GridLength(rightColumnPercent, GridUnitType.Star);
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (CenterColumnWidth <= 530)
            {
                double onlineDevicesPanelWith = 250;
                double centalPanelWidth = 320;

                double onlineDevicesPanelPercent = onlineDevicesPanelWith / LayoutRootWidth;
                double centalPanelPercent = centalPanelWidth / LayoutRootWidth;
                double rightColumnPercent = 1 - onlineDevicesPanelPercent - centalPanelPercent;

                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(onlineDevicesPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centalPanelPercent, GridUnitType.Star);
                RightSecondColumn.Width = new GridLength(rightColumnPercent, GridUnitType.Star);
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                // Wide layout. The reopened panel takes 250 and the centre gives up 212 px, while
                // the right column keeps its current width. For example, with a root of 1200, a
                // centre of 700 and a right column of 300, the weights are 250/1200 ≈ 0.208,
                // 488/1200 ≈ 0.407 and 300/1200 = 0.25.
                double onlineDevicesPanelWith = 250;
                double centalPanelWidth = CenterColumnWidth - 212;
                double rightColumnWidth = RightSecondColumnWidth;

                double onlineDevicesPanelPercent = onlineDevicesPanelWith / LayoutRootWidth;
                double centalPanelPercent = centalPanelWidth / LayoutRootWidth;
                double rightColumnPercent = rightColumnWidth / LayoutRootWidth;

                LeftFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(onlineDevicesPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centalPanelPercent, GridUnitType.Star);
                // A zero weight would mean the help column was collapsed, and it keeps its current
                // pixel width in that case.
                if (rightColumnPercent > 0)
                {
                    RightSecondColumn.Width = new GridLength(rightColumnPercent, GridUnitType.Star);
                }
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        /// <summary>
        /// Move the right panel.
        /// </summary>
        private void RightPanelMove()
        {
            double LayoutRootWidth = LayoutRoot.ActualWidth;
            double LeftSecondColumnWidth = LeftSecondColumn.ActualWidth;
            double CenterColumnWidth = CentralColumn.ActualWidth;

            if (LayoutRootWidth <= 828)
            {
                double centralPanelPercent = 320 / LayoutRootWidth;
                double helpPanelPercent = (1 - centralPanelPercent) / 2;
                double leftColumnPercent = helpPanelPercent;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(helpPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralPanelPercent, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(leftColumnPercent, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (CenterColumnWidth <= 530)
            {
                double helpPanelWidth = 250;
                double centalPanelWidth = 320;

                double helpPanelPercent = helpPanelWidth / LayoutRootWidth;
                double centalPanelPercent = centalPanelWidth / LayoutRootWidth;
                double leftColumnPercent = 1 - helpPanelPercent - centalPanelPercent;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(helpPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centalPanelPercent, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(leftColumnPercent, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                double helpPanelWidth = 250;
                // This branch takes 220 from the centre, where LeftPanelMove takes 212.
                double centalPanelWidth = CenterColumnWidth - 220;
                double leftColumnWidth = LeftSecondColumnWidth;

                double helpPanelPercent = helpPanelWidth / LayoutRootWidth;
                double centalPanelPercent = centalPanelWidth / LayoutRootWidth;
                double leftColumnPercent = leftColumnWidth / LayoutRootWidth;

                RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(helpPanelPercent, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centalPanelPercent, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(leftColumnPercent, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        /// <summary>
        /// Attach and manage the PreviewMouseLeftButtonDown event for the simulatorsListControl.
        /// Start dragging the selected simulator.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulatorListItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A drag only starts when the press lands inside a ListBoxItem and the list's
                // selected value is a ModelID. Clicks elsewhere in the list do nothing.
                ListBoxItem draggedItem = _viewModel.FindAnchestor<ListBoxItem>((DependencyObject)e.OriginalSource);
                ListBox sim = sender as ListBox;
                if (sim != null && draggedItem != null)
                {
                    ModelID selectedDevice = sim.SelectedValue as ModelID;
                    if (selectedDevice != null)
                    {
                        // The payload is tagged with the simulator format, which
                        // DropGrid_DragEnter and DropGrid_Drop look for.
                        DataObject dObj = new DataObject(ApplicationConstants.SimulatorListDragAndDropFormat, selectedDevice);
                        DragDrop.DoDragDrop(draggedItem, dObj, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Attach and manage the SizeChanged event for LeftBorder.
        /// Collapse the left panel and limit the right one when the width of the left border drops to the collapsed width.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Works like the help collapse. 40 is the threshold and the strip is fixed at 42 px.
            // The flag makes the handler act only once per collapse.
            if (e.NewSize.Width <= 40 && !_viewModel.IsOnlineDevicesPanelHidden)
            {
                _viewModel.IsOnlineDevicesPanelHidden = true;
                double layoutRootWidth = LayoutRoot.ActualWidth;

                LeftFirstColumn.Width = new GridLength(42, GridUnitType.Pixel);
                LeftFirstColumn.MaxWidth = 42;
                LeftSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                LeftSecondColumn.MaxWidth = 0;

                // Pins the right column and caps it at root - 320 - 38, so the centre keeps at
                // least 320. For example, a root of 1000 gives a cap of 642.
                RightSecondColumn.Width = new GridLength(RightSecondColumn.ActualWidth);
                RightSecondColumn.MaxWidth = layoutRootWidth - 320 - 38;

                // In the collapsed strip, only the button for the panel that was active stays
                // visible. When simulators are not shown, the online devices button is always the
                // one kept.
                if (_viewModel.IsOnlineDevicesPanelSelected || !_viewModel.IsSimulatorListVisible)
                {
                    onlineDeviceRow.Height = new GridLength(1, GridUnitType.Star);
                    simulatorsRow.Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    onlineDeviceRow.Height = new GridLength(0, GridUnitType.Pixel);
                    simulatorsRow.Height = new GridLength(1, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Attach and manage the PreviewMouseDown event for the simulatorsButton.
        /// Expand the left panel and pass the command of showing the simulators view for the _viewModel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulatorsButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Deferred like the help button, so LeftPanelMove reads settled column widths.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate()
            {
                LeftPanelMove();
                // Expanding here fires SimulatorsExpander_Expanded, which collapses the online
                // devices expander.
                SimulatorsExpander.IsExpanded = true;
                _viewModel.ShowSimulatorsPanelCommand.Execute(null);
            }));
        }

        /// <summary>
        /// Attach and manage the PreviewMouseDown event for the onlineDeviceButton.
        /// Expand the left panel, expand the onlineDevices expander and pass the show onlineDevices panel command to the _viewModel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineDeviceButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate()
            {
                LeftPanelMove();
                // Expanding here fires OnlineDevicesExpander_Expanded, which collapses the
                // simulators expander.
                OnlineDevicesExpander.IsExpanded = true;
                _viewModel.ShowOnlineDevicesPanelCommand.Execute(null);
            }));
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Attach and manage the MouseLeftButtonDown event for the simulatorsAccordionItem.
        /// Change the SelectedIndex of the right panel to show the simulators list view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulatorsAccordionItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.ShowSimulatorsPanelCommand.Execute(null);
        }

        /// <summary>
        /// Attach and manage the MouseLeftButtonDown event for the onlineDevicesAccordionItem.
        /// Change the SelectedIndex of the right panel to show the onlineDevices list view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineDevicesAccordionItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.ShowOnlineDevicesPanelCommand.Execute(null);
        }

        /// <summary>
        /// Attach and manage the MouseDoubleClick event for the DeviceSelectionList control.
        /// Put the online Device in the Job Placeholder and add the Simulator to the devices list on the center of the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onDevicesListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The direct cast throws if this handler is attached to anything other than a
            // DevicesListBox. The selected item may be an online device or a model ID, and each
            // case is checked on its own.
            global::NorvaNo.Controls.DevicesListBox ctrl = (global::NorvaNo.Controls.DevicesListBox)sender;
            OnlineDeviceModel theOnlineDevice = ctrl.SelectedItem as OnlineDeviceModel;
            ModelID theModelID = ctrl.SelectedItem as ModelID;

            // Only a device that reports IsOnline is put into the job placeholder. Offline entries
            // are ignored.
            if (theOnlineDevice != null && theOnlineDevice.IsOnline)
            {
                _viewModel.setSafetySystemFromNetwork(theOnlineDevice as SafetySystem);
                (DropPlaceholder.DataContext as OnlineDeviceDropContainerViewModel).IsPopulatedWithData = true;
                (DropPlaceholder.DataContext as OnlineDeviceDropContainerViewModel).DataContextObject = theOnlineDevice;
            }
            // CanAddDeviceModelID is checked first so a model that cannot be added is silently
            // skipped.
            if (theModelID != null && _viewModel.CanAddDeviceModelID(theModelID))
            {
                _viewModel.AddDeviceModelID(theModelID);
            }
        }

        /// <summary>
        /// Attach and manage the MouseDoubleClick event for the DeviceSelectionTree control.
        /// Put the online Device in the Job Placeholder and add the Simulator to the devices list on the center of the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onDevicesTreeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Same logic as onDevicesListMouseDoubleClick, but the sender must be a
            // DeviceTreeView.
            global::NorvaNo.Controls.DeviceTreeView ctrl = (global::NorvaNo.Controls.DeviceTreeView)sender;
            OnlineDeviceModel theOnlineDevice = ctrl.SelectedItem as OnlineDeviceModel;
            ModelID theModelID = ctrl.SelectedItem as ModelID;

            if (theOnlineDevice != null && theOnlineDevice.IsOnline)
            {
                _viewModel.setSafetySystemFromNetwork(theOnlineDevice as SafetySystem);
                (DropPlaceholder.DataContext as OnlineDeviceDropContainerViewModel).IsPopulatedWithData = true;
                (DropPlaceholder.DataContext as OnlineDeviceDropContainerViewModel).DataContextObject = theOnlineDevice;
            }
            if (theModelID != null && _viewModel.CanAddDeviceModelID(theModelID))
            {
                _viewModel.AddDeviceModelID(theModelID);
            }
        }

        /// <summary>
        /// Attach and implement the OnClick event for erase Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraseButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.EraseConfigurationCommand.Execute(null);
        }

        /// <summary>
        /// Attach and manage the DragEnter event for the dropGrid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropGrid_DragEnter(object sender, DragEventArgs e)
        {
            // An accepted simulator model returns early with a Move effect. Every other case
            // rejects the drop and turns off AllowDrop until DragLeave.
            object dataObj = null;
            if (e.Data.GetDataPresent(ApplicationConstants.SimulatorListDragAndDropFormat))
            {
                // The tree can hand over a CollectionViewGroup for a group header. That case
                // returns before the ModelID cast, leaving the effects untouched.
                dataObj = e.Data.GetData(ApplicationConstants.SimulatorListDragAndDropFormat);

                /*can not group the simulators!*/
                if (dataObj is System.Windows.Data.CollectionViewGroup)
                    return; 
                
                if (_viewModel.CanAddDeviceModelID((ModelID)dataObj))
                {
                    e.Effects = DragDropEffects.Move;
                    return;
                }
            }
            e.Effects = DragDropEffects.None;
            // Turning off AllowDrop keeps Drop from firing for this drag. DropGrid_DragLeave turns
            // it back on.
            CentralPanelBorder.AllowDrop = false;
            e.Handled = true;
        }

        /// <summary>
        /// Attach and manage the DragLeave event for the dropGrid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropGrid_DragLeave(object sender, DragEventArgs e)
        {
            // Restores dropping for the next drag after a rejected one.
            if (!CentralPanelBorder.AllowDrop)
            {
                CentralPanelBorder.AllowDrop = true;
            }
        }

        /// <summary>
        /// Attach and manage the Drop event for the dropGrid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropGrid_Drop(object sender, DragEventArgs e)
        {
            object dataObj = null;
            if (e.Data.GetDataPresent(ApplicationConstants.OnlineDeviceListDragAndDropFormat))
            {
                dataObj = e.Data.GetData(ApplicationConstants.OnlineDeviceListDragAndDropFormat);
            }
            // If both formats are present, the simulator payload wins because it is read last.
            if (e.Data.GetDataPresent(ApplicationConstants.SimulatorListDragAndDropFormat))
            {
                dataObj = e.Data.GetData(ApplicationConstants.SimulatorListDragAndDropFormat);
            }

            // Only ModelID payloads are added. Any other payload, including a null one when
            // neither format is present, is ignored.
            if (!(dataObj is ModelID))
                return;

            if (_viewModel.CanAddDeviceModelID(dataObj as ModelID))
            {
                _viewModel.AddDeviceModelID(dataObj as ModelID);
            }
        }

        /// <summary>
        /// Attach and manage the Click event for the scanForDevicesButton.
        /// Change to allow the panels to appear for expanders.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanForDevicesButtonClick(object sender, RoutedEventArgs e)
        {
            // Lets the view model switch panels on its own during the scan.
            _viewModel.AllowPanelAutoChange = true;
        }
        
        /// <summary>
        /// Attach and manage the Expanded event for the simulatorsExpander.
        /// Collapse the online devices expander.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulatorsExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Only one expander is open at a time. This gives the simulators expander the rows
            // that remain and hides the central row that online devices span.
            CentralRow.Height = new GridLength(0, GridUnitType.Pixel);
            TopRow.Height = new GridLength(1, GridUnitType.Auto);
            BottomRow.Height = new GridLength(1, GridUnitType.Star);

            // Collapsing online devices raises OnlineDevicesExpander_Collapsed. Its check sees
            // simulators already expanded, so the handlers do not loop.
            if (OnlineDevicesExpander.IsExpanded)
            {
                OnlineDevicesExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// Attach and manage the Expanded event for the onlineDevicesExpander.
        /// Collapse the simulators expander.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineDevicesExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Online devices span the top and central rows, so both become star rows and
            // simulators shrink to their header.
            CentralRow.Height = new GridLength(1, GridUnitType.Star);
            TopRow.Height = new GridLength(1, GridUnitType.Star);
            BottomRow.Height = new GridLength(1, GridUnitType.Auto);

            // Collapsing simulators raises no handler here because only Expanded is wired on
            // SimulatorsExpander.
            if (SimulatorsExpander.IsExpanded)
            {
                SimulatorsExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// Attach and manage the Collapsed event for the onlineDevicesExpander.
        /// Expand the simulators expander.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineDevicesExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing online devices always opens simulators, so one of the two expanders is
            // always open.
            CentralRow.Height = new GridLength(0, GridUnitType.Pixel);
            TopRow.Height = new GridLength(1, GridUnitType.Auto);
            BottomRow.Height = new GridLength(1, GridUnitType.Star);

            if (!SimulatorsExpander.IsExpanded)
            {
                SimulatorsExpander.IsExpanded = true;
            }
        }
        #endregion // Event handlers

        #endregion // PUBLIC METHODS
    }
}
