// Stand-in for CommunityToolkit.Maui.MediaElement: a view that holds the video's source and playback state.
namespace CommunityToolkit.Maui.Views
{
    public class MediaSource
    {
        public string Uri { get; init; }
        public static implicit operator MediaSource(string uri) => uri == null ? null : new MediaSource { Uri = uri };
        public override string ToString() => Uri;
    }

    public class MediaElement : Label
    {
        MediaSource source;
        bool playing;

        public MediaSource Source { get => source; set { source = value; Show(); } }
        /// <summary>
        /// Autoplay doubles as the playing state here, so setting it to false stops playback,
        /// unlike the toolkit, where it only decides whether playback starts by itself.
        /// </summary>
        public bool ShouldAutoPlay { get => playing; set { playing = value; Show(); } }
        public bool ShouldLoopPlayback { get; set; }
        public bool ShouldShowPlaybackControls { get; set; }

        public void Play() { playing = true; Show(); }
        public void Stop() { playing = false; Show(); }

        void Show() => Text = $"[video {(playing ? "playing" : "stopped")}] {source}";
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class MediaElementStandIn { }
}
