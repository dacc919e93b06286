/*
 * Event data holding one flag, whether a file was saved, fixed at construction.
 */
using System;

namespace Binet
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved { get; }

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
