using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using APILib.Convert;
using EvdeVexLib.RobustLibraries;

namespace EvdeVexLib.Objects
{
    /// <summary>
    /// Watches a folder and sends each file matching the filter to the route of the API.
    /// Every public property is copied by reflection when a listener is patched.
    /// </summary>
    public abstract class ListenerBase
    {
        private FileSystemWatcher watcher;

        public string _id { get; set; }
        public string path { get; set; }
        public string filter { get; set; }
        public string route { get; set; }

        /// <summary>
        /// Start watching the folder, false when it does not exist
        /// </summary>
        public bool CreateWatcher()
        {
            if (!Directory.Exists(path))
            {
                Console.WriteLine("Listener Error - Folder not found : " + path);
                return false;
            }

            watcher = new FileSystemWatcher(path, filter);
            Follow(watcher);
            watcher.EnableRaisingEvents = true;
            return true;
        }

        /// <summary>
        /// Stop watching the folder
        /// </summary>
        public void StopWatcher()
        {
            watcher?.Dispose();
        }

        /// <summary>
        /// Subscribe to the events that bring a file
        /// </summary>
        protected virtual void Follow(FileSystemWatcher w)
        {
            w.Created += (s, e) => OnFile(e.FullPath);
        }

        /// <summary>
        /// Send the file to the route, false when the API did not answer
        /// </summary>
        protected abstract Task<bool> Send(Dictionary<string, string> postData);

        /// <summary>
        /// Read the file after delayFirstRead, send it, and with suppressFiles delete it suppressAfter later
        /// </summary>
        protected async void OnFile(string file)
        {
            try
            {
                await Task.Delay(GlobalLib.delayFirstRead);
                byte[] content = await RobustReader.ReadAllBytesAsync(file);

                if (await Send(FileConverter.ToPostData(Path.GetFileName(file), content)) && GlobalLib.suppressFiles)
                {
                    await Task.Delay(GlobalLib.suppressAfter);
                    File.Delete(file);
                    Console.WriteLine("Listener Log - Deleted " + file);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Listener Error - " + file + " - " + e.Message);
            }
        }
    }
}
