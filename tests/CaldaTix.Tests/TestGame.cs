using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("CaldaTix.Tests.StartTestsFirst", "CaldaTix.Tests")]

namespace CaldaTix.Tests
{
    // One real game serves every test: all game state is static. Its saved files go to a folder of the tests' own.
    static class TestGame
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "CaldaTix.Tests." + Environment.ProcessId);

        static MyGame Game;

        public static MyGame Start()
        {
            if (Game == null)
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
                Game = new MyGame();
                Game.RunOneFrame();
                Game.RunOneFrame();
            }

            return Game;
        }

        // One frame as MyGame.Update runs it after Input.Update.
        public static void Frame(SInputState pressed)
        {
            Input.PreviousPressedState = Input.PressedState;
            Input.PressedState = pressed;
            Gameplay.Update();
            Globals.Menu.Update();
        }

        public static void Press(SInputState button)
        {
            Frame(button);
            Frame(Pad.None);
        }

        // A new game, started as the new-game menu starts it, played until the cards are dealt.
        public static void NewGame(bool threeCardsMode)
        {
            Start();
            Gameplay.StartNewGame(threeCardsMode);
            Globals.Menu.DisableMenu();
            Input.PressedState = Pad.None;

            for (int frame = 0; frame < 10000 && Gameplay.GameplayState != EGameplayState.Playing; frame++)
            {
                Frame(Pad.None);
            }
        }

        public static List<SMenuItem> MenuItems
        {
            get { return (List<SMenuItem>)typeof(CGameMenu).GetField("MenuItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Menu); }
        }

        public static string SelectedMenuItem
        {
            get { return MenuItems[(int)typeof(CGameMenu).GetField("SelectedIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Menu)].Text; }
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
            return testCollections.OrderBy(collection => collection.DisplayName.EndsWith("." + nameof(StartTests)) ? 0 : 1);
        }
    }
}
