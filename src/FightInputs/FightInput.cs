using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols.Input;

namespace FightInputs
{
    /// <summary>
    /// One fight pad slot: per-button states and timings, stick and triggers, recent button events
    /// and rumble, as VibrationController fills them each game step.
    /// </summary>
    public class FightInput
    {
        public int[] padPressTime = new int[(int)ControlDB.Button.ButtonNum];
        public int[] pad2pressTime = new int[(int)ControlDB.Button.ButtonNum];
        public ButtonStateValue[] pad2ButtonPressState = new ButtonStateValue[(int)ControlDB.Button.ButtonNum];
        public ControlDB.EventBuffer events = new ControlDB.EventBuffer();
        public ControlDB.HotButton[] pad2Action;
        public bool padEnabled;
        /// <summary>
        /// The physical pad that rumbles, or -1 while none is mapped.
        /// </summary>
        public int physicalPadIndex = -1;
        public float leftTrigger;
        public float rightTrigger;
        public float leftStickDirection;
        public float leftStickStrength;
        public float curVibrationSpeedIncrease;
        public float curVibrationSpeedVibration;
        public int vibrationDuration;
        public int vibrationDurationMax;

        public float StickStrength
        {
            get { return this.leftStickStrength; }
        }

        public float StickAngle
        {
            get { return this.leftStickDirection; }
        }

        /// <summary>
        /// How long up, down, left and right (front, back, left, right) have been held.
        /// </summary>
        public int[] DirectionKeys
        {
            get { return this.padPressTime; }
        }

        /// <summary>
        /// The stick is pushed: combos read the input direction, not the facing.
        /// </summary>
        public bool UseInputDirection
        {
            get { return this.leftStickStrength > 0f; }
        }
    }
}
