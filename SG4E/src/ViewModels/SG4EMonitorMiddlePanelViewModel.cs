/*
 * Shows the live beam state of each curtain of an SG4E cascade in the monitor screen's middle
 * panel. The constructor converts the system's cascade devices into drawable light curtains and
 * binds its view to itself; a system with no light curtains is flagged as a stand-alone dongle and
 * gets no drawings. DeviceStateUpdated is attached to the driver's state event by the monitoring
 * view model and marshals each update onto the view's thread, where updateBeams reads every
 * curtain's beams and shows or hides the matching beam in its drawing.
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
using System.Windows.Media;
using SafetyManagers;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VelraRaLibrary.WPFControls;
using LightCurtain = VelraRaLibrary.WPFControls.SG4ECascade.LightCurtain;

namespace SG4E.ViewModels
{
    public class SG4EMonitorMiddlePanelViewModel : ViewModelBase
    {
        #region Delegates
        /// <summary>
        /// Has the signature of updateBeams so that method can be passed to Dispatcher.Invoke.
        /// </summary>
        public delegate void UpdateBeams();
        #endregion

        #region Fields
        /// <summary>
        /// MM/pixel for the cascade drawing
        /// </summary>
        protected const Double pixel_MM = 1;
        protected SG4ESafetySystem _safetySystem;
        protected SG4EMonitorMiddlePanelView _content;
        protected Boolean _isStandAloneSGDongle;
        protected List<LightCurtain> _lightCurtains;

        #endregion

        #region Constructors
        public SG4EMonitorMiddlePanelViewModel(SG4ESafetySystem _safetySystem)
        {
            this._safetySystem = _safetySystem;
            this.IsStandAloneSGDongle = _safetySystem.getLightCurtains().Count == 0;

            _content = new SG4EMonitorMiddlePanelView();
            // With a count of 0 the flag above is true and _lightCurtains stays null.
            if (_safetySystem.getLightCurtains().Count != 0)
            {
                List<SG4ELightCurtain> devices = new List<SG4ELightCurtain>();
                for (int i = 0; i < _safetySystem.CascadeDevices.Count; i++)
                {
                    // The as cast puts a null entry in the list for any device that is not an
                    // SG4ELightCurtain.
                    devices.Add(_safetySystem.CascadeDevices.ElementAt(i) as SG4ELightCurtain);
                }
                this._lightCurtains = SG4EViewsConverters.getConverted(devices,false,false,true,false,pixel_MM,Brushes.Transparent);
            }
            // DataContext is set after the drawings exist, since _lightCurtains was assigned
            // without a change notice; the monitoring view model later reads this view model back
            // from the view's DataContext to unsubscribe it.
            _content.DataContext = this;
        }
        #endregion

        #region Properties
        public UserControl Content
        {
            get { return _content; }
        }

        /// <summary>
        /// Gets or sets the SG4s
        /// </summary>
        public List<LightCurtain> LightCurtains
        {
            get { return _lightCurtains; }
            set 
            {
                _lightCurtains = value;
                RaisePropertyChanged("LightCurtains");
            }
        }

        public Boolean IsStandAloneSGDongle
        {
            get { return _isStandAloneSGDongle; }
            set 
            {
                _isStandAloneSGDongle = value;
                RaisePropertyChanged("IsStandAloneSGDongle");
            }
        }

        #endregion

        #region Methods

        protected void updateBeams()
        {
            // Walks the system's curtains from last to first while filling drawings from first to
            // last: with 3 curtains, i = 3 reads curtain 2 into drawing 0 and i = 1 reads curtain
            // 0 into drawing 2. With no curtains the loop does not run, so the null drawing list
            // is never touched.
            for (int i = _safetySystem.getLightCurtains().Count; i > 0; i--)
            {
                SG4EStateCommon sg4eState = _safetySystem.getLightCurtains()[i - 1].getState() as SG4EStateCommon;
                for (int j = 0; j < sg4eState.getBeams().Length; j++)
                {
                    // A Low digital level makes the beam visible in the drawing; every other level
                    // hides it.
                    if (sg4eState.getBeams()[j].getBeamDigitalLevel() == Beam.BeamDigitalLevel.Low)
                    {
                        this._lightCurtains.ElementAt<LightCurtain>(_safetySystem.getLightCurtains().Count - i).SetBeamVisible(j, true);
                    }
                    else
                    {
                        this._lightCurtains.ElementAt<LightCurtain>(_safetySystem.getLightCurtains().Count - i).SetBeamVisible(j, false);
                    }
                }
            }
        } 
        
        public void DeviceStateUpdated(Object sender, DeviceStateEventArgs e)
        {
            // Invoke runs updateBeams synchronously on the view's thread, so the thread that
            // raised the event waits until the drawing is updated.
            _content.Dispatcher.Invoke(new UpdateBeams(updateBeams));
        }

        #endregion
    }
}
