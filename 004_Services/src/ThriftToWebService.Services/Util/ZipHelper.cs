/*
 * Zips a folder into a sibling archive named after it.
 */
using System.IO;
using System.IO.Compression;

namespace ThriftToWebService.Services.Util
{
    public static class ZipHelper
    {
        public static string CreateZip(string directory)
        {
            // Trimming keeps "C:\a\Out\" from giving "C:\a\Out\.zip" inside the folder; it gives
            // "C:\a\Out.zip".
            string zipPath = directory.TrimEnd(Path.DirectorySeparatorChar) + ".zip";
            ZipFile.CreateFromDirectory(directory, zipPath);
            return zipPath;
        }
    }
}
