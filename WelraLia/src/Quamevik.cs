/*
 * Talks to a media device over HTTP at the host and port given to the constructor. Each fetch
 * method builds a URL from those two values, downloads JSON with WebClient, parses it with
 * Newtonsoft's JObject and copies named fields into a freshly built result object that it returns.
 * Download and parse failures are caught without output and return the object as constructed; a
 * failing field cast prints a message and keeps the fields already copied. getNowPlayingMovie
 * chains getPlayStatus, searchVideo and getVideoDetails to turn the playing title into library
 * details. The only state shared between calls is the address and _deviceInfo, which getDeviceInfo
 * replaces and isConnected reads.
 */
using MediaPlayerInterface;
using Newtonsoft.Json.Linq;
using System;
using System.Net;


namespace WelraLia
{
    /// <summary>
    /// Holds no open connection; every call makes its own requests, so results reflect the device
    /// at the moment of the call.
    /// </summary>
    public class Quamevik 
    {
        /// <summary>
        /// Public and mutable. It is replaced by getDeviceInfo.
        /// </summary>
        public DeviceInfo _deviceInfo;
        public string _playingTitlename;

        /// <summary>
        /// The class is not partial and has one constructor, which overwrites both of these initial
        /// values before any method can use them.
        /// </summary>
        private string hostaddress="";
        private int tcpPort = 9529;

        /// <summary>
        /// The host is pasted between the scheme and ":port" in every URL, so it must be a bare
        /// host name or address with no scheme or path. Nothing is checked or contacted here; the
        /// first request happens on the first method call.
        /// </summary>
        public Quamevik(string host,int port)
        {
            hostaddress = host;
            tcpPort = port;
        }

        /// <summary>
        /// The first call fills _deviceInfo from the device. A call returns true when the stored ip
        /// has at least 2 characters. A failed fetch still leaves an empty DeviceInfo, whose ip is
        /// never set, so later calls keep returning false until something refreshes _deviceInfo.
        /// </summary>
        public bool isConnected()
        {
            
            // The recursion goes at most one level deep: getDeviceInfo assigns a new DeviceInfo
            // before it downloads anything, so the inner call always takes one of the two branches
            // below.
            if (_deviceInfo == null)
            {
                // Ping device
                getDeviceInfo(); // set device info on first call
                // _deviceInfo is never null after getDeviceInfo, so this checks the fresh info.
                return isConnected();
            }
            else if ((_deviceInfo.ip != null) && (_deviceInfo.ip.Length > 1))
            {
                return true;
            } 
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces _deviceInfo on every call, so earlier information is discarded even when the
        /// new request fails. The caller gets the same instance that isConnected later inspects.
        /// </summary>
        public DeviceInfo getDeviceInfo()
        {
            // URI schemes are case-insensitive, so "Http" is treated as http.
            string url = "Http://"+ hostaddress + ":" + this.tcpPort +"/QuamevikControlCenter/getModel";
            // A new WebClient is created and disposed for each call; no client or connection is
            // reused between calls.
            using (var wc = new System.Net.WebClient())
            {
                var json = string.Empty;
                
                try
                {                    
                   // The new DeviceInfo is assigned before the download so that _deviceInfo is
                   // non-null even when the request throws; isConnected depends on this to end its
                   // recursion.
                   _deviceInfo = new DeviceInfo();
                    // DownloadString throws on connection errors and non-success HTTP responses;
                    // the outer catch below swallows these without logging, and the empty
                    // DeviceInfo is returned.
                    json = wc.DownloadString(url);

                    // Parse throws if the body is not a JSON object, for example when it is an
                    // array or plain text; the outer catch swallows that as well.
                    JObject quamevikObj = JObject.Parse(json);
                    // Count is the number of top-level properties, so an empty object "{}" skips
                    // the copy and leaves every field at its default.
                    if (quamevikObj.Count  > 0)
                    {
                        try
                        {
                            // Fields are copied in order and a failing cast stops the copy. The
                            // string casts yield null for a missing key, but the int and bool
                            // casts throw when their key is missing or null. If "status" alone is
                            // missing, nothing after it is read.
                            _deviceInfo.status = (int)quamevikObj["status"];
                            _deviceInfo.model = (string)quamevikObj["model"];
                            _deviceInfo.ip = (string)quamevikObj["ip"];
                            _deviceInfo.net_mac = (string)quamevikObj["net_mac"];
                            _deviceInfo.wif_mac = (string)quamevikObj["wif_mac"];
                            _deviceInfo.firmware = (string)quamevikObj["firmware"];
                            _deviceInfo.ram = (string)quamevikObj["ram"];
                            _deviceInfo.flash = (string)quamevikObj["flash"];
                            _deviceInfo.androidversion = (string)quamevikObj["androidversion"];
                            _deviceInfo.language = (string)quamevikObj["language"];
                            _deviceInfo.ableRemoteBoot = (bool)quamevikObj["ableRemoteBoot"];
                            _deviceInfo.ableRemoteShutdown = (bool)quamevikObj["ableRemoteShutdown"];
                            _deviceInfo.ableRemoteReboot = (bool)quamevikObj["ableRemoteReboot"];
                            _deviceInfo.ableRemoteSleep = (bool)quamevikObj["ableRemoteSleep"];
                            
                        }
                        catch (Exception ex)
                        {
                            // The URL is printed with the message so the device address can be
                            // seen. Fields assigned before the failing one keep their values in
                            // _deviceInfo.
                            Console.WriteLine("Error getting device info. " + ex.Message);
                            Console.WriteLine(url);
                        }
                    }

                }
                catch (Exception)
                {
                   
                }
                
            }
            // Returns the stored instance rather than a copy, so changes made through the result
            // also change what isConnected sees.
            return _deviceInfo;
        } // end gdeviceInfo

        /// <summary>
        /// Returns a new PlayStatus on each call. Its video part is filled only when the reported
        /// status is 200; otherwise only status is set, and after a failed request not even that.
        /// </summary>
        public PlayStatus getPlayStatus()
        {
            // Same host and port as getDeviceInfo, under a different path prefix.
            string url = "Http://" + hostaddress + ":" + this.tcpPort + "/QuamevikVideoPlay/getPlayStatus";
            // Created before the request so that a failed download still returns an object; its
            // status then keeps whatever value PlayStatus starts with.
            PlayStatus ps = new PlayStatus();
            using (var wc = new System.Net.WebClient())
            {
                var json = string.Empty;

                try
                {
                    json = wc.DownloadString(url);

                    JObject quamevikObj = JObject.Parse(json);
                    if (quamevikObj.Count > 0)
                    {
                        try
                        {
                            ps.status = (int)quamevikObj["status"];
                            // Only a status of 200 causes the nested "video" object to be read.
                            // getNowPlayingMovie tests the same value to decide whether anything
                            // is playing.
                            if (ps.status == 200)
                            {
                                // These writes go through ps.video, so they need PlayStatus to
                                // supply that object. A missing "video" key makes the indexer run
                                // on null and throw, which the catch below reports.
                                ps.video.status = (int)quamevikObj["video"]["status"];
                                ps.video.title = (string)quamevikObj["video"]["title"];
                                ps.video.path = (string)quamevikObj["video"]["path"];
                                // Position and duration are read as double and fps as float; int
                                // and bool casts here throw on a missing key, and the fields after
                                // the failing one stay unset.
                                ps.video.currentPosition = (double)quamevikObj["video"]["currentPosition"];
                                ps.video.duration = (double)quamevikObj["video"]["duration"];
                                ps.video.width = (int)quamevikObj["video"]["width"];
                                ps.video.height = (int)quamevikObj["video"]["height"];
                                ps.video.fps = (float)quamevikObj["video"]["fps"];
                                ps.video.formt = (string)quamevikObj["video"]["formt"];
                                ps.video.filesize = (string)quamevikObj["video"]["filesize"];
                                ps.video.bitrate = (string)quamevikObj["video"]["bitrate"];
                                ps.video.output = (string)quamevikObj["video"]["output"];
                                ps.video.subtitleInfo = (string)quamevikObj["video"]["subtitleInfo"];
                                ps.video.audioInfo = (string)quamevikObj["video"]["audioInfo"];

                            }
                            else
                            {
                            }

                        }
                        catch (Exception ex)
                        {
                            // The PlayStatus is still returned, with status and any video fields
                            // copied before the failure.
                            Console.WriteLine("Error getting play status. " + ex.Message);
                        }
                    }

                }
                catch (Exception)
                {

                }

            }
            return ps;
        }


        /// <summary>
        /// Searches the device library by title and returns a SearchResult. Only the "movies" list
        /// of the response is turned into objects; the other arrays are sized from the reported
        /// counts but never filled here.
        /// </summary>
        public SearchResult searchVideo(string title)
        {
            int alltypes = -1;
            int movies = 1;
            int tvshows = 2;
            int collections = 3;
            // Selects the type number placed in the query. Changing it to another of the locals
            // above changes what the device is asked for, but the parsing below still reads only
            // "movies".
            int searchType = movies;

            // EscapeDataString percent-encodes reserved characters, so a title such as "Alien:
            // Covenant" becomes "Alien%3A%20Covenant"; a null title is sent as an empty query. The
            // start and count parameters are fixed.
            string formedPath = "Http://" + hostaddress + ":" + this.tcpPort + "/Poster/v2/searchAggregation?q="+Uri.EscapeDataString(title ?? string.Empty)+"&type="+searchType+"&start=0&count=-1";
            // Built before the request, so a failed download or parse returns it with its arrays
            // as SearchResult constructs them; getNowPlayingMovie allows for a null movies array.
            SearchResult r = new SearchResult();
            

            using (var wc = new System.Net.WebClient())
            {
                var json = string.Empty;

                try
                {
                    json = wc.DownloadString(formedPath);

                    JObject quamevikObj = JObject.Parse(json);
                    if (quamevikObj.Count > 0)
                    {
                        try
                        {
                            // A missing int field makes its cast throw, and the arrays below are
                            // then never created.
                            r.status = (int)quamevikObj["status"];
                            r.key = (string)quamevikObj["key"];
                            r.start = (int)quamevikObj["start"];
                            r.count = (int)quamevikObj["count"];
                            r.searchType = (int)quamevikObj["searchType"];
                            r.allSize = (int)quamevikObj["allSize"];
                            r.movieSize = (int)quamevikObj["movieSize"];
                            r.tvSize = (int)quamevikObj["tvSize"];
                            r.collectionSize = (int)quamevikObj["collectionSize"];
                            // Each array gets the length the device reports for its category, not
                            // the length of the list that arrives. For example, movieSize 3
                            // creates three slots no matter how many movie entries follow.
                            r.all = new SearchResultAll[r.allSize];
                            r.movies = new SearchResultMovies[r.movieSize];
                            r.tvs = new SearchResultTvs[r.tvSize];
                            r.collections = new SearchResultCollections[r.collectionSize];


                            // A missing "movies" key casts to null and is skipped by the check
                            // below; a value that is not an array throws InvalidCastException into
                            // the catch.
                            JArray movieList = (JArray)quamevikObj["movies"];
                            if ((movieList != null) && movieList.Count > 0) // if "movies" exist
                            {
                                // Writes r.movies[i] for every list entry, so the list must not be
                                // longer than movieSize. If it is, the index throws and the catch
                                // ends parsing with the entries written so far.
                                for (int i = 0; i < movieList.Count; i++)
                                {
                                    // Each slot gets new KeyName and SearchAggregation objects
                                    // whose fields are copied from the entry at the same index.
                                    r.movies[i].keyName = new KeyName();
                                    r.movies[i].keyName.filterName = (string)movieList[i]["keyName"]["filterName"];
                                    r.movies[i].keyName.keyNumber = (string)movieList[i]["keyName"]["keyNumber"];
                                    r.movies[i].keyName.start = (string)movieList[i]["keyName"]["start"];
                                    r.movies[i].aggregation = new SearchAggregation();
                                    r.movies[i].aggregation.id = (int)movieList[i]["aggregation"]["id"];
                                    r.movies[i].aggregation.parentId = (int)movieList[i]["aggregation"]["parentId"];
                                    r.movies[i].aggregation.collectionId = (int)movieList[i]["aggregation"]["collectionId"];
                                    r.movies[i].aggregation.aggregationId = (int)movieList[i]["aggregation"]["aggregationId"];
                                    r.movies[i].aggregation.type = (int)movieList[i]["aggregation"]["type"];
                                    r.movies[i].aggregation.favor = (bool)movieList[i]["aggregation"]["favor"];
                                    // The JSON key "lock" is stored in _lock because lock is a C#
                                    // keyword; getVideoDetails does the same.
                                    r.movies[i].aggregation._lock = (bool)movieList[i]["aggregation"]["lock"];
                                    r.movies[i].aggregation.voteAverage = (double)movieList[i]["aggregation"]["voteAverage"];
                                    r.movies[i].aggregation.name = (string)movieList[i]["aggregation"]["name"];
                                    r.movies[i].aggregation.isBluRay = (bool)movieList[i]["aggregation"]["isBluRay"];
                                    r.movies[i].aggregation.is3d = (bool)movieList[i]["aggregation"]["is3d"];
                                    r.movies[i].aggregation.is4k = (bool)movieList[i]["aggregation"]["is4k"];
                                    r.movies[i].aggregation.isHdr = (bool)movieList[i]["aggregation"]["isHdr"];
                                    r.movies[i].aggregation.isFHD = (bool)movieList[i]["aggregation"]["isFHD"];
                                    r.movies[i].aggregation.is2k = (bool)movieList[i]["aggregation"]["is2k"];
                                    r.movies[i].aggregation.isHD = (bool)movieList[i]["aggregation"]["isHD"];
                                    r.movies[i].aggregation.isDvd = (bool)movieList[i]["aggregation"]["isDvd"];
                                }
                            }
                  
                        }
                        catch (Exception ex)
                        {
                            // Entries copied before the failure stay in r, and the remaining slots
                            // keep their defaults.
                            Console.WriteLine("Error getting search results. " + ex.Message);
                        }
                    }

                }
                catch (Exception)
                {

                }

            }
            return r;
        }

        /// <summary>
        /// Resolves what is playing into library details. It reads the play status, searches by the
        /// playing title, fetches details for exact-name matches until one whose aggregationId
        /// agrees is found, and attaches the live video status. An empty VideoDetails is returned
        /// when nothing is playing or nothing matches.
        /// </summary>
        public VideoDetails getNowPlayingMovie()
        {
            // This default is returned unchanged when the status is not 200 or no candidate passes
            // both checks.
            VideoDetails vd = new VideoDetails();
            // One request; a failed request leaves status at its default, which then fails the
            // test below.
            PlayStatus ps = getPlayStatus();
            
            // test currently playing
            if (ps.status == 200)
            {
                // Only movie entries of the result are compared, since searchVideo fills no other
                // list.
                SearchResult results = searchVideo(ps.video.title);
                bool isfound = false;
                // results.movies is null if the search failed before the arrays were created, and
                // then no movie is found.
                foreach (SearchResultMovies movie in results.movies ?? new SearchResultMovies[0])
                {
                    // String == is an ordinal, case-sensitive comparison, so "alien" will not
                    // match "Alien". Once isfound is true, later matches cost no further requests.
                    // For example, with two exact matches, the second is fetched only if the first
                    // fails the aggregationId check.
                    if ((isfound == false) && (movie.aggregation.name == ps.video.title)) // if name exact match, will return more than 1 item with same name - may be parts for one movie or diff editions. May not be correct results though
                    {
                        // A separate request per candidate; a failed fetch returns a default
                        // VideoDetails, which passes the check below only if its aggregationId
                        // equals the entry's.
                        VideoDetails myMovie = getVideoDetails(movie.aggregation.id);
                        // Guards against an id whose details describe a different aggregation; a
                        // mismatch discards myMovie and lets the loop try the next same-named
                        // entry.
                        if (movie.aggregation.aggregationId == myMovie.aggregationId) // Make sure id is correct, else try again
                        {
                            vd = myMovie;
                            // Replaces the video part of the details with the live play status, so
                            // the caller gets the current position and duration together with the
                            // library metadata.
                            vd.video = ps.video; // add status test from play status
                            isfound = true;
                        } 
                    }

                }
                if (isfound==false)
                {
                    // No movie found
                }
            }
            else
            {
                // Not currently playing
            }
            return vd;
        }

        /// <summary>
        /// Fetches full details for one library id. Top-level fields are required: a missing int or
        /// bool ends the copy. The nested "aggregation" block has its own try, so failures there do
        /// not stop the "aggregations" list from being read.
        /// </summary>
        public VideoDetails getVideoDetails(int id)
        {
            string url = "Http://" + hostaddress + ":" + this.tcpPort + "/QuamevikPoster/getDetail?id="+ id;
            // Returned as constructed if the download or parse fails.
            VideoDetails vd = new VideoDetails();

            using (var wc = new System.Net.WebClient())
            {
                var json = string.Empty;

                try
                {
                    json = wc.DownloadString(url);
  
                    JObject quamevikObj = JObject.Parse(json);
                    if (quamevikObj.Count > 0)
                    {
                        try
                        {
                            // Cast failures in this block jump to the catch at the end, skipping
                            // both the nested aggregation and the aggregations list.
                            vd.id = (int)quamevikObj["id"];
                            vd.parentId = (int)quamevikObj["parentId"];
                            vd.collectionId = (int)quamevikObj["collectionId"];
                            vd.aggregationId = (int)quamevikObj["aggregationId"];
                            vd.type = (int)quamevikObj["type"];
                            vd.favor = (bool)quamevikObj["favor"];
                            vd._lock = (bool)quamevikObj["lock"];
                            vd.voteAverage = (double)quamevikObj["voteAverage"];
                            vd.name = (string)quamevikObj["name"];
                            vd.isBluRay = (bool)quamevikObj["isBluRay"];
                            vd.is3d = (bool)quamevikObj["is3d"];
                            vd.is4k = (bool)quamevikObj["is4k"];
                            vd.isHdr = (bool)quamevikObj["isHdr"];
                            vd.isFHD = (bool)quamevikObj["isFHD"];
                            vd.is2k = (bool)quamevikObj["is2k"];
                            vd.isHD = (bool)quamevikObj["isHD"];
                            vd.isDvd = (bool)quamevikObj["isDvd"];
                            vd.watched = (bool)quamevikObj["watched"];
                            // Created before the inner try so that vd.aggregation is non-null even
                            // when no field below can be read.
                            vd.aggregation = new VideoDetailAggregation();
                            // If "aggregation" is missing, the first indexer runs on null and
                            // throws; the empty catch then keeps whatever fields were set before
                            // the failure and parsing continues with the list.
                            try
                            {
                                vd.aggregation.adult = (bool)quamevikObj["aggregation"]["adult"];
                                vd.aggregation.backdropPath = (string)quamevikObj["aggregation"]["backdropPath"];
                                vd.aggregation.budget = (string)quamevikObj["aggregation"]["budget"];
                                vd.aggregation.certification = (string)quamevikObj["aggregation"]["certification"];
                            // Ids and counts here are cast to int, while videoUpdateTime below is
                            // read as long.
                            vd.aggregation.collectionId = (int)quamevikObj["aggregation"]["collectionId"];
                            vd.aggregation.dataType = (int)quamevikObj["aggregation"]["dataType"];
                            vd.aggregation.displayRating = (double)quamevikObj["aggregation"]["displayRating"];
                            vd.aggregation.displayRatingCount = (int)quamevikObj["aggregation"]["displayRatingCount"];
                            vd.aggregation.displayRatingType = (int)quamevikObj["aggregation"]["displayRatingType"];
                            vd.aggregation.genres = (string)quamevikObj["aggregation"]["genres"];
                            vd.aggregation.homepage = (string)quamevikObj["aggregation"]["homepage"];
                            vd.aggregation.id = (int)quamevikObj["aggregation"]["id"];
                            vd.aggregation.imdbId = (string)quamevikObj["aggregation"]["imdbId"];
                            vd.aggregation.logo = (string)quamevikObj["aggregation"]["logo"];
                            vd.aggregation.order = (int)quamevikObj["aggregation"]["order"];
                            vd.aggregation.originalLanguage = (string)quamevikObj["aggregation"]["originalLanguage"];
                            vd.aggregation.originalTitle = (string)quamevikObj["aggregation"]["originalTitle"];
                            vd.aggregation.overview = (string)quamevikObj["aggregation"]["overview"];
                            vd.aggregation.popularity = (double)quamevikObj["aggregation"]["popularity"];
                            vd.aggregation.posterPath = (string)quamevikObj["aggregation"]["posterPath"];
                            vd.aggregation.productionCompanies = (string)quamevikObj["aggregation"]["productionCompanies"];
                            vd.aggregation.productionCountries = (string)quamevikObj["aggregation"]["productionCountries"];
                            vd.aggregation.releaseDate = (string)quamevikObj["aggregation"]["releaseDate"];
                            // revenue is long, as box-office takings can exceed the int range.
                            vd.aggregation.revenue = (long)quamevikObj["aggregation"]["revenue"];
                            vd.aggregation.runtime = (int)quamevikObj["aggregation"]["runtime"];
                            vd.aggregation.spokenLanguages = (string)quamevikObj["aggregation"]["spokenLanguages"];
                            vd.aggregation.status = (string)quamevikObj["aggregation"]["status"];
                            vd.aggregation.tag = (int)quamevikObj["aggregation"]["tag"];
                            vd.aggregation.tagLine = (string)quamevikObj["aggregation"]["tagLine"];
                            vd.aggregation.title = (string)quamevikObj["aggregation"]["title"];
                            vd.aggregation.tmdbId = (string)quamevikObj["aggregation"]["tmdbId"];
                            vd.aggregation.video = (bool)quamevikObj["aggregation"]["video"];
                            vd.aggregation.videoUpdateTag = (int)quamevikObj["aggregation"]["videoUpdateTag"];
                            vd.aggregation.videoUpdateTime = (long)quamevikObj["aggregation"]["videoUpdateTime"];
                            vd.aggregation.voteAverage = (double)quamevikObj["aggregation"]["voteAverage"];
                            vd.aggregation.voteCount = (int)quamevikObj["aggregation"]["voteCount"];
                            }
                            catch
                            {

                            }

                            // add list of aggregations  (prob editions, special editions etc.. or parts for multi part films)
                            JArray aggregations = (JArray)quamevikObj["aggregations"];
                            // A missing "aggregations" key gives null, and reading Count then
                            // throws into the outer catch, leaving vd.aggregations as VideoDetails
                            // constructs it.
                            vd.aggregations = new VideoFileAggregation[aggregations.Count];
                            // Next free slot in vd.aggregations; it advances only when an entry is
                            // stored.
                            int counter = 0;
                            foreach (JToken token in aggregations)
                                {
                                    // An entry that is not a JSON object makes this cast throw,
                                    // which ends the loop through the outer catch and leaves the
                                    // later slots null.
                                    JObject aggTemp = (JObject)token;

                                    // A fresh object per entry, so no fields carry over from the
                                    // previous one.
                                    VideoFileAggregation fileAggregation = new VideoFileAggregation();

                                    // Empty entries are skipped without advancing counter, so
                                    // they leave trailing null slots at the end of the array.
                                    if (aggTemp.Count > 0)
                                    {
                                        // A missing int or bool in one entry throws out of the
                                        // whole loop, so later entries are lost as well, not just
                                        // this one.
                                        fileAggregation.id = (int)aggTemp["id"];
                                        fileAggregation.parentId = (int)aggTemp["parentId"];
                                        fileAggregation.collectionId = (int)aggTemp["collectionId"];
                                        fileAggregation.aggregationId = (int)aggTemp["aggregationId"];
                                        fileAggregation.type = (int)aggTemp["type"];
                                        fileAggregation.favor = (bool)aggTemp["favor"];
                                        fileAggregation._lock = (bool)aggTemp["lock"];
                                        fileAggregation.voteAverage = (double)aggTemp["voteAverage"];
                                        fileAggregation.name = (string)aggTemp["name"];
                                        fileAggregation.isBluRay = (bool)aggTemp["isBluRay"];
                                        fileAggregation.is3d = (bool)aggTemp["is3d"];
                                        fileAggregation.is4k = (bool)aggTemp["is4k"];
                                        fileAggregation.isHdr = (bool)aggTemp["isHdr"];
                                        fileAggregation.isFHD = (bool)aggTemp["isFHD"];
                                        fileAggregation.is2k = (bool)aggTemp["is2k"];
                                        fileAggregation.isHD = (bool)aggTemp["isHD"];
                                        fileAggregation.isDvd = (bool)aggTemp["isDvd"];
                                        fileAggregation.watched = (bool)aggTemp["watched"];
                                        // Each entry's nested aggregation is an empty
                                        // VideoDetailAggregation; no data from the entry is read
                                        // into it.
                                        fileAggregation.aggregation = new VideoDetailAggregation();
                                        vd.aggregations[counter] = fileAggregation;
                                        counter++;
                                    }
                                }
                            

                        }
                        catch (Exception ex)
                        {
                            // vd is still returned, with every field copied before the failure.
                            Console.WriteLine("Error getting search results. " + ex.Message);
                        }
                    }

                }
                catch (Exception)
                {

                }

            }
            return vd;
        }

        /// <summary>
        /// Fetches the v2 record for a video id: it copies the flat fields and the "medias" string
        /// list, then, if "mediaJson" holds text, parses that text as a second JSON document into a
        /// typed track array.
        /// </summary>
        public VideoInfoV2 getVideoInfoV2(int id)
        {
            string url = "Http://" + hostaddress + ":" + this.tcpPort + "/Poster/v2/getVideoInfo?id=" + id;
            // Returned as constructed if the download or top-level parse fails.
            VideoInfoV2 vid = new VideoInfoV2();

            using (var wc = new System.Net.WebClient())
            {
                var json = string.Empty;

                try
                {
                    json = wc.DownloadString(url);

                    // The raw response body is written to the console on every call.
                    Console.WriteLine(json);

                    JObject quamevikObj = JObject.Parse(json);
                    if (quamevikObj.Count > 0)
                    {
                        try
                        {
                            // Times are read as long and durations and positions as int; a missing
                            // key for any of them ends this block before the media data is parsed.
                            vid.addedTime = (long)quamevikObj["addedTime"];
                            vid.aggregationId = (int)quamevikObj["aggregationId"];
                            vid.deviceId = (int)quamevikObj["deviceId"];
                            vid.duration = (int)quamevikObj["duration"];
                            vid.id = (int)quamevikObj["id"];
                            vid.lastWatchTime = (long)quamevikObj["lastWatchTime"];
                            vid.mediaJson = (string)quamevikObj["mediaJson"]; // better mediaInfo json
                            vid.mediaJsonTag = (int)quamevikObj["mediaJsonTag"];
                            vid.modifiedTime = (long)quamevikObj["modifiedTime"];
                            vid.name = (string)quamevikObj["name"];
                            vid.playPoint = (int)quamevikObj["playPoint"];
                            vid.sources = (string)quamevikObj["sources"];
                            vid.state = (int)quamevikObj["state"];
                            vid.types = (string)quamevikObj["types"];
                            vid.uri = (string)quamevikObj["uri"];
                            vid.displayPath = (string)quamevikObj["displayPath"];

                            // A missing "medias" key makes ToObject run on null and throw, which
                            // also skips the whole mediaJson parse below.
                            vid.medias = quamevikObj["medias"].ToObject<string[]>();


                            // Extract MediaInfo Json
                            // Extracts this data - https://mediaarea.net/en/MediaInfo/Support/Tags
                            if (!String.IsNullOrEmpty(vid.mediaJson))
                            {
                                Console.WriteLine(vid.mediaJson);
                                try
                                {
                                    // Removes every newline, carriage return and tab, including
                                    // any inside string values, so the parsed values lack those
                                    // characters.
                                    string cleanedJson = vid.mediaJson;
                                    cleanedJson = cleanedJson.Replace("\n", string.Empty);
                                    cleanedJson = cleanedJson.Replace("\r", string.Empty);
                                    cleanedJson = cleanedJson.Replace("\t", string.Empty);

                                    Console.WriteLine(cleanedJson);
                                    JObject mediaJson = JObject.Parse(cleanedJson);
                                    if (mediaJson.Count > 0)
                                    {
                                        // The writes go through vid.mediaJsonV2, so they need
                                        // VideoInfoV2 to supply that object.
                                        vid.mediaJsonV2.media = new Media();
                                        vid.mediaJsonV2.media.@ref = (string)mediaJson["media"]["@ref"];
                                        // A missing "media" object or "track" list throws or
                                        // yields null, and either way the catch below ends the
                                        // media parse.
                                        JArray tracks = (JArray)mediaJson["media"]["track"];
                                        // One slot per track token. Every case below fills exactly
                                        // one slot and advances counter once, on success or
                                        // failure, so slot i always belongs to token i.
                                        vid.mediaJsonV2.media.track = new Track[tracks.Count];

                                        int counter=0;
                                        foreach (JToken token in tracks)
                                        {
                                            // A track that is not a JSON object throws here,
                                            // outside the per-case catches, and ends track parsing
                                            // with the later slots null.
                                            JObject track = (JObject)token;
                                            // A missing "@type" gives null, and the ToLower call
                                            // below then throws into the outer catch, leaving this
                                            // slot and the ones after it null.
                                            string trackType = (string)track["@type"];


                                            // Lower-casing lets "Video" and "video" select the
                                            // same case; each case builds the Track subclass that
                                            // matches the type.
                                            switch (trackType.ToLower())
                                            {
                                                // The casts to int, long and double also accept
                                                // numbers sent as JSON strings, because Newtonsoft
                                                // converts string values with the invariant culture.
                                                case "general": // general track
                                                    TrackGeneral tGen = new TrackGeneral();
                                                    try
                                                    {
                                                        tGen.type = (string)track["@type"];
                                                        tGen.UniqueID = (string)track["UniqueID"];
                                                        tGen.VideoCount = (int)track["VideoCount"];
                                                        tGen.AudioCount = (int)track["AudioCount"];
                                                        tGen.TextCount = (int)track["TextCount"];
                                                        tGen.MenuCount = (int)track["MenuCount"];
                                                        tGen.FileExtension = (string)track["FileExtension"];
                                                        tGen.Format = (string)track["Format"];
                                                        tGen.Format_Version = (string)track["Format_Version"];
                                                        tGen.FileSize = (long)track["FileSize"];
                                                        tGen.Duration = (string)track["Duration"];
                                                        tGen.OverallBitRate_Mode = (string)track["OverallBitRate_Mode"];
                                                        tGen.OverallBitRate = (int)track["OverallBitRate"];
                                                        tGen.FrameRate = (double)track["FrameRate"];
                                                        tGen.FrameCount = (int)track["FrameCount"];
                                                        tGen.StreamSize = (int)track["StreamSize"];
                                                        tGen.IsStreamable = (string)track["IsStreamable"];
                                                        tGen.Encoded_Date = (string)track["Encoded_Date"];
                                                        tGen.File_Modified_Date = (string)track["File_Modified_Date"];
                                                        tGen.File_Modified_Date_Local = (string)track["File_Modified_Date_Local"];
                                                        tGen.Encoded_Application = (string)track["Encoded_Application"];
                                                        tGen.Encoded_Library = (string)track["Encoded_Library"];


                                                        vid.mediaJsonV2.media.track[counter] = tGen;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A failed track keeps its slot but becomes a plain
                                                        // Track with no fields, so the caller loses its
                                                        // type; for example, a general track missing
                                                        // "FrameCount" leaves slot 0 as a base Track and
                                                        // counter becomes 1.
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing trackGeneral" + ex.Message);
                                                    }

                                                    break;
                                                // A missing key for any int or double field, such as
                                                // Sampled_Width, sends the whole track to the catch
                                                // and turns it into a plain Track.
                                                case "video":  // Video track
                                                   TrackVideo tv = new TrackVideo();
                                                    try {
                                                        tv.type = (string)track["@type"];
                                                        tv.UniqueID = (string)track["UniqueID"];
                                                        tv.StreamOrder = (int)track["StreamOrder"];
                                                        tv.ID = (int)track["ID"];
                                                        tv.OriginalSourceMedium_ID = (string)track["OriginalSourceMedium_ID"];
                                                        tv.Format = (string)track["Format"];
                                                        tv.Format_Version = (string)track["Format_Version"];
                                                        tv.Format_Profile = (string)track["Format_Profile"];
                                                        tv.Duration = (string)track["Duration"];
                                                        tv.Format_Level = (string)track["Format_Level"];
                                                        tv.CodecID = (string)track["CodecID"];
                                                        tv.Duration = (string)track["Duration"];
                                                        tv.BitRate_Mode = (string)track["BitRate_Mode"];
                                                        tv.BitRate = (int)track["BitRate"];
                                                        tv.Width = (int)track["Width"];
                                                        tv.Height = (int)track["Height"];
                                                        tv.Sampled_Width = (int)track["Sampled_Width"];
                                                        tv.Sampled_Height = (int)track["Sampled_Height"];
                                                        tv.Stored_Height = (int)track["Stored_Height"];
                                                        tv.PixelAspectRatio = (double)track["PixelAspectRatio"];
                                                        tv.DisplayAspectRatio = (double)track["DisplayAspectRatio"];
                                                        vid.mediaJsonV2.media.track[counter] = tv;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing TrackVideo" + ex.Message);
                                                    }
                                                    break;
                                                case "audio": // Audio track
                                                  // Unlike the video track, BitRate is kept as a
                                                  // string here, so a value that is not numeric does
                                                  // not fail the audio track.
                                                  TrackAudio ta = new TrackAudio();
                                                    try {
                                                        ta.type = (string)track["@type"];
                                                        ta.UniqueID = (string)track["UniqueID"];
                                                        ta.StreamOrder = (int)track["StreamOrder"];
                                                        ta.ID = (int)track["ID"];
                                                        ta.Format = (string)track["Format"];
                                                        ta.Format_Commercial_IfAny = (string)track["Format_Commercial_IfAny"];
                                                        ta.Format_Settings_Endianness = (string)track["Format_Settings_Endianness"];
                                                        ta.Duration = (string)track["Duration"];
                                                        ta.CodecID = (string)track["CodecID"];
                                                        ta.Duration = (string)track["Duration"];
                                                        ta.BitRate_Mode = (string)track["BitRate_Mode"];
                                                        ta.BitRate = (string)track["BitRate"];
                                                        ta.Channels = (int)track["Channels"];
                                                        ta.ChannelPositions = (string)track["ChannelPositions"];
                                                        ta.ChannelLayout = (string)track["ChannelLayout"];
                                                        ta.Compression_Mode = (string)track["Compression_Mode"];
                                                        ta.Title = (string)track["Title"];
                                                        ta.Language = (string)track["Language"];
                                                        ta.Default = (string)track["Default"];
                                                        ta.Forced = (string)track["Forced"];
                                                        vid.mediaJsonV2.media.track[counter] = ta;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing TrackAudio" + ex.Message);
                                                    }
                                                    break;
                                                // ID is read as long and "@typeorder" as int; a text
                                                // track without "@typeorder" makes that cast throw
                                                // and ends up as a plain Track.
                                                case "text": // Text track (subtitle)
                                                  TrackText tt = new TrackText();
                                                    try {
                                                        tt.type = (string)track["@type"];
                                                        tt.UniqueID = (string)track["UniqueID"];
                                                        tt.StreamOrder = (int)track["StreamOrder"];
                                                        tt.ID = (long)track["ID"];
                                                        tt.typeorder = (int)track["@typeorder"];
                                                        tt.Format = (string)track["Format"];
                                                        tt.CodecID = (string)track["CodecID"];
                                                        tt.Title = (string)track["Title"];
                                                        tt.Language = (string)track["Language"];
                                                        tt.Default = (string)track["Default"];
                                                        tt.Forced = (string)track["Forced"];
                                                        vid.mediaJsonV2.media.track[counter] = tt;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing TrackText" + ex.Message);
                                                    }
                                                    break;
                                                // Only the type and UniqueID are kept for menu
                                                // tracks.
                                                case "menu": // other menu
                                                   TrackMenu tm = new TrackMenu();
                                                    try {
                                                        tm.type = (string)track["@type"];
                                                        tm.UniqueID = (string)track["UniqueID"];
                                                        vid.mediaJsonV2.media.track[counter] = tm;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing TrackMenu" + ex.Message);
                                                    }
                                                    break;
                                                // Any other type is stored as a base Track with its
                                                // type and UniqueID. String casts give null for
                                                // missing keys, so this catch is reached only when
                                                // one of the two values is not a plain JSON value.
                                                default:
                                                    Track t = new Track();
                                                    try {
                                                        t.type = (string)track["@type"];
                                                        t.UniqueID = (string)track["UniqueID"];
                                                        vid.mediaJsonV2.media.track[counter] = t;
                                                        counter++;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        vid.mediaJsonV2.media.track[counter] = new Track();
                                                        counter++;
                                                        Console.WriteLine("Error parsing track" + ex.Message);
                                                    }
                                                    break;
                                            }
                                         }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Tracks parsed before the failure stay in the array; the
                                    // remaining slots are null.
                                    Console.WriteLine("Error parsing MediaJson: " + ex.Message);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // The fields copied before the failure, and any tracks already parsed,
                            // remain in vid.
                            Console.WriteLine("Error parsing json data. " + ex.Message);
                        }
                    }

                }
                catch (Exception)
                {

                }

            }
            // Returns vid even when every step failed, so the caller has to check its fields
            // instead of relying on an exception.
            return vid;
        }

    }
}
