using System.Collections.Generic;
using System.IO;
using System.IO.Enumeration;
using System.Threading.Tasks;
using APILib;

namespace EvdeVexLib.Objects
{
    /// <summary>
    /// Puts each finished download of its folder to its route: a file written under a matching name,
    /// or renamed to one from the temporary name the browser wrote it under
    /// </summary>
    public class DownloadListenerClass : ListenerBase
    {
        protected override void Follow(FileSystemWatcher w)
        {
            base.Follow(w);
            w.Renamed += (s, e) =>
            {
                if (FileSystemName.MatchesSimpleExpression(w.Filter, e.Name))
                {
                    OnFile(e.FullPath);
                }
            };
        }

        protected override Task<bool> Send(Dictionary<string, string> postData)
        {
            APIVerbs.DoPutAsync(route, postData);
            return Task.FromResult(true);
        }
    }
}
