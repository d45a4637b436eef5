namespace SafetySystemModel
{
    /// <summary>
    /// A safety light curtain: the geometry of its beams and the resolution that follows.
    /// </summary>
    public abstract class LightCurtain : SafetyDevice
    {
        /// <summary>
        /// The body part a resolution protects: up to 14 mm a finger, up to 40 mm a hand.
        /// </summary>
        public enum ProtectionClass
        {
            FINGER,
            HAND,
            BODY
        }

        protected LightCurtain(ModelID modelID) : base(modelID) { }

        public abstract int getBeamsNumber();

        public abstract double getEffectiveResolution_MM();

        public abstract double getMechanicalInteraxis_MM();

        public abstract double getMechanicalDiaphragmAperture_MM();

        public abstract double getMechanicalOffset_ProtectedAreaStart_DiaphragmStart_MM();

        public abstract double getMechanicalOffset_DiaphragmEnd_ProtectedAreaEnd_MM();

        /// <summary>
        /// The smallest object always seen: one beam pitch plus the optical aperture.
        /// </summary>
        public double getMechanicalResolution_MM()
        {
            return getMechanicalInteraxis_MM() + getMechanicalDiaphragmAperture_MM();
        }

        public ProtectionClass getEffectiveProtectionClass()
        {
            double resolution = getEffectiveResolution_MM();
            if (resolution <= 14)
            {
                return ProtectionClass.FINGER;
            }
            return resolution <= 40 ? ProtectionClass.HAND : ProtectionClass.BODY;
        }
    }
}
