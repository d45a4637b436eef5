/*
 * Assembles the monitoring screen for an SG4E cascade from three panels and keeps the middle and
 * right ones fed with device state. The constructor builds the left curtain list, the middle beam
 * view and the right monitor panel, then attaches the middle and right view models'
 * DeviceStateUpdated handlers to the communication manager's driver events. Cleanup detaches the
 * same two handlers by reading those view models back from the panels' DataContext, so both panel
 * views must still be in place when it runs. The three container setters raise change notices for
 * the bound shell.
 */
using System;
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
using SafetyManagers.CommunicationManager;

using System.Windows.Controls.Primitives;
using VelraRaLibrary.WPFControls;
using SG4E.QuadrifoglioPanels;

namespace SG4E.ViewModels
{
    public class SG4EMonitoringViewModel : CustomMonitoringViewModel
    {
        #region Fields
        protected UserControl _middlePanelContainerContent;
        protected UserControl _leftPanelContainerContent;        
        protected UserControl _rightPanelContainerContent;

        private SG4ELeftPanelViewModel _leftPanelViewModel;

        /// <summary>
        /// The events the middle and right panels listen to, until Cleanup.
        /// </summary>
        private readonly ISafetyDriverEvents _driverEvents = CSafetyCommunicationManager.Instance.DriverEvents;
        #endregion Fields

         #region Properties
         public SG4ELeftPanelViewModel LeftPanelViewModel
         {
             get { return _leftPanelViewModel; }
         }



        #endregion Properties

        #region Constructors
        public SG4EMonitoringViewModel(SG4ESafetySystem _selectedSafetySystem,User user)
        {
            // Cast throws if any cascade device is not an SG4ELightCurtain; index 0 selects the
            // first curtain.
            _leftPanelViewModel = new SG4ELeftPanelViewModel(_selectedSafetySystem.CascadeDevices.Cast<SG4ELightCurtain>().ToList(), 0,true);
            LeftPanelContainerContent = _leftPanelViewModel.Content;

            SG4EMonitorMiddlePanelViewModel monitorMiddlePanelViewModel = new SG4EMonitorMiddlePanelViewModel(_selectedSafetySystem);
            MiddlePanelContainerContent = monitorMiddlePanelViewModel.Content;
            // Subscribes to a singleton's event, so this view model stays referenced by it until
            // Cleanup.
            _driverEvents.DeviceStateUpdated += new EventHandler<DeviceStateEventArgs>(monitorMiddlePanelViewModel.DeviceStateUpdated);

            // The right panel builds its own view model from the system and user, and only its
            // DataContext gives access to that view model for the subscription.
            RightPanelContainerContent = new SG4EMonitorRightPanel(_selectedSafetySystem, user);
            _driverEvents.DeviceStateUpdated += new EventHandler<DeviceStateEventArgs>((RightPanelContainerContent.DataContext as SG4EMonitorRightPanelViewModel).DeviceStateUpdated);

            // The left panel's selection event goes to the left panel's own handler; no other
            // panel here follows the selection.
            _leftPanelViewModel.LightCurtainSelectionChanged += new EventHandler<ChangeLightCurtainSelectionEventArgs>(_leftPanelViewModel.ResolutionLightCurtainSelectionChanged);
        }
        #endregion

        /// <summary>
        /// The view is left: the middle and right panels stop listening to the device states.
        /// </summary>
        public override void Cleanup()
        {
            // Removal matches both the method and the instance, so the view models found here must
            // be the ones subscribed in the constructor; if a panel view were replaced before
            // Cleanup, its original handler would stay attached to the driver events.
            _driverEvents.DeviceStateUpdated -= (MiddlePanelContainerContent.DataContext as SG4EMonitorMiddlePanelViewModel).DeviceStateUpdated;
            _driverEvents.DeviceStateUpdated -= (RightPanelContainerContent.DataContext as SG4EMonitorRightPanelViewModel).DeviceStateUpdated;
            base.Cleanup();
        }

        #region Properties
        /// <summary>
        /// Each container setter stores the view and raises the change notice so the shell shows
        /// the new panel.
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
        #endregion Properties
    }
}
