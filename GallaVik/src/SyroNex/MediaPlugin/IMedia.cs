/*
 * Contract for choosing photos and videos from storage or capturing them with the camera, each
 * result delivered as a MediaFile. Every request object and cancellation token is optional,
 * defaulting to null and none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Picks and captures photos and videos.
    /// </summary>
    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        bool IsTakeVideoSupported { get; }
        bool IsPickVideoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickRequest request = null, CancellationToken token = default);
        /// <summary>
        /// This method returns a list for multiple selection, shaped by MultiPickerOptions; the
        /// other pick and take methods return a single MediaFile.
        /// </summary>
        Task<List<MediaFile>> PickPhotosAsync(PickRequest request = null, MultiPickerOptions multiOptions = null, CancellationToken token = default);
        Task<MediaFile> PickVideoAsync(VideoPickRequest request = null, CancellationToken token = default);
        Task<MediaFile> TakePhotoAsync(CaptureRequest request = null, CancellationToken token = default);
        Task<MediaFile> TakeVideoAsync(CaptureRequest request = null, CancellationToken token = default);
    }
}
