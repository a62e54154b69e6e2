/*
 * Pairs an index string with an information string for one subtitle option.
 */
namespace WelraLia
{
    public struct Subtitle
    {
        public string index;
        public string information;
    }
}
