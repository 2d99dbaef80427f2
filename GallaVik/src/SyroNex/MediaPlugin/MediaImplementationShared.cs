/*
 * IMedia implementation that supports nothing: the five capability properties are get-only and
 * never assigned, so they read false, and each of the six methods throws
 * PlatformNotSupportedException instead of returning a task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Implementation for Media
    /// </summary>
    public class MediaImplementationShared : IMedia
    {
        public bool IsCameraAvailable
        {
            get;
        }

        public bool IsTakePhotoSupported
        {
            get;
        }

        public bool IsPickPhotoSupported
        {
            get;
        }

        public bool IsTakeVideoSupported
        {
            get;
        }

        public bool IsPickVideoSupported
        {
            get;
        }

        /// <summary>
        /// The throw happens at the call, not when a task is awaited, so a try around only the
        /// await misses it.
        /// </summary>
        public Task<bool> Initialize()
        {
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// All arguments, null requests and cancellation tokens alike, are ignored.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickRequest request = null, CancellationToken token = default)
        {
            throw new PlatformNotSupportedException();
        }

        public Task<List<MediaFile>> PickPhotosAsync(PickRequest request = null, MultiPickerOptions multiOptions = null, CancellationToken token = default)
        {
            throw new PlatformNotSupportedException();
        }

        public Task<MediaFile> PickVideoAsync(VideoPickRequest request = null, CancellationToken token = default)
        {
            throw new PlatformNotSupportedException();
        }

        public Task<MediaFile> TakePhotoAsync(CaptureRequest request = null, CancellationToken token = default)
        {
            throw new PlatformNotSupportedException();
        }

        public Task<MediaFile> TakeVideoAsync(CaptureRequest request = null, CancellationToken token = default)
        {
            throw new PlatformNotSupportedException();
        }
    }
}
