using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using SafetyManagers.DeviceManager.Driver;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;

namespace SG4E.ViewModels
{
    /// <summary>
    /// The live state of the dongle and of the curtains while monitoring, read again on every
    /// state update of the driver.
    /// </summary>
    public class SG4EMonitorRightPanelViewModel : ViewModelBase
    {
        #region Fields
        protected SG4ESafetySystem _safetySystem;
        #endregion

        #region Constructors
        public SG4EMonitorRightPanelViewModel(SG4ESafetySystem _safetySystem, User user)
        {
            this._safetySystem = _safetySystem;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The state machine status of the dongle.
        /// </summary>
        public string DongleStatus
        {
            get { return _safetySystem.getDongle().getState() == null ? "" : _safetySystem.getDongle().getState().getStateMachineStatus().ToString(); }
        }

        /// <summary>
        /// The error the dongle reports.
        /// </summary>
        public string DongleError
        {
            get { return _safetySystem.getDongle().getState() == null ? "" : _safetySystem.getDongle().getState().getErrorID().ToString(); }
        }

        /// <summary>
        /// One line per curtain: its position and how many of its beams are interrupted.
        /// </summary>
        public List<string> LightCurtainsStates
        {
            get
            {
                List<string> states = new List<string>();
                for (int i = 0; i < _safetySystem.getLightCurtains().Count; i++)
                {
                    SG4EStateCommon state = _safetySystem.getLightCurtains()[i].getState() as SG4EStateCommon;
                    states.Add(SG4ESafetySystem.getCascadePositionFromIndex(i) + ": " + (state == null ? "" : state.getBeams().Count(b => b.getBeamDigitalLevel() != Beam.BeamDigitalLevel.Low) + " / " + state.getBeams().Length));
                }
                return states;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raised from the communication driver; the bindings read the new state.
        /// </summary>
        public void DeviceStateUpdated(Object sender, DeviceStateEventArgs e)
        {
            RaisePropertyChanged("DongleStatus");
            RaisePropertyChanged("DongleError");
            RaisePropertyChanged("LightCurtainsStates");
        }
        #endregion
    }
}
