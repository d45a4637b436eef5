/*
 * Reads and erases the cloning configuration reports kept on the connected dongle, as part of the
 * SG4EDriver partial class. Every exchange follows the same pattern. A request carrying the dongle
 * serial number is packed with a send timestamp and written to the stream of
 * lcDongleCommandsClient. The answer is then received and unpacked, and its timestamp and serial
 * number must match the request. The repository read gets one answer, whose header gives the
 * report count and the cascade count per report, followed by embedded configuration packets. The
 * template read keeps receiving packets until it reaches the total given by the first one.
 * Failures go through sendReceiveFailed, or once through dongleStateCycleFail, and return
 * IO_COMM_ERROR. Results are written to the dongle's CloningConfigurationReportsRepository only
 * after every check has passed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Sockets;
using SafetyManagers.DeviceManager.Driver;
using SafetyManagers;
using SafetySystemModel;
using SafetyProtocol;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;

namespace SG4E.SG4EDriver
{
    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
    {
        /// <summary>
        /// Sends one request and receives one answer. The answer payload is a header followed by
        /// getCascadeTotalNumber()[loop] embedded packets for each report, all concatenated in the
        /// same buffer. Every mismatch returns early, which leaves the existing Archive untouched,
        /// so Archive is replaced only when every report and cascade has passed all checks.
        /// </summary>
        protected CommandResult readSafetySystemCloningConfigurationReportsRepository()
        {
            // ts_send also acts as the request's identity: the answer must carry the same
            // timestamp (checked further down), so an answer to any other request is refused.
            Timestamp ts_send = new Timestamp(DateTime.Now), ts_receive = null;
            object[] values_send = null, values_receive = null;
            MessageItem[] message_format_send = null, message_format_receive = null;
            // buffer_reports_loop holds the payload of one embedded cascade packet while
            // buffer_receive moves forward through the rest of the answer.
            byte[] buffer_send = null, buffer_receive = null, buffer_reports = null, buffer_reports_loop;
            int i;
            String message_hex_string;

            // send
            {
                // prepare command         
                values_send = new object[] {
					SG4ESystemConnected.getDongle().SerialNumber
				};
                // The request payload is only the dongle serial number, serialized through a
                // one-item format whose item order must match values_send.
                message_format_send = new MessageItem[] {
                    new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())
				};
                // The serialized serial number is wrapped by packMessage with the request type ID,
                // the send timestamp and SEED_SEND, and the packed result replaces buffer_send.
                buffer_send = new Message(message_format_send).toArray(values_send);

                // This call sits outside the try, so an exception thrown while packing reaches the
                // caller instead of becoming IO_COMM_ERROR.
                Utils.packMessage(buffer_send,
                                  new TypeID(DGL_REPORTS_REPOSITORY_READ_REQUEST),
                                  ts_send,
                                  SEED_SEND,
                                  out buffer_send);

                // The try covers both logging and sending, so a failure in either is reported
                // through sendReceiveFailed.
                try
                {
                    LogManager.Instance.persistentAndVolatileLog("SENDING: DGL reports repository read request, sending following bytes:");
                    // The hex dump prints each byte as two uppercase digits followed by a space;
                    // bytes 0x0A, 0xFF give "0A FF ".
                    message_hex_string = "";
                    for (i = 0; i < buffer_send.Length; i++)
                    {
                        message_hex_string = message_hex_string + buffer_send[i].ToString("X2") + " ";
                    }
                    LogManager.Instance.persistentAndVolatileLog("SENDING:" + "      " + message_hex_string);

                    sendOnStream(lcDongleCommandsClient.GetStream(), buffer_send);
                }
                catch (Exception e)
                {
                    // Failure is reported first, and only then is the error code returned to the
                    // caller.
                    sendReceiveFailed(e);
                    return CommandResult.IO_COMM_ERROR;
                }
            }

            // receive answer
            try
            {
                // A single receive is expected to deliver the whole answer, including every
                // embedded cascade packet.
                receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer_receive);
                LogManager.Instance.persistentAndVolatileLog("RECEIVED: DGL reports repository read request, received following bytes:");
                message_hex_string = "";
                for (i = 0; i < buffer_receive.Length; i++)
                {
                    message_hex_string = message_hex_string + buffer_receive[i].ToString("X2") + " ";
                }
                LogManager.Instance.persistentAndVolatileLog("RECEIVED:" + "     " + message_hex_string);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.IO_COMM_ERROR;
            }

            try
            {
                // Answer type and SEED_RECEIVE are used here. The payload goes to buffer_reports,
                // and the last out parameter holds what follows the packet.
                Utils.unpackMessage(buffer_receive,
                                    new TypeID(DGL_REPORTS_REPOSITORY_READ_ANSWER),
                                    out ts_receive,
                                    SEED_RECEIVE,
                                    out buffer_reports,
                                    out buffer_receive);

                // A mismatched timestamp is thrown inside the try, so it reaches the same catch
                // and is reported like any other unpacking error.
                if (!ts_receive.Equals(ts_send))
                {
                    throw new SafetyProtocolTimestampException();
                }
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.IO_COMM_ERROR;
            }

            // unpack SG4E cascade cloning configuration repository general info
            message_format_receive = new MessageItem[] {
                new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                new MessageItemComplemented(new SG4ELCReportsMessageSubBlock())
            };
            try
            {
                // parse returns the bytes left after the two header items. Keeping them in
                // buffer_reports preserves the embedded cascade packets for the loop.
                buffer_reports = new Message(message_format_receive).parse(buffer_reports, out values_receive);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.IO_COMM_ERROR;
            }

            // The q indices follow the format order: serial number first, then report information.
            // Reordering the format would break these casts.
            int q = 0;
            SerialNumber serialNumber = (SerialNumber)values_receive[q++];
            SG4ELCReports reportsInformation = (SG4ELCReports)values_receive[q++];

            // The answer must name the same dongle the request was sent to.
            if (!serialNumber.Equals(SG4ESystemConnected.getDongle().SerialNumber))
            {
                sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                return CommandResult.IO_COMM_ERROR;
            }
            // From here on buffer_receive works as a cursor: each unpack in the loop consumes one
            // packet and writes the remainder back for the next one.
            buffer_receive = buffer_reports;

            // loop all the available cloning configuration reports
            List<SG4ECascadeReport> reports = new List<SG4ECascadeReport>();
            // loop indexes reports, and getCascadeTotalNumber()[loop] gives the packet count for
            // each. With two reports and cascade counts {3,1}, four packets are consumed in that
            // order.
            int loop = 0;

            while (loop < reportsInformation.getReportsTotalNumber())
            {
                List<ConfigurationDeviceInformation> deviceInformations = new List<ConfigurationDeviceInformation>();
                List<SG4EConfiguration> configurations = new List<SG4EConfiguration>();
                // These three start null for every report. The first cascade packet sets each one,
                // and every later packet of the same report must carry an equal value.
                ConfigurationGUIInformation cascadeGUIInformation = null;
                Location cascadeLocation = null;
				SafetySystemProgrammingID programmingID = null;

                int i_loop;

                // receive and unpack cascade position and configuration
                for (i_loop = 0; i_loop < reportsInformation.getCascadeTotalNumber()[loop]; i_loop++)
                {
                    try
                    {
                        // Each embedded packet is unpacked with the configuration write answer
                        // type and SEED_RECEIVE. Its timestamp is read into ts_receive but not
                        // compared with ts_send.
                        Utils.unpackMessage(buffer_receive,
                                            new TypeID(LC_CONFIGURATION_WRITE_ANSWER_TYPE_ID),
                                            out ts_receive,
                                            SEED_RECEIVE,
                                            out buffer_reports_loop,
                                            out buffer_receive);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }

                    // The nine values are read back by position in exactly this order. Location is
                    // the only item not wrapped in MessageItemComplemented.
                    message_format_receive = new MessageItem[] {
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
                        buffer_reports_loop = new Message(message_format_receive).parse(buffer_reports_loop, out values_receive);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }

                    // q is reset because values_receive now holds the nine values of this packet,
                    // not the header.
                    q = 0;
                    // Each packet carries the dongle serial number, checked further down.
                    SerialNumber packetSerialNumber = (SerialNumber)values_receive[q++];
                    SerialNumber cascadeSerialNumber = (SerialNumber)values_receive[q++];
                    SG4ECascadePosition candidateCascadePosition = (SG4ECascadePosition)values_receive[q++];
                    SG4EConfiguration candidateConfiguration = (SG4EConfiguration)values_receive[q++];
                    ConfigurationID cascadeConfigurationID = (ConfigurationID)values_receive[q++];
                    ConfigurationDeviceInformation deviceInformation = (ConfigurationDeviceInformation)values_receive[q++];
                    ConfigurationGUIInformation candidateGUIInformation = (ConfigurationGUIInformation)values_receive[q++];

                    // The first cascade of a report stores its GUI information as the reference,
                    // and any later cascade that differs stops the whole read.
                    if (cascadeGUIInformation != null)
                    {
                        if (!candidateGUIInformation.Equals(cascadeGUIInformation))
                        {
                            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                            return CommandResult.IO_COMM_ERROR;
                        }
                        cascadeGUIInformation = candidateGUIInformation;
                    }
                    else
                    {
                        cascadeGUIInformation = candidateGUIInformation;
                    }
                    // Location is cast only after the GUI information, matching its position in
                    // the format, and it is held to the same first-sets, rest-must-match rule.
                    Location candidateLocation = (Location)values_receive[q++];
                    if (cascadeLocation != null)
                    {
                        if (!candidateLocation.Equals(cascadeLocation))
                        {
                            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                            return CommandResult.IO_COMM_ERROR;
                        }
                        cascadeLocation = candidateLocation;
                    }
                    else
                    {
                        cascadeLocation = candidateLocation;
                    }
					// Programming ID follows the same rule, and the value collected here is
					// compared with the built report after the inner loop.
					SafetySystemProgrammingID candidateProgrammingID = (SafetySystemProgrammingID)values_receive[q++];
					if (programmingID != null)
					{
						if (!candidateProgrammingID.Equals(programmingID))
						{
							sendReceiveFailed(new SafetyProtocolNoConsistencyException());
							return CommandResult.IO_COMM_ERROR;
						}
						programmingID = candidateProgrammingID;
					}
					else
					{
						programmingID = candidateProgrammingID;
					}

                    // A packet of another dongle is refused, as the header is before the loop.
                    if (!packetSerialNumber.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }
                    // The LC serial number sent separately must equal the one inside the device
                    // information of the same packet.
                    if (!cascadeSerialNumber.Equals(deviceInformation.getSerialNumber()))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }
                    // Packet i_loop must carry the cascade position that
                    // getCascadePositionFromIndex gives for i_loop, so packets must arrive in
                    // cascade order.
                    if (!candidateCascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(i_loop)))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }
                    // The configuration's own ID must equal the configuration ID sent as a
                    // separate item.
                    if (!candidateConfiguration.getConfigurationID().Equals(cascadeConfigurationID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }

                    // Both lists grow together, one entry per cascade, in cascade order.
                    configurations.Add(candidateConfiguration);
                    deviceInformations.Add(deviceInformation);
                }

                // The programming ID gathered from the packets is not passed in. Instead, the
                // report's own SafetySystemProgrammingID must equal it, otherwise the report is
                // refused.
                SG4ECascadeReport report = new SG4ECascadeReport(new SG4ESafetySystemConfiguration(configurations), deviceInformations, cascadeGUIInformation, cascadeLocation);
                if (!report.SafetySystemProgrammingID.Equals(programmingID))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }

                reports.Add(report);

                loop++;
            }

            // The whole list, upcast to SafetySystemConfigurationReport, replaces Archive in one
            // assignment once every report is done.
            SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.Archive = reports.ToList<SafetySystemConfigurationReport>();

            return CommandResult.SUCCESS;
        }

        /// <summary>
        /// Sends one request and then receives answer packets one by one. Each packet holds a
        /// header (DGL ID, current packet number, total packet number) and then an embedded
        /// configuration packet for one cascade. The result is stored as the repository's template
        /// report, or as null when the dongle reports zero packets.
        /// </summary>
        protected CommandResult readSafetySystemCloningConfigurationTemplateReportRepository()
        {
            Timestamp ts_send = new Timestamp(DateTime.Now), ts_receive = null;
            object[] values_send = null, values_receive = null;
            MessageItem[] message_format_send = null, message_format_receive = null;
            byte[] buffer_send = null, buffer_receive = null, buffer_reports;
            int i;
            String message_hex_string;

            // send read template configuration command
            {
                // prepare command
                values_send = new object[] {
					SG4ESystemConnected.getDongle().SerialNumber
				};
                message_format_send = new MessageItem[] {
                    new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())
				};
                buffer_send = new Message(message_format_send).toArray(values_send);
                Utils.packMessage(buffer_send,
                                  new TypeID(DGL_LC_CONFIGURATION_READ_REQUEST),
                                  ts_send,
                                  SEED_SEND,
                                  out buffer_send);

                try
                {
                    LogManager.Instance.persistentAndVolatileLog("SENDING: DGL LC configuration read request, sending following bytes:");
                    message_hex_string = "";
                    for (i = 0; i < buffer_send.Length; i++)
                    {
                        message_hex_string = message_hex_string + buffer_send[i].ToString("X2") + " ";
                    }
                    LogManager.Instance.persistentAndVolatileLog("SENDING:" + "      " + message_hex_string);

                    sendOnStream(lcDongleCommandsClient.GetStream(), buffer_send);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.IO_COMM_ERROR;
                }
            }

            // The total starts at 1 so the loop runs at least once and learns the real total from
            // the first packet. For example, a first packet with total 3 leads to packets with
            // current numbers 0, 1 and 2.
            int s_total_number_packets_answer = 1;
            int s_current_number_packets_answer = 0;
            List<SG4EConfiguration> configurations = new List<SG4EConfiguration>();
            // These start null; the first packet sets each one, and every later packet must carry
            // an equal value.
            SafetySystemProgrammingID programmingID = null;
			ConfigurationGUIInformation cascadeGUIInformation = null;
			Location cascadeLocation = null;

			while (s_current_number_packets_answer < s_total_number_packets_answer)
            {
                // receive and unpack packets of answer message
                try
                {
                    // Each pass receives exactly one answer packet from the stream.
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer_receive);
                    LogManager.Instance.persistentAndVolatileLog("RECEIVED: DGL LC configuration read answer, received following bytes:");
                    message_hex_string = "";
                    for (i = 0; i < buffer_receive.Length; i++)
                    {
                        message_hex_string = message_hex_string + buffer_receive[i].ToString("X2") + " ";
                    }
                    LogManager.Instance.persistentAndVolatileLog("RECEIVED:" + "     " + message_hex_string);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.IO_COMM_ERROR;
                }
                try
                {
                    Utils.unpackMessage(buffer_receive,
                                        new TypeID(DGL_LC_CONFIGURATION_READ_ANSWER),
                                        out ts_receive,
                                        SEED_RECEIVE,
                                        out buffer_reports,
                                        out buffer_receive);

                    // Every answer packet, not only the first, must echo the request timestamp.
                    if (!ts_receive.Equals(ts_send))
                    {
                        throw new SafetyProtocolTimestampException();
                    }
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.IO_COMM_ERROR;
                }

                message_format_receive = new MessageItem[] {
                    new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    new MessageItemComplemented(new SG4ESystemCascadeCurrentNumberMessageSubBlock()),
                    new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock())
					};
                try
                {
                    buffer_reports = new Message(message_format_receive).parse(buffer_reports, out values_receive);
                }
                catch (Exception e)
                {
                    // A parse failure in this header is reported through dongleStateCycleFail
                    // rather than sendReceiveFailed, though the returned code is still
                    // IO_COMM_ERROR.
                    dongleStateCycleFail(e);
                    return CommandResult.IO_COMM_ERROR;
                }

                int q = 0;
                SerialNumber serialNumber_new = (SerialNumber)values_receive[q++];
                SG4ESystemCascadeCurrentNumber currentNumberPackets_new = (SG4ESystemCascadeCurrentNumber)values_receive[q++];
                SG4ESystemCascadeTotalNumber totalNumberPackets_new = (SG4ESystemCascadeTotalNumber)values_receive[q++];

                if (!serialNumber_new.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }
                // The total is taken only from the first packet; the totals in later packets are
                // read but not compared with it.
                if (s_current_number_packets_answer == 0)
                {
                    s_total_number_packets_answer = totalNumberPackets_new.getValue();
                    // A total of zero ends the loop with no configurations, which sets the
                    // template to null further down and still returns SUCCESS.
                    if (s_total_number_packets_answer == 0)
                    {
                        // no template configuration stored, which is a valid result
                        break;
                    }
                }
                // The current number must equal the count received so far, so packets out of order
                // or repeated are refused.
                if (currentNumberPackets_new.getValue() != s_current_number_packets_answer)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }

                try
                {
                    // The embedded packet is unpacked with the configuration write request type
                    // and SEED_SEND. Its timestamp overwrites ts_receive and is not checked. The
                    // remainder written to buffer_receive is replaced by the next receive.
                    Utils.unpackMessage(buffer_reports,
                                        new TypeID(LC_CONFIGURATION_WRITE_REQUEST_TYPE_ID),
                                        out ts_receive,
                                        SEED_SEND,
                                        out buffer_reports,
                                        out buffer_receive);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    return CommandResult.IO_COMM_ERROR;
                }

                message_format_receive = new MessageItem[] {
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
					buffer_reports = new Message(message_format_receive).parse(buffer_reports, out values_receive);
				}
				catch (Exception e)
				{
					sendReceiveFailed(e);
					return CommandResult.IO_COMM_ERROR;
				}
				// q_new follows the same nine-item order as the format above.
				int q_new = 0;
				SerialNumber packetSerialNumber_new = (SerialNumber)values_receive[q_new++];
                // The LC serial number and the device information are cast and discarded, only to
                // keep q_new aligned with the later items.
                _ = (SerialNumber)values_receive[q_new++];
                SG4ECascadePosition cascadePosition_new = (SG4ECascadePosition)values_receive[q_new++];
                SG4EConfiguration configuration_new = (SG4EConfiguration)values_receive[q_new++];
                ConfigurationID configurationID_new = (ConfigurationID)values_receive[q_new++];
				_ = (ConfigurationDeviceInformation)values_receive[q_new++];
				ConfigurationGUIInformation cascadeGUIInformation_new = (ConfigurationGUIInformation)values_receive[q_new++];
				if (cascadeGUIInformation != null)
				{
					if (!cascadeGUIInformation_new.Equals(cascadeGUIInformation))
					{
						sendReceiveFailed(new SafetyProtocolNoConsistencyException());
						return CommandResult.IO_COMM_ERROR;
					}
					cascadeGUIInformation = cascadeGUIInformation_new;
				}
				else
				{
					cascadeGUIInformation = cascadeGUIInformation_new;
				}
				// Location is read after the GUI information to match the format order, and
				// follows the first-sets, rest-must-match rule.
				Location candidateLocation = (Location)values_receive[q_new++];
				if (cascadeLocation != null)
				{
					if (!candidateLocation.Equals(cascadeLocation))
					{
						sendReceiveFailed(new SafetyProtocolNoConsistencyException());
						return CommandResult.IO_COMM_ERROR;
					}
					cascadeLocation = candidateLocation;
				}
				else
				{
					cascadeLocation = candidateLocation;
				}
                SafetySystemProgrammingID programmingID_new = (SafetySystemProgrammingID)values_receive[q_new++];
                if (programmingID != null)
                {
                    if (!programmingID_new.Equals(programmingID))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }
                    programmingID = programmingID_new;
                }
                else
                {
                    programmingID = programmingID_new;
                }

                // Each embedded packet must name the connected dongle.
                if (!packetSerialNumber_new.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }
                // The cascade position must match the packet index, so packet 0 holds the first
                // cascade, packet 1 the next, and so on.
                if (!cascadePosition_new.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(s_current_number_packets_answer)))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }
                // The separately sent configuration ID must equal the ID inside the configuration.
                if (!configurationID_new.Equals(configuration_new.getConfigurationID()))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }

                configurations.Add(configuration_new);

                // Advancing the counter both ends the loop at the total and sets the current
                // number expected from the next packet.
                s_current_number_packets_answer++;
            }

            // Any failure returns before this point, so an empty list here means the first packet
            // gave a total of zero.
            if (configurations.Count > 0)
            {
                // The template is built from the configurations, GUI information and location
                // only; no device information is passed.
                SG4ECascadeReportCloner templateReport = new SG4ECascadeReportCloner(new SG4ESafetySystemConfiguration(configurations), cascadeGUIInformation, cascadeLocation);
                SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport = templateReport;
            }
            else
            {
                SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport = null;
            }

            return CommandResult.SUCCESS;
        }

        /// <summary>
        /// Interface entry point. lock(this) keeps it from running alongside other commands that
        /// lock the same driver. Not being connected or having the wrong user type throws. A stored
        /// lastException returns IO_COMM_ERROR without any I/O, and a pending dongleTemporaryReport
        /// is reported through sendReceiveFailed.
        /// </summary>
        CommandResult ISafetyDriverCommands.readSafetySystemCloningConfigurationTemplateReportRepository()
        {
            lock (this)
            {
                if (!connected) throw new NotConnectedException();
                // Only the MANUFACTURER and INTEGRATOR user types may read or erase the template; any other type
                // gets an exception, not a result code.
                if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR)) throw new UserNotAllowedException();
                if (lastException != null) return CommandResult.IO_COMM_ERROR;
                if (dongleTemporaryReport != null)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }
                return readSafetySystemCloningConfigurationTemplateReportRepository();
            }
        }

        /// <summary>
        /// Same guards as the read entry point except the lastException check. A single request and
        /// answer, with no hex logging. The local template is cleared only after the dongle's
        /// answer passes its checks.
        /// </summary>
        CommandResult ISafetyDriverCommands.eraseSafetySystemCloningConfigurationTemplateReportRepository()
        {
            lock (this)
            {
                if (!connected) throw new NotConnectedException();
                if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR)) throw new UserNotAllowedException();
                if (dongleTemporaryReport != null)
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.IO_COMM_ERROR;
                }

                // ts_send again identifies the request and must come back unchanged in the answer.
                Timestamp ts_send = new Timestamp(DateTime.Now), ts_received = null;
                object[] values_send = null, values_receive = null;
                MessageItem[] message_format_send = null, message_format_receive = null;
                byte[] buffer_send = null, buffer_receive = null, buffer_report = null;
                int q;

                // send erasing template configuration command
                {
                    // prepare template configuration erasing command
                    values_send = new object[] {
						SG4ESystemConnected.getDongle().SerialNumber
					};
                    // The erase request carries only the dongle serial number.
                    message_format_send = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())};
                    buffer_send = new Message(message_format_send).toArray(values_send);
                    // Packing sits outside the try, so an exception here leaves the method instead
                    // of returning IO_COMM_ERROR.
                    Utils.packMessage(buffer_send,
                                      new TypeID(DGL_LC_CONFIGURATION_ERASE_REQUEST),
                                      ts_send,
                                      SEED_SEND,
                                      out buffer_send);

                    try
                    {
                        sendOnStream(lcDongleCommandsClient.GetStream(), buffer_send);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }
                }


                // receive and evaluate command result
                {
                    try
                    {
                        // One receive is expected to deliver the whole erase answer.
                        receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer_receive);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }
                    try
                    {
                        Utils.unpackMessage(buffer_receive,
                                            new TypeID(DGL_LC_CONFIGURATION_ERASE_ANSWER),
                                            out ts_received,
                                            SEED_RECEIVE,
                                            out buffer_report,
                                            out buffer_receive);

                        // The timestamp mismatch is thrown inside the try so it is reported
                        // through the same catch.
                        if (!ts_received.Equals(ts_send)) throw new SafetyProtocolTimestampException();
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }
                    // The answer payload is only the serial number, parsed with the same one-item
                    // format as the request.
                    message_format_receive = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())};
                    try
                    {
                        buffer_report = new Message(message_format_receive).parse(buffer_report, out values_receive);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        return CommandResult.IO_COMM_ERROR;
                    }

                    q = 0;
                    SerialNumber serialNumber_new = (SerialNumber)values_receive[q++];
                    // The answer must name the same dongle the erase was sent to.
                    if (!serialNumber_new.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.IO_COMM_ERROR;
                    }

                    // The local template is cleared to match the dongle; on any earlier return the
                    // previous local template is kept.
                    SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport = null;
                    return CommandResult.SUCCESS;
                }
            }
        }
    }
}
