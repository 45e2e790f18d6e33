/*
 * Gives the MD5 hash of a string as hexadecimal, lowering ConvertToMD5's uppercase output.
 */
using DorviRel.Common.Extension;

namespace DorviRel.Common
{
    public class EncryptUtil
    {
        /// <summary>
        /// 32位MD5 (小写十六进制)
        /// </summary>
        public static string Md532(string str)
        {
            return str.ConvertToMD5().ToLower();
        }
    }
}
