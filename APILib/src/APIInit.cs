/*
 * Holds the shared connection settings that APIVerbs reads, and asks the remote API for
 * authorisation and configuration through APIVerbs.DoGetAsync. apiAddress, login, apiKey and
 * client must be set, and APIVerbs.SetHeaders called, before either request. Each request builds a
 * route with a query string, and APIVerbs prefixes it with apiAddress.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace APILib
{
    public class APIInit
    {
        /// <summary>
        /// Routes are appended directly, so this must end with a slash for paths like
        /// "apiAuths?service=..." to form a valid URL.
        /// </summary>
        public static string apiAddress;
        public static string login;
        public static string apiKey;
        public static string client;

        public static readonly string AUTHROUTE = "apiAuths";

        public static readonly string CONFIGROUTE = "apiConfig";

        /// <summary>
        /// Do get request to Garsator to get Authentification
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static async Task<bool> AskAuth(string service)
        {
            try
            {
                System.Console.WriteLine("API Log - Asking auths to Garsator - " + apiAddress + AUTHROUTE);

                // The service and client values go into the query without encoding, so they must
                // already be URL-safe.
                HttpResponseMessage response = await APIVerbs.DoGetAsync(AUTHROUTE + "?service=" + service + "&client=" + client);

                // Only status 200 counts as granted; any other status, such as 201 or 403, gives
                // false.
                return response.StatusCode == HttpStatusCode.OK;
            }
            catch (System.Exception x)
            {
                System.Console.WriteLine("API Error - Error while asking auths to Garsator - " + x.Message);
                // Network errors and timeouts also give false, so callers cannot tell them apart
                // from a refusal.
                return false;
            }
        }

        public static async Task<HttpResponseMessage> AskConfig(string service)
        {
            try
            {
                System.Console.WriteLine("Log API - Asking config to Garsator - " + apiAddress + CONFIGROUTE + "?service=" + service);

                return await APIVerbs.DoGetAsync(CONFIGROUTE + "?service=" + service);
            }
            catch (System.Exception x)
            {
                System.Console.WriteLine("Log API - An error occured while asking config - " + x.Message);
                // On failure the caller gets a built 404 rather than an exception, so it must
                // check StatusCode before reading content.
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            }
        }
    }
}
