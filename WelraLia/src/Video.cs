/*
 * Holds one file's playback state: title, path, position and duration as doubles, frame size, fps,
 * and format, size and bitrate as strings.
 */
using System;

namespace WelraLia
{
    public struct Video
    {
        public int status;
        /// <summary>
        /// String and string are the same System.String type, and using System is needed only for
        /// this spelling.
        /// </summary>
        public String title;
        public string path;
        public double currentPosition;
        public double duration;
        public int width;
        public int height;
        public float fps;
        public string formt;
        public string filesize;
        public string bitrate;
        public string output;
        public string subtitleInfo;
        public string audioInfo;
    }
}
