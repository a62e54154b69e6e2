/*
 * Holds one title's metadata as a plain value type in which every field but video is a string, so
 * budget, revenue, runtime, popularity and vote counts arrive as text and must be parsed before
 * any arithmetic or numeric sorting.
 */
namespace WelraLia
{
    public struct Aggregation
    {
        public string actors;
        public string adult;
        public string backdropPath;
        public string budget;
        public string certification;
        public string collectionId;
        public string dataType;
        public string directors;
        public string doubanId;
        public string genres;
        public string homepage;
        public string id;
        public string imdbId;
        public string order;
        public string originalLanguage;
        public string originalTitle;
        public string overview;
        public string popularity;
        public string posterPath;
        public string productionCompanies;
        public string productionCountries;
        public string releaseDate;
        public string revenue;
        public string runtime;
        public string spokenLanguages;
        public string status;
        public string tagLine;
        public string title;
        public string tmdbId;
        /// <summary>
        /// The only non-string field, so an unset Aggregation reads false here while every other
        /// field reads null.
        /// </summary>
        public bool video;
        public string voteAverage;
        public string voteCount;
    }
}
