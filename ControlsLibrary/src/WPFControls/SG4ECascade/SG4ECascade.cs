using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelraRaLibrary.WPFControls.SG4ECascade
{
    /// <summary>
    /// <see cref="SG4ECascade"/> class.
    /// The drawing of a cascade: a list of <see cref="LightCurtain"/> items, the top one first. It
    /// takes the height of its content, which the scaling factor shrinks to fit.
    /// </summary>
    public class SG4ECascade : ListBox
    {
        public SG4ECascade()
        {
            VerticalAlignment = VerticalAlignment.Top;
            ScallingFactor = double.NaN;
        }

        /// <summary>
        /// The last factor given to <see cref="UpdateScallingFactor"/>; NaN until then.
        /// </summary>
        public double ScallingFactor { get; private set; }

        /// <summary>
        /// Draws the cascade at 1 / scallingFactor of its size (2 draws it at half size).
        /// </summary>
        public void UpdateScallingFactor(double scallingFactor)
        {
            ScallingFactor = scallingFactor;
            LayoutTransform = new ScaleTransform(1 / scallingFactor, 1 / scallingFactor);
        }
    }
}
