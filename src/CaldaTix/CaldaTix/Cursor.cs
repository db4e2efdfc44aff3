/*
 * Tracks which stock, waste, foundation or pile the player's cursor is on, moves it between them,
 * and keeps a flag saying whether the selected cards may be dropped there. Each GoTo method
 * restarts the cursor animation, sets Location and, for foundations and piles, LocationIndex, then
 * sets ValidMovement. For foundations and piles it asks Gameplay.CheckMovement; for the stock and
 * waste it clears the flag. The four Move methods map a direction onto these GoTo calls, treating
 * the stock, waste and foundations as a row above the piles and wrapping at the ends. All state is
 * static and shared with callers such as CMovingCards.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System;

namespace CaldaTix
{
    static class Cursor
    {
        /// <summary>
        /// LocationIndex is meaningful only for foundations and piles. It keeps its old value after
        /// a move to the stock or waste.
        /// </summary>
        public static ECardLocation Location;
        public static int LocationIndex;

        private static bool PValidMovement;
        public static bool ValidMovement
        {
            get
            {
                // With nothing selected no move can be valid, whatever value was last stored.
                if (Gameplay.SelectedCards.Count == 0)
                    return false;
                else
                    return PValidMovement;
            }
            set
            {
                PValidMovement = value;
            }
        }

        /// <summary>
        /// Radians, reset to 0 whenever the cursor changes spot.
        /// </summary>
        public static double AnimationAngle = 0;

        // Methods

        public static void ResetAnimation()
        {
            AnimationAngle = 0;
        }

        public static void UpdateAnimation()
        {
            AnimationAngle += Constants.AnimationAngleVelocity;
            // Subtracting one full turn keeps the angle bounded without changing its phase.
            if (AnimationAngle > Math.PI * 2)
                AnimationAngle -= Math.PI * 2;
        }

        public static void GoToStock()
        {
            ResetAnimation();
            Location = ECardLocation.Stock;
            // The stock and waste are never drop targets, so the flag is cleared.
            ValidMovement = false;
        }

        public static void GoToWaste()
        {
            ResetAnimation();
            Location = ECardLocation.Waste;
            ValidMovement = false;
        }

        public static void GoToFoundation(int foundationIndex)
        {
            ResetAnimation();
            Location = ECardLocation.Foundation;
            LocationIndex = foundationIndex;
            ValidMovement = Gameplay.CheckMovement(false);
        }

        public static bool IsEmptyPile(int pileIndex)
        {
            // Indices outside 0..LastPileIndex count as empty instead of failing on the list
            // lookup.
            if (pileIndex < 0 || pileIndex > Constants.LastPileIndex)
                return true;

            return Gameplay.Piles[pileIndex].Count == 0;
        }

        public static void UpdateValidMovement()
        {
            ValidMovement = Gameplay.CheckMovement(false);
        }

        public static void GoToPile(int pileIndex)
        {
            ResetAnimation();
            Location = ECardLocation.Pile;
            LocationIndex = pileIndex;
            UpdateValidMovement();
        }

        public static void MoveUp()
        {
            switch (Location)
            {
                case ECardLocation.Stock:
                    GoToPile(0);
                    break;
                case ECardLocation.Waste:
                    GoToPile(1);
                    break;
                case ECardLocation.Foundation:
                    // Foundation i sits above pile i + 3. For example, foundation 2 maps to pile
                    // 5.
                    GoToPile(LocationIndex + 3);
                    break;
                case ECardLocation.Pile:
                    // The checks run in order with no else, yet only one fires. GoToStock and
                    // GoToWaste leave LocationIndex as it was, and GoToFoundation(0) sets it to 0,
                    // which no later check matches.
                    if (LocationIndex == 0) GoToStock();
                    if (LocationIndex == 1 && Gameplay.Waste.Count > 0) GoToWaste();
                    if (LocationIndex == 1 && Gameplay.Waste.Count == 0) GoToStock();
                    if (LocationIndex == 2 && Gameplay.Waste.Count > 0) GoToWaste();
                    if (LocationIndex == 2 && Gameplay.Waste.Count == 0) GoToFoundation(0);
                    if (LocationIndex >= 3) GoToFoundation(LocationIndex - 3);
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping as MoveUp: with two rows, up and down both toggle between the top
        /// row and the piles.
        /// </summary>
        public static void MoveDown()
        {
            switch (Location)
            {
                case ECardLocation.Stock:
                    GoToPile(0);
                    break;
                case ECardLocation.Waste:
                    GoToPile(1);
                    break;
                case ECardLocation.Foundation:
                    GoToPile(LocationIndex + 3);
                    break;
                case ECardLocation.Pile:
                    if (LocationIndex == 0) GoToStock();
                    if (LocationIndex == 1 && Gameplay.Waste.Count > 0) GoToWaste();
                    if (LocationIndex == 1 && Gameplay.Waste.Count == 0) GoToStock();
                    if (LocationIndex == 2 && Gameplay.Waste.Count > 0) GoToWaste();
                    if (LocationIndex == 2 && Gameplay.Waste.Count == 0) GoToFoundation(0);
                    if (LocationIndex >= 3) GoToFoundation(LocationIndex - 3);
                    break;
            }
        }

        public static void MoveLeft()
        {
            switch (Location)
            {
                case ECardLocation.Stock:
                    // Moving left from the stock wraps to the last foundation.
                    GoToFoundation(Constants.LastFoundationIndex);
                    break;
                case ECardLocation.Waste:
                    GoToStock();
                    break;
                case ECardLocation.Foundation:
                    if (LocationIndex > 0)
                        GoToFoundation(LocationIndex - 1);
                    else if (Gameplay.Waste.Count > 0)
                        GoToWaste();
                    else
                        GoToStock();
                    break;
                case ECardLocation.Pile:
                    int moveLeftPileIndex = LocationIndex - 1;
                    // Moving left from pile 0 wraps to the last pile.
                    if (moveLeftPileIndex < 0) moveLeftPileIndex = Constants.LastPileIndex;
                    GoToPile(moveLeftPileIndex);
                    break;
            }
        }

        public static void MoveRight()
        {
            switch (Location)
            {
                case ECardLocation.Stock:
                    // An empty waste is skipped, so the cursor goes straight to the first
                    // foundation.
                    if (Gameplay.Waste.Count > 0)
                        GoToWaste();
                    else
                        GoToFoundation(0);
                    break;
                case ECardLocation.Waste:
                    GoToFoundation(0);
                    break;
                case ECardLocation.Foundation:
                    if (LocationIndex < Constants.LastFoundationIndex)
                        GoToFoundation(LocationIndex + 1);
                    else
                        GoToStock();
                    break;
                case ECardLocation.Pile:
                    int moveRightPileIndex = LocationIndex + 1;
                    // Moving right from the last pile wraps to pile 0.
                    if (moveRightPileIndex > Constants.LastPileIndex) moveRightPileIndex = 0;
                    GoToPile(moveRightPileIndex);
                    break;
            }
        }
    }
}
