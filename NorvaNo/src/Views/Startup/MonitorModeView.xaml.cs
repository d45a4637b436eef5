/*
 * Code-behind for a monitoring screen whose layout grid has a left pair of columns, a central
 * column and a right pair of columns. The constructor creates the view model, makes it the
 * DataContext and points the embedded help browser at a help page. When either side border shrinks
 * to 30 pixels or less, the matching SizeChanged handler marks that panel hidden and pins the grid
 * columns in pixels. The Job, Network, Control and Help buttons queue a call to LeftPanelMove or
 * RightPanelMove, which turn the columns back into star proportions, and then run the view model's
 * show command. Other handlers load a job page into a tab by reflection, record top splitter
 * presses and load a safety system from a double-clicked device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UIController.ViewModels.JobConfigurationMode.UserControls;
using UIController.ViewModels.MainWindow;
using UIController.ViewModels.MonitorMode;
using System.Windows.Input;
using SafetySystemModel;
using System.Windows.Threading;
using NorvaNo.Controls;
using DomainObjects.Devices;
using HelpOnLine;

namespace NorvaNo.Views.Startup
{
    public partial class MonitorModeView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and read by every handler here, so it is never null once
        /// construction finishes.
        /// </summary>
        private MonitorModeViewModel _viewModel;
        /// <summary>
        /// Raised when the top splitter is pressed and lowered when the collapsed expander expands.
        /// </summary>
        private bool _startTopExpanderCollapsing;
        /// <summary>
        /// Mouse position relative to the top splitter, captured on press; its Y is pushed to
        /// double.MaxValue when the pointer re-enters the splitter with the left button held.
        /// </summary>
        private Point _mousePositionForTopExpander;

        /// <summary>
        /// InitializeComponent must run first, because the named elements such as webBrowser only
        /// exist after it. The view model receives all three arguments unchanged.
        /// </summary>
        public MonitorModeView(SafetySystem safetySystem, MainWindowViewModel _mainWindowViewModel, User _user)
            : base()
        {                  
            this.InitializeComponent();
            this._viewModel = new MonitorModeViewModel(safetySystem, _mainWindowViewModel, _user);
            // Bindings in the XAML resolve against the view model from this point on.
            this.DataContext = this._viewModel;
            // The view is not shown again once it is replaced.
            this.Unloaded += (sender, e) => this._viewModel.MonitoringViewModel.Cleanup();
            // The page name is set on the shared help context before the browser binds to it, so
            // the browser opens on the monitoring help page.
            HelpOnLineContext.Current.SourceUriFileName = "MonitorSafetySystem.html";
            this.webBrowser.DataContext = HelpOnLineContext.Current;
        }

        /// <summary>
        /// Called when step text block already ckecked and user click another button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeJobTabItemContent(object sender, StepSubItemSelectionChangedEventArgs e)
        {
            /* find out tabItem in *this, if it isn't - retrun; */
            object tabItem;
            // FindName searches this view's XAML name scope, so a tab name that is not declared in
            // this view ends the call with no change.
            tabItem = this.FindName(e.TabItemName);
            if (tabItem == null)
            {
                return;
            }

            // The name must resolve to a type that has a public parameterless constructor and
            // builds a UserControl holding a TextBlock named imageParamSettingsLabel. Otherwise
            // GetType, CreateInstance or the casts below throw. A new control is built on every
            // call and replaces the tab's previous content.
            Type type = Type.GetType(e.ContentControlQualifiedName);
            UserControl userControl = (UserControl)Activator.CreateInstance(type);
            object settingsLabel = userControl.FindName("imageParamSettingsLabel");
            ((TextBlock)settingsLabel).Text = e.ButtonName;
            ((ContentControl)tabItem).Content = userControl;
        }

        private void LeftBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The hidden flag keeps this block from running again while the panel already counts
            // as hidden, even though SizeChanged keeps firing during a drag.
            if (e.NewSize.Width <= 30.0d && !this._viewModel.IsJobTabItemHidden)
            {
                this._viewModel.IsJobTabItemHidden = true;

                double layoutRootCurrentWidth = this.LayoutRoot.ActualWidth;
                double newLeftFirstColumnWidth = 30.0d;
                // The left columns are pinned in pixels, 30 for the first and 0 for the second, so
                // the star sizing that LeftPanelMove sets later no longer applies to them.
                this.LeftFirstColumn.Width = new GridLength(newLeftFirstColumnWidth, GridUnitType.Pixel);
                this.LeftFirstColumn.MaxWidth = newLeftFirstColumnWidth;
                this.LeftSecondColumn.Width = new GridLength(0.0d, GridUnitType.Pixel);
                this.LeftSecondColumn.MaxWidth = 0.0d;
                // The GridLength(double) constructor gives a pixel width, which freezes the right
                // panel at its current rendered width.
                this.RightSecondColumn.Width = new GridLength(RightSecondColumn.ActualWidth);
                // This caps the right panel at the root width minus 358. For example, a 1000 pixel
                // root gives a maximum of 642.
                this.RightSecondColumn.MaxWidth = layoutRootCurrentWidth - 320.0d - 38.0d;

            }
        }

        private void RightBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This mirrors LeftBorder_SizeChanged for the right side, with the flag guarding
            // against repeat runs.
            if (e.NewSize.Width <= 30.0d && !this._viewModel.IsControlTabItemHidden)
            {
                this._viewModel.IsControlTabItemHidden = true;

                double layoutRootCurrentWidth = this.LayoutRoot.ActualWidth;

                double newRightFirstColumnWidth = 34.0d;
                this.RightFirstColumn.Width = new GridLength(newRightFirstColumnWidth, GridUnitType.Pixel);
                this.RightFirstColumn.MaxWidth = 30.0d;
                this.RightSecondColumn.Width = new GridLength(0.0d, GridUnitType.Pixel);
                this.RightSecondColumn.MaxWidth = 0.0d;
                // The left panel is frozen at its rendered width and capped at the root width
                // minus 358, as on the other side.
                this.LeftSecondColumn.Width = new GridLength(LeftSecondColumn.ActualWidth);
                this.LeftSecondColumn.MaxWidth = layoutRootCurrentWidth - 320.0d - 38.0d;
            }
        }

        /// <summary>
        /// The star values set here are relative weights, so they only need the right ratios to
        /// each other. The auto-sized first column takes its space before the star columns share
        /// the rest.
        /// </summary>
        private void LeftPanelMove()
        {
            /*
             * we have left absolutely hidden grid (from zero to ...)
             * we have central grid (absolutely unhidden)
             * we have right panel (partialy hidden, buuuuut...)
             * goal: unhide left unlizible panel, so hide the right panel
             * each grid has it own space represented like they have partial constant part (0.0-1.0)
             */
            double layoutRootCurrentWidth = this.LayoutRoot.ActualWidth;
            double rightPanelCurrentWidth = this.RightSecondColumn.ActualWidth;
            double centralPanelCurrentWidth = this.CentralColumn.ActualWidth;

            // At a root width of 828 or less, the central column gets a weight of 320/width and
            // the two side panels split the rest evenly. For example, 800 gives 0.4 for the centre
            // and 0.3 for each side.
            if (layoutRootCurrentWidth <= 828.0d)
            {
                double centralPanelPart = 320.0d / layoutRootCurrentWidth;
                double eachPanelPart = (1.0d - centralPanelPart) / 2.0d;
                double leftPanelPart = eachPanelPart;

                // Auto width and an unlimited MaxWidth undo the 30 pixel pin set by
                // LeftBorder_SizeChanged.
                this.LeftFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(leftPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(centralPanelPart, GridUnitType.Star);
                this.RightSecondColumn.Width = new GridLength(eachPanelPart, GridUnitType.Star);
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (centralPanelCurrentWidth <= 530.0d)
            {
                // For example, a 1000 pixel root gives 0.25 to the left, 0.32 to the centre and
                // the remaining 0.43 to the right.
                double newLeftPanelPart = 250.0d / layoutRootCurrentWidth;
                double newCentralPanelPart = 320.0d / layoutRootCurrentWidth;
                double newRightPanelPart = 1 - newLeftPanelPart - newCentralPanelPart;

                this.LeftFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(newLeftPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(newCentralPanelPart, GridUnitType.Star);
                this.RightSecondColumn.Width = new GridLength(newRightPanelPart, GridUnitType.Star);
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                double newLeftPanelPart = 250.0d / layoutRootCurrentWidth;
                // The left panel gets 250/width, the centre gives up 219 pixels' worth of weight,
                // and the right keeps its current share. For example, a width of 1200, a centre of
                // 700 and a right of 300 give about 0.208, 0.401 and 0.25.
                double newCentralPanelPart = (centralPanelCurrentWidth - 219.0d) / layoutRootCurrentWidth;
                double newRIghtPanelPart = rightPanelCurrentWidth / layoutRootCurrentWidth;

                this.LeftFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.LeftFirstColumn.MaxWidth = double.MaxValue;
                this.LeftSecondColumn.Width = new GridLength(newLeftPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(newCentralPanelPart, GridUnitType.Star);
                // A right panel with a rendered width of 0 keeps its current column width instead
                // of receiving a zero star weight.
                if (newRIghtPanelPart > 0)
                {
                    this.RightSecondColumn.Width = new GridLength(newRIghtPanelPart, GridUnitType.Star);
                }
                // The left MaxWidth is lifted last in every branch, after the widths are set, so
                // the 0 pixel cap from the collapse no longer limits the panel.
                this.LeftSecondColumn.MaxWidth = double.MaxValue;
                
            }
        }

        /// <summary>
        /// This mirrors LeftPanelMove with the sides swapped, and it releases the pixel pin that
        /// RightBorder_SizeChanged put on the right columns.
        /// </summary>
        private void RightPanelMove()
        {
            double layoutRootCurrentWidth = this.LayoutRoot.ActualWidth;
            double centralPanelCurrentWidth = this.CentralColumn.ActualWidth;
            double leftSecondPanelCurrentWidth = this.LeftSecondColumn.ActualWidth;


            if (layoutRootCurrentWidth <= 828.0d)
            {
                // At a root width of 800 this gives the same split of 0.4 for the centre and 0.3
                // for each side.
                double centralPanelPart = 320.0d / layoutRootCurrentWidth;
                double eachPanelPart = (1.0d - centralPanelPart) / 2.0d;
                double leftPanelPart = eachPanelPart;

                this.RightFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(eachPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(centralPanelPart, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(leftPanelPart, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (centralPanelCurrentWidth <= 530.0d)
            {
                double newRightPanelPart = 250.0d / layoutRootCurrentWidth;
                double newCentralPanelPart = 320.0d / layoutRootCurrentWidth;
                double newLeftPanelPart = 1 - newRightPanelPart - newCentralPanelPart;

                this.RightFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(newRightPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(newCentralPanelPart, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(newLeftPanelPart, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                double newRightPanelPart = 250.0d / layoutRootCurrentWidth;
                // The centre gives up 220 pixels' worth of weight here, and the left keeps its
                // current rendered share without a positivity check.
                double newCentralPanelPart = (centralPanelCurrentWidth - 220.0d) / layoutRootCurrentWidth;
                double newLeftPanelPart = leftSecondPanelCurrentWidth / layoutRootCurrentWidth;


                this.RightFirstColumn.Width = new GridLength(1.0d, GridUnitType.Auto);
                this.RightFirstColumn.MaxWidth = double.MaxValue;
                this.RightSecondColumn.Width = new GridLength(newRightPanelPart, GridUnitType.Star);
                this.CentralColumn.Width = new GridLength(newCentralPanelPart, GridUnitType.Star);
                this.LeftSecondColumn.Width = new GridLength(newLeftPanelPart, GridUnitType.Star);
                this.RightSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        private void JobButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ApplicationIdle priority runs after pending input and layout work, so the
            // ActualWidth values that LeftPanelMove reads come from a finished layout pass. The
            // panel is resized before the show command runs.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                this.LeftPanelMove();
                this._viewModel.ShowJobTabItemCommand.Execute(null);
            }));
        }

        private void NetworkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The same deferred order applies here: the left panel is resized first and the
            // network tab command runs after it.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                this.LeftPanelMove();
                this._viewModel.ShowNetworkTabItemCommand.Execute(null);
            }));
        }

        void ControlButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                // The two selection flags are set as an exclusive pair before the command runs, so
                // the control tab ends up selected and the help tab does not.
                this.RightPanelMove();
                //help tab isn't selected when Alarm, toolbar, or another HelpOnline hyperlink is pushed
                this._viewModel.IsControlTabItemSelected = true;
                this._viewModel.IsHelpTabItemSelected = false;

                this._viewModel.ShowControlTabItemCommand.Execute(null);
            }));
        }

        void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                this.RightPanelMove();
                //help tab isn't selected when Alarm, toolbar, or another HelpOnline hyperlink is pushed
                this._viewModel.IsControlTabItemSelected = false;
                // This is the reverse pair of flags, so that only the help tab counts as selected
                // when the help command runs.
                this._viewModel.IsHelpTabItemSelected = true;

                this._viewModel.ShowHelpTabItemCommand.Execute(null);
            }));
        }

        private void topGridSplitter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this._startTopExpanderCollapsing = true;
            // The position is taken relative to the splitter itself, not to this view.
            this._mousePositionForTopExpander = Mouse.GetPosition(this.topGridSplitter);
        }

        private void collapsedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            this._startTopExpanderCollapsing = false;
        }

        private void topGridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse.LeftButton reads the current button state, so this catches a drag that started
            // outside the splitter and then entered it.
            if(Mouse.LeftButton == MouseButtonState.Pressed)
            {
                this._mousePositionForTopExpander.Y = double.MaxValue;
            }
        }

        /// <summary>
        /// The sender must be a DevicesListBox, or the cast throws. The selected item is used
        /// rather than the item under the pointer. The "as SafetySystem" cast passes null to the
        /// view model when an online device is not a SafetySystem.
        /// </summary>
        private void onDevicesListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //get user control
            DevicesListBox deviceList = (DevicesListBox)sender;

            //get item onto which user has double clicked
            OnlineDeviceModel onlineDevice = deviceList.SelectedItem as OnlineDeviceModel;

            //if the item clicked was not in null and was online
            if (onlineDevice!=null && onlineDevice.IsOnline)
            {
                //set the safety system from the network
                _viewModel.setSafetySystemFromNetwork(onlineDevice as SafetySystem);
            }
        }

        

    }
}
