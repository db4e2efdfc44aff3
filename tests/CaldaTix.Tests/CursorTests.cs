/*
 * Tests cursor movement by playing frames through TestGame and then reading the static Cursor
 * state. The first test shows that a move restarts the cursor's animation. The second walks a
 * fixed route of D-pad presses across the stock, the waste, the foundations and the piles. Each
 * row of that route starts where the row before it left the cursor.
 */
using Xunit;

namespace CaldaTix.Tests
{
    public class CursorTests
    {
        [Fact]
        public void AMoveStartsTheAnimationOver()
        {
            TestGame.NewGame(false);
            for (int frame = 0; frame < 5; frame++)
            {
                TestGame.Frame(Pad.None);
            }
            // Five idle frames must leave the angle off zero, or the reset checked below would
            // prove nothing.
            Assert.NotEqual(0, Cursor.AnimationAngle);

            TestGame.Frame(Pad.Right);

            Assert.Equal(0, Cursor.AnimationAngle);
        }

        [Fact]
        public void TheDPadMovesBetweenStockWasteFoundationsAndPiles()
        {
            TestGame.NewGame(false);
            // The route's first row expects Up to land on foundation 0 from wherever pressing X
            // leaves the cursor.
            TestGame.Press(Pad.X);
            // Index -1: the stock and the waste have no index.
            (SInputState Button, ECardLocation Location, int Index)[] moves =
            {
                (Pad.Up, ECardLocation.Foundation, 0),
                (Pad.Left, ECardLocation.Waste, -1),
                (Pad.Left, ECardLocation.Stock, -1),
                (Pad.Left, ECardLocation.Foundation, 3),
                (Pad.Right, ECardLocation.Stock, -1),
                (Pad.Right, ECardLocation.Waste, -1),
                (Pad.Down, ECardLocation.Pile, 1),
                (Pad.Right, ECardLocation.Pile, 2),
                (Pad.Down, ECardLocation.Waste, -1),
                (Pad.Down, ECardLocation.Pile, 1),
                (Pad.Left, ECardLocation.Pile, 0),
                (Pad.Left, ECardLocation.Pile, 6),
                (Pad.Right, ECardLocation.Pile, 0),
                (Pad.Up, ECardLocation.Stock, -1),
            };

            // Each press starts from the previous row's result, so removing or reordering a row
            // changes every row after it. For example, Left from pile 0 wraps to pile 6, and Right
            // from pile 6 wraps back to 0.
            foreach (var move in moves)
            {
                TestGame.Press(move.Button);
                Assert.Equal(move.Location, Cursor.Location);
                if (move.Index >= 0)
                {
                    Assert.Equal(move.Index, Cursor.LocationIndex);
                }
            }
        }
    }
}
