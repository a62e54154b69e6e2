/*
 * Holds one file entry with the same fields as VideoDetails except video, including its own typed
 * metadata.
 */
namespace WelraLia
{
    public struct VideoFileAggregation
    {
        public int id;
        public int parentId;
        public int collectionId;
        public int aggregationId;
        public int type;
        public bool favor;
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
        public bool watched;
        public VideoDetailAggregation aggregation;
        /// <summary>
        /// A struct cannot contain itself directly, but an array of itself is a reference, so
        /// entries can nest to any depth, with null at the bottom.
        /// </summary>
        public VideoFileAggregation[] aggregations;
    }
}
