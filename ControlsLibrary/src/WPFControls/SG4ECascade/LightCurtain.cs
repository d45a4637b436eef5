/*
 * Draws one light curtain as a list item: a marker and optional title on the left, two grey bars
 * with a column of beam rectangles between them, and an optional remove button on the right. Its
 * settings are plain properties read once, when the drawing is built on Loaded or on the first
 * SetBeamVisible call, whichever comes first; later changes to them do not redraw it. The remove
 * button raises a bubbling routed event that the containing list or any ancestor can handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VelraRaLibrary.WPFControls.SG4ECascade
{
    /// <summary>
    /// <see cref="LightCurtain"/> class.
    /// One curtain of an <see cref="SG4ECascade"/>: its marker and title, the two bars with the
    /// beams between them (beam 0 at the bottom) and, when removable, a button that raises
    /// <see cref="Remove"/>. The drawing is built from the properties when first shown.
    /// </summary>
    public class LightCurtain : ListBoxItem
    {
        /// <summary>
        /// Bubbling lets one handler on the cascade or a window above it catch Remove from every
        /// curtain.
        /// </summary>
        public static readonly RoutedEvent RemoveEvent = EventManager.RegisterRoutedEvent("Remove", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(LightCurtain));

        /// <summary>
        /// Null until build runs; being set is also what stops build from running twice.
        /// </summary>
        private Rectangle[] _beams;

        public LightCurtain()
        {
            Loaded += (sender, e) => build();
        }

        public event RoutedEventHandler Remove
        {
            add { AddHandler(RemoveEvent, value); }
            remove { RemoveHandler(RemoveEvent, value); }
        }

        /// <summary>
        /// These are plain CLR properties, not dependency properties, so they cannot be bound and
        /// must be set before the curtain is first shown.
        /// </summary>
        public int BeamHeightPixel { get; set; }

        public int BeamNumber { get; set; }

        public int BeamInteraxisPixel { get; set; }

        public bool HasBlock { get; set; }

        public bool IsBeamVisible { get; set; }

        public Brush BeamBrush { get; set; }

        public TextBlock Title { get; set; }

        public bool IsTitleVisible { get; set; }

        public bool IsRemovable { get; set; }

        public bool IsSelectable { get; set; }

        public string Marker { get; set; }

        public bool IsHiglighted { get; set; }

        /// <summary>
        /// Shows or hides one beam.
        /// </summary>
        public void SetBeamVisible(int beam, bool visible)
        {
            // Building first lets a caller set beams before the item is loaded; beam must lie in
            // 0..BeamNumber-1.
            build();
            _beams[beam].Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Swallowing the press keeps ListBoxItem from selecting a non-selectable curtain.
            if (IsSelectable)
            {
                base.OnMouseLeftButtonDown(e);
            }
        }

        private void build()
        {
            if (_beams != null)
            {
                return;
            }
            _beams = new Rectangle[BeamNumber];
            StackPanel beams = new StackPanel();
            // Adding the highest index first puts it at the top of the stack, so beam 0 ends at
            // the bottom.
            for (int i = BeamNumber - 1; i >= 0; i--)
            {
                // The top margin is the gap between beams: interaxis 10 and height 4 give 6 pixels
                // above every beam but the top one; an interaxis below the height gives 0.
                _beams[i] = new Rectangle
                {
                    Height = BeamHeightPixel,
                    Fill = BeamBrush,
                    Margin = new Thickness(0, i == BeamNumber - 1 ? 0 : Math.Max(0, BeamInteraxisPixel - BeamHeightPixel), 0, 0),
                    Visibility = IsBeamVisible ? Visibility.Visible : Visibility.Hidden
                };
                beams.Children.Add(_beams[i]);
            }

            StackPanel names = new StackPanel { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
            names.Children.Add(new TextBlock { Text = Marker, FontWeight = FontWeights.Bold });
            if (Title != null && IsTitleVisible)
            {
                names.Children.Add(Title);
            }

            // The button is made every time but only added to the panel when IsRemovable.
            Button remove = new Button { Content = "X", Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Top };
            remove.Click += (sender, e) => RaiseEvent(new RoutedEventArgs(RemoveEvent, this));

            // Docking order matters: names, the optional remove button and both bars take the
            // edges, and the beam stack, added last, fills the space between the bars.
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(names, Dock.Left);
            panel.Children.Add(names);
            if (IsRemovable)
            {
                DockPanel.SetDock(remove, Dock.Right);
                panel.Children.Add(remove);
            }
            panel.Children.Add(bar(Dock.Left));
            panel.Children.Add(bar(Dock.Right));
            panel.Children.Add(beams);

            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            BorderThickness = new Thickness(2);
            // The border is always 2 thick, so a highlighted and a plain curtain take the same
            // room.
            BorderBrush = IsHiglighted ? Brushes.Orange : Brushes.Transparent;
            Content = panel;
        }

        private static Rectangle bar(Dock dock)
        {
            Rectangle bar = new Rectangle { Width = 12, Fill = Brushes.DimGray };
            DockPanel.SetDock(bar, dock);
            return bar;
        }
    }
}
