// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have.
// Each container is a folder of real files under Root (one folder per container name).
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Each Begin call finishes at once, calling the callback before returning, and stores its
    /// answer as AsyncState, ignoring the state argument, which XNA hands back there instead.
    /// </summary>
    public sealed class StorageDevice
    {
        public static string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Stealer");

        public bool IsConnected
        {
            // Always true in this stub, unlike XNA, where a removed device reports false.
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)result.AsyncState;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageContainer(Path.Combine(Root, displayName)), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)result.AsyncState;
        }

        static IAsyncResult Complete(object answer, AsyncCallback callback)
        {
            IAsyncResult result = new CompletedResult(answer);
            if (callback != null)
                callback(result);
            return result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public void Dispose()
        {
        }
    }
}
