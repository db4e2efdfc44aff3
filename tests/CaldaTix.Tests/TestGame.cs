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

        public static List<SMenuItem> MenuItems
        {
            get { return (List<SMenuItem>)typeof(CGameMenu).GetField("MenuItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Menu); }
        }

        public static string SelectedMenuItem
        {
            get { return MenuItems[(int)typeof(CGameMenu).GetField("SelectedIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.Menu)].Text; }
        }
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
