/*
 * Platform contract that downloads a file or opens a file, each given by its path.
 */
namespace GallaVik.DependancyService
{
    public interface IDownloader
    {
        void DownloadFile(string filePath);
        void OpenFile(string filePath);
    }
}
