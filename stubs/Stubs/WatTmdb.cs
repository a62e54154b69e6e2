// Stand-in for the WatTmdb TMDB client: answers from catalogue.json instead of the TMDB web API.
// Only the members the project calls; field names are TMDB's own. An unknown id gives null.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Stubs;

namespace WatTmdb.V3
{
    public class Tmdb
    {
        public Tmdb(string apiKey) : this(apiKey, "en") { }
        /// <summary>
        /// Both the API key and the language are ignored in this stub, unlike WatTmdb, which sends
        /// them with its TMDB requests; here every answer comes from catalogue.json whatever they
        /// are.
        /// </summary>
        public Tmdb(string apiKey, string language) { }

        static T Part<T>(string list, object id, string part) where T : class
        {
            JToken record = Catalogue.Find(list, "id", id);
            return record?[part]?.ToObject<T>();
        }

        /// <summary>
        /// The language argument is ignored here too, so text fields come back as stored in the
        /// catalogue.
        /// </summary>
        public TmdbMovie GetMovieByIMDB(string imdbId, string language)
        {
            return Catalogue.Find("movies", "imdb_id", imdbId)?.ToObject<TmdbMovie>();
        }

        public TmdbMovieReleases GetMovieReleases(int movieId) { return Part<TmdbMovieReleases>("movies", movieId, "releases"); }
        public TmdbCast GetMovieCast(int movieId) { return Part<TmdbCast>("movies", movieId, "casts"); }
        public TmdbMovieTrailers GetMovieTrailers(int movieId, string language) { return Part<TmdbMovieTrailers>("movies", movieId, "trailers"); }
        public TmdbTvCast GetTVCredits(int tvId, string language) { return Part<TmdbTvCast>("tv", tvId, "credits"); }

        public TmdbTv GetTVInfo(int tvId, string language)
        {
            return Catalogue.Find("tv", "id", tvId)?.ToObject<TmdbTv>();
        }

        public TmdbConfiguration GetConfiguration()
        {
            return Catalogue.Get("configuration").ToObject<TmdbConfiguration>();
        }
    }

    public class NamedItem
    {
        public string name { get; set; }
    }

    public class TmdbMovie
    {
        public int id { get; set; }
        public string imdb_id { get; set; }
        public string title { get; set; }
        public string tagline { get; set; }
        public string overview { get; set; }
        public string poster_path { get; set; }
        public string backdrop_path { get; set; }
        public string homepage { get; set; }
        public string release_date { get; set; }
        public int runtime { get; set; }
        public double vote_average { get; set; }
        public int vote_count { get; set; }
        public List<NamedItem> production_companies { get; set; }
        public List<NamedItem> genres { get; set; }
    }

    public class TmdbTv
    {
        public int id { get; set; }
        public string name { get; set; }
        public string overview { get; set; }
        public string poster_path { get; set; }
        public double vote_average { get; set; }
        public int vote_count { get; set; }
        public List<NamedItem> networks { get; set; }
    }

    public class ReleaseCountry
    {
        public string iso_3166_1 { get; set; }
        public string certification { get; set; }
    }

    public class TmdbMovieReleases
    {
        public List<ReleaseCountry> countries { get; set; }
    }

    public class Cast
    {
        public string name { get; set; }
        public string character { get; set; }
    }

    public class TmdbCast
    {
        public List<Cast> cast { get; set; }
    }

    public class Youtube
    {
        public string name { get; set; }
        public string source { get; set; }
    }

    public class TmdbMovieTrailers
    {
        public List<Youtube> youtube { get; set; }
    }

    public class TvCast
    {
        public string name { get; set; }
        public string character_name { get; set; }
    }

    public class TmdbTvCast
    {
        public List<TvCast> cast { get; set; }
    }

    public class ConfigImages
    {
        public string base_url { get; set; }
    }

    public class TmdbConfiguration
    {
        public ConfigImages images { get; set; }
    }
}
