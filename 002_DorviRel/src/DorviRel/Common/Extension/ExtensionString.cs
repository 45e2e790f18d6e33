/*
 * String extension helpers for date parsing, MD5 hex digests, file suffixes, URL and HTML
 * encoding, JSON deserialization, and first-letter extraction from Chinese text. The methods do
 * not depend on each other. The URL and HTML helpers turn null or empty input into an empty
 * string, and the two date helpers never throw but fall back to a default value instead.
 */
using System;
using Newtonsoft.Json;
using System.Security.Cryptography;

using System.Web;
using System.Runtime.CompilerServices;
using System.Resources;
using DorviRel.Common;

namespace DorviRel.Common.Extension
{
    public static class ExtensionString
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTimeStr(this string value)
        {
            // A failed parse leaves DateTime.MinValue, because TryParse sets its out value to the
            // default. Parsing follows the current culture.
            DateTime t = new DateTime();
            DateTime.TryParse(value, out t);
            return t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertToMD5(this string password)
        {
            // Hashes the bytes produced by the system default encoding, so the digest of non-ASCII
            // text depends on the machine's code page. The result is 32 uppercase hex digits once
            // the dashes that BitConverter inserts are removed.
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            return BitConverter.ToString(md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(password))).Replace("-", "");
        }
        /// <summary>
        /// 获取后缀名
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSuffix(this string url)
        {
            // Returns the text after the last dot: "a.tar.gz" gives "gz", a name with no dot comes
            // back whole, and a trailing dot gives an empty string.
            string[] strs = url.Split('.');
            return strs[strs.Length - 1];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlEncode(this string str)
        {
            // UrlEncode writes spaces as '+', which is then turned into %20. A literal '+' in the
            // input has already been encoded as %2B, so the replacement leaves it alone.
            return !string.IsNullOrEmpty(str) ? HttpUtility.UrlEncode(str).Replace("+", "%20") : "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToUrlDeCode(this string str)
        {
            // UrlDecode also turns a bare '+' into a space.
            return !string.IsNullOrEmpty(str) ? HttpUtility.UrlDecode(str) : "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHtmlEncode(this string str)
        {
            return string.IsNullOrEmpty(str) ? "" : HttpUtility.HtmlEncode(str);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHtmlDecode(this string str)
        {
            return string.IsNullOrEmpty(str) ? "" : HttpUtility.HtmlDecode(str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetDateTime(this string dateTime)
        {
            try
            {
                // Expects seven numeric fields split on '-', ' ', ':' or ',': year, month, day,
                // hour, minute, second and millisecond, as in "Y-M-D h:m:s,ms". Fields after the
                // seventh are ignored. Fewer fields, a non-number, an out-of-range value or a null
                // input all throw inside the try, and the method then returns the current time.
                var length = dateTime.Split('-', ' ', ':', ',');
                return new DateTime(int.Parse(length[0]), int.Parse(length[1]), int.Parse(length[2]), int.Parse(length[3]), int.Parse(length[4]), int.Parse(length[5]), int.Parse(length[6]));
            }
            catch
            {
                return DateTime.Now;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ToJson<T>(this string json)
        {
            // Despite its name, this deserializes JSON text into T with Json.NET rather than
            // producing JSON.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 返回对应的 汉语拼音
        /// </summary>
        /// <param name="ChineseStr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChineseCap(this string ChineseStr)
        {
            // Builds one uppercase letter for each two-byte character by testing its code against
            // 23 ascending, adjacent ranges. No range maps to I, U or V, so those letters never
            // appear. A null input throws on Length.
            string STheOne = string.Empty;
            byte[] ZW;
            long i;
            string CnStr = string.Empty;
            string CnChar = string.Empty;
            for (int j1 = 0; j1 <= ChineseStr.Length - 1; j1++)
            {
                CnStr = ChineseStr.Substring(j1, 1);
                // Uses the system default encoding, so only characters that it encodes in exactly
                // two bytes are looked up.
                ZW = System.Text.Encoding.Default.GetBytes(CnStr);
                if (ZW.Length == 2)
                {
                    // A code outside every range below adds no letter.
                    CnChar = string.Empty;
                    // The first byte is the high byte: bytes 0xB0 and 0xA1 give 176*256+161 =
                    // 45217, which falls in the first range and yields "A".
                    i = ZW[0] * 256 + ZW[1];
                    if ((i >= 45217) && (i <= 45252))
                    {
                        CnChar = "A";
                    }
                    else if ((i >= 45253) && (i <= 45760))
                    {
                        CnChar = "B";
                    }
                    else if ((i >= 45761) && (i <= 46317))
                    {
                        CnChar = "C";
                    }
                    else if ((i >= 46318) && (i <= 46825))
                    {
                        CnChar = "D";
                    }
                    else if ((i >= 46826) && (i <= 47009))
                    {
                        CnChar = "E";
                    }
                    else if ((i >= 47010) && (i <= 47296))
                    {
                        CnChar = "F";
                    }
                    else if ((i >= 47297) && (i <= 47613))
                    {
                        CnChar = "G";
                    }
                    else if ((i >= 47614) && (i <= 48118))
                    {
                        CnChar = "H";
                    }
                    else if ((i >= 48119) && (i <= 49061))
                    {
                        CnChar = "J";
                    }
                    else if ((i >= 49062) && (i <= 49323))
                    {
                        CnChar = "K";
                    }
                    else if ((i >= 49324) && (i <= 49895))
                    {
                        CnChar = "L";
                    }
                    else if ((i >= 49896) && (i <= 50370))
                    {
                        CnChar = "M";
                    }
                    else if ((i >= 50371) && (i <= 50613))
                    {
                        CnChar = "N";
                    }
                    else if ((i >= 50614) && (i <= 50621))
                    {
                        CnChar = "O";
                    }
                    else if ((i >= 50622) && (i <= 50905))
                    {
                        CnChar = "P";
                    }
                    else if ((i >= 50906) && (i <= 51386))
                    {
                        CnChar = "Q";
                    }
                    else if ((i >= 51387) && (i <= 51445))
                    {
                        CnChar = "R";
                    }
                    else if ((i >= 51446) && (i <= 52217))
                    {
                        CnChar = "S";
                    }
                    else if ((i >= 52218) && (i <= 52697))
                    {
                        CnChar = "T";
                    }
                    else if ((i >= 52698) && (i <= 52979))
                    {
                        CnChar = "W";
                    }
                    else if ((i >= 52980) && (i <= 53688))
                    {
                        CnChar = "X";
                    }
                    else if ((i >= 53689) && (i <= 54480))
                    {
                        CnChar = "Y";
                    }
                    else if ((i >= 54481) && (i <= 55289))
                    {
                        CnChar = "Z";
                    }
                    // An empty CnChar leaves the result unchanged, so the output can be shorter
                    // than the number of two-byte characters.
                    STheOne = STheOne + CnChar;
                }
                else
                {
                    // Any other character adds no letter; the ones after it still count.
                    continue;
                }
            }
            return STheOne;
        }
    }
}
