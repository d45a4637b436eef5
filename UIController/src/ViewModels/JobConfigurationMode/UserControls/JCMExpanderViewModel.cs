/*
 * Keeps the three configuration-mode steps, each as a list of one sub-item, and tracks the
 * selected step in one nullable field that the three boolean selection properties read and write
 * through selectStep. Picking a sub-item unwraps the event arguments stored in its Tag, checks
 * whether that step is enabled (programming and monitoring follow the communication manager's live
 * connection state), and only then raises SafetyStepChanged for listeners to switch the view.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using SafetyManagers.CommunicationManager;
using SafetySystemModel;

namespace UIController.ViewModels.JobConfigurationMode.UserControls
{
    /// <summary>
    /// The three steps of the configuration mode: configure, program, monitor. One step is
    /// selected at a time; programming and monitoring need a connected device.
    /// </summary>
    public class JCMExpanderViewModel : ViewModelBase
    {
        private readonly List<StepSubItemModel> _firstStepSubItems;
        private readonly List<StepSubItemModel> _secondStepSubItems;
        private readonly List<StepSubItemModel> _thirdStepSubItems;
        /// <summary>
        /// Null means no step is selected, so all three IsSelected getters return false.
        /// </summary>
        private ConfigurationStep? _selectedStep;

        public event EventHandler<SafetyStepChangedEventArgs> SafetyStepChanged;

        public JCMExpanderViewModel()
        {
            // Each list gets one sub-item, which is given this expander and its step; the lists
            // are built once and never changed afterwards.
            _firstStepSubItems = new List<StepSubItemModel> { new StepSubItemModel(this, ConfigurationStep.StepLocalAppSide) };
            _secondStepSubItems = new List<StepSubItemModel> { new StepSubItemModel(this, ConfigurationStep.StepLocalDongleSide) };
            _thirdStepSubItems = new List<StepSubItemModel> { new StepSubItemModel(this, ConfigurationStep.StepRemoteDeviceSide) };
        }

        public bool IsConfigurationEnabled
        {
            get { return true; }
        }

        public bool IsProgrammingEnabled
        {
            // Read live on every get; nothing in this class raises a change notification for it,
            // so a binding only sees a new connection state when it reads again.
            get { return CSafetyCommunicationManager.Instance.IsConnected; }
        }

        public bool IsMonitoringEnabled
        {
            get { return CSafetyCommunicationManager.Instance.IsConnected; }
        }

        public IEnumerable<StepSubItemModel> FirstStepSubItems
        {
            get { return _firstStepSubItems; }
        }

        public IEnumerable<StepSubItemModel> SecondStepSubItems
        {
            get { return _secondStepSubItems; }
        }

        public IEnumerable<StepSubItemModel> ThirdStepSubItems
        {
            get { return _thirdStepSubItems; }
        }

        public bool FirstStepIsSelected
        {
            get { return _selectedStep == ConfigurationStep.StepLocalAppSide; }
            // Setting false on a step that is not selected leaves the selection unchanged.
            set { selectStep(ConfigurationStep.StepLocalAppSide, value); }
        }

        public bool SecondStepIsSelected
        {
            get { return _selectedStep == ConfigurationStep.StepLocalDongleSide; }
            set { selectStep(ConfigurationStep.StepLocalDongleSide, value); }
        }

        public bool ThirdStepIsSelected
        {
            get { return _selectedStep == ConfigurationStep.StepRemoteDeviceSide; }
            set { selectStep(ConfigurationStep.StepRemoteDeviceSide, value); }
        }

        /// <summary>
        /// Selecting a step deselects the other two; deselecting the selected one leaves none.
        /// </summary>
        private void selectStep(ConfigurationStep step, bool isSelected)
        {
            if (isSelected)
            {
                _selectedStep = step;
            }
            else if (_selectedStep == step)
            {
                _selectedStep = null;
            }
            // All three are raised because one change can flip two flags: selecting the second
            // step while the first is selected turns FirstStepIsSelected false and
            // SecondStepIsSelected true.
            RaisePropertyChanged("FirstStepIsSelected");
            RaisePropertyChanged("SecondStepIsSelected");
            RaisePropertyChanged("ThirdStepIsSelected");
        }

        /// <summary>
        /// A sub-item was picked: the view switches to its step unless the step is disabled.
        /// </summary>
        internal void onStepSubItemSelected(StepSubItemModel stepSubItem)
        {
            // A Tag that is not these arguments throws InvalidCastException; a null Tag makes e
            // null and the next line throws.
            SafetyStepChangedEventArgs e = (SafetyStepChangedEventArgs)stepSubItem.Tag;
            // Any step other than the first two is judged by IsMonitoringEnabled.
            bool enabled = e.SelectedStep == ConfigurationStep.StepLocalAppSide ? IsConfigurationEnabled
                : e.SelectedStep == ConfigurationStep.StepLocalDongleSide ? IsProgrammingEnabled : IsMonitoringEnabled;
            // This does not touch _selectedStep; with no subscriber, or a disabled step, the pick
            // has no effect.
            if (enabled && SafetyStepChanged != null)
            {
                SafetyStepChanged(this, e);
            }
        }
    }
}
