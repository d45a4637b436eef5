namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="Length"/> class.
    /// The length of a whole frame, header included.
    /// </summary>
    public class Length
    {
        private int length;

        public Length()
        {
            this.length = 0;
        }

        public Length(int length)
        {
            this.length = length;
        }

        public int getLength()
        {
            return length;
        }
    }
}
