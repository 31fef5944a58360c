using System.Collections.Generic;

namespace EvdeVexLib.Objects
{
    /// <summary>
    /// A config, read from the config file or received from Garsator
    /// </summary>
    public class LoadConfig
    {
        public GlobalOptions GlobalOptions { get; set; }
        public List<FileListener> FileListenerList { get; set; } = new List<FileListener>();
        public List<DownloadListenerClass> DownloadListenerClassList { get; set; } = new List<DownloadListenerClass>();
    }
}
