/*
 * Implements three groups of driver commands for a dongle and its cascade of light curtains:
 * writing a safety system configuration to each curtain, querying the system state, and reading or
 * erasing the dongle's log repository. Each command locks the driver instance, checks the
 * connection and a stored lastException, and the write, log-read and erase commands also check the
 * user type. Every exchange with the hardware follows one pattern. Values and matching MessageItem
 * descriptors are serialized with Message.toArray and wrapped by Utils.packMessage with a request
 * type ID, a timestamp and SEED_SEND. The frame is sent and the answer received on the
 * lcDongleCommandsClient stream, unwrapped by Utils.unpackMessage with the answer type ID and
 * SEED_RECEIVE, then parsed and compared field by field with what was sent. The local model
 * (SG4ESystemConnected) is updated only after an answer has been checked.
 */
using System;
using System.Linq;
using SafetyManagers;
using SafetySystemModel;
using SafetyProtocol;
using SafetyManagers.DeviceManager.Driver;
using SG4E.SG4ESafetyProtocol;
using SG4E.SG4ELightCurtainModel;

namespace SG4E.SG4EDriver
{
    /// <summary>
    /// SG4EDriver implements ISafetyDriver interface for SG4EMasterPanel 
    /// </summary>
    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
    {
        #region ISafetyDriverCommands
        /// <summary>
        /// Writes report's configurations to the connected light curtains in index order, one
        /// curtain at a time. Configurations and device information are taken by position, so
        /// report must hold at least as many of each as there are connected curtains, in the same
        /// order. Curtains are not rolled back: if curtain 2 fails, curtains 0 and 1 stay written
        /// on the device and updated locally. Failures call sendReceiveFailed and return
        /// GENERIC_COMMUNICATION_ERROR, except a rejected password, which returns INVALID_PASSWORD.
        /// </summary>
        CommandResult ISafetyDriverCommands.writeSafetySystemConfiguration(SafetySystemConfigurationReport report)
        {
            // All commands lock the same instance and share one command stream, so a request and
            // its answer cannot interleave with another command's exchange.
            lock (this)
            {
                if (!connected)
                {
                    // A missing connection is reported by an exception, not by a CommandResult.
                    throw new NotConnectedException();
                }

                // Only manufacturers and integrators may write a configuration. Any other user type
                // gets an exception rather than a CommandResult.
                if (!(user.getUserType().Equals(UserType.MANUFACTURER)) && !(user.getUserType().Equals(UserType.INTEGRATOR)))
                {
                    throw new UserNotAllowedException();
                }

                // Any stored exception stops the command before anything is sent, so nothing
                // further is attempted on that stream until lastException is cleared elsewhere.
                if (lastException != null)
                {
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                Timestamp txTimestamp;
                Timestamp rxTimestamp;
                object[] toSend;
                MessageItem[] messageItems;
                byte[] txFrame;
                byte[] rxFrame;
                object[] received;
                MessageItem[] receivedMessageItems;
                int index;

                SafetySystemProgrammingID programmingID;
                ConfigurationGUIInformation guiInformation;
                Location location;
                bool passwordProtectionEnabled;
                string frameDump;

                SafetyDeviceConfiguration configuration;
                ConfigurationID configurationID;
                ConfigurationID storedConfigurationID;
                SG4ELCConfigurationPassword newPassword;
                string oldPassword;

                SerialNumber rxSerialNumberDongle;
                SerialNumber rxSerialNumberLC;
                SG4ECascadePosition rxCascadePosition;
                SG4ELCConfigurationAcceptReject rxAcceptReject;
                SG4ELCConfigurationPassword rxNewPassword;
                SG4EConfiguration rxConfiguration;
                ConfigurationID rxConfigurationID;
                ConfigurationDeviceInformation rxDeviceInformation;
                ConfigurationGUIInformation rxGUIInformation;
                Location rxLocation;
                SafetySystemProgrammingID rxProgrammingID;

                // One timestamp serves the whole command: every answer, for each curtain and each
                // of its exchanges, must echo exactly this value. With three curtains and password
                // protection, all six answers are checked against it.
                txTimestamp = new Timestamp(DateTime.Now);
                rxTimestamp = null;

                toSend = null;
                messageItems = null;
                txFrame = null;
                rxFrame = null;
                received = null;
                receivedMessageItems = null;
                index = 0;

                // These stay null until the first curtain's configuration answer arrives; each
                // later answer is then compared against those first values.
                programmingID = null;
                guiInformation = null;
                location = null;

                // password protection is used only if every light curtain firmware supports it
                passwordProtectionEnabled = true;
                // A single curtain whose firmware is older than
                // configurationProtectionEnabledLCFWVersion turns password writing off for all
                // curtains. The loop breaks at the first such curtain.
                for (int lcIndex = 0; lcIndex < SG4ESystemConnected.getLightCurtains().Count; lcIndex++)
                {
                    if (SG4ESystemConnected.getLightCurtains()[lcIndex].FirmwareVersion.OlderThan(configurationProtectionEnabledLCFWVersion))
                    {
                        passwordProtectionEnabled = false;
                        break;
                    }
                }

                // For each curtain, in order: reject an inconsistent configuration, optionally run
                // the password exchange, run the configuration exchange, check the echoed answer,
                // then update the local model.
                for (int lcIndex = 0; lcIndex < SG4ESystemConnected.getLightCurtains().Count; lcIndex++)
                {
                    // ElementAt pairs the configuration with the curtain by position in report,
                    // not by serial number.
                    configuration = report.SafetySystemConfiguration.Configurations.ElementAt(lcIndex);

                    // EDM is not allowed with NPN outputs
                    if ((configuration as SG4EConfigurationACMCommon).getEDMEnable() == SG4EConfigurationACMCommon.EDMEnable.ENABLED
                        && (configuration as SG4EConfigurationACMCommon).getPnpNpnSelection() == SG4EConfigurationACMCommon.PNPNPNSelection.NPN)
                    {
                        // This check runs before anything is sent for this curtain, but curtains
                        // with lower indexes have already been written.
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    if (passwordProtectionEnabled)
                    {
                        // write light curtain configuration password
                        newPassword = new SG4ELCConfigurationPassword(SG4ESystemConnected.getLightCurtains()[lcIndex].NewPassword);
                        // An empty old password is sent unless the curtain has a non-empty
                        // OldPassword and its current configuration is not an
                        // SG4EConfigurationBCM. In that case its OldPassword is sent instead.
                        oldPassword = string.Empty;
                        if (SG4ESystemConnected.getLightCurtains()[lcIndex].OldPassword != null
                            && SG4ESystemConnected.getLightCurtains()[lcIndex].OldPassword != string.Empty
                            && !(SG4ESystemConnected.getLightCurtains()[lcIndex].getConfiguration() is SG4EConfigurationBCM))
                        {
                            oldPassword = SG4ESystemConnected.getLightCurtains()[lcIndex].OldPassword;
                        }

                        // The order of toSend must match messageItems entry by entry, because
                        // toArray serializes each value with the descriptor at the same position.
                        toSend = new object[]
                                {
                                    SG4ESystemConnected.getDongle().SerialNumber,
                                    SG4ESystemConnected.getLightCurtains()[lcIndex].SerialNumber,
                                    new SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(lcIndex)),
                                    new SG4ELCConfigurationPassword(oldPassword),
                                    newPassword
                                };

                        messageItems = new MessageItem[]
                                {
                                    new MessageItemComplemented (new SG4EDGLIDMessageSubBlock()),
                                    new MessageItemComplemented (new SG4ELCIDMessageSubBlock()),
                                    new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock()),
                                    new MessageItemComplemented (new SG4EOldPasswordMessageSubBlock()),
                                    new MessageItemComplemented (new SG4ENewPasswordMessageSubBlock())
                                };

                        // toArray builds the payload; packMessage then wraps it with the
                        // password-write request type ID, the shared timestamp and SEED_SEND, and
                        // replaces txFrame with the wrapped frame.
                        txFrame = new Message(messageItems).toArray(toSend);
                        Utils.packMessage(txFrame, new TypeID(LC_CONFIGURATION_PASSWORD_WRITE_REQUEST), txTimestamp, SEED_SEND, out txFrame);

                        try
                        {
                            // Only the frame length is logged here, while the configuration
                            // exchange below logs every byte.
                            LogManager.Instance.persistentAndVolatileLog("SENDING " + lcIndex.ToString() + ": LC configuration password write request, sending " + txFrame.Length.ToString() + " bytes");
                            sendOnStream(lcDongleCommandsClient.GetStream(), txFrame);
                        }
                        catch (Exception except)
                        {
                            sendReceiveFailed(except);
                            return CommandResult.GENERIC_COMMUNICATION_ERROR;
                        }

                        try
                        {
                            // receiveOnStream blocks on the same stream for the answer to the
                            // request just sent; any exception from it is treated like a send
                            // failure.
                            receiveOnStream(lcDongleCommandsClient.GetStream(), out rxFrame);
                            LogManager.Instance.persistentAndVolatileLog("RECEIVED " + lcIndex.ToString() + ": LC configuration password write answer, received " + rxFrame.Length.ToString() + " bytes");
                        }
                        catch (Exception except)
                        {
                            sendReceiveFailed(except);
                            return CommandResult.GENERIC_COMMUNICATION_ERROR;
                        }

                        try
                        {
                            // The answer must carry the password-write answer type ID and unpack
                            // with SEED_RECEIVE. The unwrapped payload is written into txFrame,
                            // which is reused as the input to parse below.
                            Utils.unpackMessage(rxFrame, new TypeID(LC_CONFIGURATION_PASSWORD_WRITE_ANSWER), out rxTimestamp, SEED_RECEIVE, out txFrame, out rxFrame);
                            if (!rxTimestamp.Equals(txTimestamp))
                            {
                                // The timestamp mismatch is thrown inside the try so that it
                                // reaches the same failure path as an unpack error.
                                throw new SafetyProtocolTimestampException();
                            }
                        }
                        catch (Exception except)
                        {
                            sendReceiveFailed(except);
                            return CommandResult.GENERIC_COMMUNICATION_ERROR;
                        }

                        // The answer layout mirrors the request, with an accept/reject item in
                        // place of the old password.
                        receivedMessageItems = new MessageItem[]
                        {
                            new MessageItemComplemented (new SG4EDGLIDMessageSubBlock()),
                            new MessageItemComplemented (new SG4ELCIDMessageSubBlock()),
                            new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock()),
                            new MessageItemComplemented (new SG4ELCConfigurationAcceptRejectMessageSubBlock()),
                            new MessageItemComplemented (new SG4ENewPasswordMessageSubBlock())
                        };

                        try
                        {
                            // parse fills received with one value per descriptor, in descriptor
                            // order.
                            txFrame = new Message(receivedMessageItems).parse(txFrame, out received);
                        }
                        catch (Exception except)
                        {
                            sendReceiveFailed(except);
                            return CommandResult.GENERIC_COMMUNICATION_ERROR;
                        }

                        // The reads must follow the order of receivedMessageItems exactly: dongle
                        // ID, curtain ID, cascade position, accept/reject, new password.
                        index = 0;
                        rxSerialNumberDongle = (SerialNumber)received[index++];
                        rxSerialNumberLC = (SerialNumber)received[index++];
                        rxCascadePosition = (SG4ECascadePosition)received[index++];
                        rxAcceptReject = (SG4ELCConfigurationAcceptReject)received[index++];
                        rxNewPassword = (SG4ELCConfigurationPassword)received[index++];

                        // invalidPassword is reset for each curtain that runs the password
                        // exchange and is set only on rejection. A rejection returns
                        // INVALID_PASSWORD without calling sendReceiveFailed and before this
                        // curtain's configuration is written.
                        invalidPassword = null;
                        if (rxAcceptReject.getAcceptReject() == AcceptReject.REJECT)
                        {
                            invalidPassword = new SafetyProtocolInvalidPassword(rxSerialNumberDongle, rxSerialNumberLC, SG4ESystemConnected.getLightCurtains()[lcIndex].OldPassword);
                            return CommandResult.INVALID_PASSWORD;
                        }

                        // The echoed new password is checked only through its CRC32, which must
                        // equal the CRC32 of the password that was sent.
                        if (newPassword.getPasswordCRC32() != rxNewPassword.getPasswordCRC32())
                        {
                            sendReceiveFailed(new SafetyProtocolPasswordMismatchException(rxSerialNumberDongle, rxSerialNumberLC, newPassword.getPasswordCRC32(), rxNewPassword.getPasswordCRC32(), true));
                            return CommandResult.GENERIC_COMMUNICATION_ERROR;
                        }
                    }

                    // write light curtain configuration
                    configurationID = configuration.getConfigurationID();

                    // The nine values of the configuration request are the device IDs, the cascade
                    // position, the configuration, its ID, this curtain's device information and
                    // three system-wide items: GUI information, location and programming ID. These
                    // three are sent unchanged to every curtain.
                    toSend = new object[]
                            {
                                SG4ESystemConnected.getDongle().SerialNumber,
                                SG4ESystemConnected.getLightCurtains()[lcIndex].SerialNumber,
                                new SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(lcIndex)),
                                configuration,
                                configurationID,
                                report.ConfigurationsDeviceInformation.ElementAt(lcIndex),
                                report.ProgrammingGUIInformation,
                                report.Location,
                                report.SafetySystemProgrammingID
                            };

                    // Location is described with a plain MessageItem while the other items use
                    // MessageItemComplemented. The answer layout below repeats this, and parsing
                    // depends on the two layouts matching.
                    messageItems = new MessageItem[]
                            {
                                new MessageItemComplemented (new SG4EDGLIDMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCIDMessageSubBlock()),
                                new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCConfigurationMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCConfigurationIDMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                                new MessageItem (new SG4ELocationMessageSubBlock()),
                                new MessageItemComplemented (new SG4ELCSafetySystemProgrammingIDMessageSubBlock())
                            };

                    txFrame = new Message(messageItems).toArray(toSend);
                    // Uses the configuration-write request type ID with the same timestamp as the
                    // password exchange for this curtain.
                    Utils.packMessage(txFrame, new TypeID(LC_CONFIGURATION_WRITE_REQUEST_TYPE_ID), txTimestamp, SEED_SEND, out txFrame);

                    try
                    {
                        // The request is logged as hex before sending, so it appears in the log
                        // even if the send fails.
                        LogManager.Instance.persistentAndVolatileLog("SENDING " + lcIndex.ToString() + ": LC configuration write request, sending following bytes:");
                        frameDump = string.Empty;
                        for (int byteIndex = 0; byteIndex < txFrame.Length; byteIndex++)
                        {
                            // Each byte becomes two uppercase hex digits and a space; bytes 0x0A
                            // and 0xFF give "0A FF ".
                            frameDump = frameDump + txFrame[byteIndex].ToString("X2") + " ";
                        }
                        LogManager.Instance.persistentAndVolatileLog("SENDING " + lcIndex.ToString() + ":     " + frameDump);
                        // The stream is flushed explicitly after this frame, unlike the other
                        // sends in this file.
                        sendOnStream(lcDongleCommandsClient.GetStream(), txFrame);
                        lcDongleCommandsClient.GetStream().Flush();
                    }
                    catch (Exception except)
                    {
                        sendReceiveFailed(except);
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    try
                    {
                        // The raw answer is logged before unpacking, so a malformed or wrongly
                        // typed answer is still recorded.
                        receiveOnStream(lcDongleCommandsClient.GetStream(), out rxFrame);
                        LogManager.Instance.persistentAndVolatileLog("RECEIVED " + lcIndex.ToString() + ": LC configuration write answer, received following bytes:");
                        frameDump = string.Empty;
                        for (int byteIndex = 0; byteIndex < rxFrame.Length; byteIndex++)
                        {
                            frameDump = frameDump + rxFrame[byteIndex].ToString("X2") + " ";
                        }
                        LogManager.Instance.persistentAndVolatileLog("RECEIVED " + lcIndex.ToString() + ":     " + frameDump);
                    }
                    catch (Exception except)
                    {
                        sendReceiveFailed(except);
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    try
                    {
                        // Same unwrapping rules as the password answer, but with the
                        // configuration-write answer type ID; the payload again goes into txFrame.
                        Utils.unpackMessage(rxFrame, new TypeID(LC_CONFIGURATION_WRITE_ANSWER_TYPE_ID), out rxTimestamp, SEED_RECEIVE, out txFrame, out rxFrame);
                        if (!rxTimestamp.Equals(txTimestamp))
                        {
                            throw new SafetyProtocolTimestampException();
                        }
                    }
                    catch (Exception except)
                    {
                        sendReceiveFailed(except);
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    // The device echoes all nine request items in the request's order, so the
                    // parse layout is the same as the request layout.
                    receivedMessageItems = new MessageItem[]
                    {
                        new MessageItemComplemented (new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCIDMessageSubBlock()),
                        new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCConfigurationMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCConfigurationIDMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                        new MessageItem (new SG4ELocationMessageSubBlock()),
                        new MessageItemComplemented (new SG4ELCSafetySystemProgrammingIDMessageSubBlock())
                    };

                    try
                    {
                        txFrame = new Message(receivedMessageItems).parse(txFrame, out received);
                    }
                    catch (Exception except)
                    {
                        sendReceiveFailed(except);
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    // The casts rely on the descriptor order; a reordered layout would fail here
                    // with an InvalidCastException.
                    index = 0;
                    rxSerialNumberDongle = (SerialNumber)received[index++];
                    rxSerialNumberLC = (SerialNumber)received[index++];
                    rxCascadePosition = (SG4ECascadePosition)received[index++];
                    rxConfiguration = (SG4EConfiguration)received[index++];
                    rxConfigurationID = (ConfigurationID)received[index++];
                    rxDeviceInformation = (ConfigurationDeviceInformation)received[index++];

                    // GUI information, location and programming ID must be the same for every light curtain
                    rxGUIInformation = (ConfigurationGUIInformation)received[index++];
                    // The first curtain's answer sets the reference GUI information; each later
                    // curtain must echo an equal value. For example, if curtain 0 returns A and
                    // curtain 1 returns B, the command fails at curtain 1.
                    if (guiInformation != null && !rxGUIInformation.Equals(guiInformation))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }
                    guiInformation = rxGUIInformation;

                    rxLocation = (Location)received[index++];
                    // Location follows the same first-answer-sets-the-reference rule as the GUI
                    // information.
                    if (location != null && !rxLocation.Equals(location))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }
                    location = rxLocation;

                    rxProgrammingID = (SafetySystemProgrammingID)received[index++];
                    // Programming ID follows the same rule; programmingID, guiInformation and
                    // location are non-null from here on.
                    if (programmingID != null && !rxProgrammingID.Equals(programmingID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }
                    programmingID = rxProgrammingID;

                    // Every echoed field must equal what was sent for this curtain.
                    // guiInformation, location and programmingID hold the values just received and
                    // are compared with report.
                    if (!rxSerialNumberDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber)
                        || !rxSerialNumberLC.Equals(SG4ESystemConnected.getLightCurtains()[lcIndex].SerialNumber)
                        || !rxCascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(lcIndex))
                        || !rxConfiguration.Equals(configuration)
                        || !rxConfigurationID.Equals(configuration.getConfigurationID())
                        || !rxDeviceInformation.Equals(report.ConfigurationsDeviceInformation.ElementAt(lcIndex))
                        || !guiInformation.Equals(report.ProgrammingGUIInformation)
                        || !location.Equals(report.Location)
                        || !programmingID.Equals(report.SafetySystemProgrammingID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    // local
                    SG4ESystemConnected.getLightCurtains()[lcIndex].setConfiguration(rxConfiguration);
                    // The received configuration is stored locally first, and its ID is then read
                    // back from the stored copy. The echoed ID must equal both the ID computed
                    // before sending and this stored ID. A mismatch here leaves the local curtain
                    // holding rxConfiguration.
                    storedConfigurationID = SG4ESystemConnected.getLightCurtains()[lcIndex].getConfiguration().getConfigurationID();

                    if (!rxConfigurationID.Equals(configurationID) || !rxConfigurationID.Equals(storedConfigurationID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.GENERIC_COMMUNICATION_ERROR;
                    }

                    // Device information is stored only after the three-way ID check has passed.
                    SG4ESystemConnected.getLightCurtains()[lcIndex].ConfigurationProgrammingDeviceInformation = rxDeviceInformation;
                }

                // The system-wide values are taken from the answers, which the loop has shown to
                // be equal for every curtain.
                SG4ESystemConnected.ProgrammingGUIInformation = guiInformation;
                SG4ESystemConnected.Location = location;

                // The programming ID is compared with the one in
                // SG4ESystemConnected.ConfigurationReport, not with report. By this point every
                // curtain and the GUI information and location have already been updated locally.
                if (!programmingID.Equals(SG4ESystemConnected.ConfigurationReport.SafetySystemProgrammingID))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                // NO_ERROR is returned only when every curtain has passed all checks.
                return CommandResult.NO_ERROR;
            }
        }

        /// <summary>
        /// No exchange with the device takes place: the result reflects only the connection state
        /// and whether an exception is stored. No user type check is made.
        /// </summary>
        CommandResult ISafetyDriverCommands.readSafetySystemState()
        {
            lock (this)
            {
                if (!connected)
                {
                    throw new NotConnectedException();
                }

                if (lastException != null)
                {
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                return CommandResult.NO_ERROR;
            }
        }
        #endregion

        #region ISafetyDriverCommands - read/erase log

        /// <summary>
        /// Applies the same connection, user type and stored exception guards as the configuration
        /// write, then delegates to localReadSafetySystemLogRepository while still holding the
        /// lock.
        /// </summary>
        CommandResult ISafetyDriverCommands.readSafetySystemLogRepository()
        {
            lock (this)
            {
                if (!connected)
                {
                    throw new NotConnectedException();
                }

                if (!(user.getUserType().Equals(UserType.MANUFACTURER)) && !(user.getUserType().Equals(UserType.INTEGRATOR)))
                {
                    throw new UserNotAllowedException();
                }

                if (lastException != null)
                {
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                return localReadSafetySystemLogRepository();
            }
        }

        /// <summary>
        /// Erases the log with a single exchange addressed to the dongle alone; its only payload
        /// item is the dongle serial number. The local log repository is cleared only after the
        /// answer echoes the same serial number.
        /// </summary>
        CommandResult ISafetyDriverCommands.eraseSafetySystemLogRepository()
        {
            lock (this)
            {
                if (!connected)
                {
                    throw new NotConnectedException();
                }

                if (!(user.getUserType().Equals(UserType.MANUFACTURER)) && !(user.getUserType().Equals(UserType.INTEGRATOR)))
                {
                    throw new UserNotAllowedException();
                }

                if (lastException != null)
                {
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                Timestamp txTimestamp;
                Timestamp rxTimestamp;
                object[] toSend;
                MessageItem[] messageItems;
                byte[] txFrame;
                byte[] rxFrame;
                object[] received;
                MessageItem[] receivedMessageItems;
                int index;

                SerialNumber rxSerialNumberDongle;

                // The erase answer must echo this timestamp, as in the configuration write.
                txTimestamp = new Timestamp(DateTime.Now);
                rxTimestamp = null;

                toSend = null;
                messageItems = null;
                txFrame = null;
                rxFrame = null;
                received = null;
                receivedMessageItems = null;
                index = 0;

                // erase system log
                toSend = new object[]
                        {
                            SG4ESystemConnected.getDongle().SerialNumber
                        };

                // One descriptor matches the single value in toSend.
                messageItems = new MessageItem[]
                        {
                            new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        };

                txFrame = new Message(messageItems).toArray(toSend);
                // Wrapped with the log-erase request type ID and SEED_SEND, like the configuration
                // frames.
                Utils.packMessage(txFrame, new TypeID(DGL_LOG_ERASE_REQUEST), txTimestamp, SEED_SEND, out txFrame);

                try
                {
                    // Unlike the configuration exchanges, nothing is logged for this send or
                    // receive.
                    sendOnStream(lcDongleCommandsClient.GetStream(), txFrame);
                }
                catch (Exception except)
                {
                    sendReceiveFailed(except);
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                try
                {
                    // Any receive exception goes through sendReceiveFailed.
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out rxFrame);
                }
                catch (Exception except)
                {
                    sendReceiveFailed(except);
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                try
                {
                    // Requires the log-erase answer type ID; the payload is written into txFrame
                    // for parsing.
                    Utils.unpackMessage(rxFrame, new TypeID(DGL_LOG_ERASE_ANSWER), out rxTimestamp, SEED_RECEIVE, out txFrame, out rxFrame);
                    if (!rxTimestamp.Equals(txTimestamp))
                    {
                        throw new SafetyProtocolTimestampException();
                    }
                }
                catch (Exception except)
                {
                    sendReceiveFailed(except);
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                // The answer carries only the dongle serial number.
                receivedMessageItems = new MessageItem[]
                {
                    new MessageItemComplemented (new SG4EDGLIDMessageSubBlock())
                };

                try
                {
                    // parse fills received with the single dongle serial number.
                    txFrame = new Message(receivedMessageItems).parse(txFrame, out received);
                }
                catch (Exception except)
                {
                    sendReceiveFailed(except);
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                index = 0;
                rxSerialNumberDongle = (SerialNumber)received[index++];

                // An answer from a different dongle is treated as an inconsistency, and the local
                // log is kept.
                if (!rxSerialNumberDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.GENERIC_COMMUNICATION_ERROR;
                }

                // local
                SG4ESystemConnected.getDongle().SafetySystemLogRepository = null;

                // Reached only after the echoed serial number matched and the local log repository
                // was set to null.
                return CommandResult.NO_ERROR;
            }
        }

        #endregion
    }
}
