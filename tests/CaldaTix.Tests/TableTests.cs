/*
 * Plays hand-built tables through button presses and checks the cards, the score and the side
 * effects that follow. The tests cover dealing, drawing from the stock and recycling the waste,
 * moving runs and kings, sending cards to foundations with Y, vibration on an invalid action,
 * turning up a face-down card, one-step undo, the time penalty and the automatic finish.
 * TestGame.Settle runs after a move and before cards are read. Tests that change trial mode or
 * vibration put them back in finally blocks, since every test shares them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace CaldaTix.Tests
{
    public class TableTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NewGameDealsTheTableauAndTheStock(bool threeCardsMode)
        {
            TestGame.MainMenuWithoutGame();
            TestGame.Choose(Texts.MainMenu_NewGame);
            TestGame.Choose(threeCardsMode ? Texts.NewGameMenu_PlayThree : Texts.NewGameMenu_PlayOne);
            TestGame.PlayUntilDealt();

            Assert.Equal(EGameplayState.Playing, Gameplay.GameplayState);
            Assert.Equal(threeCardsMode, Gameplay.ThreeCardsMode);
            // Pile n holds n + 1 cards, all face down except the top one, so pile 6 has seven
            // cards with six of them down. The piles take 1 + 2 + … + 7 = 28 cards, which leaves
            // 24 in the stock.
            for (int pileIndex = 0; pileIndex <= 6; pileIndex++)
            {
                List<CGameCard> pile = Gameplay.Piles[pileIndex];
                Assert.Equal(pileIndex + 1, pile.Count);
                Assert.All(pile.Take(pileIndex), card => Assert.True(card.IsDownturned));
                Assert.False(pile.Last().IsDownturned);
            }
            Assert.Equal(24, Gameplay.Stock.Count);
        }

        [Fact]
        public void DealMovesOneOrThreeCardsAndTheWasteGoesBack()
        {
            TestGame.ClearTable();
            // The last element of each list is its top. X first moves 5C, then in three-card mode
            // 4C, 3C and 2C, which leaves 1C in the stock.
            Gameplay.Stock.AddRange(new[] { TestGame.Card(1, ECardSuit.C), TestGame.Card(2, ECardSuit.C), TestGame.Card(3, ECardSuit.C), TestGame.Card(4, ECardSuit.C), TestGame.Card(5, ECardSuit.C) });

            TestGame.Press(Pad.X);
            Assert.Equal(new[] { "5C" }, TestGame.Names(Gameplay.Waste));
            Gameplay.ThreeCardsMode = true;
            TestGame.Press(Pad.X);
            Assert.Equal(new[] { "5C", "4C", "3C", "2C" }, TestGame.Names(Gameplay.Waste));
            Assert.Equal(new[] { "1C" }, TestGame.Names(Gameplay.Stock));
            // The first of these presses deals 1C, emptying the stock. The second turns the waste
            // back into the stock, which restores the order 1C to 5C.
            TestGame.Press(Pad.X);
            TestGame.Press(Pad.X);
            Assert.Empty(Gameplay.Waste);
            Assert.Equal(new[] { "1C", "2C", "3C", "4C", "5C" }, TestGame.Names(Gameplay.Stock));

            // With both the stock and the waste empty, X changes nothing.
            Gameplay.Stock.Clear();
            TestGame.Press(Pad.X);
            Assert.Empty(Gameplay.Stock);
            Assert.Empty(Gameplay.Waste);
        }

        [Fact]
        public void RunsAndKingsMoveWhereTheRulesAllow()
        {
            TestGame.ClearTable();
            Gameplay.Piles[0].Add(TestGame.Card(10, ECardSuit.S));
            Gameplay.Piles[1].AddRange(new[] { TestGame.Card(9, ECardSuit.H), TestGame.Card(8, ECardSuit.C) });
            Gameplay.Piles[2].AddRange(new[] { TestGame.Card(13, ECardSuit.H), TestGame.Card(12, ECardSuit.C) });
            Gameplay.Piles[3].Add(TestGame.Card(5, ECardSuit.D));
            Gameplay.Waste.Add(TestGame.Card(7, ECardSuit.H));

            // Taking 9H and 8C from pile 1 and dropping them on the 10S moves the whole run. The
            // king and queen then fill the emptied pile 1.
            TestGame.PressAOnPile(1);
            TestGame.PressAOnPile(0);
            TestGame.Settle();
            Assert.Equal(new[] { "10S", "9H", "8C" }, TestGame.Names(Gameplay.Piles[0]));

            TestGame.PressAOnPile(2);
            TestGame.PressAOnPile(1);
            TestGame.Settle();
            Assert.Equal(new[] { "13H", "12C" }, TestGame.Names(Gameplay.Piles[1]));
            Assert.Empty(Gameplay.Piles[2]);

            // The 5D cannot go on the 8C, so both piles stay as they were and the 5D stays
            // selected until B drops it, with no score change.
            TestGame.PressAOnPile(3);
            TestGame.PressAOnPile(0);
            TestGame.Settle();
            Assert.Equal(new[] { "10S", "9H", "8C" }, TestGame.Names(Gameplay.Piles[0]));
            Assert.Equal(new[] { "5D" }, TestGame.Names(Gameplay.Piles[3]));
            Assert.Equal(new[] { "5D" }, TestGame.Names(Gameplay.SelectedCards));
            TestGame.Press(Pad.B);
            Assert.Equal(0, Gameplay.Score);

            // The waste-to-pile move scores 5, as in ScoreTests.
            Cursor.GoToWaste();
            TestGame.Press(Pad.A);
            TestGame.PressAOnPile(0);
            TestGame.Settle();
            Assert.Equal(new[] { "10S", "9H", "8C", "7H" }, TestGame.Names(Gameplay.Piles[0]));
            Assert.Equal(5, Gameplay.Score);
        }

        [Fact]
        public void YMovesAnAceThenTheNextOfItsSuitToAFoundation()
        {
            TestGame.ClearTable();
            Gameplay.Waste.Add(TestGame.Card(1, ECardSuit.H));
            Gameplay.Piles[0].Add(TestGame.Card(2, ECardSuit.H));

            // Y on the waste sends the ace of hearts to an empty foundation for 10. Y on pile 0
            // then sends the two of hearts onto it for another 10.
            Cursor.GoToWaste();
            TestGame.Press(Pad.Y);
            TestGame.Settle();
            Assert.Equal(10, Gameplay.Score);
            Cursor.GoToPile(0);
            TestGame.Press(Pad.Y);
            TestGame.Settle();

            Assert.Equal(new[] { "1H", "2H" }, TestGame.Names(Gameplay.Foundations[0]));
            Assert.Empty(Gameplay.Piles[0]);
            Assert.Equal(20, Gameplay.Score);
        }

        [Fact]
        public void AnInvalidActionVibratesFifteenFramesOnlyWhenVibrationIsEnabled()
        {
            TestGame.ClearTable();
            Gameplay.Piles[0].Add(TestGame.Card(5, ECardSuit.S));
            Cursor.GoToPile(0);
            // FramesRemaining is private, so reflection reads it. A value of −1 means no vibration
            // is running, and Update is called until the count drops below zero.
            FieldInfo framesRemaining = typeof(Vibration).GetField("FramesRemaining", BindingFlags.NonPublic | BindingFlags.Static);
            bool vibrationEnabled = Globals.Options.VibrationEnabled;

            try
            {
                foreach (bool enabled in new[] { false, true })
                {
                    Globals.Options.VibrationEnabled = enabled;
                    while ((int)framesRemaining.GetValue(null) >= 0)
                    {
                        Vibration.Update();
                    }

                    // Y on the 5S finds no foundation to take it, which makes it an invalid
                    // action. It sets the count to 15 only when vibration is enabled.
                    TestGame.Press(Pad.Y);

                    Assert.Equal(enabled ? 15 : -1, (int)framesRemaining.GetValue(null));
                }
            }
            finally
            {
                Globals.Options.VibrationEnabled = vibrationEnabled;
            }
        }

        [Fact]
        public void AFaceDownTopCardTurnsUpAndScores()
        {
            TestGame.ClearTable();
            Gameplay.Piles[0].Add(TestGame.Card(5, ECardSuit.S, true));

            // A on a face-down top card turns it face up where it is and scores 5.
            TestGame.PressAOnPile(0);

            Assert.Equal(new[] { "5S" }, TestGame.Names(Gameplay.Piles[0]));
            Assert.Equal(5, Gameplay.Score);
        }

        [Fact]
        public void UndoRestoresTheTableOnceAtACostOfTwo()
        {
            TestGame.ClearTable();
            Gameplay.Piles[0].Add(TestGame.Card(8, ECardSuit.C));
            Gameplay.Waste.Add(TestGame.Card(7, ECardSuit.H));
            // The waste-to-pile move takes the score from 10 to 15. Undo puts the cards back and
            // charges 2 against the score before the move, so 10 − 2 = 8. A second Back changes
            // nothing.
            Gameplay.Score = 10;

            Cursor.GoToWaste();
            TestGame.Press(Pad.A);
            TestGame.PressAOnPile(0);
            TestGame.Settle();
            Assert.Equal(15, Gameplay.Score);

            TestGame.Press(Pad.Back);
            Assert.Equal(new[] { "8C" }, TestGame.Names(Gameplay.Piles[0]));
            Assert.Equal(new[] { "7H" }, TestGame.Names(Gameplay.Waste));
            Assert.Equal(8, Gameplay.Score);

            TestGame.Press(Pad.Back);
            Assert.Equal(new[] { "8C" }, TestGame.Names(Gameplay.Piles[0]));
            Assert.Equal(8, Gameplay.Score);
        }

        [Fact]
        public void EveryTenSecondsOfPlayCostTwoButNeverBelowZero()
        {
            TestGame.NewGame(false);
            // Starting at 3, the score drops to 1 exactly on the frame that completes ten seconds,
            // not one frame earlier. After ten more seconds it reaches 0 rather than −1.
            Gameplay.Score = 3;
            int tenSeconds = 10 * Globals.GameInstance.FramesPerSecond;

            for (int frame = 1; frame < tenSeconds; frame++)
            {
                TestGame.Frame(Pad.None);
            }
            Assert.Equal(3, Gameplay.Score);
            TestGame.Frame(Pad.None);
            Assert.Equal(1, Gameplay.Score);

            for (int frame = 0; frame < tenSeconds; frame++)
            {
                TestGame.Frame(Pad.None);
            }
            Assert.Equal(0, Gameplay.Score);
        }

        [Fact]
        public void AGameWithEveryCardFaceUpCompletesItselfIntoTheHighScores()
        {
            Guide.IsTrialMode = false;
            try
            {
                TestGame.ClearTable();
                // Piles 0 to 2 get the full clubs, diamonds and hearts from king down to ace, so
                // each ace is on top. Spades 6 down to ace go to the stock and king down to 7 to
                // the waste, all face up.
                Gameplay.Piles[6].Clear();
                for (int number = 13; number >= 1; number--)
                {
                    Gameplay.Piles[0].Add(TestGame.Card(number, ECardSuit.C));
                    Gameplay.Piles[1].Add(TestGame.Card(number, ECardSuit.D));
                    Gameplay.Piles[2].Add(TestGame.Card(number, ECardSuit.H));
                    (number <= 6 ? Gameplay.Stock : Gameplay.Waste).Add(TestGame.Card(number, ECardSuit.S));
                }
                // The time is set to 100 seconds, which is saved as 1 minute 40.
                Gameplay.TimeFrames = 100 * Globals.GameInstance.FramesPerSecond;

                // Frames run without input until a menu opens or 10000 frames pass, while the game
                // finishes itself.
                for (int frame = 0; frame < 10000 && Globals.Menu.CurrentMenu == ECurrentMenu.None; frame++)
                {
                    TestGame.Frame(Pad.None);
                }

                Assert.Equal(ECurrentMenu.Congratulations, Globals.Menu.CurrentMenu);
                Assert.All(Gameplay.Foundations, foundation => Assert.Equal(13, foundation.Count));
                // The score less 7000 is 550: the 39 pile cards at 10 each, the 6 stock spades at
                // 15 and the 7 waste spades at 10.
                Assert.Equal(39 * 10 + 6 * 15 + 7 * 10, Gameplay.Score - 7000);
                Assert.Equal(Gameplay.Score, Globals.HighScoresKlondike[0].Score);

                Globals.LoadHighScores();
                Assert.Equal(Gameplay.Score, Globals.HighScoresKlondike[0].Score);
                // After reloading, the top entry keeps the score, the name Player One and the
                // time.
                Assert.Equal("Player One", Globals.HighScoresKlondike[0].Gamertag);
                Assert.Equal(1, Globals.HighScoresKlondike[0].TimeMinutes);
                Assert.Equal(40, Globals.HighScoresKlondike[0].TimeSeconds);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}
