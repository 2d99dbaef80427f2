// Stand-in for Xam.Plugin.Media: photos and videos are "picked" or "taken" from files in the phone's folder,
// named by the user on the device.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, MaxWidthHeight, Custom }
    public enum VideoQuality { Low, Medium, High }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class MultiPickerOptions { }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveMetaData { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public bool AllowCropping { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public VideoQuality Quality { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        /// <summary>
        /// Returns the file unchanged, whereas the real method gives the image turned upright
        /// according to its orientation metadata.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => File.OpenRead(Path);
        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null, MultiPickerOptions pickerOptions = null, CancellationToken token = default);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> TakeVideoAsync(StoreVideoOptions options, CancellationToken token = default);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public class CrossMedia : IMedia
    {
        public static IMedia Current { get; } = new CrossMedia();

        public async Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null, MultiPickerOptions pickerOptions = null, CancellationToken token = default) =>
            (await Plugins.Device.AskFiles("Gallery: pick photos"))?.Select(f => new MediaFile(f)).ToList();

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default) => Take("Camera: take a photo", options);

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options, CancellationToken token = default) => Take("Camera: record a video", options);

        // The camera's picture is the named file, saved under the options' directory and name as a camera would.
        static async Task<MediaFile> Take(string title, StoreMediaOptions options)
        {
            var shot = (await Plugins.Device.AskFiles(title))?.FirstOrDefault();
            if (shot == null) return null;
            var dir = Path.Combine(Plugins.Device.Folder, options?.Directory ?? "");
            Directory.CreateDirectory(dir);
            // PhotoSize, CompressionQuality, AllowCropping, SaveMetaData and video Quality are all
            // ignored, and the file is copied byte for byte, whereas the real plugin resizes and
            // compresses as the options ask.
            var saved = Path.Combine(dir, options?.Name ?? Path.GetFileName(shot));
            if (saved != shot) File.Copy(shot, saved, true);
            return new MediaFile(saved);
        }
    }
}
