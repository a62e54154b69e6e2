using Newtonsoft.Json;

namespace WelraLia
{
    /// <summary>
    /// StreamSize and SamplingCount are long, so the sample size 2055147902 and larger values
    /// fit.
    /// </summary>
    public class TrackAudio : Track
    {
        /*"StreamOrder" : "1",*/
        public int StreamOrder;
        /*"ID" : "2",*/
        public int ID;
        /*"Format" : "DTS",*/
        public string Format;
        /*"Format_Commercial_IfAny" : "DTS-HD MA",*/
        public string Format_Commercial_IfAny;
        /*"Format_Settings_Endianness" : "Big",*/
        public string Format_Settings_Endianness;        
        /*"Format_AdditionalFeatures" : "ES / XLL X",*/
        public string Format_AdditionalFeatures;
        /*"CodecID" : "A_DTS",*/
        public string CodecID;
        /*"Duration" : "2h 23mn",*/
        public string Duration;


        /*"BitRate_Mode" : "VBR",*/
        public string BitRate_Mode;
        /*"BitRate" : "2145997",*/
        public string BitRate;
        /*"Channels" : "6",*/
        public int Channels;
        /*"ChannelPositions" : "Front: L C R, Side: L R, LFE",*/
        public string ChannelPositions;
        /*"ChannelLayout" : "L R C LFE Ls Rs",*/
        public string ChannelLayout;
        /*"SamplesPerFrame" : "512",*/
        public int SamplesPerFrame;
        /*"SamplingRate" : "48000",*/
        public int SamplingRate;
        /*"SamplingCount" : "411526656",*/
        public long SamplingCount;
        /*"FrameRate" : "93.750",*/
        public double FrameRate;
        /*"FrameRate_Mode" : "CFR",*/
        public string FrameRate_Mode;
        /*"Compression_Mode" : "Lossless",*/
        public string Compression_Mode;
        /*"Delay" : "-0.006",*/
        public double Delay;
        /*"Delay_Source" : "Container",*/
        public string Delay_Source;
        /*"StreamSize" : "2055147902",*/
        public long StreamSize;
        /*"StreamSize_Proportion" : "0.16028",*/
        public double StreamSize_Proportion;
        /*"Language" : "en",*/
        public string Language;
        /*"ServiceKind" : "CM",*/
        public string ServiceKind;
        /*"Default" : "Yes",*/
        public string Default;
        /*"Forced" : "No",*/
        public string Forced;
        /*"Title" : "DTS-HD MA 5.1 Surround - 48.0 kHz - Lossless",*/
        public string Title;
        /*"Extra" : "{"SamplingRate_String":"48","SamplingRate_String1":"48.0","SamplingRate_String2":"48000"}"*/
        public string Extra;
        public TrackAudio()
        {

        }
    }
}
