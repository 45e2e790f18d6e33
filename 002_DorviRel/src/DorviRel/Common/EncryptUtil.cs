using System.Security.Cryptography;
using System.Text;

namespace DorviRel.Common
{
    public class EncryptUtil
    {
        /// <summary>
        /// 32位MD5 (小写十六进制)
        /// </summary>
        public static string Md532(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
