// Stand-in for XNA 3.1 storage (Microsoft.Xna.Framework.Storage), written for this machine where
// the framework is not served. A device is always connected; a container is a real folder, made
// on demand under RootFolder (the user's local data folder unless a test points it elsewhere).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public static string RootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string path = Path.Combine(RootFolder, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
