/*
 * Describes one poster entry: an id plus title, source, web thumbnail and preferred display id,
 * each defaulting to an empty string, and a cached flag that stays null unless given.
 */
namespace MoviePosterCommon
{
    public class posterListObject
    {
        public posterListObject(string PosterID,string Title="", string Source="", string WebThumbnail="", string PreferredDisplayID="", bool? Cached = null)
        {
            this.posterid = PosterID;
            this.source = Source;
            this.title = Title;
            this.webThumbnail = WebThumbnail;
            this.preferreddisplayid = PreferredDisplayID;
            this.cached = Cached;
        }

        public string posterid {get;set;}
        public string source {get;set;}
        public string title {get;set;}
        public string webThumbnail {get;set;}
        public string preferreddisplayid {get;set;}
        public bool? cached {get;set;}
    }
}
