#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace LanroTor
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once an update, keeping the previous reading so a
    /// new press can be told from a held one, and maps them onto menu actions.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new press of the up arrow, D-pad up or left stick up.
        /// </summary>
        public bool MenuUp
        {
            get { return IsNewPress(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp); }
        }

        public bool MenuDown
        {
            get { return IsNewPress(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown); }
        }

        public bool MenuLeft
        {
            get { return IsNewPress(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft); }
        }

        public bool MenuRight
        {
            get { return IsNewPress(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight); }
        }

        /// <summary>
        /// The left arrow, D-pad left or left stick left, held down now.
        /// </summary>
        public bool MenuLeftHold
        {
            get { return IsHeld(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft); }
        }

        public bool MenuRightHold
        {
            get { return IsHeld(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight); }
        }

        /// <summary>
        /// A new press of Space, Enter, A or Start.
        /// </summary>
        public bool MenuSelect
        {
            get
            {
                return IsNewKeyPress(Keys.Space) ||
                       IsNewKeyPress(Keys.Enter) ||
                       IsNewButtonPress(Buttons.A) ||
                       IsNewButtonPress(Buttons.Start);
            }
        }

        /// <summary>
        /// A new press of Escape, B or Back.
        /// </summary>
        public bool MenuCancel
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       IsNewButtonPress(Buttons.B) ||
                       IsNewButtonPress(Buttons.Back);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the latest state of the keyboard and the gamepads.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// True when the key went down during this update, on any input.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentKeyboardStates[i].IsKeyDown(key) &&
                    LastKeyboardStates[i].IsKeyUp(key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when the button went down during this update, on any pad.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].IsButtonDown(button) &&
                    LastGamePadStates[i].IsButtonUp(button))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A new press of the key, or of either button on any pad.
        /// </summary>
        bool IsNewPress(Keys key, Buttons dPad, Buttons stick)
        {
            return IsNewKeyPress(key) || IsNewButtonPress(dPad) || IsNewButtonPress(stick);
        }

        /// <summary>
        /// The key, or either button on any pad, held down now.
        /// </summary>
        bool IsHeld(Keys key, Buttons dPad, Buttons stick)
        {
            if (CurrentKeyboardStates[0].IsKeyDown(key))
                return true;

            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].IsButtonDown(dPad) || CurrentGamePadStates[i].IsButtonDown(stick))
                    return true;
            }

            return false;
        }

        #endregion
    }
}
