/*
 * Code-behind for the startup screen. It binds a view model created with the view, points the
 * shared help browser at the startup help page, and manages a collapsible help panel on the right.
 * When the panel's border is dragged to 30 px or less, the panel collapses once and hands its
 * width to the left column. Pressing the help button reopens it after application-idle dispatch
 * and then runs the view model's show command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UIController.ViewModels.Startup;
using System.Resources;
using DomainObjects.Devices;
using SafetySystemModel;
using System.Windows.Input;
using System.Windows.Media.Animation;
using NorvaNo.Controls;
using UIController;
using System.Windows.Threading;
using UIController.ViewModels.MainWindow;
using HelpOnLine;



namespace NorvaNo.Views.Startup
{
    public partial class StartupView : UserControl
    {
        private UIController.ViewModels.Startup.StartupViewModel _viewModel = new UIController.ViewModels.Startup.StartupViewModel();
        public StartupView()
        {
            this.InitializeComponent();
            this.DataContext = _viewModel;
            
            HelpOnLineContext.Current.SourceUriFileName = "StartupWindow.html";
            webBrowser.DataContext = HelpOnLineContext.Current;
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
        }

       
        /// <summary>
        /// The hidden flag stops the collapse from repeating. Unlike the reports view, the left
        /// column's cap is the full root width, with nothing reserved for a central column.
        /// </summary>
        private void RightBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if ((e.NewSize.Width <= 30) && (_viewModel.IsHelpTabItemHidden == false))
            {
                _viewModel.IsHelpTabItemHidden = true;
                double actualWidth = this.LayoutRoot.ActualWidth;
                this.RightFirstColumn.Width = new GridLength(30, GridUnitType.Pixel);
                this.RightFirstColumn.MaxWidth = 30;
                this.RightSecondColumn.Width = new GridLength(0, GridUnitType.Pixel);
                this.RightSecondColumn.MaxWidth = 0;
                this.LeftSecondColumn.Width = new GridLength(this.LeftSecondColumn.ActualWidth);
                this.LeftSecondColumn.MaxWidth = actualWidth ;
            }
        }

        /// <summary>
        /// Deferring to ApplicationIdle lets the resize read widths after queued input and layout
        /// work, and the panel is resized before the help tab is shown.
        /// </summary>
        private void HelpButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                RightPanelMove();
                _viewModel.ShowHelpTabItemCommand.Execute(null);
            }));
        }

        private void RightPanelMove()
        {
            Double p_unLayRoot = this.LayoutRoot.ActualWidth;
            // The help panel gets 250 px worth of share and the left side the rest. At 1000 px
            // that is 0.25 and 0.75. A root of 250 px or less, or not yet measured, goes to the
            // help panel whole.
            Double pourcentageRightPanel = p_unLayRoot > 250 ? 250 / p_unLayRoot : 1;
            Double pourcentageLeftPanel = 1 - pourcentageRightPanel;
            // The Auto width and lifted cap undo the 30 px pin set when the panel collapsed.
            this.RightFirstColumn.Width = new GridLength(1, GridUnitType.Auto);
            this.RightFirstColumn.MaxWidth = double.MaxValue;
            this.RightSecondColumn.Width = new GridLength(pourcentageRightPanel, GridUnitType.Star);
            this.LeftSecondColumn.Width = new GridLength(pourcentageLeftPanel, GridUnitType.Star);
            this.RightSecondColumn.MaxWidth = double.MaxValue;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
