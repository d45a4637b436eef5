/*
 * Describes a cascade safety-system configuration as a report and derives a programming ID that
 * identifies it. When the first configuration is a BCM configuration, the ID is built from the
 * fixed seed alone. Otherwise, each device configuration is serialized together with its matching
 * device information, the shared GUI information and the location. The bytes are appended in
 * configuration order and reduced to one CRC32. getDocument turns the report into a cascade report
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SafetySystemModel;
using SafetyProtocol;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;
using System.Diagnostics;
using Utilities;

namespace SG4E
{
    public class SG4ECascadeReport : SafetySystemConfigurationReport
    {
        /// <summary>
        /// Used both as the BCM-case programming ID and as the CRC32 seed for every other case.
        /// </summary>
        protected const UInt32 SYSTEM_PROGRAMMING_ID_SEED = 0;

        public SG4ECascadeReport(SG4ESafetySystemConfiguration _configurations, List<ConfigurationDeviceInformation> _devicesInformations, ConfigurationGUIInformation _programmingGUIInformation, Location _location)
            : base(_configurations, _devicesInformations, _programmingGUIInformation, _location)
        {
        }

        public override SafetySystemConfigurationReportDocument getDocument()
        {
            Debug.Assert(null != this.ProgrammingGUIInformation);
            Debug.Assert(null != this.Location);

            // The typed null cast picks the document constructor overload that takes a report
            // rather than a cloner.
            return new SG4ECascadeReportDocument(this, (SG4ECascadeReport)null);
        }

        public override SafetySystemProgrammingID SafetySystemProgrammingID
        {
            get
            {
                // The as-cast yields null unless the first configuration is a BCM one; First()
                // throws if the configuration list is empty.
                if (null != _configurations.Configurations.First() as SG4EConfigurationBCM)
                {
                    return new SafetySystemProgrammingID(SYSTEM_PROGRAMMING_ID_SEED);
                }
                else
                {
                    List<byte> toCrc = new List<byte>();
                    foreach (SafetyDeviceConfiguration safetyDeviceConfiguration in _configurations.Configurations)
                    {
                        // A fresh message layout is built per device, with three complemented
                        // sub-blocks followed by a plain location sub-block.
                        Message cascadeMessage = new Message(
                            new MessageItemComplemented(new SG4ELCConfigurationIDMessageSubBlock()),
                            new MessageItemComplemented(new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                            new MessageItemComplemented(new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                            new MessageItem(new SG4ELocationMessageSubBlock()));

                        Debug.Assert(null != safetyDeviceConfiguration);

                        // Device information is paired with its configuration by list position, so
                        // both lists must share the same order.
                        int deviceIndex = _configurations.Configurations.IndexOf(safetyDeviceConfiguration);
                        Debug.Assert(deviceIndex < _devicesInformations.Count);

                        ConfigurationDeviceInformation deviceInformation = _devicesInformations.ElementAt(deviceIndex);
                        Debug.Assert(null != deviceInformation);

                        Byte[] cascadeBytes = cascadeMessage.toArray(safetyDeviceConfiguration.getConfigurationID(), deviceInformation, _programmingGUIInformation, _location);
                        // Bytes accumulate in configuration order, so reordering devices changes
                        // the resulting CRC and ID.
                        toCrc = toCrc.Concat(cascadeBytes).ToList();
                    }
                    UInt32 programmingCRC = CRC32Calculator.EvaluateCRC32(toCrc.ToArray(), SYSTEM_PROGRAMMING_ID_SEED);
                    return new SafetySystemProgrammingID(programmingCRC);
                }
            }
        }

    }
}
