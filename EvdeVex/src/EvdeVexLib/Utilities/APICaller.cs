using System.Net.Http;
using System.Threading.Tasks;
using APILib;

namespace EvdeVexLib.Utilities
{
    /// <summary>
    /// The calls EvdeVex makes to Garsator through APILib
    /// </summary>
    public static class APICaller
    {
        public static readonly string SERVICE = "EvdeVex";

        /// <summary>
        /// Set the credentials and the headers that carry them
        /// </summary>
        public static void SetAPIAuths(string login, string apiKey)
        {
            APIInit.login = login;
            APIInit.apiKey = apiKey;
            APIVerbs.SetHeaders();
        }

        /// <summary>
        /// Ask Garsator the config of this service
        /// </summary>
        public static Task<HttpResponseMessage> AskConfig()
        {
            return APIInit.AskConfig(SERVICE);
        }
    }
}
