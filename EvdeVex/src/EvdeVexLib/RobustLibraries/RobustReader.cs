using System;
using System.IO;
using System.Threading.Tasks;

namespace EvdeVexLib.RobustLibraries
{
    /// <summary>
    /// Reads files that may still be held by their writer
    /// </summary>
    public static class RobustReader
    {
        public static readonly int TRIES = 20;
        public static readonly int WAIT = 500;

        /// <summary>
        /// Read the whole file, retrying every WAIT ms while another process holds it
        /// </summary>
        public static async Task<byte[]> ReadAllBytesAsync(string path)
        {
            for (int tries = 1; ; tries++)
            {
                try
                {
                    return File.ReadAllBytes(path);
                }
                catch (IOException e) when (tries < TRIES && File.Exists(path))
                {
                    Console.WriteLine("Robust Log - " + path + " still held, retrying - " + e.Message);
                    await Task.Delay(WAIT);
                }
            }
        }
    }
}
