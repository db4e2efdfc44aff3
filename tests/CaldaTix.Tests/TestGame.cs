using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("CaldaTix.Tests.StartTestsFirst", "CaldaTix.Tests")]

namespace CaldaTix.Tests
{
    // One real game serves every test: all game state is static. Its saved files go to a folder of the tests' own.
    static class TestGame
    {
        /// <summary>
        /// The process id in the name keeps test runs in separate processes from sharing saved
        /// files.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "CaldaTix.Tests." + Environment.ProcessId);

        static MyGame Game;

        public static MyGame Start()
        {
            // Only the first call makes the game; every later call returns the same one.
            if (Game == null)
            {
                // This is set before the game exists, so its saved files land in DataFolder and
                // not in the user's own data folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
                Game = new MyGame();
                Game.RunOneFrame();
            }

            return Game;
        }

        // One frame as MyGame.Update runs it after Input.Update. The framework's own update, as Game runs it
        // before each MyGame.Update, frees the sounds that have finished.
        public static void Frame(SInputState pressed)
        {
            FrameworkDispatcher.Update();
            // The previous state is copied before the new one is set, so the game sees a press as
            // a change from the frame before.
            Input.PreviousPressedState = Input.PressedState;
            Input.PressedState = pressed;
            Gameplay.Update();
            Globals.Menu.Update();
        }

        public static void Press(SInputState button)
        {
            Frame(button);
            // A frame with nothing held releases the button, so the next Press counts as a new
            // press.
            Frame(Pad.None);
        }

        public static void MainMenuWithoutGame()
        {
            Start();
            Gameplay.GameplayState = EGameplayState.NoGame;
            Globals.Menu.LoadMainMenu();
        }

        // A new game, started as the new-game menu starts it, played until the cards are dealt.
        public static void NewGame(bool threeCardsMode)
        {
            Start();
            Gameplay.StartNewGame(threeCardsMode);
            Globals.Menu.DisableMenu();
            // With nothing held, the first frame of the deal sees no button carried over from the
            // menu.
            Input.PressedState = Pad.None;
            PlayUntilDealt();
        }

        // The cards of a row land together, and all of them leave the cards in motion in that frame.
        public static void PlayUntilDealt()
        {
            for (int frame = 0; frame < 10000 && Gameplay.GameplayState != EGameplayState.Playing; frame++)
            {
                Frame(Pad.None);
                Assert.DoesNotContain(Gameplay.ListOfMovingCards, movingCards => movingCards.Finished);
            }
        }

        // A dealt game whose table is then cleared for the test to lay out. Pile 6 keeps one face-down card,
        // since a game with every card face up completes itself.
        public static void ClearTable()
        {
            NewGame(false);
            Gameplay.Stock.Clear();
            Gameplay.Waste.Clear();
            foreach (List<CGameCard> cards in Gameplay.Foundations.Concat(Gameplay.Piles))
            {
                cards.Clear();
            }
            Gameplay.Piles[6].Add(Card(13, ECardSuit.D, true));
            // Undo has to start from the test's own layout and not from the dealt table.
            Gameplay.InitializeUndo();
            Gameplay.VisibleCardsInWaste = 1;
            Gameplay.Score = 0;
        }

        public static CGameCard Card(int number, ECardSuit suit, bool downturned = false)
        {
            // There are 13 cards per suit in suit order, so suit index 2 with number 1 is index
            // 26. The clone lets a test change its card without changing the original.
            CGameCard card = Gameplay.OriginalCards[(int)suit * 13 + number - 1].Clone();
            card.IsDownturned = downturned;
            return card;
        }

        public static string[] Names(IEnumerable<CGameCard> cards)
        {
            // For example "10S", or "5Sv" for a face-down card.
            return cards.Select(card => card.Number + card.Suit.ToString() + (card.IsDownturned ? "v" : "")).ToArray();
        }

        // Plays frames until every card in motion has landed.
        public static void Settle()
        {
            for (int frame = 0; frame < 1000 && Gameplay.ListOfMovingCards.Count > 0; frame++)
            {
                Frame(Pad.None);
            }
        }

        // Moves the cursor to a pile and presses A there, as a player selects a card or drops the selection.
        public static void PressAOnPile(int pileIndex)
        {
            Cursor.GoToPile(pileIndex);
            Press(Pad.A);
        }

        // Moves the menu's selection down to an item and chooses it.
        public static void Choose(string item)
        {
            // Presses are capped at the item count, so a missing item fails the assert instead of
            // looping forever.
            for (int press = 0; press < MenuItems.Count && SelectedMenuItem != item; press++)
            {
                Press(Pad.Down);
            }
            Assert.Equal(item, SelectedMenuItem);
            Press(Pad.A);
        }

        public static object MenuField(string name)
        {
            // The menu's fields are private and are read by reflection.
            return typeof(CGameMenu).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Menu);
        }

        public static List<SMenuItem> MenuItems
        {
            get { return (List<SMenuItem>)MenuField("MenuItems"); }
        }

        public static string SelectedMenuItem
        {
            get { return MenuItems[(int)MenuField("SelectedIndex")].Text; }
        }
    }

    // The buttons as Input.GetPressedState reports them.
    static class Pad
    {
        public static readonly SInputState None = new SInputState();
        public static readonly SInputState Up = new SInputState { Up = true, MenuUp = true };
        public static readonly SInputState Down = new SInputState { Down = true, MenuDown = true };
        public static readonly SInputState Left = new SInputState { Left = true, MenuLeft = true };
        public static readonly SInputState Right = new SInputState { Right = true, MenuRight = true };
        public static readonly SInputState A = new SInputState { SelectCard = true, MenuA = true, MenuAOrStart = true };
        public static readonly SInputState B = new SInputState { DeselectCard = true, MenuB = true, MenuBOrBack = true };
        public static readonly SInputState X = new SInputState { Deal = true, MenuX = true };
        public static readonly SInputState Y = new SInputState { MoveToFoundation = true };
        public static readonly SInputState Start = new SInputState { MenuStart = true, MenuAOrStart = true };
        public static readonly SInputState Back = new SInputState { Undo = true, MenuBack = true, MenuBOrBack = true };
    }

    // The start test sees the game as it starts, before the other tests change it.
    public class StartTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            // StartTests gets key 0 and every other collection 1. OrderBy is stable, so the rest
            // keep their order.
            return testCollections.OrderBy(collection => collection.DisplayName.EndsWith("." + nameof(StartTests)) ? 0 : 1);
        }
    }
}
