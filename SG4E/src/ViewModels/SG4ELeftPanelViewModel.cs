/*
 * Backs the left panel that lists the cascade's light curtains and shows details of the selected
 * one. Devices are kept in model order while the panel shows them reversed, so display index i
 * maps to device Count - 1 - i. The constructor converts the caller's index to display order, and
 * the SelectedLightCurtainIndex setter converts back when it raises LightCurtainSelectionChanged.
 * The detail properties read the selected item's Tag as SG4ELightCurtain and return empty values
 * while nothing is loaded. The view is created here with this view model as its data context.
 */
namespace SG4E.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using SG4E.SG4ELightCurtainModel;
    using SG4E.Views;

    using GalaSoft.MvvmLight;

    using VelraRaLibrary.WPFControls.SG4ECascade;
    using System.Windows.Data;
    using Localization;

    /// <summary>
    /// Carries the selected device's index in model order, not the panel's display index.
    /// </summary>
    public class ChangeLightCurtainSelectionEventArgs : EventArgs
    {
        public int SelectedIndex
        {
            get;
            set;
        }
    }

    public class SG4ELeftPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Scale passed as the pixel_MM argument to every SG4EViewsConverters.getConverted call.
        /// </summary>
        protected const double pixel_MM = 0.4;

        protected Boolean _canSelectLightCurtain;
        protected int _selectedLightCurtainIndex;
        protected Boolean _isStandAloneSGDongle;

        /// <summary>
        /// Devices in model order; the panel items in _lightCurtains are built from them.
        /// </summary>
        protected List<SG4ELightCurtain> devices;
        protected List<LightCurtain> _lightCurtains;
        protected SG4ELeftPanelView _content;

        /// <summary>
        /// Invoked with the model-order index whenever SelectedLightCurtainIndex is set to anything
        /// other than -1.
        /// </summary>
        public EventHandler<ChangeLightCurtainSelectionEventArgs> LightCurtainSelectionChanged;

        /// <summary>
        /// When selection is allowed and the given index is above -1, it is reversed and clamped:
        /// with 3 devices, index 0 gives 2 and index 5 gives -3, clamped to 0. With selection
        /// allowed but index -1 the field keeps its default 0; without selection it becomes -1.
        /// </summary>
        public SG4ELeftPanelViewModel(List<SG4ELightCurtain> devices, int _selectedLightCurtainIndex, bool _canSelectLightCurtain)
        {
            // Init
            this.devices = devices;

            // Cambio la selected perchè la grafica è disegnata dall'alto verso il basso
            this._canSelectLightCurtain = _canSelectLightCurtain;

            if (this._canSelectLightCurtain)
            {
                if (_selectedLightCurtainIndex > -1)
                {
                    int index = (devices.Count - 1) - _selectedLightCurtainIndex;

                    if (index < 0)
                        index = 0;
                    if (index > (devices.Count - 1))
                        index = (devices.Count - 1);

                    this._selectedLightCurtainIndex = index;
                }
            }
            else
            {
                this._selectedLightCurtainIndex = -1;
            }

            // No devices marks a stand-alone dongle; then no items are built and LightCurtains
            // stays null, which the detail properties treat as empty.
            this.IsStandAloneSGDongle = devices.Count == 0;

            if (devices.Count > 0)
            {
                this._lightCurtains = SG4EViewsConverters.getConverted(devices, _canSelectLightCurtain, false, false, true,
                pixel_MM, Brushes.White);

                RaisePropertyChanged("SelectedLightCurtainIndex");
            }

            // The view is created last and bound to this instance, so it starts from the state set
            // above.
            this._content = new SG4ELeftPanelView();
            this._content.DataContext = this;
        }

        public Boolean CanSelectLightCurtain
        {
            get
            {
                return this._canSelectLightCurtain;
            }
            // Rebuilds the items with a transparent background, unlike the white used by the
            // constructor. When selection is allowed it picks the last item, device 0 in model
            // order, by writing the field directly, so LightCurtainSelectionChanged is not raised.
            // Turning selection off keeps the current index.
            set
            {
                this._canSelectLightCurtain = value;

                RaisePropertyChanged("CanSelectLightCurtain");

                // Aggiorno
                this.LightCurtains = SG4EViewsConverters.getConverted(this.devices, this._canSelectLightCurtain, false, false,
                    true, pixel_MM, Brushes.Transparent);

                if (this._canSelectLightCurtain)
                {
                    this._selectedLightCurtainIndex = this.LightCurtains.Count - 1;
                    RaisePropertyChanged("SelectedLightCurtainIndex");
                }
            }
        }

        public int SelectedLightCurtainIndex
        {
            get
            {
                return this._selectedLightCurtainIndex;
            }
            // Takes a display index: with 3 devices, 2 is reported to handlers as device 0.
            // Setting -1 notifies bindings but raises no selection event.
            set
            {
                this._selectedLightCurtainIndex = value;
                RaisePropertyChanged("SelectedLightCurtainIndex");

                // Cambio l'indice perchè la grafica è disegnata dall'alto verso il basso
                if(this._selectedLightCurtainIndex!=-1)
                    OnLightCurtainSelectionChanged(new ChangeLightCurtainSelectionEventArgs() { SelectedIndex = (this.devices.Count - 1) - this._selectedLightCurtainIndex });
            }
        }

        public List<LightCurtain> LightCurtains
        {
            get
            {
                return this._lightCurtains;
            }
            set
            {
                this._lightCurtains = value;
                RaisePropertyChanged("LightCurtains");
            }
        }

        public UserControl Content
        {
            get
            {
                return this._content;
            }
        }

        public Boolean IsStandAloneSGDongle
        {
            get
            {
                return this._isStandAloneSGDongle;
            }
            set
            {
                this._isStandAloneSGDongle = value;
                RaisePropertyChanged("IsStandAloneSGDongle");
            }
        }

        /// <summary>
        /// Whole millimetres with a unit suffix; Math.Round on a double rounds halves to even, so
        /// 14.5 gives 14 and 15.5 gives 16. Expects the selected index to point inside
        /// LightCurtains.
        /// </summary>
        public string MechanicalResolution
        {
            get
            {
                if (this._lightCurtains == null || !this._lightCurtains.Any() )
                    return string.Empty;

                SG4ELightCurtain selectedLightCurtain = this._lightCurtains[this._selectedLightCurtainIndex].Tag as SG4ELightCurtain;
                if (selectedLightCurtain == null)
                    return string.Empty;

                return Math.Round(selectedLightCurtain.getMechanicalResolution_MM()) + " [mm]";
            }
        }

        /// <summary>
        /// Empty string when nothing is loaded or the Tag is not an SG4ELightCurtain, but null when
        /// the selected curtain has a BCM configuration.
        /// </summary>
        public string EffectiveResolution
        {
            get
            {
                if (this._lightCurtains == null || !this._lightCurtains.Any() )
                    return string.Empty;

                SG4ELightCurtain selectedLightCurtain = this._lightCurtains[this._selectedLightCurtainIndex].Tag as SG4ELightCurtain;
                if (selectedLightCurtain == null)
                    return string.Empty;

                if (!(selectedLightCurtain.getConfiguration() is SG4EConfigurationBCM))
                {
                    return Math.Round(selectedLightCurtain.getEffectiveResolution_MM()) + " [mm]";
                }

                return null;
            }
        }

        /// <summary>
        /// Same rules as EffectiveResolution, applied to
        /// getNotInterceptableObjectMaximumDimension_MM.
        /// </summary>
        public string MaximumNonDetectableObject
        {
            get
            {
                if (this._lightCurtains == null || !this._lightCurtains.Any() )
                    return string.Empty;

                SG4ELightCurtain selectedLightCurtain = this._lightCurtains[this._selectedLightCurtainIndex].Tag as SG4ELightCurtain;
                if (selectedLightCurtain == null)
                    return string.Empty;

                if (!(selectedLightCurtain.getConfiguration() is SG4EConfigurationBCM))
                {
                    return Math.Round(selectedLightCurtain.getNotInterceptableObjectMaximumDimension_MM()) + " [mm]";
                }

                return null;
            }
        }

        /// <summary>
        /// Builds a new localized Label on every read, keyed by the effective protection class and
        /// styled with the JobResolutionLabel resource. Returns null for a BCM configuration or for
        /// a class other than FINGER, HAND or BODY.
        /// </summary>
        public System.Windows.Controls.Label EffectiveSafetyProtectionClass
        {
            get
            {
                Label label = null;

                if (this._lightCurtains == null || !this._lightCurtains.Any())
                    return label;

                SG4ELightCurtain selectedLightCurtain = this._lightCurtains[this._selectedLightCurtainIndex].Tag as SG4ELightCurtain;
                if (selectedLightCurtain == null)
                    return label;

                if (!(selectedLightCurtain.getConfiguration() is SG4EConfigurationBCM))
                {
                    switch (selectedLightCurtain.getEffectiveProtectionClass())
                    {
                        case SafetySystemModel.LightCurtain.ProtectionClass.FINGER:
                        {
                            label = this.getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.FINGER", "Content");
                            break;
                        }
                        case SafetySystemModel.LightCurtain.ProtectionClass.HAND:
                        {
                            label = this.getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.HAND", "Content");
                            break;
                        }
                        case SafetySystemModel.LightCurtain.ProtectionClass.BODY:
                        {
                            label = this.getLabel("SG4E.Configuration.ProtectedArea.LabelEffectiveSafetyProtectionClass.BODY", "Content");
                            break;
                        }
                        default:
                        {
                            return null;
                        }
                    }

                    label.Style = Application.Current.Resources["JobResolutionLabel"] as Style;

                    return label;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the StepsControlExpanderBackground resource for FINGER or HAND, red for any
        /// other class and white for a BCM configuration. It is transparent when nothing is loaded
        /// or the Tag is not an SG4ELightCurtain.
        /// </summary>
        public Brush ProtectedAreaInformationBrush
        {
            get
            {
                if (this._lightCurtains == null || !this._lightCurtains.Any())
                    return Brushes.Transparent;

                SG4ELightCurtain selectedLightCurtain = this._lightCurtains[this._selectedLightCurtainIndex].Tag as SG4ELightCurtain;
                if (selectedLightCurtain == null)
                    return Brushes.Transparent;

                if (!(selectedLightCurtain.getConfiguration() is SG4EConfigurationBCM))
                {
                    if (selectedLightCurtain.getEffectiveProtectionClass() ==
                        SafetySystemModel.LightCurtain.ProtectionClass.FINGER ||
                        selectedLightCurtain.getEffectiveProtectionClass() ==
                        SafetySystemModel.LightCurtain.ProtectionClass.HAND)
                        return Application.Current.Resources["StepsControlExpanderBackground"] as SolidColorBrush;
                    else
                        return Brushes.Red;
                }

                return Brushes.White;
            }
        }

        /// <summary>
        /// Invokes the handler only when one is attached, so raising with no subscribers does
        /// nothing.
        /// </summary>
        protected virtual void OnLightCurtainSelectionChanged(ChangeLightCurtainSelectionEventArgs e)
        {
            if (LightCurtainSelectionChanged != null)
            {
                LightCurtainSelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Has the signature of LightCurtainSelectionChanged; ignores its arguments and asks
        /// bindings to re-read the four selection-dependent detail properties.
        /// </summary>
        public void ResolutionLightCurtainSelectionChanged(object sender, ChangeLightCurtainSelectionEventArgs e)
        {
            RaisePropertyChanged("MechanicalResolution");
            RaisePropertyChanged("EffectiveResolution");
            RaisePropertyChanged("MaximumNonDetectableObject");
            RaisePropertyChanged("EffectiveSafetyProtectionClass");
        }

        /// <summary>
        /// Binds the label's Content to the Dictionary of LanguageContext.Current through a
        /// LanguageConverter made from uid and vid, so the text comes from the converter and is
        /// refreshed whenever that binding updates.
        /// </summary>
        protected Label getLabel(string uid, string vid)
        {
            var label = new Label();

            var language = new Binding("Dictionary")
            {
                Source = LanguageContext.Current,
                Mode = BindingMode.TwoWay
            };

            var converter = new LanguageConverter(uid, vid, "");

            language.Converter = converter;

            label.SetBinding(ContentControl.ContentProperty, language);

            return label;
        }
    }
}
