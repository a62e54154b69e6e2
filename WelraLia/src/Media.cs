/*
 * Holds a ref string and a track array, using @ to escape C#'s ref keyword.
 */
namespace WelraLia
{
    public struct Media
    {
        public string @ref;
        public Track[] track;

    }
}
