/*
 * Carries the logo, background, banner and disc image URLs that getExtraMovieArt fills in.
 */
namespace MoviePosterCommon
{
    public class ExtraArtObject
    {
        public string logo {get;set;}
        public string backgroundImage {get;set;}
        public string bannerImage {get;set;}
        public string discImage { get; set; }
    }
}
