/*
 * Connects the blanking settings panel of the protected-area configuration to whatever view model
 * is placed in its DataContext, because none of its bindings names a source. The constructor
 * builds the XAML tree and localizes the teach-in button. It then binds five numeric up-down boxes
 * (reduced resolution, dimension, dimension tolerance, position and position tolerance), each with
 * its value, maximum, minimum and increment and a companion text box. After that it binds the
 * blanking-type combo box and the change-marker image. Two read-only properties hand the teach-in
 * button and the combo box to the code that hosts this panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SG4E.ViewModels;
using SafetyProtocol;

namespace SG4E.QuadrifoglioPanels
{
    /// <summary>
    /// Interaction logic for SG4EConfigurationStep1RightPanelProtectedAreaBlanking.xaml
    /// </summary>
    public partial class SG4EConfigurationStep1RightPanelProtectedAreaBlanking : UserControl
    {
        public SG4EConfigurationStep1RightPanelProtectedAreaBlanking()
        {
            // Must come before every call below, because the named fields such as buttonTeachIn
            // and UpDownReducedResolution are assigned only by InitializeComponent; SetBinding on
            // them before this line would dereference null.
            InitializeComponent();
            // ContentProperty here resolves through inheritance to ContentControl.ContentProperty,
            // which is the same dependency property Button exposes, so the button is passed with
            // both the property's name and its dependency property.
            Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.ProtectedArea.TeachIn", buttonTeachIn, "Content", ContentProperty);

            //reduced resolution up down box
            Binding reducedResolutionValueBindingMM = new Binding("ReducedResolutionValueBinding");
            // Each Binding gets only a path and no Source, so it resolves against the DataContext
            // the control inherits, stays unresolved until one is present, and re-evaluates
            // whenever it changes.
            Binding reducedResolutionValueMaxBindingMM = new Binding("ReducedResolutionValueMaxBinding");
            Binding reducedResolutionValueMinBindingMM = new Binding("ReducedResolutionValueMinBinding");
            Binding reducedResolutionValueIncrementBindingMM = new Binding("ReducedResolutionValueIncrementBinding");
            // The text box path ends in MM and differs from the value path, so the text box reads
            // a separate view-model property rather than the up-down's Value; the two agree only
            // as far as the view model keeps them in step.
            Binding reducedResolutionValueBindingMMtext = new Binding("ReducedResolutionValueBindingMM");

            //sets bindings
            UpDownReducedResolution.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, reducedResolutionValueBindingMM);
            // Maximum, minimum and increment are bound as well, so the view model can change the
            // allowed range and step at run time without any change to this panel.
            UpDownReducedResolution.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, reducedResolutionValueMaxBindingMM);
            UpDownReducedResolution.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, reducedResolutionValueMinBindingMM);
            UpDownReducedResolution.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, reducedResolutionValueIncrementBindingMM);
            // TextBox.Text binds two-way by default and updates its source when focus leaves, so
            // edits reach ReducedResolutionValueBindingMM only after the box loses focus.
            TextReducedResolution.SetBinding(TextBox.TextProperty, reducedResolutionValueBindingMMtext);

            //blanking type combobox
            Binding blankingTypeSelectionBinding = new Binding("BlankingTypeSelectionBinding");
            // The list of blanking types comes from the view model, unlike the restart panels,
            // which fill their combo boxes once from a type.
            Binding blankingTypeSelectionList = new Binding("BlankingTypeSelectionList");

            //set with bindings
            menuBlankingType.SetBinding(ComboBox.SelectedIndexProperty, blankingTypeSelectionBinding);
            // SelectedIndex binds two-way by default, so picking the third entry writes 2 back to
            // BlankingTypeSelectionBinding, and -1 stands for no selection; the index only means
            // something against the list bound to ItemsSource.
            menuBlankingType.SetBinding(ComboBox.ItemsSourceProperty, blankingTypeSelectionList);

            //blanking dimension up down box (mm)
            Binding blankingDimensionValueBindingMM = new Binding("BlankingDimensionValueBinding");
            // Same five-binding pattern as the reduced resolution box, pointed at the blanking
            // dimension properties.
            Binding blankingDimensionValueMaxBindingMM = new Binding("BlankingDimensionValueMaxBinding");
            Binding blankingDimensionValueMinBindingMM = new Binding("BlankingDimensionValueMinBinding");
            Binding blankingDimensionValueIncrementBindingMM = new Binding("BlankingDimensionValueIncrementBinding");
            // Text path again ends in MM and is a separate property from the up-down's Value.
            Binding blankingDimensionValueBindingMMtext = new Binding("BlankingDimensionValueBindingMM");

            //dimension up down
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, blankingDimensionValueBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, blankingDimensionValueMaxBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, blankingDimensionValueMinBindingMM);
            UpDownDimension.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, blankingDimensionValueIncrementBindingMM);
            TextDimension.SetBinding(TextBox.TextProperty, blankingDimensionValueBindingMMtext);

            //blanking dimension tolerance up down box (mm)
            Binding blankingDimensionToleranceValueBindingMM = new Binding("BlankingDimensionToleranceValueBinding");
            // Same pattern for the dimension tolerance; its range is independent of the
            // dimension's range unless the view model ties them.
            Binding blankingDimensionToleranceValueMaxBindingMM = new Binding("BlankingDimensionToleranceValueMaxBinding");
            Binding blankingDimensionToleranceValueMinBindingMM = new Binding("BlankingDimensionToleranceValueMinBinding");
            Binding blankingDimensionToleranceValueIncrementBindingMM = new Binding("BlankingDimensionToleranceValueIncrementBinding");
            Binding blankingDimensionToleranceValueBindingMMtext = new Binding("BlankingDimensionToleranceValueBindingMM");
            //dimension tolerance up down
            UpDownDimensionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, blankingDimensionToleranceValueBindingMM);
            UpDownDimensionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, blankingDimensionToleranceValueMaxBindingMM);
            UpDownDimensionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, blankingDimensionToleranceValueMinBindingMM);
            UpDownDimensionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, blankingDimensionToleranceValueIncrementBindingMM);
            TextDimensionTolerance.SetBinding(TextBox.TextProperty, blankingDimensionToleranceValueBindingMMtext);

            //blanking position up down box (mm)
            Binding blankingPositionValueBindingMM = new Binding("BlankingPositionValueBinding");
            // Same pattern for the blanking position.
            Binding blankingPositionValueMaxBindingMM = new Binding("BlankingPositionValueMaxBinding");
            Binding blankingPositionValueMinBindingMM = new Binding("BlankingPositionValueMinBinding");
            Binding blankingPositionValueIncrementBindingMM = new Binding("BlankingPositionValueIncrementBinding");
            Binding blankingPositionValueBindingMMtext = new Binding("BlankingPositionValueBindingMM");
            //position up down
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, blankingPositionValueBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, blankingPositionValueMaxBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, blankingPositionValueMinBindingMM);
            UpDownPosition.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, blankingPositionValueIncrementBindingMM);
            TextPosition.SetBinding(TextBox.TextProperty, blankingPositionValueBindingMMtext);

            //blanking position tolerance up down box (mm)
            Binding blankingPositionToleranceValueBindingMM = new Binding("BlankingPositionToleranceValueBinding");
            // Same pattern for the position tolerance.
            Binding blankingPositionToleranceValueMaxBindingMM = new Binding("BlankingPositionToleranceValueMaxBinding");
            Binding blankingPositionToleranceValueMinBindingMM = new Binding("BlankingPositionToleranceValueMinBinding");
            Binding blankingPositionToleranceValueIncrementBindingMM = new Binding("BlankingPositionToleranceValueIncrementBinding");
            Binding blankingPositionToleranceValueBindingMMtext = new Binding("BlankingPositionToleranceValueBindingMM");
            //position tolerance up down
            UpDownPositionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, blankingPositionToleranceValueBindingMM);
            UpDownPositionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, blankingPositionToleranceValueMaxBindingMM);
            UpDownPositionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, blankingPositionToleranceValueMinBindingMM);
            UpDownPositionTolerance.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, blankingPositionToleranceValueIncrementBindingMM);
            TextPositionTolerance.SetBinding(TextBox.TextProperty, blankingPositionToleranceValueBindingMMtext);

            //change selection image
            Binding AreaBlankingZonesChanged = new Binding("AreaBlankingZonesChanged");
            // Visibility is bound with no converter, so AreaBlankingZonesChanged has to supply a
            // Visibility value itself for the marker image to show or hide.
            selectionMenuIsChangedImage.SetBinding(Image.VisibilityProperty, AreaBlankingZonesChanged);

        }

        /// <summary>
        /// Returns the instance built by InitializeComponent, so any reader after construction gets
        /// the same button as the XAML.
        /// </summary>
        public Button TeachInButton
        {
            get { return buttonTeachIn; }
        }

        /// <summary>
        /// Exposes the blanking-type combo box whose SelectedIndex and ItemsSource are already
        /// bound above; values set on it directly from outside can replace those bindings.
        /// </summary>
        public ComboBox ZoneTypeComboBox
        {
            get { return menuBlankingType; }
        }
    }
}
