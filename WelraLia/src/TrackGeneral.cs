using Newtonsoft.Json;

namespace WelraLia
{
    /// <summary>
    /// General (container) track: counts of the other tracks and the file's own details.
    /// </summary>
    public class TrackGeneral : Track
    {
        /*"VideoCount" : "1",*/
        public int VideoCount;
        /*"AudioCount" : "1",*/
        public int AudioCount;
        /*"TextCount" : "1",*/
        public int TextCount;
        /*"MenuCount" : "1",*/
        public int MenuCount;
        /*"FileExtension" : "mkv",*/
        public string FileExtension;
        /*"Format" : "Matroska",*/
        public string Format;
        /*"Format_Version" : "4",*/
        public string Format_Version;
        /*"FileSize" : "12821994035",*/
        public long FileSize;
        /*"Duration" : "2h 23mn",*/
        public string Duration;
        /*"OverallBitRate_Mode" : "VBR",*/
        public string OverallBitRate_Mode;
        /*"OverallBitRate" : "11923514",*/
        public int OverallBitRate;
        /*"FrameRate" : "23.976",*/
        public double FrameRate;
        /*"FrameCount" : "206111",*/
        public int FrameCount;
        /*"StreamSize" : "3453201",*/
        public int StreamSize;
        /*"IsStreamable" : "Yes",*/
        public string IsStreamable;
        /*"Encoded_Date" : "UTC 2019-06-01 10:00:00",*/
        public string Encoded_Date;
        /*"File_Modified_Date" : "UTC 2019-06-01 10:00:00",*/
        public string File_Modified_Date;
        /*"File_Modified_Date_Local" : "2019-06-01 12:00:00",*/
        public string File_Modified_Date_Local;
        /*"Encoded_Application" : "mkvmerge v30.1.0",*/
        public string Encoded_Application;
        /*"Encoded_Library" : "libebml v1.3.7 + libmatroska v1.5.0",*/
        public string Encoded_Library;
        public TrackGeneral()
        {

        }
    }
}
