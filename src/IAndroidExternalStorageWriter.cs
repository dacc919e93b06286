/*
 * Declares a single call that takes a URL string and returns a string.
 */
namespace Binet
{
    public interface IAndroidExternalStorageWriter
    {
        string CreateFile(string url);
    }
}
