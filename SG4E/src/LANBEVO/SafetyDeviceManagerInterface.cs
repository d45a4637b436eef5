/*
 * Adapts the SG4E light-curtain family to the generic IDevice contract by handing out SG4E view
 * models, driver, series ID and model list, each built fresh per call. Generic arguments are
 * narrowed with `as`, so objects from another family arrive as null instead of failing at the
 * cast. Safety systems are assembled from model IDs or configurations in list order, and each
 * curtain gets a cascade position from its index plus the position of the last index. The byte
 * format is a cascade-count sub-block followed by one configuration sub-block per curtain; parse
 * reads the count first, then uses it to size the second pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.ViewModels;
using SafetySystemModel;
using SafetyProtocol;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;
using SG4E.SG4EDriver;
using SG4E.SGDongleModel;
using SG4E.ViewModels;
using SG4EBrand;

namespace LANBEVO
{
    /// <summary>
    /// IDevice members are implemented explicitly, so they are reachable only through an IDevice
    /// reference.
    /// </summary>
    public class SafetyDeviceManagerInterface : IDevice
    {

        #region Implementar IDeviceInterface

        public SafetyDeviceManagerInterface()
        {

        }

        ISelectionViewModel IDevice.getSelectionViewModel(bool canEditSafetysystemTopology)
        {
            return new SG4ESelectionViewModel(canEditSafetysystemTopology);
        }

        CustomConfigurationViewModel IDevice.getConfigurationViewModel(SafetySystemModel.SafetySystem _selectedSafetySystem, SafetySystemModel.SafetySystemConfiguration constantConfiguration, SafetySystemModel.SafetySystemConfiguration editableConfiguration, SafetySystemModel.User user)
        {
            // The interface passes the constant configuration before the editable one, but the
            // view model receives editable first; keep this order when changing either signature.
            return new SG4EConfigurationViewModel(_selectedSafetySystem as SG4ESafetySystem, editableConfiguration as SG4ESafetySystemConfiguration, constantConfiguration as SG4ESafetySystemConfiguration);
        }

        CustomConfigurationViewModel IDevice.getConfigurationViewModel(SafetySystemModel.SafetySystemConfiguration constantConfiguration, SafetySystemModel.SafetySystemConfiguration editableConfiguration, SafetySystemModel.User user)
        {
            return new SG4EConfigurationViewModel(editableConfiguration as SG4ESafetySystemConfiguration, constantConfiguration as SG4ESafetySystemConfiguration);
        }

        CustomProgrammingViewModel IDevice.getProgrammingViewModel(SafetySystemModel.SafetySystem _selectedSafetySystem, SafetySystemModel.User user)
        {

            return new SG4EProgrammingViewModel(_selectedSafetySystem as SG4ESafetySystem, user);
        }

        CustomMonitoringViewModel IDevice.getMonitoringViewModel(SafetySystemModel.SafetySystem _selectedSafetySystem, SafetySystemModel.User user)
        {
            return new SG4EMonitoringViewModel(_selectedSafetySystem as SG4ESafetySystem, user);
        }

        CustomReportsManagementViewModel IDevice.getReportsManagementViewModel(SafetySystemModel.SafetySystem _selectedSafetySystem, SafetySystemModel.User user)
        {
            // The system and user arguments are ignored; an empty reports view model is returned
            // each time.
            return new SG4EReportsManagementViewModel();
        }

        CustomLogManagementViewModel IDevice.getLogManagementViewModel(SafetySystemModel.SafetySystem _selectedSafetySystem, SafetySystemModel.User user)
        {
            return new SG4ELogManagementViewModel();
        }

        SeriesID IDevice.getSeriesID()
        {
            return new SG4ESeriesID();
        }

        SafetyManagers.DeviceManager.Driver.ISafetyDriver IDevice.getDriver()
        {

            return new SG4EDriver();
        }

        List<ModelID> IDevice.getDevices(SafetySystem system)
        {
            List<ModelID> devices = new List<ModelID>();
            // A system that is not an SG4ESafetySystem becomes null here and the call throws
            // NullReferenceException.
            foreach (SG4ELightCurtain device in (system as SG4ESafetySystem).getLightCurtains())
            {
                devices.Add(device.getModelID());
            }
            return devices;
        }

        bool IDevice.existSafetySystem(List<ModelID> devices)
        {
            List<SG4EModelID> models = new List<SG4EModelID>();
            foreach (ModelID device in devices)
            {
                // Model IDs of another family are added as null entries rather than skipped.
                models.Add(device as SG4EModelID);
            }
            return SG4ESafetySystem.existSafetySystem(models);

        }

        SafetySystem IDevice.getSafetySystem(List<ModelID> deviceModels)
        {
            List<SG4ELightCurtain> light_curtains = new List<SG4ELightCurtain>();
            
            for (int i = 0; i < deviceModels.Count; ++i)
            {
                SG4EModelID deviceModel = deviceModels[i] as SG4EModelID;
                // Each curtain gets its own position and the last one's; with 3 models, indices 0,
                // 1 and 2 are each paired with the position for index 2. An empty list skips the
                // loop, so Count-1 = -1 is never converted.
                light_curtains.Add(new SG4ELightCurtain(deviceModel, SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(deviceModels.Count-1)));
            }
            // Every system built here gets a new dongle with a default dongle model ID.
            return new SG4ESafetySystem(new SGDongle(new SGDongleModelID()), light_curtains, false);
        }

        SafetySystemConfiguration IDevice.getSafetySystemConfiguration(List<ModelID> list)
        {
            List<SG4ELightCurtain> light_curtains = new List<SG4ELightCurtain>();

            for (int i = 0; i < list.Count; ++i)
            {
                SG4EModelID deviceModel = list[i] as SG4EModelID;
                light_curtains.Add(new SG4ELightCurtain(deviceModel, SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(list.Count - 1)));
            }
            SafetySystem system = new SG4ESafetySystem(new SGDongle(new SGDongleModelID()), light_curtains, false);
            // A full system is built only to read the configuration it derives from the curtains.
            return system.SafetySystemConfiguration;
        }

        SafetySystem IDevice.getSafetySystem(List<SafetyDeviceConfiguration> configurations)
        {
            
            List<SG4ELightCurtain> devices = new List<SG4ELightCurtain>();
            foreach (SafetyDeviceConfiguration config in configurations)
            {
                SG4EConfiguration sg4econfig = config as SG4EConfiguration;
                // IndexOf returns the first matching entry, so a configuration that appears twice
                // gets the position of its first occurrence both times.
                devices.Add(new SG4ELightCurtain(config.getModelID() as SG4EModelID, sg4econfig, SG4ESafetySystem.getCascadePositionFromIndex(configurations.IndexOf(config)), SG4ESafetySystem.getCascadePositionFromIndex(configurations.Count - 1)));
            }
            return new SG4ESafetySystem(new SGDongle(new SGDongleModelID()), devices, false);
        }

        List<ModelID> IDevice.getAvailableModels()
        {
            // ToList copies the models into a new list, so callers can change it without touching
            // AvailableModels.
            return SG4EModelID.AvailableModels.ToList<ModelID>();
        }

        SafetySystemConfiguration IDevice.parse(Byte[] stream)
        {
            MessageItem messageItemTotalNumber = new MessageItem(new SG4ESystemCascadeTotalNumberMessageSubBlock());
            Message messageTotalNumber = new Message(new MessageItem[] { messageItemTotalNumber });
            Object[] objectTotalNumber;
            // The bytes returned here, rather than the original stream, are the input to the
            // second pass below.
            Byte[] streamTotalNumber = messageTotalNumber.parse(stream, out objectTotalNumber);
            // A count of zero builds an empty message, giving a configuration with no curtains.
            byte totalNumbersLightCurtain = (objectTotalNumber[0] as SG4ESystemCascadeTotalNumber).getValue();
            List<MessageItem> messageItems = new List<MessageItem>();
            for (int i = 0; i < totalNumbersLightCurtain; ++i)
            {
                messageItems.Add(new MessageItem(new SG4ELCConfigurationMessageSubBlock()));
            }
            Message message = new Message(messageItems.ToArray());
            Object[] objects;
            message.parse(streamTotalNumber, out objects);
            List<SG4EConfiguration> configurations = new List<SG4EConfiguration>();
            // The foreach casts each parsed object, so anything not an SG4EConfiguration throws
            // InvalidCastException.
            foreach (SG4EConfiguration config in objects)
            {
                configurations.Add(config);
            }
            return new SG4ESafetySystemConfiguration(configurations);
        }

        byte[] IDevice.toArray(SafetySystemConfiguration configuration)
        {
            // The count is narrowed to a byte, so the format only holds 0 to 255 curtains.
            SG4ESystemCascadeTotalNumber totalNumber = new SG4ESystemCascadeTotalNumber(((byte)configuration.Configurations.Count));
            MessageItem totalNumberMessageItem = new MessageItem(new SG4ESystemCascadeTotalNumberMessageSubBlock());
            
            List<Object> configurationValues = configuration.Configurations.ToList<Object>();
            List<MessageItem> items = new List<MessageItem>();
            foreach (SafetyDeviceConfiguration config in configuration.Configurations)
            {
                // The cast throws InvalidCastException for any non-SG4E configuration before any
                // bytes are produced.
                SG4EConfiguration sg4econfig = (SG4EConfiguration)config;
                items.Add(new MessageItem(new SG4ELCConfigurationMessageSubBlock()));                
            }
            // Items and values must line up by position: item 0 is the count, then one sub-block
            // per configuration in list order, matching the value array built next.
            Message message = new Message((new MessageItem[] { totalNumberMessageItem }).Concat(items).ToArray());
            return message.toArray((new Object[] { totalNumber }).Concat(configurationValues).ToArray());
        }

        public string getFamilyName()
        {
            // This is the only public, non-explicit member, so it can be called without an IDevice
            // cast.
            return SG4EBaseNaming.getFamilyName();
        }
        #endregion
    }
}
