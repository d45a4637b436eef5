/*
 * Reads and writes the dongle's IP network configuration, reports the state of the log repository,
 * and downloads the log repository from the dongle. Each exchange follows one path: build a
 * payload from MessageItem descriptors and matching data items, pack it with a request type ID, a
 * timestamp and SEED_SEND, send it on the shared lcDongleCommandsClient stream, then receive it,
 * unpack it with the expected answer type ID and SEED_RECEIVE, and parse it with descriptors whose
 * order fixes the order of the returned data items. Failures to send, receive, unpack or parse go
 * to sendReceiveFailed and become CommandResult.ERROR. A missing connection or a disallowed user
 * type throws instead. The log read builds a SafetySystemLogRepository from nested configuration
 * and state messages and stores it on the connected dongle model.
 */
namespace SG4E.SG4EDriver
{
    using SafetyManagers.DeviceManager.Driver;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading;
    using GalaSoft.MvvmLight.Messaging;
    using SafetyProtocol;
    using SafetySystemModel;
    using SG4E.SG4ESafetyProtocol;
    using Timer = System.Timers.Timer;

    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
    {
        /// <summary>
        /// Asks the connected dongle, named by its serial number, for its IP network configuration
        /// and stores the answer on the dongle model. The answer is stored only after the echoed
        /// serial number matches. On any earlier failure the model keeps its previous configuration
        /// and ERROR is returned.
        /// </summary>
        CommandResult ISafetyDriverCommands.readSafetySystemConnectionConfiguration()
        {
            // Holding the instance lock for the whole send and receive keeps this command's
            // request and answer from interleaving with another command that locks the same driver
            // on the shared stream.
            lock (this)
            {
                // Not being connected is a caller error signalled by an exception, not by
                // CommandResult.ERROR, so callers must handle both outcomes.
                if (!connected)
                {
                    throw new NotConnectedException();
                }
                // Only MANUFACTURER and INTEGRATOR users may read the dongle's network settings. Any
                // other user type throws instead of returning ERROR.
                if (!user.getUserType().Equals(UserType.MANUFACTURER) &&
                    !user.getUserType().Equals(UserType.INTEGRATOR))
                {
                    throw new UserNotAllowedException();
                }

                // The answer must echo this exact timestamp. That ties the answer to this request,
                // and a stale or foreign answer on the stream is rejected.
                Timestamp timestampSent = new Timestamp(DateTime.Now), timestampReceived = null;

                object[] dataItems = null;
                MessageItem[] messageItems = null;
                byte[] messageRaw = null;

                byte[] payload = null;

                object[] dataItemsReceived = null;
                MessageItem[] messageItemsReceived = null;
                int index = 0;

                SerialNumber serialNumberSystemDongleReceived;
                SafetySystemIPNetworkConnectionConfiguration configurationReceived;

                // Data items pair one-to-one, in order, with the descriptors below: the single
                // serial number fills the single dongle ID sub-block.
                dataItems = new object[] {
						SG4ESystemConnected.getDongle().SerialNumber
				};

                messageItems = new MessageItem[] {
						new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
				};

                // packMessage replaces messageRaw with the framed request. Outgoing frames use
                // SEED_SEND and incoming ones use SEED_RECEIVE, so the two directions are not
                // interchangeable.
                messageRaw = new SafetyProtocol.Message(messageItems).toArray(dataItems);

                Utils.packMessage(messageRaw, new TypeID(DGL_CONFIGURATION_READ_REQUEST_TYPE_ID), timestampSent,

                             SEED_SEND, out messageRaw);

                try
                {
                    // The stream is fetched from lcDongleCommandsClient on each use. A failure
                    // here, for example a closed connection, ends the command with ERROR before
                    // any answer is read.
                    sendOnStream(lcDongleCommandsClient.GetStream(), messageRaw);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                try
                {
                    // Receiving blocks within the lock until receiveOnStream returns a frame or
                    // throws, so a slow dongle holds up other locked commands on this driver.
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out messageRaw);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                try
                {
                    // The expected answer type ID is passed here. The timestamp and the payload
                    // come back through out arguments, and messageRaw is overwritten with the last
                    // out argument.
                    Utils.unpackMessage(messageRaw, new TypeID(DGL_CONFIGURATION_READ_ANSWER_TYPE_ID),
                                                                out timestampReceived,
                                                                SEED_RECEIVE,
                                                                out payload,
                                                                out messageRaw);

                    // The mismatch is thrown inside the try block so that it is reported through
                    // sendReceiveFailed and ERROR, exactly like a transport or framing failure.
                    if (!timestampReceived.Equals(timestampSent))
                    {
                        throw new SafetyProtocolTimestampException();
                    }

                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                // The answer carries the dongle ID followed by the configuration. Parse yields the
                // data items in this descriptor order.
                messageItemsReceived = new MessageItem[] {
						new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
						new MessageItemComplemented(new SG4EDGLConfigurationMessageSubBlock())
				};

                try
                {
                    // Parse returns the bytes left after these two items. Here they are kept in
                    // payload but not used further.
                    payload = new SafetyProtocol.Message(messageItemsReceived).parse(payload, out dataItemsReceived);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                index = 0;

                // Casts must follow the descriptor order above. They sit outside any try block, so
                // a type mismatch would propagate as an exception instead of ERROR.
                serialNumberSystemDongleReceived = (SerialNumber)dataItemsReceived[index++];
                configurationReceived = (SafetySystemIPNetworkConnectionConfiguration)dataItemsReceived[index++];

                //Check consistency
                if (!serialNumberSystemDongleReceived.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    // An answer naming a different dongle is refused, and the model is not updated
                    // with its configuration.
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }

                //Set logic read configuration to safety system configuration connected
                SG4ESystemConnected.getDongle().IPNetworkConfiguration = configurationReceived;

                // Reaching this line means the stored configuration came from an answer that
                // passed the type, timestamp and serial checks.
                return CommandResult.OK;
            }
        }

        /// <summary>
        /// Sends a new IP network configuration to the connected dongle and checks that the answer
        /// echoes both the dongle serial and the same configuration. It uses the same lock,
        /// connection and user-type rules as the read command. A mismatch in either echo gives
        /// ERROR.
        /// </summary>
        CommandResult ISafetyDriverCommands.writeSafetySystemConnectionConfiguration(SafetySystemConnectionConfiguration configuration)
        {
            lock (this)
            {
                if (!connected)
                {
                    throw new NotConnectedException();
                }
                // The same MANUFACTURER or INTEGRATOR restriction applies as for reading, and any
                // other user type throws.
                if (!user.getUserType().Equals(UserType.MANUFACTURER) &&
                    !user.getUserType().Equals(UserType.INTEGRATOR))
                {
                    throw new UserNotAllowedException();
                }

                Timestamp timestampSent = new Timestamp(DateTime.Now), timestampReceived = null;

                object[] dataItems = null;
                MessageItem[] messageItems = null;
                byte[] messageRaw = null;

                byte[] payload = null;

                object[] dataItemsReceived = null;
                MessageItem[] messageItemsReceived = null;
                int index = 0;

                SerialNumber serialNumberSystemDongleReceived;
                SafetySystemIPNetworkConnectionConfiguration configurationReceived;

                // Two data items, the serial number and the requested configuration, fill the two
                // sub-blocks declared next, in the same order.
                dataItems = new object[] {
						SG4ESystemConnected.getDongle().SerialNumber,
                        configuration
				};

                messageItems = new MessageItem[] {
						new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
						new MessageItemComplemented(new SG4EDGLConfigurationMessageSubBlock())
				};

                messageRaw = new SafetyProtocol.Message(messageItems).toArray(dataItems);

                // The write request type ID differs from the read one, and the answer must carry
                // the matching write answer type ID.
                Utils.packMessage(messageRaw, new TypeID(DGL_CONFIGURATION_WRITE_REQUEST_TYPE_ID), timestampSent,
                                             SEED_SEND, out messageRaw);
                try
                {
                    sendOnStream(lcDongleCommandsClient.GetStream(), messageRaw);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                try
                {
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out messageRaw);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                try
                {
                    // An answer of any other type, such as a read answer, fails here and ends with
                    // ERROR.
                    Utils.unpackMessage(messageRaw, new TypeID(DGL_CONFIGURATION_WRITE_ANSWER_TYPE_ID),
                                                                out timestampReceived,
                                                                SEED_RECEIVE,
                                                                out payload,
                                                                out messageRaw);

                    if (!timestampReceived.Equals(timestampSent))
                    {
                        throw new SafetyProtocolTimestampException();
                    }

                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                // The write answer has the same layout as the read answer: dongle ID, then the
                // configuration as the dongle reports it.
                messageItemsReceived = new MessageItem[] {
						new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
						new MessageItemComplemented(new SG4EDGLConfigurationMessageSubBlock())
				};

                try
                {
                    payload = new SafetyProtocol.Message(messageItemsReceived).parse(payload, out dataItemsReceived);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.ERROR;
                }

                index = 0;

                serialNumberSystemDongleReceived = (SerialNumber)dataItemsReceived[index++];
                configurationReceived = (SafetySystemIPNetworkConnectionConfiguration)dataItemsReceived[index++];

                //Check consistency
                if (!serialNumberSystemDongleReceived.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }

                // The echoed configuration must equal the one requested using its Equals method.
                // For example, if any field differs from what was sent, the command fails even
                // though the serial matched.
                if (!configurationReceived.Equals(configuration))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }

                // No local model field is changed in this method on success.
                return CommandResult.OK;
            }
        }

        /// <summary>
        /// Performs no exchange with the dongle. After the same connection and user checks, it
        /// reports ERROR whenever the driver's lastException field is not null and OK otherwise.
        /// </summary>
        CommandResult ISafetyDriverCommands.readSafetySystemLogRepositoryState()
        {
            lock (this)
            {
                if (!connected)
                {
                    throw new NotConnectedException();
                }
                if (!user.getUserType().Equals(UserType.MANUFACTURER) &&
                    !user.getUserType().Equals(UserType.INTEGRATOR))
                {
                    throw new UserNotAllowedException();
                }

                // Any recorded exception counts here, not only one from a log read. The result
                // therefore reflects the driver's last error state rather than the repository
                // contents.
                if (lastException != null)
                {
                    return CommandResult.ERROR;
                }

                return CommandResult.OK;
            }
        }

        /// <summary>
        /// Downloads the log repository in one request and answer. The answer holds a header
        /// followed by nested framed messages. This method takes no lock and makes no connection or
        /// user check of its own. The dongle's repository is replaced only at the very end or in
        /// the empty-cascade case, so every ERROR return leaves the previous repository in place.
        /// </summary>
        protected CommandResult localReadSafetySystemLogRepository()
        {
            Timestamp timestampSent = new Timestamp(DateTime.Now), timestampReceived = null;

            object[] dataItems = null;
            MessageItem[] messageItems = null;
            byte[] messageRaw = null;

            byte[] payload = null;

            object[] dataItemsReceived = null;
            MessageItem[] messageItemsReceived = null;
            int index = 0;

            // The request carries only the dongle serial number in one ID sub-block.
            dataItems = new object[] {
					SG4ESystemConnected.getDongle().SerialNumber
			};

            messageItems = new MessageItem[] {
					new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())
			};

            messageRaw = new SafetyProtocol.Message(messageItems).toArray(dataItems);

            Utils.packMessage(messageRaw, new TypeID(DGL_LOG_READ_REQUEST), timestampSent,
                         SEED_SEND, out messageRaw);

            try
            {
                sendOnStream(lcDongleCommandsClient.GetStream(), messageRaw);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.ERROR;
            }

            try
            {
                receiveOnStream(lcDongleCommandsClient.GetStream(), out messageRaw);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.ERROR;
            }

            try
            {
                Utils.unpackMessage(messageRaw, new TypeID(DGL_LOG_READ_ANSWER),
                                                            out timestampReceived,
                                                            SEED_RECEIVE,
                                                            out payload,
                                                            out messageRaw);

                if (!timestampReceived.Equals(timestampSent))
                {
                    throw new SafetyProtocolTimestampException();
                }

            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.ERROR;
            }

            // The header after the dongle ID is an SG4ELCLog, which provides the cascade total and
            // the logs total used to size the loops below. It is parsed with a plain MessageItem
            // rather than the complemented wrapper.
            MessageItem messageConfigurationTotalNumber = new MessageItem(new SG4ELCLogMessageSubBlock());

            messageItemsReceived = new MessageItem[] 
				{
					new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    messageConfigurationTotalNumber
				};

            try
            {
                // Parse returns the bytes that follow the header items. These bytes hold the
                // nested messages and are carried forward at the next step.
                payload = new SafetyProtocol.Message(messageItemsReceived).parse(payload, out dataItemsReceived);
            }
            catch (Exception ex)
            {
                sendReceiveFailed(ex);
                return CommandResult.ERROR;
            }

            index = 0;

            SerialNumber serialNumberSystemDongleReceived = (SerialNumber)dataItemsReceived[index++];
            SG4ESafetyProtocol.SG4ELCLog lcLogReceived = (SG4ESafetyProtocol.SG4ELCLog)dataItemsReceived[index++];

            // The rest of the answer is a run of framed messages: cascade-total configuration
            // answers, then logs-total times cascade-total state answers. Each unpackMessage call
            // reads one of them and leaves the remaining bytes in messageRaw. For example, with 3
            // devices and 2 log entries, 3 configuration messages are followed by 6 state
            // messages.
            messageRaw = payload;

            //Read configurations received
            List<SG4E.SG4ELightCurtainModel.SG4EConfiguration> configurations = new List<SG4E.SG4ELightCurtainModel.SG4EConfiguration>();
            SerialNumber serialNumberSystemDongle, serialNumberLCDevice;
            SG4ESafetyProtocol.SG4ECascadePosition cascadePosition;
            SG4E.SG4ELightCurtainModel.SG4EConfiguration configurationReceived;
            ConfigurationID configurationID;
            ConfigurationDeviceInformation lcInformation;
            ConfigurationGUIInformation guiInformation = null, guiInformationReceived;
            Location locationLog = null, locationLogReceived;
            SafetySystemProgrammingID programmingID = null, programmingIDReceived;
            List<SafetySystemModel.SafetyDeviceState> states;

            // Kept in the same order as configurations. The state loop later looks up this list by
            // cascade index, so both lists must grow together.
            List<ConfigurationDeviceInformation> informations = new List<ConfigurationDeviceInformation>();

            // With no devices in the cascade, the repository is cleared to null and OK is returned
            // without reading any logs.
            if (lcLogReceived.getCascadeTotalNumber() == 0)
            {
                SG4ESystemConnected.getDongle().SafetySystemLogRepository = null;
                return CommandResult.OK;
            }

            // One configuration message per cascade device, expected in cascade index order
            // starting at 0.
            for (int indexCasc = 0; indexCasc < lcLogReceived.getCascadeTotalNumber(); indexCasc++)
            {
                try
                {
                    // Nested messages also use SEED_RECEIVE. Only their type ID and payload are
                    // used afterwards.
                    Utils.unpackMessage(messageRaw, new TypeID(LC_CONFIGURATION_READ_ANSWER_TYPE_ID_DONGLE_RESERVED),
                                                                out timestampReceived,
                                                                SEED_RECEIVE,
                                                                out payload,
                                                                out messageRaw);
                }
                catch (Exception ex)
                {
                    sendReceiveFailed(ex);
                    return CommandResult.ERROR;
                }

                // Nine descriptors, and the casts below read the data items in exactly this order.
                // Location is parsed with a plain MessageItem.
                messageItemsReceived = new MessageItem[] 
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
                    payload = new SafetyProtocol.Message(messageItemsReceived).parse(payload, out dataItemsReceived);
                }
                catch (Exception ex)
                {
                    sendReceiveFailed(ex);
                    return CommandResult.ERROR;
                }

                index = 0;
                serialNumberSystemDongle = (SerialNumber)dataItemsReceived[index++];
                serialNumberLCDevice = (SerialNumber)dataItemsReceived[index++];
                cascadePosition = (SG4ESafetyProtocol.SG4ECascadePosition)dataItemsReceived[index++];
                configurationReceived = (SG4E.SG4ELightCurtainModel.SG4EConfiguration)dataItemsReceived[index++];
                configurationID = (ConfigurationID)dataItemsReceived[index++];
                lcInformation = (ConfigurationDeviceInformation)dataItemsReceived[index++];
                guiInformationReceived = (ConfigurationGUIInformation)dataItemsReceived[index++];
                // GUI information is shared by the whole cascade. The first device sets it, and
                // every later device must carry an equal value. For example, if device 0 and
                // device 1 differ, the read fails with ERROR.
                if (guiInformation != null)
                {
                    if (!guiInformationReceived.Equals(guiInformation))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }
                    else
                    {
                        guiInformation = guiInformationReceived;
                    }
                }
                else
                {
                    guiInformation = guiInformationReceived;
                }
                // Location follows the same rule: the first device sets it and every later device
                // must match.
                locationLogReceived = (SafetySystemModel.Location)dataItemsReceived[index++];
                if (locationLog != null)
                {
                    if (!locationLogReceived.Equals(locationLog))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }
                    else
                    {
                        locationLog = locationLogReceived;
                    }
                }
                else
                {
                    locationLog = locationLogReceived;
                }
                // The programming ID follows the same rule. The single agreed value is checked
                // against the assembled report after the loop.
                programmingIDReceived = (SafetySystemProgrammingID)dataItemsReceived[index++];
                if (programmingID != null)
                {
                    if (!programmingIDReceived.Equals(programmingID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }
                    else
                    {
                        programmingID = programmingIDReceived;
                    }
                }
                else
                {
                    programmingID = programmingIDReceived;
                }

                //Check consistency
                if (!serialNumberSystemDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    // Every nested configuration must name the connected dongle.
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }
                if (!serialNumberLCDevice.Equals(lcInformation.getSerialNumber()))
                {
                    // The device serial from the ID sub-block must match the serial inside that
                    // device's own device information.
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }
                // The position must be the one for this loop index, so configuration messages must
                // arrive in cascade order. For example, the second message must carry the position
                // for index 1.
                if (!cascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(indexCasc)))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }
                // The separately sent configuration ID must equal the ID that the parsed
                // configuration reports for itself.
                if (!configurationID.Equals(configurationReceived.getConfigurationID()))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.ERROR;
                }

                // A device is added only after all its checks pass. This keeps configurations and
                // informations the same length and order.
                configurations.Add(configurationReceived);
                informations.Add(lcInformation);
            }

            // The report combines the cascade configuration, the per-device information in cascade
            // order, and the shared GUI information and location.
            SG4ECascadeReport cascadeReport =
                                new SG4ECascadeReport(new SG4ESafetySystemConfiguration(configurations), informations,
                                guiInformation, locationLog);

            //Check consistency
            if (!cascadeReport.SafetySystemProgrammingID.Equals(programmingID))
            {
                // The report derives its own programming ID from its contents. This value must
                // equal the one every device sent, or the whole read fails.
                sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                return CommandResult.ERROR;
            }

            // statesDevice[k][i] is the state of cascade device i in log entry k. With 2 log
            // entries and 3 devices, it becomes 2 lists of 3 states each.
            List<List<SafetySystemModel.SafetyDeviceState>> statesDevice;
            statesDevice = new List<List<SafetyDeviceState>>();
            // When the logs total is zero, the repository is built with the report and an empty
            // state list.
            for (int indexStates = 0; indexStates < lcLogReceived.getLogsTotalNumber(); indexStates++)
            {
                states = new List<SafetySystemModel.SafetyDeviceState>();
                for (int indexCasc = 0; indexCasc < lcLogReceived.getCascadeTotalNumber(); indexCasc++)
                {
                    try
                    {
                        // Each state message is the next framed message in messageRaw, following
                        // the configuration messages already consumed.
                        Utils.unpackMessage(messageRaw, new TypeID(LC_STATE_READ_ANSWER_TYPE_ID),
                                                                    out timestampReceived,
                                                                    SEED_RECEIVE,
                                                                    out payload,
                                                                    out messageRaw);
                    }
                    catch (Exception ex)
                    {
                        sendReceiveFailed(ex);
                        return CommandResult.ERROR;
                    }

                    // Four descriptors, with the state parsed by a plain MessageItem. The casts
                    // below follow this order.
                    messageItemsReceived = new MessageItem[] 
					{
						new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                        new MessageItem(new SG4ELCStateMessageSubBlock())
					};

                    try
                    {
                        payload = new SafetyProtocol.Message(messageItemsReceived).parse(payload, out dataItemsReceived);
                    }
                    catch (Exception ex)
                    {
                        sendReceiveFailed(ex);
                        return CommandResult.ERROR;
                    }

                    index = 0;
                    serialNumberSystemDongle = (SerialNumber)dataItemsReceived[index++];
                    serialNumberLCDevice = (SerialNumber)dataItemsReceived[index++];
                    cascadePosition = (SG4ESafetyProtocol.SG4ECascadePosition)dataItemsReceived[index++];
                    SG4E.SG4ELightCurtainModel.SG4EState lcState = (SG4E.SG4ELightCurtainModel.SG4EState)dataItemsReceived[index++];

                    //Check consistency
                    if (!serialNumberSystemDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }
                    // The state's device serial must match the device information collected at the
                    // same cascade index. This ties each state to the device configured earlier.
                    if (!serialNumberLCDevice.Equals(cascadeReport.ConfigurationsDeviceInformation.ElementAt(indexCasc).getSerialNumber()))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }
                    // States within one log entry must also arrive in cascade order.
                    if (!cascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(indexCasc)))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.ERROR;
                    }

                    //Adding device state
                    states.Add(lcState);
                }
                // An entry's list is added only when every device state for it has been read and
                // checked. An error return inside the loop discards the partial data.
                statesDevice.Add(states);
            }

            // The repository on the dongle model is replaced only here, after every configuration,
            // state and programming ID check has passed.
            SG4ESystemConnected.getDongle().SafetySystemLogRepository = new SafetySystemModel.SafetySystemLogRepository(cascadeReport, statesDevice);

            return CommandResult.OK;
        }
    }
}
