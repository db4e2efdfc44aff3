/*
 * Stopping the player ends the current song, so the next one in the playlist starts. After the
 * sixth song (index 5), play wraps to index 0.
 */
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace CaldaTix.Tests
{
    public class MusicTests
    {
        [Fact]
        public void WhenASongStopsTheNextPlaysAndSong1FollowsSong6()
        {
            TestGame.Start();
            Songs.CurrentSongIndex = 4;
            MediaPlayer.Play(Songs.Playlist[4]);

            MediaPlayer.Stop();
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Same(Songs.Playlist[5], MediaPlayer.Queue.ActiveSong);

            MediaPlayer.Stop();
            Assert.Equal(0, Songs.CurrentSongIndex);
            Assert.Same(Songs.Playlist[0], MediaPlayer.Queue.ActiveSong);
        }
    }
}
