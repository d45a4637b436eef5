/*
 * Holds the adapter's model, error and state machine status, fixed when the object is built. There
 * are no setters, so the dongle's state changes by replacing the whole object through
 * SGDongle.setState.
 */
using SafetySystemModel;

namespace SG4E.SGDongleModel
{
    /// <summary>
    /// <see cref="SGDongleState"/> class.
    /// The live state of the adapter: its error and its state machine status.
    /// </summary>
    public class SGDongleState : SafetyDeviceState
    {
        protected SGDongleModelID sgDongleModelID;
        protected SGDongleErrorID errorID;
        protected SGDongleStateMachineStatus stateMachineStatus;

        /// <summary>
        /// Defaults to no error and no warning.
        /// </summary>
        public SGDongleState(SGDongleModelID sgDongleModelID)
            : this(sgDongleModelID, SGDongleErrorID.ERR_NONE, SGDongleStateMachineStatus.STATE_NO_WARNING)
        {
        }

        public SGDongleState(SGDongleModelID sgDongleModelID, SGDongleErrorID errorID, SGDongleStateMachineStatus stateMachineStatus)
        {
            this.sgDongleModelID = sgDongleModelID;
            this.errorID = errorID;
            this.stateMachineStatus = stateMachineStatus;
        }

        public SGDongleModelID getSgDongleModelID()
        {
            return this.sgDongleModelID;
        }

        public SGDongleErrorID getErrorID()
        {
            return this.errorID;
        }

        public SGDongleStateMachineStatus getStateMachineStatus()
        {
            return this.stateMachineStatus;
        }
    }
}
