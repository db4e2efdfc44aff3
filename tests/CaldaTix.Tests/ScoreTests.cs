/*
 * Checks the score change for each kind of move: waste to pile +5, waste or pile to foundation
 * +10, stock to foundation +15 and foundation to pile −15. Each test sets the shared
 * Gameplay.Score itself.
 */
using Xunit;

namespace CaldaTix.Tests
{
    public class ScoreTests
    {
        [Fact]
        public void MovementScoresAndNeverGoesBelowZero()
        {
            Gameplay.Score = 0;

            Gameplay.ApplyScoreForMovement(ECardLocation.Waste, ECardLocation.Pile);
            Assert.Equal(5, Gameplay.Score);
            Gameplay.ApplyScoreForMovement(ECardLocation.Waste, ECardLocation.Foundation);
            Assert.Equal(15, Gameplay.Score);
            Gameplay.ApplyScoreForMovement(ECardLocation.Pile, ECardLocation.Foundation);
            Assert.Equal(25, Gameplay.Score);
            Gameplay.ApplyScoreForMovement(ECardLocation.Stock, ECardLocation.Foundation);
            Assert.Equal(40, Gameplay.Score);
            Gameplay.ApplyScoreForMovement(ECardLocation.Foundation, ECardLocation.Pile);
            Assert.Equal(25, Gameplay.Score);

            // The score stops at zero: 10 − 15 gives 0, not −5.
            Gameplay.Score = 10;
            Gameplay.ApplyScoreForMovement(ECardLocation.Foundation, ECardLocation.Pile);
            Assert.Equal(0, Gameplay.Score);
        }
    }
}
