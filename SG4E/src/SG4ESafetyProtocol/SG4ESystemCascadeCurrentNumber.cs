namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeCurrentNumber"/> class.
    /// This class represents the structural element of the current cascade number
    /// </summary>
    public class SG4ESystemCascadeCurrentNumber
    {
        /// <summary>
        /// Valid values are 0, 1 and 2, one fewer than SG4ESystemCascadeTotalNumber allows.
        /// </summary>
        protected const byte MIN_VALUE = 0;
        protected const byte MAX_VALUE = 2;
        protected byte cascadeCurrentNumber;

        /// <summary>
        /// The check runs before assignment, so an out-of-range value throws and no instance is
        /// created.
        /// </summary>
        public SG4ESystemCascadeCurrentNumber(byte cascadeCurrentNumber)
        {
            this.check(cascadeCurrentNumber);
            this.cascadeCurrentNumber = cascadeCurrentNumber;
        }

        /// <summary>
        /// cascadeCurrentNumber getter method
        /// </summary>
        /// <returns>cascadeCurrentNumber</returns>
        public byte getValue()
        {
            return this.cascadeCurrentNumber;
        }

        /// <summary>
        /// cascadeCurrentNumber setter method
        /// </summary>
        /// <param name="cascadeCurrentNumber">cascadeCurrentNumber</param>
        public void setValue(byte cascadeCurrentNumber)
        {
            // Checked first, so a rejected value leaves the previous one in place.
            this.check(cascadeCurrentNumber);
            this.cascadeCurrentNumber = cascadeCurrentNumber;
        }

        /// <summary>
        /// Checks if a value is valid
        /// </summary>
        /// <param name="cascadeCurrentNumber"></param>
        protected void check(byte cascadeCurrentNumber)
        {
            // For a byte, only values of 3 or more reach the throw.
            if ((cascadeCurrentNumber < MIN_VALUE) || (cascadeCurrentNumber > MAX_VALUE))
            {
                throw new SG4ESystemCascadeCurrentNumberException();
            }
        }
    }
}
