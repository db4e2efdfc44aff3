/*
 * Runs a Klondike-style solitaire table held entirely in static state: a shuffled stock, a waste,
 * four foundations, seven piles, the current selection and a one-level undo snapshot. Update is
 * called once per frame and, unless a menu is open, dispatches on GameplayState: it deals the
 * piles with staggered animations, then handles player input while Playing, then auto-plays the
 * remaining cards to the foundations while Completing, and finally advances every in-flight
 * CMovingCards. Card moves go through StartMovement, which snapshots undo, queues a CMovingCards
 * and pulls the cards out of every list at once. While that animation runs, its destination counts
 * as locked. Draw renders the same state, and StartNewGame must run (with OriginalCards filled)
 * before Update or Draw touch the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using CaldaTix;

namespace CaldaTix
{
    static class Gameplay
    {
        /// <summary>
        /// UpdatePlaying multiplies this by FramesPerSecond, so at 60 frames per second the 2-point
        /// time penalty lands on frames 600, 1200, 1800 and so on.
        /// </summary>
        const int ScoreSecondsBetweenTimePenalizations = 10;
        /// <summary>
        /// One default-seeded generator is shared by every shuffle, so successive games draw from a
        /// single sequence.
        /// </summary>
        static Random RandomGenerator = new Random();
        /// <summary>
        /// Only this many trailing characters of a TimeSpan string are kept. "00:05:30" becomes
        /// "0:05:30", and "12:00:00" becomes "2:00:00", so only the last hour digit survives.
        /// </summary>
        const int numberOfCharactersInTime = 7;

        /// <summary>
        /// Picks the per-frame handler in Update; any value other than NoGame also makes Draw
        /// render the table, so the lists must exist by then.
        /// </summary>
        public static EGameplayState GameplayState;

        // Original cards:
        public static List<CGameCard> OriginalCards;

        // Selected cards:
        public static List<CGameCard> SelectedCards;

        // Stock and waste:
        public static List<CGameCard> Stock;
        /// <summary>
        /// The Undo lists hold Clone results taken by CreateUndo just before a change, and
        /// RestoreUndo copies them back; they are sized in InitializeUndo from the live Foundations
        /// and Piles arrays.
        /// </summary>
        public static List<CGameCard> UndoStock;
        public static List<CGameCard> Waste;
        public static List<CGameCard> UndoWaste;

        // Foundations:
        public static List<CGameCard>[] Foundations;
        public static List<CGameCard>[] UndoFoundations;

        // Different piles:
        public static List<CGameCard>[] Piles;
        public static List<CGameCard>[] UndoPiles;

        // Other gameplay variables:
        public static int VisibleCardsInWaste;
        /// <summary>
        /// Snapshot of VisibleCardsInWaste, the count of waste cards fanned out on screen (set to 1
        /// per game and to the number of cards moved by each deal), restored together with the
        /// waste.
        /// </summary>
        public static int UndoVisibleCardsInWaste;
        /// <summary>
        /// Animations still in flight; cards inside them belong to no table list. While this is
        /// non-empty, undo snapshots, undo restores and the completion check are all skipped, and
        /// each destination is reported as locked.
        /// </summary>
        public static List<CMovingCards> ListOfMovingCards;
        /// <summary>
        /// Stays -1 while the piles are being dealt and is then set to the stock size;
        /// GetImagesInStock splits this number into thirds.
        /// </summary>
        public static int CardsInStockAtTheBeginning;
        /// <summary>
        /// The time penalty also lowers this value, so restoring a snapshot cannot win back points
        /// the clock has already taken. Unlike Score, it is not clamped at zero.
        /// </summary>
        public static int UndoScore;
        /// <summary>
        /// Backing field for Score, kept at zero or above by the setter.
        /// </summary>
        private static int PScore;
        /// <summary>
        /// Frames left before the next automatic foundation move in the Completing state; each move
        /// sets it to 30.
        /// </summary>
        public static int CompletingCounter;
        /// <summary>
        /// Only UpdatePlaying increments this, so frames spent dealing, completing or in a menu do
        /// not count toward the clock or the time penalty.
        /// </summary>
        public static int TimeFrames; // frames
        /// <summary>
        /// Only one level of undo exists: a successful restore clears this flag, so a second undo
        /// does nothing until another snapshot is taken.
        /// </summary>
        public static bool IsUndoPossible;
        /// <summary>
        /// Row of the initial deal to lay next, from 0 up to Constants.LastPileIndex; row r deals
        /// one card to each pile from r onward.
        /// </summary>
        public static int PopulatingPilesCardIndex;
        /// <summary>
        /// Frames elapsed since dealing began; it is compared with row index times interval to
        /// decide when the next row goes out.
        /// </summary>
        public static int PopulatingPilesCounter;
        /// <summary>
        /// Starts at 50 and drops by 2 after each row. Row 1 is released at frame 48, row 2 at 92
        /// (2×46), row 3 at 132 (3×44), so later rows come faster.
        /// </summary>
        public static int PopulatingPilesCounterInterval;
        /// <summary>
        /// Frames remaining before a held Left or Right moves the cursor again.
        /// </summary>
        public static int WaitToRepeatCounter;
        /// <summary>
        /// When set, each deal moves up to three stock cards to the waste instead of one.
        /// </summary>
        public static bool ThreeCardsMode;
        /// <summary>
        /// Incremented by every StartMovement outside pile dealing, which includes automatic
        /// completion moves. Update opens the movement-limit menu once it passes 20 in a trial.
        /// </summary>
        public static int TrialMovements;

        // Score:
        public static int Score
        {
            get
            {
                return PScore;
            }
            // Any negative result is stored as 0. With the score at 1, a 2-point penalty leaves 0,
            // not -1, so part of that penalty is lost.
            set
            {
                PScore = value;
                if (PScore < 0)
                {
                    PScore = 0;
                }
            }
        }

        /// <summary>
        /// Scores a move by its source and target. Waste to pile gives +5, waste or pile to
        /// foundation +10, stock to foundation +15, and foundation back to pile -15. Any other
        /// pair, such as pile to pile or stock to pile, leaves the score unchanged.
        /// </summary>
        public static void ApplyScoreForMovement(ECardLocation origin, ECardLocation destination)
        {
            if (origin == ECardLocation.Waste &&
                destination == ECardLocation.Pile)
            {
                Score += 5;
            }

            if (origin == ECardLocation.Waste &&
                destination == ECardLocation.Foundation)
            {
                Score += 10;
            }

            if (origin == ECardLocation.Pile &&
                destination == ECardLocation.Foundation)
            {
                Score += 10;
            }

            if (origin == ECardLocation.Foundation &&
                destination == ECardLocation.Pile)
            {
                Score -= 15;
            }

            if (origin == ECardLocation.Stock &&
                destination == ECardLocation.Foundation)
            {
                Score += 15;
            }
        }

        /// <summary>
        /// Reward for flipping a face-down pile top; UpdatePlaying takes the undo snapshot before
        /// calling it, so undoing the flip also removes these points.
        /// </summary>
        static void ApplyScoreForTurningCard()
        {
            Score += 5;
        }

        /// <summary>
        /// Lowers the snapshot score by the same amount as the live score, so an undo after the
        /// penalty still reflects it.
        /// </summary>
        static void ApplyScoreForTimePenalization()
        {
            Score -= 2;
            UndoScore -= 2;
        }

        /// <summary>
        /// Applied after RestoreUndo has already put back the snapshot score. A snapshot of 20
        /// restores as 18 no matter what the score was before the undo.
        /// </summary>
        static void ApplyScoreForUndoPenalization()
        {
            Score -= 2;
        }

        /// <summary>
        /// With NoGame set, Draw paints only the background and the table is not rendered.
        /// </summary>
        public static void Initialize()
        {
            GameplayState = EGameplayState.NoGame;
        }

        /// <summary>
        /// The order here matters. The stock, piles, waste and foundations must exist before
        /// InitializeUndo sizes the undo arrays from them, and SelectedCards and ListOfMovingCards
        /// must exist before dealing calls StartMovement. The state is set to PopulatingPiles last,
        /// so the next Update starts dealing.
        /// </summary>
        public static void StartNewGame(bool threeCardsMode)
        {
            CreateRandomCardStock();
            CreateCardPiles();
            CreateCardWasteAndCardFoundations();

            ThreeCardsMode = threeCardsMode;
            TrialMovements = 0;
            Score = 0;
            TimeFrames = 0;
            // -1 marks the stock as not yet dealt; UpdatePopulatingPiles replaces it once the deal
            // animations have finished.
            CardsInStockAtTheBeginning = -1;
            VisibleCardsInWaste = 1;
            SelectedCards = new List<CGameCard>();
            ListOfMovingCards = new List<CMovingCards>();
            Gameplay.InitializeUndo();

            Cursor.GoToPile(3);
            PopulatingPilesCardIndex = 0;
            PopulatingPilesCounter = 0;
            // The first row goes out immediately, because the release threshold for row 0 is 0
            // times this interval.
            PopulatingPilesCounterInterval = 50;
            GameplayState = EGameplayState.PopulatingPiles;

            // A full collection and a reset of the game's elapsed time happen before the first
            // dealing frame.
            GC.Collect();
            Globals.GameInstance.ResetElapsedTime();
        }

        /// <summary>
        /// Shuffles by drawing without replacement: each pass picks a random index among the
        /// remaining Clone results, appends that card and removes it. The first pick is among every
        /// card, the next among one fewer, and so on. Stock.Last() is then the top card that deals
        /// take from.
        /// </summary>
        public static void CreateRandomCardStock()
        {
            List<CGameCard> cloneStock = new List<CGameCard>();
            foreach (var card in Gameplay.OriginalCards)
            {
                cloneStock.Add(card.Clone());
            }

            Stock = new List<CGameCard>();
            // The loop runs OriginalCards.Count times, which is the starting size of cloneStock,
            // so it empties cloneStock exactly.
            for (int i = 0; i < Gameplay.OriginalCards.Count; i++)
            {
                int randomIndex = Gameplay.RandomGenerator.Next(cloneStock.Count);
                Stock.Add(cloneStock[randomIndex]);
                cloneStock.RemoveAt(randomIndex);
            }
        }

        /// <summary>
        /// Creates seven empty piles; the initial deal fills them later.
        /// </summary>
        public static void CreateCardPiles()
        {
            Piles = new List<CGameCard>[7];
            for (int i = 0; i <= Piles.GetUpperBound(0); i++)
            {
                Piles[i] = new List<CGameCard>();
            }
        }

        /// <summary>
        /// Creates an empty waste and four empty foundations.
        /// </summary>
        static void CreateCardWasteAndCardFoundations()
        {
            Waste = new List<CGameCard>();
            Foundations = new List<CGameCard>[4];
            for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
            {
                Foundations[i] = new List<CGameCard>();
            }
        }

        /// <summary>
        /// Columns are evenly spaced: pile 2, for example, sits at PilesX + 2 × (CardWidth +
        /// PileSeparation).
        /// </summary>
        public static int GetPileX(int pileIndex)
        {
            return Constants.PilesX + pileIndex * (Constants.CardWidth + Constants.PileSeparation);
        }

        /// <summary>
        /// The four foundations share the columns of piles 3 to 6, so foundation 0 sits above pile
        /// 3.
        /// </summary>
        public static int GetFoundationX(int foundationIndex)
        {
            return Gameplay.GetPileX(foundationIndex + 3);
        }

        /// <summary>
        /// Each card's offset depends on the card beneath it: a face-down card below adds
        /// CardSeparationDownturned, a face-up one adds CardSeparation. For [down, down, up] and
        /// cardIndex 2, the result is PilesY + 2 × CardSeparationDownturned. A cardIndex of -1
        /// skips the loop and returns PilesY. DrawCards must keep the same spacing rule.
        /// </summary>
        public static int GetCardInPileY(int pileIndex, int cardIndex)
        {
            int yPosition = Constants.PilesY;
            List<CGameCard> pile = Piles[pileIndex];
            for (int i = 0; i <= cardIndex; i++)
            {
                if (i > 0)
                {
                    if (pile[i - 1].IsDownturned)
                    {
                        yPosition += Constants.CardSeparationDownturned;
                    }
                    else
                    {
                        yPosition += Constants.CardSeparation;
                    }
                }
            }

            return yPosition;
        }

        /// <summary>
        /// For an empty pile the index is -1, which yields PilesY, so the cursor still has a
        /// position above an empty column.
        /// </summary>
        private static int GetLastCardInPileY(int pileIndex)
        {
            return Gameplay.GetCardInPileY(pileIndex, Piles[pileIndex].Count - 1);
        }

        /// <summary>
        /// A location counts as locked while any in-flight animation is headed to it; only
        /// destinations are checked, not the places cards left.
        /// </summary>
        static bool IsLocked(ECardLocation location, int locationIndex)
        {
            foreach (CMovingCards movingCards in ListOfMovingCards)
            {
                if (movingCards.DestinationLocation == location &&
                    movingCards.DestinationIndex == locationIndex)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The cursor is hidden while a menu is open and outside the Playing state. Top-row targets
        /// use a fixed y of 122, and a pile target sits 62 pixels below the top of its last card.
        /// The cursor is centred horizontally on the card it points at.
        /// </summary>
        static void DrawCursor(SpriteBatch mySpriteBatch)
        {
            if (Globals.Menu.CurrentMenu != ECurrentMenu.None)
            {
                return;
            }

            if (Gameplay.GameplayState != EGameplayState.Playing)
            {
                return;
            }

            // The off-screen start keeps the cursor invisible if Location matches none of the four
            // cases.
            int x = -1000;
            float y = -1000;

            switch (Cursor.Location)
            {
                case ECardLocation.Stock:
                    // The cursor follows the rightmost of the stacked stock images, whose count
                    // comes from GetImagesInStock.
                    x = Constants.StockX + (Constants.CardWidth - Textures.Cursor.Width) / 2 + Constants.CardSeparationInStock * (Gameplay.GetImagesInStock() - 1);
                    y = 122;
                    break;

                case ECardLocation.Waste:
                    // The cursor points at the rightmost fanned waste card, which is the top one.
                    x = Constants.WasteX + (Constants.CardWidth - Textures.Cursor.Width) / 2 + Constants.CardSeparationInWaste * (Gameplay.VisibleCardsInWaste - 1);
                    y = 122;
                    break;

                case ECardLocation.Foundation:
                    x = Gameplay.GetFoundationX(Cursor.LocationIndex) + (Constants.CardWidth - Textures.Cursor.Width) / 2;
                    y = 122;
                    break;

                case ECardLocation.Pile:
                    x = Gameplay.GetPileX(Cursor.LocationIndex) + (Constants.CardWidth - Textures.Cursor.Width) / 2;
                    y = Gameplay.GetLastCardInPileY(Cursor.LocationIndex) + 62;
                    break;
            }

            if (Globals.Options.CursorAnimationEnabled)
            {
                // The sine stays within ±1, so the cursor bobs up and down by at most
                // CursorAnimationRadius pixels.
                y += (float)(Math.Sin(Cursor.AnimationAngle) * Constants.CursorAnimationRadius);
            }

            // Red marks a cursor whose ValidMovement is set; otherwise the cursor is drawn
            // untinted.
            mySpriteBatch.Draw(Textures.Cursor, new Vector2(x, y), Cursor.ValidMovement ? new Color(255, 0, 0) : Color.White);
        }

        /// <summary>
        /// Face-down cards show the chosen back texture. Only the last card of the selection, the
        /// top of the selected run, gets the pink tint. With nothing selected, LastOrDefault yields
        /// null and no card is tinted.
        /// </summary>
        public static void DrawCard(SpriteBatch mySpriteBatch, CGameCard card, int x, int y)
        {
            mySpriteBatch.Draw(card.IsDownturned ? Globals.Options.CardBackTexture : card.Image, 
                                new Rectangle(x, y, Constants.CardWidth, Constants.CardHeight), 
                                card == Gameplay.SelectedCards.LastOrDefault() ? new Color(255, 150, 150) : Color.White);
        }

        /// <summary>
        /// Each character is centred in a fixed cell of characterWidth pixels, so digits of
        /// different widths line up. With a 20-pixel cell and an 8-pixel glyph, the glyph is drawn
        /// 6 pixels into the cell.
        /// </summary>
        public static void DrawStringMonospaced(SpriteBatch mySpriteBatch, SpriteFont font, string text, Vector2 position, int characterWidth, Color color)
        {
            for (int i = 0; i <= text.Length - 1; i++)
            {
                float currentCharacterWidth = font.MeasureString(text[i].ToString()).X;
                Vector2 currentCharacterPosition = new Vector2(position.X + (i * characterWidth) + Convert.ToInt32((characterWidth - currentCharacterWidth) / 2), position.Y);
                mySpriteBatch.DrawString(font, text[i].ToString(), currentCharacterPosition, color);
            }
        }

        /// <summary>
        /// Converts the frame count to seconds with FramesPerSecond; at 60 frames per second, 3720
        /// frames give 62 seconds, which is "00:01:02" and is returned as "0:01:02".
        /// </summary>
        public static string GetTimeStringFromFrames(int timeFrames)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(timeFrames / Globals.GameInstance.FramesPerSecond);

            string timeSpanToString = timeSpan.ToString();
            // Drops leading characters so that only the last numberOfCharactersInTime characters
            // remain.
            timeSpanToString = timeSpanToString.Remove(0, timeSpanToString.Length - numberOfCharactersInTime);
            return timeSpanToString;
        }

        /// <summary>
        /// Uses the same trimming as GetTimeStringFromFrames, so times given as parts look the same
        /// as the in-game clock.
        /// </summary>
        public static string GetTimeStringFromHoursMinutesSeconds(int hours, int minutes, int seconds)
        {
            TimeSpan timeSpan = new TimeSpan(hours, minutes, seconds);

            string timeSpanToString = timeSpan.ToString();
            timeSpanToString = timeSpanToString.Remove(0, timeSpanToString.Length - numberOfCharactersInTime);
            return timeSpanToString;
        }

        /// <summary>
        /// The three spaces appended to each label set the gap before its value. The time block is
        /// placed so that its label plus monospaced digits end ScoreboardX from the right edge.
        /// Everything is drawn twice: first in black, offset by 3 pixels, then in white on top,
        /// which gives a drop shadow.
        /// </summary>
        static void DrawScoreboard(SpriteBatch mySpriteBatch)
        {
            int characterWidth = (int)Textures.ScoreboardSpriteFont.MeasureString("0").X;
            int scoreWidth = (int)Textures.ScoreboardSpriteFont.MeasureString(Texts.Scoreboard_Score + "   ").X;
            int timeWidth = (int)Textures.ScoreboardSpriteFont.MeasureString(Texts.Scoreboard_Time + "   ").X;
            // Only the height of this measurement is used, as the line height for placing both
            // blocks above the bottom safe area.
            int y = (int)Textures.ScoreboardSpriteFont.MeasureString(Texts.Scoreboard_Score + Texts.Scoreboard_Time + "0").Y;
            string time = Gameplay.GetTimeStringFromFrames(Gameplay.TimeFrames);
            Vector2 scorePosition = new Vector2(Constants.ScoreboardX, Constants.ScreenHeight - Constants.VerticalSafeArea - y + 10);
            Vector2 timePosition = new Vector2(Constants.ScreenWidth - Constants.ScoreboardX - characterWidth * time.Length - timeWidth, Constants.ScreenHeight - Constants.VerticalSafeArea - y + 10);
            Vector2 delta = new Vector2(3f, 3f);
            Color shadow = Color.Black;

            mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Score, scorePosition + delta, shadow);
            mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Time, timePosition + delta, shadow);
            DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, Gameplay.Score.ToString(), new Vector2(scorePosition.X + scoreWidth, scorePosition.Y) + delta, characterWidth, shadow);
            DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, time, new Vector2(timePosition.X + timeWidth, timePosition.Y) + delta, characterWidth, shadow);

            Color white = Color.White;
            mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Score, scorePosition, white);
            mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Time, timePosition, white);
            DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, Gameplay.Score.ToString(), new Vector2(scorePosition.X + scoreWidth, scorePosition.Y), characterWidth, white);
            DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, time, new Vector2(timePosition.X + timeWidth, timePosition.Y), characterWidth, white);
        }

        /// <summary>
        /// The number of stacked back images shrinks as the stock empties. With 24 cards at the
        /// start, the thresholds are 16 and 8: 20 cards show 3, 12 show 2, and 5 show 1. While
        /// dealing, -1/3 truncates to 0, so any non-empty stock shows 3, and an empty stock always
        /// shows 1.
        /// </summary>
        public static int GetImagesInStock()
        {
            if (Gameplay.Stock.Count > (Gameplay.CardsInStockAtTheBeginning / 3) * 2)
            {
                return 3;
            }
            else if (Gameplay.Stock.Count > (Gameplay.CardsInStockAtTheBeginning / 3))
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Draws the stock, waste, foundations and piles in that order. An empty stock shows a
        /// placeholder with arrows, red when the waste is also empty because a deal then has
        /// nothing to recycle.
        /// </summary>
        static void DrawCards(SpriteBatch mySpriteBatch)
        {
            for (int zOrder = 0; zOrder < Gameplay.GetImagesInStock(); zOrder++)
            {
                Rectangle destinationRectangle = new Rectangle(Constants.StockX + Constants.CardSeparationInStock * zOrder, Constants.StockY, Constants.CardWidth, Constants.CardHeight);

                if (Stock.Count == 0)
                {
                    mySpriteBatch.Draw(Textures.Foundation, destinationRectangle, Color.White);
                    mySpriteBatch.Draw(Waste.Count == 0 ? Textures.StockArrowsRed : Textures.StockArrows,
                                        new Vector2(destinationRectangle.X + (destinationRectangle.Width - Textures.StockArrows.Width) / 2, destinationRectangle.Y + (destinationRectangle.Height - Textures.StockArrows.Height) / 2),
                                        Color.White);
                }
                else
                {
                    mySpriteBatch.Draw(Globals.Options.CardBackTexture, destinationRectangle, Color.White);
                }
            }

            if (Gameplay.Waste.Count > 0)
            {
                // Draws the last VisibleCardsInWaste cards with the top card rightmost. With 10
                // cards and 3 visible, indices 7, 8 and 9 land in slots 0, 1 and 2.
                for (int i = 1; i <= Gameplay.VisibleCardsInWaste; i++)
                {
                    Gameplay.DrawCard(mySpriteBatch, Gameplay.Waste[Gameplay.Waste.Count - 1 - Gameplay.VisibleCardsInWaste + i], Constants.WasteX + Constants.CardSeparationInWaste * (i - 1), Constants.WasteY);
                }
            }

            // A foundation shows only its top card, or the empty placeholder when it holds
            // nothing.
            for (int i = 0; i <= Constants.LastFoundationIndex; i++)
            {
                List<CGameCard> foundation = Foundations[i];
                if (foundation.Count > 0)
                {
                    Gameplay.DrawCard(mySpriteBatch, foundation[foundation.Count - 1], Gameplay.GetFoundationX(i), Constants.FoundationsY);
                }
                else
                {
                    mySpriteBatch.Draw(Textures.Foundation, new Rectangle(Gameplay.GetFoundationX(i), Constants.FoundationsY, Constants.CardWidth, Constants.CardHeight), Color.White);
                }
            }

            // Applies the same spacing rule as GetCardInPileY, but builds the position up as it
            // goes instead of recomputing it for every card.
            for (int pileIndex = 0; pileIndex <= Constants.LastPileIndex; pileIndex++)
            {
                List<CGameCard> pile = Piles[pileIndex];
                int yPosition = Constants.PilesY;
                int xPosition = GetPileX(pileIndex);
                for (int cardIndex = 0; cardIndex < pile.Count; cardIndex++)
                {
                    if (cardIndex > 0)
                    {
                        if (pile[cardIndex - 1].IsDownturned)
                        {
                            yPosition += Constants.CardSeparationDownturned;
                        }
                        else
                        {
                            yPosition += Constants.CardSeparation;
                        }
                    }

                    // Draw the card:
                    Gameplay.DrawCard(mySpriteBatch, pile[cardIndex], xPosition, yPosition);
                }
            }
        }

        /// <summary>
        /// Layers are drawn back to front: background, table, cards in flight, cursor, scoreboard.
        /// Animating cards therefore pass over the table, and the scoreboard stays on top.
        /// </summary>
        public static void Draw(SpriteBatch mySpriteBatch)
        {
            mySpriteBatch.Draw(Globals.Options.BackgroundTexture, new Vector2(0, 0), Color.White);

            if (Gameplay.GameplayState != EGameplayState.NoGame)
            {
                DrawCards(mySpriteBatch);

                foreach (CMovingCards movingCards in ListOfMovingCards)
                {
                    movingCards.Draw(mySpriteBatch);
                }
                
                DrawCursor(mySpriteBatch);
                DrawScoreboard(mySpriteBatch);
            }
        }

        /// <summary>
        /// With both stock and waste empty there is nothing to deal. Otherwise the undo snapshot is
        /// taken before anything changes, and a selection whose top card is in the waste is dropped
        /// because the waste top is about to change.
        /// </summary>
        public static void Deal()
        {
            if (Stock.Count == 0 &&
                Waste.Count == 0)
            {
                Sounds.PlayInvalidAction();
                return;
            }

            Gameplay.CreateUndo();

            // Deselect cards:
            if (Waste.Contains(SelectedCards.LastOrDefault()))
            {
                Gameplay.SelectedCards.Clear();
            }

            if (Stock.Count == 0)
            {
                // Move all cards from the waste to the stock:
                Stock.AddRange(Waste);
                // After AddRange the first card dealt sits at the front. Reversing puts it at the
                // end, where deals take from, so the recycled stock comes out in the same order as
                // before.
                Stock.Reverse();
                Waste.Clear();
            }
            else
            {
                // Move one or three cards from the stock to the waste:
                int numberOfStockCardsToMove = Gameplay.ThreeCardsMode ? 3 : 1;
                // Stops early if the stock runs out, and VisibleCardsInWaste ends at the number of
                // cards actually moved; two cards left in three-card mode leave two visible.
                for (int cardsMovedCounter = 1; cardsMovedCounter <= numberOfStockCardsToMove; cardsMovedCounter++)
                {
                    if (Stock.Count > 0)
                    {
                        Gameplay.Waste.Add(Stock[Stock.Count - 1]);
                        Stock.RemoveAt(Stock.Count - 1);
                        VisibleCardsInWaste = cardsMovedCounter;
                    }
                }
            }

            Sounds.PlayDeal();
        }

        /// <summary>
        /// True when the run from cardIndex to the top is face-up, alternates colour and falls by
        /// one at each step, such as 9, 8, 7 in alternating colours. Only cards below the top are
        /// checked, so a single top card always qualifies; UpdatePlaying turns a face-down top card
        /// over before SelectCards is reached.
        /// </summary>
        public static bool IsMovableCard(int pileIndex, int cardIndex)
        {
            List<CGameCard> pile = Piles[pileIndex];
            for (int i = cardIndex; i <= pile.Count - 2; i++)
            {
                if (pile[i].IsDownturned)
                {
                    return false;
                }

                if (pile[i].Color == pile[i + 1].Color)
                {
                    return false;
                }

                if (pile[i].Number != pile[i + 1].Number + 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a candidate selection at the cursor: the waste top, a foundation top, or the
        /// longest movable run of a pile. With nothing selected yet, the candidate becomes the
        /// selection. If it ends on the same card as the current selection, the selection is
        /// cleared instead. Any other case, including an empty spot or the stock, plays the invalid
        /// sound.
        /// </summary>
        public static void SelectCards()
        {
            List<CGameCard> cardsToBeSelected = new List<CGameCard>();
            List<CGameCard> pile;

            switch (Cursor.Location)
            {
                case ECardLocation.Waste:
                    if (Waste.Count > 0)
                    {
                        cardsToBeSelected.Add(Waste.Last());
                    }
                    break;
                
                case ECardLocation.Foundation:
                    if (Foundations[Cursor.LocationIndex].Count > 0)
                    {
                        cardsToBeSelected.Add(Foundations[Cursor.LocationIndex].Last());
                    }
                    break;
                
                case ECardLocation.Pile:
                    pile = Piles[Cursor.LocationIndex];
                    if (pile.Count > 0)
                    {
                        // Scanning from the bottom means the first movable index starts the
                        // longest valid run.
                        for (int i = 0; i <= pile.Count - 1; i++)
                        {
                            if (Gameplay.IsMovableCard(Cursor.LocationIndex, i))
                            {
                                cardsToBeSelected.AddRange(pile.Skip(i));
                                break;
                            }
                        }
                    }
                    break;
            }

            if (cardsToBeSelected.Count == 0)
            {
                Sounds.PlayInvalidAction();
                return;
            }

            if (SelectedCards.Count == 0)
            {
                SelectedCards = cardsToBeSelected;
                Sounds.PlaySelectCard();
                return;
            }
            else if (SelectedCards.Last() == cardsToBeSelected.Last())
            {
                SelectedCards.Clear();
                Sounds.PlayDeselectCard();
                return;
            }

            Sounds.PlayInvalidAction();
        }

        /// <summary>
        /// UpdatePlaying calls this first with perform false, only to test whether the move is
        /// legal, and calls it again with true to start it. A pile takes a run starting with
        /// LastCardRank when empty, or a run from the selected card that is one lower and a
        /// different colour than its face-up top card. A foundation takes only the selection's top
        /// card. Any other cursor location returns false.
        /// </summary>
        public static bool CheckMovement(bool perform)
        {
            CGameCard destinationLastCard;
            List<CGameCard> cardsToMove = new List<CGameCard>();

            if (SelectedCards.Count == 0)
            {
                return false;
            }

            switch (Cursor.Location)
            {
                case ECardLocation.Pile:
                    if (Piles[Cursor.LocationIndex].Count == 0)
                    {
                        if (SelectedCards.First().Number == Constants.LastCardRank)
                        {
                            cardsToMove.AddRange(SelectedCards);

                            if (perform)
                            {
                                StartMovement(cardsToMove, Cursor.Location, Cursor.LocationIndex);
                            }
                            return true;
                        }
                    }
                    else
                    {
                        destinationLastCard = Piles[Cursor.LocationIndex].Last();
                        if (!destinationLastCard.IsDownturned)
                        {
                            // Part of a run can move. With a black 10, red 9 and black 8 selected
                            // and a red 9 on the target pile, only the 8 qualifies, so only [8]
                            // moves.
                            for (int i = 0; i <= SelectedCards.Count - 1; i++)
                            {
                                if (SelectedCards[i].Number == destinationLastCard.Number - 1 &&
                                    SelectedCards[i].Color != destinationLastCard.Color)
                                {
                                    cardsToMove.AddRange(SelectedCards.Skip(i));

                                    if (perform)
                                    {
                                        StartMovement(cardsToMove, Cursor.Location, Cursor.LocationIndex);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                    break;

                case ECardLocation.Foundation:
                    if (Foundations[Cursor.LocationIndex].Count == 0)
                    {
                        if (SelectedCards.Last().Number == Constants.FirstCardRank)
                        {
                            cardsToMove.Add(SelectedCards.Last());

                            if (perform)
                            {
                                StartMovement(cardsToMove, Cursor.Location, Cursor.LocationIndex);
                            }
                            return true;
                        }
                    }
                    else
                    {
                        destinationLastCard = Foundations[Cursor.LocationIndex].Last();
                        if (SelectedCards.Last().Number == destinationLastCard.Number + 1 &&
                            SelectedCards.Last().Suit == destinationLastCard.Suit)
                        {
                            cardsToMove.Add(SelectedCards.Last());

                            if (perform)
                            {
                                StartMovement(cardsToMove, Cursor.Location, Cursor.LocationIndex);
                            }
                            return true;
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Sends the face-up top of the pile under the cursor, or the waste top, to the first
        /// foundation that accepts it by rank and suit. Foundations that an in-flight card is
        /// already heading to are skipped. When nothing fits, the invalid sound plays.
        /// </summary>
        public static void MoveToFoundation()
        {
            // Get the selected card:
            CGameCard sourceCard = null;
            switch (Cursor.Location)
            {
                case ECardLocation.Pile:
                    if (Piles[Cursor.LocationIndex].Count > 0)
                    {
                        sourceCard = Piles[Cursor.LocationIndex].Last();
                        if (sourceCard.IsDownturned)
                        {
                            sourceCard = null;
                        }
                    }
                    break;

                case ECardLocation.Waste:
                    if (Waste.Count > 0)
                    {
                        sourceCard = Waste.Last();
                    }
                    break;
            }

            if (sourceCard != null)
            {
                for (int i = 0; i <= Constants.LastFoundationIndex; i++)
                {
                    List<CGameCard> foundation = Foundations[i];
                    if ((foundation.Count == 0 && sourceCard.Number == Constants.FirstCardRank) ||
                        (foundation.Count > 0 &&
                        sourceCard.Number == foundation.Last().Number + 1 &&
                        sourceCard.Suit == foundation.Last().Suit))
                    {
                        if (!IsLocked(ECardLocation.Foundation, i))
                        {
                            List<CGameCard> cardsToMove = new List<CGameCard>();
                            cardsToMove.Add(sourceCard);
                            StartMovement(cardsToMove, ECardLocation.Foundation, i);
                            return;
                        }
                    }
                }
            }

            Sounds.PlayInvalidAction();
        }

        /// <summary>
        /// The usual entry for player moves: no deal row is passed, and an undo snapshot is taken.
        /// </summary>
        public static void StartMovement(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex)
        {
            Gameplay.StartMovement(cardsToMove, destinationLocation, destinationIndex, null, true);
        }

        /// <summary>
        /// The snapshot is taken before RemoveCards, so it records the layout before the move.
        /// CreateUndo skips it while other animations run, and the older snapshot then stays. The
        /// animation is built while the cards still sit in their source lists; after that they are
        /// removed from all lists and the selection is cleared. Dealing passes a row index and no
        /// undo, and it plays its own sound once per row.
        /// </summary>
        public static void StartMovement(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex, int? destinationCardIndexInInitialization, bool createUndo)
        {
            if (createUndo)
            {
                Gameplay.CreateUndo();
            }

            CMovingCards movingCards = new CMovingCards(cardsToMove, destinationLocation, destinationIndex, destinationCardIndexInInitialization);
            ListOfMovingCards.Add(movingCards);
            RemoveCards(cardsToMove);
            SelectedCards.Clear();

            // Sound:
            if (GameplayState != EGameplayState.PopulatingPiles)
            {
                TrialMovements++;
                Sounds.PlayMoveCard();
            }
        }

        /// <summary>
        /// Sizes the snapshot arrays from the live Foundations and Piles, so those must be created
        /// first. Undo stays unavailable until the first CreateUndo.
        /// </summary>
        public static void InitializeUndo()
        {
            UndoStock = new List<CGameCard>();
            UndoWaste = new List<CGameCard>();
            UndoFoundations = new List<CGameCard>[Foundations.Length];
            for (int i = 0; i <= UndoFoundations.GetUpperBound(0); i++)
            {
                UndoFoundations[i] = new List<CGameCard>();
            }
            UndoPiles = new List<CGameCard>[Piles.Length];
            for (int i = 0; i <= UndoPiles.GetUpperBound(0); i++)
            {
                UndoPiles[i] = new List<CGameCard>();
            }

            IsUndoPossible = false;
        }

        /// <summary>
        /// No snapshot is taken while animations are in flight, because their cards are in no list
        /// and the snapshot would miss them. Each list is cleared and refilled with Clone results,
        /// and the score and fanned-waste count are saved alongside.
        /// </summary>
        public static void CreateUndo()
        {
            if (ListOfMovingCards.Count > 0)
            {
                return;
            }

            UndoStock.Clear();
            foreach (var card in Stock)
            {
                UndoStock.Add(card.Clone());
            }

            UndoWaste.Clear();
            foreach (var card in Waste)
            {
                UndoWaste.Add(card.Clone());
            }

            for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
            {
                UndoFoundations[i].Clear();
                foreach (var card in Foundations[i])
                {
                    UndoFoundations[i].Add(card.Clone());
                }
            }

            for (int i = 0; i <= Piles.GetUpperBound(0); i++)
            {
                UndoPiles[i].Clear();
                foreach (var card in Piles[i])
                {
                    UndoPiles[i].Add(card.Clone());
                }
            }

            UndoScore = Score;
            UndoVisibleCardsInWaste = VisibleCardsInWaste;

            IsUndoPossible = true;
        }

        /// <summary>
        /// Refuses while animations run or when no snapshot exists. Otherwise it refills every live
        /// list from Clone results of the snapshot, restores the score minus the undo penalty, and
        /// clears the selection, since the selection refers to cards from before the undo.
        /// </summary>
        public static void RestoreUndo()
        {
            if (ListOfMovingCards.Count > 0)
            {
                return;
            }

            if (!IsUndoPossible)
            {
                return;
            }

            Stock.Clear();
            foreach (var card in UndoStock)
            {
                Stock.Add(card.Clone());
            }

            Waste.Clear();
            foreach (var card in UndoWaste)
            {
                Waste.Add(card.Clone());
            }

            for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
            {
                Foundations[i].Clear();
                foreach (var card in UndoFoundations[i])
                {
                    Foundations[i].Add(card.Clone());
                }
            }

            for (int i = 0; i <= Piles.GetUpperBound(0); i++)
            {
                Piles[i].Clear();
                foreach (var card in UndoPiles[i])
                {
                    Piles[i].Add(card.Clone());
                }
            }

            Score = UndoScore;
            Gameplay.ApplyScoreForUndoPenalization();
            VisibleCardsInWaste = UndoVisibleCardsInWaste;

            SelectedCards.Clear();

            IsUndoPossible = false;

            // Sound:
            Sounds.PlayUndo();
        }

        /// <summary>
        /// Tries every list, so callers need not know where a card came from; List.Remove takes out
        /// the first matching entry from each list.
        /// </summary>
        public static void RemoveCards(List<CGameCard> cardsToRemove)
        {
            foreach (var card in cardsToRemove)
            {
                Stock.Remove(card);
                Waste.Remove(card);
                foreach (List<CGameCard> foundation in Foundations)
                {
                    foundation.Remove(card);
                }
                foreach (List<CGameCard> pile in Piles)
                {
                    pile.Remove(card);
                }
            }
        }

        /// <summary>
        /// Counts only cards in the table lists; cards inside in-flight animations are not
        /// included.
        /// </summary>
        public static int CountCards()
        {
            int numberOfCards = 0;

            numberOfCards += Stock.Count;
            numberOfCards += Waste.Count;

            for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
            {
                numberOfCards += Foundations[i].Count;
            }

            for (int i = 0; i <= Piles.GetUpperBound(0); i++)
            {
                numberOfCards += Piles[i].Count;
            }

            return numberOfCards;
        }

        /// <summary>
        /// When the counter reaches row index times interval, row r deals one card from the stock
        /// top to each pile from r onward, face-up only for pile r. Pile p thus ends with p
        /// face-down cards under one face-up card. Once no animation is in flight, the remaining
        /// stock size is recorded and play begins.
        /// </summary>
        public static void UpdatePopulatingPiles()
        {
            if (Gameplay.PopulatingPilesCounter >= Gameplay.PopulatingPilesCardIndex * Gameplay.PopulatingPilesCounterInterval && Gameplay.PopulatingPilesCardIndex <= Constants.LastPileIndex)
            {
                for (int i = Gameplay.PopulatingPilesCardIndex; i <= Constants.LastPileIndex; i++)
                {
                    CGameCard card = Stock.Last();
                    // Only the card landing on the pile whose index equals the row stays face-up.
                    card.IsDownturned = !(i == Gameplay.PopulatingPilesCardIndex);
                    var cardsToMove = new List<CGameCard>();
                    cardsToMove.Add(card);
                    StartMovement(cardsToMove, ECardLocation.Pile, i, Gameplay.PopulatingPilesCardIndex, false);
                }
                Sounds.PlayMoveCard();
                Gameplay.PopulatingPilesCardIndex++;
                // Shrinking the interval speeds up later rows; see the worked thresholds on
                // PopulatingPilesCounterInterval.
                Gameplay.PopulatingPilesCounterInterval -= 2;
            }
            Gameplay.PopulatingPilesCounter++;

            if (ListOfMovingCards.Count == 0)
            {
                Gameplay.CardsInStockAtTheBeginning = Stock.Count;
                Gameplay.GameplayState = EGameplayState.Playing;
            }
        }

        /// <summary>
        /// Waits until no animation is in flight, then requires the bottom card of every non-empty
        /// pile to be face-up before switching to automatic completion. Cards may still remain in
        /// the stock and waste, because UpdateCompleting pulls from them too.
        /// </summary>
        public static void CheckGameReadyToBeCompleted()
        {
            if (ListOfMovingCards.Count > 0)
            {
                return;
            }

            foreach (List<CGameCard> pile in Gameplay.Piles)
            {
                if (pile.Count > 0 && pile[0].IsDownturned)
                {
                    return;
                }
            }

            Gameplay.GameplayState = EGameplayState.Completing;
            Gameplay.CompletingCounter = 0;
        }

        /// <summary>
        /// Each time the counter has run out, it starts one move: for each unlocked foundation in
        /// turn it looks at pile tops, then any stock card, then waste cards from the top down. A
        /// move resets the counter to 30 and returns before the decrement, so moves start every 31
        /// frames. Once no animation is in flight and every foundation ends in LastCardRank, the
        /// congratulations menu opens.
        /// </summary>
        public static void UpdateCompleting()
        {
            if (Gameplay.CompletingCounter <= 0)
            {
                List<CGameCard> cardsToMove = new List<CGameCard>();
                for (int foundationIndex = 0; foundationIndex <= Constants.LastFoundationIndex; foundationIndex++)
                {
                    if (!IsLocked(ECardLocation.Foundation, foundationIndex))
                    {
                        CGameCard foundationLastCard = null;
                        if (Gameplay.Foundations[foundationIndex].Count > 0)
                        {
                            foundationLastCard = Gameplay.Foundations[foundationIndex].Last();
                        }

                        foreach (List<CGameCard> pile in Gameplay.Piles)
                        {
                            if (pile.Count > 0)
                            {
                                if ((foundationLastCard == null && pile.Last().Number == Constants.FirstCardRank) ||
                                    (foundationLastCard != null && pile.Last().Number == foundationLastCard.Number + 1 && pile.Last().Suit == foundationLastCard.Suit))
                                {
                                    cardsToMove.Add(pile.Last());
                                    Gameplay.StartMovement(cardsToMove, ECardLocation.Foundation, foundationIndex, null, false);
                                    Gameplay.CompletingCounter = 30;
                                    return;
                                }
                            }
                        }

                        // Any position in the stock may be taken, not only the top, so the table
                        // finishes without further deals.
                        foreach (CGameCard card in Gameplay.Stock)
                        {
                            if ((foundationLastCard == null && card.Number == Constants.FirstCardRank) ||
                                (foundationLastCard != null && card.Number == foundationLastCard.Number + 1 && card.Suit == foundationLastCard.Suit))
                            {
                                cardsToMove.Add(card);
                                Gameplay.StartMovement(cardsToMove, ECardLocation.Foundation, foundationIndex, null, false);
                                Gameplay.CompletingCounter = 30;
                                return;
                            }
                        }

                        if (Gameplay.Waste.Count > 0)
                        {
                            for (int i = Gameplay.Waste.Count - 1; i >= 0; i--)
                            {
                                if ((foundationLastCard == null && Gameplay.Waste[i].Number == Constants.FirstCardRank) ||
                                    (foundationLastCard != null && Gameplay.Waste[i].Number == foundationLastCard.Number + 1 && Gameplay.Waste[i].Suit == foundationLastCard.Suit))
                                {
                                    cardsToMove.Add(Gameplay.Waste[i]);
                                    Gameplay.StartMovement(cardsToMove, ECardLocation.Foundation, foundationIndex, null, false);
                                    Gameplay.CompletingCounter = 30;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            if (Gameplay.CompletingCounter > 0)
            {
                Gameplay.CompletingCounter--;
            }

            if (ListOfMovingCards.Count == 0)
            {
                // Check to find out whether there are enough cards in the foundation to finish the game:
                bool gameFinished = true;
                for (int foundationIndex = 0; foundationIndex <= Constants.LastFoundationIndex; foundationIndex++)
                {
                    if (Gameplay.Foundations[foundationIndex].Count <= 0 ||
                        Gameplay.Foundations[foundationIndex].Last().Number != Constants.LastCardRank)
                    {
                        gameFinished = false;
                    }
                }

                // Game finished:
                if (gameFinished && Globals.Menu.CurrentMenu == ECurrentMenu.None)
                {
                    Globals.Menu.LoadCongratulationsMenu();
                }
            }
        }

        /// <summary>
        /// Advances the clock, then handles edge-triggered presses (down now, up last frame), so
        /// holding a button acts once. The exception is Left and Right, which auto-repeat. The
        /// completion check runs last, after this frame's moves have been started.
        /// </summary>
        public static void UpdatePlaying()
        {
            // Score:
            TimeFrames++;
            // TimeFrames was just incremented, so the penalty first fires after a full interval,
            // not on frame 0.
            if (TimeFrames > 0 && TimeFrames % (ScoreSecondsBetweenTimePenalizations * Globals.GameInstance.FramesPerSecond) == 0)
            {
                Gameplay.ApplyScoreForTimePenalization();
            }

            Cursor.UpdateAnimation();

            // Move to foundation:
            if (Input.PressedState.MoveToFoundation && !Input.PreviousPressedState.MoveToFoundation)
            {
                // Acting on a spot that an animation is still filling would work from an
                // incomplete list, so it is refused.
                if (IsLocked(Cursor.Location, Cursor.LocationIndex))
                {
                    Sounds.PlayInvalidAction();
                }
                else
                {
                    Gameplay.MoveToFoundation();
                }
            }

            // Select card:
            if (Input.PressedState.SelectCard && !Input.PreviousPressedState.SelectCard)
            {
                // Select does the first case that applies: a locked spot plays the invalid sound,
                // the stock deals, a face-down pile top is turned over, an existing selection is
                // moved if legal or otherwise re-selected, and with no selection a new one is
                // made.
                if (IsLocked(Cursor.Location, Cursor.LocationIndex))
                {
                    Sounds.PlayInvalidAction();
                }
                else if (Cursor.Location == ECardLocation.Stock)
                {
                    Gameplay.Deal();
                }
                else if (Cursor.Location == ECardLocation.Pile && 
                        Piles[Cursor.LocationIndex].Count > 0 && 
                        Piles[Cursor.LocationIndex].Last().IsDownturned)
                {
                    // The snapshot comes first, so an undo turns the card face-down again and
                    // takes back its 5 points.
                    Gameplay.CreateUndo();
                    Gameplay.SelectedCards.Clear();
                    Piles[Cursor.LocationIndex].Last().IsDownturned = false;
                    Gameplay.ApplyScoreForTurningCard();
                    Sounds.PlayUncoverCard();
                }
                else if (SelectedCards.Count > 0)
                {
                    if (CheckMovement(false))
                    {
                        CheckMovement(true);
                    }
                    else
                    {
                        Gameplay.SelectCards();
                    }
                }
                else
                {
                    Gameplay.SelectCards();
                }
            }

            // Deselect card:
            if (Input.PressedState.DeselectCard && !Input.PreviousPressedState.DeselectCard && SelectedCards.Count > 0)
            {
                SelectedCards.Clear();
                Sounds.PlayDeselectCard();
            }

            // Undo:
            if (Input.PressedState.Undo && !Input.PreviousPressedState.Undo)
            {
                Gameplay.RestoreUndo();
            }

            // Deal:
            if (Input.PressedState.Deal && !Input.PreviousPressedState.Deal)
            {
                Gameplay.Deal();
            }

            // Checking cursor movement:
            if (WaitToRepeatCounter > 0)
            {
                WaitToRepeatCounter--;
            }
            // Vertical moves are ignored while Left or Right is held, so a diagonal press moves
            // the cursor only sideways.
            if (!Input.PressedState.Left && !Input.PressedState.Right)
            {
                if (Input.PressedState.Up && !Input.PreviousPressedState.Up)
                {
                    Cursor.MoveUp();
                }

                if (Input.PressedState.Down && !Input.PreviousPressedState.Down)
                {
                    Cursor.MoveDown();
                }
            }

            // A fresh press moves at once and waits the long pause. Holding the button moves again
            // each time the counter reaches zero, then waits only the short pause, giving a
            // keyboard-style repeat.
            if (Input.PressedState.Left && !Input.PreviousPressedState.Left || Input.PressedState.Left && Input.PreviousPressedState.Left && WaitToRepeatCounter == 0)
            {
                WaitToRepeatCounter = Input.PreviousPressedState.Left ? Constants.WaitToRepeatKeyShortPause : Constants.WaitToRepeatKeyLongPause;
                Cursor.MoveLeft();
            }

            if (Input.PressedState.Right && !Input.PreviousPressedState.Right || Input.PressedState.Right && Input.PreviousPressedState.Right && WaitToRepeatCounter == 0)
            {
                WaitToRepeatCounter = Input.PreviousPressedState.Right ? Constants.WaitToRepeatKeyShortPause : Constants.WaitToRepeatKeyLongPause;
                Cursor.MoveRight();
            }

            Gameplay.CheckGameReadyToBeCompleted();
        }

        /// <summary>
        /// Finished animations are collected first and removed after the loop, because changing a
        /// List during foreach over it throws InvalidOperationException.
        /// </summary>
        public static void UpdateMovingCards()
        {
            List<CMovingCards> cardsToRemove = new List<CMovingCards>();
            foreach (CMovingCards movingCards in ListOfMovingCards)
            {
                movingCards.Update();
                if (movingCards.Finished)
                {
                    cardsToRemove.Add(movingCards);
                }
            }

            foreach (CMovingCards movingCards in cardsToRemove)
            {
                ListOfMovingCards.Remove(movingCards);
            }
        }

        /// <summary>
        /// While a menu is open nothing advances, including the clock and animations. Start or a
        /// disconnected controller opens the main menu, and the menu buttons are marked as already
        /// down so a press still held is not read as new. Otherwise the state handler runs, and
        /// then the animations step forward.
        /// </summary>
        public static void Update()
        {
            if (Globals.Menu.CurrentMenu != ECurrentMenu.None)
            {
                return;
            }

            // Start menu:
            if (Input.PressedState.MenuStart && !Input.PreviousPressedState.MenuStart ||
                !Input.LastUsedPlayerIndexIsConnected)
            {
                Input.PreviousPressedState.MenuStart = true;
                Input.PreviousPressedState.MenuA = true;
                Input.PreviousPressedState.MenuB = true;
                Input.PreviousPressedState.MenuBack = true;
                Input.PreviousPressedState.MenuBOrBack = true;
                Globals.Menu.LoadMainMenu();
                Sounds.MenuSelect.Play();
                return;
            }

            switch (Gameplay.GameplayState)
            {
                case EGameplayState.PopulatingPiles:
                    Gameplay.UpdatePopulatingPiles();
                    break;

                case EGameplayState.Playing:
                    Gameplay.UpdatePlaying();
                    break;

                case EGameplayState.Completing:
                    Gameplay.UpdateCompleting();
                    break;
            }

            // Animations advance in every state, after the handler, so moves started this frame
            // take their first step right away.
            UpdateMovingCards();

            // The limit triggers on the 21st counted move. MenuA and MenuB are marked as already
            // pressed so a held button does not act in the new menu at once.
            if (Globals.IsTrial && TrialMovements > 20)
            {
                Input.PreviousPressedState.MenuA = true;
                Input.PreviousPressedState.MenuB = true;
                Globals.Menu.LoadDemoAdForMovementLimitMenu();
            }
        }
    }
}
