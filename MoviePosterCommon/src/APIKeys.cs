/*
 * Static keys read when ImageGetter and PosterDisplayObject build TMDB, Rotten Tomatoes and
 * fanart.tv clients.
 */
namespace MoviePosterCommon
{
   public struct APIKeys
    {
        public static string tmdbkey = "YOUR_TMDB_API_KEY";
        public static string rottenTomatoeskey = "YOUR_ROTTEN_TOMATOES_API_KEY";
        public static string fanartTVkey = "YOUR_FANARTTV_API_KEY";
    }
}
