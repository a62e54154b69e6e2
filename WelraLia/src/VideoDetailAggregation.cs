/*
 * Holds a title's metadata with typed fields, unlike Aggregation's all-string layout. Ids, counts,
 * runtime and tags are ints, ratings and popularity are doubles, and revenue and videoUpdateTime
 * are longs, while budget, dates and list-like fields such as genres stay strings.
 */
namespace WelraLia
{
    public struct VideoDetailAggregation
    {
        public bool adult;
        public string backdropPath;
        public string budget;
        public string certification;
        /// <summary>
        /// collectionId is an int here but a string in Aggregation, so a value copied between the
        /// two structs needs converting.
        /// </summary>
        public int collectionId;
        public int dataType;
        public string logo;
        public double displayRating;
        public int displayRatingCount;
        public int displayRatingType;
        public string genres;
        public string homepage;
        public int id;
        public string imdbId;
        public int order;
        public string originalLanguage;
        public string originalTitle;
        public string overview;
        public double popularity;
        public string posterPath;
        public string productionCompanies;
        public string productionCountries;
        public string releaseDate;
        /// <summary>
        /// revenue is long, since box-office takings can exceed 2147483647.
        /// </summary>
        public long revenue;
        public int runtime;
        public string spokenLanguages;
        public string status;
        public int tag;
        public string tagLine;
        public string title;
        public string tmdbId;
        public bool video;
        public int videoUpdateTag;
        public long videoUpdateTime;
        public double voteAverage;
        /// <summary>
        /// Unset numeric fields read 0 and strings read null, so a zero voteCount cannot be told
        /// apart from one that was never filled in.
        /// </summary>
        public int voteCount;
    }
}
