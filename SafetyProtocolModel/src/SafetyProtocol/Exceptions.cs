using System;

namespace SafetyProtocol
{
    /// <summary>
    /// Bytes that do not agree with themselves: a complement, a check word or a field out of range.
    /// </summary>
    public class SafetyProtocolNoConsistencyException : Exception
    {
        public SafetyProtocolNoConsistencyException() { }
    }

    /// <summary>
    /// Bytes that do not translate into a value: an unknown code or an unexpected frame type.
    /// </summary>
    public class SafetyProtocolTranslationException : Exception
    {
        public SafetyProtocolTranslationException() { }
    }

    /// <summary>
    /// A timestamp that cannot be read from a frame.
    /// </summary>
    public class SafetyProtocolTimestampException : Exception
    {
        public SafetyProtocolTimestampException() { }
    }
}
