// Stand-ins for the device services that a phone's platform project registers for the app: the cleaner
// of the web cookie store, the file helper and, on Android only, the external-storage writer. They do
// the real work, in the phone's storage folder: the folder PHONE_STORAGE names, else "phone" in the
// system temp folder.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Binet;
using Binet.Interfaces;

namespace Phone
{
    class Devices : IDeleteCache, IFileHelper, IAndroidExternalStorageWriter
    {
        /// <summary>The phone's web cookie store, which its web requests use.</summary>
        static readonly CookieContainer cookies = new CookieContainer();
        static readonly HttpClient web = new HttpClient(new HttpClientHandler { CookieContainer = cookies });

        readonly Phone phone;

        public Devices(Phone phone)
        {
            this.phone = phone;
        }

        public static string Storage =>
            Environment.GetEnvironmentVariable("PHONE_STORAGE") ?? Path.Combine(Path.GetTempPath(), "phone");

        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void DeleteCookie()
        {
            var all = cookies.GetAllCookies();
            foreach (Cookie cookie in all)
                cookie.Expired = true;
            phone.Print($"cookies deleted: {all.Count}");
        }

        public string CreateFile(string url)
        {
            try
            {
                var name = FileName(url);
                if (name == "")
                    return "";
                var path = Path.Combine(Storage, name);
                Directory.CreateDirectory(Storage);
                File.WriteAllBytes(path, Read(url).GetAwaiter().GetResult());
                return path;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>Saves in the background, so that a handler attached after the call still hears it.</summary>
        public void DownloadFileAndSave(string url, string fileName)
        {
            Task.Run(async () =>
            {
                var saved = false;
                try
                {
                    var path = Path.Combine(Storage, "Download", string.IsNullOrEmpty(fileName) ? FileName(url) : fileName);
                    var content = await Read(url);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    await File.WriteAllBytesAsync(path, content);
                    phone.Print($"saved {path}");
                    saved = true;
                }
                catch (Exception e)
                {
                    phone.Print($"not saved: {e.Message}");
                }
                lock (Phone.Ui)
                    OnFileDownloaded?.Invoke(this, new DownloadEventArgs(saved));
            });
        }

        /// <summary>An http or https address through the cookie store, a file address or a path on the phone.</summary>
        static Task<byte[]> Read(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile
                ? web.GetByteArrayAsync(uri)
                : File.ReadAllBytesAsync(uri?.LocalPath ?? url);

        static string FileName(string url) => Path.GetFileName(new Uri(url).LocalPath);
    }
}
