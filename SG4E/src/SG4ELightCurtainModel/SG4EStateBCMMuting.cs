/*
 * Extends the ACM muting state with a BCM configuration object and adds nothing else. The full
 * constructor passes every other argument up to SG4EStateACMMuting. The model-ID constructor lets
 * the ACM constructor build all muting defaults first, then adds an empty configuration.
 */
using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    /// <summary>
    /// <see cref="SG4EStateBCMMuting"/> class.
    /// This class represents the <see cref="SafetyState"/> specific of SG4E having device category BCM Muting features
    /// Implements the <see cref="SafetyState"/> base class.
    /// </summary>
    public class SG4EStateBCMMuting : SG4EStateACMMuting
    {
        /* Configuration parameters */
        protected SG4EStateBCMMutingConfiguration BCMConfiguration;
        /// <summary>
        /// The state machine is taken after the six wires, then passed to the base constructor
        /// ahead of them to match its order.
        /// </summary>
        public SG4EStateBCMMuting(SG4EModelID sg4eModelID, SG4EBeam[] beams, SG4EBeamAnalogLevel analogLevel, DigitalWire wireIOLamp, DigitalWire wireIOOSSD1, DigitalWire wireIOOSSD2, DigitalWire wireIORestart, DigitalWire wireIOEDM, DigitalWire wireIOTeachIn, Button button1, Button button2, Button button3,
            SG4EMCUErrorMuting masterError, SG4EMCUErrorMuting slaveError, SG4EMCUErrorMuting UIError,
            DigitalWire wireIOMuting1, DigitalWire wireIOMuting2, DigitalWire wireIOMutingDisable, DigitalWire wireIOOverride1, DigitalWire wireIOOverride2, DigitalWire wireIOOverrideStatus, /* MCU State machine features */

            SG4EMCUStateMachineMuting stateMachine, /* BCM Configuration features */
            SG4EStateBCMMutingConfiguration BCMConfiguration) :
            
            base(sg4eModelID, beams, analogLevel, wireIOLamp, wireIOOSSD1, wireIOOSSD2, wireIORestart, wireIOEDM, wireIOTeachIn, button1, button2, button3,
            masterError, slaveError, UIError, stateMachine,
            wireIOMuting1, wireIOMuting2, wireIOMutingDisable, wireIOOverride1, wireIOOverride2, wireIOOverrideStatus)
        {
            // Stored as given, without a null check.
            this.BCMConfiguration = BCMConfiguration;
        }
        /// <summary>
        /// The base chain has already created the wires, error records and state machine by the
        /// time this body runs.
        /// </summary>
        public SG4EStateBCMMuting(SG4EModelID sg4eModelID) : base(sg4eModelID) {
            BCMConfiguration = new SG4EStateBCMMutingConfiguration();
        }

        public SG4EStateBCMMutingConfiguration getBCMConfiguration()
        {
            return this.BCMConfiguration;
        }
        
        /// <summary>
        /// Replaces the configuration directly; null is accepted.
        /// </summary>
        public void setBCMConfiguration(SG4EStateBCMMutingConfiguration BCMConfiguration)
        {
            this.BCMConfiguration = BCMConfiguration;
        }
    }
}
