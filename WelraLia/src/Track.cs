/*
 * Base for track types, holding the shared type and UniqueID.
 */
using Newtonsoft.Json;

namespace WelraLia
{
    public class Track
    {
        public string type;
        public string UniqueID;
        public Track()
        {

        }
    }
}
