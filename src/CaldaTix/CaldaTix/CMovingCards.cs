/*
 * Animates one or more cards sliding from their current spot to a foundation or pile over 60
 * update frames, then appends them to the destination list. The constructor works out the start
 * and end screen positions. It either searches the shared Gameplay collections for the first moved
 * card, or, during the deal, uses the stock position and a face-down slot in a pile. Update must
 * be called each frame to advance the motion, and Draw renders the stack where it currently is.
 * When the last frame lands, the cards are committed, scored unless piles are being populated, and
 * Cursor's move validity is refreshed.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaTix
{
    class CMovingCards
    {
        /// <summary>
        /// Held by reference. The first card decides where the origin is searched for and is drawn
        /// highest, with the rest stacked below it.
        /// </summary>
        private List<CGameCard> CardsBeingMoved;
        private Vector2 OriginVector;
        private Vector2 DestinationVector;
        private Vector2 CurrentVector;
        /// <summary>
        /// Counts Update calls. Divided by 60 it gives the interpolation amount, so every move
        /// lasts 60 frames.
        /// </summary>
        private float CurrentFrame;

        public ECardLocation OriginLocation;
        public ECardLocation DestinationLocation;
        /// <summary>
        /// Index into Gameplay.Foundations or Gameplay.Piles, depending on DestinationLocation. It
        /// is used both for the target position and when appending in FinishMovement.
        /// </summary>
        public int DestinationIndex;
        /// <summary>
        /// Set once the cards have been appended, after which Update does nothing.
        /// </summary>
        public bool Finished;

        /// <summary>
        /// A non-null last argument means the card is dealt from the stock and gives its depth in
        /// the destination pile. Null means a normal move whose origin must be searched for.
        /// </summary>
        public CMovingCards(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex, int? destinationCardIndexInInitialization)
        {
            DestinationLocation = destinationLocation;
            DestinationIndex = destinationIndex;
            CardsBeingMoved = cardsToMove;

            if (destinationCardIndexInInitialization == null)
            {
                // Find the origin of the card(s) to move and the destination of the card(s)

                bool foundOrigin = false;

                // See if the card is in the Waste Pile
                if (Gameplay.Waste.Count > 0)
                {
                    for (int i = Gameplay.Waste.Count - 1; i >= 0; i--)
                    {
                        if (Gameplay.Waste[i] == cardsToMove.First())
                        {
                            // The card leaves from the rightmost visible waste slot. For example,
                            // with 3 visible cards the origin X is WasteX + 2 *
                            // CardSeparationInWaste. One slot fewer is then shown, but never fewer
                            // than one.
                            OriginVector.X = Constants.WasteX + Constants.CardSeparationInWaste * (Gameplay.VisibleCardsInWaste - 1);
                            OriginVector.Y = Constants.WasteY;

                            if (Gameplay.VisibleCardsInWaste > 1)
                                Gameplay.VisibleCardsInWaste--;

                            OriginLocation = ECardLocation.Waste;
                            foundOrigin = true;
                        }
                    }
                }
                
                // If not, search in the foundations
                if (!foundOrigin)
                {
                    for(int i=0; i<=Constants.LastFoundationIndex; i++)
                    {
                        if (Gameplay.Foundations[i].Count > 0)
                        {
                            // Only the top card of a foundation can be taken from it.
                            if (Gameplay.Foundations[i].Last() == cardsToMove.First())
                            {
                                OriginVector.X = Gameplay.GetFoundationX(i);
                                OriginVector.Y = Constants.FoundationsY;
                                OriginLocation = ECardLocation.Foundation;
                                foundOrigin = true;
                                break;
                            }
                        }
                    }
                }

                // If not, search in the pile decks
                if (!foundOrigin)
                {
                    for (int i=0; i<=Constants.LastPileIndex; i++)
                    {
                        List<CGameCard> pile = Gameplay.Piles[i];
                        if (pile.Count > 0)
                        {
                            // Any card in a pile may head a moved run, so every position is
                            // checked, and that exact card's Y becomes the origin.
                            for (int s = 0; s <= pile.Count - 1; s++)
                            {
                                if (pile[s] == cardsToMove.First())
                                {
                                    OriginVector.X = Gameplay.GetPileX(i);
                                    OriginVector.Y = Gameplay.GetCardInPileY(i, s);
                                    OriginLocation = ECardLocation.Pile;
                                    foundOrigin = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // If it's not in the pile, then it's in the Stock Deck
                if (!foundOrigin)
                {
                    foreach (CGameCard item in Gameplay.Stock)
                    {
                        if (item == cardsToMove.First())
                        {
                            // The origin is the offset of the last stock image drawn, not a
                            // per-card position.
                            OriginVector.X = Constants.StockX + Constants.CardSeparationInStock * (Gameplay.GetImagesInStock() - 1);
                            OriginVector.Y = Constants.StockY;
                            OriginLocation = ECardLocation.Stock;
                            break;
                        }
                    }
                }

                

                // Set the destination

                switch(destinationLocation)
                {
                    case ECardLocation.Foundation:
                        DestinationVector.X = Gameplay.GetFoundationX(DestinationIndex);
                        DestinationVector.Y = Constants.FoundationsY;
                        break;
                    case ECardLocation.Pile:
                        DestinationVector.X = Gameplay.GetPileX(DestinationIndex);

                        // The Y comes from the pile as it stands now, before the moved cards are
                        // added. The run therefore lands one CardSeparation below the current last
                        // card, or at PilesY when the pile is empty.
                        List<CGameCard> destPile = Gameplay.Piles[destinationIndex];
                        if (destPile.Count == 0)
                            DestinationVector.Y = Constants.PilesY;
                        else
                            DestinationVector.Y = Gameplay.GetCardInPileY(DestinationIndex, destPile.Count - 1) + Constants.CardSeparation;
                        break;
                }
            }
            else
            {
                OriginVector.X = Constants.StockX + Constants.CardSeparationInStock * (Gameplay.GetImagesInStock() - 1);
                OriginVector.Y = Constants.StockY;

                DestinationVector.X = Gameplay.GetPileX(DestinationIndex);
                // Dealt cards overlap by CardSeparationDownturned. For example, index 2 lands at
                // PilesY + 2 * CardSeparationDownturned.
                DestinationVector.Y = Constants.PilesY + Constants.CardSeparationDownturned * (int)destinationCardIndexInInitialization;
            }
        }

        public void Update()
        {
            if (Finished)
                return;

            CurrentFrame++;

            // SmoothStep eases in and out. At frame 30 the amount is 0.5, and the position is
            // exactly halfway.
            CurrentVector = Vector2.SmoothStep(OriginVector, DestinationVector, CurrentFrame / 60);

            if (CurrentFrame >= 60)
            {
                FinishMovement();
            }
        }

        public void Draw(SpriteBatch mySpriteBatch)
        {
            for (int y = 0; y <= CardsBeingMoved.Count - 1; y++)
            {
                // Each following card sits one CardSeparation lower, matching how runs appear in a
                // pile.
                Gameplay.DrawCard(mySpriteBatch, CardsBeingMoved[y], Convert.ToInt32(CurrentVector.X), Convert.ToInt32(CurrentVector.Y) + y * Constants.CardSeparation);
            }
        }

        private void FinishMovement()
        {
            switch(DestinationLocation)
            {
                case ECardLocation.Pile:
                    // Cards are only added here; this class never removes them from where they
                    // came from.
                    Gameplay.Piles[DestinationIndex].AddRange(CardsBeingMoved);
                    break;
                case ECardLocation.Foundation:
                    Gameplay.Foundations[DestinationIndex].AddRange(CardsBeingMoved);
                    break;
            }

            // Dealing cards at the start is not scored.
            if (Gameplay.GameplayState != EGameplayState.PopulatingPiles)
                Gameplay.ApplyScoreForMovement(OriginLocation, DestinationLocation);

            // Pile or foundation contents changed, so whether the cursor's spot is a valid target
            // is recomputed.
            Cursor.UpdateValidMovement();
            Finished = true;
        }
    }
}
