namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="MessageItem"/> class.
    /// One sub-block of a message, sent as it is.
    /// </summary>
    public class MessageItem
    {
        protected MessageSubBlock subBlock;

        public MessageItem(MessageSubBlock subBlock)
        {
            this.subBlock = subBlock;
        }

        public virtual byte[] toArray(object item)
        {
            return subBlock.toArray(item);
        }

        public virtual byte[] parse(byte[] sourceArray, out object item)
        {
            return subBlock.Parse(sourceArray, out item);
        }
    }
}
