/*
 * Media kinds a PosterDisplayObject can hold. The parameterless constructor starts at unknown, the
 * TMDB constructors pick movie or tvshow, and the game constructor picks game.
 */
namespace MoviePosterCommon
{
    public enum PosterDisplayMediaType
    {
        movie = 0,
        image = 1,
        trailer = 2,
        tvshow = 3,
        musicvideo = 4,
        music = 5,
        application = 6,
        documentary = 7,
        other = 8,
        premiumTrailer = 9,
        premiumMaster = 10,
        premiumMusic = 11,
        premiumMotionPoster = 12,
        premiumMasterTrailer = 13,
        premiumMotionPosterTrailer = 14,
        premiumMoviePoster = 15,
        premiumImage = 16,
        premium = 17,
        game = 18,
        unknown = 19,
        syncMove = 20
    }
}
