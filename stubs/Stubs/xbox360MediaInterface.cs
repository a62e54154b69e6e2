// Stand-in for the game library's gameData record: only the fields PosterDisplayObject reads.
using System;

namespace xbox360MediaInterface
{
    public class gameData
    {
        public string title;
        public string developer;
        public string trailer;
        public string resolution;
        public string esrb;
        public DateTime releaseDate;
        public string thumbnailURL;
        public string bannerURL;
        public string fanartURL;
        public string coverURL;
        public string clearartURL;
        public string description;
        public string thegamedbid;
    }
}
