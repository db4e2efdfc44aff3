/*
 * Named compile-time values shared across the game. Among them are the grid block size used by the
 * pixel helpers, the volume bar count and base volumes that scale the saved volume settings, and
 * the cap on each high-score list.
 */
using System;
using Microsoft.Xna.Framework;

namespace CaldaTix
{
    internal class Constants
    {
        public const int TrialMovementsLimit = 20;

        public const Int32 GameVersionMajor = 1;

        public const Int32 GameVersionMinor = 0;

        /// <summary>
        /// Back-buffer size that MyGame requests from the graphics device manager.
        /// </summary>
        public const Int32 ScreenWidth = 1280;

        public const Int32 ScreenHeight = 720;

        /// <summary>
        /// Side of one grid cell in pixels; Block2Pixel maps block 3 to pixel 120, and Pixel2BlockX
        /// maps pixels 120 to 159 back to 3 by integer division.
        /// </summary>
        public const Int32 BlockSize = 40;

        public const Int32 VerticalSafeArea = 60;

        /// <summary>
        /// Number of steps in each volume setting; 15 bars gives half of the base volume.
        /// </summary>
        public const Int32 TotalVolumeBars = 30;

        /// <summary>
        /// Sound volume at full bars, so 30 sound bars sets MasterVolume to 0.5.
        /// </summary>
        public const Single SoundEffectBaseVolume = 0.5f;

        /// <summary>
        /// Music volume at full bars; 15 music bars gives 0.2 * 15 / 30 = 0.1.
        /// </summary>
        public const Single MediaPlayerBaseVolume = 0.2f;

        /// <summary>
        /// Each high-score list stops at this many entries, so inserting an eleventh drops the
        /// lowest.
        /// </summary>
        public const Int32 MaxHighScoresCount = 10;

        public const Int32 ScoreboardX = 375;

        public const Int32 CardWidth = 92;

        public const Int32 CardHeight = 124;

        public const Int32 CardSeparation = 24;

        public const Int32 CardSeparationInWaste = 19;

        public const Int32 CardSeparationDownturned = 6;

        public const Int32 CardSeparationInStock = 3;

        public const Int32 PileSeparation = 50;

        public const Int32 FirstCardRank = 1;
        public const Int32 LastCardRank = 13;

        public const Int32 LastPileIndex = 6;
        public const Int32 LastFoundationIndex = 3;

        public const Int32 StockX = 168;
        public const Int32 StockY = 60;

        public const Int32 WasteX = 310;
        public const Int32 WasteY = 60;

        public const Int32 PilesX = 168;
        public const Int32 PilesY = 209;

        public const Int32 FoundationsY = 60;

        public const Double AnimationAngleVelocity = Math.PI / 20;

        public const Double CursorAnimationRadius = 5;

        public const Double MenuAnimationRadius = 2;

        public const Int32 WaitToRepeatKeyLongPause = 25;

        public const Int32 WaitToRepeatKeyShortPause = 10;

        public const Int32 MenuWaitToRepeatKeyLongPause = 25;

        public const Int32 MenuWaitToRepeatKeyMediumPause = 10;

        public const Int32 MenuWaitToRepeatKeyShortPause = 5;
    }

}
