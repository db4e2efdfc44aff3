// Stand-in for the Xbox 360 gamer services (Microsoft.Xna.Framework.GamerServices), which MonoGame
// lacks: billing, sign-in and the guide are not rebuilt. Trial mode stays on (unpaid), the
// marketplace refuses, nobody is signed in, a message box is written to standard output, and the
// storage-device selector hands over a device at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error
    }

    public static class Guide
    {
        // Only a test's own call may set it: nothing buys the game here.
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(int sizeInBytes, int directoryCount, AsyncCallback callback, object state)
        {
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No marketplace on this machine.");
        }
    }

    public class Gamer
    {
        // Nobody signs in here, so the collection stays empty.
        public static readonly Dictionary<PlayerIndex, Gamer> SignedInGamers = new Dictionary<PlayerIndex, Gamer>();

        public string Gamertag;
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
