/*
 * Runs the Quamevik client against a local PlayerServer and checks search, video details,
 * connection state, the now-playing lookup and typed media tracks. xUnit builds a new instance for
 * each test, so each test gets its own server on a fresh port, and Dispose shuts that server down
 * afterwards. One test replaces the server with a bare HttpListener to see how the client copes
 * when only the play status is answered.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuamevikPlayer;
using WelraLia;
using Xunit;

namespace Tests
{
    public class QuamevikTests : IDisposable
    {
        readonly PlayerServer player;
        readonly Quamevik client;

        public QuamevikTests()
        {
            // The port is picked before either side is built, so the server and the client use the
            // same number.
            int port = Host.FreePort();
            player = new PlayerServer(port);
            client = new Quamevik("127.0.0.1", port);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void SearchFiltersByName()
        {
            // An empty query matches every record, so this count is the size of the server's whole
            // library.
            SearchResult all = client.searchVideo("");
            Assert.Equal(4, all.movies.Length);
            // The query is upper case yet still matches "Copper Sky", so the match ignores case;
            // the assertion also fixes the order, with the extended cut first.
            SearchResult copper = client.searchVideo("COPPER");
            Assert.Equal(new[] { "Copper Sky (Extended Cut)", "Copper Sky" }, copper.movies.Select(m => m.aggregation.name));
            Assert.Equal(102, copper.movies[1].aggregation.aggregationId);
            Assert.True(copper.movies[1].aggregation.is4k);
        }

        [Fact]
        public void DetailsAreRead()
        {
            VideoDetails details = client.getVideoDetails(1);
            Assert.Equal("Harbor of Lanterns", details.name);
            Assert.Equal("tt1000001", details.aggregation.imdbId);
            Assert.Equal("PG-13", details.aggregation.certification);
            Assert.Equal(1600000000000, details.aggregation.videoUpdateTime);
            Assert.Equal(201, details.aggregations.Single().id);
            // An unknown id does not throw; it comes back as details whose id is left at 0.
            Assert.Equal(0, client.getVideoDetails(99).id);

            // A revenue past the int range is read, and so is every field after it.
            VideoDetails copper = client.getVideoDetails(2);
            // 2847246203 is above int.MaxValue (2147483647), so the field must be wider than int
            // to hold it.
            Assert.Equal(2847246203, copper.aggregation.revenue);
            Assert.Equal("Copper Sky", copper.aggregation.title);
        }

        [Fact]
        public void DeviceStaysConnectedAcrossStatusPolls()
        {
            client.getDeviceInfo();
            client.getPlayStatus();
            // Two status calls in a row must leave the client reporting a live connection.
            Assert.True(client.isConnected());
        }

        [Fact]
        public void NowPlayingMovieNeedsTheExactName()
        {
            // Before anything is played, the lookup returns a details object with a null name
            // rather than null itself.
            Assert.Null(client.getNowPlayingMovie().name);
            // Starts movie 2 on the server; the details that come back carry that movie's id, IMDb
            // id and video width.
            player.Play(2, 1000);
            VideoDetails playing = client.getNowPlayingMovie();
            Assert.Equal(2, playing.id);
            Assert.Equal("tt1000002", playing.aggregation.imdbId);
            Assert.Equal(3840, playing.video.width);
        }

        [Fact]
        public void NowPlayingMovieIsEmptyWhenTheSearchFails()
        {
            // A device that reports a title playing but answers no search.
            int port = Host.FreePort();
            using (var device = new HttpListener())
            {
                device.Prefixes.Add("http://127.0.0.1:" + port + "/");
                device.Start();
                // The listener loop runs in the background so that the client call below can be
                // served; it ends once disposing the listener makes the pending GetContext fail.
                Task.Run(() =>
                {
                    while (device.IsListening)
                    {
                        HttpListenerContext context = device.GetContext();
                        // Only the play status path is answered, with one title playing; every
                        // other request, including any search, gets 404.
                        if (context.Request.Url.AbsolutePath.EndsWith("getPlayStatus"))
                            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"status\":200,\"video\":{\"status\":1,\"title\":\"Copper Sky\"}}"));
                        else
                            context.Response.StatusCode = 404;
                        // Closing the response is what sends it; without this the client's request
                        // would keep waiting.
                        context.Response.Close();
                    }
                });
                // A failed search after a valid play status still yields details with a null name
                // instead of an exception.
                Assert.Null(new Quamevik("127.0.0.1", port).getNowPlayingMovie().name);
            }
        }

        [Fact]
        public void VideoInfoTracksAreTyped()
        {
            VideoInfoV2 info = client.getVideoInfoV2(1);
            Assert.Equal(7080000, info.duration);
            Track[] tracks = info.mediaJsonV2.media.track;
            // 12821994035 exceeds the int range, as does the text track ID below, so both
            // properties are read as wider integers.
            Assert.Equal(12821994035, ((TrackGeneral)tracks[0]).FileSize);
            Assert.Equal(23.976, ((TrackGeneral)tracks[0]).FrameRate);
            Assert.Equal(1920, ((TrackVideo)tracks[1]).Width);
            Assert.Equal(6, ((TrackAudio)tracks[2]).Channels);
            Assert.Equal("en", ((TrackText)tracks[3]).Language);
            Assert.Equal(3777101718, ((TrackText)tracks[3]).ID);
            Assert.IsType<TrackMenu>(tracks[4]);

            // The track types also bind the media JSON as it comes: Yes/No flags and sizes past int.
            JToken media = JObject.Parse(info.mediaJson)["media"]["track"];
            // Binding the raw JSON straight to TrackVideo shows that the track classes keep "Yes"
            // flags as strings and accept the large stream size.
            TrackVideo video = media[1].ToObject<TrackVideo>();
            Assert.Equal(12401248080, video.StreamSize);
            Assert.Equal("Yes", video.Default);
            Assert.Equal("Yes", video.colour_description_present);
            Assert.Equal(3777101718, media[3].ToObject<TrackText>().ID);

            // The third record's subtitle has no "@typeorder": it keeps its slot as a plain Track.
            tracks = client.getVideoInfoV2(3).mediaJsonV2.media.track;
            // Comparing exact types confirms the entry was not turned into a subclass.
            Assert.Equal(typeof(Track), tracks[3].GetType());
            Assert.IsType<TrackMenu>(tracks[4]);
        }
    }
}
