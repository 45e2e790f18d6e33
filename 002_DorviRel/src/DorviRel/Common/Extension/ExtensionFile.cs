/*
 * Extension helpers that measure file sizes on disk and render a byte count as text. GetFilesSize
 * sums GetFileSize over the matching files in one directory.
 */
using System.Runtime.CompilerServices;

namespace DorviRel.Common.Extension
{
    using System.IO;

    public static class ExtensionFile
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetFileSize(this string sFullName)
        {
            long lSize = 0;

            // A missing file, or a path that names a directory, fails File.Exists and yields 0
            // rather than throwing.
            if (File.Exists(sFullName))
            {
                FileInfo fInfo = new FileInfo(sFullName);
                lSize = fInfo.Length;
            }

            return lSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CountSize(this long Size)
        {
            string strSize = "";
            long factSize = 0;

            factSize = Size;

            // Each branch divides by 1024 per step and keeps two decimals, so 500 gives "500.00B"
            // and 1536 gives "1.50K". A negative size falls into the first branch.
            if (factSize < 1024.0)

                strSize = factSize.ToString("F2") + "B";

            else if (factSize >= 1024.0 && factSize < 1048576)

                strSize = (factSize / 1024.0).ToString("F2") + "K";

            else if (factSize >= 1048576 && factSize < 1073741824)
                
                strSize = (factSize / 1024.0 / 1024.0).ToString("F2") + "M";

            else if (factSize >= 1073741824)
                
                strSize = (factSize / 1024.0 / 1024.0 / 1024.0).ToString("F2") + "G";

            return strSize;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetFilesSize(this string sFilePath, string sMask)
        {
            long lSize = 0;

            // A blank mask returns 0 before touching the disk, while a null mask throws on Trim.
            // Only files directly inside the folder are counted, and GetFileSize checks each one
            // again, so a file removed after the listing adds 0.
            if (sMask.Trim() == "") return lSize;

            DirectoryInfo doc = new DirectoryInfo(sFilePath);

            if (!doc.Exists) return lSize;
            
            FileInfo[] DocumentFile = doc.GetFiles(sMask, SearchOption.TopDirectoryOnly);
            
            foreach (FileInfo file in DocumentFile)
            {
                lSize = lSize + GetFileSize(file.FullName);
            }

            return lSize;
        }
    }
}
