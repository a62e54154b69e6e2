/*
 * Lists the categories a poster display can be shown under, such as filtered lists, watched state,
 * MPAA groupings and lock state. PosterDisplayObject's TMDB constructors set comingSoon, and its
 * game constructor sets welcome.
 */
namespace MoviePosterCommon
{
    public enum PosterDisplayHeader
    {
        movie = 0,
        normalList = 1,
        noData = 2,
        filtered = 3,
        welcome = 4,
        singleMovie = 5,
        slideshow = 6,
        masterMovies = 7,
        allMasters = 8,
        motionPosterMovies = 9,
        allMotionPosters = 10,
        movieSuggestionFilterMovies = 11,
        favoritesFilterMovies = 12,
        masterSuggestionFilterMovies = 13,
        comingSoon = 14,
        unwatchedMovies = 15,
        watchedMovies = 16,
        plotSynopsisMovies = 17,
        socialSynopsisMovies = 18,
        recommendations = 19,
        genre = 20,
        /// <summary>
        /// The numbering skips 21 through 29; casting an integer in that gap gives an unnamed
        /// value.
        /// </summary>
        bestMPAAMovies = 30,
        worstMPAAMovies = 31,
        actorMPAAMovies = 32,
        directorMPAAMovies = 33,
        unlockedMovies = 34,
        lockedMovies = 35
    }
}
