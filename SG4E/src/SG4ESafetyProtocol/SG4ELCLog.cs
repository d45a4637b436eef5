using SafetySystemModel;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCLog"/> class.
    /// A log consists of the continuous recording of consecutive events. This element represents the 
    /// structural and general element of a specific log.
    /// </summary>
    public class SG4ELCLog
    {
        /* Total number of the cascades of the light curtain */
        protected byte cascadeTotalNumber;

        /* Logs Number */
        protected byte logsTotalNumber;

        /// <summary>
        /// Each count is a byte (0 to 255). Unlike SG4ESystemCascadeTotalNumber, which caps at 3,
        /// nothing is range-checked here.
        /// </summary>
        public SG4ELCLog(byte cascadeTotalNumber, byte logsTotalNumber)
        {
            this.cascadeTotalNumber = cascadeTotalNumber;
            this.logsTotalNumber = logsTotalNumber;
        }

        /* Getters and Setters */

        /* Cascades */

        public byte getCascadeTotalNumber()
        {
            return this.cascadeTotalNumber;
        }

        /// <summary>
        /// Accepts any byte value without checking.
        /// </summary>
        public void setCascadeTotalNumber(byte cascadeTotalNumber)
        {
            this.cascadeTotalNumber = cascadeTotalNumber;
        }

        /* Logs Number */

        public byte getLogsTotalNumber()
        {
            return this.logsTotalNumber;
        }

        public void setLogsTotalNumber(byte logsTotalNumber)
        {
            this.logsTotalNumber = logsTotalNumber;
        }
    }
}
