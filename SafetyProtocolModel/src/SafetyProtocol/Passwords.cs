using System;
using SafetySystemModel;

namespace SafetyProtocol
{
    /// <summary>
    /// A device echoed another configuration password check word than the one written.
    /// </summary>
    public class SafetyProtocolPasswordMismatchException : Exception
    {
        public SafetyProtocolPasswordMismatchException(SerialNumber dongle, SerialNumber lightCurtain, UInt32 expected, UInt32 received, bool isNewPassword)
            : base((isNewPassword ? "New" : "Old") + " password mismatch on dongle " + dongle.getSerialNumber() + ", light curtain " + lightCurtain.getSerialNumber()
                   + ": expected 0x" + expected.ToString("X8") + ", received 0x" + received.ToString("X8"))
        {
        }
    }

    /// <summary>
    /// <see cref="SafetyProtocolInvalidPassword"/> class.
    /// A light curtain refused the old configuration password it was sent.
    /// </summary>
    public class SafetyProtocolInvalidPassword
    {
        private readonly SerialNumber dongle;
        private readonly SerialNumber lightCurtain;
        private readonly string oldPassword;

        public SafetyProtocolInvalidPassword(SerialNumber dongle, SerialNumber lightCurtain, string oldPassword)
        {
            this.dongle = dongle;
            this.lightCurtain = lightCurtain;
            this.oldPassword = oldPassword;
        }
    }
}
