// Stand-in for the CherryTomato Rotten Tomatoes client: answers from catalogue.json instead of
// the Rotten Tomatoes web API. An unknown IMDB number gives null.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Stubs;

namespace CherryTomato
{
    public class Tomato
    {
        public Tomato(string apiKey) { }

        /// <summary>imdbId is the number without its "tt".</summary>
        public Entities.Movie FindMovieByIMDB(string imdbId)
        {
            return Catalogue.Find("rottentomatoes", "imdb", imdbId)?.ToObject<Entities.Movie>();
        }
    }
}

namespace CherryTomato.Entities
{
    public class Rating
    {
        public string Type { get; set; }
        public string Score { get; set; }
    }

    public class Movie
    {
        public List<Rating> Ratings { get; set; }
    }
}
