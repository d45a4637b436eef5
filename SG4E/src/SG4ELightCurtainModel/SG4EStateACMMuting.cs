/*
 * Holds the muting-specific state of a light curtain model on top of what SG4EStateCommon keeps:
 * two muting outputs, a muting-disable wire, two override inputs, an override status wire, three
 * muting error records and a muting state machine. It can be built two ways. The full constructor
 * passes the common parts to the base and stores every muting part exactly as the caller gives it.
 * The model-ID constructor creates a fresh default object for each part instead. The getters and
 * setters only read or replace these fields, with no checks between them.
 */
using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EStateACMMuting"/> class.
    /// This class represents the <see cref="SafetyState"/> specific of SG4E having device category ACM Muting features
    /// Implements the <see cref="SafetyState"/> base class.
    /// </summary>
    public class SG4EStateACMMuting : SG4EStateCommon
    {
        
        /* Primitive Output Muting Wires */
        protected DigitalWire wireIOMuting1 = null;
        /// <summary>
        /// Second primitive muting output; like the other wires, it is only filled in by one of the
        /// constructors or by its setter.
        /// </summary>
        protected DigitalWire wireIOMuting2 = null;
        /// <summary>
        /// Has no explicit initializer, unlike its neighbours, so it holds the type's default until
        /// a constructor runs.
        /// </summary>
        protected DigitalWire wireIOMutingDisable;
        
        /* Primitive Input Overrides Wires*/
        protected DigitalWire wireIOOverride1 = null;
        /// <summary>
        /// Second override input, the one the model-ID constructor starts at WireState.LOW.
        /// </summary>
        protected DigitalWire wireIOOverride2 = null;
        /// <summary>
        /// Override status wire, kept apart from the two override inputs.
        /// </summary>
        protected DigitalWire wireIOOverrideStatus = null;

        /* Error fields */
        protected SG4EMCUErrorMuting masterError = null;
        /// <summary>
        /// Muting error record for the slave side; masterError and UIError hold the same type for
        /// the other two sources.
        /// </summary>
        protected SG4EMCUErrorMuting slaveError = null;
        protected SG4EMCUErrorMuting UIError = null;

        /* MCU State machine features */
        protected SG4EMCUStateMachineMuting stateMachine = null;

        /// <summary>
        /// The state machine comes before the muting and override wires here. SG4EStateBCMMuting
        /// takes it after them and reorders the arguments when it calls this constructor.
        /// </summary>
        public SG4EStateACMMuting(SG4EModelID sg4eModelID, SG4EBeam[] beams, SG4EBeamAnalogLevel analogLevel, DigitalWire wireIOLamp, DigitalWire wireIOOSSD1, DigitalWire wireIOOSSD2, DigitalWire wireIORestart, DigitalWire wireIOEDM, DigitalWire wireIOTeachIn, Button button1, Button button2, Button button3,
            SG4EMCUErrorMuting masterError, SG4EMCUErrorMuting slaveError, SG4EMCUErrorMuting UIError, SG4EMCUStateMachineMuting stateMachine, /* MCU State machine features */
            DigitalWire wireIOMuting1, DigitalWire wireIOMuting2, DigitalWire wireIOMutingDisable, DigitalWire wireIOOverride1, DigitalWire wireIOOverride2, DigitalWire wireIOOverrideStatus) :
            base(sg4eModelID, beams, analogLevel, wireIOLamp, wireIOOSSD1, wireIOOSSD2, wireIORestart, wireIOEDM, wireIOTeachIn, button1, button2, button3)
        {
            // None of the ten arguments is checked, so a null passed in is stored and later
            // returned by the matching getter.
            this.masterError = masterError;
            this.slaveError = slaveError;
            this.UIError = UIError;
            this.stateMachine = stateMachine;
            this.wireIOMuting1 = wireIOMuting1;
            this.wireIOMuting2 = wireIOMuting2;
            this.wireIOMutingDisable = wireIOMutingDisable;
            this.wireIOOverride1 = wireIOOverride1;
            this.wireIOOverride2 = wireIOOverride2;
            this.wireIOOverrideStatus = wireIOOverrideStatus;
        }

        /// <summary>
        /// Lets the base build its common defaults from the model ID, then gives every muting field
        /// its own new instance.
        /// </summary>
        public SG4EStateACMMuting(SG4EModelID sg4eModelID)
            : base(sg4eModelID)
        {
            masterError = new SG4EMCUErrorMuting();
            slaveError = new SG4EMCUErrorMuting();
            UIError = new SG4EMCUErrorMuting();
            stateMachine = new SG4EMCUStateMachineMuting();
            wireIOMuting1 = new DigitalWire();
            wireIOMuting2 = new DigitalWire();
            wireIOMutingDisable = new DigitalWire();
            wireIOOverride1 = new DigitalWire();
            // The only wire created with an explicit initial state; every other wire here uses the
            // parameterless DigitalWire constructor.
            wireIOOverride2 = new DigitalWire(DigitalWire.WireState.LOW);
            wireIOOverrideStatus = new DigitalWire();
        }

        /* Getters and Setters */

        /* General Getters and Setters */

        public SG4EMCUStateMachineMuting getStateMachine()
        {
            return this.stateMachine;
        }

        /// <summary>
        /// Replaces the state machine with no check, so null is accepted.
        /// </summary>
        public void setStateMachine(SG4EMCUStateMachineMuting stateMachine)
        {
            this.stateMachine = stateMachine;
        }

        public DigitalWire getWireIOMuting1()
        {
            return this.wireIOMuting1;
        }

        /// <summary>
        /// Like every setter in this class, it overwrites the field directly without validation.
        /// </summary>
        public void setWireIOMuting1(DigitalWire wireIOMuting1)
        {
            this.wireIOMuting1 = wireIOMuting1;
        }

        public DigitalWire getWireIOMuting2()
        {
            return this.wireIOMuting2;
        }

        public void setWireIOMuting2(DigitalWire wireIOMuting2)
        {
            this.wireIOMuting2 = wireIOMuting2;
        }

        public DigitalWire getWireIOMutingDisable()
        {
            return this.wireIOMutingDisable;
        }

        public void setWireIOMutingDisable(DigitalWire wireIOMutingDisable)
        {
            this.wireIOMutingDisable = wireIOMutingDisable;
        }
        
        public DigitalWire getWireIOOverride1()
        {
            return this.wireIOOverride1;
        }

        public void setWireIOOverride1(DigitalWire wireIOOverride1)
        {
            this.wireIOOverride1 = wireIOOverride1;
        }

        public DigitalWire getWireIOOverride2()
        {
            return this.wireIOOverride2;
        }

        public void setWireIOOverride2(DigitalWire wireIOOverride2)
        {
            this.wireIOOverride2 = wireIOOverride2;
        }

        public DigitalWire getWireIOOverrideStatus()
        {
            return this.wireIOOverrideStatus;
        }

        public void setWireIOOverrideStatus(DigitalWire wireIOOverrideStatus)
        {
            this.wireIOOverrideStatus = wireIOOverrideStatus;
        }


        /* Error getters and setters */

        public SG4EMCUErrorMuting getMasterError()
        {
            return this.masterError;
        }

        /// <summary>
        /// The master, slave and UI error records are independent fields, so replacing one leaves
        /// the other two unchanged.
        /// </summary>
        public void setMasterError(SG4EMCUErrorMuting masterError)
        {
            this.masterError = masterError;
        }

        public SG4EMCUErrorMuting getSlaveError()
        {
            return this.slaveError;
        }

        public void setSlaveError(SG4EMCUErrorMuting slaveError)
        {
            this.slaveError = slaveError;
        }

        public SG4EMCUErrorMuting getUIError()
        {
            return this.UIError;
        }

        /// <summary>
        /// Last setter; it follows the same pattern as the others and accepts any value, including
        /// null.
        /// </summary>
        public void setUIError(SG4EMCUErrorMuting UIError)
        {
            this.UIError = UIError;
        }
    }
}
