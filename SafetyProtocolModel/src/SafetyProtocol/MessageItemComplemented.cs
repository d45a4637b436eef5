using System;
using System.Linq;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="MessageItemComplemented"/> class.
    /// One sub-block of a message, sent as its bytes followed by their bitwise complement.
    /// </summary>
    public class MessageItemComplemented : MessageItem
    {
        public MessageItemComplemented(MessageSubBlock subBlock) : base(subBlock)
        {
        }

        public override byte[] toArray(object item)
        {
            byte[] bytes = subBlock.toArray(item);
            return bytes.Concat(bytes.Select(b => (byte)~b)).ToArray();
        }

        /// <summary>
        /// Parses the sub-block, then checks that the same number of bytes follows as its complement
        /// </summary>
        public override byte[] parse(byte[] sourceArray, out object item)
        {
            byte[] rest = subBlock.Parse(sourceArray, out item);
            int count = sourceArray.Length - rest.Length;
            if (rest.Length < count)
            {
                throw new SafetyProtocolNoConsistencyException();
            }
            for (int i = 0; i < count; i++)
            {
                if (rest[i] != (byte)~sourceArray[i])
                {
                    throw new SafetyProtocolNoConsistencyException();
                }
            }
            return rest.Skip(count).ToArray();
        }
    }
}
