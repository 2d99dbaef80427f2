/*
 * Platform contract for letting the user pick media returned as streams. One method returns a list
 * of streams; the other five return a single stream each.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace GallaVik.DependancyService
{
    public interface IPicturePicker
    {
        Task<List<Stream>> GetMultipleImageStreamAsync();
        Task<Stream> GetImageStreamAsync();
        Task<Stream> GetImageVedioStreamAsync();
        Task<Stream> GetFileStreamAsync();
        Task<Stream> GetAudioStreamAsync();
        Task<Stream> GetVideoStreamAsync();
    }
}
