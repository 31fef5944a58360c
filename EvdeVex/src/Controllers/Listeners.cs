using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using APILib.Convert;
using EvdeVexLib;
using EvdeVexLib.Objects;
using EvdeVexLib.Utilities;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace EvdeVex.Controllers
{
    [Route("api/")]
    [ApiController]
    public class Listeners : ControllerBase
    {
        internal static List<FileListener> fileListeners = new List<FileListener>();
        internal static List<DownloadListenerClass> downloadListeners = new List<DownloadListenerClass>();

        [HttpPut("options")]
        public string PutOptions(GlobalOptions o)
        {
            GlobalLib.delayFirstRead = o.delayFirstRead;
            GlobalLib.suppressFiles = o.suppressFiles;
            GlobalLib.suppressAfter = o.suppressAfter;

            return "Options resetted";
        }

        [HttpPut("auths")]
        public void PutAuths(GlobalOptions o)
        {
            APICaller.SetAPIAuths(o.login, o.apiKey);

            AskConfig();
        }

        [HttpPut("filelistener")]
        public string CreateFileListener(FileListener fl)
        {
            Console.WriteLine("Enter Create FileListener");
            bool created = fl.CreateWatcher();
            fileListeners.Add(fl);

            HttpContext.Response.StatusCode = created ? (int)HttpStatusCode.Created : (int)HttpStatusCode.InternalServerError;

            Console.WriteLine("Created FileListener " + created);
            return "FileListenerSet-up " + fl._id;
        }

        [HttpPatch("filelistener")]
        public string PatchFileListener(FileListener fl)
        {
            Console.WriteLine("Enter Patch FileListener");

            var element = fileListeners.Find(x => x._id == fl._id);

            if (!fileListeners.Contains(element))
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return "The element you are trying to modify did not exist in the list !";
            }

            element.StopWatcher();

            var propInfos = typeof(FileListener).GetProperties();

            foreach (var pi in propInfos)
            {
                if(pi.Name != "piece" && pi.Name != "import")
                {
                    Object value = pi.GetValue(fl) ?? pi.GetValue(element); 
                    pi.SetValue(element, value);
                }
            }
            bool patched = element.CreateWatcher();

            HttpContext.Response.StatusCode = patched ? (int)HttpStatusCode.Created : (int)HttpStatusCode.InternalServerError;

            Console.WriteLine("Patched FileListener " + patched);

            return "FileListener Patched";
        }

        [HttpDelete("filelistener")]
        public string DeleteFileListener(FileListener fl)
        {
            Console.WriteLine("Enter Delete FileListener");

            var element = fileListeners.Find(x => x._id == fl._id);

            if (!fileListeners.Contains(element))
            {
                return "The element you are trying to suppress did not exist in the list !";
            }
            else
            {
                element.StopWatcher();
                fileListeners.Remove(element);

                Console.WriteLine("Deleted FileListener");

                return "FileListenerDeleted " + fl._id;
            }

        }

        [HttpPut("downloadlistener")]
        public string CreateDownloadListener(DownloadListenerClass dlc)
        {
            Console.WriteLine("Enter Create Downloadlistener");
            bool created = dlc.CreateWatcher();
            downloadListeners.Add(dlc);
            Console.WriteLine("Created downloadlistener " + created);

            HttpContext.Response.StatusCode = created ? (int)HttpStatusCode.Created : (int)HttpStatusCode.InternalServerError;

            return "Download Listener set up " + created;
        }

        [HttpPatch("downloadlistener")]
        public string PatchDownloadListener(DownloadListenerClass dlc)
        {
            Console.WriteLine("Enter Patch DownloadListener");

            var element = downloadListeners.Find(x => x._id == dlc._id);

            if (!downloadListeners.Contains(element))
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return "The element you are trying to modify did not exist in the list !";
            }

            element.StopWatcher();

            var propInfos = typeof(DownloadListenerClass).GetProperties();

            foreach (var pi in propInfos)
            {
                Object value = pi.GetValue(dlc) ?? pi.GetValue(element); 
                pi.SetValue(element, value);
            }

            bool patched = element.CreateWatcher();

            HttpContext.Response.StatusCode = patched ? (int)HttpStatusCode.OK : (int)HttpStatusCode.InternalServerError;

            Console.WriteLine("Patched Listener" + patched);

            return "DownloadListener Patched" + patched;
        }

        [HttpDelete("downloadlistener")]
        public string DeleteDownloadListener(DownloadListenerClass dlc)
        {
            Console.WriteLine("Enter Delete Downloadlistener");

            var element = downloadListeners.Find(x => x._id == dlc._id);

            if (!downloadListeners.Contains(element))
            {
                return "The element you are trying to suppress did not exist in the list !";
            }
            else
            {
                element.StopWatcher();
                downloadListeners.Remove(element);

                Console.WriteLine("Deleted downloadlistener");

                return "FileListenerDeleted " + dlc._id;
            }
        }

        /// <summary>
        /// Tries to receive config up to infinity.
        /// That includes moving forever if the server is down or not deployed.
        /// </summary>
        private async void AskConfig()
        {
            try
            {
                bool configFound = false;
                string config = "";

                while (!configFound)
                {
                    Console.WriteLine("Trying to find config ...");

                    var response = await APICaller.AskConfig();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        config = await response.Content.ReadAsStringAsync();
                        configFound = true;
                    }
                    else
                    {
                        Thread.Sleep(5000);
                    }
                }

                    Console.WriteLine("Config received from ellisetting");

                    LoadConfig lc = JsonConvert.DeserializeObject<LoadConfig>(config);

                    GlobalLib.delayFirstRead = lc.GlobalOptions.delayFirstRead;
                    GlobalLib.suppressAfter = lc.GlobalOptions.suppressAfter;
                    GlobalLib.suppressFiles = lc.GlobalOptions.suppressFiles;

                    foreach (var fl in fileListeners) fl.StopWatcher();
                    foreach (var dlc in downloadListeners) dlc.StopWatcher();
                    fileListeners.Clear();
                    downloadListeners.Clear();

                    foreach (var l in lc.FileListenerList)
                    {
                        bool created = l.CreateWatcher();

                        if (created)
                        {
                            fileListeners.Add(l);
                        }
                    }

                    foreach (var l in lc.DownloadListenerClassList)
                    {
                        bool created = l.CreateWatcher();

                        if (created)
                        {
                            downloadListeners.Add(l);
                        }
                    }
            }
            catch(Exception e)
            {
                Console.WriteLine("Error while asking for Config " + e.Message);
                Thread.Sleep(5000);
                AskConfig();
            }
        }
    }
}
