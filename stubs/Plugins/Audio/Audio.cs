// Stand-in for Plugin.Maui.Audio's recorder: the phone's microphone is a sound file in the phone's folder,
// named by the user when the recording stops.
namespace Plugin.Maui.Audio
{
    /// <summary>
    /// CanRecordAudio is fixed at true here, whereas the real recorder reports whether the device
    /// can record at all.
    /// </summary>
    public interface IAudioSource
    {
        Stream GetAudioStream();
    }

    public interface IAudioRecorder
    {
        bool CanRecordAudio { get; }
        bool IsRecording { get; }
        Task StartAsync();
        Task<IAudioSource> StopAsync();
    }

    public class AudioManager
    {
        public static AudioManager Current { get; } = new AudioManager();
        public IAudioRecorder CreateRecorder() => new Recorder();

        class Recorder : IAudioRecorder
        {
            public bool CanRecordAudio => true;
            public bool IsRecording { get; private set; }

            public Task StartAsync()
            {
                IsRecording = true;
                return Task.CompletedTask;
            }

            public async Task<IAudioSource> StopAsync()
            {
                IsRecording = false;
                var heard = (await Plugins.Device.AskFiles("Microphone: the sound recorded"))?.FirstOrDefault();
                return new Recording(heard == null ? Array.Empty<byte>() : await File.ReadAllBytesAsync(heard));
            }
        }

        class Recording : IAudioSource
        {
            readonly byte[] data;
            public Recording(byte[] data) { this.data = data; }
            public Stream GetAudioStream() => new MemoryStream(data);
        }
    }
}
