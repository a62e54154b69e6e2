namespace MoviePosterCommon
{
    /// <summary>
    /// Members take implicit values in declaration order, so reordering or inserting renumbers
    /// them; undefined is 0, the default.
    /// </summary>
    public enum PosterDisplayHeader
    {
        undefined,
        nowPlaying,
        comingSoon,
        welcome,
        none,
        featuring,
        user,
        cache
    }

    public enum PosterDisplayMediaType
    {
        movie,
        audio,
        video,
        movie3d,
        game,
        other,
        trivia,
        home,
        userdefined,
        tvshow,
        custom,
        unknown
    }

    /// <summary>
    /// local is 0, so an unset trailer type reads as local, not none.
    /// </summary>
    public enum PosterDisplayTrailerType
    {
        local,
        youTube,
        none
    }
}
