/*
 * Exception type with only a parameterless constructor, so it carries no message.
 */
using System;

namespace SG4E
{
    public class CascadePositionNotValidException : Exception
    {
        public CascadePositionNotValidException()
            : base()
        {
        }
    }
}
