/*
 * Runs every menu screen of the game, one screen at a time, from a single set of mutable fields.
 * CurrentMenu picks the screen, MenuItems holds its selectable entries, and PanelWidth,
 * PanelBlockHeight and SelectedIndex describe its panel and cursor. A Load... method fills that
 * state for one screen. Each frame, Update reads edge-triggered input and then moves the cursor,
 * changes an option, or calls another loader or an item handler. Draw renders whatever the state
 * describes and relies on the panel sizes the last loader computed. Setting CurrentMenu to None
 * hands control back to gameplay.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace CaldaTix
{
    /// <summary>
    /// Besides its own fields, the class reads and writes shared static state in Globals, Gameplay,
    /// Input, Sounds and Textures. Changing screens can therefore start or end a game, change and
    /// save options, or shut the program down.
    /// </summary>
    public class CGameMenu
    {
        /// <summary>
        /// When true, Update does nothing but wait for LastPlayingSound to finish and then exit the
        /// game. It is set by the exit confirmation and by the main menu's exit item when no game
        /// is running.
        /// </summary>
        bool WaitingSoundToExit = false;
        public ECurrentMenu MenuBeforeHiding = ECurrentMenu.None;
        /// <summary>
        /// Set by LoadOptionsMenu to whatever screen was current when it was called.
        /// </summary>
        public ECurrentMenu MenuBeforeOptions = ECurrentMenu.None;

        /// <summary>
        /// Phase in radians of the selected item's side-to-side wobble; UpdateAnimation keeps it
        /// within one turn.
        /// </summary>
        double AnimationAngle = 0;

        /// <summary>
        /// Last mode chosen in the new game list, restored by LoadNewGameMenu so the cursor reopens
        /// on the previous choice.
        /// </summary>
        int LoadNewGameMenu_LastSelectedIndex = 0;

        /// <summary>
        /// Which high score list the high scores screen shows: false shows
        /// Globals.HighScoresKlondike, true shows the by-threes list. It is reset to false on each
        /// entry and flipped by A.
        /// </summary>
        bool HighScoresMenu_ViewKlondikeByThrees = false;

        /// <summary>
        /// Column (first array dimension) and row (second dimension) of the highlighted cell in
        /// Textures.Backgrounds. They persist between visits and are moved to the current
        /// background on entry.
        /// </summary>
        int BackgroundMenuSelectedX = 0;
        int BackgroundMenuSelectedY = 0;
        /// <summary>
        /// Same pair for the Textures.CardBacks grid.
        /// </summary>
        int CardBackMenuSelectedX = 0;
        int CardBackMenuSelectedY = 0;

        /// <summary>
        /// Filled by LoadCongratulationsMenu and read by Draw: whether the finished game entered a
        /// high score list, and the time bonus that was added to the score.
        /// </summary>
        bool CongratulationsMenuNewHighScore = false;
        int CongratulationsMenuTimeBonus = 0;

        /// <summary>
        /// Pixel offset of the drop shadow under regular text; the small-text helpers use it
        /// divided by 1.2.
        /// </summary>
        const int ShadowDistance = 5;

        /// <summary>
        /// Gap in pixels between a button icon and its label. GetButtonWithStringWidth counts it
        /// too, so widths and drawing agree.
        /// </summary>
        const int SeparationBetweenButtonAndText = 10;
        /// <summary>
        /// Size of each background thumbnail cell. ThumbnailSeparation is both the gap between
        /// cells and the inner left margin of most panels.
        /// </summary>
        const int BackgroundThumbnailWidth = 160;
        const int BackgroundThumbnailHeight = 90;
        const int ThumbnailSeparation = 40;

        /// <summary>
        /// Selectable entries of the current list screen, in display order. Screens that only draw
        /// text clear it, which also turns off the shared up/down navigation in Update.
        /// </summary>
        List<SMenuItem> MenuItems = new List<SMenuItem>();
        /// <summary>
        /// Rows between the panel's top row and the first item; every loader shown sets it to 0.
        /// </summary>
        int MenuItemsBlockY = 0;
        /// <summary>
        /// Pixel width of the widest options label, used to line up the value column in the options
        /// screen.
        /// </summary>
        int LongestOptionWithValueStringWidth = 0;
        /// <summary>
        /// Top row of the panel in block units, recomputed by Draw each frame from
        /// PanelBlockHeight.
        /// </summary>
        int PanelBlockY = 0;
        /// <summary>
        /// Panel size set by the loaders: height in block rows and content width in pixels. Draw
        /// adds 80 px of horizontal padding to the width.
        /// </summary>
        int PanelBlockHeight = 0;
        int PanelWidth = 0;
        /// <summary>
        /// Index into MenuItems of the highlighted entry. In the options screen its value also
        /// decides which left/right behavior applies.
        /// </summary>
        int SelectedIndex = 0;

        /// <summary>
        /// TextColor and TextColor2 are used for body and heading text. The item list in Draw uses
        /// its own local color instead.
        /// </summary>
        Color ShadowColor = new Color(50, 50, 50);
        Color TextColor = Color.LightBlue;
        Color TextColor2 = new Color(221, 255, 150);
        Color TextColorDisabled = Color.Gray;
        Color HelpTagsTextColor = new Color(255, 200, 0);
        /// <summary>
        /// Black at alpha 220 of 255, so the panel darkens the scene behind it without hiding it.
        /// </summary>
        Color PanelColor = new Color(Color.Black, 220);

        /// <summary>
        /// None means no menu is open: Update and Draw both return at once.
        /// </summary>
        public ECurrentMenu CurrentMenu = ECurrentMenu.None;

        /// <summary>
        /// Frames left before a held left or right on a volume item repeats. It is counted down
        /// once per options-screen Update.
        /// </summary>
        int MenuWaitToRepeatKeyCounter = 0;

        /// <summary>
        /// Static, so it survives screen changes. The exit wait in Update polls it so the last
        /// sound can finish before the game closes.
        /// </summary>
        public static SoundEffectInstance LastPlayingSound = null;

        /// <summary>
        /// Title image Y. It is computed once from the first panel drawn under the title and reused
        /// afterwards, so later panel heights do not move the title.
        /// </summary>
        int? TitleY = null;

        /// <summary>
        /// Advances the phase by 9 degrees (in radians) per call, so a full cycle takes 40 calls.
        /// Subtracting 2π instead of resetting to zero keeps any overshoot in the phase.
        /// </summary>
        public void UpdateAnimation()
        {
            AnimationAngle += Math.PI / 180 * 9;
            if (AnimationAngle > 2 * Math.PI)
                AnimationAngle -= 2 * Math.PI;
        }

        /// <summary>
        /// Runs once per frame: advances the animation, handles a pending exit, applies shared list
        /// navigation, then the current screen's keys. An action fires only on the frame a button
        /// goes down, meaning pressed now and not pressed in Input.PreviousPressedState. The
        /// exception is a held left or right on the volume items. Most actions return at once, so a
        /// frame performs at most one of them.
        /// </summary>
        public void Update()
        {
            UpdateAnimation();

            // While exiting, all other input is ignored. The exit happens once the sound instance
            // is null, disposed or stopped. Clearing to black and presenting puts a black frame on
            // screen in place of the last menu image before Exit is called.
            if (WaitingSoundToExit)
            {
                if (LastPlayingSound == null ||
                    LastPlayingSound.IsDisposed ||
                    LastPlayingSound.State == SoundState.Stopped)
                {
                    Globals.GameInstance.GraphicsDevice.Clear(Color.Black);
                    Globals.GameInstance.GraphicsDevice.Present();

                    Globals.GameInstance.Exit();
                }
                
                return;
            }

            // No menu open: input belongs to gameplay.
            if (CurrentMenu == ECurrentMenu.None)
                return;

            // Shared up/down handling for the three list screens. It is skipped while left or
            // right is held, so adjusting a volume in the options list cannot also move the
            // cursor.
            if (MenuItems.Count > 0)
            {
                if (CurrentMenu == ECurrentMenu.Main ||
                    CurrentMenu == ECurrentMenu.Options ||
                    CurrentMenu == ECurrentMenu.NewGame)
                {
                    if (!Input.PressedState.MenuLeft && !Input.PressedState.MenuRight)
                    {

                        // Moves up with wrap-around and skips one disabled item. Example: 3 items,
                        // index 0, item 2 disabled gives 0 → -1 → wraps to 2 → disabled → 1.
                        if (Input.PressedState.MenuUp && !Input.PreviousPressedState.MenuUp)
                        {
                            SelectedIndex--;
                            if (SelectedIndex < 0)
                                SelectedIndex = MenuItems.Count - 1;

                            if (MenuItems[SelectedIndex].Disabled)
                                SelectedIndex--;
                            if (SelectedIndex < 0)
                                SelectedIndex = MenuItems.Count - 1;

                            Sounds.MenuMove.Play();

                            return;
                        }

                        // Same going down: in a 3-item list, index 2 wraps to 0, and if item 0 is
                        // disabled the cursor lands on 1.
                        if (Input.PressedState.MenuDown && !Input.PreviousPressedState.MenuDown)
                        {
                            SelectedIndex++;
                            if (SelectedIndex > MenuItems.Count - 1)
                                SelectedIndex = 0;
                            if (MenuItems[SelectedIndex].Disabled)
                                SelectedIndex++;
                            if (SelectedIndex > MenuItems.Count - 1)
                                SelectedIndex = 0;

                            Sounds.MenuMove.Play();

                            return;
                        }
                    }
                }
            }

            // Per-screen keys. Each case either executes the highlighted item or calls a loader
            // directly, and that loader replaces MenuItems and the panel sizes.
            switch (CurrentMenu)
            {
                case ECurrentMenu.None:
                    {
                        return;
                    }

                case ECurrentMenu.Main:
                    {
                        // Re-run every frame, so a purchase made while the main menu is open
                        // removes the unlock item and resizes the panel immediately.
                        SetMainMenuAccordingToIsTrial();

                        // Start or Back resumes the game in progress; with no game running these
                        // keys do nothing here.
                        if ((Input.PressedState.MenuStart && 
                            !Input.PreviousPressedState.MenuStart) ||
                            (Input.PressedState.MenuBOrBack &&
                            !Input.PreviousPressedState.MenuBOrBack))
                        {
                            if (Gameplay.GameplayState != EGameplayState.NoGame)
                            {
                                Sounds.MenuSelect.Play();
                                MainMenu_ContinueGameEventHandler();
                            }
                        }

                        // A runs the highlighted item's handler, which usually loads another
                        // screen or closes the menu.
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            MenuItems[SelectedIndex].Execute();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.NewGame:
                    {
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            // Store the choice before Execute, because the handler starts a game
                            // and closes the menu.
                            LoadNewGameMenu_LastSelectedIndex = SelectedIndex;
                            MenuItems[SelectedIndex].Execute();
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.NewGameConfirmation:
                    {
                        // A confirms and opens the mode choice. This step does not change Gameplay
                        // state; a new game starts only when a mode is picked there.
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            LoadNewGameMenu();
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.ExitConfirmation:
                    {
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            // Unlike the fire-and-forget Play calls elsewhere, this creates an
                            // instance so the exit wait can watch its State until the sound stops.
                            LastPlayingSound = Sounds.MenuSelect.CreateInstance();
                            LastPlayingSound.Play();
                            WaitingSoundToExit = true;
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.Congratulations:
                    {
                        // Either button leaves the results. Setting NoGame first makes
                        // LoadMainMenu build the list without the continue item.
                        if ((Input.PressedState.MenuA &&
                            !Input.PreviousPressedState.MenuA) ||
                            (Input.PressedState.MenuBOrBack &&
                            !Input.PreviousPressedState.MenuBOrBack))
                        {
                            Sounds.MenuSelect.Play();
                            Gameplay.GameplayState = EGameplayState.NoGame;
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.Options:
                    {
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            MenuItems[SelectedIndex].Execute();
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            // Leaving options by B goes through the same handler as the Back item,
                            // so options are saved either way.
                            Sounds.MenuSelect.Play();
                            OptionsMenu_BackAndSaveEventHandler();
                            return;
                        }

                        // The repeat counter only runs down while the options screen is active.
                        if (MenuWaitToRepeatKeyCounter > 0)
                        {
                            MenuWaitToRepeatKeyCounter--;
                        }

                        // These indices follow the item order built by LoadOptionsMenu: 2 sound
                        // volume, 3 music volume, 4 cursor animation, 5 vibration. Reordering
                        // those items means changing this switch and the value drawing in Draw
                        // together.
                        switch (SelectedIndex)
                        {
                            case 2:
                            case 3:
                                {
                                    if (Input.PressedState.MenuLeft)
                                    {
                                        // Acts on the first frame of a press, then again each time
                                        // the counter reaches zero while the key stays held. A
                                        // fresh press waits the long pause before its first
                                        // repeat; later repeats wait the short pause.
                                        if (!Input.PreviousPressedState.MenuLeft ||
                                            (Input.PreviousPressedState.MenuLeft && MenuWaitToRepeatKeyCounter == 0))
                                        {
                                            MenuWaitToRepeatKeyCounter = !Input.PreviousPressedState.MenuLeft ? Constants.MenuWaitToRepeatKeyLongPause : Constants.MenuWaitToRepeatKeyShortPause;

                                            // The level never goes below 0. At 0 a press changes
                                            // nothing and plays no move sound, but the volumes are
                                            // still re-applied below.
                                            if (SelectedIndex == 2)
                                                if (Globals.Options.SoundVolumeBars > 0)
                                                {
                                                    Globals.Options.SoundVolumeBars--;
                                                    Sounds.MenuMove.Play();
                                                }

                                            if (SelectedIndex == 3)
                                                if (Globals.Options.MusicVolumeBars > 0)
                                                {
                                                    Globals.Options.MusicVolumeBars--;
                                                    Sounds.MenuMove.Play();
                                                }

                                            // Applies the levels to all sound effects and to the
                                            // music player at once, so each step is heard while
                                            // adjusting.
                                            SoundEffect.MasterVolume = Globals.Options.SoundVolumeFactor;
                                            MediaPlayer.Volume = Globals.Options.MusicVolumeFactor;

                                            return;
                                        }
                                    }

                                    if (Input.PressedState.MenuRight)
                                    {
                                        if (!Input.PreviousPressedState.MenuRight ||
                                            (Input.PreviousPressedState.MenuRight && MenuWaitToRepeatKeyCounter == 0))
                                        {
                                            // Mirror of the left branch, clamped at
                                            // Constants.TotalVolumeBars instead of 0.
                                            MenuWaitToRepeatKeyCounter = !Input.PreviousPressedState.MenuRight ? Constants.MenuWaitToRepeatKeyLongPause : Constants.MenuWaitToRepeatKeyShortPause;

                                            if (SelectedIndex == 2)
                                                if (Globals.Options.SoundVolumeBars < Constants.TotalVolumeBars)
                                                {
                                                    Globals.Options.SoundVolumeBars++;
                                                    Sounds.MenuMove.Play();
                                                }

                                            if (SelectedIndex == 3)
                                                if (Globals.Options.MusicVolumeBars < Constants.TotalVolumeBars)
                                                {
                                                    Globals.Options.MusicVolumeBars++;
                                                    Sounds.MenuMove.Play();
                                                }

                                            SoundEffect.MasterVolume = Globals.Options.SoundVolumeFactor;
                                            MediaPlayer.Volume = Globals.Options.MusicVolumeFactor;

                                            return;
                                        }
                                    }
                                }
                                break;

                            case 4:
                                {
                                    // For the toggles, left and right both flip the value, only on
                                    // the press frame, with no key repeat.
                                    if ((Input.PressedState.MenuLeft && !Input.PreviousPressedState.MenuLeft) ||
                                        (Input.PressedState.MenuRight && !Input.PreviousPressedState.MenuRight))
                                    {
                                        Sounds.MenuSelect.Play();
                                        Globals.Options.CursorAnimationEnabled = !Globals.Options.CursorAnimationEnabled;
                                        return;
                                    }
                                }
                                break;

                            case 5:
                                {
                                    if ((Input.PressedState.MenuLeft && !Input.PreviousPressedState.MenuLeft) ||
                                        (Input.PressedState.MenuRight && !Input.PreviousPressedState.MenuRight))
                                    {
                                        Sounds.MenuSelect.Play();
                                        Globals.Options.VibrationEnabled = !Globals.Options.VibrationEnabled;
                                        return;
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case ECurrentMenu.Background:
                    {
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            // Both the texture and its file name go into Globals.Options. Passing
                            // false keeps SelectedIndex, so the options cursor stays on the item
                            // that opened this grid.
                            Globals.Options.BackgroundTexture = Textures.Backgrounds[BackgroundMenuSelectedX, BackgroundMenuSelectedY].Texture;
                            Globals.Options.BackgroundFileName = Textures.Backgrounds[BackgroundMenuSelectedX, BackgroundMenuSelectedY].FileName;
                            LoadOptionsMenu(false);
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadOptionsMenu(false);
                            return;
                        }

                        // Grid movement is clamped to the array bounds without wrapping.
                        // GetUpperBound(0) is the last column and GetUpperBound(1) the last row.
                        if (Input.PressedState.MenuLeft && !Input.PreviousPressedState.MenuLeft)
                            if (BackgroundMenuSelectedX > 0)
                            {
                                Sounds.MenuMove.Play();
                                BackgroundMenuSelectedX--;
                                return;
                            }

                        if (Input.PressedState.MenuRight && !Input.PreviousPressedState.MenuRight)
                            if (BackgroundMenuSelectedX < Textures.Backgrounds.GetUpperBound(0))
                            {
                                Sounds.MenuMove.Play();
                                BackgroundMenuSelectedX++;
                                return;
                            }

                        if (Input.PressedState.MenuUp && !Input.PreviousPressedState.MenuUp)
                            if (BackgroundMenuSelectedY > 0)
                            {
                                Sounds.MenuMove.Play();
                                BackgroundMenuSelectedY--;
                                return;
                            }

                        if (Input.PressedState.MenuDown && !Input.PreviousPressedState.MenuDown)
                            if (BackgroundMenuSelectedY < Textures.Backgrounds.GetUpperBound(1))
                            {
                                Sounds.MenuMove.Play();
                                BackgroundMenuSelectedY++;
                                return;
                            }
                    }
                    break;

                case ECurrentMenu.CardBack:
                    {
                        // Same controls as the background grid, applied to Textures.CardBacks and
                        // the card back options.
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            Globals.Options.CardBackTexture = Textures.CardBacks[CardBackMenuSelectedX, CardBackMenuSelectedY].Texture;
                            Globals.Options.CardBackFileName = Textures.CardBacks[CardBackMenuSelectedX, CardBackMenuSelectedY].FileName;
                            LoadOptionsMenu(false);
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadOptionsMenu(false);
                            return;
                        }

                        if (Input.PressedState.MenuLeft && !Input.PreviousPressedState.MenuLeft)
                            if (CardBackMenuSelectedX > 0)
                            {
                                Sounds.MenuMove.Play();
                                CardBackMenuSelectedX--;
                                return;
                            }

                        if (Input.PressedState.MenuRight && !Input.PreviousPressedState.MenuRight)
                            if (CardBackMenuSelectedX < Textures.CardBacks.GetUpperBound(0))
                            {
                                Sounds.MenuMove.Play();
                                CardBackMenuSelectedX++;
                                return;
                            }

                        if (Input.PressedState.MenuUp && !Input.PreviousPressedState.MenuUp)
                            if (CardBackMenuSelectedY > 0)
                            {
                                Sounds.MenuMove.Play();
                                CardBackMenuSelectedY--;
                                return;
                            }

                        if (Input.PressedState.MenuDown && !Input.PreviousPressedState.MenuDown)
                            if (CardBackMenuSelectedY < Textures.CardBacks.GetUpperBound(1))
                            {
                                Sounds.MenuMove.Play();
                                CardBackMenuSelectedY++;
                                return;
                            }
                    }
                    break;

                case ECurrentMenu.Credits:
                    {
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.HighScores:
                    {
                        // A flips between the two high score lists. Draw's title and A-button
                        // label both follow this flag.
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            HighScoresMenu_ViewKlondikeByThrees = !HighScoresMenu_ViewKlondikeByThrees;
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.HelpController:
                    {
                        // The two help pages chain: on the controller page A goes forward to rules
                        // and B goes to the main menu; on the rules page A goes to the main menu
                        // and B goes back.
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            LoadHelpRulesMenu();
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.HelpRules:
                    {
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                        if (Input.PressedState.MenuBOrBack && !Input.PreviousPressedState.MenuBOrBack)
                        {
                            Sounds.MenuSelect.Play();
                            LoadHelpControllerMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.DemoAdForHighScores:
                    {
                        // Leaves as soon as the game is no longer a trial, for example after a
                        // purchase through ShowBuy. This screen and the next read MenuB rather
                        // than MenuBOrBack for their second button.
                        if (!Globals.IsTrial)
                        {
                            LoadMainMenu();
                            return;
                        }
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            ShowBuy();
                            return;
                        }
                        if (Input.PressedState.MenuB && !Input.PreviousPressedState.MenuB)
                        {
                            Sounds.MenuSelect.Play();
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;

                case ECurrentMenu.DemoAdForMovementLimit:
                    {
                        // Once the full game is owned, the menu closes and the game in progress is
                        // left as it is.
                        if (!Globals.IsTrial)
                        {
                            DisableMenu();
                            return;
                        }
                        if (Input.PressedState.MenuA && !Input.PreviousPressedState.MenuA)
                        {
                            Sounds.MenuSelect.Play();
                            ShowBuy();
                            return;
                        }
                        if (Input.PressedState.MenuB && !Input.PreviousPressedState.MenuB)
                        {
                            Sounds.MenuSelect.Play();
                            // Declining ends the current game before returning, so the main menu
                            // is built without a continue item.
                            Gameplay.GameplayState = EGameplayState.NoGame;
                            LoadMainMenu();
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the shadow first, offset right and down by ShadowDistance, then the text over it
        /// in the given color. Both use the regular menu font. Location is a struct copy, so the Y
        /// shift below does not affect the caller.
        /// </summary>
        public void DrawStringWithShadow(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            Location.Y += 3; // because of the Segoe font. I don't like this trick, if any other font will be used, you'll have to remove this line specifically for that font.

            MySpriteBatch.DrawString(Textures.MenuSpriteFont, Text, Location + new Vector2(ShadowDistance, ShadowDistance), ShadowColor);
            MySpriteBatch.DrawString(Textures.MenuSpriteFont, Text, Location, TextColor);
        }

        /// <summary>
        /// Like DrawStringWithShadow, but lays characters out through Gameplay.DrawStringMonospaced
        /// with NumberWidth per character so digit columns line up. Callers pass the measured width
        /// of "0".
        /// </summary>
        public void DrawStringWithShadowMonospaced(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor, int NumberWidth)
        {
            Location.Y += 3; // because of the Segoe font. I don't like this trick, if any other font will be used, you'll have to remove this line specifically for that font.

            Gameplay.DrawStringMonospaced(MySpriteBatch, Textures.MenuSpriteFont, Text, Location + new Vector2(ShadowDistance, ShadowDistance), NumberWidth, ShadowColor);
            Gameplay.DrawStringMonospaced(MySpriteBatch, Textures.MenuSpriteFont, Text, Location, NumberWidth, TextColor);
        }        

        /// <summary>
        /// Bold variant, used for the highlighted item, titles and volume bars.
        /// </summary>
        public void DrawStringWithShadowBold(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            Location.Y += 3; // because of the Segoe font. I don't like this trick, if any other font will be used, you'll have to remove this line specifically for that font.

            MySpriteBatch.DrawString(Textures.MenuBoldSpriteFont, Text, Location + new Vector2(ShadowDistance, ShadowDistance), ShadowColor);
            MySpriteBatch.DrawString(Textures.MenuBoldSpriteFont, Text, Location, TextColor);
        }

        /// <summary>
        /// Centers the text horizontally on Location by moving left half its regular-font width.
        /// For example, a 120 px string at X 500 starts at 440. The measuring font matches the one
        /// DrawStringWithShadow draws with.
        /// </summary>
        public void DrawStringWithShadowCenteredInPoint(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            Location.X -= Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(Text).X / 2);

            DrawStringWithShadow(MySpriteBatch, Text, Location, TextColor);
        }

        /// <summary>
        /// Small-font shadowed text. The shadow offset is ShadowDistance / 1.2, about 4.17 px, and
        /// unlike the regular variants no Y adjustment is applied.
        /// </summary>
        public void DrawSmallStringWithShadow(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            MySpriteBatch.DrawString(Textures.MenuSmallSpriteFont, Text, Location + new Vector2(ShadowDistance / 1.2f, ShadowDistance / 1.2f), ShadowColor);
            MySpriteBatch.DrawString(Textures.MenuSmallSpriteFont, Text, Location, TextColor);
        }

        public void DrawSmallStringWithShadowBold(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            MySpriteBatch.DrawString(Textures.MenuSmallBoldSpriteFont, Text, Location + new Vector2(ShadowDistance / 1.2f, ShadowDistance / 1.2f), ShadowColor);
            MySpriteBatch.DrawString(Textures.MenuSmallBoldSpriteFont, Text, Location, TextColor);
        }

        /// <summary>
        /// Centers small text on a point; used for the labels placed over the help images.
        /// </summary>
        public void DrawSmallStringWithShadowCenteredInPoint(SpriteBatch MySpriteBatch, string Text, Vector2 Location, Color TextColor)
        {
            Location.X -= Convert.ToInt32(Textures.MenuSmallSpriteFont.MeasureString(Text).X / 2);

            DrawSmallStringWithShadow(MySpriteBatch, Text, Location, TextColor);
        }

        /// <summary>
        /// Draws Textures.Bullet with a small shadow, shifted 11 px down from Location. It is meant
        /// to pair with a small text line drawn at the same height.
        /// </summary>
        public void DrawSmallBulletWithShadow(SpriteBatch MySpriteBatch, Vector2 Location, Color BulletColor)
        {
            Location.Y += 11;

            MySpriteBatch.Draw(Textures.Bullet, Location + new Vector2(ShadowDistance / 1.2f, ShadowDistance / 1.2f), ShadowColor);
            MySpriteBatch.Draw(Textures.Bullet, Location, BulletColor);
        }

        /// <summary>
        /// Returns the widest of the given strings in the regular menu font. The result is rounded
        /// by Convert.ToInt32, which rounds halves to even. With no arguments it returns 0.
        /// </summary>
        public int GetLongestStringWidth(params string[] Texts)
        {
            float FMaximumStringWidth = 0;

            foreach (string Text in Texts)
                if (Textures.MenuSpriteFont.MeasureString(Text).X > FMaximumStringWidth)
                    FMaximumStringWidth = Textures.MenuSpriteFont.MeasureString(Text).X;

            return Convert.ToInt32(FMaximumStringWidth);
        }

        /// <summary>
        /// Only ButtonA has a greyed texture. Any other button keeps its texture when Disabled, and
        /// only its label turns gray. The label starts SeparationBetweenButtonAndText px after the
        /// icon's own width.
        /// </summary>
        public void DrawButtonWithString(SpriteBatch MySpriteBatch, Texture2D ButtonTexture, string Text, bool Disabled, Vector2 Location)
        {
            if (ButtonTexture == Textures.ButtonA) 
                if (Disabled == true)
                    ButtonTexture = Textures.ButtonA_BN;

            MySpriteBatch.Draw(ButtonTexture, Location, Color.White);
            DrawStringWithShadow(MySpriteBatch, Text, Location + new Vector2(ButtonTexture.Width + SeparationBetweenButtonAndText, 0), Disabled ? TextColorDisabled : Color.White);
        }

        /// <summary>
        /// Icon plus gap plus label width, using ButtonA's width whichever button will be drawn.
        /// Used to center or right-align buttons in Draw.
        /// </summary>
        public int GetButtonWithStringWidth(string Text)
        {
            return Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(Text).X) + SeparationBetweenButtonAndText + Textures.ButtonA.Width;
        }

        /// <summary>
        /// Draws the panel, then the item list, then the screen-specific content, using the sizes
        /// set by the last Load... call. It must run between SpriteBatch Begin and End. Call order
        /// sets layering, so each shadow and the panel are drawn before what covers them.
        /// </summary>
        public void Draw(SpriteBatch MySpriteBatch)
        {
            if (CurrentMenu == ECurrentMenu.None)
                return;

            // Centers the panel in an 18-row span. Height 8 gives top row (18 - 8) / 2 = 5, and
            // height 7 also gives 5 through integer division.
            PanelBlockY = (18 - PanelBlockHeight) / 2;

            // With no game running, the main and new game panels sit at fixed lower rows, leaving
            // space for the title drawn above them.
            if (Gameplay.GameplayState == EGameplayState.NoGame)
            {
                if (CurrentMenu == ECurrentMenu.Main)
                    PanelBlockY = 8;

                if (CurrentMenu == ECurrentMenu.NewGame)
                    PanelBlockY = 10;
            }

            Rectangle PanelRectangle;

            // Pixel rectangle of the panel: 40 px padding on each side of PanelWidth, centered
            // horizontally. Its top sits 20 px above the first block row, and it is 40 px taller
            // than PanelBlockHeight rows. PanelWidth 400 on a 1280 px screen gives a 480 px panel
            // at X 400.
            PanelRectangle = new Rectangle(
                (Constants.ScreenWidth - (PanelWidth + 80)) / 2,
                Globals.Block2PixelY(PanelBlockY) - 20,
                PanelWidth + 80,
                PanelBlockHeight * Constants.BlockSize + 40);

            MySpriteBatch.Draw(Textures.White, PanelRectangle, PanelColor);

            if (Gameplay.GameplayState == EGameplayState.NoGame)
                if (CurrentMenu == ECurrentMenu.Main || CurrentMenu == ECurrentMenu.NewGame)
                {
                    // Centers the title in the space above the panel: a panel top of 300 and a
                    // title height of 100 give Y 100.
                    if (TitleY == null)
                        TitleY = (PanelRectangle.Y - Textures.Title.Height) / 2;

                    MySpriteBatch.Draw(Textures.Title,
                        new Vector2((Constants.ScreenWidth - Textures.Title.Width) / 2, TitleY.Value),
                        Color.White);
                }

            // Each item is drawn on its own block row and centered by the width of the font it
            // will use; the selected item is bold, so it is measured bold. The selected item gets
            // color (255, 200, 0), and a disabled item is gray even when selected.
            for (int Index = 0; Index < MenuItems.Count; Index++)
            {
                int BlockPosition = PanelBlockY + MenuItemsBlockY + Index;
                Color TextColor = Color.White;
                if (Index == SelectedIndex)
                {
                    TextColor = new Color(255, 200, 0);
                }
                if (MenuItems[Index].Disabled)
                {
                    TextColor = TextColorDisabled;
                }

                string MyString = MenuItems[Index].Text;
                Vector2 TextThumbPosition = new Vector2(
                    (Constants.ScreenWidth - Convert.ToInt32((Index == SelectedIndex ? Textures.MenuBoldSpriteFont : Textures.MenuSpriteFont).MeasureString(MyString).X)) / 2,
                    Globals.Block2PixelY(BlockPosition));
                // The options list is left-aligned at the panel margin, so the value column to its
                // right lines up.
                if (CurrentMenu == ECurrentMenu.Options)
                    TextThumbPosition.X = PanelRectangle.Left + ThumbnailSeparation;

                if (Index == SelectedIndex)
                {
                    // Only the selected item wobbles horizontally, by up to MenuAnimationRadius
                    // px, following the sine of AnimationAngle.
                    TextThumbPosition.X += (float)(Math.Sin(AnimationAngle) * Constants.MenuAnimationRadius);
                }

                if (Index == SelectedIndex)
                {
                    DrawStringWithShadowBold(MySpriteBatch, MyString, TextThumbPosition, TextColor);
                }
                else
                {
                    DrawStringWithShadow(MySpriteBatch, MyString, TextThumbPosition, TextColor);
                }

                if (CurrentMenu == ECurrentMenu.Options)
                {
                    // The value column starts 80 px right of the panel edge plus the longest
                    // label. With PanelWidth from LoadOptionsMenu, the bar row then ends 40 px
                    // inside the panel's right edge.
                    int PositionX = PanelRectangle.X + 80 + LongestOptionWithValueStringWidth;
                    if (Index == 2 || Index == 3)
                    {
                        // Each bar is a bold "I", spaced by the regular-font width of "I". Bars 1
                        // to TotalVolumeBars are green up to the stored level and gray after it.
                        // With 10 bars and level 6, bars 1–6 are green and 7–10 gray.
                        int BarWidth = Convert.ToInt32(Textures.MenuSpriteFont.MeasureString("I").X);
                        for (int i = 1; i <= Constants.TotalVolumeBars; i++)
                        {
                            Color c;
                            if (Index == 2)
                            {
                                c = i > (Globals.Options.SoundVolumeBars) ? TextColorDisabled : Color.LightGreen;
                            }
                            else
                            {
                                c = i > (Globals.Options.MusicVolumeBars) ? TextColorDisabled : Color.LightGreen;
                            }
                            DrawStringWithShadowBold(
                                MySpriteBatch,
                                "I",
                                new Vector2(
                                    PositionX + (i - 1) * BarWidth,
                                    Globals.Block2PixelY(BlockPosition)),
                                c);
                        }
                    }

                    // Toggle items show the shared enabled/disabled text in the same value column.
                    if (Index == 4)
                    {
                        DrawStringWithShadow(MySpriteBatch, Globals.Options.CursorAnimationEnabled ? Texts.OptionsMenu_Enabled : Texts.OptionsMenu_Disabled, new Vector2(PositionX, Globals.Block2PixelY(BlockPosition)), Color.White);
                    }

                    if (Index == 5)
                    {
                        DrawStringWithShadow(MySpriteBatch, Globals.Options.VibrationEnabled ? Texts.OptionsMenu_Enabled : Texts.OptionsMenu_Disabled, new Vector2(PositionX, Globals.Block2PixelY(BlockPosition)), Color.White);
                    }
                }
            }

            // Thumbnail grid: cell (col, row) starts 40 px inside the panel, stepping 160 + 40 px
            // across and 90 + 40 px down. A missing thumbnail falls back to the full background
            // texture, scaled into the cell.
            if (CurrentMenu == ECurrentMenu.Background)
            {
                for (int IndexRow = 0; IndexRow <= Textures.Backgrounds.GetUpperBound(1); IndexRow++)
                {
                    for (int IndexCol = 0; IndexCol <= Textures.Backgrounds.GetUpperBound(0); IndexCol++)
                    {
                        Texture2D ThumbnailTexture = Textures.Backgrounds[IndexCol, IndexRow].ThumbnailTexture == null ? Textures.Backgrounds[IndexCol, IndexRow].Texture : Textures.Backgrounds[IndexCol, IndexRow].ThumbnailTexture;
                        MySpriteBatch.Draw(ThumbnailTexture, new Rectangle(PanelRectangle.X + ThumbnailSeparation + IndexCol * (BackgroundThumbnailWidth + ThumbnailSeparation), PanelRectangle.Y + ThumbnailSeparation + IndexRow * (BackgroundThumbnailHeight + ThumbnailSeparation), BackgroundThumbnailWidth, BackgroundThumbnailHeight), Color.White);
                    }
                }

                // Centers the selection frame over the chosen cell by shifting it back half of its
                // extra size. A 180 px wide frame over a 160 px cell starts 10 px left of the
                // cell.
                MySpriteBatch.Draw(
                    Textures.SelectedBackground, 
                    new Vector2(
                        PanelRectangle.X + ThumbnailSeparation + BackgroundMenuSelectedX * (BackgroundThumbnailWidth + ThumbnailSeparation) - ((Textures.SelectedBackground.Width - BackgroundThumbnailWidth) / 2),
                        PanelRectangle.Y + ThumbnailSeparation + BackgroundMenuSelectedY * (BackgroundThumbnailHeight + ThumbnailSeparation) - ((Textures.SelectedBackground.Height - BackgroundThumbnailHeight) / 2)),
                    Color.White);
            }

            if (CurrentMenu == ECurrentMenu.CardBack)
            {
                // Card backs use the same grid rule with card dimensions, all raised 10 px. The
                // frame gets the same 10 px lift so it stays aligned.
                int CardBackSeparation = 10;
                for (int IndexCol = 0; IndexCol <= Textures.CardBacks.GetUpperBound(0); IndexCol++)
                    for (int IndexRow = 0; IndexRow <= Textures.CardBacks.GetUpperBound(1); IndexRow++)
                    {
                        MySpriteBatch.Draw(Textures.CardBacks[IndexCol, IndexRow].Texture, new Rectangle(PanelRectangle.X + ThumbnailSeparation + IndexCol * (Constants.CardWidth + ThumbnailSeparation), PanelRectangle.Y + ThumbnailSeparation + IndexRow * (Constants.CardHeight + ThumbnailSeparation) - CardBackSeparation, Constants.CardWidth, Constants.CardHeight), Color.White);
                    }

                MySpriteBatch.Draw(
                    Textures.SelectedCardBack,
                    new Vector2(
                        PanelRectangle.X + ThumbnailSeparation + CardBackMenuSelectedX * (Constants.CardWidth + ThumbnailSeparation) - ((Textures.SelectedCardBack.Width - Constants.CardWidth) / 2),
                        PanelRectangle.Y + ThumbnailSeparation + CardBackMenuSelectedY * (Constants.CardHeight + ThumbnailSeparation) - ((Textures.SelectedCardBack.Height - Constants.CardHeight) / 2) - CardBackSeparation),
                    Color.White);
            }

            if (CurrentMenu == ECurrentMenu.HighScores)
            {
                // Column layout for the chosen list: ranks right-aligned, gamertags left-aligned,
                // scores right-aligned under the Score header, times centered under their header.
                // Every digit cell is the width of "0".
                List<CHighScore> FCurrentHighScore = HighScoresMenu_ViewKlondikeByThrees ? Globals.HighScoresKlondikeByThrees : Globals.HighScoresKlondike;
                
                Color HighColor = TextColor;
                int NumberMaxWidth = (int)Textures.MenuSpriteFont.MeasureString("0").X;
                int TimeUsedWidth = (int)Textures.MenuSpriteFont.MeasureString(Texts.TimeUsed).X;
                int ScoreWidth = (int)Textures.MenuSpriteFont.MeasureString(Texts.Score).X;

                int TitlePositionX = PanelRectangle.X + ThumbnailSeparation;
                // Ranks end 3 cells after NumberPositionX, one cell left of the margin. So "1." (2
                // cells) starts at the margin, and "10." (3 cells) starts at NumberPositionX.
                int NumberPositionX = PanelRectangle.X + ThumbnailSeparation - NumberMaxWidth;
                int GamertagPositionX = NumberPositionX + NumberMaxWidth * 2 + ThumbnailSeparation;
                // The score column starts a fixed 320 px from the panel's right edge. The time
                // header ends at the right margin.
                int ScorePositionX = PanelRectangle.Right - 320;
                int TimeUsedPositionX = PanelRectangle.Right - ThumbnailSeparation - TimeUsedWidth;

                string TitleString = (Texts.HighScoresMenu_HighScores + ( HighScoresMenu_ViewKlondikeByThrees ? Texts.HighScoresMenu_KlondikeByThrees : Texts.HighScoresMenu_Klondike)).ToUpper();
                DrawStringWithShadowBold(MySpriteBatch, TitleString, new Vector2(TitlePositionX, Globals.Block2PixelY(PanelBlockY)), HighColor);

                DrawStringWithShadow(MySpriteBatch, Texts.Gamertag, new Vector2(GamertagPositionX, Globals.Block2PixelY(PanelBlockY + 1)), HighColor);
                DrawStringWithShadow(MySpriteBatch, Texts.Score, new Vector2(ScorePositionX, Globals.Block2PixelY(PanelBlockY + 1)), HighColor);
                DrawStringWithShadow(MySpriteBatch, Texts.TimeUsed, new Vector2(TimeUsedPositionX, Globals.Block2PixelY(PanelBlockY + 1)), HighColor);

                // Every rank from 1 to MaxHighScoresCount is numbered; the other columns are
                // filled only for entries that exist in the list.
                for (int Index = 0; Index < Constants.MaxHighScoresCount; Index++)
                {
                    int PositionY = Globals.Block2PixelY(PanelBlockY + 2 + Index);

                    int NumberPositionXRightAligned = NumberPositionX + NumberMaxWidth * 3;
                    string NumberString = (Index + 1).ToString() + ".";
                    DrawStringWithShadowMonospaced(MySpriteBatch, NumberString, new Vector2(NumberPositionXRightAligned - NumberMaxWidth * NumberString.Length, PositionY), HighColor, NumberMaxWidth);

                    if (Index < FCurrentHighScore.Count)
                    {
                        string GamertagString = FCurrentHighScore[Index].Gamertag;
                        // Gamertags longer than 20 characters are cut to their first 20.
                        if (GamertagString.Length > 20)
                            GamertagString = GamertagString.Substring(0, 20);
                        int FScore = FCurrentHighScore[Index].Score;
                        string TimeUsedString = Gameplay.GetTimeStringFromHoursMinutesSeconds(FCurrentHighScore[Index].TimeHours, FCurrentHighScore[Index].TimeMinutes, FCurrentHighScore[Index].TimeSeconds);

                        DrawStringWithShadow(MySpriteBatch, GamertagString, new Vector2(GamertagPositionX, PositionY), TextColor2);

                        int ScorePositionXRightAligned = ScorePositionX + ScoreWidth;
                        // Right-aligns the score to the end of the Score header. A 4-digit score
                        // with 20 px cells starts 80 px before that edge.
                        DrawStringWithShadowMonospaced(MySpriteBatch, FScore.ToString(), new Vector2(ScorePositionXRightAligned - FScore.ToString().Length * NumberMaxWidth, PositionY), TextColor2, NumberMaxWidth);

                        // Centers the time in the header width. A 200 px header and a 7-cell
                        // string of 20 px cells give an offset of (200 - 140) / 2 = 30.
                        int TimeUsedPositionXCentered = TimeUsedPositionX + (TimeUsedWidth - TimeUsedString.Length * NumberMaxWidth) / 2;
                        DrawStringWithShadowMonospaced(MySpriteBatch, TimeUsedString, new Vector2(TimeUsedPositionXCentered, PositionY), TextColor2, NumberMaxWidth);
                    }
                }

                // The A label names the list that pressing A switches to, the opposite of the one
                // shown.
                string ViewString = Texts.HighScoresMenu_View + ( HighScoresMenu_ViewKlondikeByThrees ? Texts.HighScoresMenu_Klondike : Texts.HighScoresMenu_KlondikeByThrees);
                string BackString = Texts.Back;
                int BlockY = Globals.Block2PixelY(PanelBlockY + PanelBlockHeight - 1);
                int Button2Width = GetButtonWithStringWidth(BackString);
                int PositionOffsetX = 120;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonA, ViewString, false, new Vector2(PanelRectangle.X + PositionOffsetX, BlockY));
                DrawButtonWithString(MySpriteBatch, Textures.ButtonB, BackString, false, new Vector2(PanelRectangle.Right - PositionOffsetX - Button2Width, BlockY));
            }

            if (CurrentMenu == ECurrentMenu.HelpController)
            {
                // The controller image is centered on screen and raised 5 px. Each label is
                // centered on a fixed point in the image, and the top labels are lifted 35 px
                // above their points.
                int PositionX = (Constants.ScreenWidth - Textures.HelpController.Width) / 2;
                int PositionY = (Constants.ScreenHeight - Textures.HelpController.Height) / 2 - 5;

                MySpriteBatch.Draw(Textures.HelpController, new Vector2(PositionX, PositionY), Color.White);

                Vector2 LeftStickVector2 = new Vector2(PositionX + 86, PositionY + 107 - 35);
                Vector2 BackVector2 = new Vector2(PositionX + 210, PositionY + 63 - 35);
                Vector2 StartVector2 = new Vector2(PositionX + 264, PositionY + 107 - 35);
                Vector2 XVector2 = new Vector2(PositionX + 318, PositionY + 63 - 35);
                Vector2 YVector2 = new Vector2(PositionX + 372, PositionY + 19 - 35);
                Vector2 AVector2 = new Vector2(PositionX + 464, PositionY + 107 - 35);
                Vector2 BVector2 = new Vector2(PositionX + 555, PositionY + 63 - 35);
                // This label goes under the image. The small font's line height is taken from 35
                // so the text's bottom lands 35 px below the point.
                Vector2 RightStickVector2 = new Vector2(PositionX + 268, PositionY + 432 + (35 - Convert.ToInt32(Textures.MenuSmallSpriteFont.MeasureString("H").Y)));

                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_StickAndDPAD, LeftStickVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_Back, BackVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_Start, StartVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_X, XVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_Y, YVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_A, AVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_B, BVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpController_StickAndDPAD, RightStickVector2, HelpTagsTextColor);

                string Button1String = Texts.NextPage;
                string Button2String = Texts.Back;
                // Buttons sit on the panel's last row, inset 120 px from each side, with the B
                // button right-aligned by its measured width.
                int BlockY = Globals.Block2PixelY(PanelBlockY + PanelBlockHeight - 1);
                int Button2Width = GetButtonWithStringWidth(Button2String);
                int PositionOffsetX = 120;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonA, Button1String, false, new Vector2(PanelRectangle.X + PositionOffsetX, BlockY));
                DrawButtonWithString(MySpriteBatch, Textures.ButtonB, Button2String, false, new Vector2(PanelRectangle.Right - PositionOffsetX - Button2Width, BlockY));
            }

            if (CurrentMenu == ECurrentMenu.HelpRules)
            {
                // Rules text: each line sits 25 px below the previous one, starting 25 px inside
                // the panel top. Section headings use TextColor2 and body lines TextColor.
                int BaseThumbIndent = 25;

                int PositionX = PanelRectangle.X + ThumbnailSeparation;
                int PositionY = PanelRectangle.Y + BaseThumbIndent;

                int LineNumber = 0;
                int BulletSeparation = 5;

                // Bulleted lines start with three spaces, so the bullet drawn 5 px in sits in
                // front of the text. Continuation lines get neither prefix nor bullet.
                // Texts.HelpRulesLines must hold at least 17 entries.
                string IndenterString = "   ";
                
                DrawSmallStringWithShadowBold(MySpriteBatch, Texts.HelpRulesMainTitle, new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor2);
                LineNumber++;

                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[0], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[1], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[2], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesTitleFoundations, new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor2);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[3], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[4], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[5], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesTitleTableauPiles, new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor2);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[6], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[7], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[8], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[9], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[10], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[11], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[12], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesTitleStock, new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor2);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[13], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesLines[14], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[15], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                DrawSmallStringWithShadow(MySpriteBatch, Texts.HelpRulesTitleWaste, new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor2);
                LineNumber++;
                DrawSmallBulletWithShadow(MySpriteBatch, new Vector2(PositionX + BulletSeparation, PositionY + LineNumber * BaseThumbIndent), TextColor);
                DrawSmallStringWithShadow(MySpriteBatch, IndenterString + Texts.HelpRulesLines[16], new Vector2(PositionX, PositionY + LineNumber * BaseThumbIndent), TextColor);
                LineNumber++;

                // The diagram is placed 20 px inside the right edge and 50 px below the panel top.
                // Three labels are lifted 30 px above their points; the tableau label goes below,
                // using the same line-height rule as the controller page.
                int ImageX = PanelRectangle.Right - Textures.HelpRules.Width - 20;
                int ImageY = PanelRectangle.Y + 50;

                MySpriteBatch.Draw(Textures.HelpRules, new Vector2(ImageX, ImageY), Color.White);

                Vector2 StockVector2 = new Vector2(ImageX + 56, ImageY + 6 - 30);
                Vector2 WasteVector2 = new Vector2(ImageX + 136, ImageY + 6 - 30);
                Vector2 FoundationVector2 = new Vector2(ImageX + 422, ImageY + 6 - 30);
                Vector2 TableauVector2 = new Vector2(ImageX + 299, ImageY + 228 + (30 - Convert.ToInt32(Textures.MenuSmallSpriteFont.MeasureString("H").Y)));

                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpRulesTitleStock, StockVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpRulesTitleWaste, WasteVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpRulesTitleFoundations, FoundationVector2, HelpTagsTextColor);
                DrawSmallStringWithShadowCenteredInPoint(MySpriteBatch, Texts.HelpRulesTitleTableauPiles, TableauVector2, HelpTagsTextColor);

                string Button1String = Texts.MainMenu;
                string Button2String = Texts.PreviousPage;
                int BlockY = Globals.Block2PixelY(PanelBlockY + PanelBlockHeight - 1);
                int Button2Width = GetButtonWithStringWidth(Button2String);
                // The main menu button starts 520 px from the panel's left. The previous-page
                // button is right-aligned 40 px inside the right edge.
                int PositionOffsetX = 520;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonA, Button1String, false, new Vector2(PanelRectangle.X + PositionOffsetX, BlockY));
                DrawButtonWithString(MySpriteBatch, Textures.ButtonB, Button2String, false, new Vector2(PanelRectangle.Right - ThumbnailSeparation - Button2Width, BlockY));
            }

            // The two-button screens share the bottom-row layout below. Each case only draws its
            // message lines at the top row and sets the two labels.
            if (CurrentMenu == ECurrentMenu.NewGameConfirmation ||
                CurrentMenu == ECurrentMenu.ExitConfirmation ||
                CurrentMenu == ECurrentMenu.DemoAdForMovementLimit ||
                CurrentMenu == ECurrentMenu.DemoAdForHighScores ||
                CurrentMenu == ECurrentMenu.Background ||
                CurrentMenu == ECurrentMenu.CardBack)
            {
                int Button1X;
                int Button2X;

                int BetweenButtonSeparation = 100;
                string Button1String = "";
                string Button2String = "";
                switch (CurrentMenu)
                {
                    case ECurrentMenu.NewGameConfirmation:
                        DrawStringWithShadow(MySpriteBatch, Texts.QuitGameQuestion, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(PanelBlockY)), TextColor);
                        Button1String = Texts.Yes;
                        Button2String = Texts.No;
                        break;

                    case ECurrentMenu.ExitConfirmation:
                        DrawStringWithShadow(MySpriteBatch, Texts.QuitGameQuestion, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(PanelBlockY)), TextColor);
                        Button1String = Texts.Yes;
                        Button2String = Texts.No;
                        break;

                    case ECurrentMenu.Background:
                    case ECurrentMenu.CardBack:
                        Button1String = Texts.Select;
                        Button2String = Texts.Back;
                        break;

                    case ECurrentMenu.DemoAdForHighScores:
                        DrawStringWithShadow(MySpriteBatch, Texts.HighScoresDemoNotice1, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(PanelBlockY)), TextColor);
                        Button1String = Texts.UnlockFullGame;
                        Button2String = Texts.Back;
                        break;

                    case ECurrentMenu.DemoAdForMovementLimit:
                        DrawStringWithShadow(MySpriteBatch, Texts.DemoNotice1, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(PanelBlockY)), TextColor);
                        DrawStringWithShadow(MySpriteBatch, Texts.DemoNotice2, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(PanelBlockY + 1)), TextColor);
                        Button1String = Texts.UnlockFullGame;
                        Button2String = Texts.ReturnToMainMenu;
                        break;

                    case ECurrentMenu.Congratulations:
                        break;

                    case ECurrentMenu.HighScores:
                        break;

                    case ECurrentMenu.Options:
                        break;
                }
                // The button pair plus a 100 px gap is centered on the last panel row. Panel 600
                // px with buttons 150 and 130 gives GapWidth (600 - 150 - 130 - 100) / 2 = 110.
                // Button 1 then starts 110 px in and button 2 ends 110 px before the right edge,
                // leaving exactly 100 px between them.
                int BlockY = PanelBlockY + PanelBlockHeight - 1;
                int Button1Width = GetButtonWithStringWidth(Button1String);
                int Button2Width = GetButtonWithStringWidth(Button2String);
                int GapWidth = (PanelRectangle.Width - Button1Width - Button2Width - BetweenButtonSeparation) / 2;
                Button1X = PanelRectangle.X + GapWidth;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonA, Button1String, false, new Vector2(Button1X, Globals.Block2PixelY(BlockY)));
                Button2X = PanelRectangle.Right - GapWidth - Button2Width;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonB, Button2String, false, new Vector2(Button2X, Globals.Block2PixelY(BlockY)));
            }

            if (CurrentMenu == ECurrentMenu.Credits)
            {
                // Credit lines step one row each, with a blank row between sections. A single
                // centered Back button goes on the last panel row.
                int BlockY = PanelBlockY;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_TitleGeneral, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor2);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGeneral1, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 2;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_TitleGraphics, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor2);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGraphics1, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGraphics2, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGraphics3, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGraphics4, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditGraphics5, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                BlockY += 2;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_TitleMusic, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor2);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CreditsMenu_CreditMusic1, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);

                int Button1Width = GetButtonWithStringWidth(Texts.Back);
                int GapWidth = (PanelRectangle.Width - Button1Width) / 2;
                int Button1X = PanelRectangle.X + GapWidth;
                DrawButtonWithString(MySpriteBatch, Textures.ButtonB, Texts.Back, false, new Vector2(Button1X, Globals.Block2PixelY(PanelBlockY + PanelBlockHeight - 1)));
            }

            if (CurrentMenu == ECurrentMenu.Congratulations)
            {
                // Results: each label is left-aligned at the margin and its value right-aligned 40
                // px inside the right edge, using digit-cell widths. Gameplay.Score already
                // includes the time bonus here.
                int NumberMaxWidth = (int)Textures.MenuSpriteFont.MeasureString("0").X;

                string TimeUsedString = Gameplay.GetTimeStringFromFrames(Gameplay.TimeFrames);

                MySpriteBatch.Draw(Textures.Congratulations, new Vector2(PanelRectangle.Left + ThumbnailSeparation, PanelRectangle.Top + ThumbnailSeparation), Color.White);

                int BlockY = PanelBlockY + 3;
                DrawStringWithShadow(MySpriteBatch, Texts.CongratulationsMenu_TimeUsed, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                DrawStringWithShadowMonospaced(MySpriteBatch, TimeUsedString, new Vector2(PanelRectangle.Right - ThumbnailSeparation - NumberMaxWidth * TimeUsedString.Length, Globals.Block2PixelY(BlockY)), TextColor, NumberMaxWidth);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CongratulationsMenu_TimeBonus, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                DrawStringWithShadowMonospaced(MySpriteBatch, CongratulationsMenuTimeBonus.ToString(), new Vector2(PanelRectangle.Right - ThumbnailSeparation - NumberMaxWidth * CongratulationsMenuTimeBonus.ToString().Length, Globals.Block2PixelY(BlockY)), TextColor, NumberMaxWidth);
                BlockY += 1;
                DrawStringWithShadow(MySpriteBatch, Texts.CongratulationsMenu_FinalScore, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                DrawStringWithShadowMonospaced(MySpriteBatch, Gameplay.Score.ToString(), new Vector2(PanelRectangle.Right - ThumbnailSeparation - NumberMaxWidth * Gameplay.Score.ToString().Length, Globals.Block2PixelY(BlockY)), TextColor, NumberMaxWidth);
                BlockY += 2;
                // The notice and the extra gap after it take two rows, which is why
                // LoadCongratulationsMenu makes the panel 10 rows instead of 8.
                if (CongratulationsMenuNewHighScore)
                {
                    DrawStringWithShadow(MySpriteBatch, Texts.NewHighScoreNotice, new Vector2(PanelRectangle.Left + ThumbnailSeparation, Globals.Block2PixelY(BlockY)), TextColor);
                    BlockY += 2;
                }
                DrawButtonWithString(MySpriteBatch, Textures.ButtonA, Texts.ReturnToMainMenu, false, new Vector2(PanelRectangle.Left + (PanelRectangle.Width - GetButtonWithStringWidth(Texts.ReturnToMainMenu)) / 2, Globals.Block2PixelY(BlockY)));
            }
        }

        /// <summary>
        /// Returns control to gameplay. Update and Draw return immediately until a loader runs
        /// again.
        /// </summary>
        public void DisableMenu()
        {
            CurrentMenu = ECurrentMenu.None;
        }

        /// <summary>
        /// Once the game is no longer a trial, removes the unlock item, found by its text, and
        /// recomputes the panel from the remaining items. If the removed item was selected, the
        /// cursor goes back to the initial entry. Called by LoadMainMenu and on every main menu
        /// Update.
        /// </summary>
        void SetMainMenuAccordingToIsTrial()
        {
            if (Globals.IsTrial == false)
            {
                for (int i = 0; i < MenuItems.Count; i++)
                    if (MenuItems[i].Text == Texts.MainMenu_UnlockFullGame)
                    {
                        MenuItems.RemoveAt(i);
                        if (SelectedIndex == i)
                            SetMainMenuInitialSelectedIndex();
                        break;
                    }
            }

            // Panel width is the widest item in the regular font, and the height is one row per
            // item.
            PanelWidth = 0;
            foreach (SMenuItem CurrentMenuItem in MenuItems)
                if (Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(CurrentMenuItem.Text).X) > PanelWidth)
                    PanelWidth = Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(CurrentMenuItem.Text).X);

            PanelBlockHeight = MenuItems.Count;
        }

        /// <summary>
        /// Selects the first item, or the second if the first is disabled, which needs at least two
        /// items.
        /// </summary>
        void SetMainMenuInitialSelectedIndex()
        {
            SelectedIndex = 0;
            if (MenuItems[SelectedIndex].Disabled)
                SelectedIndex = 1;
        }

        /// <summary>
        /// Rebuilds the main list on every entry. The continue item exists only while a game runs,
        /// so every later item's index shifts by one with that state. The unlock item is always
        /// added here and removed by SetMainMenuAccordingToIsTrial when not in trial. That removal
        /// must come before the initial index is picked.
        /// </summary>
        public void LoadMainMenu()
        {
            CurrentMenu = ECurrentMenu.Main;

            MenuItems.Clear();

            if (Gameplay.GameplayState != EGameplayState.NoGame)
                MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_ContinueGame, new SMenuItem.ExecuteEventHandler(MainMenu_ContinueGameEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_NewGame, new SMenuItem.ExecuteEventHandler(MainMenu_NewGameEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_UnlockFullGame, new SMenuItem.ExecuteEventHandler(MainMenu_UnlockFullGameEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_HighScores, new SMenuItem.ExecuteEventHandler(MainMenu_HighScoresEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_Options, new SMenuItem.ExecuteEventHandler(MainMenu_OptionsEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_Help, new SMenuItem.ExecuteEventHandler(MainMenu_HelpEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_Credits, new SMenuItem.ExecuteEventHandler(MainMenu_CreditsEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.MainMenu_Exit, new SMenuItem.ExecuteEventHandler(MainMenu_ExitEventHandler)));
            
            SetMainMenuAccordingToIsTrial();
            SetMainMenuInitialSelectedIndex();

            MenuItemsBlockY = 0;
        }

        /// <summary>
        /// Two mode entries, with the cursor restored to the last choice and the panel sized from
        /// the wider label.
        /// </summary>
        public void LoadNewGameMenu()
        {
            CurrentMenu = ECurrentMenu.NewGame;

            MenuItems.Clear();
            MenuItems.Add(SMenuItem.CreateNew(Texts.NewGameMenu_PlayOne, new SMenuItem.ExecuteEventHandler(NewGameMenu_OneEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.NewGameMenu_PlayThree, new SMenuItem.ExecuteEventHandler(NewGameMenu_ThreeEventHandler)));
            SelectedIndex = LoadNewGameMenu_LastSelectedIndex;

            PanelWidth = 0;
            foreach (SMenuItem CurrentMenuItem in MenuItems)
                if (Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(CurrentMenuItem.Text).X) > PanelWidth)
                    PanelWidth = Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(CurrentMenuItem.Text).X);

            PanelBlockHeight = MenuItems.Count;

            MenuItemsBlockY = 0;
        }

        /// <summary>
        /// The item order fixes the indices Update and Draw use for values. Passing false keeps the
        /// cursor, which happens when returning from the background or card back grid; the main
        /// menu passes true. PanelWidth covers the 40 px left margin, the longest value label and
        /// the whole row of volume bars.
        /// </summary>
        public void LoadOptionsMenu(bool resetSelectedIndex)
        {
            MenuBeforeOptions = CurrentMenu;

            CurrentMenu = ECurrentMenu.Options;

            MenuItems.Clear();
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_SelectBackground, new SMenuItem.ExecuteEventHandler(OptionsMenu_SelectBackgroundEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_SelectCardBack, new SMenuItem.ExecuteEventHandler(OptionsMenu_SelectCardBackEventHandler)));
            // The volume items get no handler here; Update changes them with left and right.
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_SoundVolume));
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_MusicVolume));
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_CursorAnimation, new SMenuItem.ExecuteEventHandler(OptionsMenu_CursorAnimationEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_Vibration, new SMenuItem.ExecuteEventHandler(OptionsMenu_VibrationEventHandler)));
            MenuItems.Add(SMenuItem.CreateNew(Texts.OptionsMenu_Back, new SMenuItem.ExecuteEventHandler(OptionsMenu_BackAndSaveEventHandler)));

            PanelBlockHeight = MenuItems.Count;
            MenuItemsBlockY = 0;
            if (resetSelectedIndex)
                SelectedIndex = 0;

            LongestOptionWithValueStringWidth = GetLongestStringWidth(Texts.OptionsMenu_SoundVolume, Texts.OptionsMenu_MusicVolume, Texts.OptionsMenu_Vibration, Texts.OptionsMenu_CursorAnimation);
            PanelWidth = ThumbnailSeparation + LongestOptionWithValueStringWidth + Constants.TotalVolumeBars * Convert.ToInt32(Textures.MenuSpriteFont.MeasureString("I").X);
        }

        public void LoadHighScoresMenu()
        {
            CurrentMenu = ECurrentMenu.HighScores;

            MenuItems.Clear();

            // Fixed panel of 10 + 4 rows by 21 block widths. Each visit starts on the regular
            // Klondike list.
            PanelBlockHeight = 10 + 4;
            PanelWidth = 21 * Constants.BlockSize;

            HighScoresMenu_ViewKlondikeByThrees = false;
        }

        public void LoadHelpControllerMenu()
        {
            CurrentMenu = ECurrentMenu.HelpController;

            MenuItems.Clear();

            // Fixed panel 17 block widths wide; the image is centered on screen rather than in the
            // panel.
            PanelBlockHeight = 10 + 4;
            PanelWidth = 17 * Constants.BlockSize;
        }

        public void LoadHelpRulesMenu()
        {
            CurrentMenu = ECurrentMenu.HelpRules;

            MenuItems.Clear();

            PanelBlockHeight = 10 + 4;
            // Same height as the controller page and 9 block widths wider, with room for the rule
            // text and the diagram side by side.
            PanelWidth = 17 * Constants.BlockSize + 9 * Constants.BlockSize;
        }

        public void LoadCreditsMenu()
        {
            CurrentMenu = ECurrentMenu.Credits;

            MenuItems.Clear();

            PanelBlockHeight = 10 + 4;
            // The panel is as wide as the longest credits line.
            PanelWidth = GetLongestStringWidth(Texts.CreditsMenu_TitleGeneral, Texts.CreditsMenu_TitleGraphics, Texts.CreditsMenu_TitleMusic, Texts.CreditsMenu_CreditGeneral1, Texts.CreditsMenu_CreditGraphics1, Texts.CreditsMenu_CreditGraphics2, Texts.CreditsMenu_CreditGraphics3, Texts.CreditsMenu_CreditGraphics4, Texts.CreditsMenu_CreditGraphics5, Texts.CreditsMenu_CreditMusic1);
        }

        public void LoadBackgroundMenu()
        {
            CurrentMenu = ECurrentMenu.Background;

            MenuItems.Clear();
            // Height in rows is the grid's pixel height divided by BlockSize with integer
            // division, plus 2. Three rows of 90 px and two 40 px gaps make 350 px; a BlockSize of
            // 40 would give 8 + 2 = 10. The width is columns × 160 plus the gaps.
            PanelBlockHeight = ((Textures.Backgrounds.GetUpperBound(1) + 1) * BackgroundThumbnailHeight + Textures.Backgrounds.GetUpperBound(1) * ThumbnailSeparation) / Constants.BlockSize + 2;
            PanelWidth = (Textures.Backgrounds.GetUpperBound(0) + 1) * BackgroundThumbnailWidth + Textures.Backgrounds.GetUpperBound(0) * ThumbnailSeparation;

            // Moves the highlight to the cell holding the current background texture. With no
            // match the previous cell stays; with several matches, the last one found scanning
            // column by column wins.
            for (int X = 0; X <= Textures.Backgrounds.GetUpperBound(0); X++)
                for (int Y = 0; Y <= Textures.Backgrounds.GetUpperBound(1); Y++)
                    if (Textures.Backgrounds[X, Y].Texture == Globals.Options.BackgroundTexture)
                    {
                        BackgroundMenuSelectedX = X;
                        BackgroundMenuSelectedY = Y;
                    }
        }

        public void LoadCardBackMenu()
        {
            CurrentMenu = ECurrentMenu.CardBack;

            MenuItems.Clear();
            // Same sizing and highlight search as the background grid, with card dimensions and
            // Globals.Options.CardBackTexture.
            PanelWidth = (Textures.CardBacks.GetUpperBound(0) + 1) * Constants.CardWidth + Textures.CardBacks.GetUpperBound(0) * ThumbnailSeparation;
            PanelBlockHeight = ((Textures.CardBacks.GetUpperBound(1) + 1) * Constants.CardHeight + Textures.CardBacks.GetUpperBound(1) * ThumbnailSeparation) / Constants.BlockSize + 2;

            for (int X = 0; X <= Textures.CardBacks.GetUpperBound(0); X++)
                for (int Y = 0; Y <= Textures.CardBacks.GetUpperBound(1); Y++)
                    if (Textures.CardBacks[X, Y].Texture == Globals.Options.CardBackTexture)
                    {
                        CardBackMenuSelectedX = X;
                        CardBackMenuSelectedY = Y;
                    }
        }

        public void LoadDemoAdForMovementLimitMenu()
        {
            CurrentMenu = ECurrentMenu.DemoAdForMovementLimit;

            MenuItems.Clear();
            // Four rows: two notice lines, a spacer and the buttons, with width from the longer
            // notice.
            PanelBlockHeight = 4;
            PanelWidth = GetLongestStringWidth(Texts.DemoNotice1, Texts.DemoNotice2);
        }
        
        public void LoadDemoAdForHighScoresMenu()
        {
            CurrentMenu = ECurrentMenu.DemoAdForHighScores;

            MenuItems.Clear();
            PanelBlockHeight = 3;
            // The empty second string leaves the width set by the single notice line.
            PanelWidth = GetLongestStringWidth(Texts.HighScoresDemoNotice1, "");
        }

        /// <summary>
        /// Shared by the new game and exit confirmations, which show the same question. Its three
        /// rows are the question, a spacer and the buttons.
        /// </summary>
        public void LoadConfirmationMenu(ECurrentMenu menu)
        {
            CurrentMenu = menu;

            MenuItems.Clear();
            PanelBlockHeight = 3;
            PanelWidth = Convert.ToInt32(Textures.MenuSpriteFont.MeasureString(Texts.QuitGameQuestion).X);
        }

        public void LoadCongratulationsMenu()
        {
            CurrentMenu = ECurrentMenu.Congratulations;

            // The bonus is 700000 divided by whole seconds played, using integer division. 18000
            // frames at 60 per second is 300 s, giving 2333. Under one second makes the divisor 0;
            // the DivideByZeroException is caught and the bonus stays 0.
            try
            {
                CongratulationsMenuTimeBonus = 0;
                CongratulationsMenuTimeBonus = 700000 / (Gameplay.TimeFrames / Globals.GameInstance.FramesPerSecond);
            }
            catch
            {

            }

            // The bonus goes into Gameplay.Score before the save, so both the saved and the
            // displayed score include it.
            Gameplay.Score += CongratulationsMenuTimeBonus;

            // Globals.AddHighScoreAndSave's result decides whether the notice shows and how tall
            // the panel is.
            CongratulationsMenuNewHighScore = Globals.AddHighScoreAndSave(Gameplay.Score, Gameplay.TimeFrames, Gameplay.ThreeCardsMode);

            MenuItems.Clear();
            
            PanelBlockHeight = CongratulationsMenuNewHighScore ? 10 : 8;
            PanelWidth = Textures.Congratulations.Width;

            Sounds.Congratulations.Play();
        }

        /// <summary>
        /// Trial players get the purchase notice instead of the scores.
        /// </summary>
        private void MainMenu_HighScoresEventHandler()
        {
            if (Globals.IsTrial)
            {
                LoadDemoAdForHighScoresMenu();
                return;
            }
            LoadHighScoresMenu();
        }

        private void MainMenu_ContinueGameEventHandler()
        {
            DisableMenu();
        }

        /// <summary>
        /// With a game running, a new game first asks for confirmation; otherwise the mode choice
        /// opens at once.
        /// </summary>
        private void MainMenu_NewGameEventHandler()
        {
            if (Gameplay.GameplayState == EGameplayState.NoGame)
                LoadNewGameMenu();
            else
                LoadConfirmationMenu(ECurrentMenu.NewGameConfirmation);
        }

        /// <summary>
        /// Passes false to Gameplay.StartNewGame (the handler below passes true), then closes the
        /// menu so play begins.
        /// </summary>
        private void NewGameMenu_OneEventHandler()
        {
            Gameplay.StartNewGame(false);
            DisableMenu();
        }

        private void NewGameMenu_ThreeEventHandler()
        {
            Gameplay.StartNewGame(true);
            DisableMenu();
        }

        private void MainMenu_HelpEventHandler()
        {
            LoadHelpControllerMenu();
        }

        private void MainMenu_CreditsEventHandler()
        {
            LoadCreditsMenu();
        }

        private void MainMenu_OptionsEventHandler()
        {
            LoadOptionsMenu(true);
        }

        /// <summary>
        /// With no game running, exit needs no confirmation. Update's exit wait starts using
        /// whatever LastPlayingSound holds, and exits once that is null, disposed or stopped.
        /// </summary>
        private void MainMenu_ExitEventHandler()
        {
            if (Gameplay.GameplayState == EGameplayState.NoGame)
                WaitingSoundToExit = true;
            else
                LoadConfirmationMenu(ECurrentMenu.ExitConfirmation);
        }

        private void MainMenu_UnlockFullGameEventHandler()
        {
            ShowBuy();
        }

        /// <summary>
        /// Returns true at once when the game is not a trial. Otherwise it opens the marketplace
        /// for Input.LastUsedPlayerIndex. If that throws, it shows an error box and returns false.
        /// </summary>
        bool ShowBuy()
        {
            if (Globals.IsTrial == false)
            {
                return true;
            }

            bool FReturnValue = true;

            try
            {
                Guide.ShowMarketplace(Input.LastUsedPlayerIndex);
            }
            catch
            {
                FReturnValue = false;

                string MessageBoxTitle = Texts.CantBuyMessageBox_Title;
                string MessageText = Texts.CantBuyMessageBox_Text;
                string[] Buttons = { Texts.OKMessageBox_Button };

                // The message box is shown asynchronously with one OK button and no callback, so
                // the menu keeps running behind it.
                Guide.BeginShowMessageBox(MessageBoxTitle, MessageText, Buttons, 0, MessageBoxIcon.Error, null, null);
            }
            
            return FReturnValue;
        }

        private void OptionsMenu_SelectBackgroundEventHandler()
        {
            LoadBackgroundMenu();
        }

        private void OptionsMenu_SelectCardBackEventHandler()
        {
            LoadCardBackMenu();
        }

        private void OptionsMenu_VibrationEventHandler()
        {
            // A on this item and left/right in Update both flip the same setting.
            Globals.Options.VibrationEnabled = !Globals.Options.VibrationEnabled;
        }

        private void OptionsMenu_CursorAnimationEventHandler()
        {
            // Same as vibration: A and left/right both toggle this flag.
            Globals.Options.CursorAnimationEnabled = !Globals.Options.CursorAnimationEnabled;
        }

        /// <summary>
        /// Saves options whenever options are left through Back, by the item or by the B key, then
        /// returns to the main menu.
        /// </summary>
        private void OptionsMenu_BackAndSaveEventHandler()
        {
            Globals.SaveOptions();

            LoadMainMenu();
        }


    }
}
