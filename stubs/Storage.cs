// Stand-in for Microsoft.Xna.Framework.Storage, which MonoGame does not have. It is a small working
// storage device: the selector and the container open complete at once and call back with their
// state, and a container is a real folder, one per container name, under the user's local data
// folder or under the folder that the environment variable B4DC_STORAGE_ROOT names.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A finished asynchronous call that carries its result.
    /// </summary>
    class clsStorageResult : IAsyncResult
    {
        public object AsyncState { get; set; }
        public object objResult;
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }

    /// <summary>
    /// The storage device: a folder on this machine.
    /// </summary>
    public class StorageDevice
    {
        string strRoot;

        StorageDevice(string strRootFolder)
        {
            strRoot = strRootFolder;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string strRootFolder = Environment.GetEnvironmentVariable("B4DC_STORAGE_ROOT");
            if (String.IsNullOrEmpty(strRootFolder))
                strRootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AgainstTheDead");
            return Complete(new StorageDevice(strRootFolder), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((clsStorageResult)result).objResult;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageContainer(Path.Combine(strRoot, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((clsStorageResult)result).objResult;
        }

        static IAsyncResult Complete(object objResult, AsyncCallback callback, object state)
        {
            clsStorageResult oResult = new clsStorageResult();
            oResult.AsyncState = state;
            oResult.objResult = objResult;
            if (callback != null)
                callback(oResult);
            return oResult;
        }
    }

    /// <summary>
    /// A container: one folder holding the game's files.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        string strFolder;

        internal StorageContainer(string strContainerFolder)
        {
            strFolder = strContainerFolder;
            Directory.CreateDirectory(strFolder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(strFolder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(strFolder, file), mode);
        }

        public Stream OpenFile(string file, FileMode mode, FileAccess access)
        {
            return File.Open(Path.Combine(strFolder, file), mode, access);
        }

        public void Dispose()
        {
        }
    }
}
