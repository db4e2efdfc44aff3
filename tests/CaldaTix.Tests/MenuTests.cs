using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace CaldaTix.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuSelectionMovesAndWrapsAround()
        {
            // From the top, Down from New Game reaches Unlock Full Game. Up from New Game wraps to
            // Exit, and Down from Exit wraps back to New Game.
            TestGame.MainMenuWithoutGame();

            TestGame.Press(Pad.Down);
            Assert.Equal(Texts.MainMenu_UnlockFullGame, TestGame.SelectedMenuItem);
            TestGame.Press(Pad.Up);
            Assert.Equal(Texts.MainMenu_NewGame, TestGame.SelectedMenuItem);
            TestGame.Press(Pad.Up);
            Assert.Equal(Texts.MainMenu_Exit, TestGame.SelectedMenuItem);
            TestGame.Press(Pad.Down);
            Assert.Equal(Texts.MainMenu_NewGame, TestGame.SelectedMenuItem);
        }

        [Fact]
        public void InGameMenuContinuesAndAsksBeforeANewGameOrExit()
        {
            TestGame.NewGame(false);

            // During a game, Start opens the main menu on Continue Game, and A on it closes the
            // menu with play still going on.
            TestGame.Press(Pad.Start);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            Assert.Equal(Texts.MainMenu_ContinueGame, TestGame.SelectedMenuItem);
            TestGame.Press(Pad.A);
            Assert.Equal(ECurrentMenu.None, Globals.Menu.CurrentMenu);
            Assert.Equal(EGameplayState.Playing, Gameplay.GameplayState);

            TestGame.Press(Pad.Start);
            TestGame.Choose(Texts.MainMenu_NewGame);
            Assert.Equal(ECurrentMenu.NewGameConfirmation, Globals.Menu.CurrentMenu);
            // B on the confirmation returns to the main menu and leaves the game in progress.
            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            Assert.Equal(EGameplayState.Playing, Gameplay.GameplayState);

            TestGame.Choose(Texts.MainMenu_Exit);
            Assert.Equal(ECurrentMenu.ExitConfirmation, Globals.Menu.CurrentMenu);

            // Confirming Exit raises the game's Exiting event, which is caught and cancelled here
            // so the test process keeps running. Frames run until the event fires or ten seconds
            // pass.
            MyGame game = TestGame.Start();
            bool exiting = false;
            EventHandler<ExitingEventArgs> onExiting = (sender, args) => { exiting = true; args.Cancel = true; };
            game.Exiting += onExiting;
            try
            {
                TestGame.Press(Pad.A);
                DateTime giveUp = DateTime.Now.AddSeconds(10);
                while (!exiting && DateTime.Now < giveUp)
                {
                    game.RunOneFrame();
                }
                Assert.True(exiting);
            }
            finally
            {
                game.Exiting -= onExiting;
                // After the exit path the menu is left in its exit state, so a fresh main menu is
                // built for the later tests that share Globals.Menu.
                Globals.Menu = new CGameMenu();
                Globals.Menu.LoadMainMenu();
            }
        }

        [Fact]
        public void HighScoresShowTheDemoNoticeInTrialAndBothTablesOtherwise()
        {
            TestGame.MainMenuWithoutGame();
            TestGame.Choose(Texts.MainMenu_HighScores);
            Assert.Equal(ECurrentMenu.DemoAdForHighScores, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);

            // Outside trial mode the high-score tables open instead of the notice. The finally
            // block restores trial mode for the other tests.
            Guide.IsTrialMode = false;
            try
            {
                TestGame.Choose(Texts.MainMenu_HighScores);
                Assert.Equal(ECurrentMenu.HighScores, Globals.Menu.CurrentMenu);
                // The screen opens on the one-card table. A switches the flag to the by-threes
                // table, and B leaves the screen.
                Assert.False((bool)TestGame.MenuField("HighScoresMenu_ViewKlondikeByThrees"));
                TestGame.Press(Pad.A);
                Assert.True((bool)TestGame.MenuField("HighScoresMenu_ViewKlondikeByThrees"));
                TestGame.Press(Pad.B);
                Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void OptionsAreChangedSavedAndLoadedBack()
        {
            TestGame.MainMenuWithoutGame();
            TestGame.Choose(Texts.MainMenu_Options);
            Assert.Equal(ECurrentMenu.Options, Globals.Menu.CurrentMenu);

            // Right from the starting level reads 30 and Left reads 29. Thirty more Left presses
            // stop at 0, not below, and SoundEffect.MasterVolume follows the factor down to 0.
            TestGame.Choose(Texts.OptionsMenu_SoundVolume);
            TestGame.Press(Pad.Right);
            Assert.Equal(30, Globals.Options.SoundVolumeBars);
            TestGame.Press(Pad.Left);
            Assert.Equal(29, Globals.Options.SoundVolumeBars);
            Assert.Equal(Globals.Options.SoundVolumeFactor, SoundEffect.MasterVolume);
            for (int press = 0; press < 30; press++)
            {
                TestGame.Press(Pad.Left);
            }
            Assert.Equal(0, Globals.Options.SoundVolumeBars);
            Assert.Equal(0, SoundEffect.MasterVolume);

            TestGame.Choose(Texts.OptionsMenu_MusicVolume);
            TestGame.Press(Pad.Left);
            Assert.Equal(29, Globals.Options.MusicVolumeBars);
            // The music volume is compared to three decimal places rather than exactly.
            Assert.Equal(Globals.Options.MusicVolumeFactor, MediaPlayer.Volume, 3);

            // Choosing a toggle item flips it. Here one choice leaves cursor animation and
            // vibration each off.
            TestGame.Choose(Texts.OptionsMenu_CursorAnimation);
            Assert.False(Globals.Options.CursorAnimationEnabled);
            TestGame.Choose(Texts.OptionsMenu_Vibration);
            Assert.False(Globals.Options.VibrationEnabled);

            TestGame.Choose(Texts.OptionsMenu_SelectBackground);
            Assert.Equal(ECurrentMenu.Background, Globals.Menu.CurrentMenu);
            // In the background picker, Left from the current choice gives Background14 and A
            // applies it. In the card-back picker, Down gives Back11.
            TestGame.Press(Pad.Left);
            TestGame.Press(Pad.A);
            Assert.Equal("Background14", Globals.Options.BackgroundFileName);
            Assert.Equal("Background14", Globals.Options.BackgroundTexture.Name);

            TestGame.Choose(Texts.OptionsMenu_SelectCardBack);
            Assert.Equal(ECurrentMenu.CardBack, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.Down);
            TestGame.Press(Pad.A);
            Assert.Equal("Back11", Globals.Options.CardBackFileName);
            Assert.Equal("Back11", Globals.Options.CardBackTexture.Name);

            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            // Leaving the options menu with B writes Options.dat into the game's folder inside the
            // data folder.
            Assert.True(File.Exists(Path.Combine(TestGame.DataFolder, Texts.GameName, "Options.dat")));

            // Clearing Globals.Options before loading proves the values come back from the saved
            // file and not from memory.
            Globals.Options = null;
            Globals.LoadOptions();
            Assert.Equal(0, Globals.Options.SoundVolumeBars);
            Assert.Equal(29, Globals.Options.MusicVolumeBars);
            Assert.False(Globals.Options.CursorAnimationEnabled);
            Assert.False(Globals.Options.VibrationEnabled);
            Assert.Equal("Background14", Globals.Options.BackgroundTexture.Name);
            Assert.Equal("Back11", Globals.Options.CardBackTexture.Name);
        }

        [Fact]
        public void HelpPagesAndCreditsLeadOnAndBack()
        {
            TestGame.MainMenuWithoutGame();
            // Help opens on the controller page. A goes to the rules page and B goes back. A from
            // the rules page returns to the main menu.
            TestGame.Choose(Texts.MainMenu_Help);
            Assert.Equal(ECurrentMenu.HelpController, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.A);
            Assert.Equal(ECurrentMenu.HelpRules, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.HelpController, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.A);
            TestGame.Press(Pad.A);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);

            TestGame.Choose(Texts.MainMenu_Credits);
            Assert.Equal(ECurrentMenu.Credits, Globals.Menu.CurrentMenu);
            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
        }

        [Fact]
        public void TrialStopsAtTheTwentyFirstMoveAndTheMarketplaceRefuses()
        {
            // A single king moves back and forth between piles 0 and 1. Every move counts, and the
            // menu must stay closed through twenty moves and open only on the twenty-first.
            TestGame.ClearTable();
            Gameplay.Piles[0].Add(TestGame.Card(13, ECardSuit.S));

            for (int move = 1; move <= 21; move++)
            {
                Assert.Equal(ECurrentMenu.None, Globals.Menu.CurrentMenu);
                // On odd moves this gives source 0 and target 1, and on even moves the reverse, so
                // the king always starts on the source pile.
                TestGame.PressAOnPile((move + 1) % 2);
                TestGame.PressAOnPile(move % 2);
                TestGame.Settle();
            }
            Assert.Equal(ECurrentMenu.DemoAdForMovementLimit, Globals.Menu.CurrentMenu);

            // B on the notice ends the game: the main menu returns with no game in progress.
            TestGame.Press(Pad.B);
            Assert.Equal(ECurrentMenu.Main, Globals.Menu.CurrentMenu);
            Assert.Equal(EGameplayState.NoGame, Gameplay.GameplayState);

            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                TestGame.Choose(Texts.MainMenu_UnlockFullGame);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains(Texts.CantBuyMessageBox_Text, output.ToString());
        }
    }
}
