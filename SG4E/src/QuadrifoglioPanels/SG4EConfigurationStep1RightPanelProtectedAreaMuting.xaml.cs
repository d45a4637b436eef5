/*
 * Connects the muting settings panel of the protected-area configuration to the view model in its
 * inherited DataContext. The constructor builds the XAML tree first and localizes the
 * partial-muting label and the teach-in button. It then binds two numeric up-down boxes, dimension
 * and position, each with value, maximum, minimum and increment and a companion text box, along
 * with the change-marker image. The teach-in button is exposed to the hosting code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelProtectedAreaMuting.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelProtectedAreaMuting : System.Windows.Controls.UserControl
    {
        public SG4EConfigurationStep1RightPanelProtectedAreaMuting()
        {
            // Must run first: every named control used below is assigned here, and using one
            // earlier would dereference null.
            InitializeComponent();
            // Both the label and the button pass ContentProperty, which resolves to
            // ContentControl.ContentProperty, the dependency property that Label and Button share.
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ProtectedArea.PartialMuting", EnablePartialMutingLabel, "Content", ContentProperty);
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ProtectedArea.TeachIn", buttonTeachIn, "Content", ContentProperty);

            //muting dimension up down box (mm)
            Binding mutingDimensionValueBindingMM = new Binding("MutingDimensionValueBinding");
            // Path-only bindings with no Source, resolved against the inherited DataContext
            // whenever it is set or changes.
            Binding mutingDimensionValueMaxBindingMM = new Binding("MutingDimensionValueMaxBinding");
            Binding mutingDimensionValueMinBindingMM = new Binding("MutingDimensionValueMinBinding");
            Binding mutingDimensionValueIncrementBindingMM = new Binding("MutingDimensionValueIncrementBinding");
            // The MM path is a separate property from the up-down's Value, so the text box and the
            // up-down can differ unless the view model keeps them equal.
            Binding mutingDimensionValueBindingMMtext = new Binding("MutingDimensionValueBindingMM");
            //dimension up down
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, mutingDimensionValueBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, mutingDimensionValueMaxBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, mutingDimensionValueMinBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, mutingDimensionValueIncrementBindingMM);
            TextDimension.SetBinding(TextBox.TextProperty, mutingDimensionValueBindingMMtext);

            //muting position up down box (mm)
            Binding mutingPositionValueBindingMM = new Binding("MutingPositionValueBinding");
            // Same pattern for the muting position; its range is bound separately from the
            // dimension's.
            Binding mutingPositionValueMaxBindingMM = new Binding("MutingPositionValueMaxBinding");
            Binding mutingPositionValueMinBindingMM = new Binding("MutingPositionValueMinBinding");
            Binding mutingPositionValueIncrementBindingMM = new Binding("MutingPositionValueIncrementBinding");
            Binding mutingPositionValueBindingMMtext = new Binding("MutingPositionValueBindingMM");
            //position up down
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, mutingPositionValueBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, mutingPositionValueMaxBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, mutingPositionValueMinBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, mutingPositionValueIncrementBindingMM);
            TextPosition.SetBinding(TextBox.TextProperty, mutingPositionValueBindingMMtext);

            //change selection image
            Binding AreaMutingZonesChanged = new Binding("AreaMutingZonesChanged");
            // No converter is given, so AreaMutingZonesChanged has to supply a Visibility value
            // directly.
            selectionMenuIsChangedImage.SetBinding(Image.VisibilityProperty, AreaMutingZonesChanged);

        }

        /// <summary>
        /// Returns the button created by InitializeComponent, so code outside this panel can reach
        /// it after construction.
        /// </summary>
        public Button TeachInButton
        {
            get { return buttonTeachIn; }
        }
    }
}
