using System;

namespace WelraLia
{
    /// <summary>
    /// PlaybackEventArgs: class extending EventArgs to carry the media playback status
    /// </summary>
    public class playbackEventArgs : EventArgs
    {
        /// <summary>
        /// The playback state carried with the event.
        /// </summary>
        public MediaPlayerInterface.playbackStatus status { get; set; }
    }
}
