/*
 * Wraps one Media value, so a copy duplicates ref and shares the track array.
 */
namespace WelraLia
{
    public struct MediaJsonV2
    {
        public Media media;
    }
}
