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
            Assert.NotEqual(0, Cursor.AnimationAngle);

            TestGame.Frame(Pad.Right);

            Assert.Equal(0, Cursor.AnimationAngle);
        }
    }
}
