using System;
using System.IO;
using EvdeVex.Controllers;
using EvdeVexLib.Objects;
using EvdeVexLib;
using Newtonsoft.Json;
using EvdeVex.POC;
using EvdeVexLib.RobustLibraries;
using APILib;


namespace EvdeVex.POC
{
    public static class POCLoader
    {
        public static void LoadConfig()
        {
            string[] args = Environment.GetCommandLineArgs();
            string path = args.Length < 2 ? @"./Config.json" : args[1];

            Console.WriteLine("path " + path);

            try
            {
                string data = GetDataFromConfigFile(path);
                Console.WriteLine("Config received from ellisetting");

                LoadConfig lc = JsonConvert.DeserializeObject<LoadConfig>(data);
                if(lc == null)
                {
                    Console.WriteLine("Config could not be loaded! File content used " + data);
                    return;
                }

                if(lc.GlobalOptions == null)
                {
                    Console.WriteLine("Config did not contain GlobalOptions! File content used " + data);
                    return;
                }

                GlobalLib.delayFirstRead = lc.GlobalOptions.delayFirstRead;
                GlobalLib.suppressAfter = lc.GlobalOptions.suppressAfter;
                GlobalLib.suppressFiles = lc.GlobalOptions.suppressFiles;

                APIInit.apiAddress = lc.GlobalOptions.apiAddress;
                APIInit.apiKey = lc.GlobalOptions.apiKey;
                APIInit.login = lc.GlobalOptions.login;

                APIVerbs.SetHeaders();

                Listeners.fileListeners.Clear();
                Listeners.downloadListeners.Clear();

                foreach (var l in lc.FileListenerList)
                {
                    bool created = l.CreateWatcher();

                    if (created)
                    {
                        Listeners.fileListeners.Add(l);
                    }
                }

                foreach (var l in lc.DownloadListenerClassList)
                {
                    bool created = l.CreateWatcher();

                    if (created)
                    {
                        Listeners.downloadListeners.Add(l);
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);
            }

        }

        private static string GetDataFromConfigFile(string path)
        {
            using (var reader = new StreamReader(File.OpenRead(path)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
