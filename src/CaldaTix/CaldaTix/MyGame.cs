/*
 * Runs the game loop. The constructor sets up graphics and gamer services, Initialize loads texts
 * and builds the menu and gameplay, and LoadContent loads sounds, songs and textures. Each update
 * notes when the media player returns to game control so music can resume, then stops while the
 * guide is open or the window is inactive. Nothing past the storage device check runs until a
 * device exists; the first such update loads options and high scores and starts the playlist. Draw
 * shows black until then, and afterwards draws gameplay and then the menu in one sprite batch.
 */
using System; 
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace CaldaTix
{
    public class MyGame : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager MyGraphicsDeviceManager;

        public SpriteBatch MySpriteBatch;

        public Int32 FramesPerSecond;

        private Boolean IsFirstUpdate = true;

        private Boolean MediaPlayerGameHasControl = true;

        private Boolean PreviousMediaPlayerGameHasControl;

        public MyGame()
            : base()
        {
            // Set first so the Globals save and load helpers can reach the game and its content
            // manager.
            Globals.GameInstance = this;

            MyGraphicsDeviceManager = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            // Configure graphics.

            MyGraphicsDeviceManager.PreferredBackBufferWidth = Constants.ScreenWidth;
            MyGraphicsDeviceManager.PreferredBackBufferHeight = Constants.ScreenHeight;
            MyGraphicsDeviceManager.SynchronizeWithVerticalRetrace = true;

            // Update runs once per drawn frame instead of on a fixed clock; with vsync on, that
            // follows the display refresh rate read in Initialize.
            base.IsFixedTimeStep = false;

            // Add compulsory components.

            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            // Runs first so that registered components such as gamer services are initialized
            // before the menu and gameplay are built.
            base.Initialize();

            // Load language.
            Texts.LoadEnglish();

            // A reported refresh rate of 0 becomes 60, which also keeps the high-score time
            // conversion from dividing by zero.
            FramesPerSecond = GraphicsDevice.DisplayMode.RefreshRate == 0 ? 60 : GraphicsDevice.DisplayMode.RefreshRate;

            Globals.Menu = new CGameMenu();
            Globals.Menu.LoadMainMenu();
            
            Gameplay.Initialize();
        }

        protected override void LoadContent()
        {
            MySpriteBatch = new SpriteBatch(GraphicsDevice);

            Sounds.LoadContent(Content);
            Songs.LoadContent(Content);
            Textures.LoadContent(Content);
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The old value is kept before sampling, so the check below fires only on the update
            // where control comes back.
            PreviousMediaPlayerGameHasControl = MediaPlayerGameHasControl;
            MediaPlayerGameHasControl = MediaPlayer.GameHasControl;

            // Skipped before the first device update, because that update starts the first song
            // itself.
            if (IsFirstUpdate == false && MediaPlayerGameHasControl == true && PreviousMediaPlayerGameHasControl == false)
            {
                // We can play music again.

                try
                {
                    // A failure to play is swallowed so it cannot stop the loop.
                    MediaPlayer.Play(Songs.Playlist[Songs.CurrentSongIndex]);
                }
                catch
                {
                }
            }

            // While the guide is shown or the window is in the background, no input, gameplay,
            // menu or vibration update happens.
            if (Guide.IsVisible == true
                || this.IsActive == false)
            {
                // Sorry, we're not available!

                return;
            }

            MyStorageDevice.Update();

            if (MyStorageDevice.Device != null)
            {
                // Options and scores need the storage device, so they load here rather than in
                // Initialize; the flag limits this to once.
                if (IsFirstUpdate == true)
                {
                    Globals.LoadOptions();
                    Globals.LoadHighScores();

                    // With repeat off, each finished song stops the player, and the handler below
                    // moves on to the next one.
                    MediaPlayer.IsRepeating = false;
                    MediaPlayer.Play(Songs.Playlist[Songs.CurrentSongIndex]);
                    MediaPlayer.MediaStateChanged += MediaStateChangedEventHandler;

                    IsFirstUpdate = false;
                }

                Input.Update();
                Gameplay.Update();
                Globals.Menu.Update();
                Vibration.Update();

                UpdateWindowsAndDebugSpecific();
            }
        }

        private void MediaStateChangedEventHandler(object sender, EventArgs e)
        {
            // Advances only when the game owns the player, and the index wraps: with 3 songs,
            // index 2 goes back to 0.
            if (MediaPlayer.State == MediaState.Stopped && MediaPlayer.GameHasControl == true)
            {
                Songs.CurrentSongIndex += 1;

                if (Songs.CurrentSongIndex > (Songs.Playlist.Count - 1))
                {
                    Songs.CurrentSongIndex = 0;
                }

                MediaPlayer.Play(Songs.Playlist[Songs.CurrentSongIndex]);
            }
        }

        public void UpdateWindowsAndDebugSpecific()
        {
        }

        protected override void Draw(GameTime gameTime)
        {
            // Without a device the options textures are not loaded yet, so only black is drawn.
            if (MyStorageDevice.Device == null)
            {
                GraphicsDevice.Clear(Color.Black);
                return;
            }

            GraphicsDevice.Clear(Color.Black);

            MySpriteBatch.Begin();

            Gameplay.Draw(MySpriteBatch);

            // Drawn after gameplay in the same batch, so the menu appears on top.
            Globals.Menu.Draw(MySpriteBatch);

            MySpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
