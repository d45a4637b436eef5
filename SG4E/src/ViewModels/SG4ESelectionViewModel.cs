/*
 * Feeds the selection screen's middle panel with drawings of an SG4E cascade. The drawings come
 * either from a live safety system's cascade devices or from a bare list of configurations, set
 * through two write-only ISelectionViewModel members; both convert the curtains with the same
 * options and replace LightCurtains, which raises a change notice. The middle panel is created
 * with this view model and handed out through the interface, and OnDeviceDeleted raises
 * DeviceDeleted for any subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using System.Windows.Controls;
using VelraRaLibrary.WPFControls;
using LightCurtain = VelraRaLibrary.WPFControls.SG4ECascade.LightCurtain;

namespace SG4E.ViewModels
{
    public class SG4ESelectionViewModel : ViewModelBase, ISelectionViewModel
    {
        #region Fields
        /// <summary>
        /// MM/pixel for the cascade drawing
        /// </summary>
        protected const Double pixel_MM = 0.4;

        protected Boolean _canEditTopology;

        protected List<LightCurtain> _lightCurtains;
        public event System.EventHandler<DeviceDeletingEventArgs> DeviceDeleted;
        private SG4ESelectionMiddlePanel content;
        #endregion

        #region Constructors
        public SG4ESelectionViewModel(Boolean canEditSafetysystemTopology)
        {
            _lightCurtains = null;
            // The topology flag is kept for the conversions, which read it each time a system or a
            // model list is set.
            _canEditTopology = canEditSafetysystemTopology;
            // The panel receives this object before any curtains are set, so LightCurtains is null
            // at first.
            content = new SG4ESelectionMiddlePanel(this);
        }

        SafetySystem ISelectionViewModel.CurrentSafetySystem
        {
            set
            {
                // Cast throws if any cascade device is not an SG4ELightCurtain.
                LightCurtains = SG4EViewsConverters.getConverted(value.CascadeDevices.Cast<SG4ELightCurtain>().ToList(), true, _canEditTopology, false, true, pixel_MM, Brushes.Transparent);
            }
        }

        List<SafetyDeviceConfiguration> ISelectionViewModel.CurrentModels
        {
            set
            {
                List<SG4ELightCurtain> devices = new List<SG4ELightCurtain>();
                foreach (SafetyDeviceConfiguration currentModel in value)
                {
                    // Each model becomes a curtain at the position of its index, with the position
                    // of index Count - 1 as the last; a model that is not an SG4EConfiguration is
                    // passed as null by the as cast.
                    devices.Add(new SG4ELightCurtain(currentModel.getModelID() as SG4EModelID, currentModel as SG4EConfiguration, SG4ESafetySystem.getCascadePositionFromIndex(value.IndexOf(currentModel)), SG4ESafetySystem.getCascadePositionFromIndex(value.Count - 1)));
                }
                LightCurtains = SG4EViewsConverters.getConverted(devices, true, _canEditTopology, false, true, pixel_MM, Brushes.Transparent);
            }
        }
        #endregion

        #region Properties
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

        object ISelectionViewModel.MiddlePanelContainerContent
        {
            get
            {
                return this.content;
            }
        }
        #endregion

        #region Methods
        public virtual void OnDeviceDeleted(DeviceDeletingEventArgs e)
        {
            // The event is null when nothing has subscribed, so it is checked before being raised.
            if (DeviceDeleted != null)
            {
                DeviceDeleted(this, e);
            }
        }
        #endregion

    }
}
