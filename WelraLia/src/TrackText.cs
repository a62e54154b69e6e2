using Newtonsoft.Json;

namespace WelraLia
{
    /// <summary>
    /// Subtitle track. Its ID is long, since the sample 3777101718 exceeds int.MaxValue.
    /// </summary>
    public class TrackText : Track
    {
        /*"@typeorder" : "1",*/
        public int typeorder;
        /*"StreamOrder" : "2",*/
        public int StreamOrder;
        /*"ID" : "3777101718",*/
        public long ID;
        /*"Format" : "ASS",*/
        public string Format;
        /*"CodecID" : "S_TEXT/ASS",*/
        public string CodecID;
        /*"Title" : "Chinese - Simple & 中文、ENG (en)",*/
        public string Title;
        /*"Language" : "zh",*/
        public string Language;
        /*"Default" : "Yes",*/
        public string Default;
        /*"Forced" : "No"*/
        public string Forced;
        public TrackText()
        {

        }
    }
}
