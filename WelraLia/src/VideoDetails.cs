/*
 * Holds one video entry for a detail view: ids, format flags, watched state, typed metadata,
 * playback state in video, and an array of file entries.
 */
namespace WelraLia
{
    public struct VideoDetails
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
        public Video video;
        /// <summary>
        /// Each file entry has the same shape as this struct but without video, and the array is
        /// null until assigned.
        /// </summary>
        public VideoFileAggregation[] aggregations;
    }
}
