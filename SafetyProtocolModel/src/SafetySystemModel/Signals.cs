namespace SafetySystemModel
{
    public class BeamPulse
    {
    }

    /// <summary>
    /// One beam of a curtain as seen by its receiver. BEAM_ON (Low) is a free beam.
    /// </summary>
    public class Beam
    {
        public enum BeamDigitalLevel
        {
            BEAM_ON = 0,
            Low = BEAM_ON,
            BEAM_OFF = 1
        }

        protected BeamPulse[] pulses;
        private BeamDigitalLevel beamDigitalLevel;

        public Beam(BeamPulse[] pulses, BeamDigitalLevel beamDigitalLevel)
        {
            this.pulses = pulses;
            this.beamDigitalLevel = beamDigitalLevel;
        }

        public BeamDigitalLevel getBeamDigitalLevel()
        {
            return beamDigitalLevel;
        }
    }

    /// <summary>
    /// The level of one input or output wire of a device.
    /// </summary>
    public class DigitalWire
    {
        public enum WireState
        {
            LOW
        }

        private WireState wireState;

        public DigitalWire() : this(WireState.LOW) { }

        public DigitalWire(WireState wireState)
        {
            this.wireState = wireState;
        }
    }

    /// <summary>
    /// A push button on a device.
    /// </summary>
    public class Button
    {
    }

    /// <summary>
    /// What a teach-in found.
    /// </summary>
    public abstract class TeachInResult
    {
    }

    /// <summary>
    /// A teach-in that found nothing usable.
    /// </summary>
    public abstract class TeachInError : TeachInResult
    {
    }
}
