namespace EvdeVexLib
{
    /// <summary>
    /// Options shared by every listener
    /// </summary>
    public static class GlobalLib
    {
        /// <summary>ms waited before a new file is read</summary>
        public static int delayFirstRead;

        /// <summary>Delete a file once it was sent</summary>
        public static bool suppressFiles;

        /// <summary>ms waited after sending before the file is deleted</summary>
        public static int suppressAfter;
    }
}
