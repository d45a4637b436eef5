using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using SG4E.Views;

namespace SG4E.ViewModels
{
    /// <summary>
    /// Draws the muting or blanking zones of the selected curtain. A zone picked in the drawing is
    /// sent to the right panel through ProtectedAreaZoneEdited; the right panel's edits come back
    /// through updateZonesFromRightPanel.
    /// </summary>
    public class SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel : ViewModelBase
    {
        #region Fields
        protected SG4EConfigurationACMCommon _configuration;
        protected int _selectedZoneIndex;
        protected bool _isUpdating;
        protected SG4EConfigurationStep1ProtectedAreaMiddlePanelView _content;
        #endregion

        #region Constructors
        public SG4EConfigurationStep1ProtectedAreaMiddlePanelViewModel(SG4EConfigurationACMCommon configuration, int zoneIndex)
        {
            this._configuration = configuration;
            this._selectedZoneIndex = zoneIndex;
            _content = new SG4EConfigurationStep1ProtectedAreaMiddlePanelView();
            _content.DataContext = this;
        }
        #endregion

        #region Properties
        public UserControl Content
        {
            get { return _content; }
        }

        /// <summary>
        /// The height of the drawing, in beams.
        /// </summary>
        public int BeamsNumber
        {
            get { return _configuration.getSG4EModelID().BeamsNumber; }
        }

        /// <summary>
        /// The zones of the curtain, muting or blanking.
        /// </summary>
        public List<ZoneNew> Zones
        {
            get
            {
                if (_configuration is SG4EConfigurationACMMuting)
                {
                    return (_configuration as SG4EConfigurationACMMuting).getAllocatedMutingZonesArray().Cast<ZoneNew>().ToList();
                }
                return (_configuration as SG4EConfigurationACMBlanking).getAllocatedBlankingZoneList().Cast<ZoneNew>().ToList();
            }
        }

        /// <summary>
        /// The zone picked in the drawing.
        /// </summary>
        public int SelectedZoneIndex
        {
            get { return _selectedZoneIndex; }
            set
            {
                _selectedZoneIndex = value;
                RaisePropertyChanged("SelectedZoneIndex");
                // A selection cleared while the zones are redrawn is not a pick.
                if (!_isUpdating)
                {
                    EventHandler<ProtectedAreaEditZoneEventArgs> handler = ProtectedAreaZoneEdited;
                    if (handler != null)
                    {
                        handler(this, new ProtectedAreaEditZoneEventArgs(value));
                    }
                }
            }
        }
        #endregion

        #region Events
        public event EventHandler<ProtectedAreaEditZoneEventArgs> ProtectedAreaZoneEdited;

        /// <summary>
        /// The right panel edited a zone or picked another one: redraws and selects it. The
        /// selection is passed back, so the right panel refreshes its read-outs.
        /// </summary>
        public void updateZonesFromRightPanel(object sender, ProtectedAreaEditZoneEventArgs e)
        {
            _isUpdating = true;
            RaisePropertyChanged("Zones");
            _isUpdating = false;
            SelectedZoneIndex = e.ZoneIndex;
        }
        #endregion
    }
}
