/*
 * Declares downloading a URL and saving it under a file name, plus an event carrying
 * DownloadEventArgs.
 */
using System;

namespace Binet
{
  public  interface IFileHelper
    {
        void DownloadFileAndSave(string url, string fileName);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
