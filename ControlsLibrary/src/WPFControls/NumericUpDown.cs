/*
 * A whole-number spinner: a text box bound two-way to Value, beside up and down repeat buttons
 * that move Value by Increment and clamp it into Minimum..Maximum. The dependency properties hold
 * all state; the constructor builds the whole visual tree in code, and only the buttons apply the
 * limits, so a value typed or bound in from outside stays as given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace VelraRaLibrary.WPFControls
{
    /// <summary>
    /// <see cref="NumericUpDown"/> class.
    /// A whole number in a text box with up and down buttons that step it within Minimum and
    /// Maximum; Value binds two-way by default and is not coerced, so a bound value is never
    /// written back clamped to limits that are not yet updated.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// Value starts at 0, and a binding on it writes back to its source unless the binding says
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Maximum and Minimum default to the whole int range, so an unconfigured control steps
        /// without limit.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDown),
            new PropertyMetadata(int.MaxValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDown),
            new PropertyMetadata(int.MinValue));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(int), typeof(NumericUpDown),
            new PropertyMetadata(1));

        public NumericUpDown()
        {
            TextBox text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // With TextBox's default trigger, typed text reaches Value when the box loses focus;
            // text that does not convert to an int leaves Value as it was.
            text.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
            RepeatButton up = new RepeatButton { Content = "\u25B2", FontSize = 7 };
            // A RepeatButton keeps raising Click while held, so holding a button steps repeatedly.
            up.Click += (sender, e) => step(Increment);
            RepeatButton down = new RepeatButton { Content = "\u25BC", FontSize = 7 };
            down.Click += (sender, e) => step(-Increment);

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            // The text box fills the left column over both rows, while the buttons stack in the
            // auto-width right column, up above down.
            Grid.SetRowSpan(text, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(text);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Increment
        {
            get { return (int)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        private void step(int increment)
        {
            // The sum is taken as long so it cannot wrap: Value 2147483647 plus 1 gives
            // 2147483648, which Min with Maximum 2147483647 brings back. When Minimum exceeds
            // Maximum, the result is Minimum.
            Value = (int)Math.Max(Minimum, Math.Min(Maximum, (long)Value + increment));
        }
    }
}
