/*
 * Kinds of trailer source; the game constructor sets youTube for its trailer URL.
 */
namespace MoviePosterCommon
{
    public enum PosterDisplayTrailerType
    {
        none=0,
        youTube=1,
        vuDL=2,
        fileLocal=3,
        fileNetwork=4,
        premiumPosterITunes=5
    }
}
