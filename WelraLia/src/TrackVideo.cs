using Newtonsoft.Json;

namespace WelraLia
{
    public class TrackMenu : Track
    {
        public string Extra;
        public TrackMenu()
        {

        }
    }
    public class TrackVideo : Track
    {
        public int StreamOrder;
        public int ID;
        /// <summary>
        /// Field names copy the MediaInfo JSON keys, so renaming one stops it from binding.
        /// </summary>
        public string OriginalSourceMedium_ID;
        /*"Format" : "AVC",*/
        public string Format;
        /*"Format_Version" : "High@L4.1",*/
        public string Format_Version;
        /*"Format_Profile" : "High",*/
        public string Format_Profile;
        /*"Format_Level" : "4.1",*/
        public string Format_Level;
        /*"Format_Settings_CABAC" : "Yes",*/
        public string Format_Settings_CABAC;
        /*"Format_Settings_BVOP" : "Yes",*/
        public string Format_Settings_BVOP;
        /*"CodecID" : "V_MPEG4/ISO/AVC",*/
        public string CodecID;
        /*"Format_Settings_RefFrames" : "5",*/
        public int Format_Settings_RefFrames;
        /*"V_MPEG4/ISO/AVC" : "",*/
        public string V_MPEG4_ISO_AVC;
        /*"Duration" : "2h 20mn",*/
        public string Duration;


        /*"BitRate_Mode" : "VBR",*/
        public string BitRate_Mode;
        /*"BitRate" : "11802000",*/
        public int BitRate;
        /*"BitRate_Nominal" : "12325230",*/
        public int BitRate_Nominal;
        /*"Width" : "1280",*/
        public int Width;
        /*"Height" : "534",*/
        public int Height;
        /*"Sampled_Width" : "720",*/
        public int Sampled_Width;
        /*"Sampled_Height" : "534",*/
        public int Sampled_Height;
        /*"Stored_Height" : "544",*/
        public int Stored_Height;
        /*"PixelAspectRatio" : "1.120",*/
        public double PixelAspectRatio;
        /*"DisplayAspectRatio" : "2.400",*/
        public double DisplayAspectRatio;
        /*"FrameRate_Mode" : "CFR",*/
        public string FrameRate_Mode;
        /*"FrameRate" : "23.976",*/
        public double FrameRate;
        /*"FrameCount" : "202128",*/
        public int FrameCount;
        /*"ColorSpace" : "YUV",*/
        public string ColorSpace;
        /*"ChromaSubsampling" : "4:2:0",*/
        public string ChromaSubsampling;
        /*"BitDepth" : "8",*/
        public int BitDepth;
        /*"ScanType" : "Progressive",*/
        public string ScanType;
        /*"Delay" : "0.000",*/
        public double Delay;
        /*"StreamSize" : "12401248080",*/
        public long StreamSize;
        /*"Language" : "en",*/
        public string Language;
        /*"Default" : "Yes",*/
        public string Default;
        /*"Forced" : "No",*/
        public string Forced;
        /*"BufferSize" : "30000000",*/
        public int BufferSize;
        /*"colour_description_present" : "Yes",*/
        public string colour_description_present;
        /*"colour_description_present_Source" : "Container",*/
        public string colour_description_present_Source;
        /*"colour_range" : "Limited",*/
        public string colour_range;
        /*"colour_range_Source" : "Container",*/
        public string colour_range_Source;
        /*"colour_primaries" : "BT.709",*/
        public string colour_primaries;
        /*"colour_primaries_Source" : "Container",*/
        public string colour_primaries_Source;
        /*"transfer_characteristics" : "BT.709",*/
        public string transfer_characteristics;
        /*"matrix_coefficients" : "BT.709",*/
        public string matrix_coefficients;
        /*"matrix_coefficients_Source" : "Container"*/
        public string matrix_coefficients_Source;

        public TrackVideo()
        {

        }


    }
}
