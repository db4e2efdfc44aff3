/*
 * Calls the Gameplay rule methods directly on hand-built tables, with no input involved. The tests
 * cover which cards may be picked up, where a selection may go, how many stock images are shown,
 * how the high-score list is kept, and how frame counts become a time string. TestGame.Card takes
 * a number and a suit, and a third argument of true makes the card face down.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CaldaTix.Tests
{
    public class RuleTests
    {
        [Fact]
        public void OnlyFaceUpRunsOfAlternateColoursDescendingByOneAreMovable()
        {
            TestGame.ClearTable();
            Gameplay.Piles[0].AddRange(new[] { TestGame.Card(7, ECardSuit.S, true), TestGame.Card(6, ECardSuit.H), TestGame.Card(5, ECardSuit.C) });
            Gameplay.Piles[1].AddRange(new[] { TestGame.Card(6, ECardSuit.H), TestGame.Card(5, ECardSuit.D) });
            Gameplay.Piles[2].AddRange(new[] { TestGame.Card(6, ECardSuit.H), TestGame.Card(4, ECardSuit.C) });

            // In pile 0 the face-down 7S cannot be taken, but the 6H under the 5C heads a valid
            // run. Pile 1 fails because 6H and 5D are both red. Pile 2 fails because 6H to 4C
            // skips a rank, though its top card alone is movable.
            Assert.False(Gameplay.IsMovableCard(0, 0));
            Assert.True(Gameplay.IsMovableCard(0, 1));
            Assert.False(Gameplay.IsMovableCard(1, 0));
            Assert.False(Gameplay.IsMovableCard(2, 0));
            Assert.True(Gameplay.IsMovableCard(2, 1));
        }

        /// <summary>
        /// Sets the selection and the cursor target as a pick-up and a move would, then calls
        /// CheckMovement with false. Here that only answers whether the move is allowed and leaves
        /// the table unchanged.
        /// </summary>
        static bool CheckMovementTo(ECardLocation location, int index, params CGameCard[] selected)
        {
            Gameplay.SelectedCards = selected.ToList();
            Cursor.Location = location;
            Cursor.LocationIndex = index;
            return Gameplay.CheckMovement(false);
        }

        [Fact]
        public void CheckMovementFollowsThePileAndFoundationRules()
        {
            TestGame.ClearTable();
            Gameplay.Piles[1].Add(TestGame.Card(8, ECardSuit.S));
            Gameplay.Piles[2].Add(TestGame.Card(8, ECardSuit.S, true));
            Gameplay.Foundations[1].Add(TestGame.Card(1, ECardSuit.H));

            // An empty pile refuses an empty selection and accepts only a king. The 7C on the
            // black 8S fails on colour. The 7H fails because the 8S on pile 2 is face down.
            Assert.False(CheckMovementTo(ECardLocation.Pile, 0));
            Assert.True(CheckMovementTo(ECardLocation.Pile, 0, TestGame.Card(13, ECardSuit.C)));
            Assert.False(CheckMovementTo(ECardLocation.Pile, 0, TestGame.Card(12, ECardSuit.C)));
            Assert.False(CheckMovementTo(ECardLocation.Pile, 1, TestGame.Card(7, ECardSuit.C)));
            Assert.False(CheckMovementTo(ECardLocation.Pile, 2, TestGame.Card(7, ECardSuit.H)));
            Assert.True(CheckMovementTo(ECardLocation.Pile, 1, TestGame.Card(9, ECardSuit.D), TestGame.Card(8, ECardSuit.C), TestGame.Card(7, ECardSuit.H)));

            // The empty foundation 0 takes only an ace. Foundation 1, holding the ace of hearts,
            // takes the two of hearts but not the two of diamonds.
            Assert.True(CheckMovementTo(ECardLocation.Foundation, 0, TestGame.Card(1, ECardSuit.S)));
            Assert.False(CheckMovementTo(ECardLocation.Foundation, 0, TestGame.Card(2, ECardSuit.S)));
            Assert.True(CheckMovementTo(ECardLocation.Foundation, 1, TestGame.Card(2, ECardSuit.H)));
            Assert.False(CheckMovementTo(ECardLocation.Foundation, 1, TestGame.Card(2, ECardSuit.D)));

            // The earlier calls with false left pile 1 untouched, which is why it still starts
            // with the 8S here.
            CheckMovementTo(ECardLocation.Pile, 1, TestGame.Card(9, ECardSuit.D), TestGame.Card(8, ECardSuit.C), TestGame.Card(7, ECardSuit.H));
            Gameplay.CheckMovement(true);
            TestGame.Settle();
            Assert.Equal(new[] { "8S", "7H" }, TestGame.Names(Gameplay.Piles[1]));
        }

        [Fact]
        public void TheStockShowsFewerCardsAsItEmpties()
        {
            TestGame.ClearTable();
            // With 24 cards at the start, the counts sit on either side of the thresholds: 17
            // cards show three images, 16 show two, and 8 show one.
            Gameplay.CardsInStockAtTheBeginning = 24;
            int[] expected = { 3, 2, 1 };
            int[] counts = { 17, 16, 8 };

            for (int i = 0; i < counts.Length; i++)
            {
                Gameplay.Stock = Enumerable.Range(0, counts[i]).Select(n => TestGame.Card(1, ECardSuit.C)).ToList();
                Assert.Equal(expected[i], Gameplay.GetImagesInStock());
            }
        }

        [Fact]
        public void HighScoresKeepTheBestTenBestFirst()
        {
            TestGame.Start();
            // Ten scores given in any order fill the by-threes table. Then 50 is below all of them
            // and is refused, while 550 is accepted and pushes out the lowest, 100.
            Globals.HighScoresKlondikeByThrees = new List<CHighScore>();
            foreach (int score in new[] { 300, 100, 1000, 500, 200, 900, 400, 800, 600, 700 })
            {
                Assert.True(Globals.AddHighScoreAndSave(score, 0, true));
            }
            Assert.False(Globals.AddHighScoreAndSave(50, 0, true));
            Assert.True(Globals.AddHighScoreAndSave(550, 0, true));

            int[] best = { 1000, 900, 800, 700, 600, 550, 500, 400, 300, 200 };
            Assert.Equal(best, Globals.HighScoresKlondikeByThrees.Select(highScore => highScore.Score));
            // Reloading must give back the same ten scores in the same order.
            Globals.LoadHighScores();
            Assert.Equal(best, Globals.HighScoresKlondikeByThrees.Select(highScore => highScore.Score));
        }

        [Fact]
        public void TimeIsShownInWholeSecondsAsHoursMinutesAndSeconds()
        {
            TestGame.Start();
            int framesPerSecond = Globals.GameInstance.FramesPerSecond;

            // Only whole seconds count. One frame short of a second prints 0:00:00, and 3725
            // seconds is 1 hour, 2 minutes and 5 seconds.
            Assert.Equal("0:00:00", Gameplay.GetTimeStringFromFrames(framesPerSecond - 1));
            Assert.Equal("1:02:05", Gameplay.GetTimeStringFromFrames(3725 * framesPerSecond));
        }
    }
}
