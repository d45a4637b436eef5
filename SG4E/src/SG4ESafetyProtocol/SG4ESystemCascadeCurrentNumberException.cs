using System;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeCurrentNumberException"/> class.
    /// Class for SG4ESystemCascadeCurrentNumber message sub-block exceptions.
    /// </summary>
    public class SG4ESystemCascadeCurrentNumberException : Exception
    {
        /// <summary>
        /// Thrown by check for values above 2; carries no message.
        /// </summary>
        public SG4ESystemCascadeCurrentNumberException() { }
    }
}
