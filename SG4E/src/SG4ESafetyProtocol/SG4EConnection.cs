namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4EConnection"/> class.
    /// This class represents the structural element of Connection
    /// </summary>
    public class SG4EConnection
    {
        /// <summary>
        /// Left unset, this is AVAILABLE, because it is the enum member with value 0.
        /// </summary>
        public CONNECTION_AVAILABILITY Availability { get; set; }

        public enum CONNECTION_AVAILABILITY
        {
            AVAILABLE,
            NOT_AVAILABLE
        }
    }
}
