/*
 * Reads the configuration of each light curtain in the connected SG4E cascade through one
 * request/answer exchange per curtain on the dongle command client, checks each answer and stores
 * the results on the connected system model. The private readSafetySystemConfiguration walks the
 * curtains in index order. For each curtain it sends an identity request (dongle serial, curtain
 * serial and cascade position), unpacks the answer under a timestamp check and parses nine items
 * from its payload. GUI information, location and programming ID must agree across all curtains,
 * so they are carried from one iteration to the next and compared. The explicit interface method
 * takes the lock and checks the connection, the user type and any earlier exception, then calls
 * the private method with a result whose IsConsistent starts false.
 */
using System;
using System.Collections.Generic;
using SG4E.SG4ELightCurtainModel;
using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using SG4E.SG4ESafetyProtocol;
using SafetyManagers;
using System.Net.Sockets;
using SafetySystemModel;

namespace SG4E.SG4EDriver
{
    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
    {
        #region private methods
        /// <summary>
        /// Only a full pass sets result.IsConsistent to true. Send, receive, unpack or parse
        /// failures and identity mismatches return TransmicErrorOccurred. Curtains that disagree on
        /// shared values, an invalid cascade, or a programming ID that differs from the
        /// configuration report return Success and leave IsConsistent untouched.
        /// </summary>
        protected CommandResult readSafetySystemConfiguration(ReadConfigurationResult result)
        {
            // One timestamp is taken before the loop and packed into every request of this call,
            // and each answer must carry back exactly this value. That check is what ties an
            // answer to this read.
            Timestamp writeTimestamp = new Timestamp(DateTime.Now);
            Timestamp readTimestamp;
            // These three start null and take the first curtain's values. Every later curtain must
            // report equal values, so after the loop they hold the value for the whole cascade.
            SafetySystemProgrammingID newSafetySystemProgrammingID = null;
            Location newLocation = null;
            ConfigurationGUIInformation newConfigurationGUIInformation = null;
            object[] read;
            object[] items;
            MessageItem[] ItemsRequest, ItemsAnswer;
            Byte[] writeFrame, readFrame, readPayload, writeContent, readContent;
            Int32 i, k;
            Int32 index;
            String frameHexString;
            // Filled in curtain order, one entry per curtain that passes all checks, and used to
            // build the cascade report after the loop.
            List<ConfigurationDeviceInformation> newDevicesInformation = new List<ConfigurationDeviceInformation>();
            List<SG4EConfiguration> newSafetyDevicesConfiguration = new List<SG4EConfiguration>();

            // Index i also gives the expected cascade position through
            // getCascadePositionFromIndex, so the position echoed by the curtain at index i is
            // checked against that value.
            for (i = 0; i < SG4ESystemConnected.getLightCurtains().Count; i++)
            {
                // The values are listed in the same order as the sub-blocks in ItemsRequest below.
                read = new Object[]
                {
                 SG4ESystemConnected.getDongle().SerialNumber,   /*Dongle SerialNumber*/
                 SG4ESystemConnected.getLightCurtains()[i].SerialNumber,   /*LightBarrier SerialNumber*/
                 new SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(i))     /*DGL Position*/
                };

                ItemsRequest = new MessageItem[]
                {
                    new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                };

                //Build frame to send
                writeContent = new Message(ItemsRequest).toArray(read);
                // writeContent is both input and output: after the call it holds the frame packed
                // with the request type ID, the shared timestamp and SEED_SEND.
                Utils.packMessage(writeContent, new TypeID(LC_CONFIGURATION_READ_REQUEST_TYPE_ID), writeTimestamp, SEED_SEND, out writeContent);

                try
                {
                    // Each byte is logged as two uppercase hex digits plus a space. For example,
                    // bytes 0x0A and 0xFF give "0A FF ".
                    LogManager.Instance.persistentAndVolatileLog("SENDING: LC configuration read request, sending following bytes:");
                    frameHexString = "";
                    for (k = 0; k < writeContent.Length; k++)
                    {
                        frameHexString += writeContent[k].ToString("X2") + " ";
                    }
                    LogManager.Instance.persistentAndVolatileLog("SENDING:      " + frameHexString);
                    sendOnStream(lcDongleCommandsClient.GetStream(), writeContent);
                }
                catch (Exception e)
                {
                    // Any exception from logging or sending ends the whole read. Curtains
                    // processed in earlier iterations keep the configuration already written to
                    // them.
                    sendReceiveFailed(e);
                    return CommandResult.TransmicErrorOccurred;
                }

                try
                {
                    // readFrame is filled here and logged in the same hex format as the request.
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out readFrame);
                    LogManager.Instance.persistentAndVolatileLog("RECEIVED: LC configuration read answer, received following bytes:");
                    frameHexString = "";
                    for (k = 0; k < readFrame.Length; k++)
                    {
                        frameHexString += readFrame[k].ToString("X2") + " ";
                    }
                    LogManager.Instance.persistentAndVolatileLog("RECEIVED:     " + frameHexString);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.TransmicErrorOccurred;
                }

                //Read frame
                try
                {
                    // readPayload receives the payload that is parsed below. readFrame is
                    // overwritten by the call.
                    Utils.unpackMessage(readFrame, new TypeID(LC_CONFIGURATION_READ_ANSWER_TYPE_ID), out readTimestamp, SEED_RECEIVE, out readPayload, out readFrame);
                    // The mismatch is thrown inside the try, so it takes the same error path as a
                    // failed unpack.
                    if (readTimestamp.Equals(writeTimestamp) == false)
                    {
                        throw new SafetyProtocolTimestampException();
                    }
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.TransmicErrorOccurred;
                }

                // The answer echoes the three identity items and then adds the configuration,
                // configuration ID, device information, GUI information, location and programming
                // ID. Location is the one plain MessageItem. The items are read back by position
                // below, so this order must match the casts.
                ItemsAnswer = new MessageItem[]
                {
                    new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCConfigurationMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCConfigurationIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                    new MessageItem(new SG4ELocationMessageSubBlock()),
                    new MessageItemComplemented(new SG4ELCSafetySystemProgrammingIDMessageSubBlock())
                };

                try
                {
                    // On success, items holds one object per sub-block in ItemsAnswer order.
                    readContent = new Message(ItemsAnswer).parse(readPayload, out items);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.TransmicErrorOccurred;
                }

                //The SerialNumbers, DGLs Positions and ConfigurationID are read only for consistency checks purposes
                index = 0;
                // index walks items in the order of ItemsAnswer, and each cast expects the type of
                // the matching sub-block.
                SerialNumber dongleSerialNumberReceived = (SerialNumber)items[index++];
                SerialNumber lcSerialNumberReceived = (SerialNumber)items[index++];
                SG4ECascadePosition cascadePositionReceived = (SG4ECascadePosition)items[index++];
                SG4EConfiguration SG4EConfigurationReceived = (SG4EConfiguration)items[index++];
                ConfigurationID ConfigurationIDReceived = (ConfigurationID)items[index++];
                ConfigurationDeviceInformation ConfigurationDeviceInformationReceived = (ConfigurationDeviceInformation)items[index++];
                ConfigurationGUIInformation ConfigurationGUIInformationReceived = (ConfigurationGUIInformation)items[index++];
                // For the first curtain the GUI information is simply taken. For a later curtain,
                // a different value ends the read with Success before this curtain's identity
                // checks and before any configuration is set on it. For example, with three
                // curtains, if curtain 2 differs, curtains 0 and 1 already hold their new
                // configurations.
                if (newConfigurationGUIInformation != null)
                {
                    if (ConfigurationGUIInformationReceived.Equals(newConfigurationGUIInformation) == false)
                    {
                        return CommandResult.Success;
                    }
                    else
                        newConfigurationGUIInformation = ConfigurationGUIInformationReceived;
                }
                else
                    newConfigurationGUIInformation = ConfigurationGUIInformationReceived;

                // Same rule as the GUI information: the first curtain sets the location, and any
                // later curtain must report an equal one or the read ends with Success.
                Location locationReceived = (Location)items[index++];
                if (newLocation != null)
                {
                    if (locationReceived.Equals(newLocation) == false)
                    {
                        return CommandResult.Success;
                    }
                    else
                        newLocation = locationReceived;
                }
                else
                    newLocation = locationReceived;

                // Same rule again, for the programming ID.
                SafetySystemProgrammingID SafetySystemProgrammingIDReceived = (SafetySystemProgrammingID)items[index++];
                if (newSafetySystemProgrammingID != null)
                {
                    if (SafetySystemProgrammingIDReceived.Equals(newSafetySystemProgrammingID) == false)
                    {
                        return CommandResult.Success;
                    }
                    else
                        newSafetySystemProgrammingID = SafetySystemProgrammingIDReceived;
                }
                else
                    newSafetySystemProgrammingID = SafetySystemProgrammingIDReceived;

                // Identity checks: the echoed dongle serial, curtain serial and cascade position
                // must equal what was sent for this index. Each mismatch is reported as a
                // no-consistency exception and returned as a transmission error.
                if (dongleSerialNumberReceived.Equals(SG4ESystemConnected.getDongle().SerialNumber) == false)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.TransmicErrorOccurred;
                }
                if (lcSerialNumberReceived.Equals(SG4ESystemConnected.getLightCurtains()[i].SerialNumber) == false)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.TransmicErrorOccurred;
                }

                if (cascadePositionReceived.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(i)) == false)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.TransmicErrorOccurred;
                }
                // The separate configuration ID sub-block must equal the ID held inside the
                // received configuration itself.
                if (ConfigurationIDReceived.Equals(SG4EConfigurationReceived.getConfigurationID()) == false)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.TransmicErrorOccurred;
                }

                // The configuration is stored on the curtain before the ID is checked once more
                // through the curtain's own getter.
                SG4ESystemConnected.getLightCurtains()[i].setConfiguration(SG4EConfigurationReceived);

                // If this check fails, the curtain already holds the received configuration.
                if (ConfigurationIDReceived.Equals(SG4ESystemConnected.getLightCurtains()[i].getConfiguration().getConfigurationID()) == false)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.TransmicErrorOccurred;
                }

                // Device information is stored per curtain and also collected for the cascade
                // report.
                SG4ESystemConnected.getLightCurtains()[i].ConfigurationProgrammingDeviceInformation = ConfigurationDeviceInformationReceived;

                newDevicesInformation.Add(ConfigurationDeviceInformationReceived);
                newSafetyDevicesConfiguration.Add(SG4EConfigurationReceived);

            }

            // Location and GUI information are written to the system before the cascade report
            // check, so they stay set even if that check ends the read.
            SG4ESystemConnected.Location = newLocation;
            SG4ESystemConnected.ProgrammingGUIInformation = newConfigurationGUIInformation;
            try
            {
                // Building the report serves as a validity check on all collected configurations
                // together with the device, GUI and location information. A
                // CascadeConfigurationNotValidException ends the read with Success and
                // IsConsistent untouched. The report object is not stored.
                SG4ECascadeReport newReportObj = new SG4ECascadeReport(new SG4ESafetySystemConfiguration(newSafetyDevicesConfiguration), newDevicesInformation, newConfigurationGUIInformation, newLocation);
            }
            catch (CascadeConfigurationNotValidException)
            {
                return CommandResult.Success;
            }

            // The programming ID is stored on the system before the comparison below, so it is
            // kept even if that comparison fails.
            SG4ESystemConnected.SafetySystemProgrammingId = newSafetySystemProgrammingID.getID();

            // Only when the cascade's programming ID equals the one in the system's
            // ConfigurationReport is the read marked consistent.
            if (newSafetySystemProgrammingID.Equals(SG4ESystemConnected.ConfigurationReport.SafetySystemProgrammingID) == false)
            {
                return CommandResult.Success;
            }
            result.IsConsistent = true;
            return CommandResult.Success;
        }
        #endregion

        #region ISafetyDriverCommands Members

        /// <summary>
        /// Read Safety Command:
        /// Read all the information concerning the configuration of the safety system.
        /// </summary>
        /// <param name="result">ReadConfigurationResult that contains the configuration connected to the safety system.</param>
        /// <returns>Execution result of the command (SafetyManagers.DeviceManager.Driver.DeviceManagerCommandResult).</returns>
        CommandResult ISafetyDriverCommands.readSafetySystemConfiguration(out ReadConfigurationResult result)
        {
            // The lock covers the whole read, including all network exchanges, so commands on the
            // same driver instance run one at a time.
            lock (this)
            {
                // The result is created before any check, so every return path, early ones
                // included, reports IsConsistent as false unless the full pass sets it.
                result = new ReadConfigurationResult
                {
                    IsConsistent = false,
                };

                if (connected == false)
                {
                    throw new NotConnectedException();
                }

                // Only MANUFACTURER and INTEGRATOR users may read the configuration; any other
                // type gets UserNotAllowedException.
                if (user.getUserType().Equals(UserType.MANUFACTURER)
                    ||
                    user.getUserType().Equals(UserType.INTEGRATOR))
                {
                    //User allowed
                }
                else
                {
                    throw new UserNotAllowedException();
                }

                // A previously recorded exception blocks the command with a transmission error
                // before any bytes are sent.
                if (lastException != null)
                {
                    return CommandResult.TransmicErrorOccurred;
                }

                //Start command processing in currentThread----------------------------------------
                return readSafetySystemConfiguration(result);
            }
        }

        /// <summary>
        /// Safety Password Change Command:
        /// Change the password for the specific user involved.
        /// </summary>
        /// <param name="result">WritePasswordResult that result.HasSucceeded contains the success or not of the operation. </param>
        /// <param name="oldPassword">Old password (for which the command is operated).</param>
        /// <param name="newPassword">New password that would be writen in the light curtain.</param>
        /// <returns>Execution result of the command (DeviceManagerCommandResult).</returns>
        CommandResult ISafetyDriverCommands.configurationPasswordWriteRequestSafetySystem(out WritePasswordResult result, String oldPassword, String newPassword)
        {
            // Uses the same lock and the same connection, user-type and last-exception guards as
            // the configuration read.
            lock (this)
            {
                result = new WritePasswordResult();

                if (connected == false)
                {
                    throw new NotConnectedException();
                }

                if (user.getUserType().Equals(UserType.MANUFACTURER)
                    ||
                    user.getUserType().Equals(UserType.INTEGRATOR))
                {
                    //User allowed
                }
                else
                {
                    throw new UserNotAllowedException();
                }

                if (lastException != null)
                {
                    return CommandResult.TransmicErrorOccurred;
                }

                // Once the guards pass, it returns Success with result as constructed above and
                // does not touch the stream.
                return CommandResult.Success;
            }
        }
        #endregion
    }
}
