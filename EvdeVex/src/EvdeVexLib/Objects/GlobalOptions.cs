/*
 * The GlobalOptions object of a config: the delays and delete switch shared by listeners, plus the
 * API address, login and key.
 */
namespace EvdeVexLib.Objects
{
    /// <summary>
    /// The GlobalOptions of a config
    /// </summary>
    public class GlobalOptions
    {
        public int delayFirstRead { get; set; }
        public bool suppressFiles { get; set; }
        public int suppressAfter { get; set; }
        public string apiAddress { get; set; }
        public string login { get; set; }
        public string apiKey { get; set; }
    }
}
