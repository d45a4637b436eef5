using SafetySystemModel;
using System.Linq;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EState"/> class.
    /// The live state of a curtain. Every concrete state has a public constructor taking the model ID.
    /// </summary>
    public abstract class SG4EState : SafetyDeviceState
    {
        protected SG4EModelID sg4eModelID;

        public SG4EState(SG4EModelID sg4eModelID)
        {
            this.sg4eModelID = sg4eModelID;
        }

        public SG4EModelID getSG4EModelID()
        {
            return this.sg4eModelID;
        }
    }

    /// <summary>
    /// <see cref="SG4EStateCommon"/> class.
    /// The part of the state every configuration kind has: beams, analog level, wires and buttons.
    /// </summary>
    public abstract class SG4EStateCommon : SG4EState
    {
        protected SG4EBeam[] beams;
        protected SG4EBeamAnalogLevel analogLevel;
        protected DigitalWire wireIOLamp;
        protected DigitalWire wireIOOSSD1;
        protected DigitalWire wireIOOSSD2;
        protected DigitalWire wireIORestart;
        protected DigitalWire wireIOEDM;
        protected DigitalWire wireIOTeachIn;
        protected Button button1;
        protected Button button2;
        protected Button button3;

        public SG4EStateCommon(SG4EModelID sg4eModelID)
            : base(sg4eModelID)
        {
            this.beams = Enumerable.Range(0, sg4eModelID.BeamsNumber).Select(i => new SG4EBeam()).ToArray();
        }

        public SG4EStateCommon(SG4EModelID sg4eModelID, SG4EBeam[] beams, SG4EBeamAnalogLevel analogLevel, DigitalWire wireIOLamp, DigitalWire wireIOOSSD1, DigitalWire wireIOOSSD2,
            DigitalWire wireIORestart, DigitalWire wireIOEDM, DigitalWire wireIOTeachIn, Button button1, Button button2, Button button3)
            : base(sg4eModelID)
        {
            this.beams = beams;
            this.analogLevel = analogLevel;
            this.wireIOLamp = wireIOLamp;
            this.wireIOOSSD1 = wireIOOSSD1;
            this.wireIOOSSD2 = wireIOOSSD2;
            this.wireIORestart = wireIORestart;
            this.wireIOEDM = wireIOEDM;
            this.wireIOTeachIn = wireIOTeachIn;
            this.button1 = button1;
            this.button2 = button2;
            this.button3 = button3;
        }

        public SG4EBeam[] getBeams()
        {
            return this.beams;
        }

        public void setBeams(SG4EBeam[] beams)
        {
            this.beams = beams;
        }
    }

    /// <summary>
    /// <see cref="SG4EStateACMBlanking"/> class.
    /// The state of a curtain in ACM blanking configuration.
    /// </summary>
    public class SG4EStateACMBlanking : SG4EStateCommon
    {
        public SG4EStateACMBlanking(SG4EModelID sg4eModelID)
            : base(sg4eModelID)
        {
        }
    }

    /// <summary>
    /// Error report of a muting MCU.
    /// </summary>
    public class SG4EMCUErrorMuting
    {
    }

    /// <summary>
    /// State machine report of a muting MCU.
    /// </summary>
    public class SG4EMCUStateMachineMuting
    {
    }
}
