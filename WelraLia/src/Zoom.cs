/*
 * Pairs an index string with an information string for one zoom option.
 */
namespace WelraLia
{
    public struct Zoom
    {
        public string index;
        public string information;
    }
}
