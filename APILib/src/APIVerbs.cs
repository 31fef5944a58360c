/*
 * Sends form-encoded POST and PUT requests and GET requests to routes under APIInit.apiAddress,
 * all through one shared HttpClient. SetHeaders copies APIInit.login and apiKey into that client's
 * default headers. It must run after those fields are set and before any request that needs them.
 * Each verb reports failure differently: POST returns error text, PUT only logs it, and GET lets
 * exceptions reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace APILib
{
    public static class APIVerbs
    {
        /// <summary>
        /// A single static instance serves every call, so the default headers from SetHeaders apply
        /// to all requests.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Add a Header to the Client
        /// </summary>
        public static void SetHeaders()
        {
            // Clearing first makes repeated calls replace the headers instead of adding duplicate
            // values.
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("username", APIInit.login); 
            client.DefaultRequestHeaders.Add("apikey", APIInit.apiKey);
            client.Timeout.Add(new TimeSpan(0, 0, 5));
        }

        /// <summary>
        /// Async post method
        /// </summary>
        /// <param name="route"></param>
        /// <param name="postData"></param>        
        /// <returns></returns>
        public static async Task<string> DoPostAsync(string route, Dictionary<string, string> postData)
        {
            try
            {
                // The dictionary becomes a form body, e.g. {"a":"1","b":"2"} gives a=1&b=2.
                FormUrlEncodedContent content = new FormUrlEncodedContent(postData);
                HttpResponseMessage response = await client.PostAsync(APIInit.apiAddress + route, content);

                // The body is returned whatever the status code, so an error response reads like a
                // success.
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                // Callers must check for the "Post Exception" prefix to tell a failure from a real
                // response body.
                return "Post Exception " + e.Message + " - " + e.StackTrace;
            }
        }

        /// <summary>
        /// Async put method
        /// </summary>
        /// <param name="route"></param>
        /// <param name="postData"></param>        
        public static async void DoPutAsync(string route, Dictionary<string, string> postData)
        {
            try
            {
                FormUrlEncodedContent content = new FormUrlEncodedContent(postData);
                // The response is discarded and the caller cannot await this method, so it gets no
                // result or status.
                await client.PutAsync(APIInit.apiAddress + route, content);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("API Error - APIError when trying to send put : " + e.Message);
                System.Console.WriteLine("API Error - ADDRESS : " + APIInit.apiAddress);
            }
        }

        /// <summary>
        /// Async get method
        /// </summary>
        /// <param name="route"></param>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> DoGetAsync(string route)
        {
            client.Timeout.Add(new TimeSpan(0, 0, 5));

            // There is no catch here, so exceptions go to AskAuth and AskConfig, which handle
            // them.
            return await client.GetAsync(APIInit.apiAddress + route);
        }
    }
}
