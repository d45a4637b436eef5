/*
 * Writes a cloning template to every light curtain in the cascade over the dongle command
 * connection, and runs two receive loops that read state frames from the light-curtain and dongle
 * state connections. The template write runs under the instance lock. When the dongle firmware is
 * recent enough, it first writes the configuration password. It then sends one write request per
 * configuration, unpacks each answer and checks its timestamp, parses it and checks the echoed
 * fields, and stores the echoed configurations as a report. Every failure path goes through
 * sendReceiveFailed, receiveFailed or dongleStateCycleFail. These record the first exception in
 * the shared lastException, raise a PENDING state event and reset device states through
 * driverErrorState. Once lastException is set, later template writes return KO at once and
 * sendOnStream stops raising its state events.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections.Generic;
using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using SafetySystemModel;
using SG4E.SG4ELightCurtainModel;
using SG4E.SGDongleModel;
using SG4E.SG4ESafetyProtocol;
using SafetyManagers;
using System.Linq;

namespace SG4E.SG4EDriver
{
  public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
  {            
    #region SAFETY DRIVER COMMANDS INTERFACE METHOD IMPLEMENTATION    
    /// <summary>
    /// Writes the cloning template to every curtain in the cascade through the dongle. Returns OK
    /// only if every answer matches the request; any mismatch or I/O error returns KO. Throws only
    /// when not connected or when the user is neither MANUFACTURER nor INTEGRATOR.
    /// </summary>
    CommandResult ISafetyDriverCommands.writeSafetySystemCloningConfigurationTemplateReportRepository(SafetySystemConfigurationReportCloner report)
    {
      // Holding the lock on this instance for the whole exchange keeps the request/answer pairs on
      // the shared command stream from interleaving with any other caller that locks the same
      // instance.
      lock (this)
      {
        // The connection and user checks come before the lastException check, so these two cases
        // throw even when the driver is already in error.
        if (!connected)
          throw new NotConnectedException();

        // Verify if connected user is allowed to reload settings
        if ((!user.getUserType().Equals(UserType.MANUFACTURER)) && (!user.getUserType().Equals(UserType.INTEGRATOR)))
          throw new UserNotAllowedException();

        // Verify if the dongle is not in error state
        if (lastException != null)
          return CommandResult.KO;

        // Verify if the driver is not currently being reloaded
        if (dongleTemporaryReport != null)
        {
          // sendReceiveFailed records this exception in lastException if none is set yet, so later
          // calls also fail at the earlier lastException check. This method assigns
          // dongleTemporaryReport itself on success, so a second call finds it non-null and fails
          // here.
          sendReceiveFailed(new SafetyProtocolNoConsistencyException());
          return CommandResult.KO;
        }


        // Set identifiers
        Timestamp            tStart      = new Timestamp(System.DateTime.Now);

        // Set dongle & light curtains start values for the configuration report
        Timestamp            tRet;
        // These buffers are reused by the password exchange and by every loop iteration; each is
        // overwritten before it is read.
        Object[]             argsSnd     = null;
        MessageItem[]        msgItemSnd  = null;
        byte[]               msgSnd      = null;
        byte[]               msgRet      = null;
        byte[]               payload       = null;
        Object[]             argsRet     = null;
        MessageItem[]        msgItemRet  = null;
        int                  i           = 0;

        // These three start null and take the values echoed by the first curtain, and every later
        // curtain must echo equal values. ConfigGUIInformation and templateLocation go into the
        // final report; ProgrammingId is only compared.
        SafetySystemProgrammingID ProgrammingId = null;
        ConfigurationGUIInformation ConfigGUIInformation = null;
        Location templateLocation = null;
        List<SG4EConfiguration> templateConfigurations = new List<SG4EConfiguration>();
        // Verify if protection enabled is present
        if (!SG4ESystemConnected.getDongle().FirmwareVersion.OlderThan(configurationProtectionEnabledDongleFWVersion))
        {
          // The password step runs only when the dongle firmware is not older than
          // configurationProtectionEnabledDongleFWVersion. password_old wraps the dongle's
          // OldPassword exactly as stored, and its CRC32 is what the echoed old password is later
          // compared with.
          SG4ELCConfigurationPassword password_new = new SG4ELCConfigurationPassword(SG4ESystemConnected.getDongle().NewPassword);
          SG4ELCConfigurationPassword password_old = new SG4ELCConfigurationPassword(SG4ESystemConnected.getDongle().OldPassword);
          String old_pw_string = String.Empty;
          // A null or empty stored old password is sent as String.Empty, so the request always
          // carries a non-null string.
          if (SG4ESystemConnected.getDongle().OldPassword != null && SG4ESystemConnected.getDongle().OldPassword != String.Empty)
          {
          	old_pw_string = SG4ESystemConnected.getDongle().OldPassword;
          }
          // Prepare args for serial write request
          argsSnd    = new Object[] {SG4ESystemConnected.getDongle().SerialNumber,
                                    new SG4ELCConfigurationPassword(old_pw_string),
                                    password_new };
          
          // Prepare message items for serial write request
          msgItemSnd = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                                          new MessageItemComplemented(new SG4EOldPasswordMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ENewPasswordMessageSubBlock())};

          // Pack message for serial write request
          msgSnd     = new Message(msgItemSnd).toArray(argsSnd);
          
          // Complete serial write request
          Utils.packMessage(msgSnd, new TypeID(DGL_LC_CONFIGURATION_PASSWORD_WRITE_REQUEST), tStart, SEED_SEND, out msgSnd);            
          
          // Send message for serial write request
          try
          {
        	     // Each byte is logged as two uppercase hex digits plus a space, so bytes 0x0A and
        	     // 0xFF give "0A FF ".
        	     SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING: DGL LC configuration password write request, sending following bytes:"); 
        	     String toLog="";
        	     for (int j=0;j<msgSnd.Length;j++)
        	     {
        	     	toLog +=  msgSnd[j].ToString("X2") + " ";
        	     }
        	     		SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING:      " + toLog);
            // Any exception from GetStream or the write is recorded through sendReceiveFailed and
            // turns into KO, so nothing is left half-handled on the stream.
            sendOnStream(lcDongleCommandsClient.GetStream(), msgSnd);
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }

          // Receive message for serial write answer
          try
          {          	
            // The answer bytes are logged only after receiveOnStream returns, so a failed receive
            // skips the log and goes straight to the catch.
            receiveOnStream(lcDongleCommandsClient.GetStream(), out msgRet);  
              SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED: DGL LC configuration password write answer, received following bytes:"); 
        	     String toLog="";
        	     for (int j=0;j<msgRet.Length;j++)
        	     {
        	     	toLog +=  msgRet[j].ToString("X2") + " ";
        	     }
        	     SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVED:     " + toLog);
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }

          // Unpack answer
          try
          {
            // The answer is unpacked against the expected answer type ID and SEED_RECEIVE, which
            // yields its timestamp and payload. The timestamp must equal tStart, the value put
            // into the request, and a mismatch is thrown so the same catch reports it.
            Utils.unpackMessage(msgRet, new TypeID(DGL_LC_CONFIGURATION_PASSWORD_WRITE_ANSWER), out tRet, SEED_RECEIVE, out payload, out msgRet);
            if (!tRet.Equals(tStart))
              throw new SafetyProtocolTimestampException();
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }


          // Prepare parsing of answer
          msgItemRet = new MessageItem[]    {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()), 
                                            new MessageItemComplemented(new SG4EOldPasswordMessageSubBlock()), 
                                            new MessageItemComplemented(new SG4ENewPasswordMessageSubBlock())};

          // Parse answer from dongle
          try
          {            
            // The answer is parsed with the same three sub-blocks, in the same order, as the
            // request; argsRet holds the values in that order, and the casts below depend on it.
            payload = new Message(msgItemRet).parse(payload, out argsRet);
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }
          
          // Indexes for easier accessing to parameters
          i = 0;
          
          // dgl-LC config pwd write answer serial number
          SerialNumber dongleSerialNumber = (SerialNumber)argsRet[i++];

          // dgl-LC previously set password
          SG4ELCConfigurationPassword dongleResult_oldPassword = (SG4ELCConfigurationPassword)argsRet[i++];

          // dgl-LC passwrod set by this command
          SG4ELCConfigurationPassword dongleResult_newPassword = (SG4ELCConfigurationPassword)argsRet[i++];

          // Verify if infacts the previous set password was to the same as the sent one          
          if (password_old.getPasswordCRC32() != dongleResult_oldPassword.getPasswordCRC32())
          {
            // Passwords are compared by CRC32, not by text. The final constructor argument is
            // false for this old-password mismatch and true for the new-password one below.
            sendReceiveFailed(new SafetyProtocolPasswordMismatchException(dongleSerialNumber, new SerialNumber(),
                                                                          password_old.getPasswordCRC32(), dongleResult_oldPassword.getPasswordCRC32(), false));
            return CommandResult.KO;
          }
          
          // Verify if the password has been corretly set
          if (password_new.getPasswordCRC32() != dongleResult_newPassword.getPasswordCRC32())
          {
            sendReceiveFailed(new SafetyProtocolPasswordMismatchException(dongleSerialNumber, new SerialNumber(),
                                                                          password_new.getPasswordCRC32(), dongleResult_newPassword.getPasswordCRC32(), true));
            return CommandResult.KO;
          }
        }
        

        
        // Set configuration to all LCs (always dongle & LC channel, no power bloc channel required for LC cascaded raw local configuration change)
        for (int j = 0; j < report.SafetySystemConfiguration.Configurations.Count; j++)        
        {
          // Check if not NPN & EDM for both
          if (((report.SafetySystemConfiguration.Configurations.ElementAt(j)) as SG4EConfigurationACMCommon).getEDMEnable()
            == SG4EConfigurationACMCommon.EDMEnable.ENABLED)
          {
          	// Before anything is sent for a curtain, a configuration with EDM enabled and NPN
          	// selected is rejected. Curtains earlier in the list have already been written by
          	// then. For example, if index 2 fails this check, indexes 0 and 1 stay written and the
          	// call returns KO.
          	if (((report.SafetySystemConfiguration.Configurations.ElementAt(j)) as SG4EConfigurationACMCommon).getPnpNpnSelection()
          	     == SG4EConfigurationACMCommon.PNPNPNSelection.NPN)
          	{
          	  sendReceiveFailed(new SafetyProtocolNoConsistencyException());
              return CommandResult.KO;
          	}
          }
          
          // Prepare args for serial write request
          argsSnd    = new Object[] {SG4ESystemConnected.getDongle().SerialNumber,
                                    new SerialNumber(),
                                    new SG4ECascadePosition((report.SafetySystemConfiguration.Configurations.ElementAt(j) as SG4EConfigurationACMCommon).getCascadePosition()),
                                    report.SafetySystemConfiguration.Configurations.ElementAt(j),
                                    report.SafetySystemConfiguration.Configurations.ElementAt(j).getConfigurationID(),
                                    new ConfigurationDeviceInformation(),
                                    report.ProgrammingGUIInformation,
                                    report.Location,
                                    new SafetySystemProgrammingID() };          
          
          // Prepare message items for serial write request
          msgItemSnd = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCConfigurationMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCConfigurationIDMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                                          new MessageItem(new SG4ELocationMessageSubBlock()),
                                          new MessageItemComplemented(new SG4ELCSafetySystemProgrammingIDMessageSubBlock())};

          // Pack message for serial write request
          msgSnd     = new Message(msgItemSnd).toArray(argsSnd);
          
          // Complete serial write request
          Utils.packMessage(msgSnd, new TypeID(DGL_LC_CONFIGURATION_WRITE_REQUEST), tStart, SEED_SEND, out msgSnd);            
          
          // Send message for serial write request
          try
          {
        	     // The loop index j is logged with each frame so the hex dumps can be matched to
        	     // their curtain.
        	     SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING " + j.ToString() + ": DGL LC configuration write request, sending following bytes:"); 
        	     String toLog="";
        	     for (int k=0;k<msgSnd.Length;k++)
        	     {
        	     	toLog +=  msgSnd[k].ToString("X2") + " ";
        	     }
        	     		SafetyManagers.LogManager.Instance.persistentAndVolatileLog("SENDING " + j.ToString() + ":     " + toLog);

            // The request goes out on the same command stream as the password exchange and reuses
            // tStart as its timestamp, so every answer in this call must echo that one value.
            sendOnStream(lcDongleCommandsClient.GetStream(), msgSnd);
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }

          // Receive message for serial write answer
          try
          {
            // The receive waits on the command stream for this curtain's answer before the next
            // curtain is sent, so requests and answers stay strictly paired.
            receiveOnStream(lcDongleCommandsClient.GetStream(), out msgRet);            
              SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVING " + j.ToString() + ": DGL LC configuration write answer, received following bytes:"); 
        	     String toLog="";
        	     for (int k=0;k<msgRet.Length;k++)
        	     {
        	     	toLog +=  msgRet[k].ToString("X2") + " ";
        	     }
        	     SafetyManagers.LogManager.Instance.persistentAndVolatileLog("RECEIVING " + j.ToString() + ":     " + toLog);
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }

          // Unpack answer
          try
          {
            // The unpack and timestamp check work as in the password exchange, but expect
            // DGL_LC_CONFIGURATION_WRITE_ANSWER.
            Utils.unpackMessage(msgRet, new TypeID(DGL_LC_CONFIGURATION_WRITE_ANSWER), out tRet, SEED_RECEIVE, out payload, out msgRet);
            if (!tRet.Equals(tStart))
              throw new SafetyProtocolTimestampException();
          }
          catch (Exception e)
          {
            sendReceiveFailed(e);
            return CommandResult.KO;
          }


          // Prepare parsing of answer
          msgItemRet = new MessageItem[]    {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCConfigurationMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCConfigurationIDMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCConfigurationDeviceInformationMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCConfigurationGUIInformationMessageSubBlock()),
                                             new MessageItem(new SG4ELocationMessageSubBlock()),
                                             new MessageItemComplemented(new SG4ELCSafetySystemProgrammingIDMessageSubBlock())};
          
          // Parse answer from dongle
          try
          {            
            // A parse failure here is reported through dongleStateCycleFail rather than
            // sendReceiveFailed. That handler records, logs and resets state in the same way, but
            // ignores ThreadAbortException and logs a different prefix.
            payload = new Message(msgItemRet).parse(payload, out argsRet);
          }
          catch (Exception e)
          {
            dongleStateCycleFail(e);
            return CommandResult.KO;
          }
          
          // Indexes for easier accessing to parameters
          i = 0;
          
          // dgl-LC config write answer serial number
          SerialNumber dglSerialNumber = (SerialNumber)argsRet[i++];

          // gDongle-LC answer serial number
          SerialNumber repliedDongleLcSerialNumber = (SerialNumber)argsRet[i++];

          // gDongle-LC answer cascade position
          SG4ECascadePosition repliedDongleLcCascPos = (SG4ECascadePosition)argsRet[i++];

          // gDongle-LC answer configuration
          SG4EConfiguration lcConfig = (SG4EConfiguration)argsRet[i++];

          // gDongle-LC answer ID
          ConfigurationID lcConfigId = (SafetySystemModel.ConfigurationID)argsRet[i++];

          // gDongle-LC answer device information
          ConfigurationDeviceInformation lcDevInfo = (ConfigurationDeviceInformation)argsRet[i++];

          // gDongle-LC answer GUI information
          ConfigurationGUIInformation lcGUIInfo = (ConfigurationGUIInformation)argsRet[i++];

          // First LC indicates the GUI information
          if (!(ConfigGUIInformation == null))
          {
            // On the first curtain ConfigGUIInformation is still null, so that curtain's GUI
            // information is taken. Each later curtain must echo an equal value, or the call
            // fails.
            if (!lcGUIInfo.Equals(ConfigGUIInformation))
            {
              sendReceiveFailed(new SafetyProtocolNoConsistencyException());
              return CommandResult.KO;
            }
            else ConfigGUIInformation = lcGUIInfo;
          }
          else ConfigGUIInformation = lcGUIInfo;
          // Location
          Location lcLocation = (Location)argsRet[i++];

          // The echoed location follows the same first-curtain-then-must-match pattern as the GUI
          // information.
          if (!(templateLocation == null))
          {
            if (!lcLocation.Equals(templateLocation))
            {
              sendReceiveFailed(new SafetyProtocolNoConsistencyException());
              return CommandResult.KO;
            }
            else templateLocation = lcLocation;
          }
          else templateLocation = lcLocation;
          // The ninth and last parsed value is the programming ID, which follows the same
          // first-curtain-then-must-match pattern.
          SafetySystemProgrammingID lcProgrammingId = (SafetySystemProgrammingID)argsRet[i++]; 
          if (!(ProgrammingId == null))
          {
            if (!lcProgrammingId.Equals(ProgrammingId))
            {
              sendReceiveFailed(new SafetyProtocolNoConsistencyException());
              return CommandResult.KO;
            }
            else ProgrammingId = lcProgrammingId;
          }
          else ProgrammingId = lcProgrammingId;
          // Verify if infacts the setted serial number corresponds to the actual one
          if (!dglSerialNumber.Equals(SG4ESystemConnected.getDongle().SerialNumber))
          {
            // The dongle serial number echoed in the answer must be the connected dongle's.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if infacts the setted serial number corresponds to invalid
          if (!repliedDongleLcSerialNumber.Equals(new SerialNumber()))
          {
            // The curtain serial number was sent as a default SerialNumber, and the answer must
            // echo that same default value.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if infacts the setted cascade position corresponds to the actual one
          if (!repliedDongleLcCascPos.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex(j)))
          {
            // The request carried the configuration's own cascade position, but the answer is
            // checked against the position derived from the loop index j. The configuration list
            // order must therefore match the cascade order; for example, the configuration at
            // index 1 must name the second position.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if infacts the setted configuration ID corresponds to the received configuration
          if (!lcConfigId.Equals(lcConfig.getConfigurationID()))
          {
            // The configuration ID sent separately must equal the ID inside the echoed
            // configuration.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if infacts the setted GUI information corresponds to the actual one
          if (!lcGUIInfo.Equals(report.ProgrammingGUIInformation))
          {
            // Every curtain's GUI information must equal the report's, not only match the first
            // curtain's.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if infacts the setted location corresponds to the actual one
          if (!lcLocation.Equals(report.Location))
          {
            // Every curtain's location must equal the report's location.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // Verify if the programming ID corresponds to the invalid programming ID
          if (!lcProgrammingId.Equals(new SafetySystemProgrammingID()))
          {
            // The programming ID was sent as a default SafetySystemProgrammingID, and the answer
            // must echo that default.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          if (!lcDevInfo.Equals(new ConfigurationDeviceInformation()))
          {
            // The device information was sent as a default ConfigurationDeviceInformation, and the
            // answer must echo that default.
            sendReceiveFailed(new SafetyProtocolNoConsistencyException());
            return CommandResult.KO;
          }
          
          // The configuration kept is the one echoed by the curtain, not the one taken from the
          // report.
          templateConfigurations.Add(lcConfig);
        }
        // The report is built only after every curtain has passed every check. With an empty
        // configuration list, the loop does not run and the report holds an empty list with null
        // GUI information and null location.
        dongleTemporaryReport = new SG4ECascadeReportCloner(new SG4ESafetySystemConfiguration(templateConfigurations), ConfigGUIInformation, templateLocation);
        // Set virtual cloning memory upon answer reception
        SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport = dongleTemporaryReport;
        

        // OK is returned only after the report is stored on both the driver field and the dongle's
        // cloning repository.
        return CommandResult.OK;        
      }
    }
    #endregion
    #region INTERFACE METHOD IMPLMENTATION

    /// <summary>
    /// Handles failures of the dongle state loop. A ThreadAbortException is ignored, so aborting
    /// that thread does not put the driver into error. Only the first exception is recorded; once
    /// lastException is set, later calls do nothing.
    /// </summary>
    protected void dongleStateCycleFail(Exception e)
    {
      if (e is ThreadAbortException)      
        return;            

      if (lastException == null)
      {
        lastException = e;
        
        // The log line, the PENDING event with value 100 and the state reset happen once per
        // recorded exception, because they sit inside the null check.
        LogManager.Instance.persistentAndVolatileLog("Dongle state cycle exception: " + e);  	
        // Inform observers that we are disconnecting
          this.OnDriverStateUpdated(new DriverStateEventArgs(100, DRIVER_STATE.PENDING)); 			

        driverErrorState();                
      }
    }

    /// <summary>
    /// Handles failures of the light-curtain state loop. It behaves like dongleStateCycleFail,
    /// including the ThreadAbortException filter, with only the log prefix differing.
    /// </summary>
    protected void receiveFailed(Exception e)
    {
      if (e is ThreadAbortException)      
        return;            

      if (lastException == null)
      {
        lastException = e;
        
        LogManager.Instance.persistentAndVolatileLog("RECEIVE EXCEPTION: " + e);          
        // Inform observers that we are disconnecting
          this.OnDriverStateUpdated(new DriverStateEventArgs(100, DRIVER_STATE.PENDING));           

        driverErrorState();                
      }      
    }

    /// <summary>
    /// Handles failures in command exchanges. Unlike the two handlers above, it has no
    /// ThreadAbortException filter; otherwise it only records the first exception.
    /// </summary>
    protected void sendReceiveFailed(Exception e)
    {
      if (lastException == null)
      {
        lastException = e;
        
        LogManager.Instance.persistentAndVolatileLog("SEND RECEIVE EXCEPTION: " + e);          
        // Inform observers that we are disconnecting
          this.OnDriverStateUpdated(new DriverStateEventArgs(100, DRIVER_STATE.PENDING));            

        driverErrorState();                
      }      
    }
    

    /// <summary>
    /// Replaces each light curtain's state and the dongle's state with freshly constructed objects,
    /// then notifies observers. It does nothing when no system is connected.
    /// </summary>
    protected void driverErrorState()
    {
      if (SG4ESystemConnected == null)
        return;
        
      for (int i = 0; i < SG4ESystemConnected.getLightCurtains().Count; i++)
      {
        // Substitute base state with unknown one
        Type SG4EStateType = (SG4ESystemConnected.getLightCurtains()[i].getState()).GetType();
        // A new instance of the state's own runtime type is built from only its model ID. This
        // needs a constructor taking that single argument, and the result replaces the current
        // state, whatever values it held.
        Object newState = Activator.CreateInstance(SG4EStateType, SG4ESystemConnected.getLightCurtains()[i].getState().getSG4EModelID());
        SG4ESystemConnected.getLightCurtains()[i].setState(newState as SG4EState);
      }

      // Substitute base state with unknown one
      SG4ESystemConnected.getDongle().setState(new SGDongleState(SG4ESystemConnected.getDongle().getState().getSgDongleModelID()));
            
      // Inform observers
        this.OnDeviceStateUpdated(new DeviceStateEventArgs()); 
    }

    /// <summary>
    /// Reads light-curtain state frames until onLineMonitoringStop becomes true, or until a
    /// receive, unpack or parse failure breaks the loop after receiveFailed.
    /// </summary>
    protected void receiveCycle()
    {      
      // Clearing the flag on entry means a stop requested before the loop starts is overwritten.
      onLineMonitoringStop = false;
      // The flag is checked only between frames, so a stop takes effect after the blocking receive
      // returns.
      while (!onLineMonitoringStop)
      {
        // Send/Receive buffers
        Timestamp tExpected = new Timestamp();
        Timestamp tRet  = null;
        byte[] msgReceived    = null;
        byte[] msgRet    = null;
        Object[] args    = null;
        MessageItem[] msgItems = null;
        
        // Indexes for easier accessing to parameters
        int i = 0;


        // Receive serial status request
        try
        {
          // The read is on lcStateClient, a different connection from the command stream the
          // template write uses.
          receiveOnStream(lcStateClient.GetStream(), out msgReceived);
        }
        catch (Exception e)
        {
          receiveFailed(e);
          break;
        }
      
        // Unpack request
        try
        {
          // Each frame must carry a default Timestamp, since tExpected is freshly constructed with
          // no arguments on every pass.
          Utils.unpackMessage(msgReceived, new TypeID(LC_STATE_READ_ANSWER_TYPE_ID), out tRet, SEED_RECEIVE, out msgRet, out msgReceived);
          if (!tRet.Equals(tExpected))
            throw new SafetyProtocolTimestampException();
        }
        catch (Exception e)
        {
          receiveFailed(e);
          break;
        }


        // Prepare parsing of status request
        msgItems = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                                      new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
                                      new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock()),
                                      new MessageItem(new SG4ELCStateMessageSubBlock())};
        
        // Parse status request
        try
        {            
          // A state frame holds the dongle ID, curtain ID, cascade position and curtain state, in
          // that order.
          msgRet = new Message(msgItems).parse(msgRet, out args);
        }
        catch (Exception e)
        {
          receiveFailed(e);
          break;
        }
        
        // Indexes for easier accessing to parameters
        i = 0;
        
        // The casts follow the sub-block order given to the parser above.
        SerialNumber recDongleSN      = (SerialNumber)args[i++];
        SerialNumber recSN            = (SerialNumber)args[i++];
        SG4ECascadePosition recCascPos= (SG4ECascadePosition)args[i++];

        SG4EState recState = (SG4EState)args[i++];

        // A serial number mismatch is reported through receiveFailed, but the loop does not break,
        // and the received state is still stored below.
        if (!recDongleSN.Equals(SG4ESystemConnected.getDongle().SerialNumber))
        {
          receiveFailed(new SafetyProtocolNoConsistencyException());
        }
        // The curtain is looked up by the cascade position in the frame, and its serial number
        // must equal the one in the frame.
        if (!recSN.Equals(SG4ESystemConnected.getLightCurtain(recCascPos.getCascadePosition()).SerialNumber))
        {
          receiveFailed(new SafetyProtocolNoConsistencyException());
        }

        // Save status 
        SG4ESystemConnected.getLightCurtain(recCascPos.getCascadePosition()).setState(recState);
        
        // Set updated flag
        SG4ESystemConnected.getLightCurtain(recCascPos.getCascadePosition()).getState().setUpdated(true);

        // Only the cascade position is logged, to the volatile log alone.
        LogManager.Instance.volatileLog("RECEIVED STATE OF LC: " + recCascPos.getCascadePosition());

        // Inform observers
        this.OnDeviceStateUpdated(new DeviceStateEventArgs());
      }                     
    }


    /// <summary>
    /// Reads dongle state frames from dongleStateClient until dongleStateCycleStop becomes true, or
    /// until a receive, unpack or parse failure breaks the loop after dongleStateCycleFail.
    /// </summary>
    protected void dongleStateCycle()
    {
      // Clearing the flag on entry means a stop set before the loop starts is ignored.
      dongleStateCycleStop = false;
      while (!dongleStateCycleStop)
      {        
        // Send/Receive buffers
        Timestamp tExpected = new Timestamp();
        Timestamp tRet  = null;
        byte[] msgReceived = null;
        byte[] msgRet = null;
        Object[] args = null;
        MessageItem[] msgItems = null;
        // Indexes for easier accessing to parameters
        int i = 0;
        try
        {
          // The receive blocks, so a stop request takes effect only after the next frame arrives
          // or the read fails.
          receiveOnStream(dongleStateClient.GetStream(), out msgReceived);
        }
        catch (Exception e)
        {
          dongleStateCycleFail(e);
          break;
        }
        try
        {
          // As in receiveCycle, each frame's timestamp must equal a default Timestamp.
          Utils.unpackMessage(msgReceived, new TypeID(DGL_STATE_READ_ANSWER_TYPE_ID), out tRet, SEED_RECEIVE, out msgRet, out msgReceived);
          if (!tRet.Equals(tExpected))
            throw new SafetyProtocolTimestampException();
        }
        catch (Exception e)
        {
          dongleStateCycleFail(e);
          break;
        }
        // A dongle state frame holds the dongle ID followed by the dongle state.
        msgItems = new MessageItem[] {new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                                      new MessageItem(new SG4EDGLStateMessageSubBlock())};
        try
        {
          msgRet = new Message(msgItems).parse(msgRet, out args);
        }
        catch (Exception e)
        {
          dongleStateCycleFail(e);
          break;
        }
        i = 0;      
        // The casts follow the two sub-blocks in the order they were parsed.
        SerialNumber recSN = (SerialNumber)args[i++];
        SGDongleState recState = (SG4E.SGDongleModel.SGDongleState)args[i++];
        // A mismatched serial number is reported, but the loop continues and the state below is
        // still stored.
        if (!recSN.Equals(SG4ESystemConnected.getDongle().SerialNumber))
        {
          dongleStateCycleFail(new SafetyProtocolNoConsistencyException());
        }
        // The received state replaces the dongle's state object and is then marked updated before
        // observers are notified.
        SG4ESystemConnected.getDongle().setState(recState);
        SG4ESystemConnected.getDongle().getState().setUpdated(true);
        this.OnDeviceStateUpdated(new DeviceStateEventArgs());
        LogManager.Instance.volatileLog("RECEIVED STATE OF DGL");
      }
    }

    /// <summary>
    /// Writes a whole frame to the stream. It raises SENDING before the write and ON afterwards,
    /// but only while no exception is recorded.
    /// </summary>
    protected void sendOnStream(NetworkStream stream, byte[] message)
    {
      if (lastException == null)
      {
      	// Once lastException is set, no SENDING event is raised, so the PENDING event raised by
      	// the failure handlers is not followed by one.
      	this.OnDriverStateUpdated(new DriverStateEventArgs(0, DRIVER_STATE.SENDING)); 
      }
    

      // The write runs whether or not an exception is recorded, and exceptions from it pass to the
      // caller.
      stream.Write(message, 0, message.Length);


      
      if (lastException == null)
      {
      	// The ON event is raised only when the write returned and no exception is recorded.
      	this.OnDriverStateUpdated(new DriverStateEventArgs(INFO_MODEL_COMMAND_RESULT.PASS, DRIVER_STATE.ON));
      }
    }


    #endregion
  }
}
