/*
 * Pairs an index string with an information string for one audio option.
 */
namespace WelraLia
{
    public struct Audio
    {
        public string index;
        public string information;
    }
}
