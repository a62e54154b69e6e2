/*
 * Declares an empty class in the shared namespace with no members.
 */
namespace MoviePosterCommon
{
    public class CommonPlaceholder
    {
    }
}
