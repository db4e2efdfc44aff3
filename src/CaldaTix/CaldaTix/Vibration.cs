/*
 * Runs one timed rumble on the pad last used for input, measured in Update calls rather than in
 * seconds. CreateVibration starts the motors and sets FramesRemaining, and Update, called once per
 * frame, counts down and stops the motors at zero. Starting a new rumble replaces the current one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    static class Vibration
    {
        /// <summary>
        /// A value of -1 means idle, and Update does nothing in that state.
        /// </summary>
        static int FramesRemaining = -1;
        static PlayerIndex UsedPlayerIndex;

        static public void CreateVibration(float LowFrequencyMotor, float HighFrequencyMotor, int FramesLength)
        {
            if (Globals.Options.VibrationEnabled)
            {
                FramesRemaining = FramesLength;
                // The index is saved so that the stop command reaches the same pad even if
                // LastUsedPlayerIndex changes in the meantime.
                UsedPlayerIndex = Input.LastUsedPlayerIndex;

                GamePad.SetVibration(UsedPlayerIndex, LowFrequencyMotor, HighFrequencyMotor);
            }
        }

        static public void Update()
        {
            // Worked example: with a length of 15, fifteen calls count down to 0, and the
            // sixteenth call stops the motors and sets the counter back to -1.
            if (FramesRemaining == 0)
            {
                GamePad.SetVibration(UsedPlayerIndex, 0f, 0f);
            }

            if (FramesRemaining >= 0)
            {
                FramesRemaining--;
            }
        }

        static public void CreateKillVibration()
        {
            CreateVibration(1.0f, 0.5f, 60);
        }

        static public void CreateDamageVibration()
        {
            CreateVibration(1.0f, 0f, 15);
        }
    }
}
