/*
 * Describes SG4E network adapter and light curtain hardware to the driver layer. It holds the
 * message type IDs, the TCP port and timeout constants, and the fields for connection state,
 * events and worker threads that the other parts of this partial class use. parseSafetySystem
 * turns a discovered device byte stream into an SG4ESafetySystem. It first reads a header of
 * connection, adapter identification and cascade count, then reads one identification and location
 * block for each light curtain. The ConnectedSafetySystem property locks on the driver instance
 * and throws unless it is connected.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using SafetyProtocol;
using SafetySystemModel;
using SafetyManagers.DeviceManager.Driver;

using SG4E.SGDongleModel;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;

namespace SG4E.SG4EDriver
{
   /**
    * @brief Concrete implementation of SafetyDriver
    */
   public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
   {
      #region PROTOCOL_MESSAGE_CONSTANTS
      /// <summary>
      /// Light curtain message type IDs. In each request/answer pair shown, the answer ID is the
      /// request ID plus one, for example 0x01/0x02 and 0x30/0x31.
      /// </summary>
      protected const byte LC_CONFIGURATION_WRITE_REQUEST_TYPE_ID = 0x03;
      protected const byte LC_CONFIGURATION_WRITE_ANSWER_TYPE_ID = 0x04;
      protected const byte LC_CONFIGURATION_READ_REQUEST_TYPE_ID = 0x01;
      protected const byte LC_CONFIGURATION_READ_ANSWER_TYPE_ID = 0x02;
      protected const byte LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST_TYPE_ID = 0x10;
      protected const byte LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER_TYPE_ID = 0x11;
      protected const byte LC_STATE_READ_ANSWER_TYPE_ID = 0x22;
      protected const byte LC_TEACH_IN_REQUEST_TYPE_ID = 0x30;
      protected const byte LC_TEACH_IN_RESULT_TYPE_ID = 0x31;
      protected const byte LC_PROGRAMMING_LOG_REQUEST_TYPE_ID = 0x40;
      protected const byte LC_PROGRAMMING_LOG_ANSWER_TYPE_ID = 0x41;
      /// <summary>
      /// Type IDs for messages addressed to the network adapter. Requests are even and answers odd.
      /// </summary>
      protected const byte DGL_CONFIGURATION_READ_REQUEST_TYPE_ID = 0x90;
      protected const byte DGL_CONFIGURATION_READ_ANSWER_TYPE_ID = 0x91;
      protected const byte DGL_CONFIGURATION_WRITE_REQUEST_TYPE_ID = 0x92;
      protected const byte DGL_CONFIGURATION_WRITE_ANSWER_TYPE_ID = 0x93;
      protected const byte DGL_STATE_READ_REQUEST_TYPE_ID = 0xA0;
      protected const byte DGL_STATE_READ_ANSWER_TYPE_ID = 0xA1;
      protected const byte DGL_CONNECTION_OPEN_REQUEST_TYPE_ID = 0xB2;
      protected const byte DGL_CONNECTION_OPEN_ANSWER_TYPE_ID = 0xB3;
      protected const byte DGL_CONNECTION_CLOSE_REQUEST_TYPE_ID = 0xB4;
      protected const byte DGL_CONNECTION_CLOSE_ANSWER_TYPE_ID = 0xB5;
      protected const byte DGL_LOG_READ_REQUEST = 0xC0;
      protected const byte DGL_LOG_READ_ANSWER = 0xC1;
      protected const byte DGL_LOG_ERASE_REQUEST = 0xC2;
      protected const byte DGL_LOG_ERASE_ANSWER = 0xc3;
      protected const byte DGL_REPORTS_REPOSITORY_READ_REQUEST = 0xD0;
      protected const byte DGL_REPORTS_REPOSITORY_READ_ANSWER = 0xD1;
      protected const byte DGL_REPORTS_REPOSITORY_ERASE_REQUEST = 0xD2;
      protected const byte DGL_REPORTS_REPOSITORY_ERASE_ANSWER = 0xd3;
      protected const byte DGL_LC_CONFIGURATION_READ_REQUEST = 0xD4;
      protected const byte DGL_LC_CONFIGURATION_READ_ANSWER = 0xD5;
      protected const byte DGL_LC_CONFIGURATION_WRITE_REQUEST = 0xD6;
      protected const byte DGL_LC_CONFIGURATION_WRITE_ANSWER = 0xD7;
      protected const byte DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST = 0xD8;
      protected const byte DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER = 0xD9;
      protected const byte DGL_LC_CONFIGURATION_ERASE_REQUEST = 0xDA;
      protected const byte DGL_LC_CONFIGURATION_ERASE_ANSWER = 0xDB;
      /// <summary>
      /// The reset pair does not follow the even/odd rule of the adapter IDs above: the request is
      /// 0xFF and the answer is 0xEE.
      /// </summary>
      protected const byte RESET_AFTER_CONFIGURATION_REQUEST = 0xFF;
      protected const byte RESET_AFTER_CONFIGURATION_ANSWER = 0xEE;
      protected const byte LC_CONFIGURATION_READ_ANSWER_TYPE_ID_DONGLE_RESERVED = 0x62;
      protected const byte LC_CONFIGURATION_PASSWORD_WRITE_REQUEST = 0x05;
      protected const byte LC_CONFIGURATION_PASSWORD_WRITE_ANSWER = 0x06;
      protected const byte DGL_LC_CONFIGURATION_PASSWORD_WRITE_REQUEST = 0xDC;
      protected const byte DGL_LC_CONFIGURATION_PASSWORD_WRITE_ANSWER = 0xDD;
      protected const uint SEED_SEND = 0x00000000;
      protected const uint SEED_RECEIVE = 0xFFFFFFFF;
      #endregion
      
      #region NETWORK_PROTOCOL_CONSTANTS
      /// <summary>
      /// The three TCP ports are consecutive: light curtain state on 36910, commands on 36911 and
      /// adapter state on 36912. The timeouts are in milliseconds.
      /// </summary>
      protected const ushort DONGLE_STATE_PORT = 36912;
      protected const ushort DONGLE_STATE_SOCKET_RECEIVE_TIMEOUT_MS = 3000;
      protected const ushort LIGHT_CURTAINS_STATE_PORT = 36910;
      /// <summary>
      /// If this value is assigned to a .NET socket receive timeout, 0 means the receive waits with
      /// no time limit.
      /// </summary>
      protected const ushort LIGHT_CURTAINS_STATE_SOCKET_RECEIVE_TIMEOUT_MS = 0;
      protected const ushort COMMANDS_PORT = 36911;
      protected const ushort COMMANDS_SOCKET_SEND_TIMEOUT_MS = 1000;
      /// <summary>
      /// Command answers may take up to 15 s to arrive, while a send is given only 1 s.
      /// </summary>
      protected const ushort COMMANDS_SOCKET_RECEIVE_TIMEOUT_MS = 15000;
      #endregion
      
      #region DRIVER_STATUS
      /// <summary>
      /// Fields are protected so the other parts of this partial class can share them.
      /// ConnectedSafetySystem reads connected and SG4ESystemConnected while holding lock(this).
      /// </summary>
      protected SG4ESafetySystem SG4ESystemConnected;
      protected SG4ECascadeReportCloner dongleTemporaryReport;
      protected SafetySystemModel.User user;
      protected SafetyProtocolInvalidPassword invalidPassword;
      protected Exception lastException;
      protected Boolean connected;
      protected SafetySystemModel.SoftwareVersion configurationProtectionEnabledDongleFWVersion;
      protected SafetySystemModel.SoftwareVersion configurationProtectionEnabledLCFWVersion;
      #endregion

      #region SAFETY_DRIVER_EVENTS
      /// <summary>
      /// Both events start as null, so code that raises them must check for subscribers first.
      /// </summary>
      public event EventHandler<DeviceStateEventArgs> DeviceStateUpdated = null;
      public event EventHandler<DriverStateEventArgs> DriverStateUpdated = null;
      #endregion

      #region DONGLE_STATE_CYCLE
      /// <summary>
      /// Adapter state polling uses its own client and thread. The shown code only initializes
      /// them.
      /// </summary>
      protected TcpClient dongleStateClient = null;
      protected Thread dongleStateCycleThread = null;
      protected Boolean dongleStateCycleStop = false;
      #endregion
      #region LC_STATE_CYCLE
      protected TcpClient lcStateClient = null;
      #endregion
      #region ONLINE_MONITORING_CYCLE
      protected Thread onLineMonitoringThread = null;
      protected Boolean onLineMonitoringStop = false;
      #endregion

      #region ONLINE_COMMANDS
      protected TcpClient lcDongleCommandsClient = null;
      /// <summary>
      /// This property is an explicit interface member, so callers reach it only through an
      /// ISafetyDriverCommands reference.
      /// </summary>
      SafetySystem ISafetyDriverCommands.ConnectedSafetySystem
      {
         get
         {
            // The lock keeps the connected check and the returned system consistent with any other
            // code that locks on the same driver instance.
            lock (this)
            {
               if (!connected)
                  throw new NotConnectedException();
               return this.SG4ESystemConnected;
            }
         }
      }
      #endregion

      /// <summary>
      /// A new driver starts disconnected, so ConnectedSafetySystem throws NotConnectedException
      /// until connected becomes true.
      /// </summary>
      public SG4EDriver()
      {
         SG4ESystemConnected = null;
         dongleTemporaryReport = null;
         user = null;
         lastException = null;
         connected = false;
      }

      #region HELPER_FUNCTION
      /**
       * @brief Get the last exception occurred
       */
      Exception ISafetyDriver.getLastException()
      {
         // Returns null until some operation stores an exception here.
         return lastException;
      }
      SafetyProtocolInvalidPassword ISafetyDriver.getSafetyProtocolInvalidPassword()
      {
         return invalidPassword;
      }
      /// <summary>
      /// Both firmware versions are only stored here. Nothing in this file reads them.
      /// </summary>
      void ISafetyDriver.SetConfigurationProtectionEnabledDongleFWVersion(SoftwareVersion version)
      {
         configurationProtectionEnabledDongleFWVersion = version;
      }
      void ISafetyDriver.SetConfigurationProtectionEnabledLCFWVersion(SoftwareVersion version)
      {
         configurationProtectionEnabledLCFWVersion = version;
      }
      SafetySystem ISafetyDriver.parseSafetySystem(byte[] discoveredDeviceStream)
      {
         // The timestamp is taken when parsing starts and is not used further.
         SafetyProtocol.Timestamp timestamp = new Timestamp(System.DateTime.Now);

         byte[] data = null;
         object[] resultsItems = null;
         MessageItem[] requestedMessageItem = null;
         int resultsItemsCounter = 0;
         //parse the stream
          {                
                // The header must contain exactly these three sub-blocks in this order. The casts
                // below read resultsItems by that same position.
                requestedMessageItem = new MessageItem[]
                                        {
                                            new MessageItem(new SG4EConnectionMessageSubBlock()),
                                            new MessageItemComplemented(new SG4ESystemDGLIdentificationMessageSubBlock()),
                                            new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock())
                                        };

                 data = discoveredDeviceStream;

                try
                {
                    // The array that parse returns is used as the input to the next parse, so
                    // later blocks read the stream where this one stopped.
                    data = new SafetyProtocol.Message(requestedMessageItem).parse(data, out resultsItems);
                }
                catch (Exception)
                {
                    // Any parse failure, whatever its exception type, is turned into
                    // InvalidDiscoveredDeviceStreamException. The original exception is discarded.
                    throw new InvalidDiscoveredDeviceStreamException();
                }
                resultsItemsCounter = 0;
                // The system is later flagged as true, meaning not available, for every connection
                // availability other than AVAILABLE.
                SG4EConnection connection = (SG4EConnection)resultsItems[resultsItemsCounter++];
                SGDongle dongle = (SGDongle)resultsItems[resultsItemsCounter++];
                SG4ESystemCascadeTotalNumber totalLCConnected = (SG4ESystemCascadeTotalNumber)resultsItems[resultsItemsCounter++];

                List<SG4ELightCurtain> lightCurtains = new List<SG4ELightCurtain>();
                Location dongleLocation = new Location();
                // If the cascade count is 0, no light curtain block is read. The system is then
                // built by the overload that takes no location.
                for (int index = 0; index < totalLCConnected.getValue(); index++)
                {                    
                    //parse the stream
                     {
                      
                         // Each identification block receives both the position of the current
                         // index and the position of the last index (count minus one). For
                         // example, with 3 curtains, indexes 0, 1 and 2 are each parsed against
                         // the position of index 2.
                         requestedMessageItem = new MessageItem[]
                                              {
                                                  new MessageItemComplemented(new SG4ESystemLCIdentificationMessageSubBlock(
                                                                SG4ESafetySystem.getCascadePositionFromIndex(index),
                                                                SG4ESafetySystem.getCascadePositionFromIndex(totalLCConnected.getValue() - 1))),
                                                  new MessageItem(new SG4ELocationMessageSubBlock()),
                                              };

                        try
                        {
                            data = new SafetyProtocol.Message(requestedMessageItem).parse(data, out resultsItems);
                        }
                        catch (Exception)
                        {
                            throw new InvalidDiscoveredDeviceStreamException();
                        }
                        resultsItemsCounter = 0;
                        SG4ELightCurtain lc = (SG4ELightCurtain)resultsItems[resultsItemsCounter++];
                        // dongleLocation is overwritten on every pass, so the system receives the
                        // location read with the last light curtain. The initial new Location() is
                        // never returned, because the location overload is used only when at least
                        // one curtain was read.
                        dongleLocation = (Location)resultsItems[resultsItemsCounter++];
                        lightCurtains.Add(lc);
                    }
                }


                //outputs
                if (lightCurtains.Count != 0)
                    return new SG4ESafetySystem(
                        dongle,
                        lightCurtains,
                        dongleLocation,
                        (connection.Availability == SG4EConnection.CONNECTION_AVAILABILITY.AVAILABLE) ? false : true);
                else
                    return new SG4ESafetySystem(
                        dongle,
                        lightCurtains,
                        (connection.Availability == SG4EConnection.CONNECTION_AVAILABILITY.AVAILABLE) ? false : true);
            }
        }
        
        /// <summary>
        /// A new SG4ESeriesID instance is created on every call.
        /// </summary>
        SeriesID ISafetyDriver.getSeriesID()
        {
            return new SG4ESeriesID();
        }
        #endregion
    }
}
