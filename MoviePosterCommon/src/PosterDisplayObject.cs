/*
 * Holds one displayable title (movie, TV show or game) built from TMDB or game data, together with
 * methods that later fill in missing ratings, plot, cast and Rotten Tomatoes scores over the
 * network. Constructors and update methods swallow their exceptions, so a failure leaves a partly
 * filled object instead of throwing. The update methods choose their path by imdbid: "tt" ids go
 * to TMDB movie lookups, while other ids, except those starting "gb" or "gdb", are parsed as
 * integer TMDB TV ids. Each instance shares one TMDB client across these calls. Dispose hands the
 * poster and fanart images to ImageGetter.DisposeImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using WatTmdb.V3;

namespace MoviePosterCommon
{
    public class PosterDisplayObject:IDisposable
    {
        /// <summary>
        /// Initialized before every constructor body runs, so each instance creates its own client.
        /// It uses this literal key rather than APIKeys.tmdbkey and is fixed to English.
        /// </summary>
        Tmdb tmdb = new Tmdb("YOUR_TMDB_API_KEY", "en");
        public PosterDisplayHeader header { get; set; }
        public PosterDisplayHeader userHeader { get; set; }
        public string userHeaderImage { get; set; }
        public PosterDisplayMediaType type { get; set; }
        public List<string> posterPathList { get; set; }
        public List<string> fanartPathList { get; set; }
        public BitmapImage poster { get; set; }
        public BitmapImage fanartImage { get; set; }
        public List<BitmapImage> posterList { get; set; }
        public List<BitmapImage> fanartList { get; set; }
        public PosterDisplayTrailerType trailerType { get; set; }
        public string filename { get; set; }
        public string title { get; set; }
        public string tagline { get; set; }
        public string mpaaRating { get; set; }
        public double aspectRatio { get; set; }
        public string studio { get; set; }
        public string audioCodec { get; set; }
        public int audioChanels { get; set; }
        public string videoCodec { get; set; }
        public double totalTime { get; set; }
        public string runtime { get; set; }
        public string country { get; set; }
        public int year { get; set; }
        public DateTime released { get; set; }
        public string trailerURL { get; set; }
        public string resolution { get; set; }
        public string imdbid { get; set; }
        public string thumbnail { get; set; }
        public string genre { get; set; }
        public string plot { get; set; }
        public string plotOutline { get; set; }
        public string motionPosterPath { get; set; }
        public string discImage { get; set; }
        public string background { get; set; }
        public string logo { get; set; }
        public string banner { get; set; }
        public bool ShowMotionPoster { get; set; }
        public string RTcriticRating { get; set; }
        public string RTaudienceRating { get; set; }
        public string RTcriticScore { get; set; }
        public string RTaudienceScore { get; set; }
        public double userRating { get; set; }
        public string TmdbHomepage { get; set; }
        public double TmdbVoteAverage { get; set; }
        public int TmdbVoteCount { get; set; }
        public int tmdbid { get; set; }
        public Boolean locked { get; set; }
        public bool isprotected { get; set; }
        public Dictionary<string, string> cast { get; set; }
        /// <summary>
        /// Set only by the two constructors that take a TmdbMovie.
        /// </summary>
        public TmdbMovie movie;

        public PosterDisplayObject()
        {
            locked = false;
            isprotected = false;
            type = PosterDisplayMediaType.unknown;
        }
         
        /// <summary>
        /// Builds a coming-soon TV entry from TMDB TV data. imdbid receives the numeric TMDB id as
        /// text, e.g. 1399 becomes "1399", which later sends the update methods down their TV
        /// branch. If tv.networks is null, the exception is swallowed, studio stays unset and the
        /// fields assigned before it are kept.
        /// </summary>
        public PosterDisplayObject(TmdbTv tv)
        {
            type = PosterDisplayMediaType.tvshow;
            header = PosterDisplayHeader.comingSoon;
            try
            {
                this.locked = false;
                this.isprotected = false;
                this.title = (tv.name == null) ? "" : tv.name;
                this.tagline = (tv.name == null) ? "" : tv.name;
                this.aspectRatio = 0;
                this.audioCodec = "";
                this.audioChanels = 0;
                this.videoCodec = "";
                this.totalTime = 0;
                this.cast = new Dictionary<string, string>();
                this.motionPosterPath = "";
                this.ShowMotionPoster = false;
                this.resolution = "0";
                this.imdbid = Convert.ToString(tv.id);
                this.thumbnail = (tv.poster_path == null) ? "" : tv.poster_path;
                 // Uses the first network, lowercased, as the studio.
                 if (tv.networks.Count > 0)
                    this.studio = tv.networks[0].name.ToLower();

            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Fills technical fields that are still empty with defaults. Resolutions shorter than 2
        /// characters count as missing, including the "0" the constructors set, and become the
        /// caller's flag or "1080". A title containing "3D" in any case then forces "3dbd". An
        /// audio codec shorter than 2 characters becomes the caller's flag or "dtshd_ma". An aspect
        /// ratio of 0 becomes defaultAspectFlag if it is positive, otherwise 2.35.
        /// </summary>
        public void applyDefaultFlags(string defaultResolutionFlag, string defaultAudioFlag, double defaultAspectFlag)
        {
            try
            {
            if ((resolution == null) || (resolution.Length < 2) || (string.IsNullOrWhiteSpace(resolution)) || (string.IsNullOrEmpty(resolution)))
            {
                if (string.IsNullOrEmpty(defaultResolutionFlag))
                    resolution = "1080";
                else
                    resolution = defaultResolutionFlag;
            }
            // Runs after the resolution default, so it overrides any resolution, including one
            // already set.
            if (title != null && title.ToUpper().Contains("3D"))
                resolution = "3dbd";

            if ((audioCodec == null) || (audioCodec.Length < 2) || (string.IsNullOrWhiteSpace(audioCodec)) || (string.IsNullOrEmpty(audioCodec)))
            {
                if (string.IsNullOrEmpty(defaultAudioFlag))
                    audioCodec = "dtshd_ma";
                else
                {
                    audioCodec = defaultAudioFlag;
                    // Channels are reset only when the caller supplies an audio flag; the built-in
                    // "dtshd_ma" default leaves them unchanged.
                    audioChanels = 0;
                }
            }

            if (aspectRatio == 0)
            {
                // The negated test also sends NaN, zero and negative defaults to 2.35.
                if (!(defaultAspectFlag > 0))
                    aspectRatio = 2.35;
                else
                    try { aspectRatio = defaultAspectFlag; }
                    catch { }
            }

            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Runs the (movie, lang) constructor first, then overwrites background, banner and logo
        /// from extra when extra is not null.
        /// </summary>
        public PosterDisplayObject(WatTmdb.V3.TmdbMovie movie, ExtraArtObject extra, string lang):this(movie,lang)
        {
            if (extra != null)
            { 
                background = extra.backgroundImage;            
                banner = extra.bannerImage;
                logo = extra.logo;
            }
        }


        /// <summary>
        /// Returns the US certification from TMDB release data, using its own client keyed with
        /// APIKeys.tmdbkey. Every country entry is scanned and the last "US" match wins; if US
        /// entries read "" then "PG-13", the result is "PG-13". It returns "" when there is no US
        /// entry or when any call fails.
        /// </summary>
        public static string getMovieRating(WatTmdb.V3.TmdbMovie movie, string lang)
        {
            string rating = "";
            try
            {
            WatTmdb.V3.Tmdb _tmdb = new Tmdb(APIKeys.tmdbkey, lang);
            TmdbMovieReleases releases = _tmdb.GetMovieReleases(movie.id);
            if (releases != null)
            {
                foreach (WatTmdb.V3.ReleaseCountry r in releases.countries)
                {
                    if (r.iso_3166_1 == "US") // only show US movie ratings
                    {
                        rating = r.certification;
                    }
                }
            }
            }
            catch{}
            return rating;
        }
        
        /// <summary>
        /// Builds a coming-soon movie entry from TMDB data. Type, header and movie are set before
        /// the try, so they survive a null movie. Beyond copying fields, it makes three more TMDB
        /// calls: cast through the instance client, rating through getMovieRating, and trailers in
        /// lang. Each call is wrapped on its own, so one failing only leaves its own field at its
        /// default.
        /// </summary>
        public PosterDisplayObject(WatTmdb.V3.TmdbMovie movie, string lang)
        {
            type = PosterDisplayMediaType.movie;
            header = PosterDisplayHeader.comingSoon;
            this.movie = movie;

            try
            {
                this.locked = false;
                this.isprotected = false;
                this.title = (movie.title == null) ? "" : movie.title;
                this.tagline = (movie.tagline == null) ? "" : movie.tagline;
                this.thumbnail = (movie.poster_path == null) ? "" : movie.poster_path;
                this.TmdbHomepage = (movie.homepage == null) ? "" : movie.homepage;
                this.TmdbVoteAverage = movie.vote_average;
                this.TmdbVoteCount = movie.vote_count;
                this.tmdbid = movie.id;
                this.aspectRatio = 0;
                this.runtime = movie.runtime.ToString();
                this.cast = new Dictionary<string, string>();
                try
                {
                    // Uses the instance client, which is fixed to English whatever lang is.
                    TmdbCast castAndCrew = tmdb.GetMovieCast(movie.id);
                    foreach (WatTmdb.V3.Cast cast in castAndCrew.cast)
                    {
                        // Dictionary.Add throws on a repeated actor name or a null name; the throw
                        // is caught, so the first character listed for a name is the one kept.
                        try { this.cast.Add(cast.name, cast.character); }
                        catch { }
                    }
                }
                catch { }
                this.audioCodec = "";
                this.audioChanels = 0;
                this.videoCodec = "";
                this.plotOutline = (movie.overview == null) ? "" : movie.overview;
                try
                {
                    this.totalTime = Convert.ToDouble(movie.runtime);
                }
                catch
                {
                    this.totalTime = 0;

                }
                this.motionPosterPath = "";
                this.ShowMotionPoster = false;
                // "0" is shorter than 2 characters, so applyDefaultFlags treats it as missing.
                this.resolution = "0";
                this.imdbid = (movie.imdb_id == null) ? "" : movie.imdb_id;
                System.ComponentModel.DateTimeConverter convert = new System.ComponentModel.DateTimeConverter();
                try { this.mpaaRating = getMovieRating(movie, lang); } catch { }
                try
                {
                    // Picks a YouTube trailer in three passes: the first entry by default, then
                    // the first whose name contains "official", and only if none does, the first
                    // containing "trailer". For example, "Teaser", "Trailer 2", "Official Trailer"
                    // gives "Official Trailer"; without the last entry it gives "Trailer 2". A
                    // null name ends the selection, keeping the URL chosen so far.
                    TmdbMovieTrailers trailers = tmdb.GetMovieTrailers(movie.id, lang);
                    if (trailers.youtube.Count > 0)
                        this.trailerURL = trailers.youtube[0].source;
                    Boolean results = false;
                    foreach (Youtube yt in trailers.youtube)
                    {
                        if ((results == false) && (yt.name.ToLower().Contains("official")))
                        {
                            this.trailerURL = yt.source;
                            results = true;
                        }
                    }
                    foreach (Youtube yt in trailers.youtube)
                    {
                        if ((results == false) && (yt.name.ToLower().Contains("trailer")))
                        {
                            this.trailerURL = yt.source;
                            results = true;
                        }
                    }
                }
                catch { }

                // Uses the first production company, lowercased, as the studio.
                if (movie.production_companies.Count > 0)
                    this.studio = movie.production_companies[0].name.ToLower();

                if (movie.genres.Count > 0)
                    this.genre =  movie.genres[0].name;


                // Parsed last, so an unparsable date reaches the outer catch only after all other
                // fields are set; year then stays 0.
                if (movie.release_date != null)
                    this.year = ((DateTime)convert.ConvertFromString(movie.release_date)).Year;


            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Refreshes the TMDB vote count and average. It returns true only when the fetched count
        /// differs from the stored one: a stored 120 against a fetched 125 updates both values and
        /// returns true, while equal counts leave the average as it is. An id like "tt123_2" goes
        /// to the TV branch, where Convert.ToInt32 fails and the result is false. A null imdbid
        /// also gives false.
        /// </summary>
        public bool updateRatingInfo()
        {
            bool returnValue=false;
            try
            {
                // IMDB ids without a "_" suffix are looked up as movies; other ids go to the TV path.
                if ((imdbid.StartsWith("tt")) && (!imdbid.Contains("_")))
                {
                    try
                    {
                        TmdbMovie foundMovie = tmdb.GetMovieByIMDB(imdbid, "en");
                        if (foundMovie != null)
                        {
                            int countCurrent = this.TmdbVoteCount;
                            if (countCurrent != foundMovie.vote_count)
                            {
                                // Only the movie branch updates tmdbid; the TV branch keeps
                                // whatever tmdbid already holds.
                                this.tmdbid = foundMovie.id;
                                this.TmdbVoteCount = foundMovie.vote_count;
                                this.TmdbVoteAverage = foundMovie.vote_average;
                                returnValue = true;
                            }
                        }
                    }
                    catch
                    {
                    }
            }
            else
            {
                    // check if it is a TV show
                if (!imdbid.StartsWith("gb") && !imdbid.StartsWith("gdb"))
                {
                    try
                    {
                        // A non-numeric id throws FormatException here; the catch turns that into
                        // no update.
                        TmdbTv tvShow = tmdb.GetTVInfo(Convert.ToInt32(imdbid), "en");
                        if (tvShow != null)
                        {
                            int countCurrent = this.TmdbVoteCount;
                            if (countCurrent != tvShow.vote_count)
                            {
                                this.TmdbVoteCount = tvShow.vote_count;
                                this.TmdbVoteAverage = tvShow.vote_average;
                                returnValue = true;
                            }
                        }
                    }
                    catch
                    {
                        // No TV show info
                    }
                }
                }
        }
            catch (Exception e)
            { }

            return returnValue;
        }

        /// <summary>
        /// Fetches an overview only when the plot is null or at most 2 characters. Unlike
        /// updateRatingInfo, any "tt" id, including one with a "_" suffix, goes to the movie
        /// lookup. It returns true whenever a record is found, even when that record's overview is
        /// null and the plot becomes "".
        /// </summary>
        public bool updatePlotInfo()
        {
            bool returnValue=false;
            try
            {
                if ((this.plotOutline == null) || (this.plotOutline.Length <= 2))
                {
                    if (imdbid.StartsWith("tt"))
                    {
                        // This lookup has no catch of its own; a failure goes to the outer catch
                        // and the method returns false.
                        TmdbMovie foundMovie = tmdb.GetMovieByIMDB(imdbid, "en");
                        if (foundMovie != null)
                        {
                            try
                            {
                            this.plotOutline = (foundMovie.overview == null) ? "" : foundMovie.overview;
                            returnValue = true;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // check if it is a TV show
                        if (!imdbid.StartsWith("gb") && !imdbid.StartsWith("gdb"))
                        {
                            try
                            {
                                TmdbTv tvShow = tmdb.GetTVInfo(Convert.ToInt32(imdbid), "en");
                                if (tvShow != null)
                                {
                                    this.plotOutline = (tvShow.overview == null) ? "" : tvShow.overview;
                                    returnValue = true;
                                }
                            }
                            catch
                            {
                                // No TV show info
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            { }
            return returnValue;
        }

        /// <summary>
        /// Reloads the cast when there are fewer than 5 entries, looking up a movie by IMDB id or a
        /// TV show by numeric id. It returns true once a cast list has been read, even an empty
        /// one.
        /// </summary>
        public bool updateCastInfo()
        {
            bool returnValue=false;
            try
            {
                if ((this.cast == null) || (this.cast.Count < 5))
                {
                    // The dictionary is cleared before the lookup, so a failed fetch leaves it
                    // empty. For example, 3 existing entries followed by a network error give an
                    // empty cast and false.
                    this.cast = new Dictionary<string, string>();
                    if (imdbid.StartsWith("tt"))
                    {
                        TmdbMovie foundMovie = tmdb.GetMovieByIMDB(imdbid, "en");
                        if (foundMovie != null)
                        {
                            try
                            {
                                TmdbCast castAndCrew = tmdb.GetMovieCast(foundMovie.id);
                                foreach (WatTmdb.V3.Cast cast in castAndCrew.cast)
                                {
                                    try { this.cast.Add(cast.name, cast.character); }
                                    catch { }
                                }
                                returnValue = true;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // check if it is a TV show
                        if (!imdbid.StartsWith("gdb") && !imdbid.StartsWith("gb"))
                        {
                            try
                            {
                                TmdbTv tvShow = tmdb.GetTVInfo(Convert.ToInt32(imdbid), "en");
                                if (tvShow != null)
                                {
                                    // TV credits are requested with an empty language string.
                                    TmdbTvCast castAndCrew = tmdb.GetTVCredits(tvShow.id, "");
                                    foreach (WatTmdb.V3.TvCast cast in castAndCrew.cast)
                                    {
                                        try { this.cast.Add(cast.name, cast.character_name); }
                                        catch { }
                                    }
                                    returnValue = true;
                                }
                            }
                            catch
                            {
                                // No TV show info
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            { }
            return returnValue;
        }

        /// <summary>
        /// Fetches Rotten Tomatoes ratings when either the critic or the audience rating is missing
        /// or at most 2 characters. Only the rating fields gate the call, so missing scores alone
        /// trigger nothing.
        /// </summary>
        public void updateRottenTomatoesInfo()
        {
            try
            {
                if ((this.RTcriticRating == null) || (this.RTcriticRating.Length <= 2) || (this.RTaudienceRating == null) || (this.RTaudienceRating.Length <= 2))
                {
                    CherryTomato.Tomato tomato = new CherryTomato.Tomato(APIKeys.rottenTomatoeskey);
                    // TrimStart removes every leading 't', so "tt0123_2" becomes "0123_2", and the
                    // next step cuts it to "0123".
                    string targetIMDB = this.imdbid.TrimStart('t');
                    if (imdbid.Contains('_'))
                        targetIMDB = targetIMDB.Substring(0, targetIMDB.IndexOf('_'));

                    CherryTomato.Entities.Movie foundMovie = tomato.FindMovieByIMDB(targetIMDB);
                    if ((foundMovie != null) && (foundMovie.Ratings.Count > 0))
                    {

                        foreach (CherryTomato.Entities.Rating rating in foundMovie.Ratings)
                        {
                            try
                            {
                                // A score of "-1" becomes three spaces, and real scores get a
                                // percent sign, e.g. "85" becomes "85%". critics_rating is copied
                                // with no "-1" check.
                                switch (rating.Type)
                                {
                                    case "critics_rating": this.RTcriticRating = rating.Score; break;
                                    case "critics_score":
                                        if (rating.Score == "-1")
                                            this.RTcriticScore = "   ";
                                        else
                                            this.RTcriticScore = rating.Score + "%";
                                        break;
                                    case "audience_rating":
                                        if (rating.Score == "-1")
                                            this.RTaudienceRating = "   ";
                                        else
                                            this.RTaudienceRating = rating.Score;
                                        break;
                                    case "audience_score":
                                        if (rating.Score == "-1")
                                            this.RTaudienceScore = "   ";
                                        else
                                            this.RTaudienceScore = rating.Score + "%";
                                        break;

                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Only the type, the movie reference and the two flags are set; header keeps its default
        /// value, movie (0).
        /// </summary>
        public PosterDisplayObject(WatTmdb.V3.TmdbMovie movie)
        {
            type = PosterDisplayMediaType.movie;
            this.movie = movie;

            this.locked = false;
            this.isprotected = false;
        }
        /// <summary>
        /// Builds a game entry from game data, mapping developer to studio, esrb to mpaaRating, and
        /// clearart, banner and fanart URLs to the art fields. When getPoster is true, the cover
        /// and fanart are also downloaded into frozen WPF images.
        /// </summary>
        public PosterDisplayObject(xbox360MediaInterface.gameData game,bool getPoster)
        {
            type = PosterDisplayMediaType.game;
            header = PosterDisplayHeader.welcome;
            try
            {
            this.poster.CacheOption = BitmapCacheOption.None;
            this.fanartImage.CacheOption = BitmapCacheOption.None;
            }
            catch { }

            try
            {
            
            this.locked = false;
            this.isprotected = false;
            this.title = (game.title == null) ? "" : game.title;
            
            
            this.studio = (game.developer == null) ? "" : game.developer;
            this.tagline = (game.title == null) ? "" : game.title;
            this.type = PosterDisplayMediaType.game;
            this.header = PosterDisplayHeader.welcome;

            this.trailerURL = (game.trailer == null) ? "" : game.trailer;
            this.trailerType = PosterDisplayTrailerType.youTube;
            this.ShowMotionPoster = false;
            // A missing resolution becomes "0", which applyDefaultFlags later treats as empty.
            this.resolution = (game.resolution == null) ? "0" : game.resolution;
            this.mpaaRating = (game.esrb == null) ? "" : game.esrb;
            this.aspectRatio = 0;
            this.filename = (game.title == null) ? "" : game.title;
            this.released = game.releaseDate;
            this.thumbnail = (game.thumbnailURL == null) ? "" : game.thumbnailURL; 
            this.banner = (game.bannerURL == null) ? "" : game.bannerURL;
            this.background = (game.fanartURL == null) ? "" : game.fanartURL; 
            this.plotOutline = game.description ;
            this.cast = new Dictionary<string, string>();
            
            // The prefix of this id decides which branch the update methods take; ids beginning
            // "gb" or "gdb" get no TMDB lookup.
            this.imdbid = (game.thegamedbid == null) ? "" : game.thegamedbid; 
            
            this.logo = (game.clearartURL == null) ? "" : game.clearartURL;
            if (getPoster == true)
            {
                try
                {
                    System.Net.WebClient wc = new System.Net.WebClient();
                    // Each '+' in the URL is replaced by %20 before downloading, e.g. "a+b.jpg"
                    // becomes "a%20b.jpg".
                    byte[] imageBytes = wc.DownloadData(game.coverURL.Replace("+", "%20"));
                    System.Drawing.Bitmap bmpScreenshot = new System.Drawing.Bitmap(new System.IO.MemoryStream(imageBytes));
                    this.poster = MoviePosterCommon.ImageGetter.GetBitmapFromImage(bmpScreenshot);
                    // GetBitmapFromImage already froze the image, so this call changes nothing.
                    this.poster.Freeze();
                    System.Net.WebClient wc2 = new System.Net.WebClient();
                    // A failure here leaves the poster loaded above in place; only the fanart
                    // image stays unset.
                    byte[] fanartBytes = wc2.DownloadData(game.fanartURL.Replace("+", "%20"));
                    bmpScreenshot = new System.Drawing.Bitmap(new System.IO.MemoryStream(fanartBytes));
                    this.fanartImage = MoviePosterCommon.ImageGetter.GetBitmapFromImage(bmpScreenshot);
                    this.fanartImage.Freeze();
                }
                catch { }
                }
            }
            catch (Exception e)
            { }


        }

        /// <summary>
        /// Always returns true, whatever the object's state.
        /// </summary>
        public bool isPlaying()
        {
            return true;
        }
        
        /// <summary>
        /// Passes both images to DisposeImage, which skips nulls and never throws.
        /// </summary>
        public void Dispose()
        {
            ImageGetter.DisposeImage(this.fanartImage);
            ImageGetter.DisposeImage(this.poster);
            
        }

    }
}
