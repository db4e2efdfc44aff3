/*
 * Polls all four gamepads on each call and merges them into one SInputState, so any pad can drive
 * both the game and the menus. Update should run once per frame: it keeps the last state in
 * PreviousPressedState before reading the new one, which lets callers compare the two to spot
 * fresh presses. LastUsedPlayerIndex records which pad last produced input, and Vibration reads it
 * to choose the pad to rumble.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    class Input
    {
        /// <summary>
        /// Starts at PlayerIndex.One and true, so there is a usable pad index before any button has
        /// been pressed.
        /// </summary>
        static public PlayerIndex LastUsedPlayerIndex = PlayerIndex.One;
        static public bool LastUsedPlayerIndexIsConnected = true;

        static public SInputState PressedState;
        static public SInputState PreviousPressedState;

        static public void Update()
        {
            // The old state must be copied before it is overwritten; with the steps swapped, both
            // fields would hold the same state and no press could be told apart from a hold.
            PreviousPressedState = PressedState;
            PressedState = GetPressedState();
        }

        static public SInputState GetPressedState()
        {
            SInputState input = new SInputState();

            // Results from all pads are OR-ed into the same struct, so a control held on any one
            // pad sets its flag.
            for (var index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                var gamePad = GamePad.GetState(index);

                if (index == LastUsedPlayerIndex)
                {
                    LastUsedPlayerIndexIsConnected = gamePad.IsConnected;
                }

                // A stick only counts once it is pushed past half its travel: X = 0.4 is ignored,
                // while X = 0.6 sets Right just as the D-pad would.
                if (gamePad.ThumbSticks.Left.X > 0.5f || gamePad.DPad.Right == ButtonState.Pressed)
                {
                    input.Right = true;
                    input.MenuRight = true;

                    // Every pressed control overwrites the index, and the loop runs upward, so
                    // when two pads act in the same frame the higher index wins.
                    LastUsedPlayerIndex = index;
                }

                if (gamePad.ThumbSticks.Left.X < -0.5f || gamePad.DPad.Left == ButtonState.Pressed)
                {
                    input.Left = true;
                    input.MenuLeft = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.ThumbSticks.Left.Y > 0.5f || gamePad.DPad.Up == ButtonState.Pressed)
                {
                    input.Up = true;
                    input.MenuUp = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.ThumbSticks.Left.Y < -0.5f || gamePad.DPad.Down == ButtonState.Pressed)
                {
                    input.Down = true;
                    input.MenuDown = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.Buttons.A == ButtonState.Pressed)
                {
                    input.SelectCard = true;
                    input.MenuA = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.Buttons.B == ButtonState.Pressed)
                {
                    input.DeselectCard = true;
                    input.MenuB = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.Buttons.X == ButtonState.Pressed)
                {
                    input.Deal = true;
                    input.MenuX = true;

                    LastUsedPlayerIndex = index;
                }

                // Y sets only the game flag and has no menu flag, while Start sets only a menu
                // flag.
                if (gamePad.Buttons.Y == ButtonState.Pressed)
                {
                    input.MoveToFoundation = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.Buttons.Start == ButtonState.Pressed)
                {
                    input.MenuStart = true;

                    LastUsedPlayerIndex = index;
                }

                if (gamePad.Buttons.Back == ButtonState.Pressed)
                {
                    input.Undo = true;
                    input.MenuBack = true;

                    LastUsedPlayerIndex = index;
                }
            }


            // Opposite directions cancel each other out: pad One holding Left while pad Two holds
            // Right yields neither.
            if (input.Left && input.Right)
            {
                input.Left = false;
                input.Right = false;
            }

            if (input.Up && input.Down)
            {
                input.Up = false;
                input.Down = false;
            }

            if (input.MenuLeft && input.MenuRight)
            {
                input.MenuLeft = false;
                input.MenuRight = false;
            }

            if (input.MenuUp && input.MenuDown)
            {
                input.MenuUp = false;
                input.MenuDown = false;
            }

            // Combined flags let menu code treat B and Back, or A and Start, as a single button.
            if (input.MenuB || input.MenuBack)
            {
                input.MenuBOrBack = true;
            }

            if (input.MenuA || input.MenuStart)
            {
                input.MenuAOrStart = true;
            }

            // This check runs after the cancelling above, so pressing only MenuLeft and MenuRight
            // together leaves AnyMenuPressed false.
            if (input.MenuUp || input.MenuDown || input.MenuLeft || input.MenuRight ||
                input.MenuA || input.MenuB || input.MenuX || input.MenuStart || input.MenuBack)
            {
                input.AnyMenuPressed = true;
            }

            return input;
        }
    }
}
