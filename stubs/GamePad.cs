// Stand-in for the Xbox 360 controller, which these machines lack: it takes the place of MonoGame's
// GamePad in the game's build. Player one's pad is the keyboard: the arrow keys are the D-pad, the keys
// A, B, X and Y the buttons of those letters, Enter Start and Backspace Back. No other pad is connected,
// and no pad has a motor.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        static readonly Keys[] ButtonKeys = { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Enter, Keys.Back };
        static readonly Buttons[] KeyButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back };

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
            {
                return GamePadState.Default;
            }

            KeyboardState keyboard = Keyboard.GetState();
            Buttons buttons = 0;

            for (int i = 0; i < ButtonKeys.Length; i++)
            {
                if (keyboard.IsKeyDown(ButtonKeys[i]))
                {
                    buttons |= KeyButtons[i];
                }
            }

            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons),
                new GamePadDPad(State(keyboard, Keys.Up), State(keyboard, Keys.Down), State(keyboard, Keys.Left), State(keyboard, Keys.Right)));
        }

        static ButtonState State(KeyboardState keyboard, Keys key)
        {
            return keyboard.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
        }
    }
}
