using System;
using System.Linq;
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
            SearchResult all = client.searchVideo("");
            Assert.Equal(4, all.movies.Length);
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
            Assert.Equal(0, client.getVideoDetails(99).id);
        }

        [Fact]
        public void NowPlayingMovieNeedsTheExactName()
        {
            Assert.Null(client.getNowPlayingMovie().name);
            player.Play(2, 1000);
            VideoDetails playing = client.getNowPlayingMovie();
            Assert.Equal(2, playing.id);
            Assert.Equal("tt1000002", playing.aggregation.imdbId);
            Assert.Equal(3840, playing.video.width);
        }

        [Fact]
        public void VideoInfoTracksAreTyped()
        {
            VideoInfoV2 info = client.getVideoInfoV2(1);
            Assert.Equal(7080000, info.duration);
            Track[] tracks = info.mediaJsonV2.media.track;
            Assert.Equal(12821994035, ((TrackGeneral)tracks[0]).FileSize);
            Assert.Equal(23.976, ((TrackGeneral)tracks[0]).FrameRate);
            Assert.Equal(1920, ((TrackVideo)tracks[1]).Width);
            Assert.Equal(6, ((TrackAudio)tracks[2]).Channels);
            Assert.Equal("en", ((TrackText)tracks[3]).Language);
            Assert.IsType<TrackMenu>(tracks[4]);

            // The third record's subtitle has no "@typeorder": it keeps its slot as a plain Track.
            tracks = client.getVideoInfoV2(3).mediaJsonV2.media.track;
            Assert.Equal(typeof(Track), tracks[3].GetType());
            Assert.IsType<TrackMenu>(tracks[4]);
        }
    }
}
