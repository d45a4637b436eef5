/*
 * Models the muting timeout as two value types compared by value: a finite one holding its
 * minutes, defaulting to 10, and an infinite one whose instances are all equal to each other.
 */
namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// The muting timeout: finite (minutes) or infinite. Values are immutable, so configurations
    /// may share them.
    /// </summary>
    public abstract class SG4EMutingTimeoutValue
    {
    }

    public class SG4EMutingTimeoutValueFinite : SG4EMutingTimeoutValue
    {
        public const ushort TIMEOUT_MINUTES_DEFAULT = 10;

        public SG4EMutingTimeoutValueFinite() : this(TIMEOUT_MINUTES_DEFAULT) { }

        public SG4EMutingTimeoutValueFinite(ushort timeoutMinutes)
        {
            TimeoutMinutes = timeoutMinutes;
        }

        public ushort TimeoutMinutes { get; private set; }

        public override bool Equals(object obj)
        {
            SG4EMutingTimeoutValueFinite p = obj as SG4EMutingTimeoutValueFinite;
            // A finite value never equals an infinite one, because the cast yields null for it.
            return p != null && TimeoutMinutes == p.TimeoutMinutes;
        }

        public override int GetHashCode()
        {
            // The minutes serve as the hash. The infinite kind also hashes to 0, like a finite 0,
            // and Equals still tells the two apart.
            return TimeoutMinutes;
        }
    }

    public class SG4EMutingTimeoutValueInfinite : SG4EMutingTimeoutValue
    {
        public override bool Equals(object obj)
        {
            return obj is SG4EMutingTimeoutValueInfinite;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
