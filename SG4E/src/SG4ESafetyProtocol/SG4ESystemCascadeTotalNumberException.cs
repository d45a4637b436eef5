using System;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeTotalNumberException"/> class.
    /// Class for SG4ESystemCascadeTotalNumber message sub-block exceptions.
    /// </summary>
    public class SG4ESystemCascadeTotalNumberException : Exception
    {
        /// <summary>
        /// Thrown by check for values above 3; carries no message.
        /// </summary>
        public SG4ESystemCascadeTotalNumberException() { }
    }
}
