using System;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ESystemCascadeTotalNumber"/> class.
    /// This class represents the structural element of TOC (TotalNumber of Cascades)
    /// </summary>
    public class SG4ESystemCascadeTotalNumber
    {
        /// <summary>
        /// Valid values are 0 through 3.
        /// </summary>
        protected const byte MIN_VALUE = 0;
        protected const byte MAX_VALUE = 3;
        protected byte value;

        /// <summary>
        /// Starts at 0, which is in range, so no check is needed.
        /// </summary>
        public SG4ESystemCascadeTotalNumber()
        {
            this.value = 0;
        }

        public SG4ESystemCascadeTotalNumber(byte value)
        {
            this.check(value);
            this.value = value;
        }

        /// <summary>
        /// value getter method
        /// </summary>
        /// <returns>value</returns>
        public byte getValue()
        {
            return this.value;
        }

        /// <summary>
        /// value setter method
        /// </summary>
        /// <param name="value">value</param>
        public void setValue(byte value)
        {
            // Checked first, so a rejected value leaves the previous one in place.
            this.check(value);
            this.value = value;
        }

        /// <summary>
        /// Two instances are equal when their byte values match, whatever their identity.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null) return false;

            // If parameter cannot be cast to SG4ESystemCascadeTotalNumber return false.
            SG4ESystemCascadeTotalNumber p = obj as SG4ESystemCascadeTotalNumber;
            if (p == null) return false;

            return (value.Equals(p.value));
        }

        /// <summary>
        /// Used instead of the object overload when the argument is statically typed; same result.
        /// </summary>
        public bool Equals(SG4ESystemCascadeTotalNumber p)
        {
            // If parameter is null return false:
            if (p == null) return false;

            return (value.Equals(p.value));
        }

        /// <summary>
        /// Checks if a value is valid
        /// </summary>
        /// <param name="value"></param>
        protected void check(byte value)
        {
            if ((value < MIN_VALUE) || (value > MAX_VALUE))
            {
                throw new SG4ESystemCascadeTotalNumberException();
            }
        }
    }
}
