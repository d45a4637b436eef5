/*
 * Lets the user set the muting timeout with a numeric up-down control or mark it infinite with a
 * check box, and shows a change marker and a directive label. Every control's value, limits, step
 * and visibility come from properties of the inherited data context; the constructor only fills
 * label texts and sets bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SG4E.QuadrifoglioPanels
{
   /// <summary>
   /// Logica di interazione per SG4EConfigurationStep1RightPanelMutingTimeout.xaml
   /// </summary>
   public partial class SG4EConfigurationStep1RightPanelMutingTimeout: UserControl
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public SG4EConfigurationStep1RightPanelMutingTimeout()
      {
         InitializeComponent();
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingTimeout.Infinite", checkInfiniteMutingTimeoutLabel, "Content", ContentProperty);
         Utilities.LocalizationUtilities.getLocalized("SG4E.Configuration.MutingTimeout.Directive", labelDirective, "Content", ContentProperty);

         // The value, maximum, minimum and step each come from their own property, so the allowed
         // range follows the data context rather than fixed numbers.
         Binding DataBindingValue = new Binding("MutingTimeoutValueBinding");
         Binding DataBindingMaxValue = new Binding("MutingTimeoutValueMaxBinding");
         Binding DataBindingMinValue = new Binding("MutingTimeoutValueMinBinding");
         Binding DataBindingIncrementValue = new Binding("MutingTimeoutValueIncrementBinding");
         this.numericUpDownDLAMutingTimeout.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.ValueProperty, DataBindingValue);
         this.numericUpDownDLAMutingTimeout.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MaximumProperty, DataBindingMaxValue);
         this.numericUpDownDLAMutingTimeout.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.MinimumProperty, DataBindingMinValue);
         this.numericUpDownDLAMutingTimeout.SetBinding(VelraRaLibrary.WPFControls.NumericUpDown.IncrementProperty, DataBindingIncrementValue);

         Binding selectionMenuIsChangedImageBinding = new Binding("IsMutingTimeoutSelectionChanged");
         this.selectionMenuIsChangedImage.SetBinding(UserControl.VisibilityProperty, selectionMenuIsChangedImageBinding);

         // IsChecked binds two-way by default, so ticking the box writes IsMutingTimeoutInfinite
         // back.
         Binding checkInfiniteMutingTimeoutBinding = new Binding("IsMutingTimeoutInfinite");
         this.checkInfiniteMutingTimeout.SetBinding(CheckBox.IsCheckedProperty, checkInfiniteMutingTimeoutBinding);

         // The directive label's visibility is driven by MutingTimeoutDirectiveLabelVisibility,
         // without a converter.
         Binding labelDirectiveBinding = new Binding("MutingTimeoutDirectiveLabelVisibility");
         this.labelDirective.SetBinding(UserControl.VisibilityProperty, labelDirectiveBinding);
      }
   }
}
