/*
 * Pairs a header value with a display name and an image path.
 */
namespace MoviePosterCommon
{
    public class PosterDisplayHeaderObject
    {
        public PosterDisplayHeader id;
        public string Name;
        public string Imagepath;
    }
}
