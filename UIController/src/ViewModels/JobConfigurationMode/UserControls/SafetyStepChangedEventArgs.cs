using System;
using SafetySystemModel;

namespace UIController.ViewModels.JobConfigurationMode.UserControls
{
    /// <summary>
    /// The step the user switched to.
    /// </summary>
    public class SafetyStepChangedEventArgs : EventArgs
    {
        public SafetyStepChangedEventArgs(ConfigurationStep selectedStep)
        {
            SelectedStep = selectedStep;
        }

        public ConfigurationStep SelectedStep { get; private set; }
    }

    /// <summary>
    /// A sub-item button picked in the monitor: the tab it fills, the control to put there and the
    /// button's name.
    /// </summary>
    public class StepSubItemSelectionChangedEventArgs : EventArgs
    {
        public StepSubItemSelectionChangedEventArgs(string tabItemName, string contentControlQualifiedName, string buttonName)
        {
            TabItemName = tabItemName;
            ContentControlQualifiedName = contentControlQualifiedName;
            ButtonName = buttonName;
        }

        public string TabItemName { get; private set; }

        public string ContentControlQualifiedName { get; private set; }

        public string ButtonName { get; private set; }
    }
}
