/*
 * Wraps the one-byte frame type so that a parsed type can be compared with an expected one.
 */
namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="TypeID"/> class.
    /// The type of a frame.
    /// </summary>
    public class TypeID
    {
        private byte value;

        public TypeID()
        {
            this.value = 0;
        }

        public TypeID(byte value)
        {
            this.value = value;
        }

        public byte getValue()
        {
            return value;
        }

        /// <summary>
        /// Compares the byte value. Anything that is not a TypeID, including null, is unequal, so a
        /// mismatch in unpackMessage raises a translation error.
        /// </summary>
        public override bool Equals(object obj)
        {
            TypeID p = obj as TypeID;
            return p != null && value == p.value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }
}
