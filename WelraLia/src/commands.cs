using System;

namespace WelraLia
{
    /// <summary>
    /// Request paths relative to the device's web address. The caller prefixes scheme, host and
    /// port.
    /// </summary>
    public class commands
    {
        /// <summary>
        /// Get Subtitle list for the currently playing media
        /// </summary>
        public const String GET_SUBTITLE_LIST = @"/QuamevikVideoPlay/getSubtitleList";
        /// <summary>
        /// Get audio track list for the currently playing media
        /// </summary>
        public const String GET_TRACK_LIST = @"/QuamevikVideoPlay/getAudioList";
        /// <summary>
        /// Get all information about current play status. OF all commands this gives the most status info.
        /// </summary>
        public const String GET_PLAY_STATUS = @"/QuamevikVideoPlay/getPlayStatus";
        /// <summary>
        /// Get device model number(name)
        /// </summary>
        public const String GET_DEVICE_MODEL = @"/QuamevikControlCenter/getModel";

    }
}
