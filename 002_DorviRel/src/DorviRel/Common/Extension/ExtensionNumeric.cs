/*
 * Formats a byte count as a short, human-readable size string. The long overload converts its
 * value to double and calls the double overload.
 */
using System.Runtime.CompilerServices;

namespace DorviRel.Common.Extension
{
    public static class ExtensionNumeric
    {
        /// <summary>
        /// 将数字格式化为文件大小字符串
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToByteSize(this long size)
        {
            return ToByteSize((double)size);
        }

        /// <summary>
        /// 将数字格式化为文件大小字符串
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToByteSize(this double size)
        {
            string[] units = new string[] { "B", "KB", "MB", "GB", "TB" };
            int unitIndex = 0;
            // Divides by 1024 until the value is below 1024 or the unit reaches TB. The "0.##"
            // format drops trailing zeros, so 1536 gives "1.5KB" and 1024 gives "1KB". Negative
            // values stay in B.
            while (size >= 1024 && unitIndex + 1 < units.Length)
            {
                unitIndex++;
                size /= 1024;
            }
            return string.Format("{0}{1}", size.ToString("0.##"), units[unitIndex]);
        }

    }
}
