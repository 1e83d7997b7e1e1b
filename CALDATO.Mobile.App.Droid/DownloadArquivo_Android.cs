/*
 * Hands a file download to the Android system DownloadManager, which saves the file in the public
 * Downloads folder under the given name. It is registered as the Android implementation of
 * IDownloadArquivo.
 */
using System;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using CALDATO.Mobile.App.Infraestructure;

[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Mobile.App.Droid.DownloadArquivo_Android))]

namespace CALDATO.Mobile.App.Droid
{
    class DownloadArquivo_Android : IDownloadArquivo
    {
        public void Download(string url, string nomeArquivo)
        {
            DownloadManager.Request request = new DownloadManager.Request(Android.Net.Uri.Parse(url));

            request.AllowScanningByMediaScanner();

            //Set Visibility of Notification after Download Completed
            request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);

            //Set the local storage path for the File
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, nomeArquivo);

            DownloadManager manager = (DownloadManager)Android.App.Application.Context.GetSystemService(Context.DownloadService);
            // Enqueue returns at once and the download runs in the background. The returned id is
            // not kept, so this code cannot track or cancel the download.
            manager.Enqueue(request);
        }
    }
}
