/*
 * Holds the summary of one search hit: ids, type, favor and lock flags, a vote average, a name,
 * and flags for disc and resolution formats.
 */
namespace WelraLia
{
    public struct SearchAggregation
    {
        public int id;
        public int parentId;
        public int collectionId;
        public int aggregationId;
        public int type;
        public bool favor;
        /// <summary>
        /// lock is a reserved C# word, so this field takes a leading underscore instead.
        /// </summary>
        public bool _lock;
        public double voteAverage;
        public string name;
        public bool isBluRay;
        public bool is3d;
        public bool is4k;
        public bool isHdr;
        public bool isFHD;
        public bool is2k;
        public bool isHD;
        public bool isDvd;
        public bool tmdbId;
        public bool video;
    }
}
