namespace SafetySystemModel
{
    /// <summary>
    /// A run of neighbouring beams. The logical position counts beams from 1 (the first beam
    /// is at global position 0); the dimension is the number of beams. The minimum and maximum
    /// values are the limits the configuration allows for this zone.
    /// </summary>
    public abstract class ZoneNew
    {
        public readonly int LOGICAL_POSITION_OFFSET = 1;

        protected ZoneNew(int dimension, int globalPosition)
        {
            LogicalDimension = dimension;
            LogicalPosition = globalPosition + LOGICAL_POSITION_OFFSET;
        }

        public int LogicalPosition { get; set; }
        public int LogicalPositionMinimum { get; private set; }
        public int LogicalPositionMaximum { get; private set; }

        public int LogicalDimension { get; set; }
        public int LogicalDimensionMinimum { get; private set; }
        public int LogicalDimensionMaximum { get; private set; }

        public void setLimits(int positionMinimum, int positionMaximum, int dimensionMinimum, int dimensionMaximum)
        {
            LogicalPositionMinimum = positionMinimum;
            LogicalPositionMaximum = positionMaximum;
            LogicalDimensionMinimum = dimensionMinimum;
            LogicalDimensionMaximum = dimensionMaximum;
        }

        public int getZoneGlobalPosition()
        {
            return LogicalPosition - LOGICAL_POSITION_OFFSET;
        }

        public int getZoneGlobalEnd()
        {
            return getZoneGlobalPosition() + LogicalDimension - 1;
        }

        public ZoneNew clone()
        {
            return (ZoneNew)MemberwiseClone();
        }

        /// <summary>
        /// Zones of the same kind covering the same beams are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ZoneNew z = obj as ZoneNew;
            return z != null && z.GetType() == GetType() && z.LogicalPosition == LogicalPosition && z.LogicalDimension == LogicalDimension;
        }

        public override int GetHashCode()
        {
            return LogicalPosition * 1000 + LogicalDimension;
        }
    }

    /// <summary>
    /// Beams that muting may bridge.
    /// </summary>
    public class MutingZone : ZoneNew
    {
        /// <summary>
        /// A one-beam zone at <paramref name="globalPosition"/>.
        /// </summary>
        public MutingZone(ushort globalPosition) : base(1, globalPosition) { }

        public MutingZone(ushort dimension, ushort globalPosition) : base(dimension, globalPosition) { }
    }

    /// <summary>
    /// Beams that may be interrupted without stopping the machine. The tolerances (in beams) let
    /// the object move or change size; <see cref="MaxInactiveBeams"/> is the widest gap that can
    /// pass unseen, next to an object the curtain keeps watching when
    /// <see cref="HasUnderSurveillanceObject"/>. By default the object is fixed: it fills the
    /// zone and must stay there, and only the tolerance beams beside it may be free.
    /// </summary>
    public abstract class BlankingZoneBase : ZoneNew
    {
        protected BlankingZoneBase(int dimension, int globalPosition) : base(dimension, globalPosition) { }

        public int LogicalPositionTolerance { get; set; }
        public int LogicalPositionToleranceMinimum { get; private set; }
        public int LogicalPositionToleranceMaximum { get; private set; }

        public int LogicalDimensionTolerance { get; set; }
        public int LogicalDimensionToleranceMinimum { get; private set; }
        public int LogicalDimensionToleranceMaximum { get; private set; }

        public void setToleranceLimits(int positionToleranceMinimum, int positionToleranceMaximum, int dimensionToleranceMinimum, int dimensionToleranceMaximum)
        {
            LogicalPositionToleranceMinimum = positionToleranceMinimum;
            LogicalPositionToleranceMaximum = positionToleranceMaximum;
            LogicalDimensionToleranceMinimum = dimensionToleranceMinimum;
            LogicalDimensionToleranceMaximum = dimensionToleranceMaximum;
        }

        public virtual int MaxInactiveBeams
        {
            get { return LogicalPositionTolerance + LogicalDimensionTolerance; }
        }

        public virtual bool HasUnderSurveillanceObject
        {
            get { return true; }
        }

        public override bool Equals(object obj)
        {
            BlankingZoneBase z = obj as BlankingZoneBase;
            return base.Equals(obj) && z.LogicalPositionTolerance == LogicalPositionTolerance && z.LogicalDimensionTolerance == LogicalDimensionTolerance;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class FixedBlankingZone : BlankingZoneBase
    {
        public FixedBlankingZone(int dimension, int globalPosition) : base(dimension, globalPosition) { }
    }

    /// <summary>
    /// A fixed object whose tolerance is increased on its top side.
    /// </summary>
    public class FixedBlankingIncreasedToleranceTop : BlankingZoneBase
    {
        public FixedBlankingIncreasedToleranceTop(int dimension, int globalPosition) : base(dimension, globalPosition) { }
    }

    /// <summary>
    /// A fixed object whose tolerance is increased on its bottom side.
    /// </summary>
    public class FixedBlankingIncreasedToleranceBottom : BlankingZoneBase
    {
        public FixedBlankingIncreasedToleranceBottom(int dimension, int globalPosition) : base(dimension, globalPosition) { }
    }

    /// <summary>
    /// An object that moves inside the zone and must always be there: all its beams but one may
    /// be free.
    /// </summary>
    public class FloatingBlankingZoneTotalSurveillance : BlankingZoneBase
    {
        public FloatingBlankingZoneTotalSurveillance(int dimension, int globalPosition) : base(dimension, globalPosition) { }

        public override int MaxInactiveBeams
        {
            get { return LogicalDimension - 1; }
        }
    }

    /// <summary>
    /// An object that moves inside the zone and may leave it: the whole zone may be free.
    /// </summary>
    public class FloatingBlankingZonePartialSurveillance : BlankingZoneBase
    {
        public FloatingBlankingZonePartialSurveillance(int dimension, int globalPosition) : base(dimension, globalPosition) { }

        public override int MaxInactiveBeams
        {
            get { return LogicalDimension; }
        }

        public override bool HasUnderSurveillanceObject
        {
            get { return false; }
        }
    }
}
