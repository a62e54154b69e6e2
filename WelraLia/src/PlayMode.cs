/*
 * Pairs an index string with an information string for one play mode.
 */
namespace WelraLia
{
    public struct PlayMode
    {
        public string index;
        public string information;
    }
}
