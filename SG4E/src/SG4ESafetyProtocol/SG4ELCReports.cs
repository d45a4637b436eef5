using SafetySystemModel;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCReports"/> class.
    /// A report consists of the subsystems status. This element represents the 
    /// structural and general element of a specific report.
    /// </summary>
    public class SG4ELCReports
    {
        /* Total number of the cascades of the light curtain */
        protected byte[] cascadeTotalNumber;

        /* Reports Number */
        protected byte reportsTotalNumber;

        /// <summary>
        /// The cascade field here is an array, not a single byte as in SG4ELCLog. It is stored by
        /// reference, so the caller and this object share it.
        /// </summary>
        public SG4ELCReports(byte[] cascadeTotalNumber, byte reportsTotalNumber)
        {
            this.cascadeTotalNumber = cascadeTotalNumber;
            this.reportsTotalNumber = reportsTotalNumber;
        }

        /* Getters and Setters */

        /* Cascades */

        public byte[] getCascadeTotalNumber()
        {
            // Returns the internal array, so writes to it change this object.
            return this.cascadeTotalNumber;
        }

        public void setCascadeTotalNumber(byte[] cascadeTotalNumber)
        {
            this.cascadeTotalNumber = cascadeTotalNumber;
        }

        /* Reports Number */

        public byte getReportsTotalNumber()
        {
            return this.reportsTotalNumber;
        }

        public void setReportsTotalNumber(byte reportsTotalNumber)
        {
            this.reportsTotalNumber = reportsTotalNumber;
        }
    }
}
