/*
 * Holds one stored video record: times as longs, ids, duration and play point, uri and paths, a
 * media string array, and media info kept both as the mediaJson string and as a MediaJsonV2 value.
 */
namespace WelraLia
{
    public struct VideoInfoV2
    {
        public long addedTime;
        public int aggregationId;
        public int deviceId;
        public int duration;
        public int id;
        public long lastWatchTime;
        public string mediaJson;
        public int mediaJsonTag;
        public long modifiedTime;
        public string name;
        public int playPoint;
        public string sources;
        public int state;
        public string types;
        public string uri;
        public string displayPath;
        public string[] medias;
        /// <summary>
        /// Nothing here keeps this value in step with mediaJson, so each is set separately.
        /// </summary>
        public MediaJsonV2 mediaJsonV2;
    }
}
