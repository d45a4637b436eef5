/*
 * Shows left and right scroll arrows beside a horizontally scrolling steps panel, but only while
 * content lies off-screen on that side. Two marker elements, RightViewCheckControl and
 * LeftViewCheckControl, are tested with IsUserVisible against this whole control. Each arrow
 * becomes visible when its marker is outside the control's bounds. Scroll changes can show or hide
 * the arrows, while size changes of ScrollBarPanel only show them. Clicking an arrow scrolls the
 * ScrollViewer one line in that direction, which raises ScrollChanged and re-evaluates both
 * arrows.
 */
using System.Windows;
using System.Windows.Controls;
using UIController.ViewModels.JobConfigurationMode.UserControls;


namespace NorvaNo.Views.JobConfigurationMode.UserControls
{
    public partial class JCMExpanderUserControl : UserControl
    {
        #region Fields

        private readonly JCMExpanderViewModel _jCMExpanderViewModel;

        #endregion


        #region Construction

        public JCMExpanderUserControl()
        {
            InitializeComponent();
            ScrollBarPanel.SizeChanged += ScrollBarPanel_SizeChanged;
            StepsPanelScrollViewer.ScrollChanged += StepsPanelScrollViewer_ScrollChanged;
        }

        #endregion


        #region Private Methods

        private void StepsPanelScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // An arrow is shown exactly when its marker is not visible, and is hidden again once
            // scrolling brings the marker into view.
            if (!IsUserVisible(RightViewCheckControl, this))
            {
                RightScrollBar.Visibility = Visibility.Visible;
            }
            else
            {
                RightScrollBar.Visibility = Visibility.Hidden;
            }

            if (!IsUserVisible(LeftViewCheckControl, this))
            {
                LeftScrollBar.Visibility = Visibility.Visible;
            }
            else
            {
                LeftScrollBar.Visibility = Visibility.Hidden;
            }
        }

        private void ScrollBarPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // On resize the arrows are only ever switched on here; hiding them waits for the next
            // ScrollChanged.
            if (!IsUserVisible(RightViewCheckControl, this))
            {
                RightScrollBar.Visibility = Visibility.Visible;
            }

            if (!IsUserVisible(LeftViewCheckControl, this))
            {
                LeftScrollBar.Visibility = Visibility.Visible;
            }
        }

        #endregion


        #region Properties

        public JCMExpanderViewModel ViewModel
        {
            get { return _jCMExpanderViewModel; }
        }

        #endregion


        private void RightScrollBar_Click(object sender, RoutedEventArgs e)
        {
            // LineRight moves the ScrollViewer by its line increment; the resulting ScrollChanged
            // event updates the arrow visibility.
            StepsPanelScrollViewer.LineRight();
        }

        private void LeftScrollBar_Click(object sender, RoutedEventArgs e)
        {
            StepsPanelScrollViewer.LineLeft();
        }


        /// <summary>
        /// Reports whether any part of element's rectangle, mapped into container coordinates, has
        /// its top-left or bottom-right corner inside container's bounds. For example, with a
        /// 400-wide container, an element at x 390 and 30 wide has its top-left at 390, so it
        /// counts as visible. The same element at x 410 counts as hidden.
        /// </summary>
        bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            // Checking IsVisible first makes a collapsed or unrendered element count as off-screen
            // before any transform is attempted.
            if (!element.IsVisible)
            {
                return false;
            }

            // TransformToAncestor requires element to be a descendant of container in the visual
            // tree, and throws otherwise.
            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));

            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            return (rect.Contains(bounds.TopLeft) || rect.Contains(bounds.BottomRight));
        }
    }
}
