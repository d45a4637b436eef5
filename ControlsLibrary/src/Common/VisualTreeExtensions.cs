using System.Windows;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// <see cref="VisualTreeExtensions"/> class.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The element itself or its nearest ancestor of type T, or null. A text element (not a
        /// visual) is left through its logical parent.
        /// </summary>
        public static T GetParent<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }
}
