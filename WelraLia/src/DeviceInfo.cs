using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraLia
{
    /// <summary>
    /// Public fields match the device's JSON keys one to one, so renaming a field changes which key
    /// Json.NET binds to it. The able* flags default to false, which means a capability the device
    /// omits reads as unsupported.
    /// </summary>
    public class DeviceInfo
    {
        //'status' => status code integer 0-255 OK or Error Code
        public int status;
        //'model' => model name string 'quamevik X9S'
        public String model;
        //'ip' => ip address string '192.168.1.1'
        public String ip;
        //'net_mac' => net mac address string 'CF:38:E3:E4:20:FE'
        public String net_mac;
        //'wif_mac' => wif mac address string 'CF:38:E3:E4:20:FE'
        public String wif_mac;
        //'firmware' => firmware version as string 'QUAMEVIK X9S V7.1.2'
        public String firmware;
        //'ram' => ram size string '2048MiB'
        public String ram;
        //'flash' => flash size string '16GB+8GB'
        public String flash;
        //'androidversion' => android version string '9'
        public String androidversion;
        //'language' => current app language string 'English'
        public String language;
        //'ableRemoteBoot' => device supports remote boot command boolean 'False'
        public bool ableRemoteBoot;
        //'ableRemoteShutdown' => device supports remote shutdown command boolean 'False'
        public bool ableRemoteShutdown;
        //'ableRemoteReboot' => device supports remote reboot command boolean 'False'
        public bool ableRemoteReboot;
        //'ableRemoteSleep' => device supports remote sleep commands boolean 'False'
        public bool ableRemoteSleep;


        /// <summary>
        /// Fields get defaults so a freshly made instance never holds null strings. ip is not set
        /// here, so it stays null until a value is assigned.
        /// </summary>
        public DeviceInfo()
        {
            //'status' => status code integer 0-255 OK or Error Code
            status = 0;
            //'model' => model name string 'quamevik X9S'
            model = "";
            //'net_mac' => net mac address string 'CF:38:E3:E4:20:FE'
            net_mac = "";
            //'wif_mac' => wif mac address string 'CF:38:E3:E4:20:FE'
            wif_mac = "";
            //'firmware' => firmware version as string 'QUAMEVIK X9S V7.1.2'
            firmware = "";
            //'ram' => ram size string '2048MiB'
            ram = "";
            //'flash' => flash size string '16GB+8GB'
            flash = "";
            //'androidversion' => android version string '9'
            androidversion = "";
            //'language' => current app language string 'English'
            language = "";
            //'ableRemoteBoot' => device supports remote boot command boolean 'False'
            ableRemoteBoot = false;
            //'ableRemoteShutdown' => device supports remote shutdown command boolean 'False'
            ableRemoteShutdown = false;
            //'ableRemoteReboot' => device supports remote reboot command boolean 'False'
            ableRemoteReboot = false;
            //'ableRemoteSleep' => device supports remote sleep commands boolean 'False'
            ableRemoteSleep = false;
        }
    }
}
