/*
 * Holds game-wide state (the running game, options, both high-score lists and the menu), plus
 * grid-to-pixel conversions and XML persistence on the storage device. Loading goes through
 * DeserializeFromFile, which throws when no device is ready, so each Load method's catch falls
 * back to fresh defaults. Saving goes through SerializeToFile, which quietly does nothing without
 * a device. LoadOptions needs the game's content manager, since it loads the chosen textures and
 * applies volumes. AddHighScoreAndSave inserts into the list for the chosen mode and writes both
 * lists back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;

namespace CaldaTix
{
    public static class Globals
    {
        public static MyGame GameInstance;

        public static COptions Options;

        public static List<CHighScore> HighScoresKlondike;

        public static List<CHighScore> HighScoresKlondikeByThrees;

        public static CGameMenu Menu;

        /// <summary>
        /// Reads the platform's trial state on every access instead of caching it.
        /// </summary>
        public static Boolean IsTrial
        {
            get { return Guide.IsTrialMode; }
        }

        /// <summary>
        /// Returns the top-left pixel of a grid cell, e.g. block (2,3) becomes (80,120).
        /// </summary>
        public static Vector2 Block2Pixel(Int32 BlockX, Int32 BlockY)
        {
            return new Vector2()
            {
                X = BlockX * Constants.BlockSize,
                Y = BlockY * Constants.BlockSize
            };
        }

        public static Vector2 Block2PixelFloat(Single BlockX, Single BlockY)
        {
            return new Vector2()
            {
                X = BlockX * Constants.BlockSize,
                Y = BlockY * Constants.BlockSize
            };
        }

        /// <summary>
        /// Returns the whole cell, e.g. block (1,1) becomes a 40x40 rectangle at (40,40).
        /// </summary>
        public static Rectangle Block2Rectangle(Int32 BlockX, Int32 BlockY)
        {
            return new Rectangle()
            {
                X = BlockX * Constants.BlockSize,
                Y = BlockY * Constants.BlockSize,
                Width = Constants.BlockSize,
                Height = Constants.BlockSize
            };
        }

        public static Int32 Block2PixelX(Int32 BlockX)
        {
            return BlockX * Constants.BlockSize;
        }

        public static Int32 Block2PixelY(Int32 BlockY)
        {
            return BlockY * Constants.BlockSize;
        }

        /// <summary>
        /// Integer division truncates toward zero, so pixels 0 to 39 give block 0, and so do
        /// negative pixels -1 to -39.
        /// </summary>
        public static Int32 Pixel2BlockX(Int32 PixelX)
        {
            return PixelX / Constants.BlockSize;
        }

        public static Int32 Pixel2BlockY(Int32 PixelY)
        {
            return PixelY / Constants.BlockSize;
        }

        /// <summary>
        /// Makes SerializeToFile calls run one at a time; DeserializeFromFile does not take this
        /// lock.
        /// </summary>
        private static object SerializeToFileLock = new object();

        public static void SerializeToFile(string FileName, object ObjectToSerialize)
        {
            lock (SerializeToFileLock)
            {
                // Without a device the save is dropped silently, unlike loading, which throws.
                if (MyStorageDevice.Device == null)
                {
                    return;
                }

                // Storage access can take a while, so the game clock is reset and the next update
                // does not see this time as one large elapsed step.
                Globals.GameInstance.ResetElapsedTime();

                using (StorageContainer container = MyStorageDevice.Device.OpenContainer(Texts.GameName))
                {
                    // Every file sits in the container named after the game, so options and both
                    // score lists share one container.
                    FileName = System.IO.Path.Combine(container.Path, FileName);

                    // File.Create truncates an existing file, so each save replaces the previous
                    // contents.
                    using (System.IO.FileStream fs = System.IO.File.Create(FileName))
                    {
                        // The serializer is built from the runtime type, so a COptions and a
                        // List<CHighScore> each get their own XML shape.
                        System.Xml.Serialization.XmlSerializer XSer = new XmlSerializer(ObjectToSerialize.GetType());

                        XSer.Serialize(fs, ObjectToSerialize);

                        fs.Close();
                    }
                }
            }
        }

        public static void DeserializeFromFile<T>(string FileName, out T ObjectToDeserialize)
        {
            Globals.GameInstance.ResetElapsedTime();

            // Throwing here is what sends the Load methods into their default-building catch
            // blocks.
            if (MyStorageDevice.Device == null)
            {
                throw new Exception();
            }

            using (StorageContainer container = MyStorageDevice.Device.OpenContainer(Texts.GameName))
            {
                FileName = System.IO.Path.Combine(container.Path, FileName);

                // A missing file makes OpenRead throw, which the callers also treat as a reason to
                // use defaults.
                using (System.IO.FileStream FileToRead = System.IO.File.OpenRead(FileName))
                {
                    System.Xml.Serialization.XmlSerializer XSer = new XmlSerializer(typeof(T));

                    ObjectToDeserialize = (T)XSer.Deserialize(FileToRead);

                    FileToRead.Close();
                }
            }
        }

        /// <summary>
        /// Writes both lists even when only one changed; a failure is swallowed, so the scores stay
        /// in memory but unsaved.
        /// </summary>
        public static void SaveHighScores()
        {
            try
            {
                SerializeToFile("HighScores1.dat", HighScoresKlondike);
                SerializeToFile("HighScores3.dat", HighScoresKlondikeByThrees);
            }
            catch
            {
            }
        }

        public static void SaveOptions()
        {
            try
            {
                SerializeToFile("Options.dat", Options);
            }
            catch
            {
            }
        }

        public static void LoadOptions()
        {
            try
            {
                // Any failure, whether no device, no file or unreadable XML, replaces the options
                // with defaults.
                DeserializeFromFile("Options.dat", out Options);
            }
            catch
            {
                Options = new COptions();
            }

            // Texture names come from the loaded options, so the textures can only be loaded after
            // deserialization.
            Options.BackgroundTexture = GameInstance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(Options.BackgroundFileName);
            Options.CardBackTexture = GameInstance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(Options.CardBackFileName);

            // Pushes the saved bar counts to the audio globals, e.g. 30 sound bars gives 0.5 and
            // 15 music bars gives 0.1.
            SoundEffect.MasterVolume = Options.SoundVolumeFactor;
            Microsoft.Xna.Framework.Media.MediaPlayer.Volume = Options.MusicVolumeFactor;
        }

        public static void LoadHighScores()
        {
            try
            {
                // Each list falls back on its own, so a bad one-card file leaves the three-card
                // scores loaded.
                DeserializeFromFile("HighScores1.dat", out HighScoresKlondike);
            }
            catch
            {
                HighScoresKlondike = new List<CHighScore>();
            }

            try
            {
                DeserializeFromFile("HighScores3.dat", out HighScoresKlondikeByThrees);
            }
            catch
            {
                HighScoresKlondikeByThrees = new List<CHighScore>();
            }
        }

        /// <summary>
        /// Returns true only when the score entered the chosen mode's list, and saves only in that
        /// case.
        /// </summary>
        public static Boolean AddHighScoreAndSave(Int32 score, Int32 timeFrames, bool threeCardsMode)
        {
            List<CHighScore> HighScores;
            CHighScore NewHighScore = new CHighScore();

            if (threeCardsMode)
            {
                HighScores = HighScoresKlondikeByThrees;
            }
            else
            {
                HighScores = HighScoresKlondike;
            }

            try
            {
                // Indexing the signed-in gamers throws when nobody is signed in at that index, and
                // the fallback names the player from the index's text instead.
                NewHighScore.Gamertag = Gamer.SignedInGamers[Input.LastUsedPlayerIndex].Gamertag;
            }
            catch
            {
                NewHighScore.Gamertag = "Player " + Input.LastUsedPlayerIndex.ToString();
            }

            NewHighScore.Score = score;

            // Integer division drops the fraction: 3700 frames at 60 fps gives 61 seconds, stored
            // as 0 h, 1 min, 1 s.
            TimeSpan CompletionTimeAsTimeSpan = TimeSpan.FromSeconds(timeFrames / GameInstance.FramesPerSecond);

            NewHighScore.TimeHours = CompletionTimeAsTimeSpan.Hours;
            NewHighScore.TimeMinutes = CompletionTimeAsTimeSpan.Minutes;
            NewHighScore.TimeSeconds = CompletionTimeAsTimeSpan.Seconds;

            // The list is kept in descending order; the new entry goes before the first strictly
            // lower score, so a tie ranks below the existing equal score.
            for (Int32 Index = 0; Index < HighScores.Count; ++Index)
            {
                if (NewHighScore.Score > HighScores[Index].Score)
                {
                    HighScores.Insert(Index, NewHighScore);

                    // The insert may push the list one past the cap; the removed last entry is
                    // always an old one, because the new entry went in before a lower score.
                    if (HighScores.Count > Constants.MaxHighScoresCount)
                    {
                        HighScores.RemoveAt(HighScores.Count - 1);
                    }

                    SaveHighScores();

                    return true;
                }
            }

            // No lower score was found, so the entry is appended only if there is room; a full
            // ten-entry list rejects it and nothing is saved.
            if (HighScores.Count < Constants.MaxHighScoresCount)
            {
                HighScores.Add(NewHighScore);

                SaveHighScores();

                return true;
            }

            return false;
        }
    }

    [Serializable]
    public class COptions
    {
        /// <summary>
        /// The cast makes the division floating point, e.g. 20 bars gives 0.5 * 20 / 30 ≈ 0.333.
        /// </summary>
        public Single SoundVolumeFactor
        {
            get { return Constants.SoundEffectBaseVolume * ((Single)SoundVolumeBars / Constants.TotalVolumeBars); }
        }

        public Single MusicVolumeFactor
        {
            get
            {
                // Multiplying first turns the int bars into a float before dividing: 15 bars gives
                // 0.2 * 15 = 3, then 3 / 30 = 0.1.
                return Constants.MediaPlayerBaseVolume * MusicVolumeBars / Constants.TotalVolumeBars;
            }
        }

        public Boolean VibrationEnabled = true;

        public Boolean CursorAnimationEnabled = true;

        /// <summary>
        /// Content asset names that LoadOptions loads; these defaults apply whenever no options
        /// file could be read.
        /// </summary>
        public String BackgroundFileName = "Background15";

        public String CardBackFileName = "Back4";

        public Int32 SoundVolumeBars = Constants.TotalVolumeBars;

        public Int32 MusicVolumeBars = Constants.TotalVolumeBars;

        /// <summary>
        /// Textures are not written to XML; LoadOptions reloads them from the file names.
        /// </summary>
        [XmlIgnoreAttribute]
        public Microsoft.Xna.Framework.Graphics.Texture2D CardBackTexture;

        [XmlIgnoreAttribute]
        public Microsoft.Xna.Framework.Graphics.Texture2D BackgroundTexture;

    }

    [Serializable]
    public class CHighScore
    {
        public String Gamertag = "";

        public Int32 TimeHours;

        public Int32 TimeMinutes;

        public Int32 TimeSeconds;

        public Int32 Score;

        /// <summary>
        /// A shallow copy is enough, because every field is a value type or a string.
        /// </summary>
        public Object Clone()
        {
            return MemberwiseClone();
        }
    }
}
