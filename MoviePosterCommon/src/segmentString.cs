/*
 * Declares an empty internal class, visible only inside this assembly.
 */
namespace MoviePosterCommon
{
    class segmentString
    {
    }
}
