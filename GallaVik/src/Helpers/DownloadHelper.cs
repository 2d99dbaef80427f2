/*
 * Downloads a file from a URL and then opens it. On iOS the whole job goes to the platform
 * IDownloader. Elsewhere a loading dialog is shown and the plugin download manager saves the file
 * under App.FilePath. A loop then polls the download every ten seconds through IsDownloading until
 * it leaves the active states. On completion the dialog is hidden, a toast names the folder and
 * the file is opened. Any other end state only hides the dialog. The static isDownloading flag
 * carries the polling state.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using GallaVik.DependancyService;

namespace GallaVik.Helpers
{
    public static class DownloadHelper
    {
        /// <summary>
        /// Loop flag for the polling in DownloadFile; it is set to true when a download starts and
        /// then refreshed from IsDownloading after each wait.
        /// </summary>
        public static bool isDownloading = true;

        /// <summary>
        /// Being async void, it gives the caller no task, so the caller cannot wait for the
        /// download or see its outcome.
        /// </summary>
        public static async void DownloadFile(string filePath)
        {
            try
            {
                
                if (Utility.IsIOS())
                {
                    DependencyService.Get<IDownloader>().DownloadFile(filePath);
                  
                }
                else
                {
                    // Yielding first lets DownloadFile return to its caller before the dialog is
                    // shown and the download is set up.
                    await Task.Yield();
                    UserDialogs.Instance.ShowLoading(AppResource.Downloading);
                    // The Task.Run body only posts work back to the main thread, so this await
                    // ends as soon as that work is queued. Setup, polling and dialog calls all run
                    // on the UI thread.
                    await Task.Run(() =>
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                string PathFile = Path.Combine(App.FilePath, Path.GetFileName(filePath));
                                // The manager asks this delegate for the save path. It ignores its
                                // argument and returns PathFile, so a URL ending in "/a/b.pdf" is
                                // saved as App.FilePath/b.pdf.
                                CrossDownloadManager.Current.PathNameForDownloadedFile = file => PathFile;
                                
                                var manager = CrossDownloadManager.Current;
                                var file = manager.CreateDownloadFile(filePath);
                               
                                manager.Start(file);
                                isDownloading = true;
                                while (isDownloading)
                                {
                                    // Because of the ten-second wait, completion can be noticed up
                                    // to ten seconds late. A PAUSED download keeps this loop
                                    // running.
                                    await Task.Delay(10000);
                                    isDownloading = IsDownloading(file);
                                    
                                }

                                // After the loop isDownloading is always false, so the branch
                                // depends only on whether the status is COMPLETED.
                                if (isDownloading == false && file.Status == DownloadFileStatus.COMPLETED)
                                {
                                    UserDialogs.Instance.HideHud();
                                   DependencyService.Get<IToast>().ShowToast(AppResource.FileDownloadSuccess + " " + App.FilePath);
                                    DependencyService.Get<IDownloader>().OpenFile(PathFile);
                                  
                                }
                                else
                                {
                                    UserDialogs.Instance.HideHud();
                                }
                            }
                            catch (Exception )
                            {
                                UserDialogs.Instance.HideHud();
                                // Any exception in setup, polling or opening is reported to the
                                // user as a storage permission problem.
                                DependencyService.Get<IToast>().ShowToast(AppResource.NoStoragePermission);
                            }
                        });
                    });
                }

              
            }
            catch (Exception)
            {
                // Covers failures outside the posted work, including the iOS IDownloader call;
                // only the dialog is hidden.
                UserDialogs.Instance.HideHud();
            }

        }



        /// <summary>
        /// INITIALIZED, PENDING, RUNNING and PAUSED count as still downloading. COMPLETED, FAILED
        /// and CANCELED count as finished. A null file counts as finished, and any other status
        /// value throws.
        /// </summary>
        public static bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
            {
                return false;
            }
            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.FAILED:
                case DownloadFileStatus.CANCELED:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }



    }
}
