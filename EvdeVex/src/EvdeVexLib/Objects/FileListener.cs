using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using APILib;

namespace EvdeVexLib.Objects
{
    /// <summary>
    /// Posts each new file of its folder to its route
    /// </summary>
    public class FileListener : ListenerBase
    {
        protected override async Task<bool> Send(Dictionary<string, string> postData)
        {
            string answer = await APIVerbs.DoPostAsync(route, postData);
            Console.WriteLine("Listener Log - Garsator answered " + answer);

            return !answer.StartsWith("Post Exception");
        }
    }
}
