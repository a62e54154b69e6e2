// Example host: does the poster display program's part for the WelraLia plug-in, and no more.
// dotnet run --project example -- ADDRESS PORT
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using MediaPlayerInterface;
using MoviePosterCommon;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var plugin = new WelraLia.WelraLia();
            string folder = Path.Combine(Path.GetTempPath(), "welralia-example");
            // Creates the plug-in's config under folder; the 0 gives the config folder
            // QUAMEVIK_<version> with no suffix, which the next path must match, while the tests
            // show that 2 writes to a folder ending "_2" instead.
            plugin.setPluginConfigLocation(folder, 0);

            // The host's settings page: point the plug-in at the given player before it loads.
            string config = Path.Combine(folder, "QUAMEVIK_" + typeof(WelraLia.WelraLia).Assembly.GetName().Version);
            // The path has to be the plug-in's own folder, "QUAMEVIK_" plus its assembly version,
            // or the settings edited here are saved where the plug-in never reads them.
            var settings = MediaPlayerSettings.getSettingsFromFile(config);
            foreach (MediaPlayerSetting setting in settings)
            {
                // Only these four settings change, and the rest keep their defaults, such as
                // priority 10 in the tests; args must hold the player address and then the port,
                // or the indexing throws IndexOutOfRangeException.
                switch (setting.settingName)
                {
                    case "active": setting.settingData = "true"; break;
                    case "playeraddress": setting.settingData = args[0]; break;
                    case "port": setting.settingData = args[1]; break;
                    case "uselibrary": setting.settingData = "true"; break;
                }
            }
            // Saving must come before loadSettings, because the plug-in reads its settings from
            // this file; in the tests a plug-in that loads the untouched file stays inactive and
            // points at 192.168.0.100.
            MediaPlayerSettings.saveSettingsToFile(settings, config);
            plugin.loadSettings();

            // Handlers are attached before any call so that events raised by the calls below are
            // printed; each cast assumes the plug-in sends that EventArgs type, as the tests also
            // do.
            plugin.PlaybackStarted += (s, e) => Console.WriteLine("event PlaybackStarted: " + ((WelraLia.playbackEventArgs)e).status);
            plugin.PlaybackStopped += (s, e) => Console.WriteLine("event PlaybackStopped: " + ((WelraLia.playbackEventArgs)e).status);
            plugin.LibraryUpdated += (s, e) => Console.WriteLine("event LibraryUpdated: " + ((pluginLibraryEventArgs)e).library.Count + " movies");
            plugin.AddToLog += (s, e) => Console.WriteLine("event AddToLog: " + e);
            plugin.mediaPlayerConnectionStatusChanged += (s, e) => PrintConnection("mediaPlayerConnectionStatusChanged", e);
            plugin.testMediaPlayerConnectionStatusChanged += (s, e) => PrintConnection("testMediaPlayerConnectionStatusChanged", e);

            // InitInterface runs after loadSettings, the same order the tests use.
            plugin.InitInterface();
            Console.WriteLine("active: " + plugin.isActive() + ", priority: " + plugin.getPriority() + ", library: " + plugin.getlistfromlibrary());
            // .Result blocks until the task ends; the tests show this call gives "model | address"
            // and also raises mediaPlayerConnectionStatusChanged.
            Console.WriteLine("connected host: " + plugin.getConnectedHostProperties().Result);
            // The test raises testMediaPlayerConnectionStatusChanged and gives "model | firmware |
            // address" when the player answers, or an empty message when it does not.
            PluginTestResult test = plugin.testConnection(plugin.getSettings());
            Console.WriteLine("connection test: " + (test.result ? "passed" : "failed") + " [" + test.message + "]");
            // Returns text such as "Found 4 movies.", raises LibraryUpdated and fills the list
            // read next.
            Console.WriteLine(plugin.executeCommand("build_library", new string[0]));
            foreach (posterListObject poster in plugin.getPosterLibrary())
                Console.WriteLine("  " + poster.posterid + " " + poster.title);
            Console.WriteLine("playback status: " + plugin.getPlaybackStatus());
            Console.WriteLine("media playing: " + plugin.isMediaPlaying());
            // progress is a percentage: in the tests a position of 3,540,000 ms in a film lasting
            // 7,080 seconds gives 50.
            playerProgress progress = plugin.getPlayerProgress().Result;
            Console.WriteLine("progress: " + progress.progress.ToString("0.00") + "% started " + progress.startTime + ", finishes " + progress.finishTime + ", file " + progress.file);
            PosterDisplayObject now = plugin.getNowPlaying();
            Console.WriteLine("now playing: " + now.title + " | " + now.tagline + " | " + now.mpaaRating + " | " + now.resolution + " | " + now.audioCodec + " | " + now.studio + " | tmdb " + now.tmdbid);
            MediaArtwork art = plugin.getNowPlayingArtwork();
            Console.WriteLine("artwork: poster " + Size(art.posterImage) + ", backdrop " + Size(art.fanartImage) + ", logo " + Size(art.logoImage) + ", disc " + Size(art.discImage));

            // Listening polls the player in the background; the 3-second sleep gives it time to
            // raise events, and after stopListening the tests see no further ones.
            plugin.startListening();
            Thread.Sleep(3000);
            plugin.stopListening();
            Console.WriteLine("done");
        }

        static void PrintConnection(string name, EventArgs e)
        {
            var status = (connectionStatusEventArgs)e;
            Console.WriteLine("event " + name + ": " + (status.isConnected ? "connected" : "disconnected") + " [" + status.connectedHostProperties + "]");
        }

        /// <summary>
        /// Images the plug-in leaves null print as "none" instead of throwing.
        /// </summary>
        static string Size(Image image)
        {
            return image == null ? "none" : image.Width + "x" + image.Height;
        }
    }
}
