/*
 * Runs the plug-in against a local HTTP player whose playback is set in-process, and checks what
 * it reports: settings, connection status, playback state and progress, now-playing details,
 * artwork, the poster library and connection tests. Each test moves the player with Play, Pause or
 * Stop, then calls the plug-in, which reads the player over HTTP; handlers attached first count
 * the events raised. Disposing the player mid-test exercises the disconnected path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MediaPlayerInterface;
using MoviePosterCommon;
using QuamevikPlayer;
using Xunit;
using Plugin = MediaPlayerInterface.MediaPlayerInterface.IMediaPlayerInterface;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own player on a free port
    /// and a freshly configured plug-in.
    /// </summary>
    public class PluginTests : IDisposable
    {
        readonly int port = Host.FreePort();
        readonly PlayerServer player;
        readonly Plugin plugin;

        public PluginTests()
        {
            player = new PlayerServer(port);
            plugin = Host.Plugin(port);
        }

        public void Dispose()
        {
            // Listening stops before the player closes, so background polling does not keep
            // reporting a vanished player after the test.
            plugin.stopListening();
            player.Dispose();
        }

        [Fact]
        public void ConfigIsWrittenOnceAndLoaded()
        {
            // A plug-in with untouched settings, next to the configured fixture plug-in checked at
            // the end.
            string root = Host.TempFolder();
            var first = new WelraLia.WelraLia();
            first.setPluginConfigLocation(root, 0);
            first.setPluginConfigLocation(root, 2);
            string config = Path.Combine(Host.ConfigFolder(root), "config.xml");
            Assert.True(File.Exists(Path.Combine(Host.ConfigFolder(root, "_2"), "config.xml")));
            // Rewrites a setting saved as 2 to "two" before the settings are loaded again; the
            // defaults asserted below are what loadSettings then reports.
            File.WriteAllText(config, File.ReadAllText(config).Replace("<settingdata>2</settingdata>", "<settingdata>two</settingdata>"));
            first.setPluginConfigLocation(root, 0);
            first.loadSettings();
            Assert.False(first.isActive());
            Assert.Equal(10, first.getPriority());
            Assert.False(first.getlistfromlibrary());
            MediaPlayerSettings settings = first.getSettings();
            Assert.Equal("Quamevik", settings.pluginName);
            Assert.Equal("192.168.0.100", settings.settingsList.Single(s => s.settingName == "playeraddress").settingData);

            Assert.True(plugin.isActive());
            Assert.Equal(2, plugin.getPriority());
            Assert.True(plugin.getlistfromlibrary());
        }

        [Fact]
        public void ConnectedHostIsReportedWithAnEvent()
        {
            var events = new List<connectionStatusEventArgs>();
            plugin.mediaPlayerConnectionStatusChanged += (s, e) => events.Add((connectionStatusEventArgs)e);
            // The answer joins model and address with " | ", and the call raises exactly one
            // connected event carrying an icon.
            Assert.Equal("Quamevik X9S | 127.0.0.1", plugin.getConnectedHostProperties().Result);
            Assert.True(events.Single().isConnected);
            Assert.NotNull(events.Single().icon);

            player.Dispose();
            events.Clear();
            plugin.getConnectedHostProperties().Wait();
            Assert.False(events.Single().isConnected);

            // Listening to an unreachable player reports it disconnected, first event included.
            plugin.startListening();
            // Three events: the one from the call after Dispose, plus two from listening, all
            // reporting disconnected.
            Assert.True(Host.WaitFor(() => events.Count == 3));
            Assert.All(events, e => Assert.False(e.isConnected));
        }

        [Fact]
        public void PlaybackStatusFollowsThePlayer()
        {
            // Starts film 1 at 60 seconds in; the player's status 1 maps to PLAYING, 0 to PAUSED,
            // and a stopped player's 204 to STOPPED.
            player.Play(1, 60000);
            Assert.Equal(playbackStatus.PLAYING, plugin.getPlaybackStatus());
            Assert.True(plugin.isMediaPlaying());
            player.Pause();
            Assert.Equal(playbackStatus.PAUSED, plugin.getPlaybackStatus());
            player.Stop();
            Assert.Equal(playbackStatus.STOPPED, plugin.getPlaybackStatus());
            Assert.False(plugin.isMediaPlaying());
        }

        [Fact]
        public void ProgressIsMeasuredAndRaisesStartAndStop()
        {
            int started = 0, stopped = 0;
            plugin.PlaybackStarted += (s, e) => started++;
            plugin.PlaybackStopped += (s, e) => stopped++;
            // 3,540,000 ms into film 1 reads as 50%, so its length is 7,080 s; startTime is now
            // minus the 3,540 s played, finishTime 7,080 s later, and file holds the IMDB number.
            player.Play(1, 3540000);
            playerProgress progress = plugin.getPlayerProgress().Result;
            Assert.InRange(progress.progress, 50, 50.1);
            Assert.InRange((DateTime.Now.AddSeconds(-3540) - progress.startTime).TotalSeconds, -5, 5);
            Assert.Equal(7080, (progress.finishTime - progress.startTime).TotalSeconds);
            Assert.Equal("tt1000001", progress.file);
            // Reading the progress of a started film raised PlaybackStarted once.
            Assert.Equal(1, started);
            Assert.Equal(0, stopped);

            // 7,060,000 of 7,080,000 ms is about 99.72%, and a film this close to its end raises
            // PlaybackStopped; a real stop then gives 0% and raises it again.
            player.Play(1, 7060000);
            Assert.True(plugin.getPlayerProgress().Result.progress >= 99.7);
            Assert.Equal(1, stopped);
            player.Stop();
            Assert.Equal(0, plugin.getPlayerProgress().Result.progress);
            Assert.Equal(2, stopped);
        }

        [Fact]
        public void NowPlayingJoinsPlayerAndTmdb()
        {
            player.Play(1);
            PosterDisplayObject now = plugin.getNowPlaying();
            Assert.Equal("Harbor of Lanterns", now.title);
            Assert.Equal("Every light tells a story.", now.tagline);
            Assert.Equal("Northwind Pictures", now.studio);
            // The rating comes as a badge name, "mpaa_pg-13", where a PosterDisplayObject built
            // straight from TMDB holds "PG-13".
            Assert.Equal("mpaa_pg-13", now.mpaaRating);
            Assert.Equal(5001, now.tmdbid);
            Assert.Equal("dtshd_ma", now.audioCodec);
            Assert.Equal("1080", now.resolution);

            player.Play(2);
            now = plugin.getNowPlaying();
            Assert.Equal("dolbytruehd", now.audioCodec);
            Assert.Equal("2160", now.resolution);

            // With no certification the online fields are still taken.
            player.Play(4);
            now = plugin.getNowPlaying();
            Assert.Equal("", now.mpaaRating);
            Assert.Equal("The desert keeps its promises.", now.tagline);

            // Film 3 matches nothing online, so its title falls back to the file name.
            player.Play(3);
            now = plugin.getNowPlaying();
            Assert.Equal("holiday_2020", now.title);
            Assert.Equal("holiday_2020", now.filename);
        }

        [Fact]
        public void ArtworkComesFromThePlayer()
        {
            player.Play(2);
            MediaArtwork art = plugin.getNowPlayingArtwork();
            // Sizes are those of the player's PNGs, so each image came from the player.
            Assert.Equal(new System.Drawing.Size(200, 300), art.posterImage.Size);
            Assert.Equal(new System.Drawing.Size(320, 180), art.fanartImage.Size);
            Assert.Equal(new System.Drawing.Size(100, 40), art.logoImage.Size);
        }

        [Fact]
        public void ListeningRaisesEventsUntilStopped()
        {
            int started = 0, stopped = 0;
            plugin.PlaybackStarted += (s, e) => started++;
            plugin.PlaybackStopped += (s, e) => stopped++;
            plugin.startListening();
            // The first poll, with nothing playing, already raises one PlaybackStopped.
            Assert.True(Host.WaitFor(() => stopped == 1));
            player.Play(1);
            Assert.True(Host.WaitFor(() => started == 1));
            player.Stop();
            Assert.True(Host.WaitFor(() => stopped == 2));

            plugin.stopListening();
            // The pause lets a poll that was under way finish; playback started afterwards must
            // raise nothing.
            Thread.Sleep(1500);
            player.Play(1);
            Thread.Sleep(2500);
            Assert.Equal(1, started);
            Assert.Equal(2, stopped);
        }

        [Fact]
        public void LibraryIsBuiltFromThePlayer()
        {
            var updates = new List<pluginLibraryEventArgs>();
            plugin.LibraryUpdated += (s, e) => updates.Add((pluginLibraryEventArgs)e);
            Assert.Equal("Found 4 movies.", plugin.executeCommand("build_library", new string[0]));
            // A second build gives the same count, so rebuilding replaces the list rather than
            // adding to it.
            Assert.Equal("Found 4 movies.", plugin.executeCommand("build_library", new string[0]));
            List<posterListObject> library = plugin.getPosterLibrary();
            // Record 2 appears twice and one entry has no IMDB number; library[2] is the second
            // entry for record 2, whose thumbnail URL carries id 2.
            Assert.Equal(new[] { "tt1000001", "tt1000002", "tt1000002", "" }, library.Select(p => p.posterid));
            Assert.Equal("Copper Sky", library[2].title);
            Assert.Equal("http://127.0.0.1:" + port + "/QuamevikPoster/getFile/getPoster?id=2", library[2].webThumbnail);
            Assert.Equal(2, updates.Count);
            Assert.Equal(4, updates[1].library.Count);
        }

        [Fact]
        public void ConnectionTestReportsTheDevice()
        {
            var events = new List<connectionStatusEventArgs>();
            plugin.testMediaPlayerConnectionStatusChanged += (s, e) => events.Add((connectionStatusEventArgs)e);
            PluginTestResult result = plugin.testConnection(plugin.getSettings());
            Assert.True(result.result);
            // A successful test adds the firmware between model and address.
            Assert.Equal("Quamevik X9S | QUAMEVIK X9S V7.1.2 | 127.0.0.1", result.message);
            Assert.True(events.Single().isConnected);

            player.Dispose();
            result = plugin.testConnection(plugin.getSettings());
            Assert.False(result.result);
            // When the player is gone the result fails with an empty message, and the second event
            // reports disconnected.
            Assert.Equal("", result.message);
            Assert.False(events[1].isConnected);
        }
    }
}
