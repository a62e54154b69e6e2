/*
 * Adapts a networked player, reached through the Quamevik client, to the host program's
 * media-player plugin interface, turning its play status and video details into playback events,
 * progress figures, poster details, artwork and a poster library. Settings travel from a
 * config.xml, seeded from the embedded default, through loadSettings into the address, port and
 * flags the other methods read. setPluginConfigLocation must run before loadSettings, because it
 * fixes the folder loadSettings reads from. Most calls share the player field, which InitInterface
 * and getPlayerProgress replace with a fresh client. A thread started by listen polls play status
 * and raises started and stopped events until stopListening clears _listen, and the connection
 * lookups raise status events carrying an icon found beside the plugin assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Timers;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using System.Reflection;
using MediaPlayerInterface;
using MoviePosterCommon;
using WatTmdb.V3;

namespace WelraLia
{
    /// <summary>
    /// One instance serves one configured player; several instances stay apart through the instance
    /// number passed to setPluginConfigLocation.
    /// </summary>
    public class WelraLia : MediaPlayerInterface.MediaPlayerInterface.IMediaPlayerInterface
    {

        #region Private

        /// <summary>
        /// Shared TMDb client, built once with the plugin, used by getNowPlaying to look movies up
        /// by IMDb id.
        /// </summary>
        private Tmdb tmdb = new Tmdb(APIKeys.tmdbkey);

        /// <summary>
        /// Set by loadSettings, which falls back to 5 when the stored text is not a whole number.
        /// </summary>
        private int pollingFrequency = 5;
        /// <summary>
        /// Set by loadSettings to the name of the folder holding this assembly, the same name that
        /// appears in every iconWebPath, and copied into each connection status event.
        /// </summary>
        private string pluginID;
        private bool connectioninProgress = false;
        private Thread listenThread;
        /// <summary>
        /// Last state the listen loop reported. Because it starts at PLAYING, the first change the
        /// loop can report is a stop, and a start is raised only after that.
        /// </summary>
        private playbackStatus playStatus = playbackStatus.PLAYING;
        private bool listenForMediaPlayer = false;
        public bool getposterlistfromlibrary = false;
        public bool onlygetrecentfromlibrary = true;
       
        private string ServerAddress;
        private int ServerPort;
        private int priority;
        public const string TMDbApiKey = "YOUR_TMDB_API_KEY";
        private string ApplicationVersion;
        private bool active;
        /// <summary>
        /// Duration seen on the previous getPlayerProgress call; a different value is taken to mean
        /// new media and raises a started event.
        /// </summary>
        private double medialength = 0;

        private MediaPlayerSettings pluginSettings = new MediaPlayerSettings();

        Quamevik player;
        /// <summary>
        /// null means no lookup has run yet, an empty string means a lookup ran and found no host,
        /// and any other text is the cached host description that the host-property methods reuse.
        /// </summary>
        private string persitconnectedhost = null;

        private string filename = "";

        /// <summary>
        /// Cached now-playing details that getNowPlaying returns unchanged until the player reports
        /// a different item.
        /// </summary>
        private PosterDisplayObject pdo = new PosterDisplayObject();

        private Thread listenthread = null;
        private bool _listen = true;

        private int secsRemaining = 0;
        private bool isPlaying = false;
        System.Timers.Timer secsTimer = new System.Timers.Timer(1000);
        private string ConfigRootLocation;

        private bool testcomplete = false;
        private string testdevicename = "";
        private string testdevicetype = "";
        private string testdeviceip = "";

        /// <summary>
        /// Written to config.xml only when no file exists. Its settingname values must match the
        /// cases in loadSettings or they are ignored. Its priority of 2 differs from the value
        /// loadSettings falls back to on a parse failure, which is 10.
        /// </summary>
        private const string defaultconf =
        "<?xml version=\"1.0\"?>\r\n" +
        "<settings>\r\n" +
        "  <setting>\r\n" +
        "    <settingorder>0</settingorder>\r\n" +
        "    <datatype>bool</datatype>\r\n" +
        "    <settingname>active</settingname>\r\n" +
        "    <settingdescription>Indicates whether this plugin should be active</settingdescription>\r\n" +
        "    <settingdata>false</settingdata>\r\n" +
        "  </setting>\r\n" +
        "  <setting>\r\n" +
        "    <settingorder>1</settingorder>\r\n" +
        "    <datatype>int</datatype>\r\n" +
        "    <settingname>priority</settingname>\r\n" +
        "    <settingdescription>Plugin Priority. A lower Value indicates a higher priority.</settingdescription>\r\n" +
        "    <settingdata>2</settingdata>\r\n" +
        "  </setting>\r\n" +
        "  <setting>\r\n" +
        "    <settingorder>2</settingorder>\r\n" +
        "    <datatype>string</datatype>\r\n" +
        "    <settingname>playeraddress</settingname>\r\n" +
        "    <settingdescription>IP address of the Quamevik Player</settingdescription>\r\n" +
        "    <settingdata>192.168.0.100</settingdata>\r\n" +
        "  </setting>\r\n" +
        "  <setting>\r\n" +
        "    <settingorder>3</settingorder>\r\n" +
        "    <datatype>int</datatype>\r\n" +
        "    <settingname>port</settingname>\r\n" +
        "    <settingdescription>Network port the Quamevik API is running on</settingdescription>\r\n" +
        "    <settingdata>9529</settingdata>\r\n" +
        "  </setting>\r\n" +
        "  <setting>\r\n" +
        "  <settingorder>4</settingorder>\r\n" +
        "    <datatype>bool</datatype>\r\n" +
        "    <settingname>uselibrary</settingname>\r\n" +
        "    <settingdescription>Indicates whether this plugin should be used to populate the poster list from the movie library.</settingdescription>\r\n" +
        "    <settingdata>False</settingdata>\r\n" +
        "  </setting>\r\n" +
        "<setting>\r\n" +
        "  <settingorder>5</settingorder>\r\n" +
        "    <datatype>int</datatype>\r\n" +
        "    <settingname>pollingfrequency</settingname>\r\n" +
        "    <settingdescription>Setting in seconds for how often the player status should be checked. More frequent polling uses more system resources, but will react faster to playback changes.</settingdescription>\r\n" +
        "    <settingdata>5</settingdata>\r\n" +
        "  </setting>\r\n" +
        "</settings>";

        private string devicename;

        private string conecteddeviceip;
        /// <summary>
        /// Last device info fetched. It is null until a lookup succeeds, which is why the listen
        /// loop reads its ip through the null-conditional operator.
        /// </summary>
        private DeviceInfo quamevikDevice;

        #endregion

        #region Public

        public bool tcpConnected { get; internal set; }
        public bool isActive()
        {
            return active;
        }
        public bool getlistfromlibrary()
        {
            return getposterlistfromlibrary;
        }

        /// <summary>
        /// Builds a per-version, per-instance config folder under configRootPath and seeds it with
        /// the default settings. This must run before loadSettings, which reads ConfigRootLocation.
        /// </summary>
        public void setPluginConfigLocation(string configRootPath, int instance)
        {
            string suffix = "";
            if (instance > 0)
                suffix = "_" + instance;

            ConfigRootLocation = Path.Combine(configRootPath, "QUAMEVIK_" + Assembly.GetExecutingAssembly().GetName().Version + suffix);
            if (!Directory.Exists(ConfigRootLocation))
            {
                Directory.CreateDirectory(ConfigRootLocation);
            }
            string filename = Path.Combine(ConfigRootLocation, "config.xml");
            // The default is written only when the file is absent, so edits to an existing config
            // survive restarts. This local filename hides the field of the same name.
            if (!File.Exists(filename))
            {
                File.WriteAllText(filename, defaultconf);
            }
        }

        /// <summary>
        /// Has no await, so it runs synchronously on the caller's thread. Each call replaces the
        /// shared player with a new client. It returns a zeroed progress on a non-200 status or any
        /// error, and may raise started or stopped events as a side effect.
        /// </summary>
        public async Task<playerProgress> getPlayerProgress()
        {
            
            player = new Quamevik(ServerAddress, ServerPort);
            double progress = 0;
            playerProgress pp = new playerProgress(progress, new DateTime(), new DateTime(), "", "");
            try
            {
                PlayStatus ps = player.getPlayStatus();

                // Any status other than 200 is treated as nothing playing: a stop is raised and
                // the zeroed progress is returned.
                if (ps.status != 200)
                {
                    playbackEventArgs pea = new playbackEventArgs();
                    pea.status = playbackStatus.STOPPED;
                    OnPlaybackStopped(pea);
                    return pp;
                }
                // The reported duration and position are divided by 1000, and the TimeSpans below
                // use the results as seconds. position is the played fraction from 0 to 1.
                double duration = ps.video.duration / 1000;
                double position = (ps.video.currentPosition / 1000) / (ps.video.duration / 1000);
                double length = ps.video.duration / 1000;
                // A duration that differs from the last call means new media. For example, going
                // from 0 to 7200 raises started, and going from 7200 to 0 raises stopped. Either
                // way medialength is updated, so the event fires only once per change.
                if (duration != medialength)
                {
                    // A zero duration means nothing is loaded, so stopped fires instead of started.
                    if (duration == 0)
                    {
                        playbackEventArgs pea = new playbackEventArgs();
                        pea.status = playbackStatus.STOPPED;
                        OnPlaybackStopped(pea);
                    }
                    medialength = duration;
                    playbackEventArgs e = new playbackEventArgs();
                    e.status = playbackStatus.PLAYING;
                    if (duration != 0)
                        OnPlaybackStarted(e);
                }

                // Near the end counts as finished. At 7178 of 7200 the fraction is about 0.99694
                // and nothing fires; at 7179 it is about 0.99708 and stopped is raised on this and
                // every later poll until the position changes.
                if (position >= 0.997)
                {
                    playbackEventArgs pea = new playbackEventArgs();
                    pea.status = playbackStatus.STOPPED;
                    OnPlaybackStopped(pea);
                }

                pp.progress = position * 100;

                // Example: fraction 0.25 of a 7200-second film gives 1800 s played, so movieStart
                // is now minus 30 minutes and finishTime is movieStart plus 2 hours, which is now
                // plus 90 minutes.
                TimeSpan timeinmovie = new TimeSpan(0, 0, (int)(position * (int)length));

                Console.WriteLine("postion: " + position);
                Console.WriteLine("length: " + length);
                TimeSpan total = new TimeSpan(0, 0, (int)length);
                DateTime movieStart = DateTime.Now.Subtract(timeinmovie);
                pp.finishTime = movieStart.Add(total);
                pp.startTime = movieStart;


                // Kept in its own try so a failed details call loses only the IMDb id, not the
                // progress and times already set.
                try
                {
                    pp.file = player.getNowPlayingMovie().aggregation.imdbId;
                }
                catch (Exception exp)
                {
                    Console.WriteLine("Error in GetPlayer Progress - " + exp.Message);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetPlayer Progress - " + ex.Message);
                pp.progress = 0;
                pp.startTime = new DateTime();
                pp.finishTime = new DateTime();
            }
            // The time and Finish time are calculated based on the CPU clock rather than the internal clock of the Player. 


            return pp;
        }

        /// <summary>
        /// Looks up and caches a host description, raising a connection status event whenever the
        /// cached state changes or a cached value is reused. A player that is missing or not
        /// connected on the first call marks the state as changed with an empty host.
        /// </summary>
        public async Task<string> getConnectedHostProperties_old()
        {
            bool changed = false;
            string connectedto = "";

            InitInterface();
            // InitInterface has just replaced player, so this checks whether the fresh client
            // reports a connection.
            if (player == null || !player.isConnected())
            {
                if (persitconnectedhost == null)
                {
                    changed = true;
                }
                persitconnectedhost = "";
            }

            if ((persitconnectedhost == null || persitconnectedhost == "") && !changed)
            {
                try
                {
                    int tries = 2;

                    int t = 0;
                    // Tries at most twice, sleeping 2 s after each try, so the call can block for
                    // up to 4 s. Once conecteddeviceip is set it keeps its value, so later calls
                    // skip the lookup entirely.
                    while (conecteddeviceip == null && t < tries)
                    {

                        quamevikDevice = player.getDeviceInfo();

                        conecteddeviceip = quamevikDevice.ip;
                        Thread.Sleep(2000);
                        t++;

                    }

                    if (player != null && player.isConnected())
                    {
                        try
                        {
                            // The middle condition is never null, so the result is the device
                            // model when it is set and the device ip otherwise.
                            connectedto = quamevikDevice.model != null ? quamevikDevice.model : (" " + " | " + quamevikDevice.ip) != null ? quamevikDevice.ip : " ";
                            persitconnectedhost = connectedto;
                            changed = true;
                        }
                        catch
                        {
                            persitconnectedhost = "";
                            connectedto = "";
                            changed = true;
                        }
                    }
                    else
                    {
                        // When the player is not connected, changed becomes true only if the
                        // cached host was already equal to the (empty) result.
                        changed = persitconnectedhost == connectedto;
                        persitconnectedhost = "";
                        connectedto = "";

                    }
                }
                catch { }
            }
            else
            {
                connectedto = persitconnectedhost;
                changed = true;
            }

            // The event reports the host text together with the client's own isConnected answer
            // and the icon that matches it.
            if (changed)
            {

                connectionStatusEventArgs ar = new connectionStatusEventArgs();
                ar.pluginID = pluginID;

                ar.isConnected = false;
                ar.connectedHostProperties = "";
                string iconfile = "";
                ar.connectedHostProperties = connectedto;
                ar.isConnected = player == null ? false : player.isConnected();
                if (ar.isConnected)
                {
                    iconfile = "icon_connected.png";
                }
                else
                {
                    iconfile = "icon_disconnected.png";
                }
                try
                {
                    // The icon is looked for beside the plugin assembly. iconWebPath is set even
                    // when the file is missing, in the form plugins/<assembly folder name>/<icon
                    // file>.
                    String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    string path = Uri.UnescapeDataString(uri.Path);
                    string dir = new FileInfo(path).DirectoryName;
                    string file = Path.Combine(dir, iconfile);
                    if (File.Exists(file))
                    {
                        ar.icon = Image.FromFile(file);
                    }
                    ar.iconWebPath = "plugins/" + new DirectoryInfo(dir).Name + "/" + iconfile;
                }
                catch
                {

                }
                OnMediaPlayerConnectionStatusChanged(ar);
            }


            return connectedto;

        }

        /// <summary>
        /// Reinitialises the client, fetches device info and raises one connection status event
        /// with a matching icon. On any failure it raises a disconnected event instead and returns
        /// an empty string.
        /// </summary>
        public async Task<string> getConnectedHostProperties()
        {
            string connectedTo = "";
            try
            {
                InitInterface();

                quamevikDevice = player.getDeviceInfo();
                // Missing parts become a space. For example, a model M1 with a null ip gives "M1 |
                // ".
                connectedTo = ((quamevikDevice.model != null ? quamevikDevice.model : " ") + " | " + (quamevikDevice.ip != null ? quamevikDevice.ip : " "));

                //fire an event to update the gui and connection icon
                connectionStatusEventArgs ar = new connectionStatusEventArgs();
                ar.pluginID = pluginID;

                string iconfile = "";
                ar.connectedHostProperties = connectedTo;
                // Connection is judged by the device reporting an ip, not by asking the client
                // whether it is connected.
                ar.isConnected = !string.IsNullOrEmpty(quamevikDevice.ip);
                if (ar.isConnected)
                {
                    iconfile = "icon_connected.png";
                }
                else
                {
                    iconfile = "icon_disconnected.png";
                }
                try
                {
                    String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    string path = Uri.UnescapeDataString(uri.Path);
                    string dir = new FileInfo(path).DirectoryName;
                    string file = Path.Combine(dir, iconfile);
                    if (File.Exists(file))
                    {
                        ar.icon = Image.FromFile(file);
                    }
                    ar.iconWebPath = "plugins/" + new DirectoryInfo(dir).Name + "/" + iconfile;
                }
                catch
                {

                }
                OnMediaPlayerConnectionStatusChanged(ar);
            }
            catch
            {
                // The client is reset again before reporting the failure, so the next call starts
                // with a fresh one.
                InitInterface();

                //fire an event to update the gui and connection icon
                connectionStatusEventArgs ar = new connectionStatusEventArgs();
                ar.pluginID = pluginID;

                string iconfile = "";
                ar.connectedHostProperties = "";
                ar.isConnected = false;
                iconfile = "icon_disconnected.png";
                try
                {
                    String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    string path = Uri.UnescapeDataString(uri.Path);
                    string dir = new FileInfo(path).DirectoryName;
                    string file = Path.Combine(dir, iconfile);
                    if (File.Exists(file))
                    {
                        ar.icon = Image.FromFile(file);
                    }
                    ar.iconWebPath = "plugins/" + new DirectoryInfo(dir).Name + "/" + iconfile;
                }
                catch
                {

                }
                OnMediaPlayerConnectionStatusChanged(ar);
            }
            return connectedTo;
        }

        /// <summary>
        /// Replaces the shared player with a new client for the current ServerAddress and
        /// ServerPort, which loadSettings fills in. It returns true in every case.
        /// </summary>
        public bool InitInterface()
        {
            player = new Quamevik(ServerAddress, ServerPort);
            return true;            
        }

        private void player_deviceInfoChanged(object sender, EventArgs e)
        {
        }

        private void player_playStatusChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns true only when the status is 200 and the position is past 0, so a paused film
        /// midway through still counts as playing.
        /// </summary>
        public bool isMediaPlaying()
        {
            bool _return = false;
            PlayStatus ps = player.getPlayStatus();

            try
            {
                if (ps.status == 200 && ps.video.currentPosition > 0)
                {
                    _return = true;
                }

            }
            catch { }


            return _return;
        }

        public int getPriority()
        {
           return priority;
        }

        /// <summary>
        /// Returns the same list object that buildLibrary clears and refills, so callers see later
        /// rebuilds.
        /// </summary>
        public List<posterListObject> getPosterLibrary()
        {
            return library;
        }

        /// <summary>
        /// Returns the cached details unless the player reports a titled item whose name differs
        /// from pdo.filename. In that case it rebuilds them from the player and TMDb; an untitled
        /// item falls back to its raw name.
        /// </summary>
        public PosterDisplayObject getNowPlaying()
        {
            VideoDetails details = player.getNowPlayingMovie();
          
            if (details.aggregation.title != null && details.name != pdo.filename)
            {
                pdo = new PosterDisplayObject();
                pdo.title = details.aggregation.title != null ? details.aggregation.title : "";
                pdo.header = PosterDisplayHeader.movie;
                try
                {
                    // This first tagline is a placeholder that the TMDb tagline replaces when the
                    // lookup finds the movie.
                    pdo.tagline = pdo.title + " (" + pdo.year + ")";
                }
                catch {
                    pdo.tagline = pdo.title;
                }

                pdo.filename = details.aggregation.title != null ? details.aggregation.title : ""; 

                try
                {
                    // A null result or a lookup error leaves only the title, header, tagline and
                    // filename set.
                    TmdbMovie m = tmdb.GetMovieByIMDB(details.aggregation.imdbId, "");
                    if (m != null)
                    {
                        pdo.resolution = "0";
                        try
                        {
                            pdo.audioCodec = details.video.audioInfo;
                            // The checks run in order and later matches overwrite earlier ones.
                            // "Dolby TrueHD" ends as dolbytruehd, and "DTS HD" is tested before
                            // plain "DTS", so it maps to dtshd_ma rather than dca. Unmatched text
                            // is kept as reported.
                            if (details.video.audioInfo.Contains("Dolby Digital"))
                                pdo.audioCodec = "ac3";
                            if (details.video.audioInfo.Contains("TrueHD"))
                                pdo.audioCodec = "dolbytruehd";
                            if (details.video.audioInfo.Contains("DTS HD"))
                                pdo.audioCodec = "dtshd_ma";
                            else
                            if (details.video.audioInfo.Contains("DTS"))
                                pdo.audioCodec = "dca";

                            // Only these exact widths are mapped: 1920 gives "1080", 3840 gives
                            // "2160", 1280 gives "720", and 640 or 720 give "480". Any other width
                            // keeps the default "0".
                            if (details.video.width == 1920)
                                pdo.resolution = "1080";
                            else
                            if (details.video.width == 3840)
                                pdo.resolution = "2160";
                            else
                            if (details.video.width == 1280)
                                pdo.resolution = "720";
                            else
                            if (details.video.width == 640)
                                pdo.resolution = "480";
                            else
                            if (details.video.width == 720)
                                pdo.resolution = "480";
                        }
                        catch { }
                        pdo.aspectRatio = 0;
                        // A certification of PG-13 becomes mpaa_pg-13; a missing one gives an
                        // empty string.
                        pdo.mpaaRating = details.aggregation.certification != null ? "mpaa_" + details.aggregation.certification.ToLower() : "";
                        pdo.tagline = m.tagline;
                        // Only the first production company is used, and an empty list gives an
                        // empty studio.
                        pdo.studio = m.production_companies.Count > 0 ? m.production_companies[0].name : "";
                        pdo.tmdbid = m.id;
                        pdo.imdbid = m.imdb_id;
                        pdo.TmdbHomepage = m.homepage;
                        pdo.TmdbVoteCount = m.vote_count;
                        pdo.TmdbVoteAverage = m.vote_average;
                        pdo.thumbnail = m.poster_path;
                        pdo.background = m.backdrop_path;
                        pdo.plotOutline = m.overview;
                    }
                }
                catch
                {

                }

            }
            else
            {
                try
                {
                    // Falls back to the raw item name when the player has no title, so the display
                    // still shows something.
                    if (string.IsNullOrEmpty(details.aggregation.title))
                    {
                        pdo = new PosterDisplayObject();
                        pdo.title = details.name;
                        pdo.tagline = details.name;
                        pdo.filename = details.name;
                    }

                }
                catch { }
            }
            return pdo;
         
        }

        /// <summary>
        /// Status 200 with video status 1 gives PLAYING and with 0 gives PAUSED. Any other value, a
        /// non-200 status or an error gives STOPPED.
        /// </summary>
        public playbackStatus getPlaybackStatus()
        {
            playbackStatus ps = playbackStatus.STOPPED;
            try
            {
                PlayStatus status = player.getPlayStatus();
                if (status.status == 200)
                {
                    if (status.video.status == 1)
                    {
                        ps = playbackStatus.PLAYING;
                    }
                    if (status.video.status == 0)
                    {
                        ps = playbackStatus.PAUSED;
                    }
                }

            }
            catch { }
            return ps;
        }

        /// <summary>
        /// Downloads the poster and backdrop from the player's own web server by item id, plus the
        /// logo from the URL in the details. Any image that fails to download is left unset.
        /// </summary>
        public MediaArtwork getNowPlayingArtwork()
        {
            MediaArtwork ma = new MediaArtwork();
            VideoDetails details = player.getNowPlayingMovie();
            int itemid = details.id;
            string posterurl = "";
            string backdropurl = "";
            string logourl = "";
            try
            {
                posterurl = "http://" + ServerAddress + ":" + ServerPort + "/QuamevikPoster/getFile/getPoster?id=" + itemid;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                Console.WriteLine(posterurl);

            }
            try
            {
                backdropurl = "http://" + ServerAddress + ":" + ServerPort + "/QuamevikPoster/getFile/getBackdrop?id=" + itemid;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                Console.WriteLine(backdropurl);

            }
            try
            {
                // Unlike the poster and backdrop, the logo URL comes straight from the player's
                // details.
                logourl = details.aggregation.logo;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                Console.WriteLine(logourl);

            }
            WebClient wc = null;
            // Each image has its own try, so a failed fetch leaves only that image unset. Each
            // image keeps its own memory stream, which GDI+ reads for the image's lifetime.
            try
            {
                wc = new WebClient();
                Stream s = new MemoryStream(wc.DownloadData(posterurl));
                ma.posterImage = Image.FromStream(s);
                wc.Dispose();
            }
            catch {
                wc.Dispose();
                Console.WriteLine("Error " + posterurl);
            }

            try
            {
                wc = new WebClient();
                Stream s = new MemoryStream(wc.DownloadData(backdropurl));
                ma.fanartImage = Image.FromStream(s);
                wc.Dispose();
            }
            catch
            {
                wc.Dispose();
                Console.WriteLine("Error " + backdropurl);
            }

            try
            {
                wc = new WebClient();
                Stream s = new MemoryStream(wc.DownloadData(logourl));
                ma.logoImage = Image.FromStream(s);
                wc.Dispose();
            }
            catch
            {
                wc.Dispose();
                Console.WriteLine("Error " + logourl);
            }

            return ma;
        }
       
        public event EventHandler PlaybackStarted;
        protected virtual void OnPlaybackStarted(EventArgs e)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave it null. The other raise methods follow the same pattern.
            EventHandler handler = PlaybackStarted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler PlaybackStopped;
        protected virtual void OnPlaybackStopped(EventArgs e)
        {
            EventHandler handler = PlaybackStopped;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<EventArgs> AddToLog;

        public event EventHandler mediaPlayerConnectionStatusChanged;
        protected virtual void OnMediaPlayerConnectionStatusChanged(EventArgs e)
        {
            EventHandler handler = mediaPlayerConnectionStatusChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler testMediaPlayerConnectionStatusChanged;
        protected virtual void OnTestMediaPlayerConnectionStatusChanged(EventArgs e)
        {
            EventHandler handler = testMediaPlayerConnectionStatusChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void startListening()
        {
            listen();
        }

        public void stopListening()
        {
            stoplistenanddisconnect();
        }

        /// <summary>
        /// Sets _listen before starting the thread, so a stop issued earlier does not end the new
        /// loop.
        /// </summary>
        public void listen()
        {
            _listen = true;
            listenthread = new Thread(listenForMediaPlayerNotifications);
            listenthread.Start();


        }
        /// <summary>
        /// Clearing _listen is what actually ends the polling loop in
        /// listenForMediaPlayerNotifications.
        /// </summary>
        public void stoplistenanddisconnect()
        {
            _listen = false;
            if (listenthread != null)
            {
                try
                {
                    // The loop below ends once _listen is cleared. Abort is not supported on .NET,
                    // and that exception, like the one from a finished thread, is swallowed.
                    listenthread.Abort();
                }
                catch { }
            }


        }


        /// <summary>
        /// Does the same as stoplistenanddisconnect; testConnection calls it to pause polling
        /// during a test.
        /// </summary>
        public void stoplisten()
        {
            _listen = false;
            if (listenthread != null)
            {
                try
                {
                    listenthread.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Body of the listen thread. It first reports the connection state once, then turns polled
        /// play status into started and stopped events.
        /// </summary>
        private async void listenForMediaPlayerNotifications()
        {

            connectionStatusEventArgs _arg = new connectionStatusEventArgs();
            _arg.ipAddress = "";
            // async methods without an await complete synchronously, so Result returns at once.
            // getConnectedHostProperties raises its own status event, so listeners see two status
            // events when listening starts.
            _arg.connectedHostProperties = getConnectedHostProperties().Result;
            // The first event repeats what the host lookup found, with the matching icon.
            _arg.isConnected = !string.IsNullOrEmpty(quamevikDevice?.ip);
            string iconfile = _arg.isConnected ? "icon_connected.png" : "icon_disconnected.png";
            _arg.pluginID = pluginID;

            try
            {
                String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string dir = new FileInfo(path).DirectoryName;
                string file = Path.Combine(dir, iconfile);
                if (File.Exists(file))
                {
                    _arg.icon = Image.FromFile(file);
                }
                _arg.iconWebPath = "plugins/" + new DirectoryInfo(dir).Name + "/" + iconfile;
            }
            catch
            {

            }
            OnMediaPlayerConnectionStatusChanged(_arg);
            
            // This loop runs until stopListening clears _listen. It polls every second and does
            // not use pollingFrequency.
            while (_listen)
            {

                try
                {
                    // Only changes to PLAYING or STOPPED are reported. PAUSED matches neither
                    // branch, so playStatus keeps its value and a resume after a pause raises
                    // nothing.
                    if (playStatus != playbackStatus.PLAYING && getPlaybackStatus() == playbackStatus.PLAYING)
                    {
                        playStatus = playbackStatus.PLAYING;
                        playbackEventArgs e = new playbackEventArgs();
                        e.status = playbackStatus.PLAYING;
                        OnPlaybackStarted(e);
                    }
                    else if (playStatus != playbackStatus.STOPPED && getPlaybackStatus() == playbackStatus.STOPPED)
                    {
                        playStatus = playbackStatus.STOPPED;
                        playbackEventArgs e = new playbackEventArgs();
                        e.status = playbackStatus.STOPPED;
                        OnPlaybackStopped(e);
                    }
                    Thread.Sleep(1000);
                }
                catch { }
            }
          



        }

        /// <summary>
        /// Loads config.xml from ConfigRootLocation into the fields the other methods use, so
        /// setPluginConfigLocation must run first. pluginID comes from the assembly folder name.
        /// </summary>
        public void loadSettings()
        {

            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(codeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            string dir = new FileInfo(path).DirectoryName;

            pluginID = new DirectoryInfo(dir).Name;

            List<MediaPlayerSetting> settings = MediaPlayerSettings.getSettingsFromFile(ConfigRootLocation);
            pluginSettings.settingsList = settings;
            pluginSettings.pluginName = "Quamevik";
            pluginSettings.fileLocation = ConfigRootLocation;
            pluginSettings.plugin = this;

            // Each setting has its own try, so one bad entry is logged and skipped without
            // stopping the rest. Names with no matching case are ignored.
            foreach (MediaPlayerSetting setting in settings)
            {
                try
                {
                    switch (setting.settingName)
                    {
                        case "active":
                            // Boolean settings compare lowercased text with "true": "True" enables
                            // the setting, while "yes" or "1" leave it disabled.
                            active = setting.settingData.ToLower() == "true";
                            break;
                        case "priority":
                            try
                            {
                                priority = Convert.ToInt32(setting.settingData);
                            }
                            catch { priority = 10; }
                            break;
                        case "playeraddress":
                            ServerAddress = setting.settingData;
                            break;
                        case "port":
                            try
                            {
                                ServerPort = Convert.ToInt32(setting.settingData);
                            }
                            catch { ServerPort = 9529; }
                            break;
                        case "uselibrary":
                            this.getposterlistfromlibrary = setting.settingData.ToLower() == "true";
                            break;
                        case "onlyrecent":
                            // onlyrecent is not in the default config, so onlygetrecentfromlibrary
                            // keeps its initial true unless the file adds that setting.
                            onlygetrecentfromlibrary = setting.settingData.ToLower() == "true";
                            break;
                        case "pollingfrequency":
                            try
                            {
                                pollingFrequency = Convert.ToInt32(setting.settingData);
                            }
                            catch
                            {
                                pollingFrequency = 5;
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {

                    Console.WriteLine("Error Loading Setting. " + ex.Message);
                }
            }

        }

        /// <summary>
        /// Commands are matched case-insensitively. build_library rebuilds the poster library and
        /// returns, for example, "Found 42 movies."; test_connection and any other command return
        /// an empty string.
        /// </summary>
        public string executeCommand(string command, string[] args)
        {
            string _return = "";
            switch (command.ToLower())
            {
                case "test_connection":
                    break;
                default:
                    break;
            }

            switch (command.ToLower())
            {
                case "build_library":
                    buildLibrary();
                    _return = "Found " + library.Count() + " movies.";
                    break;
                default:
                    break;
            }

            return _return;
        }

        public MediaPlayerSettings getSettings()
        {
            return pluginSettings;
        }

        /// <summary>
        /// Tests the address and port from the settings passed in, not the stored ones, using a
        /// separate client, then restarts listening on the stored settings. The result and message
        /// are also raised through testMediaPlayerConnectionStatusChanged.
        /// </summary>
        public PluginTestResult testConnection(MediaPlayerSettings settings)
        {

            stoplisten();

            bool _return = false;
            string _returnMessage = "";

            string address = "";
            int port = 0;

            foreach (MediaPlayerSetting setting in settings.settingsList)
            {
                switch (setting.settingName)
                {
                    case "playeraddress":
                        address = setting.settingData;
                        break;
                    case "port":
                        // Convert.ToInt32 is not guarded here, so a port that is not a number
                        // throws out of the method.
                        port = Convert.ToInt32(setting.settingData);
                        break;

                    default:
                        break;
                }


            }

            testcomplete = false;
            testdevicename = "";
            testdevicetype = "";
            testdeviceip = "";
            
            Quamevik testplayer = new Quamevik(address, port);
            DeviceInfo testdevice = testplayer.getDeviceInfo();
            testdevicename = testdevice.model;
            testdevicetype = testdevice.firmware;
            testdeviceip = testdevice.ip;
            // Called directly rather than by an event, so testcomplete is decided once from the
            // single device lookup above.
            testplayer_deviceInfoChanged(testplayer, EventArgs.Empty);
            // Restarts polling, which stoplisten paused at the top of this method.
            this.listen();
            try
            {
                int tries = 2;
                int t = 0;
                // These loops only count; they wait for nothing.
                while (testdeviceip == null && t < tries)
                {
                    t++;
                }
                t = 0;
                while (testdevicename == null && t < tries)
                {
                    t++;
                }
                t = 0;
                while (testdevicetype == null && t < tries)
                {
                    t++;
                }

            }
            catch { }

            // When testcomplete is already true, the loop exits after its first 500 ms sleep with
            // a "name | firmware | ip" message. Otherwise it runs all 20 rounds, about 10 s, and
            // returns the "Unable to get device details" message while still reporting success.
            if (testplayer.isConnected())
            {
                _return = true;
                int tries = 20;
                int t = 0;
                bool completed = false;
                while (!completed && t < tries)
                {
                    t++;
                    if (testcomplete)
                    {
                        completed = true;
                        _returnMessage = testdevicename + " | " + testdevicetype + " | " + testdeviceip;
                    }
                    else
                    {
                        _returnMessage = "Unable to get device details. Name: " + (testdevicename != null ? testdevicename : "") + " | Type: " + (testdevicetype != null ? testdevicetype : "") + " | Address: " + (testdeviceip != null ? testdeviceip : "");
                    }
                    Thread.Sleep(500);
                }
            }
            else
            {
                _return = false;
                _returnMessage = "";
            }


            // The test event carries no pluginID or icon, only the outcome and the message.
            connectionStatusEventArgs arg = new connectionStatusEventArgs();
            arg.isConnected = _return;
            arg.connectedHostProperties = _returnMessage;
            OnTestMediaPlayerConnectionStatusChanged(arg);

            return new PluginTestResult(_return, _returnMessage);

        }

        /// <summary>
        /// Marks the test complete only when model, firmware and ip are all non-empty. It never
        /// clears the flag; testConnection resets it before each test.
        /// </summary>
        private void testplayer_deviceInfoChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.testdevicename) && !string.IsNullOrEmpty(testdevicetype) && !string.IsNullOrEmpty(testdeviceip))
            {
                testcomplete = true;
            }
        }

        /// <summary>
        /// Reuses the cached host description without contacting the device. When nothing is cached
        /// and nothing has changed, it returns an empty string and raises no event.
        /// </summary>
        public async Task<string> getTestConnectedHostProperties()
        {
            bool changed = false;
            string connectedto = "";

            if (player == null || !player.isConnected())
            {
                if (persitconnectedhost == null)
                {
                    changed = true;
                }
                persitconnectedhost = "";
            }

            if ((persitconnectedhost == "" || persitconnectedhost == null) && !changed)
            {

            }
            else
            {
                connectedto = persitconnectedhost;
                changed = true;
            }

            if (changed)
            {

                connectionStatusEventArgs ar = new connectionStatusEventArgs();
                ar.pluginID = pluginID;

                ar.isConnected = false;
                ar.connectedHostProperties = "";
                string iconfile = "";
                ar.connectedHostProperties = connectedto;
                // The connected flag comes from the current client, not from the cached text.
                ar.isConnected = player == null ? false : player.isConnected();
                iconfile = ar.isConnected ? "icon_connected.png" : "icon_disconnected.png";
               
                try
                {
                    String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    string path = Uri.UnescapeDataString(uri.Path);
                    string dir = new FileInfo(path).DirectoryName;
                    string file = Path.Combine(dir, iconfile);
                    if (File.Exists(file))
                    {
                        ar.icon = Image.FromFile(file);
                    }
                    ar.iconWebPath = "plugins/" + new DirectoryInfo(dir).Name + "/" + iconfile;
                }
                catch
                {

                }
                OnMediaPlayerConnectionStatusChanged(ar);
            }


            return connectedto;

        }

        bool buildlibrary = true;
        /// <summary>
        /// Shared poster list returned by getPosterLibrary and rebuilt in place by buildLibrary.
        /// </summary>
        List<posterListObject> library = new List<posterListObject>();

        /// <summary>
        /// Rebuilds the poster library from the player and raises LibraryUpdated. It uses the
        /// shared player, so InitInterface or another call that sets player must have run first.
        /// </summary>
        private void buildLibrary()
        {
            library.Clear();
            try
            {
                // Every movie on the player, with its imdb id from the details call.
                foreach (SearchResultMovies movie in player.searchVideo("").movies)
                {
                    // Each movie needs its own details call to get the IMDb id, so a player with N
                    // movies takes N + 1 requests.
                    VideoDetails details = player.getVideoDetails(movie.aggregation.id);
                    string posterurl = "http://" + ServerAddress + ":" + ServerPort + "/QuamevikPoster/getFile/getPoster?id=" + movie.aggregation.id;
                    library.Add(new posterListObject(details.aggregation.imdbId, movie.aggregation.name, pluginID, posterurl));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error building library. " + ex.Message);
            }
            // The event fires even after an error, carrying whatever entries were added before the
            // failure.
            pluginLibraryEventArgs e = new pluginLibraryEventArgs();
            e.library = library;
            OnLibraryUpdated(e);
        }

        public event EventHandler LibraryUpdated;
        protected virtual void OnLibraryUpdated(EventArgs e)
        {
            EventHandler handler = LibraryUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
