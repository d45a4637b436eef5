/*
 * Builds the job configuration screen: the constructor creates an expander view model and a main
 * view model that shares it, then opens on the first step whose mode is enabled. Every step
 * change, whether from that start or from the expander's SafetyStepChanged event, passes through
 * ChangeJobTabItemContent, which selects the matching sub-item and swaps the help page, toolbar
 * and resolution panel data. Side panels collapse when their border is dragged to 30 px or less.
 * Their buttons rebuild the grid columns as star weights from the current actual widths. Button
 * work is queued at ApplicationIdle, so it runs after pending layout. When the dispatcher shuts
 * down, the view model's temp files are deleted, and on unload the view model is cleaned up.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using UIController.ViewModels.JobConfigurationMode;
using UIController.ViewModels.JobConfigurationMode.UserControls;
using VelraRaLibrary.WPFControls.SG4ECascade;
using SG4E.ViewModels;
using UIController.ViewModels.MainWindow;
using NorvaNo.Views.JobConfigurationMode.UserControls.ControlToolBarItems;
using HelpOnLine;
using SafetySystemModel;
using SafetyManagers.DeviceManager;

namespace NorvaNo.Views.JobConfigurationMode
{
    [Export]
    public partial class JobConfigurationModeView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and set as DataContext; every handler reads or writes
        /// its panel flags, step data and commands.
        /// </summary>
        private JobConfigurationModeViewModel _viewModel;

        #region For Visuals Widening

        /// <summary>
        /// Set by a mouse-down on the top splitter and cleared when the collapsed expander expands
        /// again; a drag onto the expander collapses it only while this is set.
        /// </summary>
        private bool _startTopExpanderCollapsing;
        /// <summary>
        /// Press position relative to the splitter; topGridSplitter_MouseEnter can overwrite Y with
        /// double.MaxValue, which blocks the 20 px test until the next press records a fresh
        /// position.
        /// </summary>
        private Point _mousePositionForTopExpander;

        private bool _refreshingJob;

        #endregion

        /// <summary>
        /// Passed into the main view model so both work on the same instance; it owns the three
        /// lists of step sub-items and raises SafetyStepChanged.
        /// </summary>
        protected JCMExpanderViewModel _jCMExpanderViewModel;
        
        public JobConfigurationModeView(MainWindowViewModel _mainWindowViewModel, User _user)
        {
            // Must run before the DataContext assignments and the first ChangeJobTabItemContent
            // call, which use the named elements webBrowser and ControlToolBar.
            this.InitializeComponent();

            _jCMExpanderViewModel = new JCMExpanderViewModel();

            _viewModel = new JobConfigurationModeViewModel(_jCMExpanderViewModel, _mainWindowViewModel, _user);

			// Later step changes reach the handler through this event; the opening step is applied
			// below by a direct call instead.
			_jCMExpanderViewModel.SafetyStepChanged += ChangeJobTabItemContent;

            this.DataContext = _viewModel;
            JCMExpanderUserControl.DataContext = _jCMExpanderViewModel;

            // Modes are checked in a fixed order: configuration, then programming, then
            // monitoring. For example, with programming and monitoring both enabled,
            // StepLocalDongleSide is chosen. If no mode is enabled, the constructor throws and no
            // view is built.
            if (_jCMExpanderViewModel.IsConfigurationEnabled)
            {
                this.ChangeJobTabItemContent(this, new SafetyStepChangedEventArgs(ConfigurationStep.StepLocalAppSide));
            }
            else if (_jCMExpanderViewModel.IsProgrammingEnabled)
            {
                this.ChangeJobTabItemContent(this, new SafetyStepChangedEventArgs(ConfigurationStep.StepLocalDongleSide));
            }
            else if (_jCMExpanderViewModel.IsMonitoringEnabled)
            {
                this.ChangeJobTabItemContent(this, new SafetyStepChangedEventArgs(ConfigurationStep.StepRemoteDeviceSide));
            }
            else
            {
                throw new NotImplementedException();
            }

            // Temp file deletion is tied to dispatcher shutdown, so it runs when the application
            // exits rather than when this view unloads.
            this.Dispatcher.ShutdownStarted += this.OnDispatcherShutDownStarted;
            // The view is not shown again once it is replaced.
            this.Unloaded += (sender, e) => _viewModel.Cleanup();
        }

        /// <summary>
        /// Walks all three sub-item lists. An item whose Tag's step equals the requested step is
        /// selected, and any other item is deselected, so each call leaves only matching items
        /// selected. Each Tag is cast with "as" and dereferenced at once, so a Tag that is not a
        /// SafetyStepChangedEventArgs throws NullReferenceException. The group flags
        /// FirstStepIsSelected, SecondStepIsSelected and ThirdStepIsSelected are only ever set to
        /// true here.
        /// </summary>
        private void ChangeJobTabItemContent(object sender, SafetyStepChangedEventArgs e)
        {
            foreach (StepSubItemModel stepSubItem in _jCMExpanderViewModel.FirstStepSubItems)
            {
                if ((stepSubItem.Tag as SafetyStepChangedEventArgs).SelectedStep == e.SelectedStep)
                {
                    stepSubItem.IsSelected = true;
                    _jCMExpanderViewModel.FirstStepIsSelected = true;

                    _viewModel.SelectedStep = e.SelectedStep;

                    // HelpOnLineContext.Current is a shared instance: the page name changes on it,
                    // and webBrowser is rebound to it afterwards.
                    HelpOnLineContext.Current.SourceUriFileName = "ConfigurationStep1Window.html";
                    webBrowser.DataContext = HelpOnLineContext.Current;

                    // A new toolbar control is built on each selection; its DataContext is the
                    // right panel's data, even for the second step.
                    var controlToolBar = new ControlToolBarStep1UserControl();
                    controlToolBar.DataContext = _viewModel.RightPanelDataContext;
                    ControlToolBar.Content = controlToolBar;

                    // The first step reads RightPanelDataContext, while the second and third read
                    // LeftPanelDataContext. If the cast fails, RightPanelStep1ViewModel and
                    // IsResolutionControlVisible keep their earlier values.
                    var dataContext = _viewModel.RightPanelDataContext as SG4EConfigurationViewModel;

                    if (dataContext != null)
                    {
                        _viewModel.RightPanelStep1ViewModel = dataContext.RightPanelViewModelStep1;
                        // For the first step the resolution control is shown whenever the
                        // configuration view model is present, without checking light curtains.
                        _viewModel.IsResolutionControlVisible = true;
                    }
                }
                else
                {
                    stepSubItem.IsSelected = false;
                }
            }

            foreach (StepSubItemModel stepSubItem in _jCMExpanderViewModel.SecondStepSubItems)
            {
                if ((stepSubItem.Tag as SafetyStepChangedEventArgs).SelectedStep == e.SelectedStep)
                {
                    stepSubItem.IsSelected = true;
                    _jCMExpanderViewModel.SecondStepIsSelected = true;

                    _viewModel.SelectedStep = e.SelectedStep;

                    HelpOnLineContext.Current.SourceUriFileName = "ConfigurationStep2Window.html";
                    webBrowser.DataContext = HelpOnLineContext.Current;

                    var controlToolBar = new ControlToolBarStep2UserControl();
                    controlToolBar.DataContext = _viewModel.RightPanelDataContext;
                    ControlToolBar.Content = controlToolBar;

                    var dataContext = _viewModel.LeftPanelDataContext as SG4EProgrammingViewModel;

                    // A stand-alone dongle leaves the resolution panel data untouched.
                    if (dataContext != null && !dataContext.LeftPanelViewModel.IsStandAloneSGDongle)
                    {
                        _viewModel.RightPanelStep1ViewModel = dataContext.LeftPanelViewModel;
                        // Visible only for a non-null, non-empty LightCurtains: null gives false,
                        // and an empty list also gives false through Any().
                        _viewModel.IsResolutionControlVisible = dataContext.LeftPanelViewModel.LightCurtains != null
                            && dataContext.LeftPanelViewModel.LightCurtains.Any();
                    }
                }
                else
                {
                    stepSubItem.IsSelected = false;
                }
            }

            foreach (StepSubItemModel stepSubItem in _jCMExpanderViewModel.ThirdStepSubItems)
            {
                if ((stepSubItem.Tag as SafetyStepChangedEventArgs).SelectedStep == e.SelectedStep)
                {
                    stepSubItem.IsSelected = true;
                    _jCMExpanderViewModel.ThirdStepIsSelected = true;

                    _viewModel.SelectedStep = e.SelectedStep;

                    HelpOnLineContext.Current.SourceUriFileName = "ConfigurationStep3Window.html";
                    webBrowser.DataContext = HelpOnLineContext.Current;

                    // The third step shows no toolbar, so any earlier one is removed.
                    ControlToolBar.Content = null;

                    var dataContext = _viewModel.LeftPanelDataContext as SG4EMonitoringViewModel;

                    if (dataContext != null && !dataContext.LeftPanelViewModel.IsStandAloneSGDongle)
                    {
                        _viewModel.RightPanelStep1ViewModel = dataContext.LeftPanelViewModel;
                        _viewModel.IsResolutionControlVisible = dataContext.LeftPanelViewModel.LightCurtains != null
                            && dataContext.LeftPanelViewModel.LightCurtains.Any();
                    }
                }
                else
                {
                    stepSubItem.IsSelected = false;
                }
            }
        }

        #region For Window Clipping

        /// <summary>
        /// Collapses the left panel once its border is 30 px wide or less. The IsJobTabItemHidden
        /// guard keeps this to one run until the flag is cleared again. The first column is pinned
        /// to 30 px and the second to 0. The right panel is then frozen at its current pixel width,
        /// capped at layout width - 320 - 38; a 1000 px layout gives a cap of 642 px.
        /// </summary>
        private void LeftBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width <= 30 && !_viewModel.IsJobTabItemHidden)
            {
                _viewModel.IsJobTabItemHidden = true;

                // Read before any column changes, so the cap uses the width as it stood when the
                // collapse began.
                double actualWidth = this.LayoutRoot.ActualWidth;

                LeftFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                LeftFirstColumn.MaxWidth = 30;
                LeftSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                LeftSecondColumn.MaxWidth = 0;

                // Turning the star width into a fixed pixel width stops the right column from
                // taking a star share of the space the left panel frees.
                RightSecondColumn.Width = new GridLength(RightSecondColumn.ActualWidth);
                RightSecondColumn.MaxWidth = actualWidth - 320 - 38;
            }
        }

        /// <summary>
        /// Mirror of LeftBorder_SizeChanged with left and right swapped, guarded by
        /// IsControlTabItemHidden.
        /// </summary>
        private void RightBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The right panel collapses once it is dragged to 30 px or less, as the left panel does.
            if (e.NewSize.Width <= 30 && !_viewModel.IsControlTabItemHidden)
            {
                _viewModel.IsControlTabItemHidden = true;

                double actualWidth = this.LayoutRoot.ActualWidth;

                // MaxWidth 30 clamps this 34 px width, so the column lays out at 30 px.
                RightFirstColumn.Width = new GridLength(34, GridUnitType.Pixel);
                RightFirstColumn.MaxWidth = 30;
                RightSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                RightSecondColumn.MaxWidth = 0;

                LeftSecondColumn.Width = new GridLength(LeftSecondColumn.ActualWidth);
                LeftSecondColumn.MaxWidth = actualWidth - 320 - 38;
            }
        }
        #endregion

        /// <summary>
        /// Reopens the left panel by turning pixel targets into star weights, each divided by the
        /// layout width. At 828 px or less, the centre gets 320/width and the sides split the rest:
        /// 800 px gives 0.3 : 0.4 : 0.3. Otherwise, if the centre is 570 px or less, the left gets
        /// 250, the centre 320 and the right the remainder: 1000 px gives 0.25 : 0.32 : 0.43.
        /// Otherwise the left gets 250, the centre shrinks by 222 and the right keeps its actual
        /// width: 1200 px with centre 700 and right 300 gives about 0.208 : 0.398 : 0.25.
        /// </summary>
        private void LeftPanelMove()
        {
            double redefinedLayoutRootWidth = this.LayoutRoot.ActualWidth;

            double rightPanelWidth = this.RightSecondColumn.ActualWidth;
            double centralColumnWidth = this.CentralColumn.ActualWidth;

            if (redefinedLayoutRootWidth <= 828)
            {
                double availableCentralWidth = 320;
                double availableCentralSize = availableCentralWidth / redefinedLayoutRootWidth;
                double availableLateralSizeForSideColumn = (1 - availableCentralSize) / 2;
                double leftSecondColumnSize = availableLateralSizeForSideColumn;

                // Auto width and an unlimited MaxWidth undo the 30 px and 0 px pins that
                // LeftBorder_SizeChanged set on the left columns.
                LeftFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(leftSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(availableCentralSize, GridUnitType.Star);
                RightSecondColumn.Width = new GridLength(availableLateralSizeForSideColumn, GridUnitType.Star);
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (centralColumnWidth <= 570)
            {
                double leftSecondColumnWidth = 250;
                double centralColumnWidthSelected = 320;
                double rightSecondColumnWidth = redefinedLayoutRootWidth - leftSecondColumnWidth - centralColumnWidthSelected;

                double leftSecondColumnSize = leftSecondColumnWidth / redefinedLayoutRootWidth;
                double centralColumnSize = centralColumnWidthSelected / redefinedLayoutRootWidth;
                double rightSecondColumnSize = rightSecondColumnWidth / redefinedLayoutRootWidth;

                LeftFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(leftSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralColumnSize, GridUnitType.Star);
                RightSecondColumn.Width = new GridLength(rightSecondColumnSize, GridUnitType.Star);
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                double leftSecondColumnWidth = 250;
                double availableCentralWidth = centralColumnWidth - 222;
                
                double leftSecondColumnSize = leftSecondColumnWidth / redefinedLayoutRootWidth;
                double centralColumnSize = availableCentralWidth / redefinedLayoutRootWidth;
                double rightSecondColumnSize = rightPanelWidth / redefinedLayoutRootWidth;

                LeftFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                LeftFirstColumn.MaxWidth = double.MaxValue;
                LeftSecondColumn.Width = new GridLength(leftSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralColumnSize, GridUnitType.Star);
                RightSecondColumn.Width = new GridLength(rightSecondColumnSize, GridUnitType.Star);
                LeftSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        /// <summary>
        /// Same three cases as LeftPanelMove with left and right swapped: here the right panel gets
        /// the 250 px and the left panel keeps its actual width or takes the remainder. It lifts
        /// the pins set by RightBorder_SizeChanged.
        /// </summary>
        private void RightPanelMove()
        {
            double redefinedLayoutRootWidth = this.LayoutRoot.ActualWidth;

            double leftPanelWidth = this.LeftSecondColumn.ActualWidth;
            double centralColumnWidth = this.CentralColumn.ActualWidth;

            if (redefinedLayoutRootWidth <= 828)
            {
                double availableCentralWidth = 320;
                double availableCentralSize = availableCentralWidth / redefinedLayoutRootWidth;
                double availableLateralSizeForSideColumn = (1 - availableCentralSize) / 2;
                double rightSecondColumnSize = availableLateralSizeForSideColumn;

                RightFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(rightSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(availableCentralSize, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(availableLateralSizeForSideColumn, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else if (centralColumnWidth <= 570)
            {
                double rightSecondColumnWidth = 250;
                double centralColumnWidthSelected = 320;
                double leftSecondColumnWidth = redefinedLayoutRootWidth - rightSecondColumnWidth - centralColumnWidthSelected;

                double rightSecondColumnSize = rightSecondColumnWidth / redefinedLayoutRootWidth;
                double centralColumnSize = centralColumnWidthSelected / redefinedLayoutRootWidth;
                double leftSecondColumnSize = leftSecondColumnWidth / redefinedLayoutRootWidth;

                RightFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(rightSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralColumnSize, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(leftSecondColumnSize, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
            else
            {
                double rightSecondColumnWidth = 250;
                double availableCentralWidth = centralColumnWidth - 222;
                
                double rightSecondColumnSize = rightSecondColumnWidth / redefinedLayoutRootWidth;
                double centralColumnSize = availableCentralWidth / redefinedLayoutRootWidth;
                double leftSecondColumnSize = leftPanelWidth / redefinedLayoutRootWidth;

                RightFirstColumn.Width = new GridLength(1.00, GridUnitType.Auto);
                RightFirstColumn.MaxWidth = double.MaxValue;
                RightSecondColumn.Width = new GridLength(rightSecondColumnSize, GridUnitType.Star);
                CentralColumn.Width = new GridLength(centralColumnSize, GridUnitType.Star);
                LeftSecondColumn.Width = new GridLength(leftSecondColumnSize, GridUnitType.Star);
                RightSecondColumn.MaxWidth = double.MaxValue;
            }
        }

        private void JobButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ApplicationIdle runs the action after pending layout work, so the ActualWidth values
            // read by LeftPanelMove are current. The event is not marked handled, so the press
            // goes on to the button.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    LeftPanelMove();

                    _viewModel.ShowJobTabItemCommand.Execute(null);
                }));
        }

        private void NetworkButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    LeftPanelMove();

                    _viewModel.ShowNetworkTabItemCommand.Execute(null);
                }));
        }

        private void ControlButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    RightPanelMove();

                    // Both tab flags are set before the command runs, so Control is marked
                    // selected and Help is not; HelpButton_PreviewMouseDown sets the reverse.
                    _viewModel.IsControlTabItemSelected = true;
                    _viewModel.IsHelpTabItemSelected = false;

                    _viewModel.ShowControlTabItemCommand.Execute(null);
                }));
        }

        private void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    // Same deferred pattern as ControlButton_PreviewMouseDown, with the tab flags
                    // reversed.
                    RightPanelMove();

                    _viewModel.IsControlTabItemSelected = false;
                    _viewModel.IsHelpTabItemSelected = true;

                    _viewModel.ShowHelpTabItemCommand.Execute(null);
                }));
        }

        private void topGridSplitter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _startTopExpanderCollapsing = true;
            // Recorded relative to the splitter, so JCMExpanderUserControl_MouseEnter can compare
            // positions in the same coordinates.
            _mousePositionForTopExpander = Mouse.GetPosition(this.topGridSplitter);
        }

        /// <summary>
        /// Collapses the top expander when the mouse, with the left button still held after a
        /// splitter press, enters the expander control within 20 px vertically of the press. For
        /// example, a press at Y=5 and entry at Y=18 differ by 13, so the expander collapses.
        /// </summary>
        private void JCMExpanderUserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_startTopExpanderCollapsing
                && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(Mouse.GetPosition(this.topGridSplitter).Y - _mousePositionForTopExpander.Y) < 20)
                {
                    collapsedExpander.IsExpanded = false;
                }
            }
        }

        private void collapsedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Without this, a later mouse-enter during an unrelated drag could collapse the
            // expander again with no new splitter press.
            _startTopExpanderCollapsing = false;
        }

        private void topGridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // With Y at double.MaxValue the distance test in JCMExpanderUserControl_MouseEnter
                // cannot pass, so entering the splitter with the button held cancels the pending
                // collapse.
                _mousePositionForTopExpander.Y = double.MaxValue;
            }
        }

        #region Private methods

        private void OnDispatcherShutDownStarted(object sender, EventArgs e)
        {
            // Shutdown can begin before the view model exists, so a null view model is skipped.
            if (_viewModel == null)
            {
                return;
            }

            _viewModel.DeleteTempFiles();
        }

        private void DocumentViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Senders that are not a DocumentViewer are ignored; a viewer is zoomed to show one
            // page across.
            DocumentViewer viewer = sender as DocumentViewer;

            if (viewer == null)
            {
                return;
            }

            viewer.FitToMaxPagesAcross(1);
        }

        #endregion
    }
}
