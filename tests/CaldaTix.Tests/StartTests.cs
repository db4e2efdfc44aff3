using Microsoft.Xna.Framework.Media;
using Xunit;

namespace CaldaTix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTheMainMenuWithDefaultOptionsAndMusic()
        {
            // The collection orderer runs this test before any other, so the game and its options
            // are as they are at startup.
            TestGame.Start();

            // Start has already run one frame, and the storage device exists by the end of it.
            Assert.NotNull(MyStorageDevice.Device);

            Assert.Equal(Constants.TotalVolumeBars, Globals.Options.SoundVolumeBars);
            Assert.Equal(Constants.TotalVolumeBars, Globals.Options.MusicVolumeBars);
            Assert.True(Globals.Options.CursorAnimationEnabled);
            Assert.True(Globals.Options.VibrationEnabled);
            Assert.Equal("Background15", Globals.Options.BackgroundTexture.Name);
            Assert.Equal("Back4", Globals.Options.CardBackTexture.Name);

            Assert.Empty(Globals.HighScoresKlondike);
            Assert.Empty(Globals.HighScoresKlondikeByThrees);

            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Same(Songs.Playlist[0], MediaPlayer.Queue.ActiveSong);

            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            Assert.Equal(Texts.MainMenu_NewGame, TestGame.SelectedMenuItem);
            Assert.Contains(TestGame.MenuItems, item => item.Text == Texts.MainMenu_UnlockFullGame);
        }
    }
}
