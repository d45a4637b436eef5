/*
 * Builds the configuration screen's left and right panels for an SG4E cascade, either from a
 * connected safety system or from configurations alone. Each constructor first makes the list of
 * curtains, then the left panel view model that shows them with the first curtain selected, then
 * the step 1 right panel, which gets this object, the left panel, both configurations and the
 * selected index. The panel views go into the container properties, whose setters raise change
 * notices for the bound shell. Last, the left panel's selection event is wired to the right panel,
 * so picking a curtain on the left updates the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.ViewModels;

using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.Views;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VelraRaLibrary.WPFControls;

namespace SG4E.ViewModels
{
    public class SG4EConfigurationViewModel : CustomConfigurationViewModel
    {
        #region Fields
        protected Int32 _currentSelectedLightCurtainIndex;
        protected SG4ELightCurtain _currentSelectedLightCurtain;
        protected Int32 _selectedZoneIndex;
        protected UserControl _middlePanelContainerContent;
        protected UserControl _leftPanelContainerContent;
        protected UserControl _rightPanelContainerContent;
        protected SG4ELeftPanelViewModel leftPanelViewModel;
        protected SG4EConfigurationStep1RightPanelViewModel rightPanelViewModelStep1;
        protected SG4EMonitorMiddlePanelViewModel middlePanelViewModelStep3;
        protected SG4EMonitorRightPanelViewModel rightPanelViewModelStep3;
        protected ConfigurationStep _step;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// For a safety system: the curtains are its cascade devices.
        /// </summary>
        public SG4EConfigurationViewModel  (SG4ESafetySystem _selectedSafetySystem, SG4ESafetySystemConfiguration _editableReport, SG4ESafetySystemConfiguration _constantReport)
        {
            // Cast throws if any cascade device is not an SG4ELightCurtain; index 0 makes the
            // first curtain the selected one in both panels.
            List<SG4ELightCurtain> lightCurtains = _selectedSafetySystem.CascadeDevices.Cast<SG4ELightCurtain>().ToList();
            Int32 selectedLightCurtainIndex = 0;

            leftPanelViewModel = new SG4ELeftPanelViewModel(lightCurtains, selectedLightCurtainIndex, true);
            LeftPanelContainerContent = leftPanelViewModel.Content;
            // The left panel view model is made first because the right panel takes it as an
            // argument. The firmware version is read from the first curtain, so First() throws if
            // the system has no cascade devices.
            rightPanelViewModelStep1 = new SG4EConfigurationStep1RightPanelViewModel(this, leftPanelViewModel, _constantReport, _editableReport, selectedLightCurtainIndex, lightCurtains.First().FirmwareVersion);
            RightPanelContainerContent = rightPanelViewModelStep1.Content;

            // Without this link the right panel would keep showing the curtain at index 0,
            // whatever is picked on the left.
            this.leftPanelViewModel.LightCurtainSelectionChanged += new EventHandler<ChangeLightCurtainSelectionEventArgs>(this.rightPanelViewModelStep1.LightCurtainSelectionChanged);
        }

        /// <summary>
        /// For configurations alone: a curtain is made for each configuration.
        /// </summary>
        public SG4EConfigurationViewModel(SG4ESafetySystemConfiguration editableConfiguration, SG4ESafetySystemConfiguration constantConfiguration)
        {
            List<SG4ELightCurtain> lightCurtains = new List<SG4ELightCurtain>();
            foreach (SG4EConfiguration sg4eConfiguration in editableConfiguration.Configurations)
            {
                // Each curtain gets the cascade position of its configuration's index, and the
                // position of index Count - 1 as the last one: for three configurations the
                // curtains get the positions for 0, 1 and 2, each with the position for 2 as last.
                // The as cast passes null if the model ID is not an SG4EModelID.
                lightCurtains.Add(new SG4ELightCurtain(sg4eConfiguration.getModelID() as SG4EModelID, sg4eConfiguration, SG4ESafetySystem.getCascadePositionFromIndex(editableConfiguration.Configurations.IndexOf(sg4eConfiguration)), SG4ESafetySystem.getCascadePositionFromIndex(editableConfiguration.Configurations.Count - 1)));
            }
            Int32 selectedLightCurtainIndex = 0;

            leftPanelViewModel = new SG4ELeftPanelViewModel(lightCurtains, selectedLightCurtainIndex, true);
            LeftPanelContainerContent = leftPanelViewModel.Content;
            // No firmware version is passed, since these curtains are built from configurations
            // rather than read from devices.
            rightPanelViewModelStep1 = new SG4EConfigurationStep1RightPanelViewModel(this, leftPanelViewModel, constantConfiguration, editableConfiguration, selectedLightCurtainIndex, null);
            RightPanelContainerContent = rightPanelViewModelStep1.Content;

            this.leftPanelViewModel.LightCurtainSelectionChanged += new EventHandler<ChangeLightCurtainSelectionEventArgs>(this.rightPanelViewModelStep1.LightCurtainSelectionChanged);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the SelectedZoneIndex.
        /// </summary>
        public Int32 SelectedZoneIndex
        {
            // Any value is stored as given, with no range check, and bound views are told of the
            // change.
            get { return _selectedZoneIndex; }
            set 
            {
                _selectedZoneIndex = value ;
                RaisePropertyChanged("SelectedZoneIndex");
            }
        }

        /// <summary>
        /// The three container properties hold the views the shell shows in its panels; each setter
        /// raises the change notice so a newly assigned view appears at once.
        /// </summary>
        public override UserControl MiddlePanelContainerContent
        {
            get
            {
                return _middlePanelContainerContent;
            }
            set
            {
                _middlePanelContainerContent = value;
                RaisePropertyChanged("MiddlePanelContainerContent");
            }
        }

        public override UserControl RightPanelContainerContent
        {
            get
            {
                return _rightPanelContainerContent;
            }
            set
            {
                _rightPanelContainerContent = value;
                RaisePropertyChanged("RightPanelContainerContent");
            }
        }

        public override UserControl LeftPanelContainerContent
        {
            get
            {
                return _leftPanelContainerContent;
            }
            set
            {
                _leftPanelContainerContent = value;
                RaisePropertyChanged("LeftPanelContainerContent");
            }
        }

        /// <summary>
        /// Gives callers the step 1 right panel view model itself, beyond the view placed in the
        /// right container.
        /// </summary>
        public SG4EConfigurationStep1RightPanelViewModel RightPanelViewModelStep1
        {
            get { return rightPanelViewModelStep1; }
        }

        #endregion Properties

        #region Methods

        #endregion Methods
    }
}
