/*
 * Event payload carrying raw plugin data together with the parsed list of poster entries.
 */
using System;
using System.Collections.Generic;

namespace MoviePosterCommon
{
    public class pluginLibraryEventArgs : EventArgs
    {
        
        public string rawdata { get; set; }
        public List<posterListObject> library { get; set; }
    }
}
