/*
 * Event argument types that hand received data to subscribers. Every one derives from EventArgs
 * and carries the received text as rawdata, and only the device info variant adds a typed
 * DeviceInfo beside it. The constructors set nothing, so rawdata and deviceinfo stay null until
 * whoever raises the event assigns them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraLia
{
    public class dataRecievedEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public dataRecievedEventArgs()
        {

        }
    }
    public class contentDetailsEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public contentDetailsEventArgs()
        {

        }
    }
    public class deviceInfoEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        /// <summary>
        /// Set apart from rawdata, and nothing here ties the two together, so it matches rawdata
        /// only if the raiser fills both from the same reply.
        /// </summary>
        public DeviceInfo deviceinfo { get; set; }
        public deviceInfoEventArgs()
        {

        }
    }
    public class playStatusEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public playStatusEventArgs()
        {

        }
    }
    public class uiStateEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public uiStateEventArgs()
        {

        }
    }
    public class systemReadinessStateEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public systemReadinessStateEventArgs()
        {

        }
    }
    public class powerStateEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public powerStateEventArgs()
        {

        }
    }
    public class selectionChangedEventArgs : EventArgs
    {
        public String rawdata { get; set; }
        public selectionChangedEventArgs()
        {

        }
    }
}
