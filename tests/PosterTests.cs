/*
 * Checks PosterDisplayObject and ImageGetter away from the plug-in: entries built from TMDB and
 * fanart data, default flags, lookups that fill missing fields, Rotten Tomatoes ratings, art
 * fallbacks, badge files, image download, fitting and overlay, and progress equality. Lookups
 * answer from catalogue.json, except the image download, which reads from a local player.
 */
using System;
using System.Drawing;
using System.IO;
using MoviePosterCommon;
using QuamevikPlayer;
using WatTmdb.V3;
using Xunit;

namespace Tests
{
    public class PosterTests
    {
        /// <summary>
        /// Reads the film's TMDB record by IMDB number, in English.
        /// </summary>
        static TmdbMovie Movie(string imdbid)
        {
            return new Tmdb(APIKeys.tmdbkey).GetMovieByIMDB(imdbid, "en");
        }

        [Fact]
        public void MovieEntryIsFilledFromTmdbAndFanart()
        {
            ExtraArtObject extra = ImageGetter.getExtraMovieArt("tt1000001", "", "en");
            var pdo = new PosterDisplayObject(Movie("tt1000001"), extra, "en");
            Assert.Equal("Harbor of Lanterns", pdo.title);
            // Built straight from TMDB, the rating keeps the certification text "PG-13" and the
            // studio is lower-cased, unlike the now-playing entry; cast maps actor to character,
            // and the trailer holds the YouTube source.
            Assert.Equal("PG-13", pdo.mpaaRating);
            Assert.Equal(3, pdo.cast.Count);
            Assert.Equal("Ada", pdo.cast["Mara Ellison"]);
            Assert.Equal("hl-official", pdo.trailerURL);
            Assert.Equal("northwind pictures", pdo.studio);
            Assert.Equal("Drama", pdo.genre);
            // The year comes from release_date and totalTime from runtime in minutes.
            Assert.Equal(2019, pdo.year);
            Assert.Equal(118, pdo.totalTime);
            Assert.Equal("https://assets.fanart.invalid/movies/5001/background.jpg", pdo.background);
            Assert.Equal("https://assets.fanart.invalid/movies/5001/hdlogo.png", pdo.logo);

            // An entry built without extra art still gets its trailer.
            Assert.Equal("cs-main", new PosterDisplayObject(Movie("tt1000002"), "en").trailerURL);
        }

        [Fact]
        public void TvEntryIsFilledFromTmdb()
        {
            var pdo = new PosterDisplayObject(new Tmdb(APIKeys.tmdbkey).GetTVInfo(1401, "en"));
            Assert.Equal(PosterDisplayMediaType.tvshow, pdo.type);
            Assert.Equal("Tidewater Station", pdo.tagline);
            // A TV entry keeps its TMDB id, 1401, as text in imdbid, and takes its studio from its
            // networks, lower-cased.
            Assert.Equal("1401", pdo.imdbid);
            Assert.Equal("coastline tv", pdo.studio);
        }

        [Fact]
        public void DefaultFlagsFillBlanks()
        {
            var pdo = new PosterDisplayObject { title = "Plain", resolution = "0", audioCodec = "", audioChanels = 6 };
            // Blank arguments (empty, null, 0) put the defaults in: resolution "0" becomes "1080",
            // an empty codec "dtshd_ma", the aspect ratio 2.35; the channel count of 6 stays.
            pdo.applyDefaultFlags("", null, 0);
            Assert.Equal("1080", pdo.resolution);
            Assert.Equal("dtshd_ma", pdo.audioCodec);
            Assert.Equal(6, pdo.audioChanels);
            Assert.Equal(2.35, pdo.aspectRatio);

            pdo = new PosterDisplayObject { title = "Copper Sky 3d", resolution = "2160", audioCodec = "", audioChanels = 6 };
            // Given values win, except that a title ending "3d" turns the resolution into "3dbd";
            // with codec "ac3" given, the channel count becomes 0.
            pdo.applyDefaultFlags("720", "ac3", 1.85);
            Assert.Equal("3dbd", pdo.resolution);
            Assert.Equal("ac3", pdo.audioCodec);
            Assert.Equal(0, pdo.audioChanels);
            Assert.Equal(1.85, pdo.aspectRatio);
        }

        [Fact]
        public void UpdatesLookUpMoviesAndTvShows()
        {
            var movie = new PosterDisplayObject { imdbid = "tt1000001", plotOutline = "" };
            // Each update returns true when it filled something and false when run again, so a
            // second call does no work; the movie gets its TMDB id 5001 on the way.
            Assert.True(movie.updateRatingInfo());
            Assert.Equal(1523, movie.TmdbVoteCount);
            Assert.Equal(5001, movie.tmdbid);
            Assert.False(movie.updateRatingInfo());
            Assert.True(movie.updatePlotInfo());
            Assert.StartsWith("A lighthouse keeper", movie.plotOutline);
            Assert.False(movie.updatePlotInfo());
            Assert.True(movie.updateCastInfo());
            Assert.Equal(3, movie.cast.Count);

            var tv = new PosterDisplayObject { imdbid = "1401" };
            Assert.True(tv.updateRatingInfo());
            Assert.Equal(402, tv.TmdbVoteCount);
            Assert.True(tv.updatePlotInfo());
            Assert.StartsWith("A coastal rescue crew", tv.plotOutline);
            Assert.True(tv.updateCastInfo());
            Assert.Equal("Doc", tv.cast["Owen Marsh"]);

            // An IMDB number that is not in the catalogue gives false.
            Assert.False(new PosterDisplayObject { imdbid = "tt9999999" }.updateRatingInfo());
        }

        [Fact]
        public void RottenTomatoesRatingsAreCopied()
        {
            var pdo = new PosterDisplayObject { imdbid = "tt1000001" };
            pdo.updateRottenTomatoesInfo();
            Assert.Equal("Certified Fresh", pdo.RTcriticRating);
            Assert.Equal("91%", pdo.RTcriticScore);
            Assert.Equal("Upright", pdo.RTaudienceRating);
            Assert.Equal("88%", pdo.RTaudienceScore);

            // An IMDB number with "_2" after it still finds the film; ratings that are missing
            // become three spaces.
            pdo = new PosterDisplayObject { imdbid = "tt1000002_2" };
            pdo.updateRottenTomatoesInfo();
            Assert.Equal("Rotten", pdo.RTcriticRating);
            Assert.Equal("   ", pdo.RTcriticScore);
            Assert.Equal("   ", pdo.RTaudienceRating);
            Assert.Equal("   ", pdo.RTaudienceScore);
        }

        [Fact]
        public void ExtraArtFallsBackToTheTmdbBackdrop()
        {
            // A "_2" after the number still finds film 5001's fanart, banner and disc included.
            ExtraArtObject extra = ImageGetter.getExtraMovieArt("tt1000001_2", "", "en");
            Assert.Equal("https://assets.fanart.invalid/movies/5001/banner.jpg", extra.bannerImage);
            Assert.Equal("https://assets.fanart.invalid/movies/5001/disc.png", extra.discImage);

            extra = ImageGetter.getExtraMovieArt("tt1000002", "", "en");
            // With no fanart, the background is the TMDB backdrop at size "original" after the
            // configured base URL, and banner and logo stay null.
            Assert.Equal("https://image.tmdb.invalid/t/p/original/copper_backdrop.jpg", extra.backgroundImage);
            Assert.Null(extra.bannerImage);
            Assert.Null(extra.logo);
        }

        [Fact]
        public void MpaaBadgesAreMapped()
        {
            // "Rated r" maps to mpaa_r.png and TV ratings to their US certificate files; an
            // unknown rating gives an empty path.
            Assert.Equal(Path.Combine("badges", "mpaa_r.png"), ImageGetter.getMpaaImageFile("Rated r", "badges"));
            Assert.Equal(Path.Combine("badges", "TV-14_Certificate_US.png"), ImageGetter.getMpaaImageFile("TV-14", "badges"));
            Assert.Equal("", ImageGetter.getMpaaImageFile("X", "badges"));
        }

        [Fact]
        public void ImagesAreFetchedFromUrls()
        {
            int port = Host.FreePort();
            using (var player = new PlayerServer(port))
            {
                string url = "http://127.0.0.1:" + port + "/QuamevikPoster/getFile/getPoster?id=";
                Assert.Equal(new Size(200, 300), ImageGetter.getBitmapFromUrl(url + "1").Size);
                // Id 99 has no record, so the player answers 404 and the result is a 1×1 bitmap.
                Assert.Equal(new Size(1, 1), ImageGetter.getBitmapFromUrl(url + "99").Size);
            }
        }

        [Fact]
        public void ImagesAreFittedAndOverlaid()
        {
            // libgdiplus gives a new bitmap no resolution; a decoded image has one.
            var photo = new Bitmap(1000, 1500);
            photo.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(photo))
                g.Clear(Color.White);
            // 1000×1500 scaled into 300×300 by 0.2 gives 200×300, centred with 50-pixel black
            // bars, so x 45 and 255 are black and x 150 white.
            var fitted = (Bitmap)ImageGetter.FixedSize(photo, 300, 300);
            Assert.Equal(new Size(300, 300), fitted.Size);
            Assert.Equal(Color.Black.ToArgb(), fitted.GetPixel(45, 150).ToArgb());
            Assert.Equal(Color.White.ToArgb(), fitted.GetPixel(150, 150).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), fitted.GetPixel(255, 150).ToArgb());

            var overlay = new Bitmap(10, 10);
            overlay.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(overlay))
                g.Clear(Color.Blue);
            // A 10×10 overlay at x 295 has only five columns inside the picture; the result keeps
            // the 300×300 size, blue at (297, 25).
            var result = (Bitmap)ImageGetter.addOverlay(fitted, overlay, 295, 20);
            Assert.Equal(new Size(300, 300), result.Size);
            Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(297, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(150, 25).ToArgb());
        }

        [Fact]
        public void ProgressEqualityIgnoresDuration()
        {
            var start = new DateTime(2026, 1, 1, 20, 0, 0);
            var a = new playerProgress(50, start, start.AddHours(2), "", "tt1000001") { duration = "2h" };
            var b = new playerProgress(50, start, start.AddHours(2), "", "tt1000001");
            // Two progress values that differ only in duration compare equal, while a different
            // percentage does not.
            Assert.True(a.equals(b));
            Assert.False(a.equals(new playerProgress(51, start, start.AddHours(2), "", "tt1000001")));
        }
    }
}
