using System.Collections.Generic;

namespace APILib.Convert
{
    /// <summary>
    /// Turns a file into the postData that APIVerbs sends
    /// </summary>
    public static class FileConverter
    {
        /// <summary>
        /// The file's name, and its content as base64
        /// </summary>
        public static Dictionary<string, string> ToPostData(string fileName, byte[] content)
        {
            return new Dictionary<string, string>
            {
                { "fileName", fileName },
                { "content", System.Convert.ToBase64String(content) }
            };
        }
    }
}
