/*
 * Carries connection details for a media player plugin: plugin ID, host address, connected flag,
 * host properties text, and an icon given both as a web path and as an image.
 */
using System;
using System.Drawing;

namespace MediaPlayerInterface
{
    public class connectionStatusEventArgs : System.EventArgs
    {
        public connectionStatusEventArgs() : base()
        {
        }

        public string pluginID { get; set; }
        public string ipAddress { get; set; }
        public bool isConnected { get; set; }
        public string connectedHostProperties { get; set; }
        public string iconWebPath { get; set; }
        public Image icon { get; set; }
    }
}
