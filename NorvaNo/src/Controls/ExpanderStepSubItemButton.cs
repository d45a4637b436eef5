/*
 * A button with a bool IsSelected dependency property, false by default, that styles or bindings
 * can set to mark it as selected.
 */
namespace NorvaNo.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    internal class ExpanderStepSubItemButton:Button
    {
        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected",
                typeof(bool),
                typeof(ExpanderStepSubItemButton));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
