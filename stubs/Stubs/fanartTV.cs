// Stand-in for the fanartTV client: answers from catalogue.json instead of the fanart.tv web API.
// An unknown id gives a MovieData with empty lists.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Stubs;

namespace fanartTV
{
    public enum Type { all }
    public enum Sort { mostPopular }

    public class Art
    {
        public string url { get; set; }
    }

    public class MovieData
    {
        public string imdb_id { get; set; }
        public List<Art> MovieBackground { get; set; } = new List<Art>();
        public List<Art> MovieBanner { get; set; } = new List<Art>();
        public List<Art> movieLogos { get; set; } = new List<Art>();
        public List<Art> HDMovieLogos { get; set; } = new List<Art>();
        public List<Art> movieDiscs { get; set; } = new List<Art>();
    }

    public class Client
    {
        public Client(string apiKey) { }

        public MovieData getMovieData(string id, Type type, Sort sort, string language, bool fetchAll)
        {
            JToken record = Catalogue.Find("fanart", "imdb_id", id);
            return record == null ? new MovieData { imdb_id = id } : record.ToObject<MovieData>();
        }
    }
}
