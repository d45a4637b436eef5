using System;

namespace SafetyProtocol
{
    /// <summary>
    /// <see cref="Timestamp"/> class.
    /// The time a command was sent; every answer echoes it. Pushed frames carry the default value.
    /// </summary>
    public class Timestamp
    {
        private DateTime dateTime;

        public Timestamp()
        {
            this.dateTime = DateTime.MinValue;
        }

        public Timestamp(DateTime dateTime)
        {
            this.dateTime = dateTime;
        }

        public DateTime getDateTime()
        {
            return dateTime;
        }

        public override bool Equals(object obj)
        {
            Timestamp p = obj as Timestamp;
            return p != null && dateTime.Ticks == p.dateTime.Ticks;
        }

        public override int GetHashCode()
        {
            return dateTime.Ticks.GetHashCode();
        }
    }
}
