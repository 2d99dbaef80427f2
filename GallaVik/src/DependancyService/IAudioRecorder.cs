/*
 * Contract for a recorder that starts capturing, returns audio as a stream when stopped, and
 * plays.
 */
using System.IO;
using System.Threading.Tasks;

namespace GallaVik.DependancyService
{
    public interface IAudioRecorder
    {
        void StartRecording();
        Stream StopRecording();
        Task<Stream> StopRecordingAsync();
        void PlayRecording();
    }
}
