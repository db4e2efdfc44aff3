using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    public static class Texts
    {
        public static string Copyright = "©2010  Example Author";
        /// <summary>
        /// Null until LoadEnglish formats it from the version constants.
        /// </summary>
        public static string Version;
        public static string GameName = "Classic Solitaire";

        public static string MainMenu_ContinueGame;
        public static string MainMenu_NewGame;
        public static string MainMenu_UnlockFullGame;
        public static string MainMenu_Help;
        public static string MainMenu_Options;
        public static string MainMenu_HighScores;
        public static string MainMenu_Exit;
        public static string MainMenu_Credits;

        public static string OptionsMenu_SelectBackground;
        public static string OptionsMenu_SelectCardBack;
        public static string OptionsMenu_SoundVolume;
        public static string OptionsMenu_MusicVolume;
        public static string OptionsMenu_Vibration;
        public static string OptionsMenu_Enabled;
        public static string OptionsMenu_Disabled;
        public static string OptionsMenu_CursorAnimation;
        public static string OptionsMenu_Back;

        public static string NewGameMenu_PlayOne;
        public static string NewGameMenu_PlayThree;
        public static string Scoreboard_Score;
        public static string Scoreboard_Time;

        public static string CongratulationsMenu_TimeUsed;
        public static string CongratulationsMenu_TimeBonus;
        public static string CongratulationsMenu_FinalScore;

        public static string QuitGameQuestion;
        public static string NewHighScoreNotice;
        public static string ReturnToMainMenu;
        public static string Select;

        public static string DeviceMessageBox_Title;
        public static string DeviceMessageBox_Text;
        public static string DeviceRemovedMessageBox_Title;
        public static string DeviceRemovedMessageBox_Text;

        public static string OKMessageBox_Button;

        public static string HighScoresMenu_Klondike;
        public static string HighScoresMenu_KlondikeByThrees;
        public static string HighScoresMenu_HighScores;
        public static string HighScoresMenu_View;

        public static string HelpController_StickAndDPAD;
        public static string HelpController_Back;
        public static string HelpController_Start;
        public static string HelpController_X;
        public static string HelpController_Y;
        public static string HelpController_A;
        public static string HelpController_B;

        public static string HelpRulesMainTitle;
        public static string HelpRulesTitleFoundations;
        public static string HelpRulesTitleTableauPiles;
        public static string HelpRulesTitleStock;
        public static string HelpRulesTitleWaste;
        /// <summary>
        /// Holds the body lines of the rules text, while the section headings are kept in the
        /// HelpRulesTitle fields. LoadEnglish fills entries 0 to 16 in section order.
        /// </summary>
        public static string[] HelpRulesLines;

        public static string Yes;
        public static string No;
        public static string Back;
        public static string MainMenu;

        public static string NextPage;
        public static string PreviousPage;

        public static string Gamertag;
        public static string Score;
        public static string TimeUsed;

        public static string CreditsMenu_TitleGeneral;
        public static string CreditsMenu_TitleMusic;
        public static string CreditsMenu_TitleGraphics;

        public static string CreditsMenu_CreditTALSATOR;
        public static string CreditsMenu_CreditGeneral1;

        public static string CreditsMenu_CreditMusic1;

        public static string CreditsMenu_CreditGraphics1;
        public static string CreditsMenu_CreditGraphics2;
        public static string CreditsMenu_CreditGraphics3;
        public static string CreditsMenu_CreditGraphics4;
        public static string CreditsMenu_CreditGraphics5;


        public static string DemoNotice1;
        public static string DemoNotice2;
        public static string HighScoresDemoNotice1;

        public static string UnlockFullGame;
        public static string CantBuyMessageBox_Title;
        public static string CantBuyMessageBox_Text;


        public static void LoadEnglish()
        {
            // Builds the label from Constants with default formatting. For example, major 1 and
            // minor 2 give "Version 1.2", and a numeric minor of 5 prints as ".5", not ".05".
            Texts.Version = string.Format("Version {0}.{1}",
                Constants.GameVersionMajor, Constants.GameVersionMinor);

            Texts.MainMenu_ContinueGame = "Continue Game";
            Texts.MainMenu_NewGame = "New Game";
            Texts.MainMenu_UnlockFullGame = "Unlock Full Game";
            Texts.MainMenu_HighScores = "High Scores";
            Texts.MainMenu_Help = "Help";
            Texts.MainMenu_Options = "Options";
            Texts.MainMenu_Credits = "Credits";
            Texts.MainMenu_Exit = "Exit";

            Texts.OptionsMenu_SelectBackground = "Select Background";
            Texts.OptionsMenu_SelectCardBack = "Select Card Back";
            Texts.OptionsMenu_SoundVolume = "Sound Volume:";
            Texts.OptionsMenu_MusicVolume = "Music Volume:";
            Texts.OptionsMenu_CursorAnimation = "Cursor Animation:";
            Texts.OptionsMenu_Vibration = "Vibration:";
            Texts.OptionsMenu_Back = "Back";
            Texts.OptionsMenu_Enabled = "Enabled";
            Texts.OptionsMenu_Disabled = "Disabled";

            Texts.HighScoresMenu_Klondike = "Klondike";
            Texts.HighScoresMenu_KlondikeByThrees = "Klondike by Threes";
            // HighScoresMenu_HighScores and HighScoresMenu_View end with a space, so text
            // concatenated directly after them stays a separate word.
            Texts.HighScoresMenu_HighScores = "High Scores: ";
            Texts.HighScoresMenu_View = "View ";

            Texts.CongratulationsMenu_TimeUsed = "Time used:";
            Texts.CongratulationsMenu_TimeBonus = "Time bonus:";
            Texts.CongratulationsMenu_FinalScore = "Final score:";

            Texts.QuitGameQuestion = "Are you sure you want to quit the current game?";
            Texts.NewHighScoreNotice = "You have a new high score!";
            Texts.ReturnToMainMenu = "Return to Main Menu";

            Texts.NewGameMenu_PlayOne = "Play Klondike (Easy)";
            Texts.NewGameMenu_PlayThree = "Play Klondike by Threes (Hard)";

            Texts.Scoreboard_Score = "Score:";
            Texts.Scoreboard_Time = "Time:";

            Texts.Yes = "Yes";
            Texts.No = "No";
            Texts.Select = "Select";
            Texts.Back = "Back";
            Texts.MainMenu = "Main Menu";

            Texts.NextPage = "Next Page";
            Texts.PreviousPage = "Previous Page";

            Texts.Gamertag = "Gamertag";
            Texts.Score = "Score";
            Texts.TimeUsed = "Time Used";


            Texts.DeviceMessageBox_Title = "Device selection";
            Texts.DeviceMessageBox_Text = "Select a device for options and high scores to continue.";

            Texts.DeviceRemovedMessageBox_Title = "Device removed";
            // The adjacent literals joined with + form one string at compile time. The breaks here
            // exist only in the source, not in the text.
            Texts.DeviceRemovedMessageBox_Text = "Please, insert the device again. If only one device is connected and you continue, " +
                "that device will be used and its options and high scores " +
                "will be overwritten with the current ones.";

            Texts.CantBuyMessageBox_Title = "Marketplace";
            Texts.CantBuyMessageBox_Text = "Please, use a controller signed in with an account that can buy games " +
                "in order to unlock the full game.";

            Texts.OKMessageBox_Button = "OK";


            Texts.DemoNotice1 = "The demo version is limited in the number of cards you can move.";
            Texts.DemoNotice2 = "Unlock the full game to remove this limitation.";

            // Same text as MainMenu_UnlockFullGame but a separate field, so changing one leaves
            // the other as it is.
            Texts.UnlockFullGame = "Unlock Full Game";


            Texts.HighScoresDemoNotice1 = "Feature not available on the demo version.";


            Texts.HelpController_StickAndDPAD = "Move Cursor";
            Texts.HelpController_Back = "Undo";
            Texts.HelpController_Start = "Menu";
            Texts.HelpController_X = "Deal";
            Texts.HelpController_Y = "Move to Foundation";
            Texts.HelpController_A = "Select Card";
            Texts.HelpController_B = "Deselect Card";

            // The array must be allocated before the indexed assignments below, or the first of
            // them throws a NullReferenceException. Its size of 17 matches the highest index used,
            // 16, so adding a line means raising the size, or an IndexOutOfRangeException follows.
            Texts.HelpRulesLines = new string[17];

            // Entries 0 to 2 sit under this main title, and the later sections follow in order: 3
            // to 5 foundations, 6 to 12 tableau piles, 13 to 15 stock and 16 waste. Several lines
            // end in a space, and that space is part of the stored text.
            Texts.HelpRulesMainTitle = "KLONDIKE SOLITAIRE RULES";
            Texts.HelpRulesLines[0] = "The goal of the game is to move all ";
            Texts.HelpRulesLines[1] = "the cards to the four foundations. If ";
            Texts.HelpRulesLines[2] = "no moves are possible, you have lost.";

            Texts.HelpRulesTitleFoundations = "Foundations";
            Texts.HelpRulesLines[3] = "The foundations can be built up by ";
            Texts.HelpRulesLines[4] = "suit from ace to king.";
            Texts.HelpRulesLines[5] = "The top card can be moved.";

            Texts.HelpRulesTitleTableauPiles = "Tableau Piles";
            Texts.HelpRulesLines[6] = "The tableau piles can be built down ";
            Texts.HelpRulesLines[7] = "by rank and by alternate colors.";
            // Entries 5, 8 and 16 hold the same sentence, each stored under its own section.
            Texts.HelpRulesLines[8] = "The top card can be moved.";
            Texts.HelpRulesLines[9] = "Complete or partial piles can be moved if they are built down by rank and by alternate ";
            Texts.HelpRulesLines[10] = "colors (you only have to select the top card and the destination pile, and the game will ";
            Texts.HelpRulesLines[11] = "move all the possible cards automatically).";
            Texts.HelpRulesLines[12] = "Empty piles can be filled with a King or a pile of cards starting with a King.";

            Texts.HelpRulesTitleStock = "Stock";
            Texts.HelpRulesLines[13] = "There are two ways of dealing the stock: turning up one card (Klondike) or three cards ";
            Texts.HelpRulesLines[14] = "(Klondike by Threes) at a time from the stock to the waste.";
            Texts.HelpRulesLines[15] = "Unlimited redeals are permitted.";

            Texts.HelpRulesTitleWaste = "Waste";
            Texts.HelpRulesLines[16] = "The top card can be moved.";


            // This must be assigned before CreditGeneral1 and CreditGraphics1, which copy its
            // value. If they ran first, both would copy null.
            Texts.CreditsMenu_CreditTALSATOR = "Example Author";
            Texts.CreditsMenu_TitleGeneral = "Game Programming and Design:";
            Texts.CreditsMenu_CreditGeneral1 = Texts.CreditsMenu_CreditTALSATOR;
            Texts.CreditsMenu_TitleGraphics = "Graphics:";
            Texts.CreditsMenu_CreditGraphics1 = Texts.CreditsMenu_CreditTALSATOR;
            Texts.CreditsMenu_CreditGraphics2 = "Lee Placeholder";
            Texts.CreditsMenu_CreditGraphics3 = "Sam Placeholder";
            Texts.CreditsMenu_CreditGraphics4 = "Kim Placeholder";
            Texts.CreditsMenu_CreditGraphics5 = "Alex Placeholder";
            Texts.CreditsMenu_TitleMusic = "Music:";
            Texts.CreditsMenu_CreditMusic1 = "Robin Placeholder";
        }
    }
}
