/*
 * Opens, closes and resets the driver's command session with an SG4E dongle over TCP. connect
 * finds a local IPv4 address that equals the configured network board and shares the dongle's
 * subnet, then sends a connection-open request. It parses the dongle identity and the cascaded
 * light curtains from the answer and fails if any of them differs from the configured safety
 * system; otherwise it opens two more sockets for dongle state and light-curtain state and starts
 * the background threads. disconnect sends a close request and hands teardown to
 * disconnectionEndCommon, which stops the threads, closes the three sockets and clears the shared
 * fields. reset reuses the open commands socket without locking, so it expects a successful
 * connect first.
 */
using System;
using SafetyManagers.DeviceManager.Driver;
using SafetySystemModel;
using System.Net.Sockets;
using SafetyProtocol;
using Utilities;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using System.Collections.Generic;
using SG4E.SG4ESafetyProtocol;
using DomainObjects.Devices;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace SG4E.SG4EDriver
{
    public partial class SG4EDriver : ISafetyDriver
    {
        /// <summary>
        /// Works in three phases under the instance lock: interface search and TCP connect, a
        /// discovery exchange, then opening the state sockets. Every failure path returns FAIL
        /// after closing the sockets it opened and nulling their fields, so a later connect starts
        /// from null clients. Configuration mismatches store
        /// DiscoveredSafetySystemConnectedSafetySystemMismatchException in lastException directly,
        /// while transport and protocol errors are passed to sendReceiveFailed.
        /// </summary>
        CommandResult ISafetyDriver.connect(SafetySystem safetySystem, User user)
        {
            lock (this)
            {

                // An already open session throws instead of returning FAIL, so callers must check
                // state or catch AlreadyConnectedException.
                if (connected)
                    throw new AlreadyConnectedException();

                this.user = user;
                // The as-cast yields null for a system of any other type, and the getDongle calls
                // below would then throw, so callers must pass an SG4ESafetySystem.
                SG4ESafetySystem safetyConfigurationToConnect = safetySystem as SG4ESafetySystem;

                //Clean lastException
                lastException = null;

                //Clean temporaryReportCloner
                dongleTemporaryReport = null;

                // Combines the configured dongle address with the fixed commands port; its address
                // also feeds the subnet test in the interface search.
                IPEndPoint dongleCommandsEndPoint = new IPEndPoint(safetyConfigurationToConnect.getDongle().IPAddress, COMMANDS_PORT);

                // Cleared so that the found check inside the loop and the null test after it
                // reflect only this attempt.
                lcDongleCommandsClient = null;

                // If no network is reported available the search is skipped and the client stays
                // null; the first send then throws on GetStream and fails through its catch.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface ni in interfaces)
                    {
                        // Stops scanning interfaces once an earlier one produced a connected
                        // client; the break after Connect only leaves the inner address loop.
                        if (lcDongleCommandsClient != null)
                            break;

                        // Only non-loopback interfaces that support IPv4 are searched, since the
                        // dongle endpoint is an IPv4 address.
                        if (ni.Supports(NetworkInterfaceComponent.IPv4) && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        {
                            IPInterfaceProperties ipProperties = ni.GetIPProperties();

                            foreach (UnicastIPAddressInformation infoAddress in ipProperties.UnicastAddresses)
                            {
                                // An address qualifies only if it is IPv4, lies in the dongle's
                                // network under its own mask by NetworkingUtilities.SameNetwork,
                                // and equals safetySystem.NetworkBoard, so the configured board
                                // address decides which adapter is used.
                                if ((infoAddress.Address.AddressFamily == AddressFamily.InterNetwork) && 
                                        (NetworkingUtilities.SameNetwork(infoAddress.Address, dongleCommandsEndPoint.Address, infoAddress.IPv4Mask))
                                        && (infoAddress.Address.Equals(safetySystem.NetworkBoard)))
                                {
                                    // Port 0 lets the OS choose an ephemeral port while binding
                                    // the socket to the chosen local address, so commands leave
                                    // through that adapter.
                                    IPEndPoint localCommandsEndPoint = new IPEndPoint(infoAddress.Address, 0);
                                    lcDongleCommandsClient = new TcpClient(localCommandsEndPoint);
                                    // These timeouts stay on the socket for every later exchange,
                                    // including those in disconnect and reset, which reuse this
                                    // client.
                                    lcDongleCommandsClient.ReceiveTimeout = COMMANDS_SOCKET_RECEIVE_TIMEOUT_MS;
                                    lcDongleCommandsClient.SendTimeout = COMMANDS_SOCKET_SEND_TIMEOUT_MS;

                                    try
                                    {
                                        lcDongleCommandsClient.Connect(dongleCommandsEndPoint);
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        // A failed connect releases the bound socket and nulls the
                                        // field, so the next qualifying address gets a fresh
                                        // client and the outer loop keeps searching.
                                        lcDongleCommandsClient.Close();
                                        lcDongleCommandsClient = null;
                                    }
                                }
                            }
                        }
                    }

                    // Null here means no address qualified or every connect attempt threw.
                    if (lcDongleCommandsClient == null)
                    {
                        sendReceiveFailed(new NotConnectedException());
                        return CommandResult.FAIL;
                    }
                    else
                    {
                        // Confirms the socket reports a live connection before any protocol bytes
                        // are sent.
                        if (!lcDongleCommandsClient.Connected)
                        {
                            sendReceiveFailed(new NotConnectedException());
                            return CommandResult.FAIL;
                        }
                    }
                }
                

                #region DISCOVERY

                //DGL Id
                Timestamp sentTimestamp = new Timestamp(DateTime.Now);
                // The sentTimestamp is packed into the request and must come back unchanged in the
                // answer; this echo ties the answer to this request.
                Timestamp receivedTimestamp = null;
                object[] inputValues = null;
                MessageItem[] requestItems = null;
                byte[] buffer = null;
                byte[] extractedMessage = null;
                object[] outputValues = null;
                MessageItem[] answerItems = null;
                int pos = 0;


                // The open request carries only the configured dongle serial number, encoded by
                // the complemented DGL-ID sub-block.
                inputValues = new object[] {
                    safetyConfigurationToConnect.getDongle().SerialNumber
                };

                requestItems = new MessageItem[] {
                       new MessageItemComplemented(new SG4EDGLIDMessageSubBlock())
                    };

                // toArray serialises inputValues in the order of requestItems; packMessage then
                // wraps that body with the open-request type ID, the timestamp and SEED_SEND,
                // replacing buffer with the framed message.
                buffer = new Message(requestItems).toArray(inputValues);
                Utils.packMessage(buffer, new TypeID(DGL_CONNECTION_OPEN_REQUEST_TYPE_ID), sentTimestamp, SEED_SEND, out buffer);


                try
                {
                    sendOnStream(lcDongleCommandsClient.GetStream(), buffer);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    // The null-conditional close covers the case where the network search was
                    // skipped and the client is still null.
                    lcDongleCommandsClient?.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                try
                {
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                try
                {
                    // Unpacking is given the expected open-answer type ID and SEED_RECEIVE; the
                    // payload goes to extractedMessage for parsing below.
                    Utils.unpackMessage(buffer, new TypeID(DGL_CONNECTION_OPEN_ANSWER_TYPE_ID), out receivedTimestamp, SEED_RECEIVE, out extractedMessage, out buffer);

                    // A differing echo is raised as SafetyProtocolTimestampException so it takes
                    // the same failure path as unpacking errors.
                    if (!receivedTimestamp.Equals(sentTimestamp))
                        throw new SafetyProtocolTimestampException();
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                // The answer starts with the echoed serial, connection availability, dongle
                // identification and cascade count, in that order; the per-curtain blocks that
                // follow are parsed in the loop below.
                answerItems = new MessageItem[] {
                       new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                       new MessageItem(new SG4EConnectionMessageSubBlock()),
                       new MessageItemComplemented(new SG4ESystemDGLIdentificationMessageSubBlock()),
                       new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock())
                    };

                try
                {
                    // parse returns the unconsumed remainder, which is fed back into the
                    // per-curtain parses one block pair at a time.
                    extractedMessage = new Message(answerItems).parse(extractedMessage, out outputValues);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                // pos walks outputValues in the same order as answerItems, so reordering one
                // requires reordering the other.
                pos = 0;
                SerialNumber dongleSerialNumberReceived = (SerialNumber)outputValues[pos++];
                SG4EConnection connection = (SG4EConnection)outputValues[pos++];

                // Any availability other than AVAILABLE fails before the dongle identification is
                // even read.
                if (!connection.Availability.Equals(SG4EConnection.CONNECTION_AVAILABILITY.AVAILABLE))
                {
                    sendReceiveFailed(new ConnectionResultConnectionNotAvailableException());
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                SGDongle dgl = (SGDongle)outputValues[pos++];
                SG4ESystemCascadeTotalNumber totalNumber = (SG4ESystemCascadeTotalNumber)outputValues[pos++];

                // The serial echoed at the head of the answer must equal the one inside the
                // identification block; a difference means the answer is internally inconsistent.
                if (!dongleSerialNumberReceived.Equals(dgl.SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                List<SG4ELightCurtain> lightCurtainsDiscovered = new List<SG4ELightCurtain>();


                // One identification block and one location block are parsed per cascade position.
                // For a count of 3, indices 0, 1 and 2 are read, each block built with the
                // position for its own index and the position for index 2.
                for (int i = 0; i < totalNumber.getValue(); i++)
                {
                    answerItems = new MessageItem[] {
                        new MessageItemComplemented(new SG4ESystemLCIdentificationMessageSubBlock(SG4ESafetySystem.getCascadePositionFromIndex(i),
                            SG4ESafetySystem.getCascadePositionFromIndex(totalNumber.getValue() - 1))),
                        new MessageItem(new SG4ELocationMessageSubBlock())
                    };

                    try
                    {
                        extractedMessage = new Message(answerItems).parse(extractedMessage, out outputValues);
                    }
                    catch (Exception e)
                    {
                        sendReceiveFailed(e);
                        lcDongleCommandsClient.Close();
                        lcDongleCommandsClient = null;
                        return CommandResult.FAIL;
                    }

                    pos = 0;
                    SG4ELightCurtain lc = (SG4ELightCurtain)outputValues[pos++];
                    Location loc = (Location)outputValues[pos++];

                    lightCurtainsDiscovered.Add(lc);
                }
                #endregion

                //Compare the safety engine configuration
                if(!safetyConfigurationToConnect.getDongle().FirmwareVersion.Equals(dgl.FirmwareVersion))
                {
                    // The discovered dongle is compared with the configured one field by field:
                    // firmware, hostname, IP address, mask, MAC, serial and model ID. Any
                    // difference fails with the same mismatch exception.
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                if (!safetyConfigurationToConnect.getDongle().Hostname.Equals(dgl.Hostname))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                if (!safetyConfigurationToConnect.getDongle().IPAddress.Equals(dgl.IPAddress))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                if (!safetyConfigurationToConnect.getDongle().IPAddressMask.Equals(dgl.IPAddressMask))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                // MAC addresses are compared by their string forms rather than by object equality.
                if (!safetyConfigurationToConnect.getDongle().MACAddress.ToString().Equals(dgl.MACAddress.ToString()))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                if (!safetyConfigurationToConnect.getDongle().SerialNumber.getSerialNumber().Equals(dgl.SerialNumber.getSerialNumber()))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                if (!safetyConfigurationToConnect.getDongle().getModelID().Equals(dgl.getModelID()))
                {
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                //Compare the light curtains list cascades
                if (safetyConfigurationToConnect.getLightCurtains().Count != lightCurtainsDiscovered.Count)
                {
                    // Counts must match first, because the loop below indexes both lists with the
                    // same index.
                    lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    return CommandResult.FAIL;
                }

                // Curtains are compared by position, so the configured list order must equal the
                // discovered cascade order; each pair must share model ID, serial and firmware.
                for (int i = 0; i < safetyConfigurationToConnect.getLightCurtains().Count; i++)
                {
                    if (!safetyConfigurationToConnect.getLightCurtains()[i].getSG4EModelID().Equals(lightCurtainsDiscovered.ElementAt(i).getSG4EModelID()))
                    {
                        lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                        lcDongleCommandsClient.Close();
                        lcDongleCommandsClient = null;
                        return CommandResult.FAIL;
                    }

                    if (!safetyConfigurationToConnect.getLightCurtains()[i].SerialNumber.getSerialNumber().Equals(lightCurtainsDiscovered.ElementAt(i).SerialNumber.getSerialNumber()))
                    {
                        lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                        lcDongleCommandsClient.Close();
                        lcDongleCommandsClient = null;
                        return CommandResult.FAIL;
                    }

                    if (!safetyConfigurationToConnect.getLightCurtains()[i].FirmwareVersion.Equals(lightCurtainsDiscovered.ElementAt(i).FirmwareVersion))
                    {
                        lastException = new DiscoveredSafetySystemConnectedSafetySystemMismatchException();
                        lcDongleCommandsClient.Close();
                        lcDongleCommandsClient = null;
                        return CommandResult.FAIL;
                    }
                }

                // Stored before the state sockets are opened, because their endpoints read the
                // dongle address from it.
                SG4ESystemConnected = safetyConfigurationToConnect;

                #region START VARIOUS THREADS

                //dongleStateClient
                IPEndPoint localDongleStateEndPoint = new IPEndPoint(safetySystem.NetworkBoard, 0);
                // The state sockets bind directly to NetworkBoard on ephemeral ports instead of
                // repeating the interface search; the commands connection already required that
                // address to match.
                dongleStateClient = new TcpClient(localDongleStateEndPoint);
                dongleStateClient.ReceiveTimeout = DONGLE_STATE_SOCKET_RECEIVE_TIMEOUT_MS;

                IPEndPoint dongleStateEndPoint = new IPEndPoint(SG4ESystemConnected.getDongle().IPAddress, DONGLE_STATE_PORT);


                try
                {
                    dongleStateClient.Connect(dongleStateEndPoint);
                }
                catch (Exception e)
                {
                    // A failure here closes the commands socket and this state socket; the
                    // light-curtain state socket does not exist yet.
                    dongleStateCycleFail(e);

                    lcDongleCommandsClient.Close();
                    lcDongleCommandsClient = null;
                    dongleStateClient.Close();
                    dongleStateClient = null;

                    return CommandResult.FAIL;
                }

                //lcStateClient
                IPEndPoint localLcStateEndPoint = new IPEndPoint(safetySystem.NetworkBoard, 0);
                lcStateClient = new TcpClient(localLcStateEndPoint);
                lcStateClient.ReceiveTimeout = LIGHT_CURTAINS_STATE_SOCKET_RECEIVE_TIMEOUT_MS;

                IPEndPoint lcStateEndPoint = new IPEndPoint(SG4ESystemConnected.getDongle().IPAddress, LIGHT_CURTAINS_STATE_PORT);

                try
                {
                    lcStateClient.Connect(lcStateEndPoint);
                }
                catch (Exception e)
                {
                    // At this point all three sockets exist, so all are closed and nulled before
                    // returning.
                    receiveFailed(e);

                    dongleStateClient.Close();
                    lcDongleCommandsClient.Close();
                    lcStateClient.Close();
                    lcStateClient = null;
                    dongleStateClient = null;
                    lcDongleCommandsClient = null;

                    return CommandResult.FAIL;
                }

                //Final connection checks
                connected = true;
                // The driver flag, the system's IsConnected and the CONNECTED event are all set
                // before the background threads start.
                SG4ESystemConnected.IsConnected = true;
                OnDriverStateUpdated(new DriverStateEventArgs(INFO_MODEL_COMMAND_RESULT.PASS, DRIVER_STATE.CONNECTED));

                // The dongle state thread is started for every successful connect, whatever the
                // curtain count.
                dongleStateCycleThread = new Thread(dongleStateCycle);
                dongleStateCycleThread.Start();

                // The monitoring thread object is always created but started only when at least
                // one curtain is configured; disconnectionEndCommon applies the same count test
                // before aborting it.
                onLineMonitoringThread = new Thread(receiveCycle);
                if(SG4ESystemConnected.getLightCurtains().Count != 0)
                    onLineMonitoringThread.Start();

                #endregion

                return CommandResult.SUCCESS;
            }
        }

        /// <summary>
        /// Sends a close request carrying the connected dongle's serial over the commands socket
        /// and, on success, tears down through disconnectionEndCommon. Send, receive, unpack and
        /// parse failures also tear down. The two echo checks, timestamp and serial, return FAIL
        /// without teardown, so the session stays connected after them.
        /// </summary>
        CommandResult ISafetyDriver.disconnect()
        {
            lock (this)
            {
                // Calling without an open session throws instead of returning FAIL.
                if (!connected)
                    throw new AlreadyDisconnectedException();

                Timestamp sentTimestamp = new Timestamp(DateTime.Now);
                Timestamp receivedTimestamp = null;
                object[] inputValues = null;
                MessageItem[] requestItems = null;
                byte[] buffer = null;
                byte[] extractedMessage = null;
                object[] outputValues = null;
                MessageItem[] answerItems = null;
                int pos = 0;

                inputValues = new object[] {
                    SG4ESystemConnected.getDongle().SerialNumber
                };

                requestItems = new MessageItem[] {
                       new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    };

                buffer = new Message(requestItems).toArray(inputValues);
                // Same framing as the open request, with the close-request type ID.
                Utils.packMessage(buffer, new TypeID(DGL_CONNECTION_CLOSE_REQUEST_TYPE_ID), sentTimestamp, SEED_SEND, out buffer);


                try
                {
                    sendOnStream(lcDongleCommandsClient.GetStream(), buffer);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    disconnectionEndCommon();
                    return CommandResult.FAIL;
                }

                try
                {
                    receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    disconnectionEndCommon();
                    return CommandResult.FAIL;
                }

                try
                {
                    Utils.unpackMessage(buffer, new TypeID(DGL_CONNECTION_CLOSE_ANSWER_TYPE_ID), out receivedTimestamp, SEED_RECEIVE, out extractedMessage, out buffer);

                    // A differing timestamp returns FAIL directly instead of throwing, so the
                    // catch below and its teardown are not reached.
                    if (!receivedTimestamp.Equals(sentTimestamp))
                    {
                        sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                        return CommandResult.FAIL;
                    }
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    disconnectionEndCommon();
                    return CommandResult.FAIL;
                }

                // The close answer holds only the echoed dongle serial.
                answerItems = new MessageItem[] {
                       new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                    };

                try
                {
                    extractedMessage = new Message(answerItems).parse(extractedMessage, out outputValues);
                }
                catch (Exception e)
                {
                    sendReceiveFailed(e);
                    disconnectionEndCommon();
                    return CommandResult.FAIL;
                }

                pos = 0;
                SerialNumber dongleSerialNumberReceived = (SerialNumber)outputValues[pos++];

                // The echoed serial must equal the connected dongle's serial before teardown
                // proceeds.
                if (!dongleSerialNumberReceived.Equals(SG4ESystemConnected.getDongle().SerialNumber))
                {
                    sendReceiveFailed(new SafetyProtocolNoConsistencyException());
                    return CommandResult.FAIL;
                }

                disconnectionEndCommon();
                return CommandResult.SUCCESS;
            }
        }

        /// <summary>
        /// Common actions to all disconnection situations
        /// </summary>
        protected void disconnectionEndCommon()
        {

            //Stop threads
            if (SG4ESystemConnected.getLightCurtains().Count != 0)
                onLineMonitoringStop = true;

            // The dongle state thread exists for every open session, so its stop flag is raised
            // unconditionally, unlike the monitoring flag above.
            dongleStateCycleStop = true;

            if (SG4ESystemConnected.getLightCurtains().Count != 0)
            {
                try
                {
                    // Abort exceptions are absorbed so the sockets are still closed and the fields
                    // reset even when aborting fails.
                    onLineMonitoringThread.Abort();
                }
                catch (Exception)
                {
                    //Absorb this Exception
                }

            }

            try
            {
                // Absorbed for the same reason as the monitoring thread abort.
                dongleStateCycleThread.Abort();
            }
            catch (Exception) {
                //Absorb this Exception
            }

            //Close the connection
            lcDongleCommandsClient.Close();
            // All three clients are closed without null checks, which relies on connect having
            // opened all three.
            lcStateClient.Close();
            dongleStateClient.Close();

            //Return to the initial attribute values
            onLineMonitoringThread = null;
            // Fields return to null so a later connect starts from the same state as the first.
            dongleStateCycleThread = null;
            dongleStateClient = null;
            lcStateClient = null;
            lcDongleCommandsClient = null;

            // IsConnected is cleared on the system object before the driver drops its reference,
            // so callers holding that object see it disconnected.
            SG4ESystemConnected.IsConnected = false;
            SG4ESystemConnected = null;
            connected = false;

            // DISCONNECTED is raised only after all state is cleared, so listeners observe a fully
            // torn-down driver.
            OnDriverStateUpdated(new DriverStateEventArgs(INFO_MODEL_COMMAND_RESULT.PASS,DRIVER_STATE.DISCONNECTED));
        }

        /// <summary>
        /// Reset method. Do not establish DISCONECTED state.
        /// </summary>
        /// <returns>Reset Failed or Succeeded state</returns>
        protected CommandResult reset()
        {

            // Same timestamp echo scheme as connect and disconnect: the value sent must come back
            // unchanged.
            Timestamp sentTimestamp = new Timestamp(DateTime.Now);
            Timestamp receivedTimestamp = null;
            object[] inputValues = null;
            MessageItem[] requestItems = null;
            byte[] buffer = null;
            byte[] extractedMessage = null;
            object[] outputValues = null;
            MessageItem[] answerItems = null;
            int pos = 0;

            inputValues = new object[] {
                SG4ESystemConnected.getDongle().SerialNumber
            };

            requestItems = new MessageItem[] {
                   new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                };

            buffer = new Message(requestItems).toArray(inputValues);
            // Uses the reset-after-configuration type IDs on the existing commands socket; every
            // failure below returns FAIL without closing sockets or changing the connected flag.
            Utils.packMessage(buffer, new TypeID(RESET_AFTER_CONFIGURATION_REQUEST), sentTimestamp, SEED_SEND, out buffer);


            try
            {
                sendOnStream(lcDongleCommandsClient.GetStream(), buffer);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.FAIL;
            }

            try
            {
                receiveOnStream(lcDongleCommandsClient.GetStream(), out buffer);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.FAIL;
            }

            try
            {
                Utils.unpackMessage(buffer, new TypeID(RESET_AFTER_CONFIGURATION_ANSWER), out receivedTimestamp, SEED_RECEIVE, out extractedMessage, out buffer);

                // A differing echo is raised as SafetyProtocolTimestampException so it is reported
                // through the same catch as unpacking errors.
                if (!receivedTimestamp.Equals(sentTimestamp))
                    throw new SafetyProtocolTimestampException();
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.FAIL;
            }

            answerItems = new MessageItem[] {
                   new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                };

            try
            {
                extractedMessage = new Message(answerItems).parse(extractedMessage, out outputValues);
            }
            catch (Exception e)
            {
                sendReceiveFailed(e);
                return CommandResult.FAIL;
            }

            pos = 0;
            SerialNumber dongleSerialNumberReceived = (SerialNumber)outputValues[pos++];

            // Success clears lastException and raises CONNECTED again, so listeners see the
            // session continuing after the reset.
            lastException = null;
            OnDriverStateUpdated(new DriverStateEventArgs(INFO_MODEL_COMMAND_RESULT.PASS, DRIVER_STATE.CONNECTED));

            return CommandResult.SUCCESS;
        }
    }
}
