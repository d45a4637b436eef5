/*
 * Erases the configuration of every light curtain in the connected cascade, and runs a teach-in on
 * one chosen curtain. Both talk to the dongle over the stream of lcDongleCommandsClient, and each
 * exchange takes the same path. The code builds an item array and a MessageItem template of the
 * same layout, serializes it with Message.toArray and frames it with Utils.packMessage using
 * SEED_SEND and a request timestamp. It then sends the bytes, receives the answer, unframes it
 * with Utils.unpackMessage using SEED_RECEIVE, checks the echoed timestamp and parses the payload
 * with a template of the answer's layout. Transport, framing and consistency errors go to
 * sendReceiveFailed and come back as CommandResult.FAILED, while a missing connection or a user
 * who is neither MANUFACTURER nor INTEGRATOR raises an exception. The erase writes the accepted
 * values back into SG4ESystemConnected as it goes, curtain by curtain, then the system-wide GUI
 * information and location.
 */
namespace SG4E.SG4EDriver {
    using SafetyManagers.DeviceManager.Driver;
    using SafetyProtocol;
    using SafetySystemModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using System.Windows;

    /// <summary>
    /// Driver implementation.
    /// </summary>

    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents {

        ///////////////////////////////////////////////////////////////////////
        // ISafetyDriverCommands interface
        //

        #region ISafetyDriverCommands Members
        CommandResult ISafetyDriverCommands.eraseSafetySystemConfiguration() {
            // The whole erase runs under the driver's own lock. Every request and answer pair on
            // the shared command stream is therefore kept apart from any other command that takes
            // the same lock.
            lock (this) {
                // A missing connection is reported by exception, not by a CommandResult, so
                // callers must be ready for both.
                if (connected == false) {
                    throw new NotConnectedException();
                }

                // Only MANUFACTURER and INTEGRATOR users may erase or teach in. Any other user gets an
                // exception rather than a result code.
                if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR)) {
                    throw new UserNotAllowedException();
                }

                // One timestamp is taken here and reused for every request in the cascade loop,
                // for both the password writes and the configuration writes. Each answer must echo
                // exactly this value, or that exchange fails.
                Timestamp requestTimestamp = new Timestamp(DateTime.Now);
                Timestamp answerTimestamp;
                Object[] requestItems = null;
                MessageItem[] requestTemplate = null;
                Byte[] requestBytes = null;
                Byte[] reply = null;
                Byte[] remainingReply = null;
                Object[] answerItems;
                MessageItem[] answerTemplate;
                // index drives the main loop below. It selects the curtain, its cascade position
                // and the matching element of the report's configuration and device-information
                // lists.
                int index = 0;
                int indexAnswerItem = 0;
                // These two lists are filled in the same curtain order that the main loop walks.
                // Element i of each list therefore belongs to curtain i, and ElementAt(index)
                // later picks the right entry.
                List<SG4ELightCurtainModel.SG4EConfiguration> SG4ELightCurtainModelConfigurations = new List<SG4ELightCurtainModel.SG4EConfiguration>();
                List<SafetySystemModel.ConfigurationDeviceInformation> ConfigurationsDeviceInformation = new List<ConfigurationDeviceInformation>();

                // Each curtain gets a new SG4EConfigurationBCM built from its model ID, paired
                // with its own serial number and firmware version. For example, three curtains
                // give three configurations and three serial/firmware pairs.
                for (int i = 0; i < SG4ESystemConnected.getLightCurtains().Count; ++i) {
                    SG4ELightCurtainModel.SG4EConfigurationBCM SG4ELightCurtainModelConfiguration = new SG4ELightCurtainModel.SG4EConfigurationBCM(SG4ESystemConnected.getLightCurtains()[i].getSG4EModelID());
                    ConfigurationDeviceInformation ConfigurationDeviceInformation = new ConfigurationDeviceInformation(SG4ESystemConnected.getLightCurtains()[i].SerialNumber,
                                SG4ESystemConnected.getLightCurtains()[i].FirmwareVersion);
                    SG4ELightCurtainModelConfigurations.Add(SG4ELightCurtainModelConfiguration);
                    ConfigurationsDeviceInformation.Add(ConfigurationDeviceInformation);
                }

                // The report's GUI information uses an INTEGRATOR user and default date and
                // version, whatever the logged-in user is. Replies are compared against these
                // values.
                SG4ECascadeReport SG4ECascadeReport = new SG4ECascadeReport(new SG4ESafetySystemConfiguration(SG4ELightCurtainModelConfigurations),
                                                                            ConfigurationsDeviceInformation,
                                                                            new ConfigurationGUIInformation(new User(UserType.INTEGRATOR),
                                                                                                            new DateTime(),
                                                                                                            new SoftwareVersion()),
                                                                            new Location());
                // The declared values start as null, meaning no answer has been seen yet. The
                // first configuration answer fills them, and every later answer must match them
                // exactly.
                SafetySystemProgrammingID declaredProgrammingID = null;
                ConfigurationGUIInformation declaredGUIInformation = null;
                Location declaredLocation = null;
                // Starts as true. It stays true for an empty cascade too, but then the main loop
                // has no curtain to visit.
                Boolean passwordProtectionEnabled = true;

                // The break stops at the first curtain whose firmware is older than
                // configurationProtectionEnabledLCFWVersion. The remaining curtains need not be
                // checked once the step is off for all of them.
                for (int i = 0; i < SG4ESystemConnected.getLightCurtains().Count; i++) {
                    // passwordProtectionEnabled stays true only when no curtain in the cascade is older than
                    // configurationProtectionEnabledLCFWVersion. A single curtain that is older
                    // turns the password step off for every curtain, not just that one.
                    if (SG4ESystemConnected.getLightCurtains()[i].FirmwareVersion.OlderThan(configurationProtectionEnabledLCFWVersion)) {
                        passwordProtectionEnabled = false;
                        break;
                    }
                }
                // For each curtain the loop may write a password, then writes the configuration,
                // checks every echoed item, and only then updates the model. A failure at curtain
                // k returns at once, so curtains 0 to k-1 stay written and updated.
                for (index = 0; index < SG4ESystemConnected.getLightCurtains().Count; index++) {
                    if (passwordProtectionEnabled == true) {
                        // The password to set is always built from String.Empty. Its CRC32 is
                        // later compared with the one that the curtain echoes back.
                        SG4ESafetyProtocol.SG4ELCConfigurationPassword SG4EPlainPasswordToSet = new SG4ESafetyProtocol.SG4ELCConfigurationPassword(String.Empty);
                        String SG4EPlainPasswordToRequest = String.Empty;

                        // The curtain's OldPassword is sent only when it is non-null, non-empty
                        // and the curtain does not already hold a BCM configuration. In every
                        // other case the old-password field is sent built from String.Empty.
                        if ((SG4ESystemConnected.getLightCurtains()[index].OldPassword != null) &&
                            (SG4ESystemConnected.getLightCurtains()[index].OldPassword != String.Empty) &&
                            !(SG4ESystemConnected.getLightCurtains()[index].getConfiguration() is SG4ELightCurtainModel.SG4EConfigurationBCM)) {
                            SG4EPlainPasswordToRequest = SG4ESystemConnected.getLightCurtains()[index].OldPassword;
                        }

                        // The item order must match requestTemplate position by position.
                        // Message.toArray pairs item i with sub-block i.
                        requestItems = new Object[] { SG4ESystemConnected.getDongle().SerialNumber, SG4ESystemConnected.getLightCurtains()[index].SerialNumber,
                                               new SG4ESafetyProtocol.SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(index)),
                                               new SG4ESafetyProtocol.SG4ELCConfigurationPassword(SG4EPlainPasswordToRequest),
                                               SG4EPlainPasswordToSet};

                        requestTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                                        new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                                        new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock()),
                                                        new MessageItemComplemented(new SG4ESafetyProtocol.SG4EOldPasswordMessageSubBlock()),
                                                        new MessageItemComplemented(new SG4ESafetyProtocol.SG4ENewPasswordMessageSubBlock())};
                        // Serializes the five items into the unframed payload. packMessage then
                        // wraps it with the type ID, the timestamp and the send seed.
                        requestBytes = new Message(requestTemplate).toArray(requestItems);
                        // Pack the message
                        Utils.packMessage(requestBytes, new TypeID(LC_CONFIGURATION_PASSWORD_WRITE_REQUEST), requestTimestamp, SEED_SEND, out requestBytes);
                        //Send command
                        try {
                            // The following will throw exceptions
                            SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING " + index.ToString() + ": LC configuration password write request, sending following bytes:");
                            // Builds a hex dump of the framed request for the log, two digits per
                            // byte, each followed by a space. For example, bytes 0x0A and 0xFF are
                            // logged as "0A FF ".
                            String sendedBytes = String.Empty;
                            for (int indexOfByte = 0; indexOfByte < requestBytes.Length; indexOfByte++) {
                                sendedBytes = sendedBytes + requestBytes[indexOfByte].ToString("X2") + " ";
                            }
                            SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING " + index.ToString() + ":     " + sendedBytes);

                            // Any exception thrown while sending is caught below and turned into
                            // FAILED. Curtains handled in earlier iterations are not rolled back.
                            sendOnStream(lcDongleCommandsClient.GetStream(), requestBytes);
                        }
                        catch (Exception e) {
                            // sendReceiveFailed receives the exception before the method returns
                            // FAILED.
                            sendReceiveFailed(e);
                            return CommandResult.FAILED;
                        }
                        // Receive answer
                        try {
                            // The following will throw exceptions
                            receiveOnStream(lcDongleCommandsClient.GetStream(), out reply);
                            // The received bytes are logged in the same hex format before any
                            // checking. A reply that later fails to unpack or parse still appears
                            // in the log.
                            SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED " + index.ToString() + ": LC configuration password write answer, received following bytes:");
                            String receivedBytes = String.Empty;
                            for (int indexOfByte = 0; indexOfByte < reply.Length; indexOfByte++) {
                                receivedBytes = receivedBytes + reply[indexOfByte].ToString("X2") + " ";
                            }
                            SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED " + index.ToString() + ":     " + receivedBytes);
                        }
                        catch (Exception e) {
                            sendReceiveFailed(e);
                            return CommandResult.FAILED;
                        }


                        // unpackMessage takes the expected answer type ID and the receive seed. It
                        // hands back the answer's timestamp and, in remainingReply, the payload
                        // that is parsed next.
                        try {
                            // The following will throw exceptions
                            Utils.unpackMessage(reply, new TypeID(LC_CONFIGURATION_PASSWORD_WRITE_ANSWER), out answerTimestamp,
                                                SEED_RECEIVE, out remainingReply, out reply);
                            //Check timestamp
                            if (!answerTimestamp.Equals(requestTimestamp)) {
                                // Thrown inside the try, so a stale or foreign timestamp is
                                // handled like any other framing failure.
                                throw new SafetyProtocolTimestampException();
                            }
                        }
                        catch (Exception e) {
                            sendReceiveFailed(e);
                            return CommandResult.FAILED;
                        }

                        // The answer mirrors the request except for the fourth item, which carries
                        // an accept/reject verdict in place of the old password. The fifth item
                        // echoes the new password.
                        answerTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                                       new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                                       new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock()),
                                                       new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationAcceptRejectMessageSubBlock()),
                                                       new MessageItemComplemented(new SG4ESafetyProtocol.SG4ENewPasswordMessageSubBlock())};
                        //Parse the message
                        try {
                            remainingReply = new Message(answerTemplate).parse(remainingReply, out answerItems);
                        }
                        catch (Exception e) {
                            sendReceiveFailed(e);
                            return CommandResult.FAILED;
                        }
                        // The cursor restarts at zero for each answer. The items are read in the
                        // answer template's order.
                        indexAnswerItem = 0;
                        SerialNumber receivedSDongle = (SerialNumber)answerItems[indexAnswerItem++];
                        SerialNumber receivedSLightCurtain = (SerialNumber)answerItems[indexAnswerItem++];
                        SG4ESafetyProtocol.SG4ECascadePosition receivedPasswordCascadePosition = (SG4ESafetyProtocol.SG4ECascadePosition)answerItems[indexAnswerItem++];
                        SG4ESafetyProtocol.SG4ELCConfigurationAcceptReject answerForPassword = (SG4ESafetyProtocol.SG4ELCConfigurationAcceptReject)answerItems[indexAnswerItem++];
                        SG4ESafetyProtocol.SG4ELCConfigurationPassword SG4EPassword = (SG4ESafetyProtocol.SG4ELCConfigurationPassword)answerItems[indexAnswerItem++];
                        // Cleared before each verdict is read, so it only ever describes a
                        // rejection from the current erase.
                        invalidPassword = null;
                        // A REJECT ends the whole erase with INVALID_PASSWORD and does not call
                        // sendReceiveFailed. invalidPassword keeps the dongle and curtain serials
                        // from the answer together with the curtain's OldPassword.
                        if (answerForPassword.getAcceptReject() == SG4ESafetyProtocol.AcceptReject.REJECT) {
                            //password not accepted
                            invalidPassword = new SafetyProtocolInvalidPassword(receivedSDongle, receivedSLightCurtain, SG4ESystemConnected.getLightCurtains()[index].OldPassword);

                            return CommandResult.INVALID_PASSWORD;
                        }
                        else {
                            // An accepted answer must echo the same new password, which is
                            // compared by CRC32. A mismatch goes through sendReceiveFailed with
                            // both CRC values and returns FAILED.
                            if (SG4EPlainPasswordToSet.getPasswordCRC32() != SG4EPassword.getPasswordCRC32()) {
                                sendReceiveFailed(new SafetyProtocolPasswordMismatchException(receivedSDongle, receivedSLightCurtain, SG4EPlainPasswordToSet.getPasswordCRC32(), SG4EPassword.getPasswordCRC32(), true));
                                return CommandResult.FAILED;
                            }
                        }
                    }
                    // Every curtain, with or without the password step, gets a configuration
                    // write. The configuration, its ID and the device information are taken per
                    // index from the report. The GUI information, location and programming ID are
                    // the same report values for every curtain.
                    requestItems = new Object[] { SG4ESystemConnected.getDongle().SerialNumber, SG4ESystemConnected.getLightCurtains()[index].SerialNumber,
                                                  new SG4ESafetyProtocol.SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(index)),
                                                  SG4ECascadeReport.SafetySystemConfiguration.Configurations.ElementAt(index),
                                                  SG4ECascadeReport.SafetySystemConfiguration.Configurations.ElementAt(index).getConfigurationID(),
                                                  SG4ECascadeReport.ConfigurationsDeviceInformation.ElementAt(index),
                                                  SG4ECascadeReport.ProgrammingGUIInformation,
                                                  SG4ECascadeReport.Location,
                                                  SG4ECascadeReport.SafetySystemProgrammingID
                                                };
                    // The location is the only plain MessageItem, and all other items are
                    // complemented. The answer template below repeats this exact layout, so any
                    // change here must be made there too.
                    requestTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationIDMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationGUIInformationMessageSubBlock()),
                                                  new MessageItem            (new SG4ESafetyProtocol.SG4ELocationMessageSubBlock()),
                                                  new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCSafetySystemProgrammingIDMessageSubBlock())};
                    // Serializes the nine items into the payload that is framed next with the
                    // configuration write request type ID.
                    requestBytes = new Message(requestTemplate).toArray(requestItems);
                    // Pack the message
                    Utils.packMessage(requestBytes, new TypeID(LC_CONFIGURATION_WRITE_REQUEST_TYPE_ID), requestTimestamp, SEED_SEND, out requestBytes);
                    //Send command
                    try {
                        // The following will throw exceptions
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING " + index.ToString() + ": LC erase configuration request, sending following bytes:");
                        // Builds the same hex dump as in the password step, here for the
                        // configuration write request.
                        String sendedBytes = String.Empty;
                        for (int indexOfByte = 0; indexOfByte < requestBytes.Length; indexOfByte++) {
                            sendedBytes = sendedBytes + requestBytes[indexOfByte].ToString("X2") + " ";
                        }
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING:     " + sendedBytes);

                        // The configuration write uses the same stream and the same error path as
                        // the password write.
                        sendOnStream(lcDongleCommandsClient.GetStream(), requestBytes);
                    }
                    catch (Exception e) {
                        sendReceiveFailed(e);
                        return CommandResult.FAILED;
                    }
                    // Receive answer
                    try {
                        // The following will throw exceptions
                        receiveOnStream(lcDongleCommandsClient.GetStream(), out reply);
                        // The received answer is logged in full before it is unframed.
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED: LC erase configuration answer, received following bytes:");
                        String receivedBytes = String.Empty;
                        for (int indexOfByte = 0; indexOfByte < reply.Length; indexOfByte++) {
                            receivedBytes = receivedBytes + reply[indexOfByte].ToString("X2") + " ";
                        }
                        SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED:     " + receivedBytes);
                    }
                    catch (Exception e) {
                        sendReceiveFailed(e);
                        return CommandResult.FAILED;
                    }


                    // The unframing expects the configuration write answer type ID. A reply of any
                    // other type fails here and the erase stops.
                    try {
                        // The following will throw exceptions
                        Utils.unpackMessage(reply, new TypeID(LC_CONFIGURATION_WRITE_ANSWER_TYPE_ID), out answerTimestamp,
                                            SEED_RECEIVE, out remainingReply, out reply);
                        //Check timestamp
                        if (!answerTimestamp.Equals(requestTimestamp)) {
                            // The check against the shared request timestamp is the same one made
                            // on every answer in this loop.
                            throw new SafetyProtocolTimestampException();
                        }
                    }
                    catch (Exception e) {
                        sendReceiveFailed(e);
                        return CommandResult.FAILED;
                    }

                    // The answer repeats the request layout item for item, so each echoed value
                    // can be compared with what was sent.
                    answerTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationIDMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCConfigurationGUIInformationMessageSubBlock()),
                                                   new MessageItem            (new SG4ESafetyProtocol.SG4ELocationMessageSubBlock()),
                                                   new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCSafetySystemProgrammingIDMessageSubBlock())};
                    //Parse the message
                    try {
                        // Parse errors, such as a payload too short for the template, are reported
                        // through sendReceiveFailed.
                        remainingReply = new Message(answerTemplate).parse(remainingReply, out answerItems);
                    }
                    catch (Exception e) {
                        sendReceiveFailed(e);
                        return CommandResult.FAILED;
                    }

                    // The items are read in template order: dongle, curtain, position,
                    // configuration, ID, device information, GUI information, location and
                    // programming ID.
                    indexAnswerItem = 0;
                    SerialNumber receivedDongle = (SerialNumber)answerItems[indexAnswerItem++];
                    SerialNumber receivedLightCurtain = (SerialNumber)answerItems[indexAnswerItem++];
                    SG4ESafetyProtocol.SG4ECascadePosition receivedCascadePosition = (SG4ESafetyProtocol.SG4ECascadePosition)answerItems[indexAnswerItem++];
                    SG4ELightCurtainModel.SG4EConfiguration receivedLightCurtainConfiguration = (SG4ELightCurtainModel.SG4EConfiguration)answerItems[indexAnswerItem++];
                    SafetySystemModel.ConfigurationID receivedConfigurationID = (ConfigurationID)answerItems[indexAnswerItem++];
                    ConfigurationDeviceInformation receivedConfigurationDeviceInformation = (ConfigurationDeviceInformation)answerItems[indexAnswerItem++];
                    // Compare received and sended CGUII
                    ConfigurationGUIInformation receivedConfigurationGUIInformation;
                    receivedConfigurationGUIInformation = (ConfigurationGUIInformation)answerItems[indexAnswerItem++];
                    // The first answer records the GUI information. Each later answer must equal
                    // it, so all curtains in the cascade report the same value.
                    if (declaredGUIInformation != null) {
                        if (!receivedConfigurationGUIInformation.Equals(declaredGUIInformation)) {
                            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                            return CommandResult.FAILED;
                        }
                        declaredGUIInformation = receivedConfigurationGUIInformation;
                    }
                    else
                        declaredGUIInformation = receivedConfigurationGUIInformation;

                    // Location follows the same rule: it is set by the first answer and must be
                    // equal in every later one.
                    Location receivedLocation = (Location)answerItems[indexAnswerItem++];
                    // Compare received and sended Location
                    if (declaredLocation != null) {
                        if (!receivedLocation.Equals(declaredLocation)) {
                            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                            return CommandResult.FAILED;
                        }
                        declaredLocation = receivedLocation;
                    }
                    else
                        declaredLocation = receivedLocation;

                    // The programming ID follows the same rule: it is set by the first answer and
                    // must be equal in every later one.
                    SafetySystemProgrammingID receivedSafetySystemProgrammingID = (SafetySystemProgrammingID)answerItems[indexAnswerItem++];
                    // Compare received and sended SSPID
                    if (declaredProgrammingID != null) {
                        if (!receivedSafetySystemProgrammingID.Equals(declaredProgrammingID)) {
                            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                            return CommandResult.FAILED;
                        }
                        declaredProgrammingID = receivedSafetySystemProgrammingID;
                    }
                    else
                        declaredProgrammingID = receivedSafetySystemProgrammingID;

                    // The answer must name the connected dongle.
                    if (!receivedDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber)) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }
                    // The answer must name the curtain at this index, so an answer from another
                    // curtain is rejected.
                    if (!receivedLightCurtain.Equals(SG4ESystemConnected.getLightCurtains()[index].SerialNumber)) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }


                    // The echoed cascade position must equal the one derived from index, the same
                    // value that was sent in the request.
                    if (!receivedCascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(index))) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // The configuration and its ID must come back exactly as they were sent for
                    // this curtain.
                    if (!receivedLightCurtainConfiguration.Equals(SG4ECascadeReport.SafetySystemConfiguration.Configurations.ElementAt(index))) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }
                    if (!receivedConfigurationID.Equals(SG4ECascadeReport.SafetySystemConfiguration.Configurations.ElementAt(index).getConfigurationID())) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // The device information, made of the serial number and firmware version, must
                    // match the pair built for this index.
                    if (!receivedConfigurationDeviceInformation.Equals(SG4ECascadeReport.ConfigurationsDeviceInformation.ElementAt(index))) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // Besides matching each other, the echoed values must equal the report's. For
                    // GUI information that is the INTEGRATOR user with default date and version.
                    if (!declaredGUIInformation.Equals(SG4ECascadeReport.ProgrammingGUIInformation)) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // The echoed location must equal the report's location.
                    if (!declaredLocation.Equals(SG4ECascadeReport.Location)) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // The echoed programming ID must equal the report's programming ID.
                    if (!declaredProgrammingID.Equals(SG4ECascadeReport.SafetySystemProgrammingID)) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // The model is changed only after every check for this curtain has passed.
                    SG4ESystemConnected.getLightCurtains()[index].setConfiguration(receivedLightCurtainConfiguration);

                    // The stored configuration's ID is checked once more, after setConfiguration,
                    // against the ID that the curtain echoed.
                    if (!receivedConfigurationID.Equals(SG4ESystemConnected.getLightCurtains()[index].getConfiguration().getConfigurationID())) {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAILED;
                    }

                    // Records on the model the device information that the curtain echoed for this
                    // configuration.
                    SG4ESystemConnected.getLightCurtains()[index].ConfigurationProgrammingDeviceInformation = receivedConfigurationDeviceInformation;
                }
                // The system-wide values are written once, after every curtain has passed, using
                // the values declared by the answers.
                SG4ESystemConnected.ProgrammingGUIInformation = declaredGUIInformation;
                SG4ESystemConnected.Location = declaredLocation;
                // A last check compares the echoed programming ID with the one in the connected
                // system's ConfigurationReport. The curtains, GUI information and location are
                // already updated when this check can still return FAILED.
                if (!declaredProgrammingID.Equals(SG4ESystemConnected.ConfigurationReport.SafetySystemProgrammingID)) {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.FAILED;
                }
                // EXECUTED is returned only when every curtain passed its checks and the final
                // programming ID check succeeded.
                return CommandResult.EXECUTED;
            }
        }

        /// <summary>
        /// Asks the dongle to run a teach-in on the curtain at deviceIndex. The TeachInResult from
        /// the answer is passed back through result and the model is left unchanged.
        /// </summary>
        CommandResult ISafetyDriverCommands.executeSafetySystemTeachIn(out TeachInResult result, int deviceIndex) {
            lock (this) {
                // result is cleared first, so every FAILED return and every thrown exception
                // leaves it null.
                result = null;
                if (connected == false) {
                    throw new NotConnectedException();
                }

                if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR)) {
                    throw new UserNotAllowedException();
                }

                // Unlike the erase, the teach-in refuses to start while lastException is set. It
                // returns FAILED without sending anything.
                if (lastException != null) {
                    return CommandResult.FAILED;
                }

                // The answer must echo this timestamp exactly.
                Timestamp requestTimestamp = new Timestamp(DateTime.Now);
                Timestamp answerTimestamp;
                Object[] requestItems = null;
                MessageItem[] requestTemplate = null;
                Byte[] requestBytes = null;
                Byte[] reply = null;
                Byte[] remainingReply = null;
                Object[] answerItems;
                MessageItem[] answerTemplate;
                int index = 0;
                result = null;
                // Only the upper bound is checked here. With three curtains, index 2 is the last
                // valid one and index 3 throws TeachInInvalidDeviceIndexException.
                if (deviceIndex > SG4ESystemConnected.getLightCurtains().Count - 1) {
                    throw new TeachInInvalidDeviceIndexException();
                }

                // The request carries only the dongle serial, the curtain serial and the cascade
                // position, in the order of the template below.
                requestItems = new Object[] { SG4ESystemConnected.getDongle().SerialNumber, SG4ESystemConnected.getLightCurtains()[deviceIndex].SerialNumber,
                               new SG4ESafetyProtocol.SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(deviceIndex))};
                requestTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                                new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                                new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock())};
                requestBytes = new Message(requestTemplate).toArray(requestItems);

                // Pack the message
                Utils.packMessage(requestBytes, new TypeID(LC_TEACH_IN_REQUEST_TYPE_ID), requestTimestamp, SEED_SEND, out requestBytes);

                // Unlike the erase, the teach-in does not log the bytes it sends or receives.
                try {
                    // The following will throw exceptions
                    sendOnStream(lcDongleCommandsClient.GetStream(), requestBytes);
                }
                catch (Exception e) {
                    sendReceiveFailed(e);
                    return CommandResult.FAILED;
                }

                // Receive answer
                try {
                    // The following will throw exceptions
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out reply);
                }
                catch (Exception e) {
                    sendReceiveFailed(e);
                    return CommandResult.FAILED;
                }

                // The answer must have the teach-in result type ID, carry the receive seed framing
                // and echo the request timestamp.
                try {
                    // The following will throw exceptions
                    Utils.unpackMessage(reply, new TypeID(LC_TEACH_IN_RESULT_TYPE_ID), out answerTimestamp,
                                        SEED_RECEIVE, out remainingReply, out reply);
                    //Check timestamp
                    if (!answerTimestamp.Equals(requestTimestamp)) {
                        throw new SafetyProtocolTimestampException();
                    }
                }
                catch (Exception e) {
                    sendReceiveFailed(e);
                    return CommandResult.FAILED;
                }

                // The answer repeats the three request items and adds the teach-in result as the
                // fourth.
                answerTemplate = new MessageItem[] { new MessageItemComplemented(new SG4ESafetyProtocol.SG4EDGLIDMessageSubBlock()),
                                               new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCIDMessageSubBlock()),
                                               new MessageItemComplemented(new SG4ESafetyProtocol.SG4ECascadePositionMessageSubBlock()),
                                               new MessageItemComplemented(new SG4ESafetyProtocol.SG4ELCTeachMessageSubBlock())};
                //Parse the message
                try {
                    remainingReply = new Message(answerTemplate).parse(remainingReply, out answerItems);
                }
                catch (Exception e) {
                    sendReceiveFailed(e);
                    return CommandResult.FAILED;
                }

                // index is used here only as the cursor over the parsed answer items.
                index = 0;
                SerialNumber receivedSDongle = (SerialNumber)answerItems[index++];
                SerialNumber receivedSLightCurtain = (SerialNumber)answerItems[index++];
                SG4ESafetyProtocol.SG4ECascadePosition receivedCascadePosition = (SG4ESafetyProtocol.SG4ECascadePosition)answerItems[index++];
                TeachInResult receivedResult = (TeachInResult)answerItems[index++];

                // The dongle serial, the curtain serial and the cascade position are each compared
                // with what was sent for deviceIndex.
                if (!receivedSDongle.Equals(SG4ESystemConnected.getDongle().SerialNumber)) {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.FAILED;
                }
                if (!receivedSLightCurtain.Equals(SG4ESystemConnected.getLightCurtains()[deviceIndex].SerialNumber)) {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.FAILED;
                }


                if (!receivedCascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(deviceIndex))) {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.FAILED;
                }
                // result is set only after all three consistency checks have passed.
                result = receivedResult;
                return CommandResult.EXECUTED;
            }
        }

        #endregion
    }
}
