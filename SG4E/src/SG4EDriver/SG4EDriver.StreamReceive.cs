/*
 * Reads one framed message from a network stream and reports the driver as busy while reading,
 * then ready when done. It first works out the header size by serializing a default type ID and
 * length, then reads exactly that many bytes and parses the length field from them. From that
 * length it reads the rest of the message in chunks. It returns the header and payload as one
 * array. The state events fire only when lastException is null, and subscribers are reached
 * through the two protected raise methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SafetyManagers.DeviceManager.Driver;
using System.Net.Sockets;
using System.IO;
using SafetyProtocol;


namespace SG4E.SG4EDriver
{
    public partial class SG4EDriver : ISafetyDriver, ISafetyDriverCommands, ISafetyDriverEvents
    {
        protected void receiveOnStream(NetworkStream stream, out byte[] message)
        {
            if (lastException == null)
            {
                OnDriverStateUpdated(new DriverStateEventArgs(0, DRIVER_STATE.BUSY));
            }

            Message msg = null;
            Object[] dataContent = null;
            int headerSize = 0;
            int readByteIndex = 0;
            int readByteTot = 0;
            byte[] msgHeader;

            //Data dimension calculation
            msg = new Message(new MessageItem[] { new MessageItemComplemented(new TypeIDMessageSubBlock()), new MessageItemComplemented(new LengthMessageSubBlock()) });
            dataContent = new Object[] { new TypeID(), new Length() };
            // The header size comes from serializing default values through the same complemented
            // type-ID and length layout used to parse, so the byte count always matches the
            // parser.
            headerSize = msg.toArray(dataContent).Length;
            msgHeader = new byte[headerSize];
            
            // A single Read may return fewer bytes than asked, so it loops until the whole header
            // is filled; a return of zero or less means the peer closed early and raises
            // EndOfStreamException.
            while (readByteIndex < headerSize)
            {
                readByteTot = stream.Read(msgHeader, readByteIndex, headerSize - readByteIndex);
                if (readByteTot <= 0)
                {
                    throw new EndOfStreamException();
                }
                readByteIndex += readByteTot;
            }

            msg = new Message(new MessageItem[] { new MessageItemComplemented(new TypeIDMessageSubBlock()), new MessageItemComplemented(new LengthMessageSubBlock()) });
            msg.parse(msgHeader, out dataContent);
            // The length field counts the header as well, so a value below headerSize cannot
            // describe a real message and is rejected before the subtraction below could go
            // negative.
            int messageLength = ((Length)dataContent[1]).getLength();
            if (messageLength < headerSize)
            {
                throw new InvalidDataException("Message length is smaller than the message header.");
            }
            int payloadLength = messageLength - headerSize;
            // The chunk buffer is capped at 4096 bytes; for example, if headerSize were 8 and the
            // length said 10008, the 10000-byte payload would be read in at least three passes.
            byte[] buffer = new byte[Math.Min(payloadLength, 4096)];
            readByteIndex = 0; //reset data index because new data block

            // The header bytes lead the list, so the returned message is the full frame, header
            // included, as received.
            List<byte> list = msgHeader.ToList();

            //Read the rest of the message
            while (readByteIndex < payloadLength)
            {
                // Each read asks for no more than the payload still missing, so bytes of the next
                // message are never taken from the stream.
                readByteTot = stream.Read(buffer, 0, Math.Min(buffer.Length, payloadLength - readByteIndex));
                if (readByteTot <= 0)
                {
                    throw new EndOfStreamException();
                }
                list.AddRange(buffer.Take(readByteTot));
                readByteIndex += readByteTot;
            }

            message = list.ToArray();

            if (lastException == null)
            {
                OnDriverStateUpdated(new DriverStateEventArgs(INFO_MODEL_COMMAND_RESULT.PASS, DRIVER_STATE.READY));
            }
        }



        #region Support functions

        /// <summary>
        /// Both interface accessors return this object itself, because the driver class implements
        /// the command and event interfaces directly.
        /// </summary>
        ISafetyDriverCommands ISafetyDriver.getCommands()
		{
            return this;
		}

        ISafetyDriverEvents ISafetyDriver.getEvents()
		{
            return this;   
		}

        /// <summary>
        /// Raises the event only when at least one handler is attached, so raising with no
        /// subscriber is a no-op.
        /// </summary>
        protected virtual void OnDeviceStateUpdated(DeviceStateEventArgs e)
        {
            if (DeviceStateUpdated != null)
                DeviceStateUpdated(this, e);
        }

        protected virtual void OnDriverStateUpdated(DriverStateEventArgs e)
        {
            if (DriverStateUpdated != null)
                DriverStateUpdated(this, e);
        }

        #endregion
    }
}
