using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SafetySystemModel;

namespace UIController.ViewModels.JobConfigurationMode.UserControls
{
    /// <summary>
    /// One entry of a step in the expander; its Tag is the SafetyStepChangedEventArgs of its step.
    /// </summary>
    public class StepSubItemModel : ViewModelBase
    {
        private readonly object _tag;
        private bool _isSelected;
        private readonly ICommand _selectCommand;

        public StepSubItemModel(JCMExpanderViewModel expander, ConfigurationStep step)
        {
            _tag = new SafetyStepChangedEventArgs(step);
            // The action captures the expander, so the command keeps it alive (a weak reference
            // would let the collector drop it).
            _selectCommand = new RelayCommand(() => expander.onStepSubItemSelected(this), true);
        }

        public object Tag
        {
            get { return _tag; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public ICommand SelectCommand
        {
            get { return _selectCommand; }
        }
    }
}
