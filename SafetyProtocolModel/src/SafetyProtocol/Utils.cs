using System;
using System.IO;
using System.Linq;
using Utilities;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="Utils"/> class.
    /// Packs a payload into a frame and unpacks it again. A frame is: type ID and length, each
    /// followed by its complement (the length counts the whole frame); the timestamp; the payload;
    /// a CRC32 (big-endian) over all the bytes before it, computed from the caller's seed.
    /// </summary>
    public static class Utils
    {
        private const int CHECK_WORD_SIZE = 4;

        public static Message header()
        {
            return new Message(new MessageItemComplemented(new TypeIDMessageSubBlock()), new MessageItemComplemented(new LengthMessageSubBlock()));
        }

        public static void packMessage(byte[] payload, TypeID typeID, Timestamp timestamp, UInt32 seed, out byte[] frame)
        {
            byte[] time = new TimestampMessageSubBlock().toArray(timestamp);
            int headerSize = header().toArray(new TypeID(), new Length()).Length;
            int total = headerSize + time.Length + payload.Length + CHECK_WORD_SIZE;
            byte[] content = header().toArray(typeID, new Length(total)).Concat(time).Concat(payload).ToArray();
            byte[] check = BitConverter.GetBytes(CRC32Calculator.EvaluateCRC32(content, seed));
            Array.Reverse(check);
            frame = content.Concat(check).ToArray();
        }

        /// <summary>
        /// Unpacks the first frame of a serial array
        /// </summary>
        /// <param name="rest">the bytes after the first frame</param>
        public static void unpackMessage(byte[] frame, TypeID typeID, out Timestamp timestamp, UInt32 seed, out byte[] payload, out byte[] rest)
        {
            object[] values;
            byte[] afterHeader = header().parse(frame, out values);
            if (!typeID.Equals(values[0]))
            {
                throw new SafetyProtocolTranslationException();
            }
            int total = ((Length)values[1]).getLength();
            int headerSize = frame.Length - afterHeader.Length;
            if (total < headerSize + TimestampMessageSubBlock.SIZE + CHECK_WORD_SIZE || total > frame.Length)
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            byte[] content = frame.Take(total - CHECK_WORD_SIZE).ToArray();
            byte[] check = BitConverter.GetBytes(CRC32Calculator.EvaluateCRC32(content, seed));
            Array.Reverse(check);
            if (!check.SequenceEqual(frame.Skip(content.Length).Take(CHECK_WORD_SIZE)))
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            object time;
            payload = new TimestampMessageSubBlock().Parse(content.Skip(headerSize).ToArray(), out time);
            timestamp = (Timestamp)time;
            rest = frame.Skip(total).ToArray();
        }

        /// <summary>
        /// The timestamp of a frame: the ticks of its date, 8 bytes big-endian.
        /// </summary>
        private class TimestampMessageSubBlock : MessageSubBlock
        {
            public const int SIZE = 8;

            public override byte[] Parse(byte[] sourceArray, out object item)
            {
                Stream stream = beginParse(sourceArray);
                BinaryReader reader = new BinaryReader(stream);

                long ticks = BitConverter.ToInt64(invertArray(readBytesWithCheck(reader, SIZE)), 0);
                if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                {
                    throw new SafetyProtocolTimestampException();
                }
                item = new Timestamp(new DateTime(ticks));

                reader = null;
                return endParse(stream);
            }

            public override byte[] toArray(object item)
            {
                return invertArray(BitConverter.GetBytes(((Timestamp)item).getDateTime().Ticks));
            }
        }
    }
}
