// Stand-in for Plugin.DownloadManager: downloads the URL over HTTP into the phone's Download folder.
namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus { INITIALIZED, PENDING, RUNNING, PAUSED, COMPLETED, CANCELED, FAILED }

    public interface IDownloadFile
    {
        string Url { get; }
        DownloadFileStatus Status { get; }
        string DestinationPathName { get; }
    }

    public interface IDownloadManager
    {
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
        IDownloadFile CreateDownloadFile(string url);
        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);
    }
}

namespace Plugin.DownloadManager
{
    using Plugin.DownloadManager.Abstractions;

    public class CrossDownloadManager : IDownloadManager
    {
        public static IDownloadManager Current { get; } = new CrossDownloadManager();

        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }

        public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

        /// <summary>
        /// mobileNetworkAllowed is ignored, so the download always goes ahead, whereas the real
        /// manager holds it back off Wi-Fi when it is false; there is also no progress reporting or
        /// change notice on the file, only the final status.
        /// </summary>
        public async void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            var f = (DownloadFile)file;
            var dir = Path.Combine(Plugins.Device.Folder, "Download");
            Directory.CreateDirectory(dir);
            f.DestinationPathName = PathNameForDownloadedFile?.Invoke(file) ?? Path.Combine(dir, Path.GetFileName(new Uri(f.Url).LocalPath));
            f.Status = DownloadFileStatus.RUNNING;
            try
            {
                using var http = new HttpClient();
                var bytes = await http.GetByteArrayAsync(f.Url);
                Directory.CreateDirectory(Path.GetDirectoryName(f.DestinationPathName));
                await File.WriteAllBytesAsync(f.DestinationPathName, bytes);
                f.Status = DownloadFileStatus.COMPLETED;
            }
            catch (Exception)
            {
                f.Status = DownloadFileStatus.FAILED;
            }
        }

        class DownloadFile : IDownloadFile
        {
            public DownloadFile(string url) { Url = url; }
            public string Url { get; }
            public DownloadFileStatus Status { get; set; } = DownloadFileStatus.INITIALIZED;
            public string DestinationPathName { get; set; }
        }
    }
}
