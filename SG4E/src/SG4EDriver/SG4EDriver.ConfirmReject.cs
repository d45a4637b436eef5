/*
 * Runs four commands that accept or reject a safety system configuration with the dongle over the
 * stream of lcDongleCommandsClient: the first two do one exchange per connected light curtain, the
 * cloning pair one exchange for the dongle's cloning template report. Each command, under a lock
 * on the driver, checks the connection and user role, packs its items against a list of sub-blocks
 * in the same order, wraps them with a request type ID, a timestamp and SEED_SEND, sends them and
 * reads one answer. The answer is unwrapped with the answer type ID and SEED_RECEIVE, must carry
 * the same timestamp back, and is parsed so its echoed fields can be compared with what was sent.
 * A failed send, receive, unwrap, parse or comparison ends the command with COMMAND_FAILED once
 * the error has been passed to sendReceiveFailed or dongleStateCycleFail. The cloning pair also
 * needs dongleTemporaryReport set and no lastException, and clears dongleTemporaryReport on
 * success.
 */
using DomainObjects;
using SafetyManagers.DeviceManager.Driver;
using SafetyProtocol;
using System;
using System.Net.Sockets;
using SafetySystemModel;
using SG4E.SG4ESafetyProtocol;
using Utilities;

namespace SG4E.SG4EDriver
{
    public partial class SG4EDriver : ISafetyDriver,
        ISafetyDriverCommands,
        ISafetyDriverEvents
    {
	/// <summary>
	/// Sends an ACCEPT for each connected light curtain in list order and calls reset only after
	/// every curtain's answer matched. Example: with three curtains, indexes 0, 1 and 2 are sent in
	/// turn. If the answer for index 1 fails a check, the method returns COMMAND_FAILED and index 2
	/// is never sent, although the exchange for index 0 has already completed.
	/// </summary>
	CommandResult ISafetyDriverCommands.confirmSafetySystemConfiguration()
        {
	    // The lock covers the whole exchange, so two commands that both lock this driver cannot
	    // interleave their requests and answers on the one command stream.
	    lock(this) {

                // A missing connection throws instead of returning a result, so callers see
                // NotConnectedException here, not COMMAND_FAILED.
                if(!connected) 
                    throw new NotConnectedException ();
                
                // Only MANUFACTURER and INTEGRATOR users may answer a configuration. Other roles and
                // a missing connection throw, so they do not produce COMMAND_FAILED.
                if(!user.getUserType().Equals(UserType.MANUFACTURER) 
                   && !user.getUserType().Equals(UserType.INTEGRATOR)) 
                    throw new UserNotAllowedException ();
            
                // One ACCEPT value is used for every curtain and is also the value each answer
                // must echo.
                SG4ELCConfigurationAcceptReject accepting = new SG4ELCConfigurationAcceptReject(AcceptReject.ACCEPT); 

                // The timestamp is taken once before the loop, so every per-curtain request
                // carries the same value and every answer must return exactly that value.
                Timestamp timestamp = new Timestamp(DateTime.Now);
                Timestamp returnedTimestamp = null;
                object[] itemsToPack = null;
                MessageItem[] messageToPack = null;
                byte[] messageToSend, messageReceived, messagePayload;
                object[] parsedMessageReceived = null;
                MessageItem[] messageToParse = null;

                // cursor walks the parsed answer array and is set back to 0 before each curtain's
                // answer is read.
                int cursor = 0;
                // The curtain count is read again from SG4ESystemConnected on every pass. With no
                // light curtains the loop never runs and the method goes straight to reset without
                // any traffic.
                for (int i = 0; i < SG4ESystemConnected.getLightCurtains().Count; i++)
                {
		    // The cascade position is derived from the list index i, so a curtain's place in
		    // getLightCurtains decides the position it is confirmed at.
		    SG4ECascadePosition cascadePosition = new SG4ECascadePosition (SG4ESafetySystem.getCascadePositionFromIndex (i));

                    // Item order must match the sub-block order below: dongle serial, curtain
                    // serial, cascade position, accept flag. toArray pairs items and sub-blocks by
                    // position.
                    itemsToPack = new object[]{ 
                        SG4ESystemConnected.getDongle ().SerialNumber,
                        SG4ESystemConnected.getLightCurtains () [i].SerialNumber,
                        cascadePosition,
                        accepting };
                    // Each item is wrapped in MessageItemComplemented, and the answer is parsed
                    // with the same four wrapped sub-blocks.
                    messageToPack = new MessageItem[]{
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
		        new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock ()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock())
                    };
                    // retrieve complete message array
                    messageToSend = new Message(messageToPack).toArray(itemsToPack);
                    // encapsulate message in sg4e ethernet frame
                    Utils.packMessage(messageToSend, new TypeID(LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST_TYPE_ID),
                        timestamp, SEED_SEND, out messageToSend);

                    try {
                        // The request goes out on the stream of lcDongleCommandsClient. Any
                        // exception from the write is caught, passed to sendReceiveFailed, and the
                        // command fails.
                        sendOnStream(lcDongleCommandsClient.GetStream(), messageToSend);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    try {
                        // One answer is read for each request sent, so requests and answers stay
                        // paired as the loop goes from curtain to curtain.
                        receiveOnStream (lcDongleCommandsClient.GetStream (), out messageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // decapsulate message from sg4e ethernet frame
		    try {
		        // Unpacking is given the answer type ID and SEED_RECEIVE, in contrast with the
		        // request type ID and SEED_SEND used for packing, and returns the timestamp and
		        // payload it finds.
		        Utils.unpackMessage(messageReceived, new TypeID(LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER_TYPE_ID),
                            out returnedTimestamp, SEED_RECEIVE, out messagePayload, out messageReceived);
		        // An answer whose timestamp differs from the one sent is treated as a protocol
		        // error inside the same try, so it fails the command like an unpack failure does.
		        if(!returnedTimestamp.Equals(timestamp))
	                    throw new SafetyProtocolTimestampException();
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // A fresh sub-block list is built for parsing, in the same order as the
                    // request, so the parsed items come back as dongle serial, curtain serial,
                    // position, flag.
                    messageToParse = new MessageItem[] {
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
		        new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock ()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock())
                    };
                    // parse retreived message
                    try {
                        // parse fills parsedMessageReceived in sub-block order, and its return
                        // value replaces messagePayload.
                        messagePayload = new Message(messageToParse).parse(messagePayload, out parsedMessageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // The four reads below take items 0 to 3 in the order of messageToParse, so
                    // changing that list means changing these casts too.
                    cursor = 0;
                    SerialNumber dongleSerialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
                    SerialNumber lcSerialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
		    SG4ECascadePosition cascadePositionReceived = (SG4ECascadePosition)parsedMessageReceived [cursor++];
                    SG4ELCConfigurationAcceptReject acceptingReceived = (SG4ELCConfigurationAcceptReject)parsedMessageReceived [cursor++];

                    // Each echoed field must equal what was sent for this curtain. The first
                    // mismatch is reported as SafetyProtocolNoConsistencyException and stops the
                    // loop.
                    if(!dongleSerialNumberReceived.Equals (SG4ESystemConnected.getDongle().SerialNumber)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!lcSerialNumberReceived.Equals (SG4ESystemConnected.getLightCurtains () [i].SerialNumber)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!acceptingReceived.Equals (accepting)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    // Positions are compared through getCascadePosition values, not through the
                    // SG4ECascadePosition objects.
                    if (!cascadePositionReceived.getCascadePosition ().Equals (cascadePosition.getCascadePosition ())) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                }

                // reset runs only after all curtains answered and matched, and its CommandResult
                // becomes the command's result.
                return reset ();
            }
        }

	/// <summary>
	/// Sends a REJECT for each connected light curtain in list order with the same framing and
	/// checks as the confirm command, and returns COMMAND_SUCCEEDED directly once every answer
	/// matched. With no light curtains it sends nothing and succeeds.
	/// </summary>
	CommandResult ISafetyDriverCommands.rejectSafetySystemConfiguration ()
        {
	    // The lock keeps this exchange from interleaving on the shared stream with other commands
	    // that lock this driver.
	    lock (this) {

                if (!connected)
                    throw new NotConnectedException ();

                // Roles other than MANUFACTURER and INTEGRATOR throw UserNotAllowedException
                // rather than returning a result.
                if (!user.getUserType ().Equals (UserType.MANUFACTURER)
                   && !user.getUserType ().Equals (UserType.INTEGRATOR))
                    throw new UserNotAllowedException ();

                // The same REJECT value is sent for every curtain and must be echoed in every
                // answer.
                SG4ELCConfigurationAcceptReject reject = new SG4ELCConfigurationAcceptReject (AcceptReject.REJECT); 

                // A single timestamp for the whole loop: every per-curtain answer must return this
                // exact value.
                Timestamp timestamp = new Timestamp (DateTime.Now);
                Timestamp returnedTimestamp = null;
                object[] itemsToPack = null;
                MessageItem[] messageToPack = null;
                byte[] messageToSend, messageReceived, messagePayload;
                object[] parsedMessageReceived = null;
                MessageItem[] messageToParse = null;

                int cursor = 0;
                for (int i = 0; i < SG4ESystemConnected.getLightCurtains ().Count; i++) {
                    // The cascade position again comes from the list index, so index 0 is sent
                    // with the position getCascadePositionFromIndex(0) gives.
                    SG4ECascadePosition cascadePosition = new SG4ECascadePosition (SG4ESafetySystem.getCascadePositionFromIndex (i));

                    // Order must match messageToPack: dongle serial, curtain serial, cascade
                    // position, reject flag.
                    itemsToPack = new object[] {
                        SG4ESystemConnected.getDongle ().SerialNumber,
                        SG4ESystemConnected.getLightCurtains () [i].SerialNumber,
			cascadePosition,
                        reject
                    };
                    messageToPack = new MessageItem[] {
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
		        new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock ()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock())
                    };
                    // retrieve complete message array
                    messageToSend = new Message (messageToPack).toArray (itemsToPack);
                    // encapsulate message in sg4e ethernet frame
                    Utils.packMessage (messageToSend, new TypeID (LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST_TYPE_ID),
                        timestamp, SEED_SEND, out messageToSend);

                    try {
                        // A failure while writing ends the command at this curtain; curtains after
                        // it are not sent.
                        sendOnStream (lcDongleCommandsClient.GetStream (), messageToSend);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    try {
                        // Exactly one answer is read per request before moving to the next
                        // curtain.
                        receiveOnStream (lcDongleCommandsClient.GetStream (), out messageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // decapsulate message from sg4e ethernet frame
                    try {
                        // The answer is unwrapped with the answer type ID and SEED_RECEIVE, and
                        // its timestamp is checked inside the same try.
                        Utils.unpackMessage (messageReceived, new TypeID (LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER_TYPE_ID),
                            out returnedTimestamp, SEED_RECEIVE, out messagePayload, out messageReceived);
                        if (!returnedTimestamp.Equals (timestamp))
                            throw new SafetyProtocolTimestampException ();
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // Parsing uses the same four sub-blocks in request order, so the cast sequence
                    // below depends on this list.
                    messageToParse = new MessageItem[] {
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCIDMessageSubBlock()),
					    new MessageItemComplemented(new SG4ECascadePositionMessageSubBlock ()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock())
                    };
                    // parse retreived message
                    try {
                        // parse fills parsedMessageReceived in sub-block order. In this method a
                        // parse failure is passed to dongleStateCycleFail, not to
                        // sendReceiveFailed.
                        messagePayload = new Message (messageToParse).parse (messagePayload, out parsedMessageReceived);
                    } catch (Exception e) {
                        dongleStateCycleFail (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // cursor restarts at 0 for each curtain and reads dongle serial, curtain
                    // serial, position and flag in that order.
                    cursor = 0;
                    SerialNumber dongleSerialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
                    SerialNumber lcSerialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
					SG4ECascadePosition cascadePositionReceived = (SG4ECascadePosition)parsedMessageReceived [cursor++];
                    SG4ELCConfigurationAcceptReject rejectReceived = (SG4ELCConfigurationAcceptReject)parsedMessageReceived [cursor++];

                    // Each echoed field must equal what was sent for this curtain, and a mismatch
                    // reports SafetyProtocolNoConsistencyException and fails the command.
                    if (!dongleSerialNumberReceived.Equals (SG4ESystemConnected.getDongle ().SerialNumber)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!lcSerialNumberReceived.Equals (SG4ESystemConnected.getLightCurtains () [i].SerialNumber)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!rejectReceived.Equals (reject)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!cascadePositionReceived.getCascadePosition ().Equals (cascadePosition.getCascadePosition ())) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                }

                // Success is reported only after every curtain's answer passed all four
                // comparisons.
                return CommandResult.COMMAND_SUCCEEDED;
            }
        }

	/// <summary>
	/// Accepts the dongle's cloning template report in a single exchange that carries the dongle
	/// serial, an ACCEPT and the number of configurations in the template. Returns
	/// COMMAND_SUCCEEDED and clears dongleTemporaryReport only if the answer echoes all three
	/// values.
	/// </summary>
	CommandResult ISafetyDriverCommands.confirmSafetySystemCloningConfigurationTemplateReportRepository () {
            // The lock serializes this exchange with other commands on the same driver and guards
            // the reads and writes of dongleTemporaryReport.
            lock (this) {

                if (!connected)
                    throw new NotConnectedException ();

                if (!user.getUserType ().Equals (UserType.MANUFACTURER)
                   && !user.getUserType ().Equals (UserType.INTEGRATOR))
                    throw new UserNotAllowedException ();

	        // A recorded lastException makes the command fail at once, before anything is sent and
	        // without calling sendReceiveFailed again.
	        if (lastException != null)
                    return CommandResult.COMMAND_FAILED;

                // The command needs dongleTemporaryReport to be set. When it is null, a
                // consistency error is reported and nothing is sent.
                if (dongleTemporaryReport == null) {
                    sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                    return CommandResult.COMMAND_FAILED;
                }

                // This ACCEPT is sent and is also the value the answer must echo.
                SG4ELCConfigurationAcceptReject accepting = new SG4ELCConfigurationAcceptReject(AcceptReject.ACCEPT); 

                // The answer must return this exact timestamp, or the unpack step fails the
                // command.
                Timestamp timestamp = new Timestamp(DateTime.Now);
                Timestamp returnedTimestamp = null;
                object[] itemsToPack = null;
                MessageItem[] messageToPack = null;
                byte[] messageToSend, messageReceived, messagePayload;
                object[] parsedMessageReceived = null;
                MessageItem[] messageToParse = null;

                int cursor = 0;
		    // The count of configurations in the dongle's template report is cast to a byte for
		    // the cascade total sub-block. Example: a template holding 3 configurations is sent as
		    // 3.
		    SG4ESystemCascadeTotalNumber lcPresent = new SG4ESystemCascadeTotalNumber ((byte)SG4ESystemConnected.getDongle ().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport.SafetySystemConfiguration.Configurations.Count);

                    // Order must match the three sub-blocks below: dongle serial, accept flag,
                    // cascade total.
                    itemsToPack = new object[]{ 
                        SG4ESystemConnected.getDongle ().SerialNumber,
                        accepting,
			lcPresent };
                    // This request has no curtain serial or position; it uses a separate pair of
                    // request and answer type IDs from the per-curtain commands.
                    messageToPack = new MessageItem[]{
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock()),
		        new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock ())
                    };
                    // retrieve complete message array
                    messageToSend = new Message(messageToPack).toArray(itemsToPack);
                    // encapsulate message in sg4e ethernet frame
                    Utils.packMessage(messageToSend, new TypeID(DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST),
                        timestamp, SEED_SEND, out messageToSend);

                    try {
                        // A write failure is passed to sendReceiveFailed, and
                        // dongleTemporaryReport stays set.
                        sendOnStream(lcDongleCommandsClient.GetStream(), messageToSend);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    try {
                        // A single answer is read for the single request.
                        receiveOnStream (lcDongleCommandsClient.GetStream (), out messageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // decapsulate message from sg4e ethernet frame
		    try {
		        // The answer is unwrapped with the matching answer type ID and SEED_RECEIVE before
		        // its timestamp is compared.
		        Utils.unpackMessage(messageReceived, new TypeID(DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER),
                            out returnedTimestamp, SEED_RECEIVE, out messagePayload, out messageReceived);
		        if(!returnedTimestamp.Equals(timestamp))
	                    throw new SafetyProtocolTimestampException();
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // The answer is parsed with the same three sub-blocks as the request, so it
                    // yields dongle serial, flag and total in that order.
                    messageToParse = new MessageItem[] {
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock()),
		        new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock ())
                    };
                    // parse retreived message
                    try {
                        // Parse errors fail the command and leave dongleTemporaryReport untouched.
                        messagePayload = new Message(messageToParse).parse(messagePayload, out parsedMessageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // Items are read in the order of messageToParse: serial, flag, cascade total.
                    cursor = 0;
                    SerialNumber dongleSerialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
                    SG4ELCConfigurationAcceptReject acceptingReceived = (SG4ELCConfigurationAcceptReject)parsedMessageReceived [cursor++];
		    SG4ESystemCascadeTotalNumber lcPresentReceived = (SG4ESystemCascadeTotalNumber)parsedMessageReceived [cursor++];

                    // All three echoed values must equal those sent. Any mismatch is reported as
                    // SafetyProtocolNoConsistencyException and dongleTemporaryReport is kept.
                    if(!dongleSerialNumberReceived.Equals (SG4ESystemConnected.getDongle().SerialNumber)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    if (!accepting.Equals (acceptingReceived)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    // A cascade total that differs from the template's configuration count fails
                    // the command.
                    if (!lcPresentReceived.Equals(lcPresent)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }

		// Clearing the report means a second call without a new dongleTemporaryReport fails at the
		// null check above.
		dongleTemporaryReport = null;

                return CommandResult.COMMAND_SUCCEEDED;
            }
	}
   
	/// <summary>
	/// Rejects the dongle's cloning template report in a single exchange carrying the dongle
	/// serial, a REJECT and the template's configuration count. On a matching answer it clears
	/// dongleTemporaryReport and also sets the dongle's TemplateSafetySystemConfigurationReport to
	/// null.
	/// </summary>
	CommandResult ISafetyDriverCommands.rejectSafetySystemCloningConfigurationTemplateReportRepository () {
            // The lock serializes this exchange and the clearing of the report fields with other
            // commands on this driver.
            lock(this) {

                // A missing connection throws NotConnectedException instead of returning
                // COMMAND_FAILED.
                if(!connected) 
                    throw new NotConnectedException ();
                
                if(!user.getUserType().Equals(UserType.MANUFACTURER) 
                   && !user.getUserType().Equals(UserType.INTEGRATOR)) 
                    throw new UserNotAllowedException ();

	        // Any recorded lastException fails the command before the template is read or anything
	        // is sent.
	        if (lastException != null)
                    return CommandResult.COMMAND_FAILED;

                // Without a dongleTemporaryReport a consistency error is reported and the command
                // fails with no traffic.
                if (dongleTemporaryReport == null) {
                    sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                    return CommandResult.COMMAND_FAILED;
                }

                // The REJECT sent here must come back unchanged in the answer.
                SG4ELCConfigurationAcceptReject reject = new SG4ELCConfigurationAcceptReject(AcceptReject.REJECT); 

                // The answer must carry back this same timestamp.
                Timestamp timestamp = new Timestamp(DateTime.Now);
                Timestamp returnedTimestamp = null;
                object[] itemsToPack = null;
                MessageItem[] messageToPack = null;
                byte[] messageToSend, messageReceived, messagePayload;
                object[] parsedMessageReceived = null;
                MessageItem[] messageToParse = null;

                int cursor = 0;
		    // The template's configuration count is read before the template is cleared at the end
		    // of this method and is cast to a byte for sending.
		    SG4ESystemCascadeTotalNumber lcPresent = new SG4ESystemCascadeTotalNumber ((byte)SG4ESystemConnected.getDongle ().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport.SafetySystemConfiguration.Configurations.Count);

                    // Order must match messageToPack: dongle serial, reject flag, cascade total.
                    itemsToPack = new object[]{ 
                        SG4ESystemConnected.getDongle ().SerialNumber,
                        reject,
			lcPresent };
                    // The same three sub-blocks and type IDs as the cloning confirm, with the flag
                    // as the only difference.
                    messageToPack = new MessageItem[]{
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock()),
		        new MessageItemComplemented(new SG4ESystemCascadeTotalNumberMessageSubBlock ())
                    };
                    // retrieve complete message array
                    messageToSend = new Message(messageToPack).toArray(itemsToPack);
                    // encapsulate message in sg4e ethernet frame
                    Utils.packMessage(messageToSend, new TypeID(DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_REQUEST),
                        timestamp, SEED_SEND, out messageToSend);

                    try {
                        // A write failure goes to sendReceiveFailed and leaves both report fields
                        // as they were.
                        sendOnStream(lcDongleCommandsClient.GetStream(), messageToSend);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    try {
                        // One answer is read for the request.
                        receiveOnStream (lcDongleCommandsClient.GetStream (), out messageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // decapsulate message from sg4e ethernet frame
		    try {
		        // The answer is unwrapped with the answer type ID and SEED_RECEIVE, then its
		        // timestamp is compared in the same try.
		        Utils.unpackMessage(messageReceived, new TypeID(DGL_LC_CONFIGURATION_CONFIRMATION_REJECT_ANSWER),
                            out returnedTimestamp, SEED_RECEIVE, out messagePayload, out messageReceived);
		        if(!returnedTimestamp.Equals(timestamp))
	                    throw new SafetyProtocolTimestampException();
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // Only two sub-blocks are listed here, so parsing reads the dongle serial and
                    // the flag and yields no cascade total to compare.
                    messageToParse = new MessageItem[] {
                        new MessageItemComplemented(new SG4EDGLIDMessageSubBlock()),
                        new MessageItemComplemented(new SG4ELCConfigurationAcceptRejectMessageSubBlock())
                    };
                    // parse retreived message
                    try {
                        // parse returns its result into messagePayload and fills
                        // parsedMessageReceived with the two parsed items.
                        messagePayload = new Message(messageToParse).parse(messagePayload, out parsedMessageReceived);
                    } catch (Exception e) {
                        sendReceiveFailed (e);
                        return CommandResult.COMMAND_FAILED;
                    }

                    // Two items are read, in the order of messageToParse: dongle serial, then
                    // reject flag.
                    cursor = 0;
                    SerialNumber serialNumberReceived = (SerialNumber)parsedMessageReceived [cursor++];
                    SG4ELCConfigurationAcceptReject rejectReceived = (SG4ELCConfigurationAcceptReject)parsedMessageReceived [cursor++];

                    // The serials are compared through their getSerialNumber values, not by
                    // SerialNumber.Equals as the other commands do.
                    if(!serialNumberReceived.getSerialNumber().Equals (SG4ESystemConnected.getDongle().SerialNumber.getSerialNumber ())) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }
                    // An echoed flag other than the REJECT sent fails the command as a consistency
                    // error.
                    if (!rejectReceived.Equals (reject)) {
                        sendReceiveFailed (new SafetyProtocolNoConsistencyException ());
                        return CommandResult.COMMAND_FAILED;
                    }

		// After a matching answer both the temporary report and the dongle's template report are
		// cleared, so another cloning confirm or reject needs dongleTemporaryReport set again
		// before it can pass the null check.
		dongleTemporaryReport = null;
		SG4ESystemConnected.getDongle ().CloningConfigurationReportsRepository.TemplateSafetySystemConfigurationReport = null;

                // Success is returned only after both echoed fields matched and both reports were
                // cleared.
                return CommandResult.COMMAND_SUCCEEDED;
            }
        }
    }
}
