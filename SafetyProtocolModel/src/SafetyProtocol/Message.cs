using System;
using System.Collections.Generic;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="Message"/> class.
    /// An ordered list of items, serialized one after the other.
    /// </summary>
    public class Message
    {
        private MessageItem[] items;

        public Message(params MessageItem[] items)
        {
            this.items = items;
        }

        /// <summary>
        /// Serializes the values, each through the item of the same index
        /// </summary>
        public byte[] toArray(params object[] values)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < items.Length; i++)
            {
                bytes.AddRange(items[i].toArray(values[i]));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Parses one value per item, in item order
        /// </summary>
        /// <returns>the bytes that were not consumed</returns>
        public byte[] parse(byte[] sourceArray, out object[] values)
        {
            values = new object[items.Length];
            byte[] rest = sourceArray;
            for (int i = 0; i < items.Length; i++)
            {
                rest = items[i].parse(rest, out values[i]);
            }
            return rest;
        }
    }
}
