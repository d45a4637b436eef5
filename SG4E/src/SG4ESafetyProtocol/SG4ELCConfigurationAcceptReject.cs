using System;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCConfigurationAcceptReject"/> class.
    /// This class represents the structural element of configuration accept reject.
    /// </summary>
    public class SG4ELCConfigurationAcceptReject
    {
        protected AcceptReject acceptReject;

        public SG4ELCConfigurationAcceptReject(AcceptReject acceptReject)
        {
            this.acceptReject = acceptReject;
        }

        public AcceptReject getAcceptReject()
        {
            return this.acceptReject;
        }

        public void setAcceptReject(AcceptReject acceptReject)
        {
            this.acceptReject = acceptReject;
        }

        /// <summary>
        /// Compares only the wrapped AcceptReject through its own Equals; the wrapped value must be
        /// non-null for this to return.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null) return false;

            // If parameter cannot be cast to SG4ELCConfigurationAcceptReject return false.
            SG4ELCConfigurationAcceptReject p = obj as SG4ELCConfigurationAcceptReject;
            if (p == null) return false;

            return (acceptReject.Equals(p.getAcceptReject()));
        }

        /// <summary>
        /// Picked over the object overload when the argument is statically typed; the rule is the
        /// same.
        /// </summary>
        public bool Equals(SG4ELCConfigurationAcceptReject p)
        {
            // If parameter is null return false:
            if (p == null) return false;

            return (acceptReject.Equals(p.getAcceptReject()));
        }
    }
}
