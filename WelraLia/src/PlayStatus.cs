/*
 * Holds one reported play state: an int status code plus video, subtitle, audio, play mode, zoom
 * and 3D parts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraLia
{
    public class PlayStatus
    {
        public int status;
        public Video video;
        public Subtitle subtitle;
        public Audio audio;
        public PlayMode playmode;
        public Zoom zoom;
        public _3D _3d;

        public PlayStatus()
        {

        }
    }
}
