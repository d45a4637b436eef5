/*
 * Implements the driver commands for the dongle's cloning configuration reports archive and for
 * each light curtain's programming log. Each command holds the driver lock and requires a
 * connection and a MANUFACTURER or INTEGRATOR user, and throws if either is missing. It returns
 * GRISU at once while lastException is set. The device exchanges build a payload from message
 * sub-blocks and wrap it with a type ID, a timestamp and SEED_SEND. They send it on the dongle
 * command stream and read the reply, then unpack it with the answer type ID and SEED_RECEIVE. The
 * echoed timestamp and identifiers are checked before the connected system model is updated. Any
 * failure during an exchange is passed to a failure handler and the command returns GRISU instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using SafetySystemModel;
using SG4E.SG4ESafetyProtocol;


namespace SG4E.SG4EDriver {
	public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents {
	
        //
    // Device commands
        //
	    #region readSafetySystemCloningConfigurationReportsRepository
		CommandResult ISafetyDriverCommands.readSafetySystemCloningConfigurationReportsRepository () {
			// Locking on this instance keeps the checks and the exchange from running at the same
			// time as other code that locks on the same driver.
			lock (this) {
		
			// Command Checks
				
				if (!connected)
					throw new NotConnectedException();
				
				// Only MANUFACTURER and INTEGRATOR users may use the dongle archive and the logs.
				if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR))
					throw new UserNotAllowedException();
				
				// A recorded earlier failure makes the command return GRISU without contacting the
				// device, rather than throwing like the two checks above.
				if (lastException != null) 
					return CommandResult.GRISU;
		
		
			// Command Implementation
					
				return readSafetySystemCloningConfigurationReportsRepository();
			}
		}
	    #endregion
	    
	    #region eraseSafetySystemCloningConfigurationReportsRepository
		/// <summary>
		/// The local archive is cleared only after the device answers with the same timestamp and
		/// the same dongle serial number.
		/// </summary>
		CommandResult ISafetyDriverCommands.eraseSafetySystemCloningConfigurationReportsRepository () {
			lock (this) {
			
			// Command Checks
				
				if (!connected)
					throw new NotConnectedException();
				
				if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR))
					throw new UserNotAllowedException();
				
				if (lastException != null) 
					return CommandResult.GRISU;
			
			
			// Command Implementation
			
				Timestamp timestampSent = new Timestamp(DateTime.Now), timestampReceived = null;
				object[] objectsToPack = null;
				MessageItem[] itemsToPack = null;
				byte[] frame = null, payload = null;
				object[] objectsParsed = null;
				MessageItem[] itemsToParse = null;
				int indexParsed = 0;
				
				// The request carries only the connected dongle's serial number; objectsToPack
				// must stay in the same order as the sub-blocks in itemsToPack.
				objectsToPack = new object[] { SG4ESystemConnected.getDongle().SerialNumber };
						
				itemsToPack = new MessageItem [] {
					new MessageItemComplemented (new SG4EDGLIDMessageSubBlock ())
				};
				
				// toArray builds the raw payload, and packMessage then wraps it and writes the
				// result back into frame.
				frame = new Message (itemsToPack).toArray (objectsToPack);
						
				// Request type 210 is the erase command.
				Utils.packMessage(frame, new TypeID (DGL_REPORTS_REPOSITORY_ERASE_REQUEST), timestampSent, SEED_SEND, out frame);
			
			//Device Sending
		
				try {
					// Transport errors are not rethrown: sendReceiveFailed receives them and the
					// command reports GRISU.
					sendOnStream (lcDongleCommandsClient.GetStream(), frame);
				
				} catch (Exception ex) {
					sendReceiveFailed (ex);
					return CommandResult.GRISU;
				}

			// Device Receiving
				try {
					receiveOnStream (lcDongleCommandsClient.GetStream(), out frame);
				
				} catch (Exception ex) {
					sendReceiveFailed (ex);
					return CommandResult.GRISU;
				}
					
						
			// Check Message received
				try {
					// Unpacking separates the payload from the header. The timestamp comparison
					// ties the reply to this request, so a reply carrying any other timestamp
					// counts as a protocol error.
					Utils.unpackMessage(frame, new TypeID (DGL_REPORTS_REPOSITORY_ERASE_ANSWER), out timestampReceived, SEED_RECEIVE, out payload, out frame);

					if (!timestampReceived.Equals (timestampSent))
						throw new SafetyProtocolTimestampException ();
				
				} catch (Exception ex) {
					sendReceiveFailed (ex);
					return CommandResult.GRISU;
				}
				
				
				// The answer is expected to have the same layout as the request: just the
				// complemented dongle ID sub-block.
				itemsToParse = new MessageItem [] {
					new MessageItemComplemented (new SG4EDGLIDMessageSubBlock ())
				};
				
				try {
					payload = new Message (itemsToParse).parse (payload, out objectsParsed);
				
				} catch (Exception ex) {
					sendReceiveFailed (ex);
					return CommandResult.GRISU;
				}
				
				indexParsed = 0;
				// objectsParsed follows the order of itemsToParse, so index 0 is the dongle serial
				// number.
				SerialNumber dongleSerialNumber = (SerialNumber) objectsParsed[indexParsed++];
							
				// A reply for a different dongle is rejected before anything local changes, so the
				// archive is left as it was.
				if (!dongleSerialNumber.Equals(SG4ESystemConnected.getDongle().SerialNumber)) {
					sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
					return CommandResult.GRISU;
				}
				
				// The local archive becomes a new empty list, which mirrors the erase on the
				// device.
				SG4ESystemConnected.getDongle().CloningConfigurationReportsRepository.Archive = new List<SafetySystemConfigurationReport>();
				
				return CommandResult.OK;
			}
		}
	    #endregion
	
	    #region readSafetySystemCloningConfigurationReportsRepositoryState
	    
			/// <summary>
			/// This command only runs the checks and then reports OK; it makes no device exchange.
			/// </summary>
			CommandResult ISafetyDriverCommands.readSafetySystemCloningConfigurationReportsRepositoryState () {
				lock (this) {
					
						// Command Checks
						
					if (!connected)
						throw new NotConnectedException();
					
					if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR))
						throw new UserNotAllowedException();
					
					if (lastException != null) 
						return CommandResult.GRISU;
						
						
						// Command Implementation
					
					return CommandResult.OK;
				}
			}
		
	    #endregion
	    #region readSafetySystemProgrammingLog
    	/// <summary>
    	/// Makes one request and answer per light curtain, in the order returned by
    	/// getLightCurtains. A failure on any curtain returns GRISU at once, and logs already
    	/// stored for earlier curtains stay in place. With no light curtains the loop never runs
    	/// and the command returns OK.
    	/// </summary>
    	CommandResult ISafetyDriverCommands.readSafetySystemProgrammingLog () {
	    	lock (this) {
	    	
	    	// Command Checks
				if (!connected)
					throw new NotConnectedException ();
				
				if (!user.getUserType().Equals(UserType.MANUFACTURER) && !user.getUserType().Equals(UserType.INTEGRATOR))
					throw new UserNotAllowedException();
				
				if (lastException != null) 
					return CommandResult.GRISU;
	    	
	    	
	    	// Command Implementation
	    		
	    		Timestamp timestampSent = new Timestamp(DateTime.Now), timestampReceived = null;
				object[] objectsToPack = null;
				MessageItem[] itemsToPack = null;
				byte[] frame = null, payload = null;
				object[] objectsParsed = null;
				MessageItem[] itemsToParse = null;
				int indexParsed = 0, indexCascadePosition;
				
				
				// timestampSent is created once before the loop, so every curtain's request and
				// the answer check use the same timestamp.
				for (indexCascadePosition = 0; indexCascadePosition < SG4ESystemConnected.getLightCurtains().Count; indexCascadePosition++) {
					// The loop index is turned into a cascade position by
					// getCascadePositionFromIndex. The three values follow the order of the three
					// sub-blocks.
					objectsToPack = new object[] { SG4ESystemConnected.getDongle().SerialNumber, SG4ESystemConnected.getLightCurtains()[indexCascadePosition].SerialNumber, new SG4ECascadePosition (SG4ESafetySystem.getCascadePositionFromIndex (indexCascadePosition)) };
							
					itemsToPack = new MessageItem [] {
						new MessageItemComplemented (new SG4EDGLIDMessageSubBlock ()),
						new MessageItemComplemented (new SG4ELCIDMessageSubBlock ()),
						new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock ())
					};
					
					frame = new Message (itemsToPack).toArray (objectsToPack);
							
					Utils.packMessage(frame, new TypeID (LC_PROGRAMMING_LOG_REQUEST_TYPE_ID), timestampSent, SEED_SEND, out frame);
				
				//Device Sending
			
					try {
						sendOnStream (lcDongleCommandsClient.GetStream(), frame);
					
					} catch (Exception ex) {
						sendReceiveFailed (ex);
						return CommandResult.GRISU;
					}
	
				// Device Receiving
					try {
						receiveOnStream (lcDongleCommandsClient.GetStream(), out frame);
					
					} catch (Exception ex) {
						sendReceiveFailed (ex);
						return CommandResult.GRISU;
					}
							
							
				// Check Message received
					try {
						Utils.unpackMessage(frame, new TypeID (LC_PROGRAMMING_LOG_ANSWER_TYPE_ID), out timestampReceived, SEED_RECEIVE, out payload, out frame);

						if (!timestampReceived.Equals (timestampSent))
							throw new SafetyProtocolTimestampException ();
					
					} catch (Exception ex) {
						sendReceiveFailed (ex);
						return CommandResult.GRISU;
					}
					
					
					// The answer echoes the three identifiers and then holds four pairs of
					// configuration ID and reduced GUI information, which are plain items rather
					// than complemented ones. That gives 3 + 4 × 2 = 11 parsed objects.
					List<MessageItem> messageItemListToParse = new List<MessageItem>();
					messageItemListToParse.Add(new MessageItemComplemented (new SG4EDGLIDMessageSubBlock ()));
					messageItemListToParse.Add(new MessageItemComplemented (new SG4ELCIDMessageSubBlock ()));
					messageItemListToParse.Add(new MessageItemComplemented (new SG4ECascadePositionMessageSubBlock ()));
					for (int i = 0; i < 4; i++) {
						messageItemListToParse.Add(new MessageItem(new SG4ELCConfigurationIDMessageSubBlock()));
						messageItemListToParse.Add(new MessageItem(new SG4EReducedLCConfigurationGUIInformationMessageSubBlock()));
					}

					itemsToParse = messageItemListToParse.ToArray();

					try {
						payload = new Message (itemsToParse).parse (payload, out objectsParsed);
					
					} catch (Exception ex) {
						// In this command, parse failures go to dongleStateCycleFail, whereas
						// transport and unpack failures go to sendReceiveFailed.
						dongleStateCycleFail (ex);
						return CommandResult.GRISU;
					}
					
					indexParsed = 0;
					SerialNumber dongleSerialNumber = (SerialNumber) objectsParsed[indexParsed++];
					SerialNumber lightCurtainSerialNumber = (SerialNumber) objectsParsed[indexParsed++];
					SG4ECascadePosition lightCurtainCascadePosition = (SG4ECascadePosition)objectsParsed[indexParsed++];
					List<SafetySystemProgrammingLog> programmingLogList = new List<SafetySystemProgrammingLog>();
					// The pairs are read in order: indexes 3 and 4 make the first log entry, then
					// 5 and 6, and so on up to 9 and 10. The list always ends with four entries.
					for (int i = 0; i < 4; i++) {
						ConfigurationID configurationID = (ConfigurationID)objectsParsed[indexParsed++];
						ConfigurationGUIInformation configurationGUIInformation = (ConfigurationGUIInformation)objectsParsed[indexParsed++];
						programmingLogList.Add(new SafetySystemProgrammingLog(configurationGUIInformation, configurationID));
					}
					
					// The echoed identifiers are checked only after the whole payload has been
					// parsed. Any mismatch is treated as a consistency failure, and this curtain's
					// log is not stored.
					if (!dongleSerialNumber.Equals(SG4ESystemConnected.getDongle().SerialNumber)) {
						sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
						return CommandResult.GRISU;
					}
					
					if (!lightCurtainSerialNumber.Equals(SG4ESystemConnected.getLightCurtains()[indexCascadePosition].SerialNumber)) {
						sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
						return CommandResult.GRISU;
					}
					
					// The cascade position in the answer must equal the one derived from the loop
					// index and sent in the request.
					if (!lightCurtainCascadePosition.getCascadePosition().Equals(SG4ESafetySystem.getCascadePositionFromIndex (indexCascadePosition))) {
						sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
						return CommandResult.GRISU;
					}
					
					// The curtain's previous ProgrammingLog is replaced by the new list.
					SG4ESystemConnected.getLightCurtains()[indexCascadePosition].ProgrammingLog = programmingLogList;
				}
				
			// OK is reached only after every light curtain has passed all of its checks.
			return CommandResult.OK; 	
	    	}
	    }
	    
	    #endregion
	
	}

}
