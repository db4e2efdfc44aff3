// Stand-in for the Xbox 360 storage device (Microsoft.Xna.Framework.Storage), which MonoGame lacks:
// a container is a folder for its name under the user's local application-data folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string name)
        {
            return new StorageContainer(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name));
        }
    }

    public class StorageContainer : IDisposable
    {
        public readonly string Path;

        public StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public void Dispose()
        {
        }
    }
}
