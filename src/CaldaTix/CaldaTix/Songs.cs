/*
 * Loads the background music into Playlist and resets CurrentSongIndex to the first track;
 * LoadContent must run before either field is read.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    static class Songs
    {
        static public int CurrentSongIndex;
        static public List<Song> Playlist;

        public static void LoadContent(ContentManager contentManager)
        {
            CurrentSongIndex = 0;

            Songs.Playlist = new List<Song>();
            // Asset names run from Song1 to Song6, so Playlist holds six songs, at indices 0 to 5.
            for (var songIndex = 1; songIndex <= 6; songIndex++)
            {
                Songs.Playlist.Add(contentManager.Load<Song>("Song" + songIndex.ToString()));
            }
        }
    }
}
